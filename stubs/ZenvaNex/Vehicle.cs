// Replacement of the missing native swept-path engine (ZenvaNex) that 006_VelvoTix wraps,
// written from its callers: vehicle data (vehicles, axle groups, axles, wheels, couplings,
// steering limit, libraries) and the bicycle model.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenvaNex
{
    internal sealed class WheelData : EngineObject
    {
        public double TireWidth, TireDiameter, Offset;
        public EWheelPosition Position;

        public WheelData Copy()
        {
            return new WheelData { TireWidth = TireWidth, TireDiameter = TireDiameter, Offset = Offset, Position = Position };
        }
    }

    internal sealed class AxleData : EngineObject
    {
        public readonly List<WheelData> Wheels = new List<WheelData>();
        public double Wheeltrack, Offset;
        public ulong Id = Module1.bgn();
        public EAxlePosition Position;
        public bool IsFixed = true;

        public override IEnumerable<EngineObject> Children() { return Wheels; }

        public AxleData Copy()
        {
            var a = new AxleData { Wheeltrack = Wheeltrack, Offset = Offset, Position = Position, IsFixed = IsFixed };
            foreach (var w in Wheels)
            {
                var c = w.Copy();
                c.Owner = a;
                a.Wheels.Add(c);
            }
            return a;
        }

        /// <summary>Lateral distance of a wheel's centre from the axle centre.</summary>
        public double WheelCentre(WheelData w)
        {
            return Wheeltrack / 2 + w.Offset;
        }

        public double WheelsWidth(EWheelPosition position)
        {
            double lo = double.MaxValue, hi = double.MinValue;
            foreach (var w in Wheels.Where(w => w.Position == position))
            {
                lo = Math.Min(lo, w.Offset - w.TireWidth / 2);
                hi = Math.Max(hi, w.Offset + w.TireWidth / 2);
            }
            return hi < lo ? 0 : hi - lo;
        }
    }

    internal sealed class AxlesData : EngineObject
    {
        public readonly List<AxleData> Axles = new List<AxleData>();

        public override IEnumerable<EngineObject> Children() { return Axles; }

        public double MaxTrack { get { return Axles.Count == 0 ? 0 : Axles.Max(a => a.Wheeltrack); } }

        /// <summary>Half the width over the outer edges of the wheels.</summary>
        public double HalfWheelsWidth
        {
            get
            {
                double half = 0;
                foreach (var a in Axles)
                {
                    foreach (var w in a.Wheels)
                    {
                        half = Math.Max(half, a.WheelCentre(w) + w.TireWidth / 2);
                    }
                }
                return half;
            }
        }

        public double MaxTireWidth
        {
            get { return Axles.SelectMany(a => a.Wheels).Select(w => w.TireWidth).DefaultIfEmpty(0).Max(); }
        }
    }

    internal sealed class CouplingData : EngineObject
    {
        public ECouplingPosition Position;
        public bool IsEnabled;
        public double Offset, MaxVAngle, MaxHAngle, Radius, GroundOffset;

        public void CopyFrom(CouplingData c)
        {
            IsEnabled = c.IsEnabled;
            Offset = c.Offset;
            MaxVAngle = c.MaxVAngle;
            MaxHAngle = c.MaxHAngle;
            Radius = c.Radius;
            GroundOffset = c.GroundOffset;
        }
    }

    internal sealed class VehicleData : EngineObject
    {
        /// <summary>Vehicle types from this value up are trailers: they have no front axle.</summary>
        public const int FirstTrailerType = 1000;

        public ulong Id = Module1.bgn();
        public int Type;
        public ESteeringType SteeringType;
        public EDrawFlags DrawFlags = EDrawFlags.eAll;
        public double Wheelbase, Width, FrontOverhang, RearOverhang;
        public double BodyMaxHeight, BodyMinGroundOffset, BodyCabinLength, BodyChassisWidth, LockToLockTime;
        public double SteeringLimitValue;
        public ESteeringLimit SteeringLimitType = ESteeringLimit.eCurbToCurbRadius;
        public double MaxSteeringAngleOverride;
        public string Name = "", Description = "", CompositionName = "", ProfileBlockName = "";
        public List<AcGePoint3d> HorizontalBody = new List<AcGePoint3d>(), VerticalBody = new List<AcGePoint3d>();
        public readonly AxlesData FrontAxles = new AxlesData(), RearAxles = new AxlesData();
        public readonly CouplingData FrontCoupling = new CouplingData { Position = ECouplingPosition.eFrontCoupling };
        public readonly CouplingData RearCoupling = new CouplingData { Position = ECouplingPosition.eRearCoupling };
        public VehicleData Child;
        public VehicleData Parent;

        public VehicleData()
        {
            FrontAxles.Owner = this;
            RearAxles.Owner = this;
            FrontCoupling.Owner = this;
            RearCoupling.Owner = this;
        }

        public override IEnumerable<EngineObject> Children()
        {
            return new EngineObject[] { FrontAxles, RearAxles, FrontCoupling, RearCoupling, Child };
        }

        public bool IsTrailer { get { return Type >= FirstTrailerType; } }

        public List<VehicleData> Composition()
        {
            var list = new List<VehicleData>();
            for (var v = this; v != null; v = v.Child)
            {
                list.Add(v);
            }
            return list;
        }

        /// <summary>Track of the steered (front) axles, else of the rear ones.</summary>
        public double FrontTrack { get { return FrontAxles.Axles.Count > 0 ? FrontAxles.MaxTrack : RearAxles.MaxTrack; } }
        public double RearTrack { get { return RearAxles.Axles.Count > 0 ? RearAxles.MaxTrack : FrontAxles.MaxTrack; } }

        public double InnerWheelbase
        {
            get { return Wheelbase - Math.Max(FrontAxles.MaxTireWidth, RearAxles.MaxTireWidth) / 2; }
        }

        public double Length(bool forComposition)
        {
            if (!forComposition)
            {
                return Wheelbase + FrontOverhang + RearOverhang;
            }
            // Laid straight along X: front of the first body to the rear of the last one.
            var pose = Kinematics.Place(this, 0, 0, 0, null);
            double front = double.MinValue, rear = double.MaxValue;
            foreach (var u in pose.Composition())
            {
                foreach (var p in u.BodyOutline())
                {
                    front = Math.Max(front, p.x);
                    rear = Math.Min(rear, p.x);
                }
            }
            return front - rear;
        }

        public double MaxSteeringAngle
        {
            get
            {
                if (MaxSteeringAngleOverride > 0)
                {
                    return MaxSteeringAngleOverride;
                }
                return CalcMaxSteeringAngle(SteeringLimitValue, SteeringLimitType);
            }
        }

        /// <summary>Rear-axle-centre radius of the bicycle model at steering angle delta.</summary>
        public double RearRadius(double delta)
        {
            return Wheelbase / Math.Tan(delta);
        }

        /// <summary>Steering angle for a given steering-limit value.</summary>
        public double CalcMaxSteeringAngle(double value, ESteeringLimit kind)
        {
            if (value <= 0 || Wheelbase <= 0)
            {
                return 0;
            }
            switch (kind)
            {
                case ESteeringLimit.eSteeringAngle:
                    return value;
                case ESteeringLimit.eMaximumWheelAngle:
                    // the inner front wheel turns most: R = wb / tan(inner) + track / 2
                    return Math.Atan(Wheelbase / (Wheelbase / Math.Tan(value) + FrontTrack / 2));
                case ESteeringLimit.eCurbToCurbRadius:
                    return CalcMaxSteeringAngle(value, ECalculatedRadiusOrAngle.eCurbToCurb);
                default:
                    return CalcMaxSteeringAngle(value, ECalculatedRadiusOrAngle.eWallToWall);
            }
        }

        /// <summary>Steering angle at which the radius of the given kind equals value.</summary>
        public double CalcMaxSteeringAngle(double value, ECalculatedRadiusOrAngle kind)
        {
            double rear;
            switch (kind)
            {
                case ECalculatedRadiusOrAngle.eMinimum:
                    rear = value + RearTrack / 2;
                    break;
                case ECalculatedRadiusOrAngle.eCentral:
                    rear = Math.Sqrt(Math.Max(0, value * value - Wheelbase * Wheelbase));
                    break;
                case ECalculatedRadiusOrAngle.eCurbToCurb:
                    rear = Math.Sqrt(Math.Max(0, value * value - Wheelbase * Wheelbase)) - FrontAxles.HalfWheelsWidth;
                    break;
                default:
                    double ahead = Wheelbase + FrontOverhang;
                    rear = Math.Sqrt(Math.Max(0, value * value - ahead * ahead)) - Width / 2;
                    break;
            }
            return rear <= 0 ? Math.PI / 2 : Math.Atan(Wheelbase / rear);
        }

        /// <summary>Radius (isRadius) or wheel angle of the given kind at steering angle delta.</summary>
        public double RadiusOrAngle(double delta, ECalculatedRadiusOrAngle kind, bool isRadius)
        {
            double sign = delta < 0 ? -1 : 1;
            delta = Math.Abs(delta);
            if (delta < 1e-12)
            {
                return isRadius ? double.PositiveInfinity : 0;
            }
            double rear = RearRadius(delta);
            double across, along;
            switch (kind)
            {
                case ECalculatedRadiusOrAngle.eMinimum:
                    if (isRadius)
                    {
                        return sign * (rear - RearTrack / 2);
                    }
                    across = rear - FrontTrack / 2;
                    along = Wheelbase;
                    break;
                case ECalculatedRadiusOrAngle.eCentral:
                    across = rear;
                    along = Wheelbase;
                    break;
                case ECalculatedRadiusOrAngle.eCurbToCurb:
                    across = rear + (isRadius ? FrontAxles.HalfWheelsWidth : FrontTrack / 2);
                    along = Wheelbase;
                    break;
                default:
                    across = rear + Width / 2;
                    along = Wheelbase + FrontOverhang;
                    break;
            }
            return sign * (isRadius ? Math.Sqrt(across * across + along * along) : Math.Atan2(along, across));
        }

        public EVehicleError Validate()
        {
            var e = EVehicleError.eErrorNone;
            if (string.IsNullOrWhiteSpace(Name))
            {
                e |= EVehicleError.eInvalidName;
            }
            if ((Child != null || Parent != null) && string.IsNullOrWhiteSpace(CompositionName))
            {
                e |= EVehicleError.eInvalidCompositionName;
            }
            if (Wheelbase <= 0 || FrontOverhang < 0 || RearOverhang < 0)
            {
                e |= EVehicleError.eInvalidWheelbase;
            }
            if (Width <= 0 || FrontAxles.MaxTrack > Width || RearAxles.MaxTrack > Width)
            {
                e |= EVehicleError.eInvalidWidth;
            }
            if (!IsTrailer)
            {
                double max = MaxSteeringAngle;
                if (!(max > 0 && max < Math.PI / 2))
                {
                    e |= EVehicleError.eInvalidSteeringValue;
                }
                if (LockToLockTime <= 0)
                {
                    e |= EVehicleError.eInvalidLockToLockTime;
                }
            }
            if (BodyMaxHeight < 0 || (BodyMaxHeight > 0 && BodyMaxHeight <= BodyMinGroundOffset))
            {
                e |= EVehicleError.eInvalidBodyHeight;
            }
            if (BodyMinGroundOffset < 0)
            {
                e |= EVehicleError.eInvalidGroundOffset;
            }
            return e;
        }

        /// <summary>
        /// Reverse driving is offered for a single unit or a unit with one trailer; longer
        /// compositions jack-knife.
        /// </summary>
        public bool IsReverseDriveApplicable { get { return Composition().Count <= 2; } }

        /// <summary>Deep copy of this unit and the units it tows.</summary>
        public VehicleData Copy()
        {
            var v = new VehicleData
            {
                Id = Id, Type = Type, SteeringType = SteeringType, DrawFlags = DrawFlags, Wheelbase = Wheelbase, Width = Width,
                FrontOverhang = FrontOverhang, RearOverhang = RearOverhang, BodyMaxHeight = BodyMaxHeight,
                BodyMinGroundOffset = BodyMinGroundOffset, BodyCabinLength = BodyCabinLength, BodyChassisWidth = BodyChassisWidth,
                LockToLockTime = LockToLockTime, SteeringLimitValue = SteeringLimitValue, SteeringLimitType = SteeringLimitType,
                MaxSteeringAngleOverride = MaxSteeringAngleOverride, Name = Name, Description = Description,
                CompositionName = CompositionName, ProfileBlockName = ProfileBlockName,
                HorizontalBody = new List<AcGePoint3d>(HorizontalBody), VerticalBody = new List<AcGePoint3d>(VerticalBody),
            };
            CopyAxles(FrontAxles, v.FrontAxles);
            CopyAxles(RearAxles, v.RearAxles);
            v.FrontCoupling.CopyFrom(FrontCoupling);
            v.RearCoupling.CopyFrom(RearCoupling);
            if (Child != null)
            {
                v.Child = Child.Copy();
                v.Child.Parent = v;
                v.Child.Owner = v;
            }
            return v;
        }

        private static void CopyAxles(AxlesData from, AxlesData to)
        {
            foreach (var a in from.Axles)
            {
                var c = a.Copy();
                c.Owner = to;
                to.Axles.Add(c);
            }
        }
    }

    internal sealed class LibraryData : EngineObject
    {
        public readonly List<VehicleData> Vehicles = new List<VehicleData>();
        public ulong Id = Module1.bgn();
        public bool IsBuildIn, IsChecked;
        public ELibraryUnits Units;
        public string Name = "", Description = "", Country = "";

        public override IEnumerable<EngineObject> Children() { return Vehicles; }
    }

    internal sealed class LibraryCollectionData : EngineObject
    {
        public readonly List<LibraryData> Libraries = new List<LibraryData>();

        public override IEnumerable<EngineObject> Children() { return Libraries; }
    }

    /// <summary>Native vehicle (opaque; reached through Module1).</summary>
    public struct MiteroVehicle { }

    /// <summary>Native coupling (opaque; reached through Module1).</summary>
    public struct MiteroCoupling { }

    /// <summary>Native vehicle library (opaque; reached through the device_ functions).</summary>
    public struct MiteroVehicleLibrary { }

    public struct MiteroVehicleLibraryCollection { }

    public unsafe struct MiteroWheel
    {
        private IntPtr m_handle;

        private WheelData D { get { return (WheelData)System.Runtime.InteropServices.GCHandle.FromIntPtr(m_handle).Target; } }

        public static MiteroWheel* create(EWheelPosition position)
        {
            return new WheelData { Position = position }.As<MiteroWheel>();
        }


        public double tireWidth() { return D.TireWidth; }
        public bool setTireWidth(double value) { D.TireWidth = value; return true; }
        public double tireDiameter() { return D.TireDiameter; }
        public bool setTireDiameter(double value) { D.TireDiameter = value; return true; }
        public double offset() { return D.Offset; }
        public bool setOffset(double value) { D.Offset = value; return true; }
        public EWheelPosition wheelPosition() { return D.Position; }
        public bool setWheelPosition(EWheelPosition value) { D.Position = value; return true; }
    }

    public unsafe struct MiteroAxle
    {
        private IntPtr m_handle;

        private AxleData D { get { return (AxleData)System.Runtime.InteropServices.GCHandle.FromIntPtr(m_handle).Target; } }

        public static MiteroAxle* create(EAxlePosition position, bool isFixed)
        {
            return new AxleData { Position = position, IsFixed = isFixed }.As<MiteroAxle>();
        }


        public ulong wheelsCount() { return (ulong)D.Wheels.Count; }

        public MiteroWheel* wheelAt(ulong index)
        {
            return index < (ulong)D.Wheels.Count ? D.Wheels[(int)index].As<MiteroWheel>() : null;
        }

        public bool addWheel(MiteroWheel* wheel)
        {
            var w = Native.Get<WheelData>(wheel);
            if (w == null || w.Owner != null)
            {
                return false;
            }
            w.Owner = D;
            D.Wheels.Add(w);
            return true;
        }

        public bool removeWheelAt(ulong index)
        {
            if (index >= (ulong)D.Wheels.Count)
            {
                return false;
            }
            D.Wheels[(int)index].Owner = null;
            D.Wheels.RemoveAt((int)index);
            return true;
        }

        public double wheeltrack() { return D.Wheeltrack; }
        public bool setWheeltrack(double value) { D.Wheeltrack = value; return true; }
        public ulong id() { return D.Id; }
        public bool setId(ulong value) { D.Id = value; return true; }
        public double offset() { return D.Offset; }
        public bool setOffset(double value) { D.Offset = value; return true; }
        public EAxlePosition axlePosition() { return D.Position; }
        public bool setAxlePosition(EAxlePosition value) { D.Position = value; return true; }
        public bool isFixedAxle() { return D.IsFixed; }
        public bool setFixedAxle(bool value) { D.IsFixed = value; return true; }
        public double wheelsWidth(EWheelPosition position) { return D.WheelsWidth(position); }
    }

    public unsafe struct MiteroAxles
    {
        private IntPtr m_handle;

        private AxlesData D { get { return (AxlesData)System.Runtime.InteropServices.GCHandle.FromIntPtr(m_handle).Target; } }


        public ulong axlesCount() { return (ulong)D.Axles.Count; }

        public MiteroAxle* axleAt(ulong index)
        {
            return index < (ulong)D.Axles.Count ? D.Axles[(int)index].As<MiteroAxle>() : null;
        }

        public bool addAxle(MiteroAxle* axle)
        {
            var a = Native.Get<AxleData>(axle);
            if (a == null || a.Owner != null)
            {
                return false;
            }
            a.Owner = D;
            D.Axles.Add(a);
            return true;
        }

        public bool removeAxleAt(ulong index)
        {
            if (index >= (ulong)D.Axles.Count)
            {
                return false;
            }
            D.Axles[(int)index].Owner = null;
            D.Axles.RemoveAt((int)index);
            return true;
        }

        /// <summary>Removes every axle and returns how many were removed.</summary>
        public ulong removeAllAxles()
        {
            ulong count = (ulong)D.Axles.Count;
            foreach (var a in D.Axles)
            {
                a.Owner = null;
            }
            D.Axles.Clear();
            return count;
        }
    }
}
