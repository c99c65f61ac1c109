/*
 * Turns a bool into an animation length: true uses the application's AnimationDuration resource,
 * and false gives a zero duration so the change happens at once.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Mitero.WPF.Controls.SwitchToggles
{
    class BoolToDurationConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
           
            // The value must be a bool and the resource a Duration, or the casts throw.
            return ((bool) value)
                ? (Duration) Application.Current.Resources["AnimationDuration"]
                : new Duration(TimeSpan.Zero);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
