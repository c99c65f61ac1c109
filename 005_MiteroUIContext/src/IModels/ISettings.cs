using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using System.Collections.Generic;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Settings model, container object for all distinct subsett objects like General, Steering and so on.
    /// </summary>
    public interface ISettings:
        IDialog,
        IModel,
        IamCloned
    {
        /// <summary>
        /// Identifier of Cooplings subobject.
        /// </summary>
        ulong CouplingsDataId { get; set; }

        /// <summary>
        /// Identifier of General settings subobject.
        /// </summary>
        ulong GeneralDataId { get; set; }

        /// <summary>
        /// Identifier of vehicle body subobject.
        /// </summary>
        ulong VehicleBodyDataId { get; set; }

        /// <summary>
        /// Identifier of vehicle subobject.
        /// </summary>
        ulong VehicleSettingsId { get; set; }

        /// <summary>
        /// Get coupling subobject.
        /// </summary>
        /// <returns></returns>
        ICouplingsData GetCouplings();

        /// <summary>
        /// Get general  subobject.
        /// </summary>
        /// <returns></returns>
        IGeneralData GetGeneralData();

        /// <summary>
        /// Get rear axles  subobject.
        /// </summary>
        IEnumerable<IRearAxlesData> GetRearAxles();

        /// <summary>
        /// Get vehicle body  subobject.
        /// </summary>
        /// <returns></returns>
        IVehicleBodyData GetVehicleBody();

        /// <summary>
        /// Calculate all subobjects on VehiclUnit update.
        /// </summary>
        void ReCalculateSettings(ISettingsContextModel[] contexts);

        /// <summary>
        /// Save settings subobject .
        /// </summary>
        bool Save();
    }
}
