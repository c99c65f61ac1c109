/*
 * Hosts the vehicle library view. The constructor stores the library service in a shared static
 * slot and sets the DataContext to a VehicleLibraryViewModel built from the context before the
 * XAML loads. On unload, the base unload runs only if the view model's ReleaseResources is true.
 */
using Mitero.SweptPathUI.VehicleLibraryControl.ViewModels;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.UIContext.IDialogs;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IServices;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl
{
    public partial class VehicleLibraryDialog : MiteroUserControl
    {
        public VehicleLibraryDialog(ILibraryService libService, IVehicleLibraryContext context)
        {
            SweptPathUIGlobals.LibService = libService;
            DataContext = context.ToModelView<VehicleLibraryViewModel>();
            InitializeComponent();
        }

        /// <summary>
        /// Reuses whichever library service is already stored in SweptPathUIGlobals, paired with a
        /// dummy context.
        /// </summary>
        internal VehicleLibraryDialog() : this(SweptPathUIGlobals.LibService, new DummyVehicleLibraryContext())
        {
        }

        internal VehicleLibraryViewModel ViewModel => DataContext as VehicleLibraryViewModel;
        protected override bool OnUnLoaded()
        {
            return ViewModel.ReleaseResources && base.OnUnLoaded();
        }
    }
}
