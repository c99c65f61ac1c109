using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using System.Collections.Generic;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Settings model subobject.
    /// </summary>
    public interface ISettingsData:
        IModel,
        IamCloned
    {
        /// <summary>
        /// Id of settings object.
        /// </summary>
        ulong VehicleSettingsId { get; set; }

        /// <summary>
        /// Returns the settings container this sub-object belongs to.
        /// </summary>
        ISettings GetSettings();

        /// <summary>
        /// Save settings object to database.
        /// </summary>
        bool Save();

        /// <summary>
        /// Yields one report per invalid property; an empty sequence means the data passed.
        /// </summary>
        IEnumerable<IValidationReport> Validate();
    }
}
