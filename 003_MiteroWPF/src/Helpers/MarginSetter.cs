/*
 * Gives a panel's children one shared margin. Setting the attached Margin on a Panel copies that
 * Thickness to each FrameworkElement child, right away if the panel is already loaded, otherwise
 * on its next Loaded event. IncludeFirstChild is true by default and decides whether the first
 * child also gets the margin, which allows gaps only between items. Only children present when the
 * copy runs are covered, and each covered child reapplies the panel's current value whenever its
 * visibility changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Mitero.WPF.Helpers
{
    public class MarginSetter
    {
        public static readonly DependencyProperty MarginProperty = DependencyProperty
                                                                    .RegisterAttached("Margin",
                                                                        typeof(Thickness),
                                                                        typeof(MarginSetter),
                                                                        new UIPropertyMetadata(default(Thickness),
                                                                            MarginChangedCallback));

        public static readonly DependencyProperty IncludeFirstChildProperty =
            DependencyProperty.RegisterAttached("IncludeFirstChild",
                                                typeof(bool),
                                                typeof(MarginSetter),
                                                new UIPropertyMetadata(true));

        private static void Child_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reads the attached value at the moment of the change, so a margin set later is the
            // one that gets reapplied.
            if (sender is FrameworkElement fe && VisualTreeHelper.GetParent(fe) is Panel panel)
            {
                fe.Margin = GetMargin(panel);
            }
        }

        private static void _TextBoxControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).Unloaded -= _TextBoxControl_Unloaded;
        }

        /// <summary>
        /// Unsubscribes itself first, so one Loaded subscription copies the margin once. The event
        /// arguments are unused, which lets the margin callback call it with null.
        /// </summary>
        private static void panel_Loaded(object sender, RoutedEventArgs e)
        {
            var panel = sender as Panel;
            panel.Loaded -= panel_Loaded;
            for (int i = 0; i < panel.Children.Count; i++)
            {
                // Child 0 is skipped only when IncludeFirstChild is false. For example, Margin
                // 0,8,0,0 then puts 8 units between stacked items without a gap above the first
                // one.
                if (GetIncludeFirstChild(sender as DependencyObject) || i != 0)
                {
                    if (panel.Children[i] is not FrameworkElement fe)
                    {
                        continue;
                    }
                    fe.Margin = GetMargin(panel);
                    // Removed before it is added, so each child holds at most one handler.
                    fe.IsVisibleChanged -= Child_IsVisibleChanged;
                    fe.IsVisibleChanged += Child_IsVisibleChanged;
                }
            }
        }

        private static void Panel_SourceUpdated(object sender, DataTransferEventArgs e)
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

        public static void MarginChangedCallback(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is not Panel thisPanel)
            {
                return;
            }

            if (thisPanel.IsLoaded)
            {
                panel_Loaded(sender, null);
                return;
            }

            thisPanel.Loaded += panel_Loaded;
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
