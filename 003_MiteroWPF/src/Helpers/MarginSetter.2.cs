/*
 * Provides attached properties that give the children of a Panel the margin set on the panel
 * itself. Setting Margin applies it at once to a loaded panel, or waits for the panel's Loaded
 * event. IncludeFirstChild is true by default and decides whether the first child is included.
 * Changing IncludeFirstChild alone applies nothing until Margin changes again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Mitero.WPF.Helpers
{
    public class MarginSetter
    {
        public static readonly DependencyProperty IncludeFirstChildProperty =
            DependencyProperty.RegisterAttached("IncludeFirstChild",
                                     typeof(bool), typeof(MarginSetter),
                                     new UIPropertyMetadata(true));
        public static readonly DependencyProperty MarginProperty =
          DependencyProperty.RegisterAttached("Margin", typeof(Thickness),
            typeof(MarginSetter), new UIPropertyMetadata(new Thickness(),
              new PropertyChangedCallback(MarginChangedCallback)));

        /// <summary>
        /// The margin is read from the child's visual parent when visibility changes, so a later
        /// change to the panel's Margin is picked up here as well.
        /// </summary>
        private static void Child_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is FrameworkElement fe && VisualTreeHelper.GetParent(fe) is Panel panel)
            {
                fe.Margin = GetMargin(panel);
            }
        }

        private static void _TextBoxControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Unloaded -= _TextBoxControl_Unloaded;
        }

        /// <summary>
        /// Runs once per subscription because it unsubscribes itself; MarginChangedCallback also
        /// calls it directly, with null event data, when the panel is already loaded. Children
        /// added afterwards get nothing until Margin changes again. Example: with three children,
        /// Margin 5 and IncludeFirstChild false, children 1 and 2 get a margin of 5 while child 0
        /// keeps its own.
        /// </summary>
        private static void panel_Loaded(object sender, RoutedEventArgs e)
        {
            Panel panel = sender as Panel;
            panel.Loaded -= panel_Loaded;
            for (int i = 0; i < panel.Children.Count; i++)
            {
                if (GetIncludeFirstChild(sender as DependencyObject) || (!GetIncludeFirstChild(sender as DependencyObject) && i != 0))
                {
                    if (panel.Children[i] as FrameworkElement is { } fe)
                    {
                        fe.Margin = GetMargin(panel);
                        // Reapplies the panel margin whenever visibility flips, so a child that
                        // set its own margin while hidden is overwritten again. Each child
                        // holds at most one such handler.
                        fe.IsVisibleChanged -= Child_IsVisibleChanged;
                        fe.IsVisibleChanged += Child_IsVisibleChanged;
                    }
                }
            }
        }

        private static void Panel_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            panel_Loaded(sender, e);
        }

        public static bool GetIncludeFirstChild(DependencyObject obj)
        {
            return (bool)obj.GetValue(IncludeFirstChildProperty);
        }

        public static Thickness GetMargin(DependencyObject obj)
        {
            return (Thickness)obj.GetValue(MarginProperty);
        }

        /// <summary>
        /// Only a Panel reacts; on any other element the value is stored but has no effect.
        /// </summary>
        public static void MarginChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is Panel panel)
            {
                if (panel.IsLoaded)
                {
                    panel_Loaded(sender, null);
                }
                else
                {
                    panel.Loaded += panel_Loaded;
                }
            }
        }

        public static void SetIncludeFirstChild(DependencyObject obj, bool val)
        {
            obj.SetValue(IncludeFirstChildProperty, val);
        }

        public static void SetMargin(DependencyObject obj, Thickness value)
        {
            obj.SetValue(MarginProperty, value);
        }
    }
}
