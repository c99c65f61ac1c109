/*
 * Stretches or shrinks a TabControl's tab headers so that together they fill the control's width.
 * Setting SetEqualWidth subscribes to the control's Loaded event. If the value is true at load,
 * the width gap is spread across the tabs in proportion to each tab's current width, so the widths
 * end up proportional rather than identical. The adjustment runs only on load, not on later
 * resizes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.WPF.Helpers
{
    public class TabItemHelper
    {
        public static readonly DependencyProperty SetEqualWidthProperty =
                DependencyProperty.RegisterAttached("SetEqualWidth",
                        typeof(bool?),
                        typeof(TabItemHelper),
                        new UIPropertyMetadata(null, new PropertyChangedCallback(SetEqualWidthChanged))
                );
        public static bool GetSetEqualWidth(DependencyObject obj)
        {
            return (bool)obj.GetValue(SetEqualWidthProperty);
        }

        public static void SetSetEqualWidth(DependencyObject obj, bool val)
        {
            obj.SetValue(SetEqualWidthProperty, val);
        }

        private static void _TabControlControl_Loaded(object sender, RoutedEventArgs e)
        {
            var tabControl = sender as TabControl;
            if (GetSetEqualWidth(tabControl))
            {
                var allWidth = tabControl.ActualWidth;
                // Every item must be a TabItem, because the items are cast rather than filtered.
                var tabItems = tabControl.Items.Cast<TabItem>().ToList();
                var currentWidth = tabItems.Sum(o => o.ActualWidth);
                // Keeps 4 units free beyond the tabs. For example, a 404-wide control with tabs of
                // 100 and 200 gives 404 - 300 - 4 = 100 to distribute.
                var error = allWidth - currentWidth - 4;
                if (error > 0)
                {
                    //increase the widths
                    foreach (var tab in tabItems)
                    {
                        var tItem = (FrameworkElement)tab;
                        // Each tab's share follows its width. With 100 to spread, the 100-wide tab
                        // gets 100/300 of it, about 33.3, and the 200-wide tab gets about 66.7,
                        // giving widths of 133.3 and 266.7.
                        var delta = tItem.ActualWidth / currentWidth * error;
                        tItem.Width = tItem.ActualWidth + delta;
                    }
                }
                else if (error < 0)
                {
                    //decrease the widths
                    foreach (var tab in tabItems)
                    {
                        var delta = tab.ActualWidth / currentWidth * System.Math.Abs(error);
                        // Shrinking uses the same shares, but no tab goes below 20 units, so the
                        // total can still exceed the available width.
                        tab.Width = System.Math.Max(20, tab.ActualWidth - delta);
                    }
                }
            }
        }

        private static void _TabControlControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ((FrameworkElement)sender).Unloaded -= _TabControlControl_Unloaded;
        }

        private static void SetEqualWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TabControl tabControl)
            {
                tabControl.Unloaded += _TabControlControl_Unloaded;
                tabControl.Loaded += _TabControlControl_Loaded;
            }
        }
    }
}
