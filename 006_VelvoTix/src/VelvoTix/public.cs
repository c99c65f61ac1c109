/*
 * Wraps native vehicle-library objects in managed classes: a collection of libraries, a single
 * library, and the axles of a vehicle. Each wrapper holds a pointer to its native counterpart and
 * a managed list of child wrappers kept in the same order. Adds go to the native side first and
 * change the managed list only when that succeeds, so index i names the same item on both sides. A
 * child wrapper records its owner in Parent, which is how a second add of the same object is
 * refused. Libraries convert to and from the JSON shapes in TellaVan and rebuild their vehicles
 * and child links on load.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using System.Security.Policy;
using Autodesk.AutoCAD.ApplicationServices;
using TellaVan;
using static Module1;

namespace VelvoTix
{
    public abstract partial class VehicleLibraryCollectionBase : IDisposable
    {
        private MiteroVehicleLibraryCollectionMgd m_parent;
        /// <summary>
        /// Native collection that every device_ call in the derived class acts on, reached through
        /// UnmanagedObject.
        /// </summary>
        private unsafe ZenvaNex.MiteroVehicleLibraryCollection* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        public abstract MiteroVehicleLibraryCollectionMgd clone();

        #region Private Functions

        private void InternalDispose()
        {
            if (!m_isDisposed)
            {
                ExDispose();
            }
        }

        #endregion

        #region Properties

        public MiteroVehicleLibraryCollectionMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public unsafe ZenvaNex.MiteroVehicleLibraryCollection* UnmanagedObject
        {
            get { return m_unmanagedObject; }
        }

        public bool AutoDelete
        {
            get { return m_autoDelete; }
            set { m_autoDelete = value; }
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        #endregion

        public virtual TellaVan.JsonMiteroObject jsonObject()
        {
            return null;
        }

        public virtual bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            return false;
        }

        /// <summary>
        /// disposing is true when called from Dispose(), which goes through the m_isDisposed check
        /// in InternalDispose. It is false when called from the finalizer, which calls ExDispose
        /// directly.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                InternalDispose();
            }
            else
            {
                ExDispose();
            }
        }

        /// <summary>
        /// Runs only when Dispose() was never called, because Dispose() suppresses finalization.
        /// </summary>
        ~VehicleLibraryCollectionBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    public partial class MiteroVehicleLibraryCollectionMgd : VehicleLibraryCollectionBase
    {
        #region Private Functions

        /// <summary>
        /// Passes the flag straight to the base class, so all disposal logic lives in
        /// VehicleLibraryCollectionBase.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion

        /// <summary>
        /// Managed wrappers kept in the native collection's order, so vehicleLibraryAt and
        /// removeVehicleLibraryAt can use one index for both.
        /// </summary>
        private readonly List<MiteroVehicleLibraryMgd> m_vehicleLibrary = new List<MiteroVehicleLibraryMgd>();
        public bool addVehicleLibrary(MiteroVehicleLibraryMgd vehicleLibrary)
        {
            // A library that already has a Parent belongs to a collection. Adding it a second time
            // therefore returns false and leaves native state unchanged.
            if (vehicleLibrary.Parent != null) return false;

            unsafe
            {
                ZenvaNex.MiteroVehicleLibraryCollection* p = UnmanagedObject;
                ZenvaNex.MiteroVehicleLibrary* pVehicleLibrary = vehicleLibrary.UnmanagedObject;
                // The managed list and Parent change only after the native add succeeds, which
                // keeps both sides the same length and order.
                if (!device_addVehicleLibrary(p, pVehicleLibrary)) return false;
                m_vehicleLibrary.Add(vehicleLibrary);
                vehicleLibrary.Parent = this;
            }
            
            return true;
        }

        public bool removeVehicleLibraryAt(Int32 index)
        {
            if (index < 0) { return false; }
            unsafe
            {
                // The native remove runs first. Only when it reports success are Parent cleared
                // and the managed entry dropped, so the removed library can then be added to a
                // collection again.
                if (device_removeVehicleLibraryAt(UnmanagedObject, (UInt64)index))
                {
                    m_vehicleLibrary[index].Parent = null;
                    m_vehicleLibrary.RemoveAt(index);
                    GC.KeepAlive(this);
                    return true;
                }
            }
            return false;
        }

        public MiteroVehicleLibraryMgd vehicleLibraryAt(Int32 index) 
        {
            if (index < 0) { return null; }
            unsafe
            {
                // The native lookup decides whether the index exists. The wrapper returned is the
                // managed entry at the same index, which relies on the order kept by
                // addVehicleLibrary.
                if(device_vehicleLibraryAt(UnmanagedObject, (UInt64)index) != null)
                {
                    var library = m_vehicleLibrary[index];
                    // KeepAlive keeps this wrapper reachable until after the native call. Without
                    // it, the finalizer could release the native object while its pointer is still
                    // in use. The same pattern follows every device_ call below.
                    GC.KeepAlive(this);
                    return library;
                }
                GC.KeepAlive(this);
                return null;
            }
        }

        public Int32 vehicleLibrariesCount() 
        {
            unsafe
            {
                // The native count is narrowed to Int32 for the index loops that callers run over
                // it.
                Int32 count = (Int32)device_vehicleLibrariesCount(UnmanagedObject);
                GC.KeepAlive(this);
                return count;
            }
        }

        #region General Functions
        /// <summary>
        /// Scans the managed list in order and returns an empty list when no library has the
        /// requested units.
        /// </summary>
        public List<MiteroVehicleLibraryMgd> findLibreriesByUnits(ELibraryUnits units)
        {
            List<MiteroVehicleLibraryMgd> ret = new List<MiteroVehicleLibraryMgd>();
            foreach (var mlib in m_vehicleLibrary)
            {
                if (mlib.units() == units)
                    ret.Add(mlib);
            }
            GC.KeepAlive(this);
            return ret;
        }
        #endregion

        /// <summary>
        /// 
        /// Clone vehicle library
        /// 
        /// </summary>
        public override MiteroVehicleLibraryCollectionMgd clone() 
        {
            MiteroVehicleLibraryCollectionMgd lib = new MiteroVehicleLibraryCollectionMgd();
            foreach (var v in m_vehicleLibrary)
            {
                // Each library is copied through its own clone. The copies have no Parent yet, so
                // addVehicleLibrary accepts them unless the native add fails.
                lib.addVehicleLibrary(v.clone());
            }
            GC.KeepAlive(this);
            return lib;
        }

    }

    public abstract partial class VehicleLibraryBase : IDisposable
    {
        /// <summary>
        /// Uses the same ownership and disposal scheme as VehicleLibraryCollectionBase, applied to
        /// one native library; Parent points to the collection that holds it.
        /// </summary>
        private MiteroVehicleLibraryCollectionMgd m_parent;
        private unsafe ZenvaNex.MiteroVehicleLibrary* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        public abstract MiteroVehicleLibraryMgd clone();

        #region Private Functions

        private void InternalDispose()
        {
            if (!m_isDisposed)
            {
                ExDispose();
            }
        }

        #endregion

        #region Properties

        public MiteroVehicleLibraryCollectionMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public unsafe ZenvaNex.MiteroVehicleLibrary* UnmanagedObject
        {
            get { return m_unmanagedObject; }
        }

        public bool AutoDelete
        {
            get { return m_autoDelete; }
            set { m_autoDelete = value; }
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        #endregion

        public virtual TellaVan.JsonMiteroObject jsonObject()
        {
            return null;
        }

        public virtual bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                InternalDispose();
            }
            else
            {
                ExDispose();
            }
        }

        /// <summary>
        /// Finalizer path: when Dispose() was never called, ExDispose runs from here without the
        /// m_isDisposed check.
        /// </summary>
        ~VehicleLibraryBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }

    public partial class MiteroVehicleLibraryMgd : VehicleLibraryBase
    {
        #region Private Functions

        [HandleProcessCorruptedStateExceptions]
        protected override unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                base.Dispose(true);
            }
            else
            {
                base.Dispose(false);
            }
        }

        #endregion

        #region Properties
        public bool IsEnabledToSave { get; set; } = true;
        #endregion

        #region Public Functions

        /// <summary>
        /// Reads the Id directly from the native library; the managed side keeps no copy of it.
        /// </summary>
        public unsafe UInt64 id()
        {
            UInt64  ret =  device_id(UnmanagedObject);
            GC.KeepAlive(this);
            return ret;
        }
        
        public unsafe bool setId(UInt64 id)
        {
            bool ret = device_setId(UnmanagedObject, id);
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// Managed vehicle wrappers in native order. addVehicle appends here only after
        /// device_addVehicle succeeds, and a non-null Parent marks a vehicle as already owned.
        /// </summary>
        private readonly List<MiteroVehicleMgd> m_vehicles = new List<MiteroVehicleMgd>();
        public bool addVehicle(MiteroVehicleMgd vehicle)
        {
            if (vehicle.Parent != null) return false;

            unsafe
            {
                ZenvaNex.MiteroVehicleLibrary* p = UnmanagedObject;
                ZenvaNex.MiteroVehicle* pVehicle = vehicle.UnmanagedObject;
                if (!device_addVehicle(p, pVehicle)) return false;
                m_vehicles.Add(vehicle);
                vehicle.Parent = this;
            }

            return true;
        }

        public bool removeVehicleAt(Int32 index)
        {
            if ((index >= 0) && (index < m_vehicles.Count))
            {
                // A vehicle that is another vehicle's child is first unlinked from that parent,
                // and the native remove then receives false as its last argument. A vehicle with
                // no parent vehicle makes it receive true.
                if (m_vehicles[index].parentVehicle() != null)
                {
                    m_vehicles[index].parentVehicle().removeChildVehicle();
                    unsafe { device_removeVehicleAt(UnmanagedObject, (UInt64)index, false); }
                }
                else unsafe { device_removeVehicleAt(UnmanagedObject, (UInt64)index, true); }
                 // The managed entry is dropped whatever the native call returned, so only an
                 // index outside 0..Count-1 makes this method return false.
                 m_vehicles[index].Parent = null;
                m_vehicles.RemoveAt(index);
                GC.KeepAlive(this);
                return true;
            }
            GC.KeepAlive(this);
            return false;
        }

        public MiteroVehicleMgd vehicleAt(Int32 index)
        {
            if ((index >= 0) && (index < m_vehicles.Count))
            {
                unsafe
                {
                    // The managed range check and the native lookup must both pass before the
                    // wrapper is returned.
                    if(device_vehicleAt(UnmanagedObject, (UInt64)index) != null)
                    {
                        var v = m_vehicles[index];
                        GC.KeepAlive(this);
                        return v;
                    }
                    GC.KeepAlive(this);
                    return null;
                }
            }
            GC.KeepAlive(this);
            return null;
        }

        public MiteroVehicleMgd vehicleWithId(UInt64 id)
        {
            // Searches in order and returns the first vehicle whose id matches, or null when none
            // does.
            for (Int32 i = 0; i < vehiclesCount(); i++)
            {
                if (vehicleAt(i).id() == id) return vehicleAt(i);
            }
            return null;
        }

        public Int32 vehiclesCount()
        {
            unsafe
            {
                Int32 ret = (Int32)device_vehiclesCount(UnmanagedObject);
                GC.KeepAlive(this);
                return ret;
            }
        }

        public unsafe bool isBuildInLibrary()
        {
           bool ret = device_isBuildInLibrary(UnmanagedObject);
           GC.KeepAlive(this);
           return ret;
        }
        
        public unsafe bool setIsBuildInLibrary([MarshalAs(UnmanagedType.U1)] bool isBuildInLibrary)
        {
            bool ret = device_setIsBuildInLibrary(UnmanagedObject, isBuildInLibrary);
            GC.KeepAlive(this);
            return ret;
        }

        public unsafe bool isChecked()
        {
            bool ret = device_isChecked(UnmanagedObject);
            GC.KeepAlive(this);
            return ret;
        }

        public unsafe bool setIsChecked([MarshalAs(UnmanagedType.U1)] bool isChecked)
        {
            bool ret = device_setIsChecked(UnmanagedObject, isChecked);
            GC.KeepAlive(this);
            return ret;
        }

        /// <summary>
        /// The native enum is cast to the managed ELibraryUnits by value, so both enums must keep
        /// the same numbering.
        /// </summary>
        public unsafe ELibraryUnits units()
        {
            ZenvaNex.ELibraryUnits u = device_units(UnmanagedObject);
            GC.KeepAlive(this);
            return (ELibraryUnits)u;
        }

        public unsafe bool setUnits(ELibraryUnits units)
        {
            bool ret = device_setUnits(UnmanagedObject, (ZenvaNex.ELibraryUnits)units);
            GC.KeepAlive(this);
            return ret;
        }

        #endregion

        #region General Functions
        public override MiteroVehicleLibraryMgd clone()
        {
            MiteroVehicleLibraryMgd  copy =new MiteroVehicleLibraryMgd();
            foreach (MiteroVehicleMgd v in m_vehicles)
            {
                // Only vehicles with no parent vehicle are cloned, and every vehicle added to the
                // copy comes from that clone's vehicleComposition. A vehicle that has a parent
                // vehicle is therefore never cloned on its own.
                if(v.parentVehicle() == null)
                {
                    foreach (MiteroVehicleMgd cv in v.clone().vehicleComposition())
                    {
                        copy.addVehicle(cv);
                    }
                }
            }
            GC.KeepAlive(this);
            return copy;
        }
        /// <summary>
        /// Builds a separate JsonMiteroLibrary snapshot. Scalar settings come from the native
        /// object or the name accessors, Units is stored as the enum's integer value, and each
        /// vehicle adds its own JSON object in list order.
        /// </summary>
        public override unsafe TellaVan.JsonMiteroObject jsonObject() 
        {
            JsonMiteroLibrary data = new JsonMiteroLibrary();
            data.Id = device_id(UnmanagedObject);
            data.Name = name();
            data.Description = description();
            data.Country = country();
            data.IsBuildinLibrary = device_isBuildInLibrary(UnmanagedObject);
            data.IsChecked = device_isChecked(UnmanagedObject);
            data.Units = (Int32)device_units(UnmanagedObject);
            //vehicles
            data.Vehicles = new List<JsonMiteroVehicle>();
            foreach (MiteroVehicleMgd v in m_vehicles)
            {
                data.Vehicles.Add((JsonMiteroVehicle)v.jsonObject());
            }
            GC.KeepAlive(this);
            return data;
        }

        public override unsafe bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject) 
        {
            // Only an exact JsonMiteroLibrary passes; an instance of a subclass is rejected
            // because GetType is compared for equality.
            if (jsonObject.GetType() != typeof(JsonMiteroLibrary))
            {
                GC.KeepAlive(this);
                return false;
            }
            var data = (JsonMiteroLibrary)jsonObject;
            // A null Name rejects the data before any native field or vehicle changes, so the
            // library keeps its previous state.
            if (data.Name == null)
            
            {
                GC.KeepAlive(this);
                return false;
            }

            device_setId(UnmanagedObject, data.Id);
            setName(data.Name);
            setDescription(data.Description);
            setCountry(data.Country);
            device_setIsBuildInLibrary(UnmanagedObject, data.IsBuildinLibrary);
            device_setIsChecked(UnmanagedObject, data.IsChecked);
            device_setUnits(UnmanagedObject, (ZenvaNex.ELibraryUnits)data.Units);
            // Existing vehicles are removed from both lists; vehicles from the JSON are appended
            // through addVehicle.
            for (int k = m_vehicles.Count - 1; k >= 0; k--)
            {
                // Removing from the last index down keeps each remaining index valid, because
                // RemoveAt shifts only the entries after it.
                removeVehicleAt(k);
            }
            m_vehicles.Clear();
            // data.Vehicles must not be null here. Each JSON vehicle becomes a new wrapper
            // appended in JSON order, and the next loop relies on that when it pairs
            // data.Vehicles[i] with m_vehicles[i].
            foreach (var v in data.Vehicles)
            {
                MiteroVehicleMgd vehicle = new MiteroVehicleMgd();
                vehicle.fromJsonObject(v);
                addVehicle(vehicle);
            }
            // Child links need a second pass because a child can appear after its parent in the
            // JSON. Example: for [A with ChildId 7, B whose id() becomes 7], B does not exist yet
            // while A is built. Here vehicleWithId(7) returns B, and
            // m_vehicles[0].setChildVehicle(B) links the two.
            for (int i = 0; i < data.Vehicles.Count; i++)
            {
                if(data.Vehicles[i].ChildId != 0)
                {
                    MiteroVehicleMgd child = vehicleWithId(data.Vehicles[i].ChildId);
                    // The assertion is checked only in debug builds; in a release build a missing
                    // child passes null to setChildVehicle.
                    System.Diagnostics.Debug.Assert(child != null);
                    m_vehicles[i].setChildVehicle(child);
                }
            }
            GC.KeepAlive(this);
            return true;
        }

        #endregion
    }

    public abstract partial class AxlesBase : IDisposable
    {
        /// <summary>
        /// Uses the same wrapper scheme as the library classes, except that the owner recorded in
        /// Parent is a MiteroVehicleMgd.
        /// </summary>
        private MiteroVehicleMgd m_parent;
        private unsafe ZenvaNex.MiteroAxles* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        public abstract MiteroAxlesMgd clone();

        #region Private Functions

        private void InternalDispose()
        {
            if (!m_isDisposed)
            {
                ExDispose();
            }
        }

        #endregion

        #region Properties

        public MiteroVehicleMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public unsafe ZenvaNex.MiteroAxles* UnmanagedObject
        {
            get { return m_unmanagedObject; }
        }

        public bool AutoDelete
        {
            get { return m_autoDelete; }
            set { m_autoDelete = value; }
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        #endregion

        public virtual TellaVan.JsonMiteroObject jsonObject()
        {
            return null;
        }

        public virtual bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            return false;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                InternalDispose();
            }
            else
            {
                ExDispose();
            }
        }

        /// <summary>
        /// Finalizer path: when Dispose() was never called, ExDispose runs from here without the
        /// m_isDisposed check.
        /// </summary>
        ~AxlesBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
#pragma warning restore IDE1006 // Naming Styles

}
