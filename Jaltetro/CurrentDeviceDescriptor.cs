/*
 * Exposes a wrapped property under the CurrentDevice type. Reading, resetting, serialization
 * checks and the component type are all passed straight to the wrapped descriptor. Writes are
 * converted first: the incoming value's text is parsed as a DeviceType name before it is stored.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using CalteZa.Common;
using CalteZa.Common.Enums;

namespace CalteZa.Jaltetro
{
    /// <summary>
    /// Current device descriptor used to save device references.
    /// </summary>
    public class CurrentDeviceDescriptor : PropertyDescriptor
    {
        PropertyDescriptor basePropertyDescriptor;

        public CurrentDeviceDescriptor(PropertyDescriptor baseDescriptor):base(baseDescriptor)
        {
            basePropertyDescriptor = baseDescriptor;
        }

        public override bool CanResetValue(object component)
        {
            return basePropertyDescriptor.CanResetValue(component);
        }

        public override object GetValue(object component)
        {
            return basePropertyDescriptor.GetValue(component);
        }
        public override void ResetValue(object component)
        {
            basePropertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            // Enum.Parse is case-sensitive in this overload. Numeric text such as "2" is also
            // accepted. Text that names no DeviceType member makes it throw ArgumentException, and
            // the wrapped descriptor is then never written.
            object o = Enum.Parse(typeof(DeviceType), value.ToString());
            basePropertyDescriptor.SetValue(component, o);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return basePropertyDescriptor.ShouldSerializeValue(component);
        }

        public override Type ComponentType
        {
            get { return basePropertyDescriptor.ComponentType; }
        }

        public override bool IsReadOnly
        {
            // Always writable, whatever the wrapped property reports, so grid edits reach
            // SetValue.
            get { return false; }
        }

        public override Type PropertyType
        {
            // Type-based lookups see CurrentDevice rather than the wrapped property's own type.
            get { return typeof(CurrentDevice); }
        }
 
    }
}
