/*
 * DummyCouplingsData fills an ICouplingsData with sample values for the vehicle settings dialogs.
 * The constructor turns on both couplings and draws each number from the shared
 * DummyContextBase.random, rounded to two decimals. Removing the object asks the library service
 * to delete the coupling by its Id.
 */
using System;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.SweptPathUI.Abstracts;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies
{
    internal class DummyCouplingsData : DummyVehicleSettingsBaseContext, ICouplingsData
    {
        public DummyCouplingsData()
        {
            IsFrontCoupling = true;
            // NextDouble is in [0,1), so after scaling and rounding the front offset lies between
            // 0.00 and 10.00.
            FrontCouplingOffset = Math.Round(DummyContextBase.random.NextDouble() * 10, 2);
            IsRearCoupling = true;
            // Dividing by 10 keeps the rear offset between 0.00 and 0.10.
            RearCouplingOffset = Math.Round(DummyContextBase.random.NextDouble() / 10, 2);
            // The remainder by 10 leaves a value below 1 unchanged, so Height rounds to between
            // 0.00 and 1.00.
            Height = Math.Round((DummyContextBase.random.NextDouble() % 10) , 2);
            MaximumVerticalArticulationAngle = Math.Round(DummyContextBase.random.NextDouble() / 10, 2);
            // Adding .001 moves the range to [0.001, 1.001) before rounding to two decimals.
            MaximumHorizontalArticulationAngle = Math.Round((DummyContextBase.random.NextDouble() + .001), 2);
        }

        public double FrontCouplingOffset { get; set; }

        public double Height { get; set; }

        public bool IsFrontCoupling { get; set; }

        public bool IsRearCoupling { get; set; }

        public double MaximumHorizontalArticulationAngle { get; set; }

        public double MaximumVerticalArticulationAngle { get; set; }

        public double RearCouplingOffset { get; set; }

        public override void Remove()
        {
            SweptPathUIGlobals.LibService.RemoveCoupling(Id);
        }
    }
}
