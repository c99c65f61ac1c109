// Replacement of the missing native swept-path engine (ZenvaNex) that 006_VelvoTix wraps,
// written from its callers: generators that step a vehicle composition along a route of
// points with bulges or towards a target point, the analyses built from the steps
// (envelopes, wheel traces) and their offset for the safety buffer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Clipper2Lib;

namespace ZenvaNex
{
    /// <summary>A route vertex: position and the bulge of the segment that starts there.</summary>
    public struct MiteroPointBulgeData
    {
        public AcGePoint3d Position;
        public double Bulge;

        public MiteroPointBulgeData(AcGePoint3d position, double bulge)
        {
            Position = position;
            Bulge = bulge;
        }
    }

    /// <summary>A route made dense: points at short spacing with their running length.</summary>
    internal sealed class DenseRoute
    {
        private readonly List<double> m_x = new List<double>(), m_y = new List<double>(), m_s = new List<double>();

        public DenseRoute(IList<MiteroPointBulgeData> vertices)
        {
            for (int i = 0; i < vertices.Count; i++)
            {
                var p0 = vertices[i].Position;
                if (i == 0)
                {
                    Add(p0.x, p0.y);
                }
                if (i + 1 >= vertices.Count)
                {
                    break;
                }
                var p1 = vertices[i + 1].Position;
                double b = vertices[i].Bulge;
                if (Math.Abs(b) < 1e-9)
                {
                    Add(p1.x, p1.y);
                    continue;
                }
                // arc: centre on the left normal of the chord at h = c/2 * (1 - b^2) / (2b)
                double dx = p1.x - p0.x, dy = p1.y - p0.y, c = Math.Sqrt(dx * dx + dy * dy);
                if (c < 1e-12)
                {
                    continue;
                }
                double h = c / 2 * (1 - b * b) / (2 * b);
                double cx = (p0.x + p1.x) / 2 - dy / c * h, cy = (p0.y + p1.y) / 2 + dx / c * h;
                double r = Math.Sqrt((p0.x - cx) * (p0.x - cx) + (p0.y - cy) * (p0.y - cy));
                double a0 = Math.Atan2(p0.y - cy, p0.x - cx), sweep = 4 * Math.Atan(b);
                int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(sweep) / (Math.PI / 180)));
                for (int k = 1; k <= n; k++)
                {
                    double a = a0 + sweep * k / n;
                    Add(cx + r * Math.Cos(a), cy + r * Math.Sin(a));
                }
            }
        }

        private void Add(double x, double y)
        {
            if (m_x.Count > 0)
            {
                double dx = x - m_x[m_x.Count - 1], dy = y - m_y[m_y.Count - 1];
                double d = Math.Sqrt(dx * dx + dy * dy);
                if (d < 1e-12)
                {
                    return;
                }
                m_s.Add(m_s[m_s.Count - 1] + d);
            }
            else
            {
                m_s.Add(0);
            }
            m_x.Add(x);
            m_y.Add(y);
        }

        public double Length { get { return m_s.Count == 0 ? 0 : m_s[m_s.Count - 1]; } }

        /// <summary>The dense points as vertices with no bulge.</summary>
        public List<MiteroPointBulgeData> Vertices()
        {
            return m_x.Select((x, i) => new MiteroPointBulgeData(new AcGePoint3d(x, m_y[i], 0), 0)).ToList();
        }

        private int Segment(double s)
        {
            int i = m_s.BinarySearch(s);
            if (i < 0)
            {
                i = ~i - 1;
            }
            return Math.Max(0, Math.Min(m_s.Count - 2, i));
        }

        /// <summary>
        /// Position on the route behind 'from' whose point lies at distance 'chord' from (px, py); before its start the route
        /// runs on straight.
        /// </summary>
        public double Behind(double from, double px, double py, double chord)
        {
            double x, y, t;
            At(from, out x, out y, out t);
            double hi = from - Math.Sqrt((x - px) * (x - px) + (y - py) * (y - py)), lo = hi - 2 * chord - 1;
            for (int i = 0; i < 60; i++)
            {
                double mid = (lo + hi) / 2;
                At(mid, out x, out y, out t);
                if ((x - px) * (x - px) + (y - py) * (y - py) > chord * chord)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            return hi;
        }

        public void At(double s, out double x, out double y, out double tangent)
        {
            if (m_x.Count < 2)
            {
                x = m_x.Count == 0 ? 0 : m_x[0];
                y = m_y.Count == 0 ? 0 : m_y[0];
                tangent = 0;
                return;
            }
            int i = Segment(s);
            double t = (s - m_s[i]) / (m_s[i + 1] - m_s[i]);
            x = m_x[i] + t * (m_x[i + 1] - m_x[i]);
            y = m_y[i] + t * (m_y[i + 1] - m_y[i]);
            tangent = Math.Atan2(m_y[i + 1] - m_y[i], m_x[i + 1] - m_x[i]);
        }
    }

    internal sealed class GeneratorData : EngineObject
    {
        public VehicleData Vehicle;
        public readonly List<DynamicVehicleData> Steps = new List<DynamicVehicleData>();
        public List<MiteroPointBulgeData> Segments = new List<MiteroPointBulgeData>();
        public double Step = 1, Speed = 10;
        public bool IsSimulation, IsVertical, HasSpirals;
        public EDriveDirection Direction;
        public ELibraryUnits LibraryUnits;
        public EDrawingUnits DrawingUnits = EDrawingUnits.eUnitless;

        public override IEnumerable<EngineObject> Children()
        {
            return Steps.Cast<EngineObject>().Concat(new EngineObject[] { Vehicle });
        }

        /// <summary>A generator that owns a copy of the composition, posed like start.</summary>
        private static GeneratorData Begin(DynamicVehicleData start, double step, double speed, EDriveDirection direction, out DynamicVehicleData moving)
        {
            var g = new GeneratorData { Step = step > 0 ? step : 1, Speed = speed, Direction = direction, IsVertical = start.IsVertical };
            g.Vehicle = start.Vehicle.Copy();
            g.Vehicle.Owner = g;
            moving = Kinematics.Place(g.Vehicle, 0, 0, 0, null);
            moving.CopyFrom(start);
            foreach (var u in moving.Composition())
            {
                u.IsVertical = start.IsVertical;
            }
            return g;
        }

        private void Record(DynamicVehicleData moving)
        {
            var s = moving.Snapshot();
            s.Owner = this;
            Steps.Add(s);
        }

        /// <summary>Fine sub-step used to integrate between two recorded steps.</summary>
        private double FineStep { get { return Step / Math.Max(1, Math.Ceiling(Step / 0.05)); } }

        /// <summary>
        /// Drives forward along a route: the front wheelbase position follows the route. A vertical
        /// analysis stands the composition on the route (a profile) by its wheels at every step.
        /// </summary>
        public static GeneratorData AlongRoute(VehicleData vehicle, List<MiteroPointBulgeData> vertices, double step, double speed, bool isVertical)
        {
            var route = new DenseRoute(vertices);
            double x, y, t;
            route.At(0, out x, out y, out t);
            var start = Kinematics.Place(vehicle, x, y, t, null);
            start.IsVertical = isVertical;
            DynamicVehicleData moving;
            var g = Begin(start, step, speed, EDriveDirection.eDriveForward, out moving);
            g.Segments = new List<MiteroPointBulgeData>(vertices);
            double fine = g.FineStep, next = g.Step, length = route.Length;
            for (int k = 0; isVertical; k++)
            {
                moving.StandOn(route, Math.Min(k * g.Step, length));
                g.Record(moving);
                if (k * g.Step >= length - 1e-9)
                {
                    return g;
                }
            }
            g.Record(moving);
            int count = (int)Math.Ceiling(length / fine - 1e-9);
            for (int k = 1; k <= count; k++)
            {
                double at = k == count ? length : k * fine;
                route.At(at, out x, out y, out t);
                double heading = moving.Heading, rx = moving.RearX, ry = moving.RearY;
                moving.PullFrontTo(x, y);
                double ds = Math.Sqrt((moving.RearX - rx) * (moving.RearX - rx) + (moving.RearY - ry) * (moving.RearY - ry));
                if (ds > 1e-12)
                {
                    double curvature = DynamicVehicleData.NormalizeAngle(moving.Heading - heading) / ds;
                    moving.Delta = Math.Atan(moving.Vehicle.Wheelbase * curvature);
                }
                if (at >= next - 1e-9 || k == count)
                {
                    g.Record(moving);
                    next += g.Step;
                }
            }
            return g;
        }

        /// <summary>
        /// Drives the bicycle model from start: steering(pose) gives the wanted steering angle or
        /// null to stop; with spirals the steering turns at most at the lock-to-lock rate.
        /// </summary>
        public static GeneratorData Drive(DynamicVehicleData start, double step, double speed, bool hasSpirals, EDriveDirection direction,
            double maxDistance, Func<DynamicVehicleData, double?> steering)
        {
            DynamicVehicleData moving;
            var g = Begin(start, step, speed, direction, out moving);
            g.IsSimulation = true;
            g.HasSpirals = hasSpirals;
            g.Record(moving);
            var v = moving.Vehicle;
            double max = v.MaxSteeringAngle > 0 ? v.MaxSteeringAngle : Math.PI / 4;
            double rate = v.LockToLockTime > 0 && speed > 0 ? 2 * max / v.LockToLockTime : double.PositiveInfinity;
            double fine = g.FineStep, sign = direction == EDriveDirection.eDriveBackward ? -1 : 1, travelled = 0, sinceStep = 0;
            while (travelled < maxDistance)
            {
                double? wanted = steering(moving);
                if (wanted == null)
                {
                    break;
                }
                double target = Math.Max(-max, Math.Min(max, wanted.Value));
                double delta = moving.Delta;
                if (hasSpirals)
                {
                    double change = rate * fine / speed;
                    delta += Math.Max(-change, Math.Min(change, target - delta));
                }
                else
                {
                    delta = target;
                }
                double dTheta = Math.Tan(delta) / v.Wheelbase * fine * sign;
                double mid = moving.Heading + dTheta / 2;
                moving.PlaceRearAt(moving.RearX + sign * fine * Math.Cos(mid), moving.RearY + sign * fine * Math.Sin(mid), moving.Heading + dTheta);
                moving.Delta = delta;
                travelled += fine;
                sinceStep += fine;
                if (sinceStep >= g.Step - 1e-9)
                {
                    g.Record(moving);
                    sinceStep = 0;
                }
            }
            if (sinceStep > 0)
            {
                g.Record(moving);
            }
            return g;
        }

        /// <summary>Drives towards a target point: the leading wheelbase position arrives on it where the steering allows.</summary>
        public static GeneratorData TowardsTarget(DynamicVehicleData start, double step, double speed, bool hasSpirals, EDriveDirection direction,
            AcGePoint3d target)
        {
            bool reverse = direction == EDriveDirection.eDriveBackward;
            double dx0 = target.x - (reverse ? start.RearX : start.X), dy0 = target.y - (reverse ? start.RearY : start.Y);
            double limit = 3 * Math.Sqrt(dx0 * dx0 + dy0 * dy0) + 2 * Math.PI * Math.Max(start.Vehicle.Wheelbase, 1) * 4;
            return Drive(start, step, speed, hasSpirals, direction, limit, d =>
            {
                double wb = d.Vehicle.Wheelbase;
                double px = reverse ? d.RearX : d.X, py = reverse ? d.RearY : d.Y;
                double dx = target.x - px, dy = target.y - py, dist = Math.Sqrt(dx * dx + dy * dy);
                double motion = reverse ? d.Heading + Math.PI : d.Heading;
                double along = dx * Math.Cos(motion) + dy * Math.Sin(motion);
                if (dist < 1e-6 || along <= 0)
                {
                    return null;
                }
                double angle = DynamicVehicleData.NormalizeAngle(Math.Atan2(dy, dx) - motion);
                if (reverse)
                {
                    // pure pursuit of the rear axle: curvature 2 sin(a) / d, against the travel
                    return Math.Atan(-wb * 2 * Math.Sin(angle) / dist);
                }
                // the front axle's circle through the target
                return Math.Atan2(2 * wb * Math.Sin(angle), dist + 2 * wb * Math.Cos(angle));
            });
        }

        /// <summary>Full left, full right and straight drives of a quarter turn from start.</summary>
        public static GeneratorData[] TurnPredictions(DynamicVehicleData start, double speed, double step, bool hasSpirals, EDriveDirection direction)
        {
            var v = start.Vehicle;
            double max = v.MaxSteeringAngle > 0 ? v.MaxSteeringAngle : Math.PI / 4;
            double distance = Math.PI / 2 * v.RearRadius(max);
            return new[] { max, -max, 0.0 }
                .Select(delta => Drive(start, step, speed, hasSpirals, direction, distance, d => delta))
                .ToArray();
        }

        public List<List<AcGePoint3d>> Analysis(EAnalysisType type, uint dragFactor)
        {
            var result = new List<List<AcGePoint3d>>();
            if (Steps.Count == 0)
            {
                return result;
            }
            int units = Steps[0].Composition().Count;
            if ((type & (EAnalysisType.eEnvelopeAnalysis | EAnalysisType.eHatchAnalysis)) != 0)
            {
                for (int u = 0; u < units; u++)
                {
                    var bodies = new PathsD(Steps.Select(s => ToPath(s.Composition()[u].BodyOutline())));
                    result.AddRange(Rings(Simplify(Clipper.Union(bodies, new PathsD(), FillRule.NonZero, Precision), dragFactor)));
                }
            }
            if ((type & EAnalysisType.eWheelsAnalysis) != 0)
            {
                for (int u = 0; u < units; u++)
                {
                    int wheels = Steps[0].Composition()[u].Wheels().Count();
                    for (int w = 0; w < wheels; w++)
                    {
                        result.Add(Steps.Select(s => s.Composition()[u].Wheels().ElementAt(w).Item1).ToList());
                    }
                }
            }
            if ((type & EAnalysisType.eAxisAnalysis) != 0)
            {
                for (int u = 0; u < units; u++)
                {
                    result.Add(Steps.Select(s => new AcGePoint3d(s.Composition()[u].X, s.Composition()[u].Y, 0)).ToList());
                    result.Add(Steps.Select(s => new AcGePoint3d(s.Composition()[u].RearX, s.Composition()[u].RearY, 0)).ToList());
                }
            }
            return result;
        }

        public const int Precision = 4;

        private static PathD ToPath(IEnumerable<AcGePoint3d> points)
        {
            var path = new PathD();
            foreach (var p in points)
            {
                path.Add(new PointD(p.x, p.y));
            }
            return path;
        }

        private static PathsD Simplify(PathsD paths, uint dragFactor)
        {
            return dragFactor == 0 ? paths : Clipper.SimplifyPaths(paths, dragFactor / 1000.0);
        }

        /// <summary>Outer rings as closed point lists (the first point repeated at the end).</summary>
        internal static List<List<AcGePoint3d>> Rings(PathsD paths)
        {
            var list = new List<List<AcGePoint3d>>();
            foreach (var path in paths.Where(p => p.Count > 2 && Clipper.IsPositive(p)))
            {
                var ring = path.Select(p => new AcGePoint3d(p.x, p.y, 0)).ToList();
                ring.Add(ring[0]);
                list.Add(ring);
            }
            return list;
        }

        /// <summary>Grows closed outlines by offset (round corners); doubleSide adds the inner offset too.</summary>
        public static bool OffsetEnvelope(List<List<AcGePoint3d>> envelopes, double offset, List<List<AcGePoint3d>> result, bool doubleSide)
        {
            var paths = new PathsD();
            foreach (var e in envelopes)
            {
                var path = ToPath(e);
                if (path.Count > 1 && Math.Abs(path[0].x - path[path.Count - 1].x) < 1e-12 && Math.Abs(path[0].y - path[path.Count - 1].y) < 1e-12)
                {
                    path.RemoveAt(path.Count - 1);
                }
                if (path.Count < 3)
                {
                    continue;
                }
                if (!Clipper.IsPositive(path))
                {
                    path.Reverse();
                }
                paths.Add(path);
            }
            if (paths.Count == 0)
            {
                return false;
            }
            result.AddRange(Rings(Clipper.InflatePaths(paths, offset, JoinType.Round, EndType.Polygon, 2.0, Precision)));
            if (doubleSide)
            {
                foreach (var inner in Clipper.InflatePaths(paths, -offset, JoinType.Round, EndType.Polygon, 2.0, Precision))
                {
                    result.AddRange(Rings(new PathsD { inner }));
                }
            }
            return result.Count > 0;
        }
    }

    internal sealed class MultipleGeneratorData : EngineObject
    {
        public readonly List<GeneratorData> Generators = new List<GeneratorData>();

        public override IEnumerable<EngineObject> Children() { return Generators; }

        public bool Take(GeneratorData g)
        {
            if (g == null || g.Owner != null)
            {
                return false;
            }
            g.Owner = this;
            return true;
        }
    }

    public unsafe struct ZenvaNexGenerator
    {
        private IntPtr m_handle;

        internal GeneratorData D { get { return (GeneratorData)GCHandle.FromIntPtr(m_handle).Target; } }


        /// <summary>A curve as route vertices: as drawn (points with bulges) or parsed into dense points.</summary>
        public static List<MiteroPointBulgeData> curveToSegmentPoints(AcDbEntity* curve, bool parsed)
        {
            var vertices = HostBridge.RoutePoints(curve);
            return parsed ? new DenseRoute(vertices).Vertices() : vertices;
        }

        public static ZenvaNexGenerator* simulateNoSpiral(double step, AcGePoint3d target, MiteroDynamicVehicle* start, EDriveDirection direction)
        {
            return GeneratorData.TowardsTarget(Native.Get<DynamicVehicleData>(start), step, 0, false, direction, target).As<ZenvaNexGenerator>();
        }

        public static ZenvaNexGenerator* simulateSpiralCurve(double speed, double step, AcGePoint3d target, MiteroDynamicVehicle* start,
            EDriveDirection direction)
        {
            return GeneratorData.TowardsTarget(Native.Get<DynamicVehicleData>(start), step, speed, true, direction, target).As<ZenvaNexGenerator>();
        }

        /// <summary>Three generators: full left, full right and straight.</summary>
        public static bool simulateTurnPredictions(MiteroDynamicVehicle* start, double speed, double step, bool hasSpirals,
            EDriveDirection direction, ZenvaNexGenerator** left, ZenvaNexGenerator** right, ZenvaNexGenerator** straight)
        {
            var d = Native.Get<DynamicVehicleData>(start);
            if (d == null)
            {
                return false;
            }
            var g = GeneratorData.TurnPredictions(d, speed, step, hasSpirals, direction);
            *left = g[0].As<ZenvaNexGenerator>();
            *right = g[1].As<ZenvaNexGenerator>();
            *straight = g[2].As<ZenvaNexGenerator>();
            return true;
        }

        public ulong dynamicVehiclesCount() { return (ulong)D.Steps.Count; }

        public MiteroDynamicVehicle* dynamicVehicleAt(uint index)
        {
            return index < D.Steps.Count ? D.Steps[(int)index].As<MiteroDynamicVehicle>() : null;
        }

        public void clearDynamicVehicles()
        {
            foreach (var s in D.Steps)
            {
                s.Owner = null;
            }
            D.Steps.Clear();
        }

        /// <summary>Appends one step (a top dynamic vehicle with its trailers).</summary>
        public bool setDynamicVehicles(MiteroDynamicVehicle* dynamicVehicle)
        {
            var d = Native.Get<DynamicVehicleData>(dynamicVehicle);
            if (d == null || (d.Owner != null && d.Owner != D))
            {
                return false;
            }
            d.Owner = D;
            D.Steps.Add(d);
            return true;
        }

        public MiteroVehicle* vehicle() { return D.Vehicle == null ? null : D.Vehicle.As<MiteroVehicle>(); }
        public List<MiteroPointBulgeData> segments() { return new List<MiteroPointBulgeData>(D.Segments); }

        public List<MiteroOutline> drawDynamicVehicleAt(uint index)
        {
            return index < D.Steps.Count ? D.Steps[(int)index].Draw(D.Steps[(int)index].Vehicle.DrawFlags, true) : null;
        }

        public bool drawDynamicVehicleAt(uint index, AcDbDatabase* database)
        {
            var curves = drawDynamicVehicleAt(index);
            return curves != null && HostBridge.AddToModelSpace(database, curves);
        }

        public List<List<AcGePoint3d>> generateAnalysis(EAnalysisType type, uint dragFactor) { return D.Analysis(type, dragFactor); }

        public double step() { return D.Step; }
        public bool setStep(double value) { D.Step = value; return value > 0; }
        public double speed() { return D.Speed; }
        public bool setSpeed(double value) { D.Speed = value; return true; }
        public bool isSimulation() { return D.IsSimulation; }
        public bool isVertical() { return D.IsVertical; }
        public bool hasSpirals() { return D.HasSpirals; }
        public EDriveDirection driveDirection() { return D.Direction; }
        public ELibraryUnits libraryUnits() { return D.LibraryUnits; }
        public bool setLibraryUnits(ELibraryUnits value) { D.LibraryUnits = value; return true; }
        public EDrawingUnits drawingUnits() { return D.DrawingUnits; }
        public bool setDrawingUnits(EDrawingUnits value) { D.DrawingUnits = value; return true; }
    }

    public unsafe struct ZenvaNexMultipleGenerator
    {
        private IntPtr m_handle;

        internal MultipleGeneratorData D { get { return (MultipleGeneratorData)GCHandle.FromIntPtr(m_handle).Target; } }

        public bool addGenerator(ZenvaNexGenerator* generator)
        {
            var g = Native.Get<GeneratorData>(generator);
            if (!D.Take(g))
            {
                return false;
            }
            D.Generators.Add(g);
            return true;
        }

        public bool insertGeneratorAt(uint index, ZenvaNexGenerator* generator)
        {
            var g = Native.Get<GeneratorData>(generator);
            if (index > D.Generators.Count || !D.Take(g))
            {
                return false;
            }
            D.Generators.Insert((int)index, g);
            return true;
        }

        public bool removeGeneratorAt(uint index)
        {
            if (index >= D.Generators.Count)
            {
                return false;
            }
            D.Generators[(int)index].Owner = null;
            D.Generators.RemoveAt((int)index);
            return true;
        }

        public void clearGenerators()
        {
            foreach (var g in D.Generators)
            {
                g.Owner = null;
            }
            D.Generators.Clear();
        }

        public ZenvaNexGenerator* generatorAt(uint index)
        {
            return index < D.Generators.Count ? D.Generators[(int)index].As<ZenvaNexGenerator>() : null;
        }

        /// <summary>Steps of all generators together.</summary>
        public ulong dynamicVehiclesCount() { return (ulong)D.Generators.Sum(g => g.Steps.Count); }

        public static bool offsetEnvelope(List<List<AcGePoint3d>> envelopes, double offset, List<List<AcGePoint3d>> result, bool doubleSide)
        {
            return GeneratorData.OffsetEnvelope(envelopes, offset, result, doubleSide);
        }
    }
}
