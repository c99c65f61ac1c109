/*
 * Holds a trailer's settings and resolves its rear axles, couplings, general data and body through
 * the library service, using the ids it stores. Whenever the service returns nothing, the getter
 * builds a new default object linked to this trailer by TrailerSettingsId. Remove deletes every
 * child part first and then the trailer settings entry.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using System.Collections.Generic;
using System.Linq;

namespace UiConnector.MileZa
{
    internal class MiteroUiTrailerSettings : MiteroUiSettingsData, ITrailerSettings
    {
        public MiteroUiTrailerSettings(ulong generalData, ulong vehicleBody, ulong couplings) : base(generalData, vehicleBody, couplings)
        {
        }
        /// <summary>
        /// For a trailer, the axles passed to the base class are the rear axles only.
        /// </summary>
        protected override IEnumerable<IAxleData> axles
        {
            get { return GetRearAxles(); }
        }

        public override IEnumerable<IRearAxlesData> GetRearAxles()
        {
            IEnumerable<IRearAxlesData> miteroRearAxleDatas = LibService.GetRearAxleData(Id);
            // With no stored rear axles for this Id, the method returns one in-memory primary axle
            // tied to this trailer, so callers never get an empty sequence.
            if (!miteroRearAxleDatas.Any())
                miteroRearAxleDatas = [new MiteroUiRearAxleData
                {
                    TrailerSettingsId = Id,
                    IsPrimary = true
                }];
            return miteroRearAxleDatas;
        }
        public override ICouplingsData GetCouplings()
        {
            ICouplingsData coupling = LibService.GetCouplingsData(CouplingsDataId);
            if (coupling == null)
            {
                coupling = new MiteroUiCouplingsData { TrailerSettingsId = Id };
            }
            return coupling;
        }
        public override IGeneralData GetGeneralData()
        {
            IGeneralData generalData = LibService.GetGeneralData(GeneralDataId);
            if (generalData == null)
            {
                generalData = new MiteroUiGeneralData { TrailerSettingsId = Id };
            }
            return generalData;
        }

        public override IVehicleBodyData GetVehicleBody()
        {
            IVehicleBodyData vehicleBodyData = LibService.GetVehicleBodyData(VehicleBodyDataId);
            if (vehicleBodyData == null)
            {
                vehicleBodyData = new MiteroUiVehicleBodyData { TrailerSettingsId = Id };
            }
            return vehicleBodyData;
        }

        /// <summary>
        /// Each getter may return a new fallback object, so Remove can also be called on parts that
        /// the service never held.
        /// </summary>
        public override void Remove()
        {
            foreach (IRearAxlesData axleItem in GetRearAxles())
                axleItem.Remove();
            GetGeneralData().Remove();
            GetVehicleBody().Remove();
            GetCouplings().Remove();
            LibService.RemoveTrailerSettings(Id);
        }
    }
}
