/*
 * Coupling settings for one vehicle unit. Values are taken from the native vehicle's couplings,
 * with offsets measured from the frontmost front axle and angle limits passed through ToDegrees.
 */
using System;
using Mitero.UIContext.IModels;
using VelvoTix;

// ReSharper disable CompareOfFloatsByEqualityOperator

namespace UiConnector.MileZa
{
    internal class MiteroUiCouplingsData : MiteroUiVehicleSettingsBaseContext, ICouplingsData
    {
        public MiteroUiCouplingsData()
        {
            IsFrontCoupling = false;
            FrontCouplingOffset = 0.0;
            IsRearCoupling = false;
            RearCouplingOffset = 0.0;
            Height = 0.0;
            // The default articulation limit on both axes is Math.PI / 2, passed through
            // ToDegrees.
            MaximumVerticalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);
            MaximumHorizontalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);
        }

        public MiteroUiCouplingsData(MiteroVehicleMgd miteroVehicleMgd)
        {
            IsFrontCoupling = false;
            FrontCouplingOffset = 0.0;
            IsRearCoupling = false;
            RearCouplingOffset = 0.0;
            Height = 0.0;
            MaximumVerticalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);
            MaximumHorizontalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);

            // b ends as the smallest front-axle offset. double.MaxValue marks that no axle was
            // seen and is reset to 0.0 below; this covers both a null axle set and an empty one.
            var b = double.MaxValue;
            if (miteroVehicleMgd.frontAxles() != null)
            {
                for (int i = 0; i < miteroVehicleMgd.frontAxles().axlesCount(); i++)
                {
                    b = Math.Min(b, miteroVehicleMgd.frontAxles().axleAt(i).offset());
                }
            }

            if (b == double.MaxValue)
            {
                b = 0.0;
            }

            IsFrontCoupling = miteroVehicleMgd.frontCoupling().isEnabled();
            // Both offsets are shifted by b. Example: front axle offsets 1.2 and 2.0 give b 1.2,
            // so a front coupling offset of 3.0 gives 1.8. With wheelbase 5.0 and a rear coupling
            // offset of 1.0, RearCouplingOffset is 5.0 + 1.2 - 1.0 = 5.2.
            FrontCouplingOffset = -b + miteroVehicleMgd.frontCoupling().offset();

            IsRearCoupling = miteroVehicleMgd.rearCoupling().isEnabled();
            RearCouplingOffset = miteroVehicleMgd.wheelbase() + b - miteroVehicleMgd.rearCoupling().offset();

            // Both angle limits and Height come from the rear coupling only. The front coupling
            // contributes just its enabled flag and offset.
            MaximumVerticalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.rearCoupling().maxVAngle());
            MaximumHorizontalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.rearCoupling().maxHAngle());
            Height = miteroVehicleMgd.rearCoupling().groundOffset();
        }

        public double FrontCouplingOffset { get; set; }
        public double Height { get; set; }
        public bool IsFrontCoupling { get; set; }
        public bool IsRearCoupling { get; set; }
        public double MaximumVerticalArticulationAngle { get; set; }
        public double RearCouplingOffset { get; set; }
        public double MaximumHorizontalArticulationAngle { get; set; }

        public override void Remove()
        {
            LibService.RemoveCoupling(Id);
        }
    }
}
