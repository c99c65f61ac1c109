/*
 * Hosts the graph settings editor and sets the given view model as its DataContext once
 * InitializeComponent has run.
 */
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.Graph
{
    /// <summary>
    /// Interaction logic for GraphSettingsView.xaml
    /// </summary>
    public partial class GraphSettingsView : WPF.Controls.UserControls.MiteroUserControl
    {
        internal GraphSettingsView(GraphSettingsModelView turnGraphVm)
        {
            InitializeComponent();
            this.DataContext = turnGraphVm;
        }
    }
}
