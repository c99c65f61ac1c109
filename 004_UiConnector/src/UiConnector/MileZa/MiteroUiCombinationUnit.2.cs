/*
 * Represents a vehicle combination in the UI model, linking a combination Id to its locomotive
 * vehicle and owning library. Remove deletes the locomotive, then the trailers listed under this
 * Id, then the combination itself, all through the library service. GetTotalLength looks the
 * locomotive up in the library collection and returns its length.
 */
using Mitero.UIContext.IModels;
using VelvoTix;
using System.Collections.Generic;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiCombinationUnit : MiteroUiContextBase, ICombinationUnit
    {
        public MiteroUiCombinationUnit(ulong locoMotiveId)
        {
            LocoMotiveId = locoMotiveId;
        }

        public MiteroUiCombinationUnit(ulong locoMotiveId, MiteroVehicleMgd miteroVehicleMgd)
        {
            // A vehicle with no parent library gets LibraryId 0. The Title falls back to the
            // vehicle name when the composition name is empty.
            LibraryId = (ulong)(miteroVehicleMgd.Parent != null ? (long)miteroVehicleMgd.Parent.id() : 0L);
            LocoMotiveId = locoMotiveId;
            Title = miteroVehicleMgd.compositionName();
            if (Title.Length == 0)
                Title = miteroVehicleMgd.name();
        }

        public ulong LibraryId { get; set; }
        public ulong LocoMotiveId { get; set; }

        /// <summary>
        /// The order is the locomotive first, then each trailer found for this combination Id, and
        /// the combination entry last.
        /// </summary>
        public override void Remove()
        {
            IVehicle locomotive = LibService.GetVehicle(LocoMotiveId);
            locomotive.Remove();
            IEnumerable<ITrailer> trailers = LibService.GetTrailers(Id);
            foreach (var item in trailers)
            {
                item.Remove();
            }
            LibService.RemoveCombination(Id);
        }

        /// <summary>
        /// Returns 0 when there is no service or when the library or the locomotive cannot be
        /// found. Otherwise it returns the locomotive's length alone, with no trailer lengths
        /// added.
        /// </summary>
        double ICombinationUnit.GetTotalLength()
        {
            if (Id < 0 || LibService == null)
                return 0;

            int libraryTid = -1;

            // The cast assumes LibService is a MiteroUiLibraryService; any other service gives null
            // and throws.
            if (!(LibService as MiteroUiLibraryService).MiteroVehicleLibraryCollectionMgd.findLibraryIndex(LibraryId, ref libraryTid))
                return 0;

            MiteroVehicleLibraryMgd vehicleLibraryMgd = (LibService as MiteroUiLibraryService).MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(libraryTid);

            int vehicleTid = -1;

            if (!vehicleLibraryMgd.findVehicleIndex(LocoMotiveId, ref vehicleTid))
                return 0;

            MiteroVehicleMgd staticVehicle = vehicleLibraryMgd.vehicleAt(vehicleTid);

            return staticVehicle.length();
        }
    }
}
