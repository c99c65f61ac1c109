/*
 * Supplies random coupling data for testing. Both couplings are enabled, each numeric value is a
 * random double rounded to two decimals, and Remove deletes the coupling by Id through the library
 * service.
 */
using System;

using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal class DummyCouplingsData : DummyVehicleSettingsBaseContext, ICouplingsData
{
    public DummyCouplingsData()
    {
        IsFrontCoupling = true;
        // The front offset falls between 0 and 10; the rear offset and the vertical angle fall
        // between 0 and 0.1.
        FrontCouplingOffset = Math.Round(random.NextDouble() * 10, 2);
        IsRearCoupling = true;
        RearCouplingOffset = Math.Round(random.NextDouble() / 10, 2);
        // NextDouble is below 1, so the modulo leaves the value unchanged and the height falls
        // between 0 and 1.
        Height = Math.Round(random.NextDouble() % 10, 2);
        MaximumVerticalArticulationAngle = Math.Round(random.NextDouble() / 10, 2);
        // For example, 0.4 plus 0.001 gives 0.401, which rounds to 0.40.
        MaximumHorizontalArticulationAngle = Math.Round(random.NextDouble() + 0.001, 2);
    }
    public double FrontCouplingOffset { get; set; }
    public double Height { get; set; }

    public bool IsFrontCoupling { get; set; }

    public bool IsRearCoupling { get; set; }

    public double MaximumHorizontalArticulationAngle { get; set; }

    public double MaximumVerticalArticulationAngle { get; set; }

    public double RearCouplingOffset { get; set; }

    public override void Remove()
        => SweptPathUIGlobals.LibService.RemoveCoupling(Id);

}
