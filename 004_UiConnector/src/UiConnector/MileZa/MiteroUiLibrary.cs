/*
 * UI model of a vehicle library, copied from a native library: name, country, description, the
 * built-in and checked flags, and the unit system reduced to a metric yes or no.
 */
using Mitero.UIContext.IModels;
using VelvoTix;

namespace UiConnector.MileZa
{
    internal class MiteroUiLibrary : MiteroUiContextBase, ILibrary
    {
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
            // The native library's id replaces the random Id set by the base constructor, so
            // Remove passes the library's own id to the service.
            Id = miteroVehicleLibraryMgd.id();
            Title = miteroVehicleLibraryMgd.name();
            Country = miteroVehicleLibraryMgd.country();
            Description = miteroVehicleLibraryMgd.description();
            IsBuiltInLibrary = miteroVehicleLibraryMgd.isBuildInLibrary();
            IsChecked = miteroVehicleLibraryMgd.isChecked();
            // Any unit system other than Metric gives false.
            IsMetric = miteroVehicleLibraryMgd.units() == ELibraryUnits.eMetric;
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
