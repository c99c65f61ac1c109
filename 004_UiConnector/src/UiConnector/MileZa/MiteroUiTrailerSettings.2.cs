/*
 * Trailer settings that read their rear axles, couplings, general data and body data from the
 * library service by the stored ids. When a lookup finds nothing, a new object tied to this
 * settings Id is returned instead. Remove deletes every part, then the settings record itself.
 */
using Mitero.UIContext.IModels;

using VelvoTix;

using System.Collections.Generic;
using System.Linq;

namespace UiConnector.MileZa
{
    internal class MiteroUiTrailerSettings : MiteroUiSettingsData, ITrailerSettings
    {
        public MiteroUiTrailerSettings(ulong generalData, ulong vehicleBody, ulong couplings) : base(generalData, vehicleBody, couplings)
        {
        }

        protected override IEnumerable<IAxleData> axles => GetRearAxles();



        public override IEnumerable<IRearAxlesData> GetRearAxles()
        {
            IEnumerable<IRearAxlesData> axles = LibService.GetRearAxleData(Id) as IEnumerable<IRearAxlesData>;

            // When the library has no axles for these settings, a single primary rear axle is
            // supplied so callers always get at least one.
            if (!axles.Any())
                axles = new[] { new MiteroUiRearAxleData{TrailerSettingsId = Id, IsPrimary = true } };

            return axles;
        }
        public override ICouplingsData GetCouplings()
        {
            var couplings = LibService.GetCouplingsData(CouplingsDataId);
            // A null lookup yields a new couplings object linked through TrailerSettingsId rather
            // than null; the general and body getters below do the same.
            if (couplings == null)
            {
                couplings = new MiteroUiCouplingsData()
                {
                    TrailerSettingsId = Id
                };
            }
            return couplings;
        }
        public override IGeneralData GetGeneralData()
        {
            var generalData = LibService.GetGeneralData(GeneralDataId);
            if (generalData == null)
            {
                generalData = new MiteroUiGeneralData()
                {
                    TrailerSettingsId = Id
                };
            }
            return generalData;
        }
        public override IVehicleBodyData GetVehicleBody()
        {
            var vehicleBody = LibService.GetVehicleBodyData(VehicleBodyDataId);
            if (vehicleBody == null)
            {
                vehicleBody = new MiteroUiVehicleBodyData()
                {
                    TrailerSettingsId = Id
                };
            }
            return vehicleBody;
        }

        /// <summary>
        /// Repeats the base removal order, then deletes this settings record last, after its parts
        /// are gone.
        /// </summary>
        public override void Remove()
        {
            foreach (var axl in GetRearAxles())
            {
                axl.Remove();
            }
            GetGeneralData().Remove();
            GetVehicleBody().Remove();
            GetCouplings().Remove();
            LibService.RemoveTrailerSettings(this.Id);
        }
    }

}
