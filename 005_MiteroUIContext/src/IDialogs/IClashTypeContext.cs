using Mitero.Shared;
using System.Collections.Generic;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// A basic User Control settings.
    /// </summary>
    public interface IClashTypeContext:
        IModel,
        IModels.IWindowHandler
    {
        /// <summary>
        /// Identifier of the clash group context that owns this type selection.
        /// </summary>
        ulong ClashGroupContextId { get; set; }

        /// <summary>
        /// 控件是否处于开启状态.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// 请求选择拖曳动态.
        /// </summary>
        bool RequestSelectEntities();

        /// <summary>
        /// 获取拖曳动态列表. 先要选择体块层, CAD 场景下获取, 其他场景先不用处理.
        /// </summary>
        List<object> GetSelectedEntities();

        /// <summary>
        /// 去掉选择.
        /// </summary>
        /// <returns>去掉是否成功.</returns>
        bool ClearSelectedEntities();

        /// <summary>
        /// 地址图层集列表.
        /// </summary>
        /// <returns>图层集.</returns>
        List<string> GetSelectedLayers();

        /// <summary>
        /// Asks the user to pick layers; returns whether a selection was made.
        /// </summary>
        bool RequestLayerSelection();

        /// <summary>
        /// Replaces the current layer selection with the given list.
        /// </summary>
        void SetSelectedLayers(List<string> layers);
    }
}
