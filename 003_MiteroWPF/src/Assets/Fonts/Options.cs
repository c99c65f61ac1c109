namespace Mitero.WPF.Assets.Fonts
{
    /// <summary>
    /// Attached options of the icon font: Icon marks an element that shows an icon of the font.
    /// </summary>
    public class Options
    {
        public static readonly DependencyProperty IconProperty = DependencyProperty.RegisterAttached("Icon", typeof(string), typeof(Options), new UIPropertyMetadata(null));

        public static string GetIcon(DependencyObject obj)
        {
            return (string)obj.GetValue(IconProperty);
        }

        public static void SetIcon(DependencyObject obj, string val)
        {
            obj.SetValue(IconProperty, val);
        }
    }
}
