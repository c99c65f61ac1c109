/*
 * Negates a bound bool in both binding directions, and acts as its own markup extension so XAML
 * can use it without a resource; setting Inverse cancels the negation and passes the value through
 * unchanged.
 */
using Mitero.WPF.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Mitero.WPF.Helpers.Converters
{
    public class ConvBoolToInverse : System.Windows.Markup.MarkupExtension, System.Windows.Data.IValueConverter
    {
        public bool Inverse { get; set; }


        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Reverse(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Reverse(value);
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        /// <summary>
        /// Example: true gives false and false gives true; with Inverse set, both come back
        /// unchanged. Null or non-bool input always yields false, even with Inverse set.
        /// </summary>
        private object Reverse(object value)
        {
            var ret = false;

            if (value == null)
            {
                ret = false;
            }

            if (value is bool)
            {
                ret = !(bool)value;

                if (Inverse)
                {
                    ret = !ret;
                }
            }

            return ret;
        }

    }
}
