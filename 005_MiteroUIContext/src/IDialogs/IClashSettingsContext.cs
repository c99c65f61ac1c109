using Mitero.Shared;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Interface for Analysis information Selection Control.
    /// </summary>
    public interface IClashSettingsContext :
        IModel
    {
        /// <summary>
        /// 动态库Id号.
        /// </summary>
        ulong CombinationId { get; set; }

        /// <summary>
        /// 参数水平数据类.
        /// </summary>
        IClashHorizontalSettingsContext ClashHorizontalSettingsContext { get; set; }

        /// <summary>
        /// 参数垂直数据类.
        /// </summary>
        IClashVerticalSettingsContext ClashVerticalSettingsContext { get; set; }
    }
}
