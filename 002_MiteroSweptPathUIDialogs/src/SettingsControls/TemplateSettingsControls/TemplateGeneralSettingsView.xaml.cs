/*
 * WPF view for a template's general settings that builds its XAML content and then binds to the
 * model view passed in.
 */
using Mitero.WPF.Controls.UserControls;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls;

public partial class TemplateGeneralSettingsView : MiteroUserControl
{
    internal TemplateGeneralSettingsView(GeneralSettings.TemplateGeneralSettingsModelView context)
    {
        InitializeComponent();

        DataContext = context;
    }
}
