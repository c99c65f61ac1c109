/*
 * Turns a bound number into a bool that says whether it exceeds Min, optionally negated by Invert;
 * it acts as its own markup extension and converts in one direction only.
 */
using Mitero.WPF.Helpers;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Mitero.WPF.Helpers.Converters
{

    public class ConvCountBool : MarkupExtension, IValueConverter
    {
        public bool Hide { get; set; }
        public bool Invert { get; set; }
        public int Min { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = false;

            var count = 0.0;
            // Parsing uses the current culture. Example: Min 0 gives true for 3 and false for 0;
            // null or non-numeric text gives false even when Invert is set.
            if (double.TryParse(value?.ToString(), out count))
            {
                result = count > this.Min;
                result = this.Invert ? !result : result;
            }
            
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
