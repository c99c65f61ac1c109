using Mitero.Shared;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// A basic User Control settings.
    /// </summary>
    public interface IClashGroupContext:
        IDialog,
        IModel,
        IModels.IWindowHandler

    {
        /// <summary>
        ///控件是否处于开启状态, 仅在水平计算中使用.
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// 参数限界对象.
        /// </summary>
        IClashEnvelopContext ClashEnvelopContext { get; set; }

        /// <summary>
        /// 参数缓冲限界对象.
        /// </summary>
        IClashEnvelopSafetyContext ClashEnvelopBufferContext { get; set; }

        /// <summary>
        /// Identifier of the clash settings record this group belongs to.
        /// </summary>
        ulong ClashSettingsContextID { get; set; }

        /// <summary>
        /// Persists the current envelope and buffer settings of this group.
        /// </summary>
        void Save();
    }
}
