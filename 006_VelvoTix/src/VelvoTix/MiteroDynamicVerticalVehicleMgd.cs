/*
 * Wrapper for a native vertical dynamic vehicle that adds front and rear wheel-centre queries.
 * Both queries cast the inherited pointer to the vertical native type, then turn the result into
 * AutoCAD Vector3d lists through MiteroUtils.ToAcVector3d.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;

namespace VelvoTix
{
    public partial class MiteroDynamicVerticalVehicleMgd : MiteroDynamicVehicleMgd
    {
        public unsafe MiteroDynamicVerticalVehicleMgd(MiteroVehicleMgd vehicle, ZenvaNex.MiteroDynamicVehicle* pUnmanaged, bool autoDelete) : base(vehicle, pUnmanaged, autoDelete)
        {
        }

        public unsafe List<Vector3d> frontWheelsCenters()
        {
            // The cast assumes the pointer given to the constructor points to a native
            // MiteroDynamicVerticalVehicle.
            List<Vector3d> value = MiteroUtils.ToAcVector3d(((ZenvaNex.MiteroDynamicVerticalVehicle*)UnmanagedObject)->frontWheelsCenters());

            GC.KeepAlive(this);
            return value;
        }
        public unsafe List<Vector3d> rearWheelsCenters()
        {
            List<Vector3d> value = MiteroUtils.ToAcVector3d(((ZenvaNex.MiteroDynamicVerticalVehicle*)UnmanagedObject)->rearWheelsCenters());

            GC.KeepAlive(this);
            return value;
        }
    }
}
