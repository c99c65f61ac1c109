using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// 定义组合接口.
    /// </summary>
    public interface ICombinationUnit :
        IDialog,
        IamCloned,
        IModel
    {
        /// <summary>
        /// Identifier of the library that holds this combination.
        /// </summary>
        ulong LibraryId { get; set; }

        /// <summary>
        /// 获取或设置牵引车 ID.
        /// </summary>
        ulong LocoMotiveId { get; set; }

        /// <summary>
        /// 从轴中心点到车体长度.
        /// </summary>
        double GetTotalLength();
    }
}
