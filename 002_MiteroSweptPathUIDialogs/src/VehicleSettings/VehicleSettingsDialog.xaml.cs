/*
 * Opens the settings dialog for one vehicle or trailer by building a SettingsViewModel and setting
 * it as DataContext before the XAML loads. The constructors differ only in how that view model is
 * obtained: from the library service, from an existing vehicle or trailer model view, or given
 * directly. On unload the dialog raises the view model's ReleaseResources flag, which the settings
 * views read through their parent.
 */
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.SweptPathUI.VehicleLibraryControl.ViewModels;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;
using System.Linq;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings
{
	/// <summary>
	/// Interaction logic for VehicleSettingsDialog.xaml
	/// </summary>
	public partial class VehicleSettingsDialog : MiteroUserControl
	{
		#region Properties

		/// <summary>
		/// Null when DataContext is not a SettingsViewModel.
		/// </summary>
		private SettingsViewModel ViewModel => DataContext as SettingsViewModel;

		#endregion Properties

		#region Ctors

		/// <summary>
		/// Opens the locomotive of the last combination in the last library, so the service must
		/// hold at least one library with one combination.
		/// </summary>
		internal VehicleSettingsDialog()
			: this(SweptPathUIGlobals.LibService, SweptPathUIGlobals.LibService.GetVehicle(SweptPathUIGlobals.LibService.GetCombinations(SweptPathUIGlobals.LibService.GetLibraries().Last().Id).Last().LocoMotiveId))
		{
		}

		internal VehicleSettingsDialog(ILibraryService libService, IVehicleUnit context)
		{
			// Stored globally first because every following lookup reads the service back from
			// SweptPathUIGlobals.
			SweptPathUIGlobals.LibService = libService;
			// A dummy library context serves as the root model view that the library model view
			// hangs under.
			var dummyVehCtx = new DummyVehicleLibraryContext();
			var dummyVhMv = dummyVehCtx.ToModelView<VehicleLibraryViewModel>();
			var actCombUnit = SweptPathUIGlobals.LibService.GetCombination(context.CombinationUnitId);
			var actLib = SweptPathUIGlobals.LibService.GetLibrary(actCombUnit.LibraryId);
			var libMv = actLib.ToModelView<LibraryModelView>(dummyVhMv);
			var combMv = actCombUnit.ToModelView<CombinationUnitModelView>(libMv);
			// The parent is set explicitly in addition to passing libMv when converting.
			combMv.ParentModelView = libMv;
			combMv.PrepareForEdit(false);
			// A vehicle is taken from the first child, a trailer from the second, so a trailer
			// requires at least two children.
			var vehMv = context is IVehicle ? (IModelView)combMv.Children.First().VehicleModel : combMv.Children[1].TrailerModel;
			var setMv = (context).ToModelView<SettingsViewModel>(vehMv);
			// Setting views are prepared and DataContext assigned before InitializeComponent, so
			// bindings created there see a ready view model.
			setMv.InitializeDataSettingsViews();
			DataContext = setMv;
			InitializeComponent();
		}

		internal VehicleSettingsDialog(VehicleModelView vehicleContext)
			: this((vehicleContext).ContextData.ToModelView<SettingsViewModel>(vehicleContext))
		{
		}

		internal VehicleSettingsDialog(TrailerModelView trailerContext)
			: this((trailerContext).ContextData.ToModelView<SettingsViewModel>(trailerContext))
		{
		}

		internal VehicleSettingsDialog(SettingsViewModel settingMv)
		{
			settingMv.InitializeDataSettingsViews();
			DataContext = settingMv;
			InitializeComponent();
		}

		#endregion Ctors

		#region Methods

		protected override void MiteroUserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// Set before the base handler runs; SetModelViewBase reads this flag through its
			// parent's ReleaseResources.
			ViewModel.ReleaseResources = true;
			base.MiteroUserControl_Unloaded(sender, e);
		}
		#endregion Methods
	}
}
