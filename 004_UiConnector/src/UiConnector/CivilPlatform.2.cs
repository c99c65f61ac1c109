/*
 * Adapts Civil 3D objects for the shared cross-platform layer by turning alignments, feature lines
 * and profiles into AutoCAD polylines. EntityToBase first tries the base conversion and only then
 * picks a Civil-specific path by entity type. Alignments go through a temporary polyline that is
 * erased after conversion. Feature lines are rebuilt from their PI points and bulges. Profiles are
 * sampled inside whichever profile view lies under the picked point. Capability checks go through
 * a cached Civil 3D detection result held in one field.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil;
using System;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using BrimeRix.Sweptpath;
using Autodesk.AutoCAD.ApplicationServices;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;

namespace UiConnector
{
    public class CivilPlatform : BaseCrossPlatform
    {
        /// <summary>
        /// Cached result of the Civil 3D detection; null means it has not produced a value yet.
        /// </summary>
        private bool? _isCivil3d = null;
        
        /// <summary>
        /// Gathers the profile view ids of every alignment in the active Civil document, in
        /// alignment order, so the pick search can scan them in one pass.
        /// </summary>
        protected static Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetAllProfileViews()
        {
            ObjectIdCollection pvIds = new ObjectIdCollection();
            foreach (ObjectId id in CivilApplication.ActiveDocument.GetAlignmentIds())
            {
                using (Alignment alignment = id.GetObject(OpenMode.ForRead) as Alignment)
                {
                    foreach (ObjectId pvId in alignment.GetProfileViewIds())
                    {
                        pvIds.Add(pvId);
                    }
                }
            }
            return pvIds;
        }

        protected static Autodesk.Civil.DatabaseServices.ProfileView GetPickedProfileView(
            Transaction acTrans,
            Point3d pickedPT,
            ObjectIdCollection pvIds,
            double epsilon)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The pick arrives in user coordinates while profile view extents are in world
            // coordinates, so the point is moved to WCS before testing.
            Point3d WcsPickedPT = pickedPT.TransformBy(doc.Editor.CurrentUserCoordinateSystem);
            foreach (ObjectId pvId in pvIds)
            {
                Autodesk.Civil.DatabaseServices.ProfileView pv = acTrans.GetObject(pvId, OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.ProfileView;
                Extents3d ge = pv.GeometricExtents;
                // Each view's extents are grown by epsilon on X and Y and flattened to Z 0; with
                // extents (0,0)-(100,50) and epsilon 0.001 the test box is
                // (-0.001,-0.001,0)-(100.001,50.001,0).
                Point3d minPt = new Point3d(ge.MinPoint.X - epsilon, ge.MinPoint.Y - epsilon, 0.0);
                Point3d maxPt = new Point3d(ge.MaxPoint.X + epsilon, ge.MaxPoint.Y + epsilon, 0.0);
                bool isIntersects = MiteroNetUtils.IsPointInBox(WcsPickedPT, minPt, maxPt);
                // The first view in pvIds whose box holds the point wins, so overlapping views
                // resolve by collection order; null means no view matched.
                if (isIntersects)
                {
                    return pv;
                }
            }
            return null;
        }


        /// <summary>
        /// Builds a 2D polyline in profile view drawing coordinates that traces the profile raised
        /// by offset. It samples every stationInterval plus each entity break station and drops
        /// middle points where the path barely bends. Any failure outside the per-point guards
        /// yields null.
        /// </summary>
        protected static Autodesk.AutoCAD.DatabaseServices.Polyline ProfileOffset2Polyline(
            Autodesk.Civil.DatabaseServices.ProfileView profileView,
            Autodesk.Civil.DatabaseServices.Profile profile,
            double offset,
            double stationInterval,
            double toleranceAngle,
            double? startStation,
            double? endStation)
        {
            try
            {
                if (startStation == null)
                {
                    startStation = profile.StartingStation;
                }
                if (endStation == null)
                {
                    endStation = profile.EndingStation;
                }
                ProfileEntityCollection pEC = profile.Entities;
                List<double> pEStations = new List<double>();
                foreach (ProfileEntity pE in pEC)
                {
                    // Break stations come from every entity start and end; comparing at 6 decimals
                    // keeps one copy of a station shared by adjacent entities, and the later sort
                    // lets breaks be inserted in station order.
                    if (pEStations.FindIndex(x => Math.Round(x, 6) == Math.Round(pE.StartStation, 6)) == -1)
                    {
                        pEStations.Add(pE.StartStation);
                    }
                    if (pEStations.FindIndex(x => Math.Round(x, 6) == Math.Round(pE.EndStation, 6)) == -1)
                    {
                        pEStations.Add(pE.EndStation);
                    }
                }
                pEStations.Sort();
                int counter = 0;

                List<Autodesk.AutoCAD.Geometry.Point2d> p3ds = new List<Autodesk.AutoCAD.Geometry.Point2d>();
                // The loop runs while station < endStation, so endStation itself is added after
                // the loop. With start 0, end 10 and interval 1, samples fall at 0 to 9 and then
                // at 10.
                // One more pass past the last sample adds the breaks before endStation, with no sample.
                for (double station = (double)startStation; station - stationInterval < endStation; station += stationInterval)
                {
                    foreach (double pEStation in pEStations)
                    {
                        // Only breaks strictly between the previous sample and this one (capped at
                        // endStation) are added, since a break equal to a sample, to startStation
                        // or to endStation is already covered by that sample; with interval 1, a
                        // break at 3.5 is added in the pass for station 4, just before the sample
                        // at 4.
                        if (pEStation > station - stationInterval && pEStation < Math.Min(station, (double)endStation))
                        {
                            try
                            {
                                //Tranform to alignment & add offsets
                                double x1 = 0;
                                double y1 = 0;
                                // The elevation is raised by offset and converted through the
                                // view's scale and datum into drawing X and Y.
                                double elev = profile.ElevationAt(pEStation);
                                profileView.FindXYAtStationAndElevation(pEStation, elev + offset, ref x1, ref y1);
                                Point2d ProfilePt = new Point2d(x1, y1);

                                //Check angle add point remove middle if to small
                                if (counter >= 2)
                                {
                                    // counter mirrors p3ds.Count, so these are the last two kept
                                    // points; if the turn from them to the new point is below
                                    // toleranceAngle (radians), the middle point adds nothing and
                                    // is dropped. With (0,0), (1,0) and a new (2,0) the angle is
                                    // 0, so (1,0) goes and the line runs from (0,0) to (2,0).
                                    Vector2d v1 = p3ds[counter - 2].GetVectorTo(p3ds[counter - 1]);
                                    Vector2d v2 = p3ds[counter - 1].GetVectorTo(ProfilePt);
                                    if (v1.GetAngleTo(v2) < toleranceAngle)
                                    {
                                        p3ds.RemoveAt(counter - 1);
                                        counter--;
                                    }
                                }
                                p3ds.Add(ProfilePt);
                                counter++;
                            }
                            catch
                            {
                                // A break whose elevation or XY lookup throws is skipped and the
                                // next break is tried.
                                continue;
                            }
                        }
                    }
                    if (station < endStation)
                    try
                    {
                        //Tranform to alignment & add offsets
                        double x1 = 0;
                        double y1 = 0;
                        // A sample whose lookup throws is caught below and left out, so the
                        // polyline joins its neighbouring points across it.
                        profileView.FindXYAtStationAndElevation(station, profile.ElevationAt(station) + offset, ref x1, ref y1);
                        Point2d ProfilePt = new Point2d(x1, y1);

                        //Check angle add point remove middle if to small
                        if (counter >= 2)
                        {
                            Vector2d v1 = p3ds[counter - 2].GetVectorTo(p3ds[counter - 1]);
                            Vector2d v2 = p3ds[counter - 1].GetVectorTo(ProfilePt);
                            if (v1.GetAngleTo(v2) < toleranceAngle)
                            {
                                p3ds.RemoveAt(counter - 1);
                                counter--;
                            }
                        }
                        p3ds.Add(ProfilePt);
                        counter++;
                    }
                    catch
                    {
                    }
                }

                try
                {
                    //Tranform to alignment & add offsets
                    double x1 = 0;
                    double y1 = 0;
                    // endStation gets its own sample with the same pruning; counter is not
                    // advanced here because nothing reads it afterwards.
                    profileView.FindXYAtStationAndElevation((double)endStation, profile.ElevationAt((double)endStation) + offset, ref x1, ref y1);
                    Point2d ProfilePt = new Point2d(x1, y1);
                    //Check angle add point remove middle if to small
                    if (counter >= 2)
                    {
                        Vector2d v1 = p3ds[counter - 2].GetVectorTo(p3ds[counter - 1]);
                        Vector2d v2 = p3ds[counter - 1].GetVectorTo(ProfilePt);
                        if (v1.GetAngleTo(v2) < toleranceAngle)
                        {
                            p3ds.RemoveAt(counter - 1);
                            counter--;
                        }
                    }
                    p3ds.Add(ProfilePt);
                }
                catch 
                { 
                }

                Autodesk.AutoCAD.DatabaseServices.Polyline pl = new Autodesk.AutoCAD.DatabaseServices.Polyline();
                // The polyline takes its defaults from the profile's database but is not added to
                // it, so the caller must add it to a database or dispose it.
                pl.SetDatabaseDefaults(profile.Database);
                for (int counter1 = 0; counter1 < p3ds.Count; counter1++)
                {
                    // Every vertex gets zero bulge and width, so the result is made of straight
                    // segments only.
                    pl.AddVertexAt(counter1, p3ds[counter1], 0, 0, 0);
                }

                return pl;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Rebuilds a feature line as a polyline through its PI points with their arc bulges;
        /// returns null when the platform is not Civil 3D, the entity is not a feature line or it
        /// has no PI points.
        /// </summary>
        protected Autodesk.AutoCAD.DatabaseServices.Polyline Featureline2Polyline(Entity featureLineEntity)
        {
            if (!IsPlatformCapable()) { return null; }
            if (featureLineEntity == null) { return null; }            
            Autodesk.Civil.DatabaseServices.FeatureLine fl = featureLineEntity as Autodesk.Civil.DatabaseServices.FeatureLine;
            if (fl == null) { return null; }

            bool isClosed = fl.Closed;
            List<Tuple<Autodesk.AutoCAD.Geometry.Point3d, double>> pointsBulges = new List<Tuple<Autodesk.AutoCAD.Geometry.Point3d, double>>();
            //get points index map
            Point3dCollection p3dcR = fl.GetPoints(FeatureLinePointType.AllPoints);
            // GetBulge is indexed over all feature line points, not only PIs, so each point
            // position is mapped to its index among all points.
            Dictionary<Point3d, int> pointToIndex = new Dictionary<Point3d, int>();
            for (int i = 0; i < p3dcR.Count; ++i)
            {
                Point3d p3d = p3dcR[i];
                // A point that repeats an earlier one is skipped, so Dictionary.Add does not throw
                // on the duplicate key and the earlier index keeps it.
                if (pointToIndex.ContainsKey(p3d)) { continue; }
                pointToIndex.Add(p3d, i);
            }

            Point3dCollection p3dc = fl.GetPoints(FeatureLinePointType.PIPoint);
            for (int i = 0;  i < p3dc.Count; ++i)
            {
                double bulge = 0;
                Point3d p3d = p3dc[i];
                try
                {
                    // An open line's last PI starts no segment, so its bulge stays 0; a closed
                    // line's last PI carries the bulge of the closing segment.
                    if(isClosed || i < p3dc.Count - 1)
                    {
                        // A PI missing from the map or a GetBulge call that throws leaves the
                        // straight-segment bulge of 0.
                        if (pointToIndex.ContainsKey(p3d))
                        {
                            bulge = fl.GetBulge(pointToIndex[p3d]);
                        }
                    }
                }
                catch
                {
                    bulge = 0;
                }
                pointsBulges.Add(new Tuple<Point3d, double>(p3d, bulge));
            }
            int numPoints = pointsBulges.Count;
            if (numPoints == 0) { return null; }
            Autodesk.AutoCAD.DatabaseServices.Polyline outPoly = new Autodesk.AutoCAD.DatabaseServices.Polyline(numPoints);
            for (int i = 0 ; i < numPoints;++i)
            {
                // Convert2d with a default Plane projects onto the world XY plane, dropping
                // elevation.
                outPoly.AddVertexAt(
                    i,
                    pointsBulges[i].Item1.Convert2d(new Plane()),
                    pointsBulges[i].Item2,
                    0.0,
                    0.0);
            }
            // Closing the polyline lets the last vertex's bulge apply to the closing segment.
            if (isClosed)
            {
                outPoly.Closed = true;
            }
            return outPoly;
        }
                    
        public CivilPlatform() { Platform = EPlatform.eCivil; }
        public override bool IsPlatformCapable() 
        {
            // Detection runs on the first call and its result is reused; if it gives null, false
            // is returned and detection runs again on the next call.
            if (_isCivil3d == null) { _isCivil3d = MiteroUtils.IsCivil3D(); }
            if (_isCivil3d == null) { return false; }
            return (bool)_isCivil3d;
        }

        /// <summary>
        /// Returns the base conversion when it succeeds, else a Civil-specific polyline for an
        /// alignment, feature line or profile, else null. For a profile, pickedPt decides which
        /// profile view supplies the drawing coordinates.
        /// </summary>
        public override Autodesk.AutoCAD.DatabaseServices.Entity EntityToBase(Entity entity, Point3d pickedPt)
        {
            Autodesk.AutoCAD.DatabaseServices.Entity platformEntity = base.EntityToBase(entity, pickedPt);
            if (platformEntity != null) { return platformEntity; }

            if (entity is Alignment algnment)
            {
                // GetPolyline adds a polyline for the alignment to the database; it is converted
                // and then erased in the same transaction, so the drawing keeps no extra object.
                ObjectId polylineId = algnment.GetPolyline();
                if (polylineId.IsValid)
                {
                    //create and erase
                    using (Transaction acTrans = polylineId.Database.TransactionManager.StartTransaction())
                    {
                        Autodesk.AutoCAD.DatabaseServices.Entity pline = acTrans.GetObject(polylineId, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        // Conversion has to happen before Erase while the polyline is still
                        // readable; UpgradeOpen is needed because it was opened for read.
                        platformEntity = base.EntityToBase(pline, pickedPt);
                        pline.UpgradeOpen();
                        pline.Erase();
                        acTrans.Commit();
                    }
                }
            }
            else if (entity is Autodesk.Civil.DatabaseServices.FeatureLine)
            {
                platformEntity = Featureline2Polyline(entity);
            }
            else if (entity is Profile)
            {
                Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection pvIds = GetAllProfileViews();
                using (Transaction acTrans = entity.Database.TransactionManager.StartTransaction())
                {
                    // Commit sits in finally so the transaction is closed even when picking or
                    // tracing throws; the exception still propagates to the caller.
                    try
                    {
                        Autodesk.Civil.DatabaseServices.ProfileView pv = GetPickedProfileView(acTrans, pickedPt, pvIds, 0.001);
                        // The profile is traced with no offset, one sample per station unit and a
                        // 0.001 radian bend tolerance over its full station range; with no view
                        // under the pick the result stays null.
                        if (pv != null)
                        {
                            // Create Profile polylines 
                            platformEntity = ProfileOffset2Polyline(pv, (Profile)entity, offset:0, stationInterval:1, toleranceAngle:0.001, startStation:null, endStation:null);
                        }
                    }
                    finally { acTrans.Commit();  }
                }
            }
            return platformEntity;
        }
        
        public override bool IsPlatformEntity(Entity entity, EPlatformEntity type)
        {
            if (!IsPlatformCapable()) { return false; }
            // Profiles are converted by EntityToBase but never match here; only alignments and
            // feature lines match their enum values.
            return (type == EPlatformEntity.eAlignment && entity is Alignment) ||
                   (type == EPlatformEntity.eFeatureLine && entity is FeatureLine);
        }

        public override Type GetPlatformType(EPlatformEntity type)
        {
            if (!IsPlatformCapable()) { return null; }
            if (type == EPlatformEntity.eAlignment) { return typeof(Autodesk.Civil.DatabaseServices.Alignment); }
            else if (type == EPlatformEntity.eFeatureLine) { return typeof(Autodesk.Civil.DatabaseServices.FeatureLine); }
            return null;
        }

        /// <summary>
        /// Names the DXF classes of alignments and feature lines, the same two types
        /// GetPlatformType exposes; unlike the other members, it does not check IsPlatformCapable
        /// first.
        /// </summary>
        public override List<string> PlatformEntitiesDxfNames()
        {
            return new List<string>() {
                RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Alignment)).DxfName,
                RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.FeatureLine)).DxfName
            };
        }
    }
}
