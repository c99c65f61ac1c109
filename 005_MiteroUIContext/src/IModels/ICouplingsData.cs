using Mitero.Shared;
using System.Linq;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Vehicle Couplings model.
    /// </summary>
    public interface ICouplingsData:
        ISettingsData,
        IModel,
        IamCloned
    {
        /// <summary>
        /// Offset of the front coupling, used when IsFrontCoupling is set.
        /// </summary>
        double FrontCouplingOffset { get; set; }

        /// <summary>
        /// Height of couplings from ground level.
        /// Needed for clash detection between vehicle and trailor.
        /// </summary>
        double Height { get; set; }

        /// <summary>
        /// Front coupling mode.
        /// This type of vehicle needs front coupling.
        /// </summary>
        bool IsFrontCoupling { get; set; }

        /// <summary>
        /// Rear coupling.
        /// This type of vehicle needs rear coupling.
        /// </summary>
        bool IsRearCoupling { get; set; }

        /// <summary>
        /// Horizontal articulation angle between two axele's centers of (front and rear ) coupling.
        /// </summary>
        double MaximumHorizontalArticulationAngle { get; set; }

        /// <summary>
        /// Vertical articulation angle between two axele's centers of (front and rear ) coupling.
        /// </summary>
        double MaximumVerticalArticulationAngle { get; set; }

        /// <summary>
        /// Rear coupling offset from rear axels.
        /// </summary>
        double RearCouplingOffset { get; set; }

        /// <summary>
        /// Identifier of the trailer.
        /// </summary>
        ulong TrailerSettingsId { get; set; }
    }
}
