/*
 * Builds the vehicle settings dialog around a SettingsViewModel that becomes its DataContext. The
 * service-based constructors find the combination that owns the given unit and open it for
 * editing. They then take the vehicle or trailer model from it as the parent of the settings
 * model. The vehicle and trailer model view overloads build that settings model straight from the
 * existing model's ContextData. Every path ends in the SettingsViewModel constructor's steps:
 * build the settings views, set the DataContext, then load the XAML. On unload the view model is
 * flagged to release its resources.
 */
using System.Windows;

using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.SweptPathUI.VehicleLibraryControl.ViewModels;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings;

/// <summary>
/// 	Interaction logic for VehicleSetttingsDialog.xaml
/// </summary>
public partial class VehicleSettingsDialog : MiteroUserControl
{
    /// <summary>
    /// Uses the locomotive of the last combination in the last library, so LINQ Last() throws if
    /// either list is empty.
    /// </summary>
    internal VehicleSettingsDialog()
        : this(SweptPathUIGlobals.LibService, SweptPathUIGlobals.LibService.GetVehicle(SweptPathUIGlobals.LibService
            .GetCombinations(SweptPathUIGlobals.LibService.GetLibraries().Last().Id).Last().LocoMotiveId))
    {
    }

    internal VehicleSettingsDialog(ILibraryService libService, IVehicleUnit context)
    {
        // Overwrites the shared global service, so later lookups here and elsewhere use the
        // injected instance.
        SweptPathUIGlobals.LibService = libService;
        var model = new DummyVehicleLibraryContext().ToModelView<VehicleLibraryViewModel>();
        var cu = SweptPathUIGlobals.LibService.GetCombination(context.CombinationUnitId);
        var lb = SweptPathUIGlobals.LibService.GetLibrary(cu.LibraryId).ToModelView<LibraryModelView>(model);
        var cuv = cu.ToModelView<CombinationUnitModelView>(lb);
        cuv.ParentModelView = lb;
        cuv.PrepareForEdit();

        // A vehicle edits the first child's VehicleModel, while anything else edits the second
        // child's TrailerModel, so a trailer's combination needs at least two children.
        IModelView parent = context is IVehicle ? cuv.Children.First().VehicleModel : cuv.Children[1].TrailerModel;
        var settingMv = context.ToModelView<SettingsViewModel>(parent);
        settingMv.InitializeDataSettingsViews();
        DataContext = settingMv;
        InitializeComponent();
    }

    internal VehicleSettingsDialog(VehicleModelView vehicleContext) : this(vehicleContext.ContextData.ToModelView<SettingsViewModel>(vehicleContext))
    {
    }

    internal VehicleSettingsDialog(TrailerModelView trailerContext) : this(trailerContext.ContextData.ToModelView<SettingsViewModel>(trailerContext))
    {
    }

    internal VehicleSettingsDialog(SettingsViewModel settingMv)
    {
        // The settings views are prepared and the DataContext is set before InitializeComponent,
        // so the XAML bindings see a filled model when they are created.
        settingMv.InitializeDataSettingsViews();
        DataContext = settingMv;
        InitializeComponent();
    }

    private SettingsViewModel ViewModel => DataContext as SettingsViewModel;

    protected override void MiteroUserControl_Unloaded(object sender, RoutedEventArgs e)
    {
        // Child settings models read ReleaseResources through their parent, so setting it here
        // before the base unload reaches them too.
        ViewModel.ReleaseResources = true;
        base.MiteroUserControl_Unloaded(sender, e);
    }
}
