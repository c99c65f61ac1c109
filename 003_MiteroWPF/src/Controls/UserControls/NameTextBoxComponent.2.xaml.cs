/*
 * Defines ControlKind and a name/value row control whose layout, editability and header and value
 * kinds are dependency properties. As in HeaderValuePropertyComponent, the constructor makes the
 * inner layout bind to the control itself, and OnUnLoaded returns false, so the base teardown
 * never runs and the control survives being unloaded and reloaded. Change callbacks are registered
 * for several properties, but their bodies are empty, so setting those properties has no effect
 * beyond what the XAML bindings do.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace Mitero.WPF.Controls.UserControls;

/// <summary>
/// NumberDataSelector gives TextBox, NumericTextBox, RadioButton and DrawingImage their own
/// templates; every other value falls through to its default template.
/// </summary>
public enum ControlKind
{
    TextBox, NumericTextBox, TextLabel, CheckBox, ComboBox, DatePickInput, ProgressBar, DrawingImage, RadioButton, Button,
    RichTextBox, ColorPickInput
}

/// <summary>
/// Interaction logic for NameTextBoxComponent.xaml
/// </summary>
public partial class NameTextBoxComponent : MiteroUserControl
{
    #region DependencyProperties

    /// <summary>
    /// Defaults to true, so the text box is enabled unless set otherwise.
    /// </summary>
    public static readonly DependencyProperty EnableTextBoxProperty =
        DependencyProperty.Register(nameof(EnableTextBox), typeof(bool), typeof(NameTextBoxComponent),
            new PropertyMetadata(true, OnEnableTextBoxChanged));

    public static readonly DependencyProperty GroupNameProperty =
        DependencyProperty.Register(nameof(GroupName), typeof(string), typeof(NameTextBoxComponent));

    public static readonly DependencyProperty HeaderControlTypeProperty =
        DependencyProperty.Register(nameof(HeaderControlType), typeof(ControlKind), typeof(NameTextBoxComponent));

    /// <summary>
    /// Defaults to 160 device-independent units for the header column.
    /// </summary>
    public static readonly DependencyProperty HeaderControlWidthProperty =
        DependencyProperty.Register(nameof(HeaderControlWidth), typeof(double), typeof(NameTextBoxComponent),
            new PropertyMetadata(160d, OnHeaderControlWidthChanged));

    public static readonly DependencyProperty HeaderProperty =
        DependencyProperty.Register(nameof(Header), typeof(object), typeof(NameTextBoxComponent));

    public static readonly DependencyProperty HeaderTagProperty =
        DependencyProperty.Register(nameof(HeaderTag), typeof(string), typeof(NameTextBoxComponent),
            new PropertyMetadata(null, OnHeaderTagChanged));

    public static readonly DependencyProperty IsReadOnlyProperty =
        DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(NameTextBoxComponent),
            new PropertyMetadata(false, OnIsReadOnlyChanged));

    /// <summary>
    /// Defaults to "mx" when no value is set.
    /// </summary>
    public static readonly DependencyProperty TaggedTextProperty =
        DependencyProperty.Register(nameof(TaggedText), typeof(string), typeof(NameTextBoxComponent),
            new PropertyMetadata("mx", OnTaggedTextChanged));

    /// <summary>
    /// TextValue is registered as string, but GetTextValue returns object and SetTextValue accepts
    /// object; passing a non-string value to SetTextValue makes WPF reject it with an
    /// ArgumentException.
    /// </summary>
    public static readonly DependencyProperty TextValueProperty =
        DependencyProperty.Register(nameof(TextValue), typeof(string), typeof(NameTextBoxComponent),
            new PropertyMetadata(null, OnTextValueChanged));

    public static readonly DependencyProperty ValueControlTypeProperty =
        DependencyProperty.Register(nameof(ValueControlType), typeof(ControlKind), typeof(NameTextBoxComponent));

    /// <summary>
    /// Defaults to NaN, which WPF layout treats as Auto, so the value control sizes by layout until
    /// a width is given.
    /// </summary>
    public static readonly DependencyProperty ValueControlWidthProperty =
        DependencyProperty.Register(nameof(ValueControlWidth), typeof(double), typeof(NameTextBoxComponent),
            new PropertyMetadata(double.NaN, OnValueControlWidthChanged));

    public bool EnableTextBox
    {
        get => (bool)GetValue(EnableTextBoxProperty);
        set => SetValue(EnableTextBoxProperty, value);
    }

    public string GroupName
    {
        get => (string)GetValue(GroupNameProperty);
        set => SetValue(GroupNameProperty, value);
    }

    public object Header
    {
        get => GetValue(HeaderProperty);
        set => SetValue(HeaderProperty, value);
    }

    public ControlKind HeaderControlType
    {
        get => (ControlKind)GetValue(HeaderControlTypeProperty);
        set => SetValue(HeaderControlTypeProperty, value);
    }

    public double HeaderControlWidth
    {
        get => (double)GetValue(HeaderControlWidthProperty);
        set => SetValue(HeaderControlWidthProperty, value);
    }

    public string HeaderTag
    {
        get => (string)GetValue(HeaderTagProperty);
        set => SetValue(HeaderTagProperty, value);
    }

    public bool IsReadOnly
    {
        get => (bool)GetValue(IsReadOnlyProperty);
        set => SetValue(IsReadOnlyProperty, value);
    }

    public string TaggedText
    {
        get => (string)GetValue(TaggedTextProperty);
        set => SetValue(TaggedTextProperty, value);
    }

    public string TextValue
    {
        get => (string)GetValue(TextValueProperty);
        set => SetValue(TextValueProperty, value);
    }

    public ControlKind ValueControlType
    {
        get => (ControlKind)GetValue(ValueControlTypeProperty);
        set => SetValue(ValueControlTypeProperty, value);
    }

    public double ValueControlWidth
    {
        get => (double)GetValue(ValueControlWidthProperty);
        set => SetValue(ValueControlWidthProperty, value);
    }

    /// <summary>
    /// GetControlType and SetControlType use ValueControlTypeProperty, not
    /// HeaderControlTypeProperty; the header kind has its own GetHeaderControlType and
    /// SetHeaderControlType pair.
    /// </summary>
    public static ControlKind GetControlType(DependencyObject obj)
    {
        return (ControlKind)obj.GetValue(ValueControlTypeProperty);
    }

    public static bool GetEnableTextBox(DependencyObject obj)
    {
        return (bool)obj.GetValue(EnableTextBoxProperty);
    }

    public static string GetGroupName(DependencyObject obj)
    {
        return (string)obj.GetValue(GroupNameProperty);
    }

    public static object GetHeader(DependencyObject obj)
    {
        return obj.GetValue(HeaderProperty);
    }

    public static ControlKind GetHeaderControlType(DependencyObject obj)
    {
        return (ControlKind)obj.GetValue(HeaderControlTypeProperty);
    }

    public static object GetTextValue(DependencyObject obj)
    {
        return obj.GetValue(TextValueProperty);
    }

    public static void SetControlType(DependencyObject obj, ControlKind value)
    {
        obj.SetValue(ValueControlTypeProperty, value);
    }

    public static void SetEnableTextBox(DependencyObject obj, bool value)
    {
        obj.SetValue(EnableTextBoxProperty, value);
    }

    public static void SetGroupName(DependencyObject obj, string value)
    {
        obj.SetValue(GroupNameProperty, value);
    }

    public static void SetHeader(DependencyObject obj, object value)
    {
        obj.SetValue(HeaderProperty, value);
    }

    public static void SetHeaderControlType(DependencyObject obj, ControlKind value)
    {
        obj.SetValue(HeaderControlTypeProperty, value);
    }

    public static void SetTextValue(DependencyObject obj, object value)
    {
        obj.SetValue(TextValueProperty, value);
    }

    #endregion

    #region Constructors

    public NameTextBoxComponent()
    {
        InitializeComponent();
        // Bindings inside the XAML layout resolve against this control's properties, while outside
        // bindings on the control still use the inherited DataContext.
        layout.DataContext = this;
    }

    /// <summary>
    /// Returning false skips the base teardown, so handlers stay attached and no view model is
    /// disposed on unload.
    /// </summary>
    protected override bool OnUnLoaded()
    {
        return false;
    }

    #endregion

    #region DebugMethodTriggers

    /// <summary>
    /// These callbacks are referenced by the property metadata above but do nothing when the value
    /// changes.
    /// </summary>
    private static void OnEnableTextBoxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnHeaderControlWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnHeaderTagChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnIsReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnTaggedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnTextValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnValueControlWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    #endregion
}
