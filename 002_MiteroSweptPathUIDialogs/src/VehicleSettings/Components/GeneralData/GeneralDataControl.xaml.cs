/*
 * Hosts the general-data editor for a vehicle unit: one constructor builds its own view model from
 * the library service's last library and that library's first combination, and the other takes a
 * ready-made view model. Either way the view model becomes the DataContext before the XAML is
 * loaded, and unloading is gated on the view model's ReleaseResources flag.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.UIContext.IModels;
using Mitero.WPF.Controls.UserControls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.GeneralData
{
    /// <summary>
    /// Interaction logic for GeneralDataControl.xaml
    /// </summary>
    public partial class GeneralDataControl : MiteroUserControl
    {
        /// <summary>
        /// Builds a context chain down to the general data, each step parented to the one before:
        /// library, combination, locomotive settings, then general data. It throws if there are no
        /// libraries or the last library has no combinations, because Last() and First() do not
        /// accept empty sequences.
        /// </summary>
        internal GeneralDataControl()
        {
            var lb = SweptPathUIGlobals.LibService.GetLibraries().Last();
            var cbu = SweptPathUIGlobals.LibService.GetCombinations(lb.Id).First();

            var lvm = new DummyVehicleLibraryContext().ToModelView<Mitero.SweptPathUI.VehicleLibraryControl.ViewModels.VehicleLibraryViewModel>(null);
            var mlb = lb.ToModelView<LibraryModelView>(lvm);
            var cbum = cbu.ToModelView<CombinationUnitModelView>(mlb);
            // Called before the settings context is read, so the locomotive model is in edit state
            // when its data is wrapped.
            cbum.PrepareForEdit(false);
            var svm = cbum.LocoMotiveModel.ContextData.ToModelView<Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels.SettingsViewModel>(cbum.LocoMotiveModel);
            var gmv = cbum.LocoMotiveModel.ContextData.GetSettings().GetGeneralData().ToModelView<GeneralDataViewModel>(svm);
            this.DataContext = gmv;
            this.InitializeComponent();
        }
        internal GeneralDataControl(GeneralDataViewModel context)
        {
            // Set before InitializeComponent so the bindings in the XAML resolve against this view
            // model when they are first created.
            this.DataContext = context;
            this.InitializeComponent();
        }
        internal GeneralDataViewModel ViewModel => this.DataContext as GeneralDataViewModel;
        protected override bool OnUnLoaded()
        {
            // The && short-circuits, so base.OnUnLoaded runs only when ReleaseResources is true;
            // otherwise the control reports false without calling the base.
            return ViewModel.ReleaseResources && base.OnUnLoaded();
        }
    }
}
