// Stand-in of the host's (AutoCAD's) .NET API: the members that the plug-in (004, UiConnector) calls beyond the rest of
// this stand-in. Curve pieces of a polyline as geometry objects (CircularArc3d with sample points, LineSegment3d), the
// vertices of a 3d polyline as database objects, and the conversion of an old-style 2d polyline.
using System;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Geometry
{
    public partial class PointOnCurve3d
    {
        public PointOnCurve3d(Point3d point) { Point = point; }
        public Point3d Point { get; }
    }

    public partial class LineSegment3d
    {
        public LineSegment3d(Point3d startPoint, Point3d endPoint) { StartPoint = startPoint; EndPoint = endPoint; }
        public Point3d StartPoint { get; }
        public Point3d EndPoint { get; }
    }

    /// <summary>A circular arc in a plane parallel to XY. Its parameter is the angle turned from the start point, 0 to the
    /// arc's total angle, in the arc's own direction.</summary>
    public partial class CircularArc3d
    {
        private readonly double startAngle;
        private readonly double sweep;

        internal CircularArc3d(Point3d center, double radius, double startAngle, double sweep)
        {
            Center = center; Radius = radius; this.startAngle = startAngle; this.sweep = sweep;
        }

        public Point3d Center { get; }
        public double Radius { get; }
        public Point3d StartPoint => PointAt(0);
        public Point3d EndPoint => PointAt(Math.Abs(sweep));

        private Point3d PointAt(double param)
        {
            double a = startAngle + Math.Sign(sweep) * param;
            return new Point3d(Center.X + Radius * Math.Cos(a), Center.Y + Radius * Math.Sin(a), Center.Z);
        }

        public double GetParameterOf(Point3d point)
        {
            double a = Math.Atan2(point.Y - Center.Y, point.X - Center.X) - startAngle;
            if (sweep < 0) a = -a;
            a %= 2 * Math.PI;
            if (a < 0) a += 2 * Math.PI;
            // The end point of a full-circle arc reads as its total angle rather than 0.
            if (a < 1e-12 && point.DistanceTo(StartPoint) > 1e-9) a = Math.Abs(sweep);
            if (Math.Abs(a - 2 * Math.PI) < 1e-9 && Math.Abs(sweep) < 2 * Math.PI - 1e-9) a = 0;
            return a;
        }

        /// <summary>Points from one parameter to the other, spaced so that no chord lies farther than approxEps from the
        /// arc; both ends included.</summary>
        public PointOnCurve3d[] GetSamplePoints(double fromParameter, double toParameter, double approxEps)
        {
            double span = toParameter - fromParameter;
            int count = 1;
            if (approxEps > 0 && approxEps < Radius)
            {
                double maxStep = 2 * Math.Acos(1 - approxEps / Radius);
                count = Math.Max(1, (int)Math.Ceiling(Math.Abs(span) / maxStep));
            }
            else if (approxEps <= 0)
            {
                count = Math.Max(1, (int)Math.Ceiling(Math.Abs(span) / (Math.PI / 180)));
            }

            var points = new PointOnCurve3d[count + 1];
            for (int i = 0; i <= count; i++) points[i] = new PointOnCurve3d(PointAt(fromParameter + span * i / count));
            return points;
        }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial class Polyline
    {
        public CircularArc3d GetArcSegmentAt(int index)
        {
            var s = Pieces()[index];
            if (!s.IsArc) throw new Runtime.Exception(ErrorStatus.InvalidInput, "not an arc segment");
            return new CircularArc3d(s.Center, s.Radius, s.StartAngle, s.Sweep);
        }

        public LineSegment3d GetLineSegmentAt(int index)
        {
            var s = Pieces()[index];
            return new LineSegment3d(s.Start, s.End);
        }

        /// <summary>Takes the geometry of an old-style 2d polyline.</summary>
        public void ConvertFrom(Entity entity, bool transferId)
        {
            if (!(entity is Polyline2d source)) throw new Runtime.Exception(ErrorStatus.InvalidInput, "not a 2d polyline");
            SetFromPieces(source.Pieces(), source.Closed);
        }
    }

    /// <summary>A vertex of a 3d polyline.</summary>
    public partial class PolylineVertex3d : Entity
    {
        public PolylineVertex3d() { }
        public Point3d Position { get; set; }
    }

    public partial class Polyline3d : IEnumerable
    {
        private List<PolylineVertex3d> vertexObjects = new List<PolylineVertex3d>();

        /// <summary>The ids of the vertices, in order; a polyline in a drawing keeps them as objects owned by it.</summary>
        public IEnumerator GetEnumerator()
        {
            if (Database == null) throw new Runtime.Exception(ErrorStatus.InvalidInput, "eNotInDatabase");
            for (int i = 0; i < vertices.Count; i++)
            {
                if (i == vertexObjects.Count)
                {
                    var v = new PolylineVertex3d();
                    Database.AddObject(v, ObjectId);
                    vertexObjects.Add(v);
                }
                vertexObjects[i].Position = vertices[i];
                yield return vertexObjects[i].ObjectId;
            }
        }
    }
}
