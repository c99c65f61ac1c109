/*
 * Represents a library vehicle, either blank or filled from a managed vehicle. Its settings are
 * looked up through the library service by SettingsId.
 */
using Mitero.UIContext.IModels;
using VelvoTix;


namespace UiConnector.MileZa
{
    internal class MiteroUiVehicle : MiteroUiContextBase, IVehicle
    {
        public MiteroUiVehicle()
        {
            Title = string.Empty;
        }
        public MiteroUiVehicle(MiteroVehicleMgd miteroVehicleMgd)
        {
            // Title and CompoundName both take the managed vehicle's name().
            Id = miteroVehicleMgd.id();
            Title = miteroVehicleMgd.name();
            CompoundName = miteroVehicleMgd.name();
        }
       
        public ulong CombinationUnitId { get; set; }

        public string CompoundName { get; set; }

        public IVehicleSettings Settings { get; }

        public ulong SettingsId { get; set; }

        /// <summary>
        /// Returns the service result for SettingsId as is, with no fallback object.
        /// </summary>
        public IVehicleSettings GetSettings()
        {
            return LibService.GetVehicleSettings(SettingsId);
        }

        public override void Remove()
        {
            // The settings are removed before the vehicle entry itself.
            GetSettings()?.Remove();
            LibService.RemoveVehicle(Id);
        }
    }
}
