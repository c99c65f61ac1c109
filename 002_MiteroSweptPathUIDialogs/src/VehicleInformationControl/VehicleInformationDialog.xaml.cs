/*
 * Provides the vehicle information view and sets its data context in one of four ways. It can use
 * sample data from the library service, a view model over a whole library, a view model over one
 * combination unit, or a combination unit wrapped from a given service. Each constructor sets
 * DataContext before InitializeComponent, so the bindings created while the markup loads find it
 * at once.
 */
using System.Linq;
using System.Windows.Controls;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.SweptPathUI.Dialogs.VehicleInformationControl;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.VehicleLibraryControl.ViewModels;
using Mitero.WPF.Assets;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.SweptPathUI.Dialogs.VehicleInformationControl;

/// <summary>
/// Interaction logic for VehicleInformationDialog.xaml
/// </summary>
public partial class VehicleInformationDialog: MiteroUserControl
{
    internal VehicleInformationDialog()
    {
        // Takes the first combination of the last library. Last and First throw
        // InvalidOperationException when either list is empty.
        var vehicle = SweptPathUIGlobals.LibService.GetCombinations(SweptPathUIGlobals.LibService.GetLibraries().Last().Id).First();

        var vlr = new DummyVehicleLibraryContext().ToModelView<VehicleLibraryViewModel>();
        var lb = SweptPathUIGlobals.LibService.GetLibrary(vehicle.LibraryId).ToModelView<LibraryModelView>(vlr);
        var tm = vehicle.ToModelView<CombinationUnitModelView>(lb);
        // tm is registered with the library context, while a second model view of the same unit,
        // sm, is prepared for edit and shown.
        vlr.AddCombinationUnit(tm);
        var sm = vehicle. ToModelView<CombinationUnitModelView>(lb);
        sm.PrepareForEdit(false);
        DataContext = sm;
        InitializeComponent();
    }

    internal VehicleInformationDialog(VehicleLibraryViewModel vlib)
    {
        DataContext = new VehicleInformationViewModel(vlib);
        InitializeComponent();
    }

    internal VehicleInformationDialog(CombinationUnitModelView combUnitModel)
    {
        DataContext = new VehicleInformationViewModel(combUnitModel);
        InitializeComponent();
    }

    internal VehicleInformationDialog(ILibraryService  libService, ICombinationUnit  context)
    {
        // Replaces the shared LibService, so every later use of SweptPathUIGlobals.LibService goes
        // to this service.
        SweptPathUIGlobals.LibService = libService;
        var cm = context.ToModelView<CombinationUnitModelView>();
        cm.PrepareForEdit(false);
        DataContext = cm;
        InitializeComponent();
    }
}
