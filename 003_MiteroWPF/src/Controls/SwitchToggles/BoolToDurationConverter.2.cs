/*
 * Maps true to the application resource "AnimationDuration" and false to a zero Duration, so a
 * bound animation can be switched to instant; conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Mitero.WPF.Controls.SwitchToggles
{
    internal class BoolToDurationConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null or non-bool value fails the cast, and so does a missing or non-Duration
            // "AnimationDuration" resource.
            return (bool)value ? (Duration)Application.Current.Resources["AnimationDuration"] : new Duration(TimeSpan.Zero);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion IValueConverter Members
    }
}
