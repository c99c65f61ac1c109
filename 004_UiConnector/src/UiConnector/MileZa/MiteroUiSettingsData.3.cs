/*
 * Settings base that adds a rear-axle list and a Remove that deletes every rear axle from
 * GetRearAxles, then the general data, vehicle body and couplings records, in that order.
 */
using Mitero.UIContext.IModels;

using System.Collections.Generic;

namespace UiConnector.MileZa
{
    internal abstract class MiteroUiSettingsData : MiteroUiSettingsBase
    {
        protected MiteroUiSettingsData(ulong generalData, ulong vehicleBody, ulong couplings) : base(generalData, vehicleBody, couplings)
        {
        }

        protected abstract IEnumerable<IAxleData> axles { get; }

        public List<IRearAxlesData> RearAxles { get; set; }


        public override void Remove()
        {
            foreach (var axl in GetRearAxles())
            {
                axl.Remove();
            }

            GetGeneralData().Remove();
            GetVehicleBody().Remove();
            GetCouplings().Remove();
        }

    }
}
