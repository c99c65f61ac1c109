/*
 * A Button subclass that exposes glyph, image, corner radius, brush, margin and layout settings as
 * dependency properties for its default style to use, and acts as a toggle by flipping IsChecked
 * on every Click. OnApplyTemplate caches the TEXT_PART and ICON_PART template parts in fields,
 * then replays several change callbacks with the current values. This makes settings made before
 * the template existed take effect, such as IsIconLeft, which rearranges the parts inside their
 * Grid.
 */
using Mitero.WPF.Assets.Fonts;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static Mitero.WPF.Utilities.WindowsEx;
namespace Mitero.WPF.Controls
{
    /// <summary>
    /// Styled through the implicit style keyed by this type (see the static constructor). The
    /// template is expected to name a TextBlock TEXT_PART and an IconElement ICON_PART that sit in
    /// a Grid with two columns.
    /// </summary>
    public class UIButton : Button
    {

        /// <summary>
        /// Default 16. Registered by string, which must match the wrapper name GlyphSize for XAML
        /// and bindings to resolve it. No coercion is set, so any double is accepted here.
        /// </summary>
        public static readonly DependencyProperty GlyphSizeProperty = DependencyProperty.Register("GlyphSize", typeof(double), typeof(UIButton), new PropertyMetadata(16.0, OnGlyphSizeChanged));
        /// <summary>
        /// Defaults to the shared Brushes.Transparent instance.
        /// </summary>
        public static readonly DependencyProperty IconBorderBrushProperty = DependencyProperty.Register(nameof(IconBorderBrush), typeof(SolidColorBrush), typeof(UIButton), new PropertyMetadata(Brushes.Transparent, OnIconBorderBrushChanged));

        private static void OnGlyphSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        private static void OnIconBorderBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        public SolidColorBrush IconBorderBrush
        {
            get { return (SolidColorBrush)GetValue(IconBorderBrushProperty); }
            set { SetValue(IconBorderBrushProperty, value); }
        }
        public double GlyphSize
        {
            get { return (double)GetValue(GlyphSizeProperty); }
            set { SetValue(GlyphSizeProperty, value); }
        }







