using Mitero.Shared;
using System.Linq;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Axle settings model.
    /// </summary>
    public interface IAxleData:
        ISettingsData,
        IModel,
        IamCloned
    {
        /// <summary>
        /// Axle can be fixed or turning.
        /// </summary>
        string AxleType { get; set; }

        /// <summary>
        /// Is primary axle.
        /// </summary>
        bool IsPrimary { get; set; }

        /// <summary>
        /// Axle offset from previous axele.
        /// </summary>
        double OffsetFromPreviousAxle { get; set; }

        /// <summary>
        /// Diameter of tyer .
        /// </summary>
        double TyerDiameter { get; set; }

        /// <summary>
        /// Width of tyer.
        /// </summary>
        double TyerWidth { get; set; }

        /// <summary>
        /// Number of wheels in this axle.
        /// </summary>
        int Wheels { get; set; }

        /// <summary>
        /// Track of axle wheels.
        /// </summary>
        double WheelTrack { get; set; }
    }
}
