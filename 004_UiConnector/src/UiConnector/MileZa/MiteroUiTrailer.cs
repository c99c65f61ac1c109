/*
 * Presents a trailer unit from the vehicle library: the vehicle constructor copies its id, its
 * name, its maximum steering angle as the articulation angle, and its type as text. Settings are
 * looked up by SettingsId, and removal goes through the library service by Id.
 */
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using VelvoTix;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiTrailer : MiteroUiContextBase, ITrailer
    {
        public MiteroUiTrailer() : base()
        {
            TrailerType = string.Empty;
            Title = string.Empty;
            MaximumArticulationAngle = 0;
        }

        public MiteroUiTrailer(MiteroVehicleMgd miteroVehiclecMgd)
        {
            Id = miteroVehiclecMgd.id();
            Title = miteroVehiclecMgd.name();
            // Copied as returned, without the ToDegrees conversion that the steering data applies.
            MaximumArticulationAngle = miteroVehiclecMgd.maxSteeringAngle();
            TrailerType = MiteroUiUtils.StringFromType(miteroVehiclecMgd.type());
        }

        public ulong CombinationUnitId { get; set; }

        public double MaximumArticulationAngle { get; set; }

        public ulong SettingsId { get; set; }

        public string TrailerType { get; set; }
        public ITrailerSettings GetSettings()
        {
            return LibService.GetTrailerSettings(SettingsId);
        }

        public override void Remove()
        {
            LibService.RemoveTrailer(Id);
        }
    }
}