        /// <summary>
        /// AffectsRender makes each change invalidate rendering, so the template redraws for the
        /// new ButtonType. The default is ButtonType.Transparent.
        /// </summary>
        public static readonly DependencyProperty AppearanceProperty = DependencyProperty.Register(nameof(Appearance), typeof(ButtonType), typeof(UIButton), new FrameworkPropertyMetadata(ButtonType.Transparent, FrameworkPropertyMetadataOptions.AffectsRender, OnAppearanceChanged));
        /// <summary>
        /// Defaults to a zero Thickness and is also marked AffectsRender.
        /// </summary>
        public static readonly DependencyProperty TextMarginProperty = DependencyProperty.Register(nameof(TextMargin), typeof(Thickness), typeof(UIButton), new FrameworkPropertyMetadata(new Thickness(), FrameworkPropertyMetadataOptions.AffectsRender, OnTextMarginChanged));
        static private void OnAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIButton uiButton)
            {
                // Writes the new value back as the current value, which leaves any binding or
                // style value in place.
                uiButton.SetCurrentValue(AppearanceProperty, (ButtonType)e.NewValue);

            }
        }

        private static void OnTextMarginChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public Thickness TextMargin
        {
            get { return (Thickness)GetValue(TextMarginProperty); }
            set { SetValue(TextMarginProperty, value); }
        }

        public ButtonType Appearance
        {
            get { return (ButtonType)GetValue(AppearanceProperty); }
            set { SetValue(AppearanceProperty, value); }
        }







        /// <summary>
        /// The default is the shared SolidColorBrushs.SvgIconsBrush value, so every button without
        /// its own GlyphColor uses that same brush object.
        /// </summary>
        public static readonly DependencyProperty GlyphColorProperty = DependencyProperty.Register(nameof(GlyphColor), typeof(SolidColorBrush), typeof(UIButton), new PropertyMetadata(SolidColorBrushs.SvgIconsBrush, OnGlyphColorChanged));

        private static void OnGlyphColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public SolidColorBrush GlyphColor
        {
            get { return (SolidColorBrush)GetValue(GlyphColorProperty); }
            set { SetValue(GlyphColorProperty, value); }
        }
        /// <summary>
        /// Registered by string name, which must stay equal to the wrapper name RadiusThickness.
        /// The default comes from CornerRadiuss.ButtonCornerRadius.
        /// </summary>
        public static readonly DependencyProperty RadiusThicknessProperty = DependencyProperty.Register("RadiusThickness", typeof(CornerRadius), typeof(UIButton), new PropertyMetadata(CornerRadiuss.ButtonCornerRadius, OnRadiusThicknessChanged));

        private static void OnRadiusThicknessChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public CornerRadius RadiusThickness
        {
            get { return (CornerRadius)GetValue(RadiusThicknessProperty); }
            set { SetValue(RadiusThicknessProperty, value); }
        }






        /// <summary>
        /// A plain bool kept on this control rather than ToggleButton state. UIButton_Click inverts
        /// it, so a binding here sees each click.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(UIButton), new PropertyMetadata(false, OnIsCheckedChanged));

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }







        /// <summary>
        /// Together with ImageHeight, gives a default image size of 25 by 25.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty = DependencyProperty.Register("ImageWidth", typeof(double), typeof(UIButton), new PropertyMetadata(25.0, OnImageWidthChanged));

        private static void OnImageWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }
        public static readonly DependencyProperty ImageHeightProperty = DependencyProperty.Register("ImageHeight", typeof(double), typeof(UIButton), new PropertyMetadata(25.0, OnImageHeightChanged));

        private static void OnImageHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }





        /// <summary>
        /// Null by default, meaning no image brush is set.
        /// </summary>
        public static readonly DependencyProperty ImageBrushProperty = DependencyProperty.Register(nameof(ImageBrush), typeof(DrawingBrush), typeof(UIButton), new PropertyMetadata(null, OnImageBrushChanged));

        private static void OnImageBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIButton editSpellLogo)
            {
                // UpdateLayout forces a synchronous measure and arrange pass, so the new brush is
                // laid out immediately rather than on the next layout pass.
                editSpellLogo?.UpdateLayout();
            }
        }

        public DrawingBrush ImageBrush
        {
            get { return (DrawingBrush)GetValue(ImageBrushProperty); }
            set { SetValue(ImageBrushProperty, value); }
        }

        /// <summary>
        /// Defaults to SolidColorBrushs.ControlMouseOverWhiteBrush.
        /// </summary>
        public static readonly DependencyProperty MouseOverBrushProperty = DependencyProperty.Register(nameof(MouseOverBrush), typeof(SolidColorBrush), typeof(UIButton), new PropertyMetadata(SolidColorBrushs.ControlMouseOverWhiteBrush, OnMouseOverBrushChanged));


        private static void OnMouseOverBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        static UIButton()
        {
            // Overriding DefaultStyleKey makes WPF look up the style keyed by typeof(UIButton)
            // instead of the Button style. Without that style the named template parts would not
            // exist.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UIButton), new FrameworkPropertyMetadata(typeof(UIButton)));
        }
        public UIButton()
        {
        }
        public SolidColorBrush MouseOverBrush
        {
            get { return (SolidColorBrush)GetValue(MouseOverBrushProperty); }
            set { SetValue(MouseOverBrushProperty, value); }
        }
        /// <summary>
        /// Defaults to Glyphs.empty.
        /// </summary>
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register(nameof(Glyph), typeof(Glyphs), typeof(UIButton), new PropertyMetadata(Glyphs.empty, OnGlyphChanged));

        private static void OnGlyphChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public Glyphs Glyph
        {
            get { return (Glyphs)GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }





        /// <summary>
        /// Default true (icon on the left). The metadata also binds two-way by default and updates
        /// the source on every change, so a binding on IsIconLeft writes back without setting Mode.
        /// </summary>
        public static readonly DependencyProperty IsIconLeftProperty = DependencyProperty.Register(nameof(IsIconLeft), typeof(bool), typeof(UIButton), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender, OnIsIconLeftChanged, null, true, UpdateSourceTrigger.PropertyChanged));

        static private void OnIsIconLeftChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            // Before the template is applied, iconElement is null and nothing happens.
            // OnApplyTemplate replays this callback once the parts exist.
            if (d is UIButton myControl && myControl?.iconElement is not null)
            {
                // The Grid found above the icon must have at least two column definitions, because
                // both branches index columns 0 and 1.
                var grd = myControl.iconElement.FindAncestor<Grid>();
                if (myControl.textPart is not null)
                {
                    // Icon on the right: text goes to column 0, which takes the remaining width
                    // (Star), and the icon goes to column 1, sized to its content (Auto).
                    if (!myControl.IsIconLeft)
                    {
                        Grid.SetColumn(myControl.textPart, 0);
                        Grid.SetColumn(myControl.iconElement, 1);
                        grd.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        grd.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Auto);
                    }
                    else
                    {
                        // Icon on the left: the mirror layout, with the icon in an Auto column 0
                        // and the text in a Star column 1. For example, a 200-wide grid with a
                        // 24-wide icon leaves 176 for the text.
                        Grid.SetColumn(myControl.iconElement, 0);
                        Grid.SetColumn(myControl.textPart, 1);
                        grd.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Auto);
                        grd.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                    }
                }

            }

        }

        public bool IsIconLeft
        {
            get { return (bool)GetValue(IsIconLeftProperty); }
            set { SetValue(IsIconLeftProperty, value); }
        }
        /// <summary>
        /// Defaults to true, as does ShowText.
        /// </summary>
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register(nameof(ShowIcon), typeof(bool), typeof(UIButton), new PropertyMetadata(true, OnShowIconChanged));

        static private void OnShowIconChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public bool ShowIcon
        {
            get { return (bool)GetValue(ShowIconProperty); }
            set { SetValue(ShowIconProperty, value); }
        }




        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsStaticProperty = DependencyProperty.Register(nameof(IsStatic), typeof(bool), typeof(UIButton), new PropertyMetadata(false, OnIsStaticChanged));
        static private void OnIsStaticChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        public bool IsStatic
        {
            get { return (bool)GetValue(IsStaticProperty); }
            set { SetValue(IsStaticProperty, value); }
        }

        public static readonly DependencyProperty ShowTextProperty = DependencyProperty.Register(nameof(ShowText), typeof(bool), typeof(UIButton), new PropertyMetadata(true, OnShowTextChanged));

        private static void OnShowTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public bool ShowText
        {
            get { return (bool)GetValue(ShowTextProperty); }
            set { SetValue(ShowTextProperty, value); }
        }
        /// <summary>
        /// Template parts cached by OnApplyTemplate. They are null until the template is applied,
        /// or when the template lacks the named part.
        /// </summary>
        private TextBlock? textPart;
        private IconElement? iconElement;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The casts are direct, so a part of another type throws InvalidCastException, while a
            // missing part leaves the field null.
            textPart = (TextBlock)this.GetTemplateChild("TEXT_PART");
            iconElement = (IconElement)this.GetTemplateChild("ICON_PART");
            // Each replayed callback gets the current value as its new value, so it acts as if the
            // property had just been set. The parts are fetched first because the IsIconLeft
            // callback needs them.
            OnMouseOverBrushChanged(this, new DependencyPropertyChangedEventArgs(MouseOverBrushProperty, MouseOverBrush, SolidColorBrushs.ControlMouseOverWhiteBrush));
            OnAppearanceChanged(this, new DependencyPropertyChangedEventArgs(AppearanceProperty, Appearance, Appearance));
            OnGlyphColorChanged(this, new DependencyPropertyChangedEventArgs(GlyphColorProperty, GlyphColor, GlyphColor));
            OnImageBrushChanged(this, new DependencyPropertyChangedEventArgs(ImageBrushProperty, ImageBrush, ImageBrush));
            OnMouseOverBrushChanged(this, new DependencyPropertyChangedEventArgs(MouseOverBrushProperty, MouseOverBrush, MouseOverBrush));
            OnIsIconLeftChanged(this, new DependencyPropertyChangedEventArgs(IsIconLeftProperty, IsIconLeft, IsIconLeft));

            // OnApplyTemplate can run more than once, so the Click handler is removed before it is
            // added, leaving exactly one handler and one IsChecked flip per click.
            this.Click -= UIButton_Click;
            this.Click += UIButton_Click;
        }

        /// <summary>
        /// Each click inverts IsChecked: a click on an unchecked button sets it to true, and the
        /// next click sets it back to false.
        /// </summary>
        private void UIButton_Click(object sender, RoutedEventArgs e)
        {
            this.IsChecked = !this.IsChecked;
        }
    }
}
