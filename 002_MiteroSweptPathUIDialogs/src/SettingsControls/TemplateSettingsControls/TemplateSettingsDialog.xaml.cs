/*
 * WPF user control for a settings template, bound to a TemplateSettingsModelView. The
 * parameterless constructor opens it on the first template from the global swept-path settings.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.WPF.Controls.UserControls;
using System.Linq;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls;

public partial class TemplateSettingsDialog : MiteroUserControl
{
    public TemplateSettingsDialog(TemplateSettingsModelView vm)
    {
        // The data context is set before InitializeComponent, so bindings created while the XAML
        // loads already resolve against the model view.
        DataContext = vm;
        InitializeComponent();
    }

    /// <summary>
    /// First() throws when the settings hold no templates.
    /// </summary>
    internal TemplateSettingsDialog()
        : this(SweptPathUIGlobals.SweptSettings.GetTemplates().First().ToModelView<TemplateSettingsModelView>())
    {
    }
}
