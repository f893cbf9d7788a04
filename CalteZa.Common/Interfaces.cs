using System.Windows.Forms;

// The host/plug-in contracts. They live in this one shared assembly so that the host and every
// process-flow controller and popup DLL see the same types (the host casts with "as").
namespace CalteZa.Jaltetro
{
	/// <summary>Access to component and "Model" properties by name.</summary>
	public interface IPropertyAccess
	{
		string GetPropertyValue(string component, string property);
		void SetPropertyValue(string component, string property, string value);
		int GetEnumValue(string component, string property);
		bool HasProperty(string component, string property);
		void BeginUpdate();
		void EndUpdate();
		void EndUpdate(string component);
	}

	/// <summary>Resource usage of the generated code.</summary>
	public interface IResourceManager
	{
		void PublishUsage(string resource, int usage, int total);
		void DisplayUsageData();
		void ClearAllUsageData();
		bool ResourcesExceeded(int usage, int total);
	}

	/// <summary>A component's process-flow controller: turns property changes into device writes.</summary>
	public interface IProcessFlowController
	{
		void RegisterPropertyAccess(IPropertyAccess prop);
		void RegisterResourceManager(IResourceManager res);
		void OnPropertyChanged(string component, string property, string value, bool runMode);
	}

	/// <summary>A controller that can replay all of a component's writes at once.</summary>
	public interface IProcessFlowController2
	{
		void UpdateComponent(string component, bool runMode);
	}

	/// <summary>A component's popup editor.</summary>
	public interface IPopUp
	{
		void Register(string componentName, IPropertyAccess propAccess, Form parent);
		void ShowPopUp();
	}
}
