using Mitero.Shared;
using System.Linq;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Axle settings model.
    /// </summary>
    public interface IRearAxlesData:
        IAxleData ,
        ISettingsData,
        IModel,
        IamCloned
    {
        /// <summary>
        /// Effective wheel base of trailer axles from kingpin to rear axel.
        /// </summary>
        double EffectiveWheelBase { get; set; }

        /// <summary>
        /// Trailer identifier.
        /// </summary>
        ulong TrailerSettingsId { get; set; }
    }
}
