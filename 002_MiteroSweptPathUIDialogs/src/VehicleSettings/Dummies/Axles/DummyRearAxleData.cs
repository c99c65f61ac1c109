/*
 * Rear axle placeholder that adds an effective wheelbase and is removed by its Id through the
 * rear-axle call.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IModels;
using System;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies.Axles;

internal class DummyRearAxleData : DummyAxleData, IRearAxlesData
{
    #region C'tor

    public DummyRearAxleData()
    {
        // This uses the same 0–10, two-decimal range as the inherited axle values.
        EffectiveWheelBase = Math.Round(random.NextDouble() * 10, 2);
    }

    #endregion

    #region Properties

    public double EffectiveWheelBase { get; set; }

    #endregion

    public override void Remove()
    {
        SweptPathUIGlobals.LibService.RemoveRearAxle(Id);
    }
}
