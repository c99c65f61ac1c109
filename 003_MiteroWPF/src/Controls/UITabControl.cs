/*
 * Extends the WPF tab control so that tabs generated from data items get bindings to members of
 * those items. For every generated container, PrepareContainerForItemOverride first runs the base
 * preparation and then passes the item and its container to four helpers. Each helper binds one
 * UITabItem property to the item through a path held in a string property of this control:
 * HeaderMemberPath, IconPath, IconRotationPath or IsCheckedMemberPath. A helper does nothing while
 * its path is empty, which is the default, so every path is optional. The remaining dependency
 * properties hold header sizing, padding, icon size, border thickness and a header content
 * template, and this class only stores them.
 */
using Mitero.WPF.Assets;
using Mitero.WPF.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Mitero.WPF.Controls
{
    /// <summary>
    /// Containers are always UITabItem instances, which is why the binding helpers can cast the
    /// element they receive and set UITabItem properties on it.
    /// </summary>
    public class UITabControl : TabControl
    {
        /// <summary>
        /// Path into each data item whose value is bound to the tab's IsChecked; the default empty
        /// string means no binding is made.
        /// </summary>
        public static readonly DependencyProperty IsCheckedMemberPathProperty = DependencyProperty.Register("IsCheckedMemberPath", typeof(string), typeof(UITabControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender, OnIsCheckedMemberPathChanged));
        /// <summary>
        /// Holds a DataTemplate whose default comes from
        /// ResourceValues.DataTemplates.DefaultHeaderContent.
        /// </summary>
        public static readonly DependencyProperty ContentStyleProperty = DependencyProperty.Register("ContentStyle", typeof(DataTemplate), typeof(UITabControl), new FrameworkPropertyMetadata(ResourceValues.DataTemplates.DefaultHeaderContent, FrameworkPropertyMetadataOptions.AffectsRender, OnContentStyleChanged));
        /// <summary>
        /// Header height, 40 device-independent pixels by default.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register("HeaderHeight", typeof(double), typeof(UITabControl), new FrameworkPropertyMetadata((double)40, FrameworkPropertyMetadataOptions.AffectsRender, OnHeaderHeightChanged));
        /// <summary>
        /// Paths are read only while a container is being prepared, so changing any of the four
        /// path properties later leaves the bindings of existing tabs unchanged.
        /// </summary>
        public static readonly DependencyProperty HeaderMemberPathProperty = DependencyProperty.Register("HeaderMemberPath", typeof(string), typeof(UITabControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender, OnHeaderMemberPathChanged));
        /// <summary>
        /// Default padding is 16 on all four sides.
        /// </summary>
        public static readonly DependencyProperty HeaderPaddingProperty = DependencyProperty.Register("HeaderPadding", typeof(Thickness), typeof(UITabControl), new FrameworkPropertyMetadata(new Thickness(16), FrameworkPropertyMetadataOptions.AffectsRender, OnHeaderPaddingChanged));
        /// <summary>
        /// Defaults to NaN rather than a number; when NaN is given to a Width, WPF sizes the
        /// element automatically.
        /// </summary>
        public static readonly DependencyProperty HeaderWidthProperty = DependencyProperty.Register("HeaderWidth", typeof(double), typeof(UITabControl), new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.AffectsRender, OnHeaderWidthChanged));
        public static readonly DependencyProperty IconPathProperty = DependencyProperty.Register("IconPath", typeof(string), typeof(UITabControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender, OnIconPathChanged));
        public static readonly DependencyProperty IconRotationPathProperty = DependencyProperty.Register("IconRotationPath", typeof(string), typeof(UITabControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsRender, OnIconRotationPathChanged));
        /// <summary>
        /// Icon size, 30 by default.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty = DependencyProperty.Register("IconSize", typeof(double), typeof(UITabControl), new FrameworkPropertyMetadata(30d, FrameworkPropertyMetadataOptions.AffectsRender, OnIconSizeChanged));
        /// <summary>
        /// The default draws only a bottom edge 2 units thick; the left, top and right edges are 0.
        /// </summary>
        public static readonly DependencyProperty TabBorderThicknessProperty = DependencyProperty.Register("TabBorderThickness", typeof(Thickness), typeof(UITabControl), new FrameworkPropertyMetadata(new Thickness(0, 0, 0, 2), FrameworkPropertyMetadataOptions.AffectsRender, OnTabBorderThicknessChanged));

        private static void OnIsCheckedMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public string IsCheckedMemberPath
        {
            get => (string)GetValue(IsCheckedMemberPathProperty);
            set => SetValue(IsCheckedMemberPathProperty, value);
        }

        private static void OnContentStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnHeaderHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnHeaderMemberPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnHeaderPaddingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnHeaderWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnIconPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnIconRotationPathChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnIconSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnTabBorderThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Binds the tab's Header to HeaderMemberPath, resolved on the item. For example, with the
        /// path "Title" and an item whose Title is "Orders", the header shows "Orders".
        /// </summary>
        private void SetHeaderBinding(object item, DependencyObject element)
        {
            if (!string.IsNullOrEmpty(HeaderMemberPath))
            {
                UITabItem tab_item = element as UITabItem;

                if (tab_item != null)
                {
                    // Setting Source to the item makes the path resolve on the item itself rather
                    // than on the container's DataContext. For an item that is already a
                    // UITabItem, item and element are the same object, so the path resolves on the
                    // tab.
                    Binding binding_obj = new Binding(HeaderMemberPath) { Source = item };
                    BindingOperations.SetBinding(tab_item, HeaderedContentControl.HeaderProperty, binding_obj);
                }
            }
        }

        /// <summary>
        /// Binds the tab's Glyph to the member named by IconPath, so that member should hold a
        /// Glyphs value; while IconPath is empty, Glyph keeps its own default.
        /// </summary>
        private void SetIconBinding(object item, DependencyObject element)
        {
            if (!string.IsNullOrEmpty(IconPath))
            {
                UITabItem tab_item = element as UITabItem;

                if (tab_item != null)
                {
                    Binding binding_obj = new Binding(IconPath)
                    {
                        Source = item
                    };

                    BindingOperations.SetBinding(tab_item, UITabItem.GlyphProperty, binding_obj);
                }
            }
        }

        /// <summary>
        /// Binds IconRotation to the item member named by IconRotationPath; a member value of 90,
        /// for example, becomes IconRotation 90.
        /// </summary>
        private void SetIconRotationBinding(object item, DependencyObject element)
        {
            if (!string.IsNullOrEmpty(IconRotationPath))
            {
                UITabItem tab_item = element as UITabItem;

                if (tab_item != null)
                {
                    Binding binding_obj = new Binding(IconRotationPath)
                    {
                        Source = item
                    };

                    BindingOperations.SetBinding(tab_item, UITabItem.IconRotationProperty, binding_obj);
                }
            }
        }

        /// <summary>
        /// Binds IsChecked, not any template, to the member named by IsCheckedMemberPath. IsChecked
        /// is registered without the two-way-by-default option, so the binding is one-way and a
        /// change on the tab does not flow back to the item.
        /// </summary>
        private void SetContentTemplate(object item, DependencyObject element)
        {
            if (!string.IsNullOrEmpty(IsCheckedMemberPath))
            {
                UITabItem tab_item = element as UITabItem;

                if (tab_item != null)
                {
                    Binding binding_obj = new Binding(IsCheckedMemberPath)
                    {
                        Source = item
                    };

                    BindingOperations.SetBinding(tab_item, UITabItem.IsCheckedProperty, binding_obj);
                }
            }
        }

        /// <summary>
        /// Every data item that is not itself a tab gets a new UITabItem as its container.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new UITabItem();
        }

        /// <summary>
        /// Items that are already UITabItem are shown directly, with no extra container wrapped
        /// around them.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is UITabItem;
        }

        /// <summary>
        /// The helpers run after the base preparation, so their bindings are the last values
        /// applied to the tab. Elements that are not UITabItem are skipped inside each helper.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            SetHeaderBinding(item, element);
            SetIconBinding(item, element);
            SetIconRotationBinding(item, element);
            SetContentTemplate(item, element);
        }

        static UITabControl()
        {
            // Overrides the default style key so the theme looks up a style keyed to UITabControl
            // instead of the one for TabControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UITabControl), new FrameworkPropertyMetadata(typeof(UITabControl)));
        }        

        public DataTemplate ContentStyle
        {
            get => (DataTemplate)GetValue(ContentStyleProperty);
            set => SetValue(ContentStyleProperty, value);
        }

        public double HeaderHeight
        {
            get => (double)GetValue(HeaderHeightProperty);
            set => SetValue(HeaderHeightProperty, value);
        }

        public string HeaderMemberPath
        {
            get => (string)GetValue(HeaderMemberPathProperty);
            set => SetValue(HeaderMemberPathProperty, value);
        }

        public Thickness HeaderPadding
        {
            get => (Thickness)GetValue(HeaderPaddingProperty);
            set => SetValue(HeaderPaddingProperty, value);
        }

        public double HeaderWidth
        {
            get => (double)GetValue(HeaderWidthProperty);
            set => SetValue(HeaderWidthProperty, value);
        }

        public string IconPath
        {
            get => (string)GetValue(IconPathProperty);
            set => SetValue(IconPathProperty, value);
        }

        public string IconRotationPath
        {
            get => (string)GetValue(IconRotationPathProperty);
            set => SetValue(IconRotationPathProperty, value);
        }

        public double IconSize
        {
            get => (double)GetValue(IconSizeProperty);
            set => SetValue(IconSizeProperty, value);
        }

        public Thickness TabBorderThickness
        {
            get => (Thickness)GetValue(TabBorderThicknessProperty);
            set => SetValue(TabBorderThicknessProperty, value);
        }
    }
}
