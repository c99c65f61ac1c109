/*
 * Base for settings sections that belong to either vehicle or trailer settings and can find their
 * owner through LibService.
 */
using System.Collections.Generic;
using System.Linq;

using Mitero.UIContext.IModels;
using Mitero.UIContext.Enums;
using Mitero.Translations;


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
            // A non-zero VehicleSettingsId wins; otherwise trailer settings are fetched, even when
            // TrailerSettingsId is 0.
            return VehicleSettingsId != 0 ? LibService.GetVehicleSettings(VehicleSettingsId) : LibService.GetTrailerSettings(TrailerSettingsId);
        }

        
        /// <summary>
        /// By default a section reports no validation problems.
        /// </summary>
        public virtual IEnumerable<IValidationReport> Validate() { return new List<IValidationReport>().ToArray(); }

    }
}
