/*
 * DummySettingsBase holds the ids of the general data, vehicle body and couplings records that
 * belong to one settings set. Subclasses provide the section objects through the four abstract
 * getters, and DummySettingsData uses those getters to remove every section.
 */
using Mitero.UIContext.IModels;
using Mitero.WPF.Utilities;
using Mitero.SweptPathUI.Abstracts;
using System.Collections.Generic;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies
{
    internal abstract class DummySettingsBase : DummyVehicleSettingsBaseContext
    {
        /// <summary>
        /// The ids are stored exactly as passed in, with no check, so zero or duplicate ids are
        /// kept as they are.
        /// </summary>
        public DummySettingsBase(ulong generalData, ulong vehicleBody, ulong couplings)
        {
            GeneralDataId = generalData;
            VehicleBodyDataId = vehicleBody;
            CouplingsDataId = couplings;
        }

        public ulong CouplingsDataId { get; set; }

        public ulong GeneralDataId { get; set; }

        public ulong VehicleBodyDataId { get; set; }

        public abstract IEnumerable<IRearAxlesData> GetRearAxles();

        public abstract ICouplingsData GetCouplings();

        public abstract IGeneralData GetGeneralData();

        public abstract IVehicleBodyData GetVehicleBody();
    }
}
