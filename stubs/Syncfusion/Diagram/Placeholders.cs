// Stands in for Syncfusion namespaces that the project imports but takes no type from
// (Syncfusion.Windows.Forms.Diagram.ComponentModel, target of an alias; Syncfusion.Diagram, a using).
// Each holds one placeholder type so that the using directives resolve.
namespace Syncfusion.Windows.Forms.Diagram.ComponentModel
{
	/// <summary>Placeholder: the project only aliases this namespace.</summary>
	internal static class NamespacePlaceholder { }
}

namespace Syncfusion.Diagram
{
	/// <summary>Placeholder: the project only imports this namespace.</summary>
	internal static class NamespacePlaceholder { }
}
