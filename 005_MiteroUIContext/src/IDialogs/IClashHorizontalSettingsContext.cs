using Mitero.Shared;
using Mitero.UIContext.IModels;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Interface for Analysis information Selection Control.
    /// </summary>
    public interface IClashHorizontalSettingsContext :
        IClashGroupContext,
        IDialog,
        IModel,
        IModels.IWindowHandler
    {
        /// <summary>
        /// 参数牵引上下文.
        /// </summary>
        IClashAxlesTracesContext ClashVehicleAxleContext { get; set; }
    }
}
