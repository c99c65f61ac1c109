using Mitero.Shared;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// 主页面牵引库进入条目的对话框对象.
    /// </summary>
    public interface IVehicleLibraryContext :
        IModel,
        IDialog
    {
        /// <summary>
        /// 是否可以复制.
        /// </summary>
        bool CanDuplicate { get; set; }

        /// <summary>
        /// 是否为只读项 ( 不可修改 ).
        /// </summary>
        bool IsViewOnly { get; set; }

        /// <summary>
        /// 当前选择的组合牵引信息对象.
        /// </summary>
        ICombinationUnit SelectedCombinationUnit { get; set; }

        /// <summary>
        /// 驾驶检查命令.
        /// </summary>
        void Drive(ICombinationUnit vehicle);

        /// <summary>
        /// 引导式驾驶检查命令.
        /// </summary>
        void GuidedDrive(ICombinationUnit vehicle);

        /// <summary>
        /// 垂直间隙检查命令.
        /// </summary>
        void VerticalClearance(ICombinationUnit vehicle);
    }
}
