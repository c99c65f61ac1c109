/*
 * Shows an element only when a bound number exceeds Min; Invert reverses the test, and Hide
 * chooses Hidden over Collapsed for the hidden state. It acts as its own markup extension and
 * converts in one direction only.
 */
using Mitero.WPF.Utilities;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Mitero.WPF.Helpers.Converters
{
    public class ConvCountVisibility : MarkupExtension, IValueConverter
    {
        public bool Hide { get; set; }
        public bool Invert { get; set; }
        public int Min { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var visibility = Visibility.Collapsed;

            var count = 0.0;
            // Example: Min 1 shows the element for 2 and collapses it for 1. Null or unparsable
            // input always collapses it, ignoring Invert and Hide.
            if (double.TryParse(value?.ToString(), out count))
            {
                var result = count > this.Min;
                result = this.Invert ? !result : result;
                visibility = result ? Visibility.Visible : (this.Hide ? Visibility.Hidden : Visibility.Collapsed);
            }

            return visibility;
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
