using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using System.Collections;
using System.Collections.Generic;

using System.Text.RegularExpressions;

using CalteZa.Common;
using CalteZa.Common.Enums;


namespace CalteZa.Jaltetro
{
	/// <summary>
	/// Provides access to the properties of the components in a model.
	/// </summary>
	public class PropertyAccess : IPropertyAccess
	{
		private JaltetroModel model;

		private delegate void CallRefreshHandler();
		/// <summary>
		/// Initializes a new instance of the <see cref="PropertyAccess"/> class.
		/// </summary>
		/// <param name="m">The model.</param>
		public PropertyAccess(Syncfusion.Windows.Forms.Diagram.Model m)
		{
			/* Save a reference to the model */
			model = m as JaltetroModel;
		}

		/// <summary>
		/// Finds the symbol.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <returns></returns>
		private JaltetroSymbol FindSymbol(string component)
		{
			NodeCollection nc = model.Nodes as NodeCollection;
			if (nc == null)
				throw new NullReferenceException("FindSymbol: Model node collection is null.");

			/* First locate the node that represents the symbol */
			int idx = nc.Find(component);
			if (idx == -1)
			{
				/* Return null if this component doesn't exist on the page */
				return null;
			}

			/* Convert the node to a JaltetroSymbol */
			JaltetroSymbol s = nc[idx] as JaltetroSymbol;
			return s;		
		}

		/// <summary>
		/// Gets the property value.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		public string GetPropertyValue(string component, string property)
		{
			SDS_Debug.Print("GetPropertyValue, component={0}, property={1}",
			    component, property);

			if ((component == "Model") && (property == "RunEditMode"))
			{
                // The reply is the reverse of the current state: "Run" is returned while the form
                // is in Edit mode, and "Edit" while it is in Run mode. Callers that compare
                // against this string depend on that inversion, so it must not be flipped here
                // alone.
                return Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.EditMode ? "Run" : "Edit";
			}

			/*
			 *	For the Model, we need to find certain properties directly in the
			 *	Model itself.  Handle those first.
			 */
			if (component == "Model")
			{
				switch (property)
				{
					case "ProcessFlowDir":
						return model.ProcessFlowDir;

					case "LRBiquadGanging":
						return model.LRBiquadGanging == LRBiquadGanging.Off ? "Off" : "On";

					case "CoefBanking":
						return model.CoefBanking == CoefBankingType.Enabled ? "Enabled" : "Disabled";

					case "Bank8Khz":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Bank8Khz);

					case "Bank12Khz":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Bank12Khz);

					case "Bank16Khz":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Bank16Khz);

					case "Bank24Khz":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Bank24Khz);

