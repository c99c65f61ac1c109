/*
 * Managed wrapper for a native dynamic vehicle. Each angle, radius and copy call is sent straight
 * to the native object, and its result is returned unchanged. GC.KeepAlive(this) follows each
 * native call so the wrapper cannot be collected, and its native object released, while the call
 * runs. Dynamic vehicles form a chain through parent and child links, which
 * dynamicVehicleComposition walks from this object down through each child.
 */
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;

namespace VelvoTix
{
    public partial class MiteroDynamicVehicleMgd : DynamicVehicleBase
    {
        protected MiteroVehicleMgd m_vehicle;
        /// <summary>
        /// Next link in the chain; dynamicVehicleComposition follows these links until it reaches
        /// null.
        /// </summary>
        protected MiteroDynamicVehicleMgd m_childDynamicVehicle;
        /// <summary>
        /// Previous link in the chain, returned as it is by parentDynamicVehicle.
        /// </summary>
        protected MiteroDynamicVehicleMgd m_parentDynamicVehicle;

        /// <summary>
        /// The value is read into a local before KeepAlive, so the wrapper stays alive for the
        /// whole native call.
        /// </summary>
        public unsafe double wheelbaseAngle()
        {
            double value = UnmanagedObject->wheelbaseAngle();

            GC.KeepAlive(this);
            return value;
        }
        public unsafe double bicycleWheelAngle()
        {
            double value = UnmanagedObject->bicycleWheelAngle();

            GC.KeepAlive(this);
            return value;
        }
        public unsafe double articulationAngle()
        {
            double value = UnmanagedObject->articulationAngle();

            GC.KeepAlive(this);
            return value;
        }
        
        /// <summary>
        /// The bool comes from the native setter as it is; this wrapper adds no range check on
        /// angle.
        /// </summary>
        public unsafe bool setWheelbaseAngle(double angle)
        {
            bool value = UnmanagedObject->setWheelbaseAngle(angle);

            GC.KeepAlive(this);
            return value;
        }
        public unsafe bool setBicycleWheelAngle(double angle)
        {
            bool value = UnmanagedObject->setBicycleWheelAngle(angle);

            GC.KeepAlive(this);
            return value;
        }
        public unsafe bool setArticulationAngle(double angle)
        {
            bool value = UnmanagedObject->setArticulationAngle(angle);

            GC.KeepAlive(this);
            return value;
        }
        
        public MiteroVehicleMgd vehicle()
        {
            return m_vehicle;
        }
	    public MiteroDynamicVehicleMgd parentDynamicVehicle()
        {
            return m_parentDynamicVehicle;
        }
	    public MiteroDynamicVehicleMgd childDynamicVehicle()
        {
            return m_childDynamicVehicle;
        }
	    /// <summary>
	    /// The list is never empty because this object always comes first. Example: this has child
	    /// B and B's child is null, so the result is [this, B]. The child links must not loop back,
	    /// or the walk never ends.
	    /// </summary>
	    public virtual List<MiteroDynamicVehicleMgd> dynamicVehicleComposition()
        {
            List<MiteroDynamicVehicleMgd> list = new List<MiteroDynamicVehicleMgd>();
            for (MiteroDynamicVehicleMgd dynamicVehicle = this; dynamicVehicle != null; dynamicVehicle = dynamicVehicle.m_childDynamicVehicle)
            {
                list.Add(dynamicVehicle);
            }
            GC.KeepAlive(this);
            return list;
        }

        public unsafe double radiusOrAngle(ECalculatedRadiusOrAngle eCalcRadius, bool isRadius)
        {
            // The cast converts by number, so each managed ECalculatedRadiusOrAngle value must
            // have the same number as the native value it stands for.
            double value = UnmanagedObject->radiusOrAngle((ZenvaNex.ECalculatedRadiusOrAngle)eCalcRadius, isRadius);

            GC.KeepAlive(this);
            return value;
        }

        public unsafe bool copyFrom(MiteroDynamicVehicleMgd @base)
        {
            // @base is dereferenced with no check, so a null @base throws NullReferenceException
            // before the native call.
            bool value = UnmanagedObject->copyFrom(@base.UnmanagedObject);

            GC.KeepAlive(this);
            return value;
        }

        private void cleanup()
        {

        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool A_0)
        {
            if (A_0)
            {
                try
                {
                    cleanup();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

    }
}
