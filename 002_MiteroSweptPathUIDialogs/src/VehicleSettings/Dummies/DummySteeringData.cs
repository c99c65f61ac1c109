/*
 * Placeholder steering data with random lock times, radii and wheel angle. The maximum steering
 * angle is kept in a private field, and CalculateMaxSteeringAngle decides whether reads return it
 * as stored or replace it.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Utilities;
using System;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal class DummySteeringData : DummyVehicleSettingsBaseContext, ISteeringData
{
    #region C'tor

    public DummySteeringData()
    {
        LockTimeForward = Math.Round(random.NextDouble() * 10, 2);
        LockTimeReverse = Math.Round(random.NextDouble() * 10, 2);
        LockTimeForward = Math.Round(random.NextDouble() * 10, 2);
        LockTimeForward = Math.Round(random.NextDouble() * 10, 2);
        CalculateMaxSteeringAngle = true;
        AngleFrom = EnumEx.GetRandomValue(typeof(AngleFrom));
        // This seeds the stored maximum steering angle that ReadMaxSteeringAngle returns while
        // CalculateMaxSteeringAngle is true.
        SetMaxSteeringAngle(Math.Round(random.NextDouble() * 10, 2));
        CurbToCurbRadius = Math.Round(random.NextDouble() * 10, 2);
        WallToWallRadius = Math.Round(random.NextDouble() * 10, 2);
        MaxWheelAngle = Math.Round(random.NextDouble() * 10, 2);
    }

    #endregion

    #region Properties

    public string AngleFrom { get; set; }
    public bool CalculateMaxSteeringAngle { get; set; }
    public double CurbToCurbRadius { get; set; }
    public double LockTimeForward { get; set; }

    public double LockTimeReverse { get; set; }

    public double MaxWheelAngle { get; set; }
    public double WallToWallRadius { get; set; }
    private double _MaximumSteeringAngle { get; set; }

    #endregion

    #region Methods

    /// <summary>
    /// With CalculateMaxSteeringAngle true, the stored value comes back unchanged. Otherwise a
    /// fresh value in [0, 1) is drawn, stored and returned, so successive calls can give different
    /// angles, such as 0.42 and then 0.87.
    /// </summary>
    public double ReadMaxSteeringAngle()
    {
        if (CalculateMaxSteeringAngle)
        {
            return _MaximumSteeringAngle;
        }

        return _MaximumSteeringAngle = random.NextDouble();
    }

    public override void Remove()
    {
        SweptPathUIGlobals.LibService.RemoveSteering(Id);
    }

    public void SetMaxSteeringAngle(double maximumSteeringAngle)
    {
        _MaximumSteeringAngle = maximumSteeringAngle;
    }

    #endregion
}
