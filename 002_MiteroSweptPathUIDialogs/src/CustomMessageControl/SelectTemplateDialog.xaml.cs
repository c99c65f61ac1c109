using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ModelViews;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.CustomMessageControl;

/// <summary>
/// Interaction logic for SelectTemplateDialog.xaml
/// </summary>
public partial class SelectTemplateDialog
{
    public SelectTemplateDialog()
    {
        Templates = new ObservableCollection<SweptTemplateModelView>();
        SelectedTemplate = null;
        InitializeComponent();
        DataContext = this;
    }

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

    private static void OnSelectedTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    private static void OnTemplatesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }
}
