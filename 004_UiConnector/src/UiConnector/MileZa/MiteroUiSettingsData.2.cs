/*
 * Holds the ids of a vehicle's general, body and couplings records and fetches each record from
 * LibService only when its getter is called, so every call returns the service's current state.
 * Subclasses supply their axles by overriding the axles property, and Remove acts on whatever
 * GetRearAxles yields.
 */
using Mitero.UIContext.IModels;
using System.Collections.Generic;
using System.Linq;
using VelvoTix;
using Mitero.UIContext.IDialogs;

namespace UiConnector.MileZa
{
    internal class MiteroUiSettingsData : MiteroUiVehicleSettingsBaseContext, ISettings
    {
        /// <summary>
        /// These `new` properties hide the base context's VehicleSettingsId and TrailerSettingsId,
        /// so code holding this object as the base type reads and writes different values.
        /// </summary>
        protected new ulong VehicleSettingsId { get; set; }
        protected new ulong TrailerSettingsId { get; set; }

        protected ulong GeneralDataId { get; set; }
        protected ulong VehicleBodyDataId { get; set; }
        protected ulong CouplingsDataId { get; set; }

        private bool _isPrimary;
        /// <summary>
        /// The setter only latches on: once true, assigning false leaves it true.
        /// </summary>
        public bool IsPrimary { get { return this._isPrimary; } set { _isPrimary = this._isPrimary || value; } }


        /// <summary>
        /// The base yields nothing, so here GetRearAxles and Remove see no axles.
        /// </summary>
        protected virtual IEnumerable<IAxleData> axles => Enumerable.Empty<IAxleData>();

        public MiteroUiSettingsData(ulong generalDataId, ulong vehicleBodyDataId, ulong couplingsDataId)
        {
            GeneralDataId = generalDataId;
            VehicleBodyDataId = vehicleBodyDataId;
            CouplingsDataId = couplingsDataId;
        }

        public virtual IEnumerable<IRearAxlesData> GetRearAxles()
        {
            // Cast throws at enumeration if any element is not an IRearAxlesData.
            return axles.Cast<IRearAxlesData>();

        }

        public virtual ICouplingsData GetCouplings()
        {
            return LibService.GetCouplingsData(CouplingsDataId);

        }

        public virtual IGeneralData GetGeneralData()
        {
            return LibService.GetGeneralData(GeneralDataId);

        }

        public virtual IVehicleBodyData GetVehicleBody()
        {
            return LibService.GetVehicleBodyData(VehicleBodyDataId);

        }
        public override void Remove()
        {
            // GetRearAxles is virtual, so a subclass override decides which axles are removed
            // here.
            GetRearAxles().ForEach(o => o.Remove());
        }


        internal ESweptPathType SelectedProfile { get; set; }
    }
}
