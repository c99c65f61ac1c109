/*
 * Template picker control that serves as its own DataContext. It exposes its state as dependency
 * properties: the template list, the current selection, an enabled flag, a clear-button visibility
 * flag and the clear button's glyph text. ClearCombosCommand resets the selection to null, leaving
 * the template list unchanged. Callers fill Templates and read SelectedTemplate after the user
 * picks one.
 */
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ModelViews;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Statics = Mitero.Shared.Statics;

namespace Mitero.SweptPathUI.Dialogs.CustomMessageControl;

/// <summary>
/// Interaction logic for SelectTemplateDialog.xaml
/// </summary>
public partial class SelectTemplateDialog
{
    public SelectTemplateDialog()
    {
        // The metadata default for Templates is null, so each instance gets its own empty
        // collection here for bindings and callers to fill.
        Templates = new ObservableCollection<SweptTemplateModelView>();
        SelectedTemplate = null;
        // Clearing only sets SelectedTemplate to null; Templates and its items are not touched.
        ClearCombosCommand = new MiteroCommand(() => SelectedTemplate = null, Statics.CLEAR);
        InitializeComponent();
        // Binding to this control itself makes the XAML bindings resolve against the dependency
        // properties declared in this class.
        DataContext = this;
    }

    /// <summary>
    /// Registered with a change callback, so WPF calls OnTemplatesChanged whenever the collection
    /// instance is replaced; adding or removing items does not trigger it.
    /// </summary>
    public static readonly DependencyProperty TemplatesProperty = DependencyProperty.Register(
        "Templates",
        typeof(ObservableCollection<SweptTemplateModelView>),
        typeof(SelectTemplateDialog),
        new PropertyMetadata(default(ObservableCollection<SweptTemplateModelView>), OnTemplatesChanged));

    internal ObservableCollection<SweptTemplateModelView> Templates
    {
        get => (ObservableCollection<SweptTemplateModelView>)GetValue(TemplatesProperty);
        set => SetValue(TemplatesProperty, value);
    }

    internal static readonly DependencyProperty SelectedTemplateProperty = DependencyProperty.Register(
        "SelectedTemplate",
        typeof(SweptTemplateModelView),
        typeof(SelectTemplateDialog),
        new PropertyMetadata(default(SweptTemplateModelView), OnSelectedTemplateChanged));

    internal SweptTemplateModelView SelectedTemplate
    {
        get => (SweptTemplateModelView)GetValue(SelectedTemplateProperty);
        set => SetValue(SelectedTemplateProperty, value);
    }

    /// <summary>
    /// Defaults to true through the metadata, so the picker starts enabled unless a caller sets it.
    /// </summary>
    public static readonly DependencyProperty DisplayEnabledProperty = DependencyProperty.Register(
        "DisplayEnabled",
        typeof(bool),
        typeof(SelectTemplateDialog),
        new PropertyMetadata(true));

    public bool DisplayEnabled
    {
        get => (bool)GetValue(DisplayEnabledProperty);
        set => SetValue(DisplayEnabledProperty, value);
    }

    /// <summary>
    /// A bool rather than a Visibility value; it defaults to true.
    /// </summary>
    public static readonly DependencyProperty ClearComboVisibilityProperty = DependencyProperty.Register(
        "ClearComboVisibility",
        typeof(bool),
        typeof(SelectTemplateDialog),
        new PropertyMetadata(true));

    public bool ClearComboVisibility
    {
        get => (bool)GetValue(ClearComboVisibilityProperty);
        set => SetValue(ClearComboVisibilityProperty, value);
    }

    public static readonly DependencyProperty ClearIKValueProperty = DependencyProperty.Register(
        "ClearIKValue",
        typeof(string),
        typeof(SelectTemplateDialog),
        new PropertyMetadata(((char)Glyphs.close).ToString()));

    /// <summary>
    /// The icon of the clear button.
    /// </summary>
    public string ClearIKValue
    {
        get => (string)GetValue(ClearIKValueProperty);
        set => SetValue(ClearIKValueProperty, value);
    }

    /// <summary>
    /// Clears the selection: SelectedTemplate becomes null.
    /// </summary>
    public ICommand ClearCombosCommand { get; }

    private static void OnSelectedTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnTemplatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }
}
