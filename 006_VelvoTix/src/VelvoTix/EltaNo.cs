/*
 * Exposes native entity objects to managed AutoCAD code and adds a set of unit, angle and
 * point-list conversions. ZenvaNexEntityMgd and ZenvaNexGraphMgd each keep an unmanaged pointer in
 * the AutoCAD Entity base and recover it with GetImpObj. Every getter and setter then forwards to
 * a Module1 function. Managed enums cross by integer cast, and AutoCAD wrappers such as Entity and
 * Color are handed over as raw unmanaged pointers. Native booleans come back as one byte, which is
 * why results are marshalled as U1. MiteroUtils is stateless apart from the two helpers that call
 * into Module1.
 */
using System;
using System.Runtime;
using Autodesk.AutoCAD.EditorInput;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using b;

namespace VelvoTix
{
    [Wrapper("ZenvaNexEntity")]
    public partial class ZenvaNexEntityMgd : Entity
    {
        /// <summary>
        /// The pointer and autoDelete flag go straight to the Entity base, which keeps them. The
        /// constructor is internal, so instances come from wrapping code inside this assembly
        /// rather than from callers.
        /// </summary>
        internal ZenvaNexEntityMgd(IntPtr unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
            : base(unmanagedPointer, autoDelete)
        {
        }

        /// <summary>
        /// Reinterprets the base's UnmanagedObject as the native entity type. Every method below
        /// starts here, so the wrapper must not be disposed when any of them is called.
        /// </summary>
        internal unsafe ZenvaNex.ZenvaNexEntity* GetImpObj()
        {
            return (ZenvaNex.ZenvaNexEntity*)(void*)base.UnmanagedObject;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool initialize(Entity routeCurve, double step, double speed, MiteroVehicleMgd pVehicle, ESweptPathType spType, ELibraryUnits libUnits, EDrawingUnits dwgUnits)
        {
            // routeCurve is cast to DisposableWrapper and its pointer is passed as an AcDbEntity,
            // so a null routeCurve or pVehicle throws NullReferenceException before native code
            // runs. The three enums travel by integer value, so managed and native members must
            // keep the same numbers.
            return Module1.azd(GetImpObj(), (AcDbEntity*)((DisposableWrapper)routeCurve).UnmanagedObject.ToPointer(), step, speed, Module1.aze(pVehicle.UnmanagedObject), (ZenvaNex.ESweptPathType)(int)spType, (ZenvaNex.ELibraryUnits)(int)libUnits, (ZenvaNex.EDrawingUnits)(int)dwgUnits);
        }

        public unsafe MiteroVehicleMgd vehicle()
        {
            // This is the same native call generatorsCount uses. With no generators there is no
            // vehicle to report, so null is returned.
            if (Module1.azc(GetImpObj()) == 0)
            {
                return null;
            }
            // Only generator index 0 is consulted, so with several generators the first one's
            // vehicle is returned, in a new wrapper object on every call.
            return new MiteroVehicleMgd(Module1.azb((ZenvaNex.ZenvaNexGenerator*)Module1.aza(GetImpObj(), 0uL)), true, false);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setDragFactor(uint dragFactor)
        {
            // The uint is narrowed to a byte before crossing, so only the low 8 bits survive. For
            // example, 300 arrives as 44 (300 − 256), and 256 arrives as 0, while dragFactor still
            // reports a uint.
            return Module1.ayv(GetImpObj(), (byte)dragFactor);
        }

        public unsafe uint dragFactor()
        {
            return Module1.ayu(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setAnalysisType(EAnalysisType type)
        {
            return Module1.ayt(GetImpObj(), (ZenvaNex.EAnalysisType)(int)type);
        }

        public unsafe EAnalysisType analysisType()
        {
            return (EAnalysisType)Module1.ays(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool drawVehicles()
        {
            return Module1.ayr(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool drawVehicleAt(uint index)
        {
            return Module1.ayq(GetImpObj(), index);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool clearDrawnVehicles()
        {
            return Module1.ayp(GetImpObj());
        }

        public unsafe uint generatorsCount()
        {
            return (uint)Module1.azc(GetImpObj());
        }

        public unsafe uint dynamicStepsCount()
        {
            // This overload asks the entity as a whole, while the indexed overload below first
            // looks up one generator.
            return (uint)Module1.ayl(GetImpObj());
        }

        public unsafe uint dynamicStepsCount(uint genIndex)
        {
            ZenvaNex.ZenvaNexGenerator* generator = Module1.ayo(Module1.ayn(GetImpObj()), genIndex);
            // A null lookup result is reported as zero steps rather than dereferenced, so callers
            // cannot tell a missing generator from one with no steps.
            if (generator == null)
            {
                return 0u;
            }
            return (uint)Module1.aym(generator);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setVehicleGraphics(EDrawFlags flags)
        {
            return Module1.aya(GetImpObj(), (ZenvaNex.EDrawFlags)(int)flags);
        }

        public unsafe EDrawFlags vehicleGraphics()
        {
            return (EDrawFlags)Module1.axz(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool addGenerator(ZenvaNexGeneratorMgd generator)
        {
            // The generator's IntPtr is passed as is, so a null generator throws
            // NullReferenceException here.
            return Module1.axw(GetImpObj(), generator.UnmanagedObject);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool removeLastGenerator()
        {
            return Module1.axv(GetImpObj());
        }

        public unsafe MiteroGeneratorInfo generatorInfo(uint genIndex)
        {
            // Unlike dynamicStepsCount, this does not check for null, so an index that is out of
            // range is passed straight to MiteroGeneratorInfo.
            return new MiteroGeneratorInfo(Module1.ayo(Module1.ayn(GetImpObj()), genIndex));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool clashesEnabled()
        {
            // clashesEnabled, setClashesEnabled and hasEnabledOperation all act on the object
            // returned by Module1.axt, not on the entity directly.
            return Module1.axu(Module1.axt(GetImpObj()));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setClashesEnabled([MarshalAs(UnmanagedType.U1)] bool clashesEnabled)
        {
            return Module1.axs(Module1.axt(GetImpObj()), clashesEnabled);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool hasEnabledOperation()
        {
            return Module1.axo(Module1.axt(GetImpObj()));
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setEnvelopeColor(Color color)
        {
            // Each of the six colour setters passes the Color's unmanaged AcCmColor pointer, so a
            // null Color throws before the native call. This class exposes no matching colour
            // getters.
            return Module1.awv(GetImpObj(), (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setAxlesTrailsColor(Color color)
        {
            return Module1.awu(GetImpObj(), (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setVehicleColor(Color color)
        {
            return Module1.awt(GetImpObj(), (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setRouteColor(Color color)
        {
            return Module1.aws(GetImpObj(), (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setHatchColor(Color color)
        {
            return Module1.awr(GetImpObj(), (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setEnvelopeBufferColor(Color color)
        {
            return Module1.awq(GetImpObj(), (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        public unsafe double hatchTransparency()
        {
            return Module1.awk(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setHatchTransparency(double transparency)
        {
            return Module1.awj(GetImpObj(), transparency);
        }

        public unsafe double envelopeBufferOffset()
        {
            return Module1.awg(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setEnvelopeBufferOffset(double bufferOffset)
        {
            return Module1.awf(GetImpObj(), bufferOffset);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setExtractType(EAnalysisType type)
        {
            // This takes the same EAnalysisType enum as setAnalysisType but calls a different
            // native function, so the two settings go through separate native calls.
            return Module1.awe(GetImpObj(), (ZenvaNex.EAnalysisType)(int)type);
        }

        public unsafe EAnalysisType extractType()
        {
            return (EAnalysisType)Module1.awd(GetImpObj());
        }

        public unsafe double guidedPathOffset()
        {
            return Module1.awa(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setGuidedPathOffset(double guidedPathOffset)
        {
            return Module1.avz(GetImpObj(), guidedPathOffset);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool isGuidedPathReversed()
        {
            return Module1.avy(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setIsGuidedPathReversed([MarshalAs(UnmanagedType.U1)] bool isReversed)
        {
            return Module1.avx(GetImpObj(), isReversed);
        }
    }

    [Wrapper("ZenvaNexGraph")]
    public partial class ZenvaNexGraphMgd : Entity
    {
        /// <summary>
        /// Follows the same wrapping pattern as ZenvaNexEntityMgd. The base Entity holds the
        /// pointer, and GetImpObj reinterprets it as the native graph.
        /// </summary>
        internal ZenvaNexGraphMgd(IntPtr unmanagedPointer, [MarshalAs(UnmanagedType.U1)] bool autoDelete)
            : base(unmanagedPointer, autoDelete)
        {
        }

        internal unsafe ZenvaNex.ZenvaNexGraph* GetImpObj()
        {
            return (ZenvaNex.ZenvaNexGraph*)(void*)base.UnmanagedObject;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool update()
        {
            return Module1.avu(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setXScale(double xScale)
        {
            return Module1.avq(GetImpObj(), xScale);
        }

        public unsafe double xScale()
        {
            return Module1.avp(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setYScale(double yScale)
        {
            return Module1.avo(GetImpObj(), yScale);
        }

        public unsafe double yScale()
        {
            return Module1.avn(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setColor(uint compositionIndex, Color color)
        {
            // Unlike setViewColor, this colour is keyed by compositionIndex, which is passed
            // through unchanged.
            return Module1.avm(GetImpObj(), compositionIndex, (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setViewColor(Color color)
        {
            return Module1.avj(GetImpObj(), (AcCmColor*)((DisposableWrapper)color).UnmanagedObject.ToPointer());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setLabelsHeight(double height)
        {
            return Module1.avh(GetImpObj(), height);
        }

        public unsafe double labelsHeight()
        {
            return Module1.avg(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setLabelFlags(int flags)
        {
            // The flags are a plain int with no managed enum, so no value is checked on the
            // managed side.
            return Module1.avf(GetImpObj(), flags);
        }

        public unsafe int labelFlags()
        {
            return Module1.ave(GetImpObj());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool setSpeedUnits(ESpeedUnits speedUnits)
        {
            return Module1.avd(GetImpObj(), (ZenvaNex.ESpeedUnits)(int)speedUnits);
        }

        public unsafe ESpeedUnits speedUnits()
        {
            return (ESpeedUnits)Module1.avc(GetImpObj());
        }
    }

    public static partial class MiteroUtils
    {
        /// <summary>
        /// Copies each JSON point into a new Point3d, keeping the order and casting X, Y and Z to
        /// double. An empty list gives an empty list, and a null list throws from the foreach.
        /// </summary>
        public static List<Point3d> ToAcPoint3d(List<TellaVan.JsonMiteroPoint3d> jsonPoints)
        {
            List<Point3d> point3ds = new List<Point3d>();
            foreach (TellaVan.JsonMiteroPoint3d jsonPoint in jsonPoints)
            {
                Point3d item = new Point3d((double)jsonPoint.X, (double)jsonPoint.Y, (double)jsonPoint.Z);
                point3ds.Add(item);
            }
            return point3ds;
        }

        public static List<TellaVan.JsonMiteroPoint3d> ToJsonPoint3d(List<Point3d> acPoints)
        {
            List<TellaVan.JsonMiteroPoint3d> jsonMiteroPoint3ds = new List<TellaVan.JsonMiteroPoint3d>();
            foreach (Point3d acPoint in acPoints)
            {
                // Each Point3d is handed to the JsonMiteroPoint3d constructor, so the reverse
                // conversion depends on that constructor's copy of the coordinates.
                TellaVan.JsonMiteroPoint3d item = new TellaVan.JsonMiteroPoint3d(acPoint);
                jsonMiteroPoint3ds.Add(item);
            }
            return jsonMiteroPoint3ds;
        }

        public static double ToRadians(double degrees)
        {
            // For example, 180 degrees gives π, and 90 degrees gives about 1.5708.
            return degrees * Math.PI / 180;
        }

        public static double ToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        public static ulong GenerateRandomId()
        {
            return Module1.bgn();
        }

        public static double MetersPerSecond(double KilometersPerHour)
        {
            // 3.6 is 3600 s per hour divided by 1000 m per km, so 90 km/h gives 25 m/s. Each
            // parameter is named after a sibling method, yet it holds the input unit.
            return KilometersPerHour / 3.6;
        }

        public static double FeetPerSecond(double MilesPerHour)
        {
            // This uses 5280 ft per mile and 3600 s per hour, so 60 mph gives 316800 / 3600 = 88
            // ft/s.
            return MilesPerHour * 5280 / 3600;
        }

        public static double KilometersPerHour(double MetersPerSecond)
        {
            // This is the inverse of MetersPerSecond, so 25 m/s gives 90 km/h.
            return MetersPerSecond * 3.6;
        }

        public static double MilesPerHour(double FeetPerSecond)
        {
            // This is the inverse of FeetPerSecond, so 88 ft/s gives 60 mph.
            return FeetPerSecond * 3600 / 5280;
        }

        public static double ScaleFactor([MarshalAs(UnmanagedType.U1)] bool isMetric, EDrawingUnits toUnits)
        {
            // The factor is computed natively from isMetric and the target drawing units, and the
            // enum crosses by integer value.
            return Module1.bgm(isMetric, (ZenvaNex.EDrawingUnits)(int)toUnits);
        }
    }

    public partial class MiteroTranslatorMgd
    {
        public MiteroTranslatorMgd()
        {
        }
    }
}
