// Replacement of the missing native swept-path engine (ZenvaNex) that 006_VelvoTix wraps,
// written from its callers. Native objects are unmanaged structs that carry a handle into
// the managed objects of this replacement; the wrappers hold them by pointer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZenvaNex
{
    /// <summary>
    /// Memory of one native object: a GCHandle of the managed object that does the work.
    /// </summary>
    internal struct NativeCell
    {
        public IntPtr Handle;
    }

    /// <summary>
    /// Base of every object of the engine. Ptr is the native address handed to the wrappers;
    /// Owner is the object that holds it (a deleted owned object stays alive with its owner).
    /// </summary>
    internal abstract class EngineObject
    {
        private IntPtr m_ptr;
        public EngineObject Owner;

        public unsafe IntPtr Ptr
        {
            get
            {
                if (m_ptr == IntPtr.Zero)
                {
                    m_ptr = Marshal.AllocHGlobal(sizeof(NativeCell));
                    ((NativeCell*)m_ptr)->Handle = GCHandle.ToIntPtr(GCHandle.Alloc(this));
                }
                return m_ptr;
            }
        }

        public unsafe T* As<T>() where T : unmanaged
        {
            return (T*)Ptr;
        }

        public virtual IEnumerable<EngineObject> Children()
        {
            yield break;
        }

        /// <summary>
        /// Frees the handle of this object and of the objects it holds. The cell memory stays, with
        /// a null handle, so a later delete through a stale pointer does nothing.
        /// </summary>
        public unsafe void Release()
        {
            foreach (var child in Children())
            {
                if (child != null && child.Owner == this)
                {
                    child.Release();
                }
            }
            if (m_ptr != IntPtr.Zero)
            {
                var cell = (NativeCell*)m_ptr;
                if (cell->Handle != IntPtr.Zero)
                {
                    GCHandle.FromIntPtr(cell->Handle).Free();
                    cell->Handle = IntPtr.Zero;
                }
            }
        }
    }

    internal static class Native
    {
        public static unsafe T Get<T>(void* p) where T : EngineObject
        {
            if (p == null)
            {
                return null;
            }
            IntPtr h = ((NativeCell*)p)->Handle;
            return h == IntPtr.Zero ? null : GCHandle.FromIntPtr(h).Target as T;
        }

        /// <summary>
        /// Deletes a native object unless another engine object owns it.
        /// </summary>
        public static unsafe bool Delete(void* p)
        {
            var o = Get<EngineObject>(p);
            if (o == null || o.Owner != null)
            {
                return false;
            }
            o.Release();
            return true;
        }
    }

    // Native enums; their values equal those of the managed enums in VelvoTix.
    public enum EVehicleType { }
    public enum ESteeringType { eFrontSteering = 0, eRearSteering = 1 }
    public enum ELibraryUnits { eMetric = 0 }
    public enum EWheelPosition { eWheelLeft = 0 }
    public enum EAxlePosition { }
    public enum ECouplingPosition { eFrontCoupling = 0, eRearCoupling = 1 }
    public enum ECalculatedRadiusOrAngle { eMinimum = 0, eCentral = 1, eWallToWall = 2, eCurbToCurb = 3 }
    public enum ESweptPathType { eVerticalSweptPath = 1 }
    public enum ESteeringLimit { eSteeringAngle, eMaximumWheelAngle, eCurbToCurbRadius }
    public enum EClashOp { }
    public enum EClashOpSource { eClashSourceLayer, eClashSourceObjectId }
    public enum ESpeedUnits { eKilometersPerHour = 1, eMilesPerHour = 2 }
    public enum EDriveDirection { eDriveForward, eDriveBackward }
    public enum EDrawingUnits { eUnitless = -1, eMilimeters, eCentimeters, eDecimeters, eMeters, eInches, eFeet }

    [Flags]
    public enum EVehicleError
    {
        eErrorNone = 0, eInvalidName = 1, eInvalidCompositionName = 2, eInvalidWheelbase = 4, eInvalidWidth = 8,
        eInvalidSteeringValue = 16, eInvalidBodyHeight = 32, eInvalidGroundOffset = 64, eInvalidLockToLockTime = 128
    }

    [Flags]
    public enum EDrawFlags
    {
        eWheelbase = 1, eFrontAxles = 2, eRearAxles = 4, eFrontWheels = 8, eRearWheels = 16,
        eFrontCoupling = 32, eRearCoupling = 64, eBody = 128, eVerticalWheelbase = 256, eAll = 511
    }

    [Flags]
    public enum EAnalysisType
    {
        eEnvelopeAnalysis = 1, eWheelsAnalysis = 2, eAxisAnalysis = 4, eHatchAnalysis = 8, eEnvelopeBufferAnalysis = 16,
        ePathVehicleTracesVBeginAnalysis = 32, ePathVehicleTracesVEndAnalysis = 64, ePathVehicleTracesHBeginAnalysis = 128,
        ePathVehicleTracesHEndAnalysis = 256, ePathVehicleTracesDirchangeAnalysis = 512
    }
}

/// <summary>Native 3D point of the host (x, y, z), as the engine hands points out.</summary>
public struct AcGePoint3d
{
    public double x, y, z;

    public AcGePoint3d(double x, double y, double z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
