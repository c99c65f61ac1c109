/*
 * Base class for settings parts that belong to either a vehicle or a trailer settings entry. By
 * default, Save and Validate accept everything.
 */
using Mitero.UIContext.IModels;
using System.Collections.Generic;

namespace UiConnector.MileZa
{
    internal abstract class MiteroUiVehicleSettingsBaseContext : MiteroUiContextBase, ISettingsData
    {
        public virtual bool Save()
        {
            return true;
        }
        public ulong VehicleSettingsId { get; set; }

        public ulong TrailerSettingsId { get; set; }

        public ISettings GetSettings()
        {
            // A nonzero VehicleSettingsId wins; otherwise the trailer settings are looked up by
            // TrailerSettingsId.
            return VehicleSettingsId > 0 ? LibService.GetVehicleSettings(VehicleSettingsId) : LibService.GetTrailerSettings(TrailerSettingsId);
        }
        public virtual IEnumerable<IValidationReport> Validate()
        {
            return new List<IValidationReport>().ToArray();
        }
        protected MiteroUiVehicleSettingsBaseContext()
        { }
    }
}
