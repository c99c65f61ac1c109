/*
 * Placeholder axle data with random dimensions, shared by the front and rear dummy axles; each
 * subclass adds its own removal call and, for rear axles, an extra field.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Utilities;
using System;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies.Axles;

internal abstract class DummyAxleData : DummyVehicleSettingsBaseContext
{
    #region C'tor

    protected DummyAxleData()
    {
        AxleType = AxleType = EnumEx.GetRandomValue(typeof(AxleKind));
        // Next's upper bound is exclusive, so Wheels is 1 or 2; the doubles are scaled to 0–10 and
        // rounded to two places, so 0.73458 becomes 7.35.
        Wheels = random.Next(1, 3);
        WheelTrack = Math.Round(random.NextDouble() * 10, 2);
        TyerDiameter = Math.Round(random.NextDouble() * 10, 2);
        TyerWidth = Math.Round(random.NextDouble() * 10, 2);
        OffsetFromPreviousAxle = Math.Round(random.NextDouble() * 10, 2);
    }

    #endregion

    #region Propeties

    public string AxleType { get; set; }
    public bool IsPrimary { get; set; }
    public double OffsetFromPreviousAxle { get; set; }
    public double TyerDiameter { get; set; }
    public double TyerWidth { get; set; }
    public int Wheels { get; set; }
    public double WheelTrack { get; set; }

    #endregion
}
