using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// General settings model.
    /// </summary>
    public interface IGeneralData:
        ISettingsData,
        IModel,
        IamCloned
    {
        /// <summary>
        /// Steering type of unit vehicle.
        /// </summary>
        string SteeringType { get; set; }

        /// <summary>
        /// In case of trailer vehicle.
        /// </summary>
        ulong TrailerSettingsId { get; set; }

        /// <summary>
        /// Unit type of vehicle.
        /// </summary>
        string UnitType { get; set; }

        /// <summary>
        /// Block name in CAD drawing.
        /// </summary>
        string VehicleBlock { get; set; }

        /// <summary>
        /// Unit name of vehicle.
        /// </summary>
        string VehicleUnitName { get; set; }
    }
}
