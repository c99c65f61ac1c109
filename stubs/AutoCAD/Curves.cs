// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.DatabaseServices: curves (Line, Arc, Circle,
// Polyline, Polyline2d, Polyline3d) with real geometry: points at parameters, lengths, closest points, offsets and
// intersections, all worked in the XY plane of the curve (elevation kept). Offsets: a positive distance goes to the
// right of the curve's direction, i.e. outward for circles, counter-clockwise arcs and counter-clockwise closed polylines.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>A straight or circular piece of a curve (arc: centre, radius, start angle and signed sweep).</summary>
    internal sealed class Segment
    {
        public Point3d Start, End, Center;
        public bool IsArc;
        public double Radius, StartAngle, Sweep;

        public static Segment Line(Point3d a, Point3d b) => new Segment { Start = a, End = b };

        public static Segment Arc(Point3d center, double radius, double startAngle, double sweep)
        {
            var s = new Segment { IsArc = true, Center = center, Radius = radius, StartAngle = startAngle, Sweep = sweep };
            s.Start = s.At(0); s.End = s.At(1);
            return s;
        }

        public static Segment FromBulge(Point3d a, Point3d b, double bulge)
        {
            double d = a.DistanceTo(b);
            if (Math.Abs(bulge) < 1e-12 || d < 1e-12) return Line(a, b);
            var mid = new Point3d((a.X + b.X) / 2, (a.Y + b.Y) / 2, a.Z);
            var left = new Vector3d(-(b.Y - a.Y) / d, (b.X - a.X) / d, 0);
            var c = mid + left * (d / 2 * (1 - bulge * bulge) / (2 * bulge));
            var s = new Segment { IsArc = true, Center = c, Radius = d / 2 * (1 + bulge * bulge) / (2 * Math.Abs(bulge)), StartAngle = Math.Atan2(a.Y - c.Y, a.X - c.X), Sweep = 4 * Math.Atan(bulge), Start = a, End = b };
            return s;
        }

        public double Bulge => IsArc ? Math.Tan(Sweep / 4) : 0;
        public double Length => IsArc ? Radius * Math.Abs(Sweep) : Start.DistanceTo(End);

        public Point3d At(double t)
        {
            if (!IsArc) return Start + (End - Start) * t;
            double a = StartAngle + Sweep * t;
            return new Point3d(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z);
        }

        /// <summary>Parameter 0..1 of the point nearest p (unbounded: may leave 0..1 for lines; arcs are taken as full circles).</summary>
        public double Closest(Point3d p, bool bounded)
        {
            if (!IsArc)
            {
                var v = End - Start; double l2 = v.DotProduct(v);
                if (l2 < 1e-30) return 0;
                double t = (p - Start).DotProduct(v) / l2;
                return bounded ? Math.Max(0, Math.Min(1, t)) : t;
            }
            double ang = Math.Atan2(p.Y - Center.Y, p.X - Center.X);
            double u = AngleParam(ang);
            if (u >= 0 && u <= 1) return u;
            if (!bounded) return u;
            return p.DistanceTo(Start) <= p.DistanceTo(End) ? 0 : 1;
        }

        /// <summary>Where the angle falls along the sweep as a 0..1 parameter (outside 0..1 when off the arc).</summary>
        public double AngleParam(double angle)
        {
            double d = angle - StartAngle;
            if (Sweep >= 0) { while (d < -1e-12) d += 2 * Math.PI; while (d > 2 * Math.PI) d -= 2 * Math.PI; }
            else { while (d > 1e-12) d -= 2 * Math.PI; while (d < -2 * Math.PI) d += 2 * Math.PI; }
            double u = d / Sweep;
            if (u > 1 + 1e-9)
            {
                // past the end: report as before the start when that is nearer
                double back = (d - Math.Sign(Sweep) * 2 * Math.PI) / Sweep;
                if (Math.Abs(back) < u - 1) return back;
            }
            return u;
        }

        public bool Contains(Point3d p) { double u = AngleParam(Math.Atan2(p.Y - Center.Y, p.X - Center.X)); return u >= -1e-9 && u <= 1 + 1e-9; }

        public Segment Reversed() => IsArc ? Arc(Center, Radius, StartAngle + Sweep, -Sweep) : Line(End, Start);

        /// <summary>The piece moved d to the right of its direction; null when an arc shrinks to nothing.</summary>
        public Segment Offset(double d)
        {
            if (IsArc)
            {
                double r = Radius + d * Math.Sign(Sweep);
                return r <= 1e-12 ? null : Arc(Center, r, StartAngle, Sweep);
            }
            var v = (End - Start).GetNormal();
            var right = new Vector3d(v.Y, -v.X, 0) * d;
            return Line(Start + right, End + right);
        }

        public Segment TransformBy(Matrix3d m)
        {
            if (!IsArc) return Line(Start.TransformBy(m), End.TransformBy(m));
            var c = Center.TransformBy(m);
            var x = new Vector3d(1, 0, 0).TransformBy(m);
            var y = new Vector3d(0, 1, 0).TransformBy(m);
            bool mirrored = x.X * y.Y - x.Y * y.X < 0;
            var s = Start.TransformBy(m);
            double a0 = Math.Atan2(s.Y - c.Y, s.X - c.X);
            return Arc(c, Radius * x.Length, a0, mirrored ? -Sweep : Sweep);
        }

        /// <summary>Trims or extends the start to p (a point on the piece's line or circle).</summary>
        public Segment WithStart(Point3d p)
        {
            if (!IsArc) return Line(p, End);
            double a = Math.Atan2(p.Y - Center.Y, p.X - Center.X);
            double end = StartAngle + Sweep;
            double sweep = Nearest(end - a, Sweep);
            return Arc(Center, Radius, a, sweep);
        }

        public Segment WithEnd(Point3d p)
        {
            if (!IsArc) return Line(Start, p);
            double a = Math.Atan2(p.Y - Center.Y, p.X - Center.X);
            return Arc(Center, Radius, StartAngle, Nearest(a - StartAngle, Sweep));
        }

        private static double Nearest(double value, double target)
        {
            while (value - target > Math.PI) value -= 2 * Math.PI;
            while (target - value > Math.PI) value += 2 * Math.PI;
            return value;
        }

        public IEnumerable<Point3d> ExtentPoints()
        {
            yield return Start;
            yield return End;
            if (!IsArc) yield break;
            for (int k = 0; k < 4; k++)
            {
                var p = new Point3d(Center.X + Radius * Math.Cos(k * Math.PI / 2), Center.Y + Radius * Math.Sin(k * Math.PI / 2), Center.Z);
                if (Contains(p)) yield return p;
            }
        }

        public IEnumerable<Point3d> Tessellate()
        {
            if (!IsArc) { yield return Start; yield return End; yield break; }
            int n = Math.Max(2, (int)Math.Ceiling(Math.Abs(Sweep) / (Math.PI / 90)));
            for (int i = 0; i <= n; i++) yield return At((double)i / n);
        }

        public static List<Point3d> Intersect(Segment a, Segment b, bool boundA, bool boundB)
        {
            List<Point3d> pts;
            if (!a.IsArc && !b.IsArc) return Intersections.SegmentSegment(a.Start, a.End, b.Start, b.End, boundA, boundB);
            if (!a.IsArc) pts = Intersections.SegmentCircle(a.Start, a.End, b.Center, b.Radius, boundA);
            else if (!b.IsArc) pts = Intersections.SegmentCircle(b.Start, b.End, a.Center, a.Radius, boundB);
            else pts = Intersections.CircleCircle(a.Center, a.Radius, b.Center, b.Radius);
            return pts.Where(p => (!boundA || !a.IsArc || a.Contains(p)) && (!boundB || !b.IsArc || b.Contains(p))).ToList();
        }
    }

    public abstract partial class Curve : Entity
    {
        protected Curve() { }

        internal virtual bool ClosedCore => false;
        public bool Closed => ClosedCore;

        /// <summary>Parameter of position t (0..1) on piece i; polylines count one per piece.</summary>
        internal virtual double ParamOf(int i, double t) => i + t;
        internal virtual void PieceOf(double param, out int i, out double t)
        {
            int n = Pieces().Count;
            i = Math.Max(0, Math.Min(n - 1, (int)Math.Floor(param)));
            t = param - i;
        }

        public virtual Point3d StartPoint { get { var p = Pieces(); return p.Count == 0 ? Point3d.Origin : p[0].Start; } set => throw new Runtime.Exception(ErrorStatus.NotApplicable); }
        public virtual Point3d EndPoint { get { var p = Pieces(); return p.Count == 0 ? Point3d.Origin : p[p.Count - 1].End; } set => throw new Runtime.Exception(ErrorStatus.NotApplicable); }

        public double GetParameterAtPoint(Point3d point)
        {
            var pcs = Pieces();
            for (int i = 0; i < pcs.Count; i++)
            {
                double t = pcs[i].Closest(point, true);
                if (pcs[i].At(t).DistanceTo(point) < 1e-6) return ParamOf(i, t);
            }
            throw new Runtime.Exception(ErrorStatus.InvalidInput, "ePointNotOnEntity");
        }

        public double EndParam { get { var pcs = Pieces(); return pcs.Count == 0 ? 0 : ParamOf(pcs.Count - 1, 1); } }
        public Point3d GetPointAtParameter(double value) { PieceOf(value, out int i, out double t); return Pieces()[i].At(t); }

        public Point3d GetClosestPointTo(Point3d givenPoint, bool extend)
        {
            var pcs = Pieces();
            Point3d best = StartPoint; double bestD = double.MaxValue;
            for (int i = 0; i < pcs.Count; i++)
            {
                bool unbounded = extend && !Closed && ((i == 0 && !pcs[i].IsArc) || (i == pcs.Count - 1 && !pcs[i].IsArc));
                double t = pcs[i].Closest(givenPoint, true);
                if (unbounded)
                {
                    double u = pcs[i].Closest(givenPoint, false);
                    if ((i == 0 && u < 0) || (i == pcs.Count - 1 && u > 1)) t = u;
                }
                var p = pcs[i].At(t);
                double d = p.DistanceTo(givenPoint);
                if (d < bestD) { bestD = d; best = p; }
            }
            return best;
        }

        /// <summary>The curve moved sideways by offsetDist (see the file comment for the side).</summary>
        public virtual DBObjectCollection GetOffsetCurves(double offsetDist) => throw new Runtime.Exception(ErrorStatus.NotApplicable);

        public virtual void ReverseCurve() => throw new Runtime.Exception(ErrorStatus.NotApplicable);

        public virtual double GetLength() => Pieces().Sum(s => s.Length);

        protected override bool SubWorldDraw(WorldDraw wd)
        {
            wd.SubEntityTraits.TrueColor = Color.EntityColor;
            var pts = new List<Point3d>();
            foreach (var s in Pieces())
                foreach (var p in s.Tessellate())
                    if (pts.Count == 0 || pts[pts.Count - 1].DistanceTo(p) > 1e-12) pts.Add(p);
            wd.Geometry.Record("Polyline", pts);
            return true;
        }

        public override Extents3d GeometricExtents
        {
            get
            {
                var pcs = Pieces();
                if (pcs.Count == 0) throw new Runtime.Exception(ErrorStatus.InvalidInput, "eInvalidExtents");
                var e = new Extents3d();
                foreach (var s in pcs) foreach (var p in s.ExtentPoints()) e.AddPoint(p);
                return e;
            }
        }

        /// <summary>Joins offset pieces: neighbours are trimmed or extended to meet, or joined by an arc round the original corner.</summary>
        internal static List<Segment> OffsetPieces(List<Segment> pieces, double d, bool closed)
        {
            var src = new List<Segment>(); var off = new List<Segment>();
            foreach (var s in pieces)
            {
                if (s.Length < 1e-12) continue;
                var o = s.Offset(d);
                if (o != null) { src.Add(s); off.Add(o); }
            }
            var result = new List<Segment>();
            int n = off.Count;
            if (n == 0) return result;
            var starts = off.Select(s => s).ToArray();
            var joins = new List<Segment>[n];
            for (int i = 0; i < n; i++) joins[i] = new List<Segment>();
            for (int i = 0; i < (closed ? n : n - 1); i++)
            {
                int j = (i + 1) % n;
                var a = starts[i]; var b = starts[j];
                if (a.End.DistanceTo(b.Start) < 1e-9) continue;
                var corner = src[i].End;
                var cands = Segment.Intersect(a, b, false, false);
                if (cands.Count > 0)
                {
                    var p = cands.OrderBy(q => q.DistanceTo(corner)).First();
                    if (p.DistanceTo(corner) <= Math.Abs(d) * 4 + 1e-9)
                    {
                        starts[i] = a.WithEnd(p); starts[j] = b.WithStart(p);
                        continue;
                    }
                }
                double a0 = Math.Atan2(a.End.Y - corner.Y, a.End.X - corner.X);
                double a1 = Math.Atan2(b.Start.Y - corner.Y, b.Start.X - corner.X);
                double sw = a1 - a0;
                while (sw > Math.PI) sw -= 2 * Math.PI;
                while (sw < -Math.PI) sw += 2 * Math.PI;
                joins[i].Add(Segment.Arc(corner, Math.Abs(d), a0, sw));
            }
            for (int i = 0; i < n; i++) { result.Add(starts[i]); result.AddRange(joins[i]); }
            return result;
        }
    }

    public partial class Line : Curve
    {
        private Point3d start, end;

        public Line(Point3d pointer1, Point3d pointer2) { start = pointer1; end = pointer2; }

        public override Point3d StartPoint { get => start; set => start = value; }
        public override Point3d EndPoint { get => end; set => end = value; }
        public double Length => start.DistanceTo(end);

        internal override List<Segment> Pieces() => new List<Segment> { Segment.Line(start, end) };
        internal override double ParamOf(int i, double t) => t * Length;
        internal override void PieceOf(double param, out int i, out double t) { i = 0; t = Length == 0 ? 0 : param / Length; }

        public override void TransformBy(Matrix3d transform) { start = start.TransformBy(transform); end = end.TransformBy(transform); }
        public override void ReverseCurve() { var s = start; start = end; end = s; }
        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var o = Segment.Line(start, end).Offset(offsetDist);
            var l = (Line)Clone(); l.start = o.Start; l.end = o.End;
            return new DBObjectCollection { l };
        }
    }

    public partial class Arc : Curve
    {
        public Point3d Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }
        public Vector3d Normal { get; set; } = Vector3d.ZAxis;
        public double TotalAngle { get { double s = EndAngle - StartAngle; while (s <= 0) s += 2 * Math.PI; while (s > 2 * Math.PI) s -= 2 * Math.PI; return s; } }
        private bool Clockwise => Normal.Z < 0;

        // With normal -Z the arc's own X axis is the world's -X (arbitrary axis rule), so it runs clockwise in the world.
        internal override List<Segment> Pieces() => new List<Segment> { Segment.Arc(Center, Radius, Clockwise ? Math.PI - StartAngle : StartAngle, Clockwise ? -TotalAngle : TotalAngle) };
        internal override double ParamOf(int i, double t) => StartAngle + TotalAngle * t;
        internal override void PieceOf(double param, out int i, out double t) { i = 0; t = (param - StartAngle) / TotalAngle; }

        public override void TransformBy(Matrix3d transform)
        {
            var s = Pieces()[0].TransformBy(transform);
            Center = s.Center; Radius = s.Radius;
            SetFrom(s);
        }

        private void SetFrom(Segment s)
        {
            if (s.Sweep >= 0) { Normal = Vector3d.ZAxis; StartAngle = Norm(s.StartAngle); EndAngle = Norm(s.StartAngle + s.Sweep); }
            else { Normal = -Vector3d.ZAxis; StartAngle = Norm(Math.PI - s.StartAngle); EndAngle = Norm(Math.PI - s.StartAngle - s.Sweep); }
        }

        private static double Norm(double a) { while (a < 0) a += 2 * Math.PI; while (a >= 2 * Math.PI) a -= 2 * Math.PI; return a; }

        public override void ReverseCurve() => SetFrom(Pieces()[0].Reversed());

        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var o = Pieces()[0].Offset(offsetDist) ?? throw new Runtime.Exception(ErrorStatus.InvalidOffset);
            var a = (Arc)Clone(); a.Radius = o.Radius;
            return new DBObjectCollection { a };
        }
    }

    public partial class Circle : Curve
    {
        /// <summary>
        /// The normal argument is ignored in this stub, so every circle lies in the XY plane;
        /// AutoCAD's Circle stores the given vector as its Normal.
        /// </summary>
        public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Radius = radius; }

        public Point3d Center { get; set; }
        public double Radius { get; set; }
        internal override bool ClosedCore => true;

        internal override List<Segment> Pieces() => new List<Segment> { Segment.Arc(Center, Radius, 0, 2 * Math.PI) };
        internal override double ParamOf(int i, double t) => 2 * Math.PI * t;
        internal override void PieceOf(double param, out int i, out double t) { i = 0; t = param / (2 * Math.PI); }

        public override void TransformBy(Matrix3d transform) { var s = Pieces()[0].TransformBy(transform); Center = s.Center; Radius = s.Radius; }

        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            if (Radius + offsetDist <= 0) throw new Runtime.Exception(ErrorStatus.InvalidOffset);
            var c = (Circle)Clone(); c.Radius = Radius + offsetDist;
            return new DBObjectCollection { c };
        }
    }

    public enum SegmentType
    {
        Line = 0,
        Arc = 1,
        Empty = 4,
    }

    /// <summary>Lightweight polyline: 2d vertices with bulges at an elevation.</summary>
    public partial class Polyline : Curve
    {
        private List<Vertex> vertices = new List<Vertex>();
        private bool closed;

        private struct Vertex { public Point2d Point; public double Bulge; }

        public Polyline() { }
        public Polyline(int vertices) { this.vertices.Capacity = vertices; }

        public int NumberOfVertices => vertices.Count;
        public new bool Closed { get => closed; set => closed = value; }
        internal override bool ClosedCore => closed;
        public double Elevation { get; set; }

        /// <summary>
        /// startWidth and endWidth are dropped in this stub, so a vertex keeps only its point and
        /// bulge; AutoCAD's Polyline stores both widths for the segment that starts at that vertex.
        /// </summary>
        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth) =>
            vertices.Insert(index, new Vertex { Point = pt, Bulge = bulge });
        public Point3d GetPoint3dAt(int index) => new Point3d(vertices[index].Point.X, vertices[index].Point.Y, Elevation);
        public void SetPointAt(int index, Point2d pt) { var v = vertices[index]; v.Point = pt; vertices[index] = v; }
        public double GetBulgeAt(int index) => vertices[index].Bulge;
        /// <summary>
        /// Only Line, Arc and Empty are returned here, so a piece between two coincident vertices
        /// is reported as Line; AutoCAD's Polyline reports such a piece as Coincident.
        /// </summary>
        public SegmentType GetSegmentType(int index)
        {
            if (index >= vertices.Count || (!closed && index == vertices.Count - 1)) return SegmentType.Empty;
            return vertices[index].Bulge != 0 ? SegmentType.Arc : SegmentType.Line;
        }

        internal override List<Segment> Pieces()
        {
            var res = new List<Segment>();
            int n = vertices.Count;
            for (int i = 0; i < (closed ? n : n - 1); i++) res.Add(Segment.FromBulge(GetPoint3dAt(i), GetPoint3dAt((i + 1) % n), vertices[i].Bulge));
            return res;
        }

        public override Point3d StartPoint { get => vertices.Count == 0 ? Point3d.Origin : GetPoint3dAt(0); set => SetPointAt(0, new Point2d(value.X, value.Y)); }
        public override Point3d EndPoint
        {
            get => vertices.Count == 0 ? Point3d.Origin : closed ? GetPoint3dAt(0) : GetPoint3dAt(vertices.Count - 1);
            set => SetPointAt(closed ? 0 : vertices.Count - 1, new Point2d(value.X, value.Y));
        }

        private void SetFromPieces(List<Segment> pieces, bool isClosed)
        {
            vertices = new List<Vertex>();
            foreach (var s in pieces) vertices.Add(new Vertex { Point = new Point2d(s.Start.X, s.Start.Y), Bulge = s.Bulge });
            if (!isClosed && pieces.Count > 0) vertices.Add(new Vertex { Point = new Point2d(pieces[pieces.Count - 1].End.X, pieces[pieces.Count - 1].End.Y) });
            closed = isClosed;
            if (pieces.Count > 0) Elevation = pieces[0].Start.Z;
        }

        public override void TransformBy(Matrix3d transform)
        {
            var pcs = Pieces().Select(s => s.TransformBy(transform)).ToList();
            if (pcs.Count == 0 && vertices.Count == 1)
            {
                var p = GetPoint3dAt(0).TransformBy(transform);
                SetPointAt(0, new Point2d(p.X, p.Y)); Elevation = p.Z;
                return;
            }
            SetFromPieces(pcs, closed);
        }

        public override void ReverseCurve()
        {
            var pcs = Pieces(); pcs.Reverse();
            SetFromPieces(pcs.Select(s => s.Reversed()).ToList(), closed);
        }

        public override DBObjectCollection GetOffsetCurves(double offsetDist)
        {
            var pcs = OffsetPieces(Pieces(), offsetDist, closed);
            if (pcs.Count == 0) throw new Runtime.Exception(ErrorStatus.InvalidOffset);
            var p = (Polyline)Clone();
            p.SetFromPieces(pcs, closed);
            return new DBObjectCollection { p };
        }

        protected override void CopyDeepState() { vertices = new List<Vertex>(vertices); }
    }

    /// <summary>Old-style 2d polyline (vertices with bulges); only its geometry is kept.</summary>
    public partial class Polyline2d : Curve
    {
        private List<KeyValuePair<Point3d, double>> vertices = new List<KeyValuePair<Point3d, double>>();
        private bool closed;

        public new bool Closed { get => closed; set => closed = value; }
        internal override bool ClosedCore => closed;

        internal override List<Segment> Pieces()
        {
            var res = new List<Segment>();
            int n = vertices.Count;
            for (int i = 0; i < (closed ? n : n - 1); i++) res.Add(Segment.FromBulge(vertices[i].Key, vertices[(i + 1) % n].Key, vertices[i].Value));
            return res;
        }

        public override void TransformBy(Matrix3d transform) => vertices = vertices.Select(v => new KeyValuePair<Point3d, double>(v.Key.TransformBy(transform), v.Value)).ToList();
        public override void ReverseCurve()
        {
            var pcs = Pieces(); pcs.Reverse();
            vertices = pcs.Select(s => new KeyValuePair<Point3d, double>(s.End, -s.Bulge)).ToList();
            if (!closed && pcs.Count > 0) vertices.Add(new KeyValuePair<Point3d, double>(pcs[pcs.Count - 1].Start, 0));
        }
        protected override void CopyDeepState() { vertices = new List<KeyValuePair<Point3d, double>>(vertices); }
    }

    /// <summary>3d polyline (straight pieces between 3d vertices); only its geometry is kept.</summary>
    public partial class Polyline3d : Curve
    {
        /// <summary>
        /// This stub's Polyline3d has no closed flag, so its last vertex is never joined back to
        /// the first and Closed is always false; AutoCAD's Polyline3d has a settable Closed
        /// property that adds that closing piece.
        /// </summary>
        private List<Point3d> vertices = new List<Point3d>();

        internal override List<Segment> Pieces()
        {
            var res = new List<Segment>();
            for (int i = 0; i < vertices.Count - 1; i++) res.Add(Segment.Line(vertices[i], vertices[i + 1]));
            return res;
        }

        public override void TransformBy(Matrix3d transform) => vertices = vertices.Select(v => v.TransformBy(transform)).ToList();
        public override void ReverseCurve() => vertices.Reverse();
        protected override void CopyDeepState() { vertices = new List<Point3d>(vertices); }
    }
}
