/*
 * Turns one bound value, or several through a MultiBinding, into a Visibility. GetBoolValue makes
 * each value a bool, and the multi-value path combines them with All or Any. The combined result
 * then goes through the single-value Convert, so Inverse and HiddenInsteadOfCollapsed are applied
 * once, after combining. A false result gives Hidden or Collapsed, and converting back in either
 * form throws.
 */
using Mitero.WPF.Helpers;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Mitero.WPF.Helpers.Converters
{

    public class ConvBoolToVisibility : System.Windows.Markup.MarkupExtension, System.Windows.Data.IValueConverter, System.Windows.Data.IMultiValueConverter
    {
        public bool All { get; set; }
        public object CompareValue { get; set; }
        public bool HiddenInsteadOfCollapsed { get; set; }
        public bool Inverse { get; set; }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var b = GetBoolValue(value);

            if (Inverse)
            {
                b = !b;
            }

            if (b)
            {
                return Visibility.Visible;
            }

            if (HiddenInsteadOfCollapsed)
            {
                return Visibility.Hidden;
            }

            return Visibility.Collapsed;
        }

        /// <summary>
        /// A null array gives false. An empty array gives true under All and false under Any, as
        /// LINQ defines for empty sequences.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var bValue = false;

            if (values != null)
            {
                if (All)
                {
                    bValue = values.All(o => GetBoolValue(o));
                }
                else
                {
                    bValue = values.Any(o => GetBoolValue(o));
                }
            }

            return Convert(bValue, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Example: with CompareValue set to 2, the int 2 and the string "2" both count as true,
        /// because their ToString texts match. A null value with a null CompareValue also counts as
        /// true, since both sides are null.
        /// </summary>
        private bool GetBoolValue(object value)
        {
            var ret = false;

            if (value == null)
            {
                ret = false;
            }

            if (value is bool)
            {
                ret = (bool)value;
            }
            else
            {
                try
                {
                    ret = value?.ToString() == this.CompareValue?.ToString();
                }
                catch (Exception)
                {
                }
            }

            return ret;
        }
    }
}
