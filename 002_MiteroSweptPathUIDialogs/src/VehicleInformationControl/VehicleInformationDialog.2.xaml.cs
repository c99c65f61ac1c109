/*
 * Hosts a vehicle-information view whose DataContext is chosen by which constructor runs. The
 * parameterless constructor builds its own data from the global library service: it takes the
 * first combination unit of the last library, wraps it in model views and binds a second, separate
 * model view of the same unit. The other constructors bind a VehicleInformationViewModel built
 * from a library view model or a combination unit model view. The last one also replaces the
 * shared SweptPathUIGlobals.LibService.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleInformationControl
{
    using System.Linq;
    using System.Windows.Controls;
    using Mitero.SweptPathUI.Abstracts;
    using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
    using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
    using Mitero.SweptPathUI.VehicleLibraryControl.ViewModels;
    using Mitero.UIContext.IModels;
    using Mitero.UIContext.IServices;
    using Mitero.WPF.Controls.UserControls;

    /// <summary>
    /// Interaction logic for VehicleInformationDialog.xaml.
    /// </summary>
    public partial class VehicleInformationDialog : MiteroUserControl
    {
        /// <summary>
        /// Needs the global library service to have at least one library, and that library at least
        /// one combination; Last() and First() throw on an empty sequence.
        /// </summary>
        internal VehicleInformationDialog()
            : base()
        {
            ICombinationUnit combUnit = SweptPathUIGlobals.LibService.GetCombinations(SweptPathUIGlobals.LibService.GetLibraries().Last().Id).First();
            VehicleLibraryViewModel vlib = ModelViewHelper.ToModelView<VehicleLibraryViewModel>(new DummyVehicleLibraryContext(), null);
            LibraryModelView libModel = ModelViewHelper.ToModelView<LibraryModelView>(SweptPathUIGlobals.LibService.GetLibrary(combUnit.LibraryId), vlib);
            CombinationUnitModelView combUnitModel = ModelViewHelper.ToModelView<CombinationUnitModelView>(combUnit, libModel);
            vlib.AddCombinationUnit(combUnitModel);
            CombinationUnitModelView newCombUnitModel = ModelViewHelper.ToModelView<CombinationUnitModelView>(combUnit, libModel);
            newCombUnitModel.PrepareForEdit(false);
            this.DataContext = newCombUnitModel;

            this.InitializeComponent();
        }

        /// <summary>
        /// Binds a VehicleInformationViewModel wrapping the whole library view model.
        /// </summary>
        internal VehicleInformationDialog(VehicleLibraryViewModel vlib)
            : base()
        {
            this.DataContext = new VehicleInformationViewModel(vlib);

            this.InitializeComponent();
        }

        internal VehicleInformationDialog(CombinationUnitModelView combUnitModel)
            : base()
        {
            this.DataContext = new VehicleInformationViewModel(combUnitModel);

            this.InitializeComponent();
        }

        /// <summary>
        /// Assigning the service here changes it for every reader of SweptPathUIGlobals.LibService,
        /// including all the dummy models.
        /// </summary>
        internal VehicleInformationDialog(ILibraryService libService, ICombinationUnit context)
            : base()
        {
            SweptPathUIGlobals.LibService = libService;
            // The model view is created with a null parent, so it is not attached to any library
            // model view.
            CombinationUnitModelView combUnitModel = ModelViewHelper.ToModelView<CombinationUnitModelView>(context, null);
            combUnitModel.PrepareForEdit(false);
            this.DataContext = combUnitModel;

            this.InitializeComponent();
        }
    }
}
