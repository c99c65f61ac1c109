/*
 * Specializes the settings data for a motor vehicle by adding steering and front axles. When
 * LibService has no record, each getter returns a new object linked to this settings Id (primary
 * for axles) instead of null or an empty list, so the UI always has something to edit. Remove
 * deletes the dependent records, then the settings record itself.
 */
using Mitero.UIContext.IModels;
using VelvoTix;
using System.Collections.Generic;
using System.Linq;
using Mitero.UIContext.Controllers;
using Mitero.UIContext.IDialogs;

namespace UiConnector.MileZa
{

    internal class MiteroUiVehicleSettings : MiteroUiSettingsData, IVehicleSettings
    {

        /// <summary>
        /// General, body and couplings ids go to the base; the steering id is kept here.
        /// </summary>
        public MiteroUiVehicleSettings(ulong generalData, ulong vehicleBody, ulong steering, ulong couplings) : base(generalData, vehicleBody, couplings)
        {
            SteeringId = steering;
        }
        public override IEnumerable<IRearAxlesData> GetRearAxles()
        {
            // Axles are looked up by this settings record's Id, not by an axle id.
            var rearAxles = LibService.GetRearAxleData(Id);
            if (!rearAxles.Any())
                rearAxles = new[] { new MiteroUiRearAxleData() { VehicleSettingsId = Id, IsPrimary = true } };

            return rearAxles;
        }

        public override ICouplingsData GetCouplings()
        {
            var couplings = LibService.GetCouplingsData(CouplingsDataId);
            // A missing couplings record is replaced with a new one linked to this settings Id.
            if (couplings is null)
            {
                couplings = new MiteroUiCouplingsData();
                ((MiteroUiVehicleSettingsBaseContext)couplings).VehicleSettingsId = this.Id;
            }

            return couplings;
        }

        public override IGeneralData GetGeneralData()
        {
            var gData = LibService.GetGeneralData(GeneralDataId);

            if (gData == null)
            {
                gData = new MiteroUiGeneralData();
                ((MiteroUiVehicleSettingsBaseContext)gData).VehicleSettingsId = Id;
            }

            return gData;
        }

        public override IVehicleBodyData GetVehicleBody()
        {
            var bodyData = LibService.GetVehicleBodyData(VehicleBodyDataId);

            if (bodyData is null)
            {
                bodyData = new MiteroUiVehicleBodyData();
                ((MiteroUiVehicleSettingsBaseContext)bodyData).VehicleSettingsId = Id;
            }

            return bodyData;
        }

        public ulong SteeringId { get; set; }

        public IEnumerable<IFrontAxlesData> GetFrontAxles()
        {
            var frontAxles = LibService.GetFrontAxlesData(Id);
            if (!frontAxles.Any())
                frontAxles = new[] { new MiteroUiFrontAxleData() { VehicleSettingsId = Id, IsPrimary = true } };

            return frontAxles;
        }


        public ISteeringData GetSteering()
        {
            var steering = LibService.GetSteeringData(SteeringId);
            if (steering is null)
            {
                steering = new MiteroUiSteeringData();
                ((MiteroUiVehicleSettingsBaseContext)steering).VehicleSettingsId = this.Id;
            }
            return steering;
        }

        /// <summary>
        /// Rear axles come first, then front axles.
        /// </summary>
        protected override IEnumerable<IAxleData> axles => GetRearAxles().Cast<IAxleData>().Concat(GetFrontAxles().Cast<IAxleData>());


        /// <summary>
        /// Order: the base removes the rear axles, then front axles and steering are removed, and
        /// the settings record is removed last.
        /// </summary>
        public override void Remove()
        {
            base.Remove();
            foreach (var frontAxles in GetFrontAxles())
            {
                frontAxles.Remove();
            }

            GetSteering().Remove();

            LibService.RemoveVehicleSettings(Id);
        }
    }
}
