/*
 * Maps a bound bool to one of two brushes, and acts as its own markup extension so XAML can create
 * and configure it inline. Both binding directions run the same private mapping, which flips the
 * input once and flips it back when Inverse is set.
 */
using Mitero.WPF.Helpers;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Mitero.WPF.Helpers.Converters
{

    public class ConvBoolToBrush : System.Windows.Markup.MarkupExtension, System.Windows.Data.IValueConverter
    {
        public bool Inverse { get; set; }
        public SolidColorBrush OffBrush { get; set; }
        public SolidColorBrush OnBrush { get; set; }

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
        /// Example: true with Inverse false becomes false and yields OffBrush; with Inverse true it
        /// yields OnBrush. A null or non-bool value stays false and gives OffBrush, whatever
        /// Inverse says.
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

            if (ret)
            {
                return this.OnBrush;
            }
            else
            {
                return this.OffBrush;
            }
        }

    }
}
