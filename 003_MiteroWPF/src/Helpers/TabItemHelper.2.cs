/*
 * Provides an attached property that, when true on a TabControl, resizes its tabs on each Loaded
 * event so that together they fill the control's width. The change callback only subscribes to
 * Loaded and Unloaded. The Loaded handler does the sizing, spreading the spare or missing width
 * over the tabs in proportion to their current widths.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Mitero.WPF.Utilities;

namespace Mitero.WPF.Helpers
{
    public class TabItemHelper
    {
        public static readonly DependencyProperty SetEqualWidthProperty = DependencyProperty.RegisterAttached("SetEqualWidth", typeof(bool?), typeof(TabItemHelper), new UIPropertyMetadata(null, SetEqualWidthChanged));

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
            var control = sender as TabControl;
            if (GetSetEqualWidth(control))
            {
                // Spread out tabs to fit

                double courseWidth = control.ActualWidth;

                // subtract borders
                var tabewithcsscode = courseWidth - 0 - 4;


                // Every item must be a TabItem, because Cast throws otherwise.
                var list = control.Items.Cast<TabItem>().ToList();
                
                var usedWidth = list.Sum(s => s.ActualWidth);

                // Example: a control 404 wide leaves 400. Tabs of 100 and 200 use 300, so 100 is
                // spare and they grow to about 133.3 and 266.7. With only 240 available they lose
                // 60 instead and become 80 and 160.
                var left = tabewithcsscode - usedWidth;
                // increase tab sizes if extra space else reduce in width
                if (left > 0)
                {
                    foreach (var c in list)
                    {
                        
                        var thisWidth = c.ActualWidth / usedWidth * left;
                        c.Width = c.ActualWidth + thisWidth;

                    }
                }
                else if (left < 0)
                {

                    foreach (var c in list)
                    {
                        var left2 = c.ActualWidth / usedWidth * Math.Abs(left);
                        // Tabs never shrink below 20, so the total can still exceed the available
                        // width.
                        c.Width = Math.Max(20, c.ActualWidth - left2);

                    }
                }

            }
        }

        private static void _TabControlControl_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Unloaded -= _TabControlControl_Unloaded;
            
        }

        private static void SetEqualWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var passedControl = d as TabControl;
            if (passedControl is { })
            {
                passedControl.Unloaded += _TabControlControl_Unloaded;
                passedControl.Loaded += _TabControlControl_Loaded;
            }
        }
    }
}
