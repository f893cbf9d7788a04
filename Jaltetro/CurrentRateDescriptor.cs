using System;
using System.ComponentModel;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Diagram;
using Syncfusion.Windows.Forms.Grid;
using CalteZa.Common;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Set the CurrentRate
    /// </summary>
    public class CurrentRateDescriptor : PropertyDescriptor
    {
        // Local members
        private System.ComponentModel.PropertyDescriptor basePropertyDescriptor;

        /// <summary>
        /// Create property descriptor
        /// </summary>
        public CurrentRateDescriptor(System.ComponentModel.PropertyDescriptor baseDescriptor)
            : base(baseDescriptor)
        {
            basePropertyDescriptor = baseDescriptor;
        }

        /// <summary>
        /// Can reset teh val
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }

        /// <summary>
        /// Return the value
        /// </summary>
        public override object GetValue(object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }

        /// <summary>
        /// Reset value
        /// </summary>
        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        /// <summary>
        /// Set the value
        /// </summary>
        public override void SetValue(object component, object value)
        {
            // Convert the enum
            object enumVal = Enum.Parse(typeof(Property.SampleRate), value.ToString());

            // Set the enum
            basePropertyDescriptor.SetValue(component, enumVal);
        }

        /// <summary>
        /// True if should serialice teh value
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }

        /// <summary>
        /// Return the componetn type
        /// </summary>
        public override Type ComponentType
        {
            get { return basePropertyDescriptor.ComponentType; }
        }

        /// <summary>
        /// True of set is not allowed
        /// </summary>
        public override bool IsReadOnly
        {
            // Always editable, whatever the wrapped descriptor reports.
            get { return false; }
        }

        /// <summary>
        /// Return the type
        /// </summary>
        public override Type PropertyType
        {
            // Reports CurrentRate while the value stored through the wrapped descriptor is a
            // Property.SampleRate.
            get { return typeof(CurrentRate); }
        }
    }
}
