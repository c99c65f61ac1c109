// Replacement of the missing native swept-path engine (ZenvaNex) that 006_VelvoTix wraps,
// written from its callers: the vehicle in a pose (dynamic vehicle), its outline curves and
// the kinematics that move a composition (bicycle model for the tractor, a tractrix follower
// for the rear axle and for every trailer behind its coupling).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ZenvaNex
{
    /// <summary>One curve that the engine draws: points with bulges, open or closed.</summary>
    public sealed class MiteroOutline
    {
        public List<AcGePoint3d> Points = new List<AcGePoint3d>();
        public List<double> Bulges = new List<double>();
        public bool Closed;
        /// <summary>Style slot of an entity's display: 0 envelope, 1 axle trails, 2 vehicle, 3 route, 4 hatch, 5 envelope buffer.</summary>
        public int Style;

        /// <summary>The outline as straight pieces only (arcs split up), closed ones ending on their first point.</summary>
        public List<AcGePoint3d> Tessellated()
        {
            var vertices = Points.Select((p, i) => new MiteroPointBulgeData(p, Bulges[i])).ToList();
            if (Closed && vertices.Count > 0)
            {
                vertices.Add(new MiteroPointBulgeData(Points[0], 0));
            }
            return new DenseRoute(vertices).Vertices().Select(v => v.Position).ToList();
        }
    }

    internal sealed class DynamicVehicleData : EngineObject
    {
        public VehicleData Vehicle;
        /// <summary>Front wheelbase position (centre of the front axle group, or the hitch of a trailer).</summary>
        public double X, Y;
        public double Heading, Delta, Articulation;
        public bool IsVertical;
        public DynamicVehicleData Child, Parent;

        public override IEnumerable<EngineObject> Children() { yield return Child; }

        public double Cos { get { return Math.Cos(Heading); } }
        public double Sin { get { return Math.Sin(Heading); } }

        public double RearX { get { return X - Vehicle.Wheelbase * Cos; } }
        public double RearY { get { return Y - Vehicle.Wheelbase * Sin; } }

        /// <summary>Point at 'along' ahead of the front wheelbase position and 'left' to its left.</summary>
        public AcGePoint3d Local(double along, double left)
        {
            return new AcGePoint3d(X + along * Cos - left * Sin, Y + along * Sin + left * Cos, 0);
        }

        public List<DynamicVehicleData> Composition()
        {
            var list = new List<DynamicVehicleData>();
            for (var d = this; d != null; d = d.Child)
            {
                list.Add(d);
            }
            return list;
        }

        /// <summary>Rear coupling point, where the next unit is hitched: its offset is measured back from the front wheelbase position.</summary>
        public AcGePoint3d RearCouplingPoint()
        {
            return Local(-Vehicle.RearCoupling.Offset, 0);
        }

        /// <summary>Side of a vertical unit that is up: the left of its heading, or the right when it drives towards -X.</summary>
        public double Up { get { return Cos >= 0 ? 1 : -1; } }

        /// <summary>Radius of the wheels a unit stands on in a vertical analysis (front ones, or rear ones of a trailer).</summary>
        public double WheelRadius
        {
            get
            {
                var axles = Vehicle.FrontAxles.Axles.Count > 0 ? Vehicle.FrontAxles : Vehicle.RearAxles;
                return axles.Axles.SelectMany(a => a.Wheels).Select(w => w.TireDiameter / 2).DefaultIfEmpty(0).Max();
            }
        }

        /// <summary>
        /// Stands a vertical composition on a profile route: the front wheels of the first unit touch the route at 'at', the
        /// rear wheels of every unit touch it behind, at their distance from the front wheels or from the ground under the hitch.
        /// </summary>
        public void StandOn(DenseRoute route, double at)
        {
            double x, y, t;
            route.At(at, out x, out y, out t);
            StandOn(route, at, x, y, Vehicle.Wheelbase);
            for (var d = this; d.Child != null; d = d.Child)
            {
                var c = d.Child;
                var h = d.RearCouplingPoint();
                double r = d.WheelRadius * d.Up;
                c.StandOn(route, at, h.x + r * d.Sin, h.y - r * d.Cos, c.Vehicle.FrontCoupling.Offset + c.Vehicle.Wheelbase);
                c.Articulation = NormalizeAngle(d.Heading - c.Heading);
            }
        }

        /// <summary>Sets the unit on the line from its rear wheels' ground point on the route to (qx, qy), which lies 'length' ahead of it.</summary>
        private void StandOn(DenseRoute route, double at, double qx, double qy, double length)
        {
            double cx, cy, t;
            route.At(route.Behind(at, qx, qy, length), out cx, out cy, out t);
            Heading = Math.Atan2(qy - cy, qx - cx);
            double r = WheelRadius * Up;
            X = cx - r * Sin + Vehicle.Wheelbase * Cos;
            Y = cy + r * Cos + Vehicle.Wheelbase * Sin;
            Delta = 0;
        }

        /// <summary>Places the towed units behind this one, each at its own heading.</summary>
        public void PlaceChildren()
        {
            for (var d = this; d.Child != null; d = d.Child)
            {
                var c = d.Child;
                var h = d.RearCouplingPoint();
                c.X = h.x - c.Vehicle.FrontCoupling.Offset * c.Cos;
                c.Y = h.y - c.Vehicle.FrontCoupling.Offset * c.Sin;
                c.Articulation = NormalizeAngle(d.Heading - c.Heading);
            }
        }

        /// <summary>
        /// Moves the front wheelbase position to (x, y); the rear axle follows as a tractrix and
        /// every trailer follows its hitch the same way.
        /// </summary>
        public void PullFrontTo(double x, double y)
        {
            double rx = RearX, ry = RearY;
            X = x;
            Y = y;
            Heading = FollowHeading(X, Y, rx, ry, Heading);
            FollowTrailers();
        }

        /// <summary>Moves the rear wheelbase position to (x, y) with the unit at the given heading.</summary>
        public void PlaceRearAt(double x, double y, double heading)
        {
            Heading = heading;
            X = x + Vehicle.Wheelbase * Cos;
            Y = y + Vehicle.Wheelbase * Sin;
            FollowTrailers();
        }

        public void FollowTrailers()
        {
            for (var d = this; d.Child != null; d = d.Child)
            {
                var c = d.Child;
                var h = d.RearCouplingPoint();
                c.Heading = FollowHeading(h.x, h.y, c.RearX, c.RearY, c.Heading);
                c.X = h.x - c.Vehicle.FrontCoupling.Offset * c.Cos;
                c.Y = h.y - c.Vehicle.FrontCoupling.Offset * c.Sin;
                c.Articulation = NormalizeAngle(d.Heading - c.Heading);
            }
        }

        /// <summary>Heading of the axis from the old rear point towards the new leading point.</summary>
        private static double FollowHeading(double fx, double fy, double rx, double ry, double previous)
        {
            double dx = fx - rx, dy = fy - ry;
            return dx * dx + dy * dy < 1e-18 ? previous : Math.Atan2(dy, dx);
        }

        public static double NormalizeAngle(double a)
        {
            while (a > Math.PI) a -= 2 * Math.PI;
            while (a <= -Math.PI) a += 2 * Math.PI;
            return a;
        }

        public double RadiusOrAngle(ECalculatedRadiusOrAngle kind, bool isRadius)
        {
            return Vehicle.RadiusOrAngle(Delta, kind, isRadius);
        }

        /// <summary>Deep copy of the pose chain; the copies share the vehicles.</summary>
        public DynamicVehicleData Snapshot()
        {
            var d = new DynamicVehicleData();
            d.CopyPose(this);
            if (Child != null)
            {
                d.Child = Child.Snapshot();
                d.Child.Parent = d;
                d.Child.Owner = d;
            }
            return d;
        }

        /// <summary>Copies the pose of every unit of other onto this chain.</summary>
        public bool CopyFrom(DynamicVehicleData other)
        {
            var a = Composition();
            var b = other.Composition();
            if (a.Count != b.Count)
            {
                return false;
            }
            for (int i = 0; i < a.Count; i++)
            {
                a[i].CopyPose(b[i]);
            }
            return true;
        }

        private void CopyPose(DynamicVehicleData o)
        {
            Vehicle = o.Vehicle;
            X = o.X;
            Y = o.Y;
            Heading = o.Heading;
            Delta = o.Delta;
            Articulation = o.Articulation;
            IsVertical = o.IsVertical;
        }

        /// <summary>
        /// Body outline: the user-defined one if there is one, else the overhangs and the width; seen from the side in a
        /// vertical analysis, from the body's underside up to its top above the ground the wheels stand on.
        /// </summary>
        public List<AcGePoint3d> BodyOutline()
        {
            var v = Vehicle;
            if (IsVertical)
            {
                if (v.VerticalBody.Count >= 3)
                {
                    return v.VerticalBody.Select(p => Local(p.x, p.y * Up)).ToList();
                }
                double low = (v.BodyMinGroundOffset - WheelRadius) * Up, high = (v.BodyMaxHeight - WheelRadius) * Up;
                return new List<AcGePoint3d> { Local(v.FrontOverhang, high), Local(-v.Wheelbase - v.RearOverhang, high),
                    Local(-v.Wheelbase - v.RearOverhang, low), Local(v.FrontOverhang, low) };
            }
            if (v.HorizontalBody.Count >= 3)
            {
                return v.HorizontalBody.Select(p => Local(p.x, p.y)).ToList();
            }
            double front = v.FrontOverhang, rear = -v.Wheelbase - v.RearOverhang, half = v.Width / 2;
            return new List<AcGePoint3d> { Local(front, half), Local(rear, half), Local(rear, -half), Local(front, -half) };
        }

        /// <summary>Ackermann angle of a front wheel at the given lateral position (left positive).</summary>
        private double WheelAngle(double left)
        {
            if (Math.Abs(Delta) < 1e-12)
            {
                return 0;
            }
            double r = Vehicle.RearRadius(Delta);
            return Math.Atan(Vehicle.Wheelbase / (r - left));
        }

        private static MiteroOutline Closed(IEnumerable<AcGePoint3d> points)
        {
            var o = new MiteroOutline { Closed = true };
            o.Points.AddRange(points);
            o.Bulges.AddRange(o.Points.Select(p => 0.0));
            return o;
        }

        private static MiteroOutline Line(AcGePoint3d a, AcGePoint3d b)
        {
            var o = new MiteroOutline();
            o.Points.Add(a);
            o.Points.Add(b);
            o.Bulges.Add(0);
            o.Bulges.Add(0);
            return o;
        }

        private static MiteroOutline Circle(AcGePoint3d c, double r)
        {
            var o = new MiteroOutline { Closed = true };
            o.Points.Add(new AcGePoint3d(c.x - r, c.y, 0));
            o.Points.Add(new AcGePoint3d(c.x + r, c.y, 0));
            o.Bulges.Add(1);
            o.Bulges.Add(1);
            return o;
        }

        /// <summary>Centres of the wheels of this unit with their direction (for outlines and traces).</summary>
        public IEnumerable<Tuple<AcGePoint3d, double, WheelData, bool>> Wheels()
        {
            foreach (var front in new[] { true, false })
            {
                var axles = front ? Vehicle.FrontAxles : Vehicle.RearAxles;
                double baseAlong = front ? 0 : -Vehicle.Wheelbase;
                foreach (var a in axles.Axles)
                {
                    foreach (var w in IsVertical ? a.Wheels.Take(1) : a.Wheels)
                    {
                        double left = IsVertical ? 0 : (w.Position == EWheelPosition.eWheelLeft ? 1 : -1) * a.WheelCentre(w);
                        bool steered = front ? !Vehicle.IsTrailer && Vehicle.SteeringType == ESteeringType.eFrontSteering
                                             : Vehicle.SteeringType == ESteeringType.eRearSteering && !a.IsFixed;
                        double angle = steered ? WheelAngle(left) * (front ? 1 : -1) : 0;
                        yield return Tuple.Create(Local(baseAlong + a.Offset, left), angle, w, front);
                    }
                }
            }
        }

        /// <summary>Outline curves of this unit (and, for a composition, of the units it tows).</summary>
        public List<MiteroOutline> Draw(EDrawFlags flags, bool composition)
        {
            var list = new List<MiteroOutline>();
            foreach (var d in composition ? Composition() : new List<DynamicVehicleData> { this })
            {
                d.DrawUnit(flags, list);
            }
            return list;
        }

        private void DrawUnit(EDrawFlags flags, List<MiteroOutline> list)
        {
            var v = Vehicle;
            if ((flags & EDrawFlags.eBody) != 0)
            {
                list.Add(Closed(BodyOutline()));
            }
            var wheelbaseFlag = IsVertical ? EDrawFlags.eVerticalWheelbase : EDrawFlags.eWheelbase;
            if ((flags & wheelbaseFlag) != 0)
            {
                list.Add(Line(Local(0, 0), Local(-v.Wheelbase, 0)));
            }
            foreach (var front in new[] { true, false })
            {
                var axles = front ? v.FrontAxles : v.RearAxles;
                var axleFlag = front ? EDrawFlags.eFrontAxles : EDrawFlags.eRearAxles;
                double baseAlong = front ? 0 : -v.Wheelbase;
                if ((flags & axleFlag) != 0 && !IsVertical)
                {
                    foreach (var a in axles.Axles)
                    {
                        list.Add(Line(Local(baseAlong + a.Offset, a.Wheeltrack / 2), Local(baseAlong + a.Offset, -a.Wheeltrack / 2)));
                    }
                }
            }
            foreach (var w in Wheels())
            {
                var wheelFlag = w.Item4 ? EDrawFlags.eFrontWheels : EDrawFlags.eRearWheels;
                if ((flags & wheelFlag) == 0)
                {
                    continue;
                }
                if (IsVertical)
                {
                    list.Add(Circle(w.Item1, w.Item3.TireDiameter / 2));
                    continue;
                }
                double h = Heading + w.Item2, c = Math.Cos(h), s = Math.Sin(h);
                double l = w.Item3.TireDiameter / 2, t = w.Item3.TireWidth / 2;
                var p = w.Item1;
                list.Add(Closed(new[]
                {
                    new AcGePoint3d(p.x + l * c - t * s, p.y + l * s + t * c, 0),
                    new AcGePoint3d(p.x - l * c - t * s, p.y - l * s + t * c, 0),
                    new AcGePoint3d(p.x - l * c + t * s, p.y - l * s - t * c, 0),
                    new AcGePoint3d(p.x + l * c + t * s, p.y + l * s - t * c, 0),
                }));
            }
            if ((flags & EDrawFlags.eFrontCoupling) != 0 && v.FrontCoupling.IsEnabled)
            {
                list.Add(Circle(Local(v.FrontCoupling.Offset, 0), Math.Max(v.FrontCoupling.Radius, 0.05)));
            }
            if ((flags & EDrawFlags.eRearCoupling) != 0 && v.RearCoupling.IsEnabled)
            {
                list.Add(Circle(RearCouplingPoint(), Math.Max(v.RearCoupling.Radius, 0.05)));
            }
        }

        /// <summary>Wheel centres seen from the side: X along the unit, Z the wheel radius.</summary>
        public List<AcGePoint3d> WheelsCenters(bool front)
        {
            var axles = front ? Vehicle.FrontAxles : Vehicle.RearAxles;
            double baseAlong = front ? 0 : -Vehicle.Wheelbase;
            var list = new List<AcGePoint3d>();
            foreach (var a in axles.Axles)
            {
                double r = a.Wheels.Select(w => w.TireDiameter / 2).DefaultIfEmpty(0).Max();
                var p = Local(baseAlong + a.Offset, 0);
                list.Add(new AcGePoint3d(p.x, p.y, r));
            }
            return list;
        }
    }

    internal static class Kinematics
    {
        /// <summary>
        /// Places a composition with its front wheelbase position at (x, y) and the first unit at
        /// heading; trailerHeadings holds the heading of each following unit (missing ones: straight).
        /// </summary>
        public static DynamicVehicleData Place(VehicleData vehicle, double x, double y, double heading, IList<double> trailerHeadings)
        {
            DynamicVehicleData top = null, last = null;
            int i = 0;
            foreach (var v in vehicle.Composition())
            {
                var d = new DynamicVehicleData { Vehicle = v };
                if (last == null)
                {
                    top = d;
                    d.X = x;
                    d.Y = y;
                    d.Heading = heading;
                }
                else
                {
                    d.Heading = trailerHeadings != null && i - 1 < trailerHeadings.Count ? trailerHeadings[i - 1] : last.Heading;
                    d.Parent = last;
                    d.Owner = last;
                    last.Child = d;
                }
                last = d;
                i++;
            }
            top.PlaceChildren();
            return top;
        }

        /// <summary>Re-poses an existing chain: the first unit at (x, y, heading), the others at their headings.</summary>
        public static void Place(DynamicVehicleData top, double x, double y, double heading, IList<double> trailerHeadings)
        {
            top.X = x;
            top.Y = y;
            top.Heading = heading;
            var units = top.Composition();
            for (int i = 1; i < units.Count; i++)
            {
                units[i].Heading = trailerHeadings != null && i - 1 < trailerHeadings.Count ? trailerHeadings[i - 1] : units[i - 1].Heading;
            }
            top.PlaceChildren();
        }

        /// <summary>Front (+) or rear (-) axle radius of the bicycle model at a steering angle.</summary>
        public static double TurningRadiusFromSteeringAngle(double wheelbase, double angle, bool frontAxis)
        {
            double s = frontAxis ? Math.Sin(angle) : Math.Tan(angle);
            return Math.Abs(s) < 1e-12 ? double.PositiveInfinity : wheelbase / s;
        }

        public static double SteeringAngleFromRadius(double wheelbase, double radius, bool frontAxis)
        {
            if (double.IsInfinity(radius) || radius == 0)
            {
                return 0;
            }
            if (!frontAxis)
            {
                return Math.Atan(wheelbase / radius);
            }
            double r = wheelbase / radius;
            return Math.Asin(Math.Max(-1, Math.Min(1, r)));
        }
    }

    public unsafe struct MiteroDynamicVehicle
    {
        private IntPtr m_handle;

        internal DynamicVehicleData D { get { return (DynamicVehicleData)GCHandle.FromIntPtr(m_handle).Target; } }

        /// <summary>A composition of the vehicle standing straight with its front wheelbase position at the origin.</summary>
        public static MiteroDynamicVehicle* create(MiteroVehicle* vehicle, bool isVertical)
        {
            var d = Kinematics.Place(Native.Get<VehicleData>(vehicle), 0, 0, 0, null);
            foreach (var u in d.Composition())
            {
                u.IsVertical = isVertical;
            }
            return d.As<MiteroDynamicVehicle>();
        }


        public double wheelbaseAngle() { return D.Heading; }

        public bool setWheelbaseAngle(double angle)
        {
            D.Heading = angle;
            if (D.Parent != null)
            {
                D.Articulation = DynamicVehicleData.NormalizeAngle(D.Parent.Heading - angle);
            }
            D.PlaceChildren();
            return true;
        }

        public double bicycleWheelAngle() { return D.Delta; }
        public bool setBicycleWheelAngle(double angle) { D.Delta = angle; return true; }
        public double articulationAngle() { return D.Articulation; }

        public bool setArticulationAngle(double angle)
        {
            if (D.Parent == null)
            {
                return false;
            }
            D.Articulation = angle;
            D.Heading = D.Parent.Heading - angle;
            D.Parent.PlaceChildren();
            return true;
        }

        public double radiusOrAngle(ECalculatedRadiusOrAngle kind, bool isRadius) { return D.RadiusOrAngle(kind, isRadius); }

        public bool copyFrom(MiteroDynamicVehicle* other)
        {
            var o = Native.Get<DynamicVehicleData>(other);
            return o != null && D.CopyFrom(o);
        }

        public MiteroVehicle* vehicle() { return D.Vehicle.As<MiteroVehicle>(); }
        public MiteroDynamicVehicle* childDynamicVehicle() { return D.Child == null ? null : D.Child.As<MiteroDynamicVehicle>(); }
        public bool isVertical() { return D.IsVertical; }
        public AcGePoint3d frontWheelbasePosition() { return new AcGePoint3d(D.X, D.Y, 0); }
        public AcGePoint3d rearWheelbasePosition() { return new AcGePoint3d(D.RearX, D.RearY, 0); }

        /// <summary>Sets the pose: the front wheelbase position (positionType 0) or the rear one (1) at pos.</summary>
        public bool place(AcGePoint3d pos, double heading, int positionType, IList<double> trailerHeadings)
        {
            double x = pos.x, y = pos.y;
            if (positionType == 1)
            {
                x += D.Vehicle.Wheelbase * Math.Cos(heading);
                y += D.Vehicle.Wheelbase * Math.Sin(heading);
            }
            Kinematics.Place(D, x, y, heading, trailerHeadings);
            return true;
        }

        public List<MiteroOutline> draw(EDrawFlags flags, bool composition) { return D.Draw(flags, composition); }
    }

    public unsafe struct MiteroDynamicVerticalVehicle
    {
        private IntPtr m_handle;

        private DynamicVehicleData D { get { return (DynamicVehicleData)GCHandle.FromIntPtr(m_handle).Target; } }

        public List<AcGePoint3d> frontWheelsCenters() { return D.WheelsCenters(true); }
        public List<AcGePoint3d> rearWheelsCenters() { return D.WheelsCenters(false); }
    }
}
