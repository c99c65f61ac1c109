/*
 * Shows the graph tab, assigning the model view as DataContext after InitializeComponent so its
 * bindings resolve against it.
 */
using Mitero.WPF.Controls.UserControls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.Graph
{
    /// <summary>
    /// Interaction logic for GraphSettingsView.xaml
    /// </summary>
    public partial class GraphSettingsView : MiteroUserControl
    {
        internal GraphSettingsView(GraphSettingsModelView turnGraphVm)
        {
            InitializeComponent();
            DataContext = turnGraphVm;
        }
    }
}
