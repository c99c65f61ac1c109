/*
 * Adds the removal cascade for vehicle settings: Remove deletes every rear axle record first, then
 * the general, body and coupling records, each through its own Remove.
 */
using Mitero.UIContext.IModels;
using System.Collections.Generic;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal abstract class MiteroUiSettingsData : MiteroUiSettingsBase
    {
        protected abstract IEnumerable<IAxleData> axles { get; }

        protected MiteroUiSettingsData(ulong generalData, ulong vehicleBody, ulong couplings) : base(generalData, vehicleBody, couplings)
        {
        }

        public List<IRearAxlesData> RearAxles { get; set; }

        public override void Remove()
        {
            foreach (var rear in GetRearAxles())
            {
                rear.Remove();
            }
            GetGeneralData().Remove();
            GetVehicleBody().Remove();
            GetCouplings().Remove();
        }
    }
}
