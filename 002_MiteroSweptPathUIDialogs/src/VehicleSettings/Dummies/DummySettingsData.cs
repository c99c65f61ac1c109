/*
 * DummySettingsData adds sample behaviour on top of DummySettingsBase. A recalculation logs a
 * message and then writes a random effective wheelbase into the first rear axle of the first
 * context. Removal removes each rear axle, then the general data, the vehicle body and the
 * couplings, with each section removing itself.
 */
using Mitero.Shared;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers.DebuggingMethods;
using Mitero.WPF.Utilities;
using Mitero.SweptPathUI.Abstracts;
using System.Collections.Generic;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies
{
    internal abstract class DummySettingsData : DummySettingsBase
    {
        protected DummySettingsData(ulong generalData, ulong vehicleBody, ulong couplings) :
            base(generalData, vehicleBody, couplings)
        {
        }

        /// <summary>
        /// Precondition: contexts must hold at least one element, and the first one must have at
        /// least one rear axle, or the indexer or First() throws. The other contexts are not used.
        /// </summary>
        public void ReCalculateSettings(ISettingsContextModel[] contexts)
        {
            QC.Log(ServiceReport.SuccessPrefix + " Updating Settings", "Info");
            contexts[0].RearAxleData.First().EffectiveWheelBase = (double)Randoms.RND.Next(1, 100);
        }

        public override void Remove()
        {
            // Rear axles are removed one by one before the single sections, and each axle removes
            // its own record.
            foreach (var item in GetRearAxles())
            {
                item.Remove();
            }

            GetGeneralData().Remove();
            GetVehicleBody().Remove();
            GetCouplings().Remove();
        }
    }
}
