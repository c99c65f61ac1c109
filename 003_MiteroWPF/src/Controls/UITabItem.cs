/*
 * Tab item carrying glyph, image, rotation and check-state properties, with a hook on losing
 * selection. When the tab is unselected, it finds the enclosing UITabControl and that control's
 * selected-content presenter, then commits pending cell and row edits in every UIDataGrid under
 * that presenter before the base unselection runs. OnApplyTemplate captures the TEXT_PART and
 * ICON_PART template parts. The Selected event is raised after the base OnSelected. The Loaded and
 * Unloaded handlers keep exactly one Unloaded subscription, and unloading clears every Selected
 * subscriber.
 */
using Mitero.WPF.Assets;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Mitero.WPF.Controls
{
    public class UITabItem : TabItem
    {
        /// <summary>
        /// Both parts are null until OnApplyTemplate has run on a template that contains them.
        /// </summary>
        private IconElement iconElement;
        private TextBlock textPart;

        public static readonly DependencyProperty GlyphColorProperty = DependencyProperty.Register("GlyphColor", typeof(SolidColorBrush), typeof(UITabItem), new PropertyMetadata(ResourceValues.SolidColorBrushs.SvgIconsBrush, OnGlyphColorChanged));
        /// <summary>
        /// Defaults to Glyphs.empty; UITabControl binds this property when its IconPath is set.
        /// </summary>
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register("Glyph", typeof(Glyphs), typeof(UITabItem), new PropertyMetadata(Glyphs.empty, OnGlyphChanged));
        public static readonly DependencyProperty GlyphSizeProperty = DependencyProperty.Register("GlyphSize", typeof(double), typeof(UITabItem), new PropertyMetadata((double)16, OnGlyphSizeChanged));
        public static readonly DependencyProperty IconBorderBrushProperty = DependencyProperty.Register("IconBorderBrush", typeof(SolidColorBrush), typeof(UITabItem), new PropertyMetadata(Brushes.Transparent, OnIconBorderBrushChanged));
        /// <summary>
        /// Rotation value, 0 by default; UITabControl binds it through IconRotationPath.
        /// </summary>
        public static readonly DependencyProperty IconRotationProperty = DependencyProperty.Register("IconRotation", typeof(double), typeof(UITabItem), new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.AffectsRender, OnIconRotationChanged));
        /// <summary>
        /// Changing the brush calls UpdateLayout, which runs a layout pass at once instead of
        /// waiting for the next one.
        /// </summary>
        public static readonly DependencyProperty ImageBrushProperty = DependencyProperty.Register("ImageBrush", typeof(DrawingBrush), typeof(UITabItem), new PropertyMetadata(null, OnImageBrushChanged));
        /// <summary>
        /// Image height and width each default to 25.
        /// </summary>
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(UITabItem), new PropertyMetadata((double)25, OnImageHeightChanged));
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(UITabItem), new PropertyMetadata((double)25, OnImageWidthChanged));
        /// <summary>
        /// UITabControl binds this through IsCheckedMemberPath.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(UITabItem), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender, OnIsCheckedChanged));

        private static void OnGlyphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnGlyphColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnGlyphSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnIconBorderBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnIconRotationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnImageBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UITabItem tab_item = d as UITabItem;

            tab_item?.UpdateLayout();
        }

        private static void OnImageHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnImageWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        static UITabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UITabItem), new FrameworkPropertyMetadata(typeof(UITabItem)));
        }

        /// <summary>
        /// The Loaded subscription lasts for the life of the tab, so every load re-arms the
        /// Unloaded handler.
        /// </summary>
        public UITabItem()
        {
            Loaded += UITabItem_Loaded;
        }

        /// <summary>
        /// Subscribers are cleared when the tab unloads, so they must subscribe again after the tab
        /// is loaded again.
        /// </summary>
        public event EventHandler<RoutedEventArgs> Selected;

        public Glyphs Glyph
        {
            get => (Glyphs)GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }

        public SolidColorBrush GlyphColor
        {
            get => (SolidColorBrush)GetValue(GlyphColorProperty);
            set => SetValue(GlyphColorProperty, value);
        }

        public double GlyphSize
        {
            get => (double)GetValue(GlyphSizeProperty);
            set => SetValue(GlyphSizeProperty, value);
        }

        public SolidColorBrush IconBorderBrush
        {
            get => (SolidColorBrush)GetValue(IconBorderBrushProperty);
            set => SetValue(IconBorderBrushProperty, value);
        }

        public double IconRotation
        {
            get => (double)GetValue(IconRotationProperty);
            set => SetValue(IconRotationProperty, value);
        }

        public DrawingBrush ImageBrush
        {
            get => (DrawingBrush)GetValue(ImageBrushProperty);
            set => SetValue(ImageBrushProperty, value);
        }

        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // A part of another type makes the cast throw InvalidCastException, while a missing
            // part leaves the field null.
            this.textPart = (TextBlock)GetTemplateChild("TEXT_PART");
            this.iconElement = (IconElement)GetTemplateChild("ICON_PART");

            // Runs the GlyphColor callback with the current brush passed as both the old and the
            // new value.
            OnGlyphColorChanged(this, new DependencyPropertyChangedEventArgs(GlyphColorProperty, GlyphColor, GlyphColor));
        }

        private void UITabItem_Loaded(object sender, RoutedEventArgs args)
        {
            // Removing the handler before adding it keeps one subscription even when Loaded fires
            // several times; removing a handler that is not attached does nothing.
            Unloaded -= UITabItem_Unloaded;
            Unloaded += UITabItem_Unloaded;
        }

        private void UITabItem_Unloaded(object sender, RoutedEventArgs args)
        {
            // The handler detaches itself, so it runs only once per load.
            Unloaded -= UITabItem_Unloaded;
            Selected = null;
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            UITabControl tabControl = WindowsEx.FindAncestor<UITabControl>(this);

            // The base selection logic runs before Selected is raised, so handlers see the tab
            // already selected.
            base.OnSelected(e);

            Selected?.Invoke(this, e);
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            UITabControl tabControl = WindowsEx.FindAncestor<UITabControl>(this);

            // Without a UITabControl ancestor, for example under a plain TabControl, no edits are
            // committed and only the base unselection runs.
            if (tabControl == null)
            {
                base.OnUnselected(e);
                return;
            }

            // PART_SelectedContentHost is the name that the standard TabControl template gives to
            // the presenter of the selected content; the first match found is used.
            ContentPresenter selected_content_host = WindowsEx.FindDescendants<ContentPresenter>(tabControl, "PART_SelectedContentHost").FirstOrDefault();

            if (selected_content_host == null)
            {
                // When the template has no presenter with that name, a ContentPresenter found by a
                // predicate search is used instead.
                selected_content_host = WindowsEx.FindDescendant<ContentPresenter>(tabControl, x => WindowsEx.FindAncestor<UITabItem>(x) == null);
            }

            if (selected_content_host != null)
            {
                // The search covers everything under the content presenter, so grids nested at any
                // depth are included.
                var descendants = WindowsEx.FindDescendants<UIDataGrid>(selected_content_host, null);

                foreach (UIDataGrid grid in descendants)
                {
                    // Commits the cell edit first and then the row edit, with exitEditingMode true
                    // so each grid leaves edit mode. CommitEdit returns false when it cannot
                    // commit, for example on failed validation, but that result is ignored here,
                    // so the tab still becomes unselected.
                    grid.CommitEdit(DataGridEditingUnit.Cell, true);
                    grid.CommitEdit(DataGridEditingUnit.Row, true);
                }
            }

            base.OnUnselected(e);
        }
    }
}
