/*
 * UI model of a towing vehicle whose Title and CompoundName both come from the vehicle object's
 * name. Its settings are fetched by SettingsId. Remove deletes the settings record, when one is
 * found, before deleting the vehicle record by Id.
 */
using Mitero.UIContext.IModels;

using VelvoTix;

namespace UiConnector.MileZa
{
    internal class MiteroUiVehicle : MiteroUiContextBase, IVehicle, IVehicleUnit
    {
        public MiteroUiVehicle()
        {
            Title = string.Empty;
        }
        public MiteroUiVehicle(MiteroVehicleMgd miteroVehicleMgd)
        {
            Id = miteroVehicleMgd.id();
            Title = miteroVehicleMgd.name();
            CompoundName = miteroVehicleMgd.name();
        }

        public ulong CombinationUnitId { get; set; }
        public string CompoundName { get; set; }
        public IVehicleSettings Settings { get; }
        public ulong SettingsId { get; set; }

        public IVehicleSettings GetSettings()
        {
            var settings = LibService.GetVehicleSettings(SettingsId);
            return settings;

        }
        public override void Remove()
        {
            // A vehicle whose settings are not found is removed all the same.
            var s = GetSettings();
            s?.Remove(); // avoid any junk behind
            LibService.RemoveVehicle(this.Id);
        }

    }
}
