/*
 * Connects the vehicle library dialog to the managed library collection. It starts simulation and
 * swept-path analyses for a chosen combination and remembers its locomotive as the default
 * vehicle. On confirm it copies each library's checked state back to the collection and writes
 * only the libraries that changed.
 */
using Mitero.UIContext.IModels;
using VelvoTix;
using Mitero.UIContext.IDialogs;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiVehicleLibraryContext : MiteroUiContextBase, IVehicleLibraryContext
    {
        /// <summary>
        /// These hide the base members and default to true.
        /// </summary>
        public new bool IsViewOnly { get; set; } = true;
        public new bool CanDuplicate { get; set; } = true;

        public ICombinationUnit SelectedCombinationUnit { get; set; }




        /// <summary>
        /// The default vehicle id is saved only after dlg.doit returns.
        /// </summary>
        public void Drive(ICombinationUnit selectedCombination)
        {

            var libService = LibService;
            var dlg = new SimulationWpfDialogController();
            dlg.doit(selectedCombination, libService)   ;
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = selectedCombination.LocoMotiveId;
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
        }
        /// <summary>
        /// Libraries whose id is not found in the managed collection are skipped. Each changed
        /// library is written back by its index, so unchanged libraries cause no write.
        /// </summary>
        public override bool ConfirmDialogCommand()
        {
            var allLibs = LibService.GetLibraries();

            foreach (var model in allLibs)
            {
                int index = -1;
                if (!((MiteroUiLibraryService)LibService).MiteroVehicleLibraryCollectionMgd.findLibraryIndex(model.Id, ref index))
                {
                    continue;
                };
                var lib = ((MiteroUiLibraryService)LibService).MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(index);
                bool isModified = false;
                if (model.IsChecked != lib.isChecked())
                {
                    lib.setIsChecked(model.IsChecked);
                    isModified = true;
                };
                if (isModified)
                    VelvoTix.MiteroGlobalVehicleLibraryCollection.write(index);

            }


            // With no selected combination, the stored default vehicle is left as it was.
            if (this.SelectedCombinationUnit != null)
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = this.SelectedCombinationUnit.LocoMotiveId;
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();

            }
            return base.ConfirmDialogCommand();
        }

        /// <summary>
        /// Clears the static dialog reference and always allows closing.
        /// </summary>
        public override bool CloseDialogCommand()
        {
            MiteroStaticWindowsAndVaribles.LibraryDialog = null;
            return true;
        }

        /// <summary>
        /// The resolved library and vehicle indexes are discarded; only the vehicle is used, for a
        /// horizontal swept analysis.
        /// </summary>
        public void GuidedDrive(ICombinationUnit selectedCombination)
        {
            var v = MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(selectedCombination, LibService, out int libIndex, out int vehicleIndex);
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eHorizontalSwept, v);
        }

        /// <summary>
        /// Same as GuidedDrive but runs a vertical swept analysis.
        /// </summary>
        public void VerticalClearance(ICombinationUnit selectedCombination)
        {
            var v = MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(selectedCombination, LibService, out int libIndex, out int vehicleIndex);
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eVerticalSwept, v);
        }
    }
}
