/*
 * Shows the vehicle report tab and binds its XAML to the model view handed in by the dialog.
 */
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.ModelViews;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.VehicleReportsSettings
{
    /// <summary>
    /// Interaction logic for VehicleReportsView.xaml
    /// </summary>
    public partial class VehicleReportsView : MiteroUserControl
    {
        internal VehicleReportsView(VehicleReportsModelView context)
        {
            // Set before InitializeComponent here, so bindings see the model view as soon as they
            // are created.
            DataContext = context;
            InitializeComponent();
        }
    }
}
