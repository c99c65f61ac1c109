/*
 * Managed wrapper for a native swept-path generator. Getters and setters for step, speed, units,
 * flags and drive direction are sent to the native object, and the enums are cast by number
 * between the managed and native types. Dynamic vehicles are kept in two places: the native
 * generator gets each pointer, and m_dynamicVehicles holds the managed wrappers. dynamicVehicleAt
 * and dynamicVehicles read the managed list. dynamicVehiclesCount asks the native side.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using ZenvaNex;
using System.Collections.Generic;


namespace VelvoTix
{
    public partial class ZenvaNexGeneratorMgd : SweptPathGeneratorBase
    {
        private MiteroVehicleMgd m_pVehicle;
        /// <summary>
        /// Managed wrappers in the order given to setDynamicVehicles; it is filled only by that
        /// method.
        /// </summary>
        private List<MiteroDynamicVehicleMgd> m_dynamicVehicles;

        public unsafe bool drawDynamicVehicleAt(uint position, Database pDb)
        {
            // pDb is dereferenced with no check, and its native AcDbDatabase pointer goes straight
            // to the native draw call.
            bool value = UnmanagedObject->drawDynamicVehicleAt(position, (AcDbDatabase*)pDb.UnmanagedObject.ToPointer());

            GC.KeepAlive(this);
            return value;
        }
        public unsafe uint dynamicVehiclesCount()
        {
            uint value = (uint)UnmanagedObject->dynamicVehiclesCount();

            GC.KeepAlive(this);
            return value;
        }
        /// <summary>
        /// Reads only the managed list. An index at or past the end gives null, for example index 2
        /// when two vehicles are stored.
        /// </summary>
        public MiteroDynamicVehicleMgd dynamicVehicleAt(uint index)
        {
            if (index >= m_dynamicVehicles.Count)
            {
                GC.KeepAlive(this);
                return null;
            }

            var value = m_dynamicVehicles[(int)index];

            GC.KeepAlive(this);
            return value;
        }
        /// <summary>
        /// The old vehicles are cleared first. Then, for each entry, the native pointer is passed
        /// to the native setter before the managed list is appended. Every vehicle in that entry's
        /// child chain then gets this generator as Parent, not only the head of the chain. Example:
        /// a list [A] where A has child B adds A to the list and sets Parent on both A and B.
        /// </summary>
        public unsafe void setDynamicVehicles(List<MiteroDynamicVehicleMgd> dynamicVehicles)
        {
            clearDynamicVehicles();
            for (uint index = 0; index < dynamicVehicles.Count; ++index)
            {
                UnmanagedObject->setDynamicVehicles(dynamicVehicles[(int)index].UnmanagedObject);

                m_dynamicVehicles.Add(dynamicVehicles[(int)index]);

                foreach (var dynamicVehicle in dynamicVehicles[(int)index].dynamicVehicleComposition())
                {
                    dynamicVehicle.Parent = this;
                }
            }
        }
        /// <summary>
        /// This returns the stored list itself, not a copy, so changing it bypasses the native
        /// generator.
        /// </summary>
        public System.Collections.Generic.List<MiteroDynamicVehicleMgd> dynamicVehicles()
        {
            return m_dynamicVehicles;
        }
        public unsafe double step()
        {
            double value = UnmanagedObject->step();

            GC.KeepAlive(this);
            return value;
        }
        public unsafe bool setStep(double step)
        {
            bool value = UnmanagedObject->setStep(step);

            GC.KeepAlive(this);
            return value;
        }
        public unsafe double speed()
        {
            double value = UnmanagedObject->speed();

            GC.KeepAlive(this);
            return value;
        }
        public unsafe bool setSpeed(double speed)
        {
            bool value = UnmanagedObject->setSpeed(speed);

            GC.KeepAlive(this);
            return value;
        }
        public MiteroVehicleMgd vehicle()
        {
            return m_pVehicle;
        }
        public unsafe bool isSimulation()
        {
            bool value = UnmanagedObject->isSimulation();

            GC.KeepAlive(this);
            return value;
        }
        public unsafe bool isVertical()
        {
            bool value = UnmanagedObject->isVertical();

            GC.KeepAlive(this);
            return value;
        }
        public unsafe bool hasSpirals()
        {
            bool value = UnmanagedObject->hasSpirals();

            GC.KeepAlive(this);
            return value;
        }
        public unsafe EDriveDirection driveDirection()
        {
            // The native enum is read first and cast to the managed EDriveDirection by number
            // after KeepAlive.
            var value = UnmanagedObject->driveDirection();

            GC.KeepAlive(this);
            return (EDriveDirection)value;
        }
        public unsafe ELibraryUnits libraryUnits()
        {
            var value = UnmanagedObject->libraryUnits();

            GC.KeepAlive(this);
            return (ELibraryUnits)value;
        }
        public unsafe bool setLibraryUnits(ELibraryUnits libraryUnits)
        {
            bool value = UnmanagedObject->setLibraryUnits((ZenvaNex.ELibraryUnits)libraryUnits);

            GC.KeepAlive(this);
            return value;
        }
        public unsafe EDrawingUnits drawingUnits()
        {
            var value = UnmanagedObject->drawingUnits();

            GC.KeepAlive(this);
            return (EDrawingUnits)value;
        }
        public unsafe bool setDrawingUnits(EDrawingUnits drawingUnits)
        {
            bool value = UnmanagedObject->setDrawingUnits((ZenvaNex.EDrawingUnits)drawingUnits);

            GC.KeepAlive(this);
            return value;
        }

        /// <summary>
        /// Always returns null; the base documents that derived classes may do this.
        /// </summary>
        public override ZenvaNexGeneratorMgd clone()
        {
            return null;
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
