/*
 * Hosts the vehicle report settings editor, setting its DataContext before InitializeComponent,
 * unlike the other views in this folder.
 */
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.VehicleReportsSettings
{
    public partial class VehicleReportsView : WPF.Controls.UserControls.MiteroUserControl
    {
        internal VehicleReportsView(VehicleReportsModelView context)
        {
            this.DataContext = context;
            InitializeComponent();
        }
    }
}
