// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.Geometry: plain geometry with real maths.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class Tolerance
    {
        public static Tolerance Global { get; } = new Tolerance(1e-10, 1e-10);
        /// <summary>
        /// The equalPoint argument is ignored in this stub, and the class has only EqualVector,
        /// unlike AutoCAD, whose Tolerance keeps both values and exposes EqualPoint as well.
        /// </summary>
        public Tolerance(double equalVector, double equalPoint) { EqualVector = equalVector; }
        public double EqualVector { get; }
    }

    public partial struct Vector2d
    {
        public Vector2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public static Vector2d operator /(Vector2d a, double s) => new Vector2d(a.X / s, a.Y / s);
        public override string ToString() => $"({X},{Y})";
    }

    public partial struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
        public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
        public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);
        public override bool Equals(object obj) => obj is Point2d p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        public override string ToString() => $"({X},{Y})";
    }

    public partial struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
        public Vector3d GetNormal() { double l = Length; return l == 0 ? this : new Vector3d(X / l, Y / l, Z / l); }
        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
        public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
        public bool IsEqualTo(Vector3d v) => (this - v).Length <= Tolerance.Global.EqualVector;
        public Vector3d RotateBy(double angle, Vector3d axis) => TransformBy(Matrix3d.Rotation(angle, axis, Point3d.Origin));
        public Vector3d TransformBy(Matrix3d m) => m.Apply(this);
        public Vector3d GetPerpendicularVector() => Math.Abs(X) < 0.015625 && Math.Abs(Y) < 0.015625 ? new Vector3d(Z, 0, -X) : new Vector3d(-Y, X, 0);
        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Vector3d a, double s) => new Vector3d(a.X * s, a.Y * s, a.Z * s);
        public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Vector3d v && v == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    public partial struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
        public double DistanceTo(Point3d p) => (p - this).Length;
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
        public Point3d TransformBy(Matrix3d m) => m.Apply(this);
        public Point3d ScaleBy(double scale, Point3d center) => center + (this - center) * scale;
        public Point2d Convert2d(Plane plane) => plane.ParameterOf(this);
        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);
        public override bool Equals(object obj) => obj is Point3d p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => $"({X},{Y},{Z})";
    }

    /// <summary>Affine 4x4 matrix, row-major, column vectors (p' = M p).</summary>
    public partial struct Matrix3d
    {
        private readonly double[] m;
        public Matrix3d(double[] data) { m = (double[])data.Clone(); }
        private double[] E => m ?? IdentityData();
        private static double[] IdentityData() => new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        public static Matrix3d Identity => new Matrix3d(IdentityData());
        public static Matrix3d Displacement(Vector3d v) => new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
        public static Matrix3d Scaling(double s, Point3d c) =>
            new Matrix3d(new double[] { s, 0, 0, c.X * (1 - s), 0, s, 0, c.Y * (1 - s), 0, 0, s, c.Z * (1 - s), 0, 0, 0, 1 });
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            var u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new double[]
            {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1
            };
            var rot = new Matrix3d(r);
            return Displacement(center.GetAsVector()) * rot * Displacement(-center.GetAsVector());
        }
        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            var x = a.E; var y = b.E; var r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += x[i * 4 + k] * y[k * 4 + j];
                    r[i * 4 + j] = s;
                }
            return new Matrix3d(r);
        }
        internal Point3d Apply(Point3d p)
        {
            var e = E;
            return new Point3d(e[0] * p.X + e[1] * p.Y + e[2] * p.Z + e[3],
                               e[4] * p.X + e[5] * p.Y + e[6] * p.Z + e[7],
                               e[8] * p.X + e[9] * p.Y + e[10] * p.Z + e[11]);
        }
        internal Vector3d Apply(Vector3d v)
        {
            var e = E;
            return new Vector3d(e[0] * v.X + e[1] * v.Y + e[2] * v.Z,
                                e[4] * v.X + e[5] * v.Y + e[6] * v.Z,
                                e[8] * v.X + e[9] * v.Y + e[10] * v.Z);
        }
        public override string ToString() => "(" + string.Join(",", E) + ")";
    }

    /// <summary>A plane through an origin with a normal; 2d coordinates are taken in its own X/Y axes (world XY for the default plane).</summary>
    public partial class Plane
    {
        public Plane() : this(Point3d.Origin, Vector3d.ZAxis) { }
        public Plane(Point3d origin, Vector3d normal)
        {
            PointOnPlane = origin;
            Normal = normal.GetNormal();
            if (Normal.IsEqualTo(Vector3d.ZAxis)) { XAxis = Vector3d.XAxis; YAxis = Vector3d.YAxis; }
            else { XAxis = Normal.GetPerpendicularVector().GetNormal(); YAxis = Normal.CrossProduct(XAxis).GetNormal(); }
        }
        public Point3d PointOnPlane { get; }
        public Vector3d Normal { get; }
        internal Vector3d XAxis { get; }
        internal Vector3d YAxis { get; }
        internal Point2d ParameterOf(Point3d p) { var v = p - PointOnPlane; return new Point2d(v.DotProduct(XAxis), v.DotProduct(YAxis)); }
    }

    public partial class Point3dCollection : List<Point3d>
    {
        public Point3dCollection() { }
        public Point3dCollection(Point3d[] points) : base(points) { }
    }

    public partial class IntegerCollection : List<int>
    {
        public IntegerCollection() { }
    }

    public abstract partial class Curve2d
    {
    }

    public partial class LineSegment2d : Curve2d
    {
        public LineSegment2d(Point2d start, Point2d end) { StartPoint = start; EndPoint = end; }
        public Point2d StartPoint { get; }
        public Point2d EndPoint { get; }
    }

    public partial class CurveCurveIntersector2d
    {
        private readonly List<Point2d> points = new List<Point2d>();
        /// <summary>
        /// Only a pair of LineSegment2d curves is intersected in this stub. Any other pair of
        /// curves gets zero intersection points, unlike AutoCAD, which intersects any two 2d
        /// curves.
        /// </summary>
        public CurveCurveIntersector2d(Curve2d curve1, Curve2d curve2)
        {
            if (curve1 is LineSegment2d a && curve2 is LineSegment2d b)
            {
                var p = Intersections.SegmentSegment(new Point3d(a.StartPoint.X, a.StartPoint.Y, 0), new Point3d(a.EndPoint.X, a.EndPoint.Y, 0),
                                                     new Point3d(b.StartPoint.X, b.StartPoint.Y, 0), new Point3d(b.EndPoint.X, b.EndPoint.Y, 0), true, true);
                foreach (var q in p) points.Add(new Point2d(q.X, q.Y));
            }
        }
        public int NumberOfIntersectionPoints => points.Count;
    }

    /// <summary>Plane (XY) intersection helpers shared by the 2d and 3d curves.</summary>
    internal static class Intersections
    {
        internal const double Eps = 1e-9;

        internal static List<Point3d> SegmentSegment(Point3d a0, Point3d a1, Point3d b0, Point3d b1, bool boundA, bool boundB)
        {
            var res = new List<Point3d>();
            double dx1 = a1.X - a0.X, dy1 = a1.Y - a0.Y, dx2 = b1.X - b0.X, dy2 = b1.Y - b0.Y;
            double den = dx1 * dy2 - dy1 * dx2;
            if (Math.Abs(den) < 1e-15) return res;
            double t = ((b0.X - a0.X) * dy2 - (b0.Y - a0.Y) * dx2) / den;
            double u = ((b0.X - a0.X) * dy1 - (b0.Y - a0.Y) * dx1) / den;
            if (boundA && (t < -Eps || t > 1 + Eps)) return res;
            if (boundB && (u < -Eps || u > 1 + Eps)) return res;
            res.Add(new Point3d(a0.X + t * dx1, a0.Y + t * dy1, a0.Z + t * (a1.Z - a0.Z)));
            return res;
        }

        /// <summary>Points where the line through p0-p1 meets the circle; with bound only those on the segment.</summary>
        internal static List<Point3d> SegmentCircle(Point3d p0, Point3d p1, Point3d c, double r, bool bound)
        {
            var res = new List<Point3d>();
            double dx = p1.X - p0.X, dy = p1.Y - p0.Y;
            double fx = p0.X - c.X, fy = p0.Y - c.Y;
            double a = dx * dx + dy * dy, b = 2 * (fx * dx + fy * dy), cc = fx * fx + fy * fy - r * r;
            if (a < 1e-30) return res;
            double disc = b * b - 4 * a * cc;
            if (disc < -1e-12 * Math.Max(1, r * r)) return res;
            disc = Math.Sqrt(Math.Max(0, disc));
            foreach (double t in disc == 0 ? new[] { -b / (2 * a) } : new[] { (-b - disc) / (2 * a), (-b + disc) / (2 * a) })
                if (!bound || (t >= -Eps && t <= 1 + Eps)) res.Add(new Point3d(p0.X + t * dx, p0.Y + t * dy, p0.Z));
            return res;
        }

        internal static List<Point3d> CircleCircle(Point3d c1, double r1, Point3d c2, double r2)
        {
            var res = new List<Point3d>();
            double dx = c2.X - c1.X, dy = c2.Y - c1.Y, d = Math.Sqrt(dx * dx + dy * dy);
            if (d < 1e-12 || d > r1 + r2 + Eps || d < Math.Abs(r1 - r2) - Eps) return res;
            double a = (r1 * r1 - r2 * r2 + d * d) / (2 * d);
            double h = Math.Sqrt(Math.Max(0, r1 * r1 - a * a));
            double mx = c1.X + a * dx / d, my = c1.Y + a * dy / d;
            res.Add(new Point3d(mx + h * dy / d, my - h * dx / d, c1.Z));
            if (h > 1e-12) res.Add(new Point3d(mx - h * dy / d, my + h * dx / d, c1.Z));
            return res;
        }
    }
}
