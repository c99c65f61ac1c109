/*
 * Shows an enum value as the text of its Description attribute, and reads that text (or the
 * member's name) back into the value.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Mitero.Translations
{
    public class EnumDescriptionConverter : EnumConverter
    {
        public EnumDescriptionConverter(Type type) : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && EnumType.IsInstanceOfType(value))
            {
                FieldInfo field = EnumType.GetField(Enum.GetName(EnumType, value) ?? string.Empty);
                DescriptionAttribute description = field?.GetCustomAttribute<DescriptionAttribute>();
                if (description != null)
                {
                    return description.Description;
                }
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                foreach (FieldInfo field in EnumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.GetCustomAttribute<DescriptionAttribute>()?.Description == text)
                    {
                        return field.GetValue(null);
                    }
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
