/*
 * Holds the steering values of one vehicle for the UI. The parameterless constructor zeroes every
 * value and leaves AngleFrom empty. The vehicle constructor reads the vehicle's steering limit to
 * decide which quantity defines the limit, recorded in AngleFrom, or sets
 * CalculateMaxSteeringAngle when the limit type matches none of the three. It then calls
 * UpdateAllSteeringValues. That call rebuilds the maximum steering angle, wheel angle and both
 * radii from the vehicle's maximum steering angle through a dynamic vehicle.
 */
using Mitero.SweptPath.Services;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;

using VelvoTix;


namespace UiConnector.MileZa
{
    internal class MiteroUiSteeringData : MiteroUiVehicleSettingsBaseContext, ISteeringData
    {
        public MiteroUiSteeringData()
        {
            LockTimeForward = 0;
            LockTimeReverse = 0;
            CalculateMaxSteeringAngle = false; // true - if manualy changed (maximum point was selected on the table).
            AngleFrom = string.Empty; // MANUALY SELECTED;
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
            // Only the forward lock time is read from the vehicle; LockTimeReverse stays 0.
            LockTimeForward = miteroVehicleMgd.lockToLockTime();
            LockTimeReverse = 0;
            MaximumSteeringAngle = 0;
            MaxWheelAngle = 0;
            WallToWallRadius = 0;

            // Angle limits are passed through ToDegrees, while radius limits are stored as given.
            if (miteroVehicleMgd.steeringLimit().Type == ESteeringLimit.eMaxSteeringAngle)
            {
                AngleFrom = Mitero.UIContext.Enums.AngleFrom.MAXIMUMWHEELANGLE;
                MaxWheelAngle = MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value);
            }
            else if (miteroVehicleMgd.steeringLimit().Type == ESteeringLimit.eMaxCurbRadius)
            {
                AngleFrom = Mitero.UIContext.Enums.AngleFrom.CURBTOCURBRADIUS;
                CurbToCurbRadius = miteroVehicleMgd.steeringLimit().Value;
            }
            else if (miteroVehicleMgd.steeringLimit().Type == ESteeringLimit.eMinTurnRadius)
            {
                AngleFrom = Mitero.UIContext.Enums.AngleFrom.WALLTOWALLRADIUS;
                WallToWallRadius = miteroVehicleMgd.steeringLimit().Value;
            }
            else
            {
                // Any other limit type leaves AngleFrom empty and marks the maximum steering angle
                // as the value to calculate.
                CalculateMaxSteeringAngle = true;
                MaximumSteeringAngle = MiteroUtils.ToDegrees(miteroVehicleMgd.steeringLimit().Value);
            }

            // Overwrites all four numeric values set by the branches above, so after construction
            // those branches only decide AngleFrom and CalculateMaxSteeringAngle.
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
        /// <summary>
        /// Deletes the steering record stored under this object's Id in the library service.
        /// </summary>
        public override void Remove()
        {
            LibService.RemoveSteering(this.Id);
        }

        /// <summary>
        /// Recomputes every derived steering value from miteroVehicleMgd.maxSteeringAngle(),
        /// replacing whatever the properties held.
        /// </summary>
        public void UpdateAllSteeringValues(MiteroVehicleMgd miteroVehicleMgd)
        {
            MaximumSteeringAngle = MiteroUtils.ToDegrees(miteroVehicleMgd.maxSteeringAngle());
            using (var dynamicVehicle = new MiteroDynamicVehicleMgd(miteroVehicleMgd))
            {
                // Sets the bicycle wheel angle to the vehicle's maximum before any radius or angle
                // is read, because the readings depend on it.
                dynamicVehicle.setBicycleWheelAngle(miteroVehicleMgd.maxSteeringAngle());

                
                // The angle is fetched with calculateToDegrees false and converted here with
                // ToDegrees, as ReCalculateSettings also does.
                MaxWheelAngle = MiteroUtils.ToDegrees(dynamicVehicle.radiusOrAngle(ECalculatedRadiusOrAngle.eMaxCurvatureTheta, calculateToDegrees: false));
                CurbToCurbRadius = dynamicVehicle.radiusOrAngle(ECalculatedRadiusOrAngle.eMaxCurbRadius, calculateToDegrees: true); // inner curb radius
                WallToWallRadius = dynamicVehicle.radiusOrAngle(ECalculatedRadiusOrAngle.eMinTurnRadius, calculateToDegrees: true); // inner wallradius

            }

        }
    }
}
