/*
 * Coupling data of a vehicle for the UI, built either from default values or from a
 * MiteroVehicleMgd, with the coupling offsets measured against the vehicle's front-most axle.
 */
using Mitero.UIContext.IModels;
using VelvoTix;
using System;
using System.Linq;

namespace UiConnector.MileZa
{
    internal class MiteroUiCouplingsData : MiteroUiVehicleSettingsBaseContext, ICouplingsData
    {
        public MiteroUiCouplingsData()
        {
            IsFrontCoupling = false;
            FrontCouplingOffset = 0;
            IsRearCoupling = false;
            RearCouplingOffset = 0;
            Height = 0;
            // The default articulation limits are a quarter turn, π/2 radians passed through
            // ToDegrees.
            MaximumVerticalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);
            MaximumHorizontalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);
        }

        public MiteroUiCouplingsData(MiteroVehicleMgd miteroVehicleMgd)
        {
            IsFrontCoupling = false;
            FrontCouplingOffset = 0;
            IsRearCoupling = false;
            RearCouplingOffset = 0;
            Height = 0;
            MaximumVerticalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);
            MaximumHorizontalArticulationAngle = VelvoTix.MiteroUtils.ToDegrees(Math.PI / 2);

            // Tracks the smallest offset among the front axles; it becomes 0 when frontAxles() is
            // null or has no axles.
            double minFrontOffset = double.MaxValue;
            if (miteroVehicleMgd.frontAxles() != null)
            {
                for (int i = 0; i < miteroVehicleMgd.frontAxles().axlesCount(); ++i)
                    minFrontOffset = Math.Min(minFrontOffset, miteroVehicleMgd.frontAxles().axleAt(i).offset());
            }

            if (minFrontOffset == double.MaxValue)
                minFrontOffset = 0;

            IsFrontCoupling = miteroVehicleMgd.frontCoupling().isEnabled();
            // Example: front axle offsets 1.2 and 2.5 give minFrontOffset 1.2. A front coupling
            // offset of 0.5 then gives 0.5 - 1.2 = -0.7. With wheelbase 4.0 and rear coupling
            // offset 1.0, the rear value is 4.0 + 1.2 - 1.0 = 4.2.
            FrontCouplingOffset = -minFrontOffset + miteroVehicleMgd.frontCoupling().offset();
            IsRearCoupling = miteroVehicleMgd.rearCoupling().isEnabled();
            RearCouplingOffset = miteroVehicleMgd.wheelbase() + minFrontOffset - miteroVehicleMgd.rearCoupling().offset();
            // The articulation limits and Height come from the rear coupling only; the front
            // coupling supplies just its enabled flag and offset.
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

        /// <summary>
        /// Removes the coupling entry keyed by this object's Id from the library service.
        /// </summary>
        public override void Remove()
        {
            LibService.RemoveCoupling(Id);
        }
    }
}
