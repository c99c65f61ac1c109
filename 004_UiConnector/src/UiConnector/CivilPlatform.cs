/*
 * Converts Civil 3D design objects into plain 2D polylines that the shared base conversion can
 * handle, and reports which Civil object types count as platform entities. EntityToBase lets the
 * base class try the entity first and branches by type only when that yields null. An alignment's
 * generated polyline is passed back through the base and then erased. A feature line is rebuilt
 * point by point with its PI bulges. A profile is traced inside the profile view found under the
 * pick point. Civil availability is detected once per instance and gates the feature-line
 * conversion and the type queries.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using BrimeRix.Sweptpath;

namespace UiConnector
{
    public class CivilPlatform : BaseCrossPlatform
    {
        /// <summary>
        /// Filled lazily by IsPlatformCapable; null means detection has not produced a value yet.
        /// </summary>
        private bool? _isCivil3d = null;

        protected static ObjectIdCollection GetAllProfileViews()
        {
            ObjectIdCollection profileViewIds = new ObjectIdCollection();
            foreach (ObjectId _alID in CivilApplication.ActiveDocument.GetAlignmentIds())
            {
                using (Alignment _al = _alID.GetObject(OpenMode.ForRead) as Alignment)
                {
                    foreach (ObjectId _pvID in _al.GetProfileViewIds())
                    {
                        profileViewIds.Add(_pvID);
                    }
                }
            }
            return profileViewIds;
        }

        /// <summary>
        /// Returns the first view in pvIds whose extents, widened by epsilon on every side with
        /// both corners at Z = 0, hold the UCS-transformed pick point according to IsPointInBox.
        /// With overlapping views the earlier id wins; null when none matches.
        /// </summary>
        protected static ProfileView GetPickedProfileView(Transaction acTrans, Point3d pickedPT, ObjectIdCollection pvIds, double epsilon)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Get Point on user coordinate system
            Point3d ptTransformed = pickedPT.TransformBy(acDoc.Editor.CurrentUserCoordinateSystem);
            foreach (ObjectId pvId in pvIds)
            {
                ProfileView _pv = acTrans.GetObject(pvId, OpenMode.ForRead) as ProfileView;
                Extents3d rE = _pv.GeometricExtents;
                Point3d minPT = new Point3d(rE.MinPoint.X - epsilon, rE.MinPoint.Y - epsilon, 0);
                Point3d maxPT = new Point3d(rE.MaxPoint.X + epsilon, rE.MaxPoint.Y + epsilon, 0);
                if (MiteroNetUtils.IsPointInBox(ptTransformed, minPT, maxPT))
                    return _pv;
            }
            return null;
        }

        /// <summary>
        /// Traces profile elevation plus offset as a polyline in profileView coordinates. The range
        /// defaults to the profile's own start and end stations. A sample falls every
        /// stationInterval, each entity boundary lying between two samples is inserted in station
        /// order, and the end station comes last. A point that throws is skipped, while any other
        /// failure returns null. The polyline takes the profile database's defaults but is not
        /// added to a database.
        /// </summary>
        protected static Polyline ProfileOffset2Polyline(ProfileView profileView, Profile profile, double offset, double stationInterval, double toleranceAngle,
            double? startStation = null, double? endStation = null)
        {
            try
            {
                if (startStation == null)
                    startStation = profile.StartingStation;
                if (endStation == null)
                    endStation = profile.EndingStation;
                ProfileEntityCollection profileEntities = profile.Entities;
                List<double> crossSectionStations = new List<double>();
                foreach (ProfileEntity pE in profileEntities)
                {
                    // Adjacent entities share a station, so boundaries are deduplicated after
                    // rounding to six decimals and the first one seen is kept.
                    if (crossSectionStations.FindIndex(x => Math.Round(x, 6) == Math.Round(pE.StartStation, 6)) == -1)
                        crossSectionStations.Add(pE.StartStation);
                    if (crossSectionStations.FindIndex(x => Math.Round(x, 6) == Math.Round(pE.EndStation, 6)) == -1)
                        crossSectionStations.Add(pE.EndStation);
                }
                crossSectionStations.Sort();
                // pCountD mirrors path2D.Count so the last two points can be addressed for the
                // collinearity test.
                int pCountD = 0;
                List<Point2d> path2D = new List<Point2d>();
                for (double sta = startStation.Value; sta - stationInterval < endStation; sta += stationInterval)
                {
                    foreach (double crSts in crossSectionStations)
                    {
                        // Only boundaries strictly inside the previous step are taken, so a
                        // boundary equal to a sample station is not doubled; with start 0 and
                        // interval 1, a boundary at 2.4 is emitted just before sample 3.
                        if (crSts > sta - stationInterval && crSts < Math.Min(sta, endStation.Value))
                        {
                            try
                            {
                                double X = 0;
                                double Y = 0;
                                double elev = profile.ElevationAt(crSts);
                                profileView.FindXYAtStationAndElevation(crSts, elev + offset, ref X, ref Y);
                                Point2d pt = new Point2d(X, Y);
                                // When the turn from the previous segment to the new one is under
                                // toleranceAngle radians, the middle point adds no shape and is
                                // removed before the new point is appended; the sample and end
                                // points use the same test.
                                if (pCountD >= 2)
                                {
                                    var vec1 = path2D[pCountD - 2].GetVectorTo(path2D[pCountD - 1]);
                                    var vec2 = path2D[pCountD - 1].GetVectorTo(pt);
                                    if (vec1.GetAngleTo(vec2) < toleranceAngle)
                                    {
                                        path2D.RemoveAt(pCountD - 1);
                                        pCountD--;
                                    }
                                }
                                path2D.Add(pt);
                                pCountD++;
                            }
                            catch { }
                        }
                    }
                    // add sta
                    if (sta < endStation)
                    try
                    {
                        double X = 0;
                        double Y = 0;
                        profileView.FindXYAtStationAndElevation(sta, profile.ElevationAt(sta) + offset, ref X, ref Y);
                        Point2d pt = new Point2d(X, Y);
                        if (pCountD >= 2)
                        {
                            var vec1 = path2D[pCountD - 2].GetVectorTo(path2D[pCountD - 1]);
                            var vec2 = path2D[pCountD - 1].GetVectorTo(pt);
                            if (vec1.GetAngleTo(vec2) < toleranceAngle)
                            {
                                path2D.RemoveAt(pCountD - 1);
                                pCountD--;
                            }
                        }
                        path2D.Add(pt);
                        pCountD++;
                    }
                    catch { }
                }
                // add endsta
                try
                {
                    double X = 0;
                    double Y = 0;
                    // The end station is always tried even though the loop stops below it; start
                    // 0, end 3.5 and interval 1 give samples 0, 1, 2, 3 and then 3.5.
                    profileView.FindXYAtStationAndElevation(endStation.Value, profile.ElevationAt(endStation.Value) + offset, ref X, ref Y);
                    Point2d pt = new Point2d(X, Y);
                    if (pCountD >= 2)
                    {
                        var vec1 = path2D[pCountD - 2].GetVectorTo(path2D[pCountD - 1]);
                        var vec2 = path2D[pCountD - 1].GetVectorTo(pt);
                        if (vec1.GetAngleTo(vec2) < toleranceAngle)
                        {
                            path2D.RemoveAt(pCountD - 1);
                            pCountD--;
                        }
                    }
                    path2D.Add(pt);
                }
                catch { }
                Polyline atPath = new Polyline();
                atPath.SetDatabaseDefaults(profile.Database);
                for (int i = 0; i < path2D.Count; i++)
                {
                    atPath.AddVertexAt(i, path2D[i], 0, 0, 0);
                }
                return atPath;
            }
            catch { return null; }
        }

        /// <summary>
        /// Rebuilds a feature line from all its points as a polyline, dropping Z by projecting onto
        /// the default XY plane. Bulges exist only per PI index, so each point is looked up in a
        /// PI-point-to-index map. Non-PI points, the last point of an open line and any point whose
        /// GetBulge throws get bulge 0. Returns null without Civil, for a non-feature-line entity,
        /// or when there are no points.
        /// </summary>
        protected Polyline Featureline2Polyline(Entity featureLineEntity)
        {
            if (!IsPlatformCapable())
                return null;
            if (featureLineEntity is null)
                return null;
            FeatureLine fL = featureLineEntity as FeatureLine;
            if (fL is null)
                return null;
            bool isClosed = fL.Closed;

            List<Tuple<Point3d, double>> vertexes = new List<Tuple<Point3d, double>>();
            Point3dCollection verts = fL.GetPoints(FeatureLinePointType.PIPoint);
            Dictionary<Point3d, int> bulgeIndexMap = new Dictionary<Point3d, int>();
            for (int i = 0; i < verts.Count; i++)
            {
                Point3d p1 = verts[i];
                // A PI that repeats an earlier point is not mapped again, so the earlier index
                // keeps that key.
                if (!bulgeIndexMap.ContainsKey(p1))
                    bulgeIndexMap.Add(p1, i);
            }

            Point3dCollection bulges = fL.GetPoints(FeatureLinePointType.AllPoints);
            for (int i = 0; i < bulges.Count; i++)
            {
                double bulge = 0;
                Point3d p1 = bulges[i];
                try
                {
                    if (isClosed || i < bulges.Count - 1)
                    {
                        if (bulgeIndexMap.ContainsKey(p1))
                            bulge = fL.GetBulge(bulgeIndexMap[p1]);
                    }
                }
                catch { bulge = 0; }
                vertexes.Add(new Tuple<Point3d, double>(p1, bulge));
            }

            int cnt = vertexes.Count;
            if (cnt == 0)
                return null;
            var path = new Polyline(cnt);
            for (int i = 0; i < cnt; ++i)
            {
                path.AddVertexAt(i, vertexes[i].Item1.Convert2d(new Plane()), vertexes[i].Item2, 0, 0);
            }
            if (isClosed)
                path.Closed = true;
            return path;
        }

        public CivilPlatform() : base()
        {
            Platform = EPlatform.eCivil;
        }

        /// <summary>
        /// A null detection result counts as not capable and is asked again on the next call.
        /// </summary>
        public override bool IsPlatformCapable()
        {
            if (_isCivil3d is null)
                _isCivil3d = MiteroUtils.IsCivil3D();
            if (_isCivil3d is null)
                return false;
            return (bool)_isCivil3d;
        }

        /// <summary>
        /// The Civil branches run only when the base returns null; an entity of any other type gets
        /// that null back.
        /// </summary>
        public override Entity EntityToBase(Entity entity, Point3d pickedPt)
        {
            Entity bEnt = base.EntityToBase(entity, pickedPt);
            if (!(bEnt is null))
                return bEnt;

            if (entity is Alignment)
            {
                // GetPolyline produces a polyline in the drawing. It is converted through the base
                // before being opened for write and erased, and the commit makes the erase stick.
                // An invalid id leaves the result null.
                ObjectId plineId = (entity as Alignment).GetPolyline();
                if (plineId.IsValid)
                {
                    using (var tr = plineId.Database.TransactionManager.StartTransaction())
                    {
                        // check for polyline
                        Entity polyline = tr.GetObject(plineId, OpenMode.ForRead) as Entity;
                        bEnt = base.EntityToBase(polyline, pickedPt);

                        // remove the temporary polyline
                        polyline.UpgradeOpen();
                        polyline.Erase();
                        tr.Commit();
                    }
                }
            }
            else if (entity is FeatureLine)
            {
                bEnt = Featureline2Polyline(entity);
            }
            else if (entity is Profile)
            {
                // Searches all of the document's profile views with a 0.001 margin and samples
                // every 1 station unit with zero offset and a 0.001 radian tolerance. No view
                // under the point leaves the result null. The commit sits in finally so the
                // transaction closes even if the lookup throws.
                ObjectIdCollection pvID = GetAllProfileViews();
                using (Transaction tr = entity.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ProfileView pV = GetPickedProfileView(tr, pickedPt, pvID, 0.001);
                        if (!(pV is null))
                            bEnt = ProfileOffset2Polyline(pV, entity as Profile, 0, 1, 0.001);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
            return bEnt;
        }

        public override bool IsPlatformEntity(Entity entity, EPlatformEntity type)
        {
            if (!IsPlatformCapable())
                return false;

            // Only alignments and feature lines are reported, although EntityToBase also converts
            // profiles.
            return (type == EPlatformEntity.eAlignment && (entity is Alignment))
                || (type == EPlatformEntity.eFeatureLine && (entity is FeatureLine));
        }

        public override Type GetPlatformType(EPlatformEntity type)
        {
            if (!IsPlatformCapable())
                return null;

            if (type == EPlatformEntity.eAlignment)
                return typeof(Alignment);
            if (type == EPlatformEntity.eFeatureLine)
                return typeof(FeatureLine);
            return null;
        }

        /// <summary>
        /// Unlike the other queries, this one does not check IsPlatformCapable.
        /// </summary>
        public override List<string> PlatformEntitiesDxfNames()
        {
            return new List<string>()
            {
                RXObject.GetClass(typeof(Alignment)).DxfName,
                RXObject.GetClass(typeof(FeatureLine)).DxfName
            };
        }
    }
}
