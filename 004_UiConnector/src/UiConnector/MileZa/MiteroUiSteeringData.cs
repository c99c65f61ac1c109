/*
 * Holds a vehicle's steering settings for the UI: which limit the user drives (AngleFrom), the
 * derived maximum wheel angle, the curb-to-curb and wall-to-wall radii, and the lock-to-lock
 * times. The vehicle constructor reads the library steering limit to choose the source.
 * UpdateAllSteeringValues then recomputes every derived value from a dynamic model at full lock.
 * ReCalculateSettings in the settings base writes the same fields and sets the maximum angle
 * through SetMaxSteeringAngle.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using VelvoTix;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiSteeringData : MiteroUiVehicleSettingsBaseContext, ISteeringData
    {
        public MiteroUiSteeringData()
        {
            LockTimeForward = 0;
            LockTimeReverse = 0;
            CalculateMaxSteeringAngle = false;
            AngleFrom = string.Empty;
            MaximumSteeringAngle = 0;
            CurbToCurbRadius = 0;
            WallToWallRadius = 0;
            MaxWheelAngle = 0;
        }
        public MiteroUiSteeringData(MiteroVehicleMgd miteroVehicleMgd)
        {
            AngleFrom = string.Empty;
            CalculateMaxSteeringAngle = false;
            CurbToCurbRadius = 0;
            // Only the forward lock time comes from the vehicle; the reverse time starts at zero.
            LockTimeForward = miteroVehicleMgd.lockToLockTime();
            LockTimeReverse = 0;
            MaximumSteeringAngle = 0;
            MaxWheelAngle = 0;
            WallToWallRadius = 0;
            // The limit type picks which field is the user's source, and any other type marks the
            // maximum steering angle as calculated. Angles are stored in degrees through
            // ToDegrees, while radii keep the library's units.
            if (miteroVehicleMgd.steeringLimit().Type == ESteeringLimit.eMaximumWheelAngle)
            {
                AngleFrom = Mitero.UIContext.Enums.AngleFrom.MAXIMUMWHEELANGLE;
                MaxWheelAngle = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value);
            }
            else if (miteroVehicleMgd.steeringLimit().Type == ESteeringLimit.eCurbToCurbRadius)
            {
                AngleFrom = Mitero.UIContext.Enums.AngleFrom.CURBTOCURBRADIUS;
                CurbToCurbRadius = miteroVehicleMgd.steeringLimit().Value;
            }
            else if (miteroVehicleMgd.steeringLimit().Type == ESteeringLimit.eWallToWallRadius)
            {
                AngleFrom = Mitero.UIContext.Enums.AngleFrom.WALLTOWALLRADIUS;
                WallToWallRadius = miteroVehicleMgd.steeringLimit().Value;
            }
            else
            {
                CalculateMaxSteeringAngle = true;
                MaximumSteeringAngle = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value);
            }
            // This overwrites all four derived fields, so of the branch results only AngleFrom and
            // CalculateMaxSteeringAngle carry through.
            UpdateAllSteeringValues(miteroVehicleMgd);
        }

        public string AngleFrom { get; set; }

        public bool CalculateMaxSteeringAngle { get; set; }

        public double CurbToCurbRadius { get; set; }

        public double LockTimeForward { get; set; }

        public double LockTimeReverse { get; set; }

        public double MaximumSteeringAngle { get; set; }
        public double MaxWheelAngle { get; set; }

        public double WallToWallRadius { get; set; }

        public double ReadMaxSteeringAngle()
        {
            return MaximumSteeringAngle;
        }

        public void SetMaxSteeringAngle(double maximumSteeringAngle)
        {
            MaximumSteeringAngle = maximumSteeringAngle;
        }

        public override void Remove()
        {
            LibService.RemoveSteering(Id);
        }

        /// <summary>
        /// The dynamic model's wheel angle is set to the vehicle's maximum steering angle before
        /// the wheel angle and both radii are read. The using block disposes the model afterwards.
        /// </summary>
        public void UpdateAllSteeringValues(MiteroVehicleMgd miteroVehicleMgd)
        {
            MaximumSteeringAngle = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.maxSteeringAngle());
            using (MiteroDynamicVehicleMgd miteroDynamicVehicleMgd = new MiteroDynamicVehicleMgd(miteroVehicleMgd))
            {
                miteroDynamicVehicleMgd.setBicycleWheelAngle(miteroVehicleMgd.maxSteeringAngle());
                MaxWheelAngle = VelvoTix.MiteroUtils.ToDegrees(miteroDynamicVehicleMgd.radiusOrAngle(ECalculatedRadiusOrAngle.eMinimum, false));
                CurbToCurbRadius = miteroDynamicVehicleMgd.radiusOrAngle(ECalculatedRadiusOrAngle.eCurbToCurb, true);
                WallToWallRadius = miteroDynamicVehicleMgd.radiusOrAngle(ECalculatedRadiusOrAngle.eWallToWall, true);
            }
        }
    }
}
