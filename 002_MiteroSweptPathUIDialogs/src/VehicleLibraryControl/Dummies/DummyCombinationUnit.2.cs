/*
 * Provides a combination-unit model whose data lives in the global library service. Every member
 * looks records up there by this unit's Id or LocoMotiveId, so the service must be set before any
 * call.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies
{
    using System.Linq;
    using Mitero.SweptPathUI.Abstracts;
    using Mitero.SweptPathUI.DummyServices;
    using Mitero.UIContext.IDialogs;
    using Mitero.UIContext.IModels;

    internal class DummyCombinationUnit : DummyContextBase, ICombinationUnit
    {
        public DummyCombinationUnit(ulong locoMotiveId)
            : base()
        {
            this.LocoMotiveId = locoMotiveId;
        }

        public ulong LibraryId { get; set; }

        public ulong LocoMotiveId { get; set; }

        /// <summary>
        /// The cast throws InvalidCastException unless the global service is a DummyLibraryService.
        /// </summary>
        public IClashSettingsContext GetClashSettings() => ((DummyLibraryService)SweptPathUIGlobals.LibService).GetClashSettings(this.Id);

        public double GetTotalLength()
        {
            var trailers = SweptPathUIGlobals.LibService.GetTrailers(this.Id);
            var locos = SweptPathUIGlobals.LibService.GetVehicles(this.Id);

            // Adds the body lengths of every trailer and vehicle stored under this Id, e.g.
            // trailers of 8 and 5 plus a vehicle of 6 give 19; empty lists add 0.
            return trailers.Sum(o => ((ITrailer)o).GetSettings().GetVehicleBody().Length)
                + locos.Sum(o => ((IVehicle)o).GetSettings().GetVehicleBody().Length);
        }

        /// <summary>
        /// Removes the locomotive vehicle first, then each trailer under this Id, and finally the
        /// combination record itself.
        /// </summary>
        public override void Remove()
        {
            SweptPathUIGlobals.LibService.GetVehicle(this.LocoMotiveId).Remove();

            foreach (ITrailer item in SweptPathUIGlobals.LibService.GetTrailers(this.Id))
            {
                item.Remove();
            }

            SweptPathUIGlobals.LibService.RemoveCombination(this.Id);
        }
    }
}
