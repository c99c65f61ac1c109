using Mitero.Shared;
using Mitero.UIContext.IDialogs;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Vehicle unit ( as a trailer and as a locomotive ) model.
    /// </summary>
    public interface IVehicleUnit:
        IModel,
        IDialog,
        IamCloned
    {
        /// <summary>
        /// Id of a combination containing this unit.
        /// </summary>
        ulong CombinationUnitId { get; set; }

        /// <summary>
        /// Id of the unit settings object.
        /// </summary>
        ulong SettingsId { get; set; }
    }
}
