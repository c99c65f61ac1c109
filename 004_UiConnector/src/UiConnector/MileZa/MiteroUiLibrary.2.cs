/*
 * Library entry for the UI, created with defaults or copied from a MiteroVehicleLibraryMgd.
 */
using Mitero.UIContext.IModels;
using VelvoTix;

namespace UiConnector.MileZa
{
    internal class MiteroUiLibrary : MiteroUiContextBase, ILibrary
    {
        /// <summary>
        /// A new library defaults to metric units and is neither built-in nor checked.
        /// </summary>
        public MiteroUiLibrary()
        {
            Country = string.Empty;
            Description = string.Empty;
            IsChecked = false;
            IsBuiltInLibrary = false;
            IsChecked = false;
            IsMetric = true;
        }

        public MiteroUiLibrary(MiteroVehicleLibraryMgd miteroVehicleLibraryMgd)
        {
            // The library's own id replaces the random Id from the base constructor, so Remove
            // deletes the stored library.
            Id = miteroVehicleLibraryMgd.id();
            Title = miteroVehicleLibraryMgd.name();
            Country = miteroVehicleLibraryMgd.country();
            Description = miteroVehicleLibraryMgd.description();
            IsBuiltInLibrary = miteroVehicleLibraryMgd.isBuildInLibrary();
            IsChecked = miteroVehicleLibraryMgd.isChecked();
            // IsMetric is true only for kLibraryUnitMetric; every other unit value reads as not
            // metric.
            IsMetric = miteroVehicleLibraryMgd.units() == ELibraryUnits.kLibraryUnitMetric;
        }

        public string Country { get; set; }
        public string Description { get; set; }
        public bool IsChecked { get; set; }
        public bool IsBuiltInLibrary { get; set; }
        public bool IsMetric { get; set; }

        public override void Remove()
        {
            LibService.RemoveLibrary(Id);
        }
    }
}
