/*
 * Backs the vehicle library dialog. It starts drive simulations and horizontal or vertical swept
 * path analyses for a chosen combination. On confirm, it writes changed library check states back
 * to the managed library collection and stores the default vehicle in the shared static global
 * settings. Closing the dialog clears the static LibraryDialog reference.
 */
using Mitero;
using VelvoTix;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiVehicleLibraryContext : MiteroUiContextBase, IVehicleLibraryContext
    {
        public ICombinationUnit SelectedCombinationUnit { get; set; }
        public bool IsViewOnly { get; set; } = true;
        public bool CanDuplicate { get; set; } = true;
        public MiteroUiVehicleLibraryContext()
        {
        }

        /// <summary>
        /// The simulation dialog runs first. After doit returns, the combination's locomotive id is
        /// saved as the default vehicle.
        /// </summary>
        public void Drive(ICombinationUnit selectedCombination)
        {
            ILibraryService libraryService = LibService;
            SimulationWpfDialogController simulationWpfDialogController = new SimulationWpfDialogController();
            simulationWpfDialogController.doit(selectedCombination, libraryService);
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = selectedCombination.LocoMotiveId;
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
        }

        /// <summary>
        /// Each library is matched to its managed index by Id, and libraries that are not found are
        /// skipped. Only libraries whose checked state changed are updated and written, one index
        /// at a time.
        /// </summary>
        public override bool ConfirmDialogCommand()
        {
            var libraries = LibService.GetLibraries();

            //update the checkstate
            foreach (ILibrary lib in libraries)
            {
                int index = -1;
                if (((MiteroUiLibraryService)LibService).MiteroVehicleLibraryCollectionMgd.findLibraryIndex(lib.Id, ref index))
                {
                    var libMgd = ((MiteroUiLibraryService)LibService).MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(index);
                    bool doWrite = false;
                    if (lib.IsChecked != libMgd.isChecked())
                    {
                        libMgd.setIsChecked(lib.IsChecked);
                        doWrite = true;
                    }
                    if (doWrite)
                        MiteroGlobalVehicleLibraryCollection.write(index);
                }
            }
            // The default vehicle is saved only when a combination is selected. The base confirm
            // result is returned either way.
            if (SelectedCombinationUnit != null)
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = SelectedCombinationUnit.LocoMotiveId;
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
            }
            return base.ConfirmDialogCommand();
        }

        /// <summary>
        /// Clears the static LibraryDialog reference and always returns true, without calling the
        /// base close command.
        /// </summary>
        public override bool CloseDialogCommand()
        {
            MiteroStaticWindowsAndVaribles.LibraryDialog = null;
            return true;
        }

        public void GuidedDrive(ICombinationUnit selectedCombination)
        {
            // Builds a managed vehicle from the combination and the library service, then starts a
            // horizontal swept path analysis. VerticalClearance below does the same for the
            // vertical analysis.
            MiteroVehicleMgd miteroVehicleMgd = MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(selectedCombination, LibService, out int outSettingsCounter, out int outAxle);
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eHorizontalSweptPath, miteroVehicleMgd);
        }    
        
        public void VerticalClearance(ICombinationUnit selectedCombination)
        {
            MiteroVehicleMgd miteroVehicleMgd = MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(selectedCombination, LibService, out int outSettingsCounter, out int outAxle);
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eVerticalSweptPath, miteroVehicleMgd);
        }
    }
}
