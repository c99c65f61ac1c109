/*
 * Native-backed wrappers for vehicles, axles, wheels, couplings, libraries, poses and generators,
 * each storing the native pointer its base constructor receives. Constructors that get a vehicle,
 * pose or generator pointer also build wrappers for the native sub-objects it holds: axle groups,
 * couplings, towed units, the poses of towed units and generator steps. The sub-object wrappers
 * are non-owning and carry a Parent or parent link back to the wrapper that built them. Each
 * release method deletes the native object only if the wrapper owns it and the pointer is set, and
 * it marks the wrapper disposed in both cases.
 */
using System;
using System.Collections.Generic;

namespace VelvoTix
{
    // Constructors that take the native pointer and the release methods of the wrapper bases,
    // over the engine replacement (stubs/ZenvaNex). A release deletes the native object only when
    // the wrapper owns it (AutoDelete); the engine keeps objects that another native object holds.

    public abstract partial class MiteroVehicleBase
    {
        /// <summary>
        /// Stores only the pointer; ownership is decided later by the derived constructor through
        /// AutoDelete.
        /// </summary>
        protected unsafe MiteroVehicleBase(ZenvaNex.MiteroVehicle* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        /// <summary>
        /// The finalizer passes false so Dispose knows it is running during garbage collection
        /// rather than from an explicit call.
        /// </summary>
        ~MiteroVehicleBase()
        {
            Dispose(false);
        }

        /// <summary>
        /// When the wrapper does not own the object, or the pointer is null, nothing is deleted,
        /// but the wrapper is still marked disposed. This leaves objects held by a parent, such as
        /// axle groups, alive for that parent.
        /// </summary>
        private unsafe void bjq()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public unsafe partial class MiteroVehicleMgd
    {
        /// <summary>
        /// A new vehicle with empty front and rear axle groups and disabled couplings.
        /// </summary>
        public MiteroVehicleMgd() : this(Module1.MiteroVehicle_create(), true, false)
        {
        }

        /// <summary>
        /// Wraps a native vehicle with its axle groups, couplings and the units it tows. isChild is
        /// true for a towed unit, whose parent wrapper links itself.
        /// </summary>
        public MiteroVehicleMgd(ZenvaNex.MiteroVehicle* unmanagedObject, bool autoDelete, bool isChild) : base(unmanagedObject)
        {
            // Ownership is set before any child wrappers are built, and the child vehicle below is
            // given the same flag.
            AutoDelete = autoDelete;
            // Axle groups and couplings belong to the native vehicle, so their wrappers pass false
            // and never delete them; Parent links each one back to this vehicle.
            m_frontAxels = new MiteroAxlesMgd(Module1.MiteroVehicle_frontAxles(unmanagedObject), false);
            m_frontAxels.Parent = this;
            m_rearAxels = new MiteroAxlesMgd(Module1.MiteroVehicle_rearAxles(unmanagedObject), false);
            m_rearAxels.Parent = this;
            m_frontCoupling = new MiteroCouplingMgd(Module1.MiteroVehicle_frontCoupling(unmanagedObject), false);
            m_frontCoupling.Parent = this;
            m_rearCoupling = new MiteroCouplingMgd(Module1.MiteroVehicle_rearCoupling(unmanagedObject), false);
            m_rearCoupling.Parent = this;

            // Wraps the towed unit recursively. A truck towing two trailers ends up as three
            // linked wrappers, each made with isChild true except the first, and each pointing
            // back through m_parentVehicle.
            ZenvaNex.MiteroVehicle* child = Module1.MiteroVehicle_childVehicle(unmanagedObject);
            if (child != null)
            {
                m_childVehicle = new MiteroVehicleMgd(child, autoDelete, true);
                m_childVehicle.m_parentVehicle = this;
            }
            // Keeps this wrapper reachable until construction ends, so its finalizer cannot run
            // while the native pointer is still in use.
            GC.KeepAlive(this);
        }
    }

    public abstract unsafe partial class AxleBase
    {
        /// <summary>
        /// Stores the axle pointer; derived constructors set ownership.
        /// </summary>
        protected AxleBase(ZenvaNex.MiteroAxle* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        /// <summary>
        /// Deletes the native axle only when it is owned, for example one made by the MiteroAxleMgd
        /// constructors.
        /// </summary>
        private void clear()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public partial class MiteroAxleMgd
    {
        /// <summary>A new axle; a front axle steers, a rear one is fixed.</summary>
        public MiteroAxleMgd(EAxlePosition position) : this(position, position == EAxlePosition.eRearAxle)
        {
        }

        /// <summary>
        /// The new native axle is owned by this wrapper (true) until it is handed elsewhere.
        /// </summary>
        public unsafe MiteroAxleMgd(EAxlePosition position, bool isFixed)
            : this(ZenvaNex.MiteroAxle.create((ZenvaNex.EAxlePosition)position, isFixed), true)
        {
        }
    }

    public abstract unsafe partial class WheelBase
    {
        /// <summary>
        /// Stores the wheel pointer without taking ownership.
        /// </summary>
        protected WheelBase(ZenvaNex.MiteroWheel* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        private void clear()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public partial class MiteroWheelMgd
    {
        /// <summary>
        /// Creates a native wheel for the given side and owns it.
        /// </summary>
        public unsafe MiteroWheelMgd(EWheelPosition position)
            : this(ZenvaNex.MiteroWheel.create((ZenvaNex.EWheelPosition)position), true)
        {
        }
    }

    public abstract unsafe partial class CouplingBase
    {
        /// <summary>
        /// Stores the coupling pointer; the vehicle constructor wraps couplings as non-owning.
        /// </summary>
        protected CouplingBase(ZenvaNex.MiteroCoupling* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        private void clear()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public abstract partial class AxlesBase
    {
        /// <summary>
        /// Stores the axle group pointer; groups wrapped by a vehicle are non-owning.
        /// </summary>
        protected unsafe AxlesBase(ZenvaNex.MiteroAxles* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        private unsafe void ExDispose()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public abstract partial class VehicleLibraryCollectionBase
    {
        /// <summary>
        /// Stores the collection pointer; ownership comes from the derived constructor.
        /// </summary>
        protected unsafe VehicleLibraryCollectionBase(ZenvaNex.MiteroVehicleLibraryCollection* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        private unsafe void ExDispose()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public partial class MiteroVehicleLibraryCollectionMgd
    {
        /// <summary>
        /// The collection created here is owned, so releasing the wrapper deletes it.
        /// </summary>
        public unsafe MiteroVehicleLibraryCollectionMgd() : base(Module1.device_createCollection())
        {
            AutoDelete = true;
        }
    }

    public abstract partial class VehicleLibraryBase
    {
        protected unsafe VehicleLibraryBase(ZenvaNex.MiteroVehicleLibrary* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        private unsafe void ExDispose()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public partial class MiteroVehicleLibraryMgd
    {
        /// <summary>
        /// A library created here is owned by its wrapper, like the collection.
        /// </summary>
        public unsafe MiteroVehicleLibraryMgd() : base(Module1.device_create())
        {
            AutoDelete = true;
        }
    }

    public abstract partial class DynamicVehicleBase
    {
        /// <summary>
        /// Stores the pose pointer; the constructors below decide ownership.
        /// </summary>
        protected unsafe DynamicVehicleBase(ZenvaNex.MiteroDynamicVehicle* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        /// <summary>
        /// Finalizer for poses, running the non-explicit dispose path.
        /// </summary>
        ~DynamicVehicleBase()
        {
            Dispose(false);
        }

        private unsafe void release()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public partial class MiteroDynamicVehicleMgd
    {
        /// <summary>
        /// The vehicle (with the units it tows) standing straight, its front wheelbase position at
        /// the origin and heading along X.
        /// </summary>
        public unsafe MiteroDynamicVehicleMgd(MiteroVehicleMgd vehicle)
            : this(vehicle, ZenvaNex.MiteroDynamicVehicle.create(vehicle.UnmanagedObject, false), true)
        {
        }

        /// <summary>
        /// Wraps a native pose and the poses of the towed units, each with its vehicle wrapper.
        /// </summary>
        public unsafe MiteroDynamicVehicleMgd(MiteroVehicleMgd vehicle, ZenvaNex.MiteroDynamicVehicle* unmanagedObject, bool autoDelete)
            : base(unmanagedObject)
        {
            // The top pose may be owned; poses of towed units built below never are.
            AutoDelete = autoDelete;
            m_vehicle = vehicle;

            // Walks the native chain of towed-unit poses, building one wrapper per unit.
            ZenvaNex.MiteroDynamicVehicle* child = unmanagedObject->childDynamicVehicle();
            if (child != null)
            {
                // Reuses the wrapper of the towed vehicle when the vehicle wrapper already has
                // one. Otherwise it wraps the native pose's vehicle as a non-owning child, so pose
                // and vehicle wrappers stay paired unit by unit.
                MiteroVehicleMgd childVehicle = vehicle.childVehicle() ?? new MiteroVehicleMgd(child->vehicle(), false, true);
                m_childDynamicVehicle = new MiteroDynamicVehicleMgd(childVehicle, child, false);
                m_childDynamicVehicle.m_parentDynamicVehicle = this;
            }
            GC.KeepAlive(this);
        }

        public override unsafe MiteroDynamicVehicleMgd clone()
        {
            // Picks the vertical subclass when the native pose is vertical, so the copy keeps that
            // kind. Both constructors create a new native pose owned by the copy.
            MiteroDynamicVehicleMgd copy = UnmanagedObject->isVertical()
                ? new MiteroDynamicVerticalVehicleMgd(m_vehicle)
                : new MiteroDynamicVehicleMgd(m_vehicle);

            // The copy starts as a straight pose of the same vehicle, and copyFrom then takes over
            // this pose's state.
            copy.copyFrom(this);
            GC.KeepAlive(this);
            return copy;
        }
    }

    public partial class MiteroDynamicVerticalVehicleMgd
    {
        /// <summary>
        /// Passes true to the native create, which marks the pose vertical; clone checks for it
        /// with isVertical.
        /// </summary>
        public unsafe MiteroDynamicVerticalVehicleMgd(MiteroVehicleMgd vehicle)
            : base(vehicle, ZenvaNex.MiteroDynamicVehicle.create(vehicle.UnmanagedObject, true), true)
        {
        }
    }

    public abstract partial class SweptPathGeneratorBase
    {
        /// <summary>
        /// Stores the generator pointer; derived constructors set ownership.
        /// </summary>
        protected unsafe SweptPathGeneratorBase(ZenvaNex.ZenvaNexGenerator* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        ~SweptPathGeneratorBase()
        {
            Dispose(false);
        }

        private unsafe void release()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public partial class ZenvaNexGeneratorMgd
    {
        /// <summary>
        /// Wraps a native generator: its vehicle and one dynamic vehicle wrapper for each step.
        /// </summary>
        public unsafe ZenvaNexGeneratorMgd(ZenvaNex.ZenvaNexGenerator* unmanagedObject, bool autoDelete) : base(unmanagedObject)
        {
            // Ownership applies to the generator only; its vehicle and step poses are wrapped as
            // non-owning.
            AutoDelete = autoDelete;
            m_dynamicVehicles = new List<MiteroDynamicVehicleMgd>();

            ZenvaNex.MiteroVehicle* vehicle = unmanagedObject->vehicle();
            // When the native generator has no vehicle, m_pVehicle is not set here.
            if (vehicle != null)
            {
                m_pVehicle = new MiteroVehicleMgd(vehicle, false, false);
            }

            // Builds one pose wrapper per native step in index order, so m_dynamicVehicles[i]
            // matches dynamicVehicleAt(i).
            for (uint index = 0; index < unmanagedObject->dynamicVehiclesCount(); ++index)
            {
                var dynamicVehicle = new MiteroDynamicVehicleMgd(m_pVehicle, unmanagedObject->dynamicVehicleAt(index), false);
                m_dynamicVehicles.Add(dynamicVehicle);
                // Each unit of a step's composition, towed units included, gets this generator as
                // its Parent.
                foreach (var unit in dynamicVehicle.dynamicVehicleComposition())
                {
                    unit.Parent = this;
                }
            }
            GC.KeepAlive(this);
        }

        public unsafe void clearDynamicVehicles()
        {
            // Clears the native steps first and then the managed list, so both stay the same
            // length and indexes keep matching.
            UnmanagedObject->clearDynamicVehicles();
            m_dynamicVehicles.Clear();
            GC.KeepAlive(this);
        }
    }

    public abstract partial class SweptPathMultipleGeneratorBase
    {
        /// <summary>
        /// Stores the multiple-generator pointer for the shared release path.
        /// </summary>
        protected unsafe SweptPathMultipleGeneratorBase(ZenvaNex.ZenvaNexMultipleGenerator* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        ~SweptPathMultipleGeneratorBase()
        {
            Dispose(false);
        }

        private unsafe void release()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }

    public abstract unsafe partial class NativeObjectBase
    {
        /// <summary>
        /// Stores the clash operation pointer; ownership is set by derived classes.
        /// </summary>
        protected NativeObjectBase(ZenvaNex.ZenvaNexClashOperation* unmanagedObject)
        {
            m_unmanagedObject = unmanagedObject;
        }

        /// <summary>
        /// Same guarded delete as the other wrappers: owned and non-null only, always marked
        /// disposed.
        /// </summary>
        private void releaseUnmanagedObject()
        {
            if (m_autoDelete && m_unmanagedObject != null)
            {
                Module1.ZenvaNex_delete(m_unmanagedObject);
            }
            m_isDisposed = true;
        }
    }
}
