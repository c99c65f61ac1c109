/*
 * UI model for a vehicle combination, made of a locomotive unit plus its trailers in a library. It
 * removes itself through the library service and gets its length by looking up the locomotive in
 * the native vehicle library collection.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using VelvoTix;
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
            // A vehicle with no parent library gets LibraryId 0.
            LibraryId = (ulong)(miteroVehicleMgd.Parent?.id() ?? 0);
            LocoMotiveId = locoMotiveId;
            Title = miteroVehicleMgd.compositionName();
            // An empty composition name falls back to the vehicle's own name.
            if (Title.Length == 0)
            {
                Title = miteroVehicleMgd.name();
            }
        }

        public ulong LibraryId { get; set; }
        public ulong LocoMotiveId { get; set; }

        /// <summary>
        /// Removes in this order: the locomotive vehicle, then each trailer linked to this
        /// combination's Id, then the combination record itself.
        /// </summary>
        public override void Remove()
        {
            LibService.GetVehicle(LocoMotiveId).Remove();
            foreach (var trailer in LibService.GetTrailers(Id))
            {
                trailer.Remove();
            }

            LibService.RemoveCombination(Id);
        }

        /// <summary>
        /// Returns 0.0 when there is no library service, when no library matches LibraryId, or when
        /// the locomotive is not in that library. Otherwise it returns the locomotive's
        /// length(true); trailers are not added. The casts throw if LibService is a different
        /// ILibraryService implementation.
        /// </summary>
        double ICombinationUnit.GetTotalLength()
        {
            if (Id < 0 || LibService == null)
                return 0.0;

            var index = -1;
            if (!((MiteroUiLibraryService)LibService).MiteroVehicleLibraryCollectionMgd.findLibraryIndex(LibraryId, ref index))
                return 0.0;

            var library = ((MiteroUiLibraryService)LibService).MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(index);
            var cIndex = -1;
            if (!library.findVehicleIndex(LocoMotiveId, ref cIndex))
                return 0.0;

            var miteroVehicleMgd = library.vehicleAt(cIndex);
            return miteroVehicleMgd.length(true);
        }
    }
}
