using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Vehicle model base.
    /// </summary>
    public interface IVehicle:
        IVehicleUnit,
        IModel,
        IDialog,
        IamCloned
    {
        /// <summary>
        /// Get setting container model.
        /// </summary>
        IVehicleSettings GetSettings();
    }
}
