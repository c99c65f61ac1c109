using Mitero.Shared;
using System.Linq;
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Steering settings model.
    /// </summary>
    public interface ISteeringData:
        ISettingsData,
        IModel,
        IamCloned
    {
        /// <summary>
        /// Steering angle from mid axles (CURBTOCURB) or maximum wheel angle.
        /// </summary>
        string AngleFrom { get; set; }

        /// <summary>
        /// In case of steering from fixed axles. Calculate optimal angle of turning wheels.
        /// </summary>
        bool CalculateMaxSteeringAngle { get; set; }

        /// <summary>
        /// Wheel maximum rotation angle from Curb to curb.
        /// </summary>
        double CurbToCurbRadius { get; set; }

        /// <summary>
        /// Lock time forward is the time required to rotate the steer wheels from pointing fully left to fully right or the time for them to turn as they travel that arc.
        /// </summary>
        double LockTimeForward { get; set; }

        /// <summary>
        /// Lock time reverse is the time required to rotate the steer wheels from pointing fully left to fully right or the time for them to turn as they travel that arc.
        /// </summary>
        double LockTimeReverse { get; set; }

        /// <summary>
        /// Wheel maximum rotation angle.
        /// </summary>
        double MaxWheelAngle { get; set; }

        /// <summary>
        /// Wheel maximum rotation angle from Wall to wall.
        /// </summary>
        double WallToWallRadius { get; set; }

        /// <summary>
        /// Returns the maximum steering angle, read back after SetMaxSteeringAngle or the
        /// calculation.
        /// </summary>
        double ReadMaxSteeringAngle();

        /// <summary>
        /// Calculate maximum steering angle.
        /// </summary>
        void SetMaxSteeringAngle(double maximumSteeringAngle);
    }
}
