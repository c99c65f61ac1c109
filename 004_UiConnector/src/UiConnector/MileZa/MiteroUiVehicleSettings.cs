/*
 * Holds a motor vehicle's settings. It works like trailer settings but also has steering and front
 * axles. Each getter asks the library service by stored id or by this Id and falls back to a new
 * default object linked by VehicleSettingsId. Remove calls the base removal, then removes the
 * front axles, the steering and finally this settings entry.
 */
using Mitero.UIContext.IModels;
using System.Collections.Generic;
using System.Linq;

namespace UiConnector.MileZa
{
    internal class MiteroUiVehicleSettings : MiteroUiSettingsData, IVehicleSettings
    {
        /// <summary>
        /// The steering id is kept here, beside the three ids that are handed to the base class.
        /// </summary>
        public MiteroUiVehicleSettings(ulong generalData, ulong vehicleBody, ulong steering, ulong couplings) : base(generalData, vehicleBody, couplings)
        {
            SteeringId = steering;
        }

        public override IEnumerable<IRearAxlesData> GetRearAxles()
        {
            IEnumerable<IRearAxlesData> miteroRearAxleDatas = LibService.GetRearAxleData(Id);
            // With no stored rear axles, one in-memory primary axle is returned, so the sequence
            // is never empty.
            if (!miteroRearAxleDatas.Any())
                miteroRearAxleDatas = [new MiteroUiRearAxleData
                {
                    VehicleSettingsId = Id,
                    IsPrimary = true
                }];
            return miteroRearAxleDatas;
        }
        public override ICouplingsData GetCouplings()
        {
            ICouplingsData coupling = LibService.GetCouplingsData(CouplingsDataId);
            if (coupling == null)
            {
                coupling = new MiteroUiCouplingsData { VehicleSettingsId = Id };
            }
            return coupling;
        }
        public override IGeneralData GetGeneralData()
        {
            IGeneralData generalData = LibService.GetGeneralData(GeneralDataId);
            if (generalData == null)
            {
                generalData = new MiteroUiGeneralData { VehicleSettingsId = Id };
            }
            return generalData;
        }

        public override IVehicleBodyData GetVehicleBody()
        {
            IVehicleBodyData vehicleBodyData = LibService.GetVehicleBodyData(VehicleBodyDataId);
            if (vehicleBodyData == null)
            {
                vehicleBodyData = new MiteroUiVehicleBodyData { VehicleSettingsId = Id };
            }
            return vehicleBodyData;
        }
        public ulong SteeringId { get; set; }
        public IEnumerable<IFrontAxlesData> GetFrontAxles()
        {
            IEnumerable<IFrontAxlesData> miteroFrontAxleDatas = LibService.GetFrontAxlesData(Id);
            // Front axles follow the same rule: a single default primary axle when the service has
            // none.
            if (!miteroFrontAxleDatas.Any())
                miteroFrontAxleDatas = [new MiteroUiFrontAxleData
                {
                    VehicleSettingsId = Id,
                    IsPrimary = true
                }];
            return miteroFrontAxleDatas;
        }

        public ISteeringData GetSteering()
        {
            // A missing steering entry yields a new default linked to this vehicle.
            ISteeringData steering = LibService.GetSteeringData(SteeringId);
            if (steering == null)
            {
                steering = new MiteroUiSteeringData { VehicleSettingsId = Id };
            }
            return steering;
        }
        protected override IEnumerable<IAxleData> axles
        {
            // Rear axles come first, then front axles, in one sequence.
            get { return GetRearAxles().Cast<IAxleData>().Concat(GetFrontAxles()); }
        }

        public override void Remove()
        {
            // The base removal runs before the front axles, the steering and the settings entry
            // are removed.
            base.Remove();
            foreach (IFrontAxlesData axleItem in GetFrontAxles()) axleItem.Remove();
            GetSteering().Remove();
            LibService.RemoveVehicleSettings(Id);
        }
    }
}
