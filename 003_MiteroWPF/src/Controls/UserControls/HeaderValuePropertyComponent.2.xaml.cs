/*
 * Provides a row control with two content slots, HeaderControl and ValueControl, plus a
 * mouse-hover command and its parameter, all held as dependency properties with static Get/Set
 * helpers. The constructor makes the inner layout bind to the control itself, so the XAML reads
 * these properties while the control's own DataContext stays free for outside bindings. Entering
 * the content area executes OnMouseEnterLeaveChangedCommand with the configured parameter; leaving
 * executes it with null. One command can therefore track which row is hovered and when hovering
 * ends. OnUnLoaded returns false, so the base class's unload teardown never runs for this control.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.WPF.Controls.UserControls;

/// <summary>
/// Interaction logic for HeaderValuePropertComponent.xaml
/// </summary>
public partial class HeaderValuePropertyComponent : MiteroUserControl
{
    #region DependencyProperties

    public static readonly DependencyProperty HeaderControlProperty =
        DependencyProperty.Register(nameof(HeaderControl), typeof(object), typeof(HeaderValuePropertyComponent));

    /// <summary>
    /// MouseEntered is only stored here; nothing in this class writes it on mouse events.
    /// </summary>
    public static readonly DependencyProperty MouseEnteredProperty =
        DependencyProperty.Register(nameof(MouseEntered), typeof(bool), typeof(HeaderValuePropertyComponent));

    public static readonly DependencyProperty OnMouseEnterLeaveChangedCommandParameterProperty =
        DependencyProperty.Register(nameof(OnMouseEnterLeaveChangedCommandParameter), typeof(object), typeof(HeaderValuePropertyComponent));

    /// <summary>
    /// The property is typed as MiteroCommand, not ICommand, so a binding to any other command
    /// type fails.
    /// </summary>
    public static readonly DependencyProperty OnMouseEnterLeaveChangedCommandProperty =
        DependencyProperty.Register(nameof(OnMouseEnterLeaveChangedCommand), typeof(MiteroCommand), typeof(HeaderValuePropertyComponent));

    public static readonly DependencyProperty ValueControlProperty =
        DependencyProperty.Register(nameof(ValueControl), typeof(object), typeof(HeaderValuePropertyComponent));

    #region Properties

    public object HeaderControl
    {
        get => (object)GetValue(HeaderControlProperty);
        set => SetValue(HeaderControlProperty, value);
    }

    public bool MouseEntered
    {
        get => (bool)GetValue(MouseEnteredProperty);
        set => SetValue(MouseEnteredProperty, value);
    }

    public MiteroCommand OnMouseEnterLeaveChangedCommand
    {
        get => (MiteroCommand)GetValue(OnMouseEnterLeaveChangedCommandProperty);
        set => SetValue(OnMouseEnterLeaveChangedCommandProperty, value);
    }

    public object OnMouseEnterLeaveChangedCommandParameter
    {
        get => GetValue(OnMouseEnterLeaveChangedCommandParameterProperty);
        set => SetValue(OnMouseEnterLeaveChangedCommandParameterProperty, value);
    }

    public object ValueControl
    {
        get => GetValue(ValueControlProperty);
        set => SetValue(ValueControlProperty, value);
    }

    #endregion

    /// <summary>
    /// These static helpers read and write the same instance properties on any DependencyObject
    /// passed in, so they only succeed on objects where these properties apply.
    /// </summary>
    public static object GetHeaderControl(DependencyObject obj)
    {
        return obj.GetValue(HeaderControlProperty);
    }

    public static bool GetMouseEntered(DependencyObject obj)
    {
        return (bool)obj.GetValue(MouseEnteredProperty);
    }

    public static MiteroCommand GetOnMouseEnterLeaveChangedCommand(DependencyObject obj)
    {
        return (MiteroCommand)obj.GetValue(OnMouseEnterLeaveChangedCommandProperty);
    }

    public static object GetOnMouseEnterLeaveChangedCommandParameter(DependencyObject obj)
    {
        return obj.GetValue(OnMouseEnterLeaveChangedCommandParameterProperty);
    }

    public static object GetValueControl(DependencyObject obj)
    {
        return obj.GetValue(ValueControlProperty);
    }

    public static void SetHeaderControl(DependencyObject obj, object value)
    {
        obj.SetValue(HeaderControlProperty, value);
    }

    public static void SetMouseEntered(DependencyObject obj, bool value)
    {
        obj.SetValue(MouseEnteredProperty, value);
    }

    public static void SetOnMouseEnterLeaveChangedCommand(DependencyObject obj, MiteroCommand value)
    {
        obj.SetValue(OnMouseEnterLeaveChangedCommandProperty, value);
    }

    public static void SetOnMouseEnterLeaveChangedCommandParameter(DependencyObject obj, object value)
    {
        obj.SetValue(OnMouseEnterLeaveChangedCommandParameterProperty, value);
    }

    public static void SetValueControl(DependencyObject obj, object value)
    {
        obj.SetValue(ValueControlProperty, value);
    }

    #endregion

    #region Constructors

    public HeaderValuePropertyComponent()
    {
        InitializeComponent();
        // Only the inner layout gets this control as DataContext; the control's own DataContext is
        // still inherited from its parent, and bindings set on it from outside use that.
        layout.DataContext = this;
    }

    /// <summary>
    /// Returning false keeps the Loaded and Unloaded handlers attached and the view model
    /// undisposed, so the control still works after being unloaded and loaded again.
    /// </summary>
    protected override bool OnUnLoaded()
    {
        return false;
    }

    #endregion

    #region Private Methods

    private void ContentControl_MouseEnter(object sender, MouseEventArgs e)
    {
        // Execute is called without checking CanExecute, and nothing happens if no command is
        // bound.
        OnMouseEnterLeaveChangedCommand?.Execute(OnMouseEnterLeaveChangedCommandParameter);
    }

    private void ContentControl_MouseLeave(object sender, MouseEventArgs e)
    {
        // The null parameter tells the command that hovering ended, which distinguishes leave from
        // enter when both use the same command.
        OnMouseEnterLeaveChangedCommand?.Execute(null);
    }

    #endregion
}
