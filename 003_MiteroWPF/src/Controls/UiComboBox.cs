/*
 * A ComboBox subclass that adds a corner radius and a popup background brush as dependency
 * properties. It offers instance wrappers plus static Get/Set accessors that read and write the
 * same properties on any DependencyObject.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mitero.WPF.Controls
{
    public class UiComboBox : ComboBox
    {
        // Using a DependencyProperty as the backing store for CornerRadius.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(UiComboBox));

        /// <summary>
        /// Registered as a SolidColorBrush with a white default, the type the wrapper and the
        /// static accessors below use.
        /// </summary>
        public static readonly DependencyProperty PopupBackGroundProperty =
            DependencyProperty.Register("PopupBackGround", typeof(SolidColorBrush), typeof(UiComboBox), new PropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// No default metadata is given, so the radius is default(CornerRadius), zero on every
        /// corner, until it is set.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public SolidColorBrush PopupBackGround
        {
            get { return (SolidColorBrush)GetValue(PopupBackGroundProperty); }
            set { SetValue(PopupBackGroundProperty, value); }
        }

        /// <summary>
        /// The static accessors work on whatever object is passed in, so values set this way are
        /// stored on that object, not on a combo box.
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject obj)
        {
            return (CornerRadius)obj.GetValue(CornerRadiusProperty);
        }

        public static SolidColorBrush GetPopupBackGround(DependencyObject obj)
        {
            return (SolidColorBrush)obj.GetValue(PopupBackGroundProperty);
        }

        public static void SetCornerRadius(DependencyObject obj, CornerRadius value)
        {
            obj.SetValue(CornerRadiusProperty, value);
        }

        public static void SetPopupBackGround(DependencyObject obj, SolidColorBrush value)
        {
            obj.SetValue(PopupBackGroundProperty, value);
        }
    }
}
