/*
 * WPF control that shows one coupling editor and releases its view model's resources when
 * unloaded.
 */
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Couplings;
using Mitero.WPF;
using Mitero.WPF.Controls.UserControls;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Couplings
{
    /// <summary>
    /// Interaction logic for CoulingDataControl.xaml
    /// </summary>
    public partial class CouplingDataControl : MiteroUserControl
    {
        internal CouplingDataControl(CouplingDataModelView context)
        {
            // Set before InitializeComponent so bindings resolve against the model view from the
            // start.
            DataContext = context;
            InitializeComponent();
        }

        private CouplingDataModelView ViewModel
        {
            get => DataContext as CouplingDataModelView;
        }

        /// <summary>
        /// Short-circuits: base unloading runs only if ReleaseResources is true.
        /// </summary>
        protected override bool OnUnLoaded() => ViewModel.ReleaseResources && base.OnUnLoaded();
    }
}
