/*
 * UI model of a trailer, built empty or from a vehicle object whose id, name, maximum steering
 * angle and type string it copies. Settings are fetched by SettingsId, and Remove deletes the
 * trailer record by Id from the library service.
 */
using Bricscad.Internal;

using Mitero.UIContext;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;

using VelvoTix;


namespace UiConnector.MileZa
{
    internal class MiteroUiTrailer : MiteroUiContextBase, ITrailer
    {
        public MiteroUiTrailer()
        {         
            TrailerType = string.Empty;
            Title = string.Empty;
            MaximumArticulationAngle = 0.000000;
        }
        public MiteroUiTrailer(MiteroVehicleMgd miteroVehiclecMgd)
        {
            Id = miteroVehiclecMgd.id();
            Title = miteroVehiclecMgd.name();
            // Copied without ToDegrees, unlike the steering data, which converts
            // maxSteeringAngle() to degrees.
            MaximumArticulationAngle = miteroVehiclecMgd.maxSteeringAngle();
            TrailerType = MiteroUiUtils.StringFromType(miteroVehiclecMgd.type());
        }

        public ulong CombinationUnitId { get; set; }
        public double MaximumArticulationAngle { get; set; }
        public ulong SettingsId { get; set; }
        public string TrailerType { get; set; }

        public ITrailerSettings GetSettings()
        {
            var settings = LibService.GetTrailerSettings(SettingsId);
            return settings;
        }
        public override void Remove()
        {
            LibService.RemoveTrailer(this.Id);
        }


    }
}