					case "Bank32Khz":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Bank32Khz);

					case "Bank48Khz":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Bank48Khz);

					case "Device":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Device);

					case "Surround":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Surround);

					case "BassBoost":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.BassBoost);

					case "TwoBandDrc":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.TwoBandDrc);
		
					case "EnhancedTwoBand":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.EnhancedTwoBand);

					case "MuteOnConnect":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.MuteOnConnect);

					case "ConnectionStatus":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.ConnectionStatus);

					case "Mode":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Mode);

					case "DRCBand":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.DRCBand);

					case "ICD1":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.ICD1);

					case "ICD2":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.ICD2);

					case "ICD3":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.ICD3);

					case "ICD4":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.ICD4);

					case "PWM_OUT":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.PWM_OUT);

					case "pwmMode":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.PWMMode);

					case "HP_Init_Shutdown":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.HP_Init_Shutdown);

					case "CurrentDevice":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.CurrentDevice);

					case "SamplingRate":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.SamplingRates);

					case "Int21Mode":
						return global::Common.SDS_TypeUtils.GetEnumDescription(model.Int21Mode);

					case "CurrentRate":
						return model.CurrentRate.ToString();
				}
			}

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			string prop1 = property + ":RateAll";
			// Property descriptors are named in one of three ways: the bare name, the name with
			// ":RateAll", or the name with ":" and the symbol's current rate. For example, with a
			// rate of 48Khz, "Gain" also matches "Gain:48Khz". The first descriptor that matches
			// in enumeration order wins.
			string prop2 = property + ":" + s.CurrentRate;

			// The component lookup runs after the Model switch. So if a node is named "Model", any
			// property the switch handles is answered from the model and never from that node.
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					(prop1 == descriptor.Name) ||
					(prop2 == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					// Descriptors that do not wrap a JaltetroProperty fall back to ToString. A null
					// value here throws a NullReferenceException rather than the not-found
					// ArgumentException.
					if (p != null)
					{
						string val = p.Value;
						return val;
					}

					SDS_Debug.Print("Returning value: {0}", t.ToString());
					return t.ToString();
				}
			}
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}


		/// <summary>
		/// Sets the property value.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <param name="value">The value.</param>
		public void SetPropertyValue(string component, string property, string value)
		{
			SDS_Debug.Print("SetPropertyValue, component={0}, property={1}, value={2}",
			    component, property, value);


			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					if (p != null)
					{
						// The raw string goes to the descriptor, which then does any parsing or
						// range checking. Only JaltetroProperty-backed descriptors are written.
						descriptor.SetValue(s, value);
					}
					// When a name matches but the value is not a JaltetroProperty, the call returns
					// without changing anything and without throwing. So a bad property type fails
					// silently here, unlike a missing name.
					return;
				}
			}
			
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}

		/// <summary>
		/// Sets the read only.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <param name="isreadonly">if set to <c>true</c> [isreadonly].</param>
		public void SetReadOnly(string component, string property,bool isreadonly)
		{
			SDS_Debug.Print("SetPropertyValue, component={0}, property={1} ",
				component, property);


			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					if (p != null)
					{
					    p.Prop.ReadOnly = isreadonly;
					}
					// The method returns after the first matching descriptor, even if the
					// read-only flag was not set. A later descriptor with the same base name is
					// never touched.
					return;
				}
			}
			
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}

		/// <summary>
		/// Finds the components matching.
		/// </summary>
		/// <param name="regex">The regex.</param>
		/// <returns></returns>
		public ArrayList FindComponentsMatching(string regex)
		{
			ArrayList NameList = new ArrayList();
			// The caller's pattern is compiled with whitespace in it ignored. So a literal space
			// in a component name must be escaped, or it will not match. An invalid pattern throws
			// ArgumentException before any node is examined.
			Regex r = new Regex(regex,
				RegexOptions.IgnorePatternWhitespace | RegexOptions.Compiled);

			NodeCollection nc = model.Nodes as NodeCollection;
			if (nc == null)
				throw new NullReferenceException(
					"FindComponentsMatching: Model node collection is null.");

			foreach(INode n in nc)		
			{
				// This uses an unanchored Match, so a pattern matches anywhere in the name. For
				// example, "Eq" matches both "Eq1" and "PreEq". Add ^ and $ to match whole names.
				Match m = r.Match(n.Name);
				if (m.Success)
					NameList.Add(n.Name);
			}
			return NameList;
		}
		/// <summary>
		/// Begins the update.
		/// </summary>
		public void BeginUpdate()
		{
            // This only raises the shared flag. Nothing is refreshed here, so each BeginUpdate
            // must be paired with one of the EndUpdate overloads, or the flag stays set.
            Jaltetro.propertyUpdatesInProgress = true;
 
		}
		/// <summary>
		/// Calls the refresh.
		/// </summary>
		private void CallRefresh()
		{
			// This touches the property grid directly. It must run on the UI thread, because this
			// class does no marshalling to that thread.
			Jaltetro.mainForm.PropertyEditor.PropertyGrid.Refresh();
		}
		/// <summary>
		/// Ends the update.
		/// </summary>
		public void EndUpdate()
		{
            // This clears the flag without refreshing any component or the settings panel. Use the
            // overload that takes a component when the panel must show the new values.
            Jaltetro.propertyUpdatesInProgress = false;
		}
        /// <summary>
        /// Ends the update.
        /// </summary>
        /// <param name="component">The component.</param>
        public void EndUpdate(string component)
        {
            Jaltetro.propertyUpdatesInProgress = false;
            // The component is updated before the panel is refreshed, so the grid reads the
            // settled values. The second argument is true only while the form is in Run mode. A
            // missing component throws here, after the flag has already been cleared.
            UpdateComponentProperties(component, (Jaltetro.mainForm.CurrentRunEditMode == Jaltetro.RunEditModeType.RunMode));
		    CallRefresh();
		}
		/// <summary>
		/// Determines whether the specified component has port.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="portName">Name of the port.</param>
		/// <returns>
		/// 	<c>true</c> if the specified component has port; otherwise, <c>false</c>.
		/// </returns>
		public bool HasPort(string component, string portName)
		{
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return false if this component doesn't exist on the page */
				return false;
			}

			return s.PortsUsed.ContainsKey(portName);
		}

		/// <summary>
		/// Determines whether the specified component has property.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns>
		/// 	<c>true</c> if the specified component has property; otherwise, <c>false</c>.
		/// </returns>
		public bool HasProperty(string component, string property)
		{
			SDS_Debug.Print("GetPropertyValue, component={0}, property={1}",
				component, property);

			// For this one pair, the answer is false even though GetPropertyValue answers it. So a
			// caller that checks HasProperty first will never read it.
			if ((component == "Model") && (property == "RunEditMode"))
			{
				/* The only time we SHOULD be getting this property is when switching
				 * modes, and we should be getting it in the END state.  So, we always
				 * return false.
				 */
				return false;
			}


			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return false if this component doesn't exist on the page */
				return false;
			}

			/* Then locate the property that the user wants */
			string prop1 = property + ":RateAll"; 
			string prop2 = property + ":" + s.CurrentRate;


			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check it's value */
				if ((property == descriptor.Name) ||
					(prop1 == descriptor.Name) ||
					(prop2 == descriptor.Name))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the delay properties.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <returns></returns>
		public List<string> GetDelayProperties(string component)
		{
			List<string> delays = new List<string>();

			SDS_Debug.Print("GetDelayProperties, component={0}",
				component);
		
			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			// An unknown component gives an empty list rather than an exception. The caller cannot
			// tell that apart from a component that has no delay settings.
			if (s == null)
			{
				/* Return empty list if this component doesn't exist on the page */
				return delays;
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* Extract the value and return it to the user */
                object t = descriptor.GetValue(s);
                JaltetroProperty p = t as JaltetroProperty;
                if (p != null)
				{

					if (p.Type == Property.PropType.Delay)
                    {
						// The list holds the JaltetroProperty's own Name, not the descriptor name. So
						// any ":RateAll" or rate suffix on the descriptor does not appear in it.
						delays.Add(p.Name);
					}
				}
			}

			return delays;
		}
		
		/// <summary>
		/// Gets the property description.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		public string GetPropertyDescription(string component, string property)
		{
			SDS_Debug.Print("GetPropertyDescription, component={0}, property={1}",
				component, property);

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					// A name match whose value is not a JaltetroProperty is reported as not found, the
					// same as a missing name.
					if (p == null)
					{
						throw new ArgumentException(
							String.Format("{0}: Requested property ({1}) not found", s.Name, property));
					}

					string desc = p.Description;

					SDS_Debug.Print("Returning description: {0}", desc);
					return desc;
				}
			}
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}
		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		public string GetPropertyType(string component, string property)
		{
			SDS_Debug.Print("GetPropertyType, component={0}, property={1}",
				component, property);

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					if (p == null)
					{
						throw new ArgumentException(
							String.Format("{0}: Requested property ({1}) not found", s.Name, property));
					}

					string desc = p.Type.ToString();

					SDS_Debug.Print("Returning description: {0}", desc);
					return desc;
				}
			}
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}
		/// <summary>
		/// Gets the min of a property.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		public string GetPropertyMin(string component, string property)
		{
			SDS_Debug.Print("GetPropertyMin, component={0}, property={1}",
				component, property);

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					string desc;
					// This has no null check, unlike the value and description lookups. If a
					// matched descriptor does not wrap a JaltetroProperty, this throws
					// NullReferenceException.
					switch (p.Prop.Type)
					{
						// A type with no range gives the text "Invalid" instead of an exception,
						// so callers must check for that string. Both fixed-point types share the
						// FixLO bound.
						case Property.PropType.Int:
							desc = p.Prop.IntLO.ToString();
							break;
						case Property.PropType.DapShort:
						case Property.PropType.DapLong:
							desc = p.Prop.FixLO.ToString();
							break;
						case Property.PropType.Float:
							desc = p.Prop.FloatLO.ToString();
							break;
						default:
							desc = "Invalid";
							break;
				   }
					SDS_Debug.Print("Returning min: {0}", desc);
					return desc;
				}
			}
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}
		/// <summary>
		/// Gets the max of a property.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		public string GetPropertyMax(string component, string property)
		{
			SDS_Debug.Print("GetPropertyMax, component={0}, property={1}",
				component, property);

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					string desc;
					// This follows the same rules as the minimum: both fixed-point types use
					// FixHI, and any other type gives the text "Invalid".
					switch (p.Prop.Type)
					{
						case Property.PropType.Int:
							desc = p.Prop.IntHI.ToString();
							break;
						case Property.PropType.DapShort:
						case Property.PropType.DapLong:
							desc = p.Prop.FixHI.ToString();
							break;
						case Property.PropType.Float:
							desc = p.Prop.FloatHI.ToString();
							break;
						default:
							desc = "Invalid";
							break;
					}
					SDS_Debug.Print("Returning max: {0}", desc);
					return desc;
				}
			}
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}
		/// <summary>
		/// Gets the property delta.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		public string GetPropertyDelta(string component, string property)
		{
			SDS_Debug.Print("GetPropertyDelta, component={0}, property={1}",
				component, property);

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					string desc;
					// Float has no case here, so a Float property reports "Invalid" even though it
					// has a minimum and a maximum. Each fixed-point type has its own step field.
					switch (p.Prop.Type)
					{
						case Property.PropType.Int:
							desc = p.Prop.IntDelta.ToString();
							break;
						case Property.PropType.DapShort:
							desc = p.Prop.DapShortDelta.ToString();
							break;
						case Property.PropType.DapLong:
							desc = p.Prop.DapLongDelta.ToString();
							break;
						default:
							desc = "Invalid";
							break;
					}
					SDS_Debug.Print("Returning delta: {0}", desc);
					return desc;
				}
			}
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}
		/// <summary>
		/// Sets the property delta.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <param name="value">The value.</param>
		public void SetPropertyDelta(string component, string property, string value)
		{
			SDS_Debug.Print("SetPropertyDelta, component={0}, property={1}, value={2}",
				component, property, value);

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					if (p != null)
					{
						// Convert.ToInt32 throws FormatException or OverflowException on bad text,
						// and a null value gives 0. The fixed-point constructors do their own
						// parsing.
						switch (p.Prop.Type)
						{
							case Property.PropType.Int:
								p.Prop.IntDelta = Convert.ToInt32(value);
								return;
							case Property.PropType.DapShort:
								p.Prop.DapShortDelta = new DapShortFixed(value);
								return;
							case Property.PropType.DapLong:
								p.Prop.DapLongDelta = new DapLongFixed(value);
								// Any type without a case here, and a match that is not a
								// JaltetroProperty, falls through to the not-found exception below. So
								// an unsupported type is reported as a missing property.
								return;
						}//switch
					}
				}//if
			}
			
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}
		/// <summary>
		/// Enables the property window.
		/// </summary>
		public void EnablePropertyWindow()
		{
		    // The null check allows these calls before the settings panel exists. In that case
		    // they do nothing.
		    if (Jaltetro.mainForm.PropertyEditor != null)
            Jaltetro.mainForm.PropertyEditor.Enabled = true;
		}
		/// <summary>
		/// Disables the property window.
		/// </summary>
		public void DisablePropertyWindow()
		{
		    if (Jaltetro.mainForm.PropertyEditor != null)
            Jaltetro.mainForm.PropertyEditor.Enabled = false;
		}

		/// <summary>
		/// Encrypts the specified input string.
		/// </summary>
		/// <param name="s">The input string.</param>
		/// <returns></returns>
		public string Encrypt(string s)
		{
			try
			{
				return EncryptedStreamWriter.EncryptString(s);
			}
			catch (Exception)
			{
				// Every failure becomes this fixed text, so a caller cannot tell an error result
				// from real output by its type. It has to compare against this string.
				return "Error: Invalid input";
			}
		}

		/// <summary>
		/// Gets the enum value.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="property">The property.</param>
		/// <returns></returns>
		public int GetEnumValue(string component, string property)
		{
			SDS_Debug.Print("GetEnumValue, component={0}, property={1}",
				component, property);

			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			/* Then locate the property that the user wants */
			foreach (PropertyDescriptor descriptor in s.GetProperties())
			{
				/* If we get a match on the property name, check the value */
				if ((property == descriptor.Name) ||
					((property + ":RateAll") == descriptor.Name) ||
					((property + ":" + s.CurrentRate) == descriptor.Name))
				{
					object t = descriptor.GetValue(s);
					/* Extract the value and return it to the user */
					JaltetroProperty p = t as JaltetroProperty;
					if (p == null)
					{
						throw new ArgumentException(
							String.Format("{0}: Requested property ({1}) not found", s.Name, property));
					}

					String type = p.Type.ToString();
					// The check compares the type's name as text against "Enum". So a renamed
					// enumeration member would make every property fail this test.
					if (type != "Enum")
					{
						throw new ArgumentException(
							String.Format("{0}: Requested property ({1}) not an enum type", s.Name, property));
					}

					string e = p.Value;
					// The current text value is mapped back to its number by the property itself.
					int enumval = p.GetEnumValue(e);

					SDS_Debug.Print("Returning value: {0}", enumval);
					return enumval;
				}
			}
			throw new ArgumentException(
				String.Format("{0}: Requested property ({1}) not found", s.Name, property));
		}

		/// <summary>
		/// Updates the component properties.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="runMode">if set to <c>true</c> if we are in Run Mode ($$$END flags).</param>
		public void UpdateComponentProperties(string component, 
											  bool runMode )
		{
			/* First locate the node that represents the symbol */
			JaltetroSymbol s = FindSymbol(component);

			if (s == null)
			{
				/* Return an exception if this component doesn't exist on the page */
				throw new ArgumentException(
					String.Format("Requested component ({0}) not found", component));
			}

			// The controller is looked up from the symbol's own model and component, not from the
			// model field of this class.
			IProcessFlowController ifc = s.Model.PfcMgr.GetProcessFlowController(s.Component,
																				 s.Model);

			if (ifc == null)
			{
			/* The request didn't contain a Process Flow Controller..  Just move along, there's nothing to update. */
			}
			else if (ifc is IProcessFlowController2)
			{
				IProcessFlowController2 ifc2 = ifc as IProcessFlowController2;
				// Only controllers that implement IProcessFlowController2 receive the update. A
				// plain controller or a null one leaves the component as it is, without reporting
				// it.
				ifc2.UpdateComponent(component, runMode);
			}
			else
			{
				/* This Process Flow Controller does not need updates.  Just move along, there's nothing to update. */
			}
		}
	}
	// end public class PropertyAccess : IPropertyAccess
}
// end namespace CalteZa.Jaltetro
