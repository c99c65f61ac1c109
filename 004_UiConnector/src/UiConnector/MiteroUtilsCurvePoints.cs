/*
 * The half of MiteroUtils that the AutoCAD copy (MiteroUtils.cs) calls but only its BricsCAD twin
 * (MiteroUtils.2.cs) holds: the points of a curve, with arcs sampled by the mid-ordinate
 * distance. Taken from the twin with AutoCAD's namespaces.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace UiConnector
{
	public static partial class MiteroUtils
	{
		/// <summary>
		/// Returns the curve's vertices in order. A 3D polyline gives each vertex position, a
		/// lightweight polyline gives its line ends plus sample points along its arcs, and a 2D
		/// polyline is converted first. The type checks are exact, so any other curve type, derived
		/// types included, gives an empty list.
		/// </summary>
		public static List<Point3d> ExtractPointsFromCurve(Transaction tr, Curve curve, double arcMidOrdDist)
		{
			List<Point3d> points = new List<Point3d>();

			if (curve == null)
				return points;

			if (curve.GetType() == typeof(Polyline3d))
			{
				Polyline3d polyline3d = curve as Polyline3d;

				foreach (ObjectId vtxId in polyline3d)
				{
					PolylineVertex3d vtx = tr.GetObject(vtxId, OpenMode.ForRead) as PolylineVertex3d;
					points.Add(vtx.Position);
				}
			}
			else if (curve.GetType() == typeof(Polyline))
			{
				Polyline polyline = curve as Polyline;

				// Visits NumberOfVertices - 1 segments, the one from each vertex to the next; the
				// Closed flag is not read here.
				for (int i = 0; i < polyline.NumberOfVertices - 1; i++)
				{
					if (polyline.GetSegmentType(i) == SegmentType.Arc)
					{
						CircularArc3d arc = polyline.GetArcSegmentAt(i);

						double startParam = arc.GetParameterOf(arc.StartPoint);
						double endParam = arc.GetParameterOf(arc.EndPoint);

						List<PointOnCurve3d> tpoints = polyline.GetArcSegmentAt(i).GetSamplePoints(startParam, endParam, arcMidOrdDist).ToList();
						// The first arc sample equals the previous segment's end point, so it is
						// dropped unless nothing was added yet. For example, after a line from
						// (0,0) to (1,0), the arc's sample at (1,0) is dropped.
						if (points.Count > 0 && tpoints.Count > 0)
							tpoints.RemoveAt(0);
						foreach (var tp in tpoints)
							points.Add(tp.Point);
					}
					else if (polyline.GetSegmentType(i) == SegmentType.Line)
					{
						LineSegment3d line = polyline.GetLineSegmentAt(i);
						// Only the first segment adds its start point; each later start repeats
						// the previous end.
						if (points.Count == 0)
							points.Add(line.StartPoint);
						points.Add(line.EndPoint);
					}
				}
			}
			else if (curve.GetType() == typeof(Polyline2d))
			{
				// The converted copy is never added to the database; the recursive call reads it
				// as a lightweight polyline.
				Polyline polyline = new Polyline();
				polyline.ConvertFrom(curve, false);
				return ExtractPointsFromCurve(tr, polyline, arcMidOrdDist);
			}

			return points;
		}
	}
}
