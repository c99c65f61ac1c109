/*
 * Runs an interactive jig that previews a swept-path vehicle at the recorded step nearest the
 * cursor. The constructor reads the entity once and builds one 2D polyline per generator through
 * the tracked wheelbase points. It also reads the colour, origin and unit scale from generator 0.
 * Each Sampler call maps the cursor back into path space, finds the nearest point on those
 * polylines and turns it into a flat step index in DrawPosition. WorldDraw then draws the vehicle
 * at that index and scales it for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using VelvoTix;


namespace UiConnector
{
    public class JigClosestVehicle : DrawJig
    {
        private List<Polyline> Plines { get; set; }
        public ObjectId SweptPathId { get; private set; }
        public int DrawPosition { get; set; }
        public Autodesk.AutoCAD.Colors.Color VehicleColor { get; set; }
        /// <summary>
        /// Stays null until the first sample, so the first cursor point is never treated as
        /// unchanged.
        /// </summary>
        Point3d? _previousPosition = null;

        /// <summary>
        /// Each generator yields one polyline through its dynamic steps. A step uses the front
        /// wheelbase point when driving forward, otherwise the rear wheelbase of the composition's
        /// last unit. Steps with no vehicle add no vertex. A missing entity gives an empty list.
        /// </summary>
        private static List<Polyline> GeneratePath(ObjectId sweptPathId)
        {
            List<Polyline> plines = new List<Polyline>();
            using (var tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd sweptEntity = tr?.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (sweptEntity is null)
                        return plines;
                    for (uint gPos = 0; gPos < sweptEntity.generatorsCount(); gPos++)
                    {
                        var pLine = new Polyline();
                        var generatorInfo = sweptEntity.generatorInfo(gPos);

                        for (uint dynPos = 0; dynPos < sweptEntity.dynamicStepsCount(); dynPos++)
                        {
                            var dVeh = sweptEntity.dynamicVehicleAt(gPos, dynPos);
                            if (!(dVeh is null))
                            {
                                Point3d _point = Point3d.Origin;
                                if (generatorInfo.DriveDirection == EDriveDirection.eDriveForward)
                                    _point = dVeh.frontWheelbasePosition();
                                else
                                    _point = dVeh.dynamicVehicleComposition().Last().rearWheelbasePosition();

                                pLine.AddVertexAt(pLine.NumberOfVertices, _point.Convert2d(new Plane()), 0, 0, 0);
                            }
                        }
                        plines.Add(pLine);
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }
            return plines;
        }

        /// <summary>
        /// Writes the nearest point and that polyline's list index through the refs. Polylines
        /// whose query throws are skipped, and a tie keeps the earlier polyline. With no usable
        /// polyline it returns null and leaves the refs unchanged.
        /// </summary>
        private static Polyline ClosestPointTo(List<Polyline> plines, Point3d toPoint, ref Point3d closestPt, ref int segmentIndex)
        {
            double minDist = double.MaxValue;
            Polyline minPolyLine = null;
            for (int i = 0; i < plines.Count; i++)
            {
                Point3d cPt = Point3d.Origin;
                try
                {
                    cPt = plines[i].GetClosestPointTo(toPoint, false);
                }
                catch { continue; }
                double dist = cPt.DistanceTo(toPoint);
                if (dist < minDist)
                {
                    minDist = dist;
                    closestPt = cPt;
                    minPolyLine = plines[i];
                    segmentIndex = i;
                }
            }
            return minPolyLine;
        }

        /// <summary>
        /// Curves come back unscaled and are never added to the database.
        /// </summary>
        private static List<Entity> GenerateVehicle(ObjectId sweptPathId, int position)
        {
            List<Curve> lines = new List<Curve>();
            using (var tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var sweptEntity = tr?.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (!(sweptEntity is null))
                        sweptEntity.drawVehicleAt((uint)position, lines);
                }
                finally
                {
                    tr?.Commit();
                }
            }
            List<Entity> fEnts = new List<Entity>();
            foreach (var l in lines)
            {
                l.SetDatabaseDefaults(sweptPathId.Database);
                fEnts.Add(l);
            }
            return fEnts;
        }

        private double ScaleFactor { get; set; }
        private Point3d Origin { get; set; }

        /// <summary>
        /// Colour, units and Origin come from generator 0 only. With no generators the units stay
        /// metric and unknown, and Origin stays at the default point. Origin is the fixed point for
        /// scaling in both directions.
        /// </summary>
        public JigClosestVehicle(ObjectId sweptPathId)
        {
            SweptPathId = sweptPathId;
            if (!SweptPathId.IsValid || SweptPathId.Database is null)
                throw new Exception("Invalid Swept path entity id!");
            DrawPosition = 0;
            Plines = GeneratePath(SweptPathId);
            ELibraryUnits lUnits = ELibraryUnits.eMetric;
            EDrawingUnits dUnits = EDrawingUnits.eUnitless;
            using (var tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var sweptEntity = tr?.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (!(sweptEntity is null) && sweptEntity.generatorsCount() > 0)
                    {
                        VehicleColor = sweptEntity.vehicleColor();
                        lUnits = sweptEntity.generatorInfo(0).LibraryUnits;
                        dUnits = sweptEntity.generatorInfo(0).DrawingUnits;
                        var firstVeh = sweptEntity.dynamicVehicleAt(0, 0);
                        if (firstVeh != null)
                            Origin = firstVeh.frontWheelbasePosition();
                    }
                }
                finally
                {
                    tr?.Commit();
                }
            }
            ScaleFactor = VelvoTix.MiteroUtils.ScaleFactor(lUnits == ELibraryUnits.eMetric, dUnits);
            _previousPosition = null;
        }
        /// <summary>
        /// Regenerated on every redraw and scaled about Origin, which reverses the mapping Sampler
        /// applies to the cursor.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            var vehicleEnties = GenerateVehicle(SweptPathId, DrawPosition);
            foreach (var ent in vehicleEnties)
            {
                draw.SubEntityTraits.TrueColor = VehicleColor.EntityColor;
                ent.Color = VehicleColor;
                ent.TransformBy(Matrix3d.Scaling(ScaleFactor, Origin));
                ent.WorldDraw(draw);
                ent.Dispose();
            }
            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            var jPPtO = new JigPromptPointOptions(Environment.NewLine + MiteroUiStrings.Instance().PickVehiclePositionPrompt);
            jPPtO.UserInputControls = UserInputControls.Accept3dCoordinates;
            var posRes = prompts.AcquirePoint(jPPtO);
            if (posRes.Status == PromptStatus.Cancel)
                return SamplerStatus.Cancel;

            // Movement below JigEpsilon returns NoChange so the vehicle is not rebuilt.
            if (_previousPosition?.DistanceTo(posRes.Value) < MiteroStaticWindowsAndVaribles.JigEpsilon)
                return SamplerStatus.NoChange;

            _previousPosition = posRes.Value;

            Point3d crPt = new Point3d();
            int segWithPt = 0;
            // Plines hold unscaled step positions, so the cursor is brought into that space by
            // undoing the display scaling.
            var inPos = posRes.Value.ScaleBy(1 / ScaleFactor, Origin);
            var closestPlane = ClosestPointTo(Plines, inPos, ref crPt, ref segWithPt);
            if (!(closestPlane is null))
            {
                double? parameterNow = closestPlane?.GetParameterAtPoint(crPt);
                if (parameterNow != null)
                {
                    // A polyline parameter is the vertex index plus a fraction, so the vertex
                    // counts of earlier polylines are added to the rounded parameter. With
                    // polylines of 10 and 8 vertices, a hit on the second at parameter 3.6 gives
                    // 10 + 4 = 14. If no polyline is found, the previous value is kept.
                    DrawPosition = 0;
                    for (int i = 0; i < segWithPt; i++)
                        DrawPosition += Plines[i].NumberOfVertices;
                    DrawPosition += (int)Math.Round(parameterNow.Value);
                }
            }
            return SamplerStatus.OK;
        }
    }
}
