/*
 * Drives a vehicle toward the cursor in a drag jig and draws the resulting swept path preview.
 * Sampler converts each cursor point from drawing units to library units about Origin. When the
 * point lies past the vehicle's trailing end, it asks for a drive-direction switch; otherwise it
 * builds a new Generator. WorldDraw turns that Generator into route, envelope, buffer, wheel path
 * and turn prediction polylines, tests them against cloned entities in Settings.ClashOperations,
 * and scales everything back before drawing. Settings, Origin, KeywordsData and VehicleEntities
 * must be set first, and InitializeClashOperations must run for clash markers to appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using VelvoTix;
using UiConnector.Settings;
using Polyline = Autodesk.AutoCAD.DatabaseServices.Polyline;

namespace UiConnector
{
    /// <summary>
    /// Drag jig in which Sampler and WorldDraw alternate. Every accepted cursor position replaces
    /// Generator, and every redraw rebuilds all preview geometry from it. No preview geometry from
    /// an earlier frame is reused except VehicleEntities.
    /// </summary>
    public class JigDriveSimulation : DrawJig
    {
        /// <summary>
        /// Holds the display options for one drag and the clash targets. WorldDraw reads it on
        /// every frame, so a changed value shows on the next redraw.
        /// </summary>
        internal class JigDriveSimulationSettings
        {
            /// <summary>
            /// Each entry is one clash check: the analysis kind it applies to, the ObjectId
            /// inserted as a block marker at each hit, and clones of the drawing entities to test
            /// against. In this code it is filled only by InitializeClashOperations.
            /// </summary>
            public List<Tuple<EClashOp, ObjectId, List<Entity>>> ClashOperations { get; set; } = new List<Tuple<EClashOp, ObjectId, List<Entity>>>();
            /// <summary>
            /// Fallback values for when no template or entity supplies them: every color is ByLayer
            /// (index 256) and every linetype is the drawing's current linetype. GraphicStyle stays
            /// 0 here, so WorldDraw draws only the vehicles until a style is set.
            /// </summary>
            public JigDriveSimulationSettings()
            {
                Speed = 2.0;
                Step = 0.5;
                RouteColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                VehicleColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                EnvelopeColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                TurnPredictionForward = false;
                TurnPredictionBackward = false;
                TurnPredictionForwardColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                TurnPredictionReverseColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                LibraryUnits = ELibraryUnits.eMetric;
                DrawingUnits = EDrawingUnits.eUnitless;
                DragFactor = 6;
                EnvelopeBufferOffset = 0.1;
                EnvelopeBufferColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                WheeltrailsColor = Color.FromColorIndex(ColorMethod.ByLayer, 256);

                // Reads the active document, so this constructor, and the Settings initializer
                // that calls it, need an open drawing.
                Document dwg = Application.DocumentManager.MdiActiveDocument;
                RouteLinetype = dwg.Database.Celtype;
                EnvelopeLinetype = dwg.Database.Celtype;
                TurnPredictionForwardLinetype = dwg.Database.Celtype;
                TurnPredictionReverseLinetype = dwg.Database.Celtype;
                EnvelopeBufferLinetype = dwg.Database.Celtype;
                WheeltrailsLinetype = dwg.Database.Celtype;
                TurnOnStop = true;
            }

            /// <summary>
            /// Copies values from a settings template. Speed and Step are taken as stored,
            /// DrawingUnits is cast straight from the template's integer, and colors go through
            /// ColorFromTrueColor. TurnOnStop is not set, so it stays false.
            /// </summary>
            public JigDriveSimulationSettings(ZenvaNexGlobalSettingsTemplateModel settings, ELibraryUnits eLibraryUnits)
            {
                Speed = settings.VehicleSpeed;
                Step = settings.VehicleStep;
                TurnPredictionForward = settings.HorizontalAnalysisSettings.TurnPredictionForward;
                TurnPredictionBackward = settings.HorizontalAnalysisSettings.TurnPredictionReverse;
                LibraryUnits = eLibraryUnits;
                DrawingUnits = (EDrawingUnits)settings.DrawingUnits;
                DragFactor = settings.HorizontalAnalysisSettings.DragSimplificationFactor;
                GraphicStyle = settings.HorizontalAnalysisSettings.GraphicsStyle;
                EnvelopeBufferOffset = settings.HorizontalAnalysisSettings.SafetyBuffer;
                RouteColor = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.RouteColor);
                VehicleColor = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.VehicleColor);
                EnvelopeColor = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.EnvelopeColor);
                EnvelopeBufferColor = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.SafetyBufferColor);
                TurnPredictionForwardColor = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.TurnPredictionForwardColor);
                TurnPredictionReverseColor = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.TurnPredictionReverseColor);
                WheeltrailsColor = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.AxlesTracesColor);
                // The route, envelope, buffer and wheel path linetypes start as null ids here.
                // SetLinetypeFromEntity or SetDataFromEntity assigns them from an entity.
                RouteLinetype = ObjectId.Null;
                EnvelopeLinetype = ObjectId.Null;
                EnvelopeBufferLinetype = ObjectId.Null;
                WheeltrailsLinetype = ObjectId.Null;

                // Only the turn prediction linetypes follow the current drawing linetype; neither
                // entity method below changes them.
                Document dwg = Application.DocumentManager.MdiActiveDocument;
                TurnPredictionForwardLinetype = dwg.Database.Celtype;
                TurnPredictionReverseLinetype = dwg.Database.Celtype;
            }

            /// <summary>
            /// Copies the four linetypes stored on an existing swept path entity and leaves the
            /// turn prediction linetypes as they are.
            /// </summary>
            public void SetLinetypeFromEntity(ZenvaNexEntityMgd zenvaNexEntityMgd)
            {
                RouteLinetype = zenvaNexEntityMgd.routeLinetype();
                EnvelopeLinetype = zenvaNexEntityMgd.envelopeLinetype();
                EnvelopeBufferLinetype = zenvaNexEntityMgd.envelopeBufferLinetype();
                WheeltrailsLinetype = zenvaNexEntityMgd.axlesTrailsLinetype();
            }

            /// <summary>
            /// Takes colors, buffer offset, graphic style and linetypes from an existing swept path
            /// entity, then units and speed from its last generator. Step, DragFactor and the turn
            /// prediction options keep their earlier values.
            /// </summary>
            public void SetDataFromEntity(ZenvaNexEntityMgd zenvaNexEntityMgd)
            {
                RouteColor = zenvaNexEntityMgd.routeColor();
                VehicleColor = zenvaNexEntityMgd.vehicleColor();
                EnvelopeColor = zenvaNexEntityMgd.envelopeColor();
                EnvelopeBufferOffset = zenvaNexEntityMgd.envelopeBufferOffset();
                EnvelopeBufferColor = zenvaNexEntityMgd.envelopeBufferColor();
                GraphicStyle = (int)zenvaNexEntityMgd.analysisType();
                SetLinetypeFromEntity(zenvaNexEntityMgd);

                // Appropriate settings from last generator
                MiteroGeneratorInfo miteroGeneratorInfo = zenvaNexEntityMgd.generatorInfo(zenvaNexEntityMgd.generatorsCount() - 1);
                LibraryUnits = miteroGeneratorInfo.LibraryUnits;
                DrawingUnits = miteroGeneratorInfo.DrawingUnits;
                // Speed is stored in km/h for metric libraries and in mph otherwise, through the
                // two conversion helpers.
                Speed = LibraryUnits == ELibraryUnits.eMetric ? VelvoTix.MiteroUtils.KilometersPerHour(miteroGeneratorInfo.Speed) : 
                    VelvoTix.MiteroUtils.MilesPerHour(miteroGeneratorInfo.Speed);
            }
            public double Speed { get; set; }
            public double Step { get; set; }
            public ELibraryUnits LibraryUnits { get; set; }
            public EDrawingUnits DrawingUnits { get; set; }
            /// <summary>
            /// Bit flags tested against EAnalysisType values in WorldDraw. Each set flag (route,
            /// envelope, safety buffer, wheel paths) adds that layer to the preview.
            /// </summary>
            public int GraphicStyle { get; set; }
            /// <summary>
            /// Passed to every generateAnalysis call made while dragging, including the turn
            /// predictions.
            /// </summary>
            public uint DragFactor { get; set; }
            public bool TurnPredictionForward { get; set; }
            public bool TurnPredictionBackward { get; set; }
            public Color RouteColor { get;set; }
            public ObjectId RouteLinetype { get; set; }
            public Color VehicleColor { get; set; }
            public Color EnvelopeColor { get; set; }
            public  ObjectId EnvelopeLinetype { get; set; }
            public Color TurnPredictionForwardColor { get;set; }
            public ObjectId TurnPredictionForwardLinetype { get; set; }
            public Color TurnPredictionReverseColor { get; set; }
            public ObjectId TurnPredictionReverseLinetype { get; set; }
            public double EnvelopeBufferOffset { get; set; }
            public Color EnvelopeBufferColor { get; set; }
            public ObjectId EnvelopeBufferLinetype { get; set; }
            public Color WheeltrailsColor { get; set; }
            public ObjectId WheeltrailsLinetype { get; set; }
            public bool TurnOnStop { get; set; }

            /// <summary>
            /// Rebuilds ClashOperations from the entity's clash dependencies inside the caller's
            /// transaction. The list is always cleared first, so a null entity, disabled clashes or
            /// no dependencies leave it empty, and WorldDraw then adds no clash markers.
            /// </summary>
            public void InitializeClashOperations(Transaction tr, ZenvaNexEntityMgd zenvaNexEntityMgd, Point3d origin)
            {
                foreach (var op in ClashOperations)
                    op.Item3.Dispose();
                ClashOperations.Clear();

                if (zenvaNexEntityMgd == null || !zenvaNexEntityMgd.clashesEnabled())
                    return;

                List<Tuple<EClashOp, List<ObjectId>>> clashObjects = zenvaNexEntityMgd.clashDependencies();

                if (clashObjects.Count == 0)
                    return;

                // InitializeClashDetection returns a pair of ids. The first is used for metric
                // libraries and the second otherwise, and the chosen id becomes the block
                // definition of every marker inserted on a hit.
                Tuple<ObjectId, ObjectId> layers = MiteroInitialize.InitializeClashDetection(tr);
                ObjectId clashLayer = LibraryUnits == ELibraryUnits.eMetric ? layers.Item1 : layers.Item2;
                double scale = VelvoTix.MiteroUtils.ScaleFactor(LibraryUnits == ELibraryUnits.eMetric, DrawingUnits);
                
                foreach (Tuple<EClashOp, List<ObjectId>> clashOperation in clashObjects)
                {
                    // The entry is added before its objects are read, so every operation keeps an
                    // entry even if none of its objects can be opened. An empty entity list simply
                    // finds no hits.
                    ClashOperations.Add(new Tuple<EClashOp, ObjectId, List<Entity>> (clashOperation.Item1, clashLayer, new List<Entity>()));

                    foreach (ObjectId objectId in clashOperation.Item2)
                    {
                        // A failure on one object drops only that object; the remaining
                        // dependencies are still read.
                        try
                        {
                            // Erased or invalid ids are skipped without notice.
                            if (!objectId.IsValid || objectId.IsErased)
                            { 
                                continue;
                            }

                            // Extract the entity and clone it
                            Entity entity = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                            if (entity == null) 
                            {
                                continue;
                            }
                            // A clone is kept instead of the opened object, so the entity lists
                            // stay usable after the transaction ends and WorldDraw can intersect
                            // them on every frame.
                            Entity clonedEntity = entity.Clone() as Entity;

                            // Add to current list
                            ClashOperations.Last().Item3.Add(clonedEntity);
                        }
                        catch {}
                    }
                }
            }
        }
    
        /// <summary>
        /// Last cursor point accepted by Sampler, in drawing coordinates. It is null until the
        /// first point and is used to skip moves shorter than JigEpsilon.
        /// </summary>
        private Point3d? _previousPosition;
        /// <summary>
        /// Scratch list of preview entities for one frame. Entities are built in library
        /// coordinates and scaled to drawing units just before drawing, and the list is cleared or
        /// disposed at the start and end of each WorldDraw.
        /// </summary>
        private List<Entity> _generatedEntities = new List<Entity>();

        /// <summary>
        /// The setter is private, so other code changes this instance's properties instead of
        /// replacing it.
        /// </summary>
        internal JigDriveSimulationSettings Settings { get; private set; } = new JigDriveSimulationSettings();
        /// <summary>
        /// The vehicle given here is the start state for every simulation in Sampler and for the
        /// direction-change test. The shown code never replaces it.
        /// </summary>
        public JigDriveSimulation(MiteroDynamicVehicleMgd miteroDynamicVehicle)
        {
            MiteroDynamicVehicle = miteroDynamicVehicle;
        }

        ~JigDriveSimulation()
        {
            VehicleEntities?.Dispose();
            _generatedEntities?.Dispose();
        }

        internal MiteroUiSimulationAssistantContext DialogContext { get; set; }
        public MiteroDynamicVehicleMgd MiteroDynamicVehicle { get; private set; }
        /// <summary>
        /// Vehicle outline shown when no route exists yet. WorldDraw refills it from the Generator
        /// and leaves it in drawing units, so the no-route branch can draw it without scaling. It
        /// must be non-null before the first redraw.
        /// </summary>
        internal List<Curve> VehicleEntities { get; set; }
        /// <summary>
        /// Keywords offered at the prompt. Sampler reads index 0 as the drive-direction keyword and
        /// index 1 as the spiral keyword, so the list needs at least two entries.
        /// </summary>
        public List<string> KeywordsData { get; set; }
        public ZenvaNexGeneratorMgd Generator { get; private set; }
        /// <summary>
        /// Base point for converting between library and drawing units. Sampler and WorldDraw read
        /// Origin.Value, so it must be set before dragging.
        /// </summary>
        public Point3d? Origin { get; set; }
        
        /// <summary>
        /// Adds turn prediction geometry for one drive direction to _generatedEntities. This covers
        /// the envelopes of a left, right and straight move from the Generator's final vehicle
        /// position, their safety buffers when that style is on, and a straight guide line from the
        /// leading wheelbase point.
        /// </summary>
        private void CalculateTurnPrediction(EDriveDirection eDriveDirection, WorldDraw draw)
        {
            // Index of the last dynamic vehicle, so predictions start where the current drag ends.
            // WorldDraw calls this only when the Generator has at least two vehicles.
            uint vehiclesCount = (uint)Generator.dynamicVehiclesCount() - 1;
            MiteroDynamicVehicleMgd dynamicVehicle = Generator.dynamicVehicleAt(vehiclesCount);
            ZenvaNexGeneratorMgd leftGenerator = null;
            ZenvaNexGeneratorMgd rightGenerator = null;
            ZenvaNexGeneratorMgd straightGenerator = null;

            // The three generators come back through ref arguments. All three must be present for
            // prediction envelopes to be drawn, but the guide line below is added either way.
            if (ZenvaNexRouteGeneratorMgd.SimulateTurnPredictions(dynamicVehicle,
                Settings.Speed, Settings.Step, Generator.hasSpirals(), eDriveDirection,
                ref leftGenerator, ref rightGenerator, ref straightGenerator))
            {
                // Get dynamic vehicle for the left, right and forward
                if (leftGenerator != null && rightGenerator != null && straightGenerator != null)
                {
                    // All three envelope sets are merged into one list, so the left, right and
                    // straight outlines share the same forward or reverse color and linetype.
                    List<List<Point3d>> points = leftGenerator.generateAnalysis(EAnalysisType.eEnvelopeAnalysis, Settings.DragFactor, draw);
                    points.AddRange(rightGenerator.generateAnalysis(EAnalysisType.eEnvelopeAnalysis, Settings.DragFactor, draw));
                    points.AddRange(straightGenerator.generateAnalysis(EAnalysisType.eEnvelopeAnalysis, Settings.DragFactor, draw));

                    foreach (List<Point3d> eachRoute in points)
                    {
                        // Create the route
                        Polyline polyline = new Polyline(eachRoute.Count);
                        polyline.Color = eDriveDirection == EDriveDirection.eDriveForward ?
                            Settings.TurnPredictionForwardColor : Settings.TurnPredictionReverseColor;
                        polyline.LinetypeId = eDriveDirection == EDriveDirection.eDriveForward ?
                            Settings.TurnPredictionForwardLinetype : Settings.TurnPredictionReverseLinetype;

                        foreach (Point3d point in eachRoute)
                        {
                            polyline.AddVertexAt(polyline.NumberOfVertices, new Point2d(point.X, point.Y), 0,0,0);
                        }

                        _generatedEntities.Add(polyline);

                        // When the safety buffer style is on, each prediction outline is copied
                        // into a single-ring list and offset by EnvelopeBufferOffset, using the
                        // outline's own color.
                        if ((Settings.GraphicStyle & (int)EAnalysisType.eEnvelopeBufferAnalysis) != 0)
                        {
                            List<List<Point3d>> clonedPolyline = [[]];
                            foreach (Point3d point in eachRoute)
                            {
                                clonedPolyline.Last().Add(point);
                            }

                            List<List<Point3d>> offsetPoints = new List<List<Point3d>>();
                            ZenvaNexMultipleGeneratorMgd.offsetEnvelope(clonedPolyline, Settings.EnvelopeBufferOffset, ref offsetPoints, false);

                            // Create the route
                            foreach (var offsetPoint in offsetPoints)
                            {
                                Polyline offsetPoly = new Polyline(offsetPoint.Count);
                                offsetPoly.Color = eDriveDirection == EDriveDirection.eDriveForward ?
                                    Settings.TurnPredictionForwardColor : Settings.TurnPredictionReverseColor;
                                offsetPoly.LinetypeId = eDriveDirection == EDriveDirection.eDriveForward ?
                                    Settings.TurnPredictionForwardLinetype : Settings.TurnPredictionReverseLinetype;

                                foreach (Point3d point in offsetPoint)
                                {
                                    offsetPoly.AddVertexAt(offsetPoly.NumberOfVertices, 
                                        point.Convert2d(new Plane()), 0,0,0);
                                }
                                _generatedEntities.Add(offsetPoly);
                            }
                        }
                    }
                }
            }

            // Gather all at highet point
            var allVehicles = dynamicVehicle.dynamicVehicleComposition();

            // Get the last one at maximum lock
            int vehicleIndex = eDriveDirection == EDriveDirection.eDriveForward ? 0 : allVehicles.Count - 1;
            // Forward uses the first vehicle of the composition and runs from its rear to its
            // front wheelbase point; reverse uses the last one and runs from front to rear. Either
            // way, endOfAnalysis is the leading point in the drive direction.
            Point3d startOfAnalysis = eDriveDirection == EDriveDirection.eDriveForward ? allVehicles[vehicleIndex].rearWheelbasePosition() : allVehicles[vehicleIndex].frontWheelbasePosition();
            Point3d endOfAnalysis = eDriveDirection == EDriveDirection.eDriveForward ? allVehicles[vehicleIndex].frontWheelbasePosition() : allVehicles[vehicleIndex].rearWheelbasePosition();

            // Minimum length
            double minArcLength = Math.PI * MiteroVehicleMgd.radiusFromSteeringAngle(allVehicles.First().vehicle().wheelbase(),
                allVehicles.First().vehicle().maxSteeringAngle(), true);
            double length = allVehicles[0].vehicle().length(true);

            // The guide line length is the larger of the first vehicle's length and π times its
            // tightest turn radius, which is half the circle it can drive. For example, a radius
            // of 6 gives about 18.85, which beats a length of 12.
            if (minArcLength > length)
                length = minArcLength;

            // The guide line starts at the leading point and runs the chosen length straight on
            // along the vehicle's current heading.
            Vector3d direction = (endOfAnalysis - startOfAnalysis).GetNormal() * length;
            Line chassis = new Line(endOfAnalysis, endOfAnalysis.TransformBy(Matrix3d.Displacement(direction)));
            chassis.Color = eDriveDirection == EDriveDirection.eDriveForward ?
                Settings.TurnPredictionForwardColor : Settings.TurnPredictionReverseColor;
            chassis.LinetypeId = eDriveDirection == EDriveDirection.eDriveForward ?
                Settings.TurnPredictionForwardLinetype : Settings.TurnPredictionReverseLinetype;

            _generatedEntities.Add(chassis);
        }

        /// <summary>
        /// Reports whether the cursor lies past the trailing end of the vehicle, which Sampler
        /// treats as a request to drive the other way. A segment from the leading wheelbase point
        /// to the cursor is tested against a crossbar laid across the trailing end, and any
        /// crossing counts.
        /// </summary>
        private static bool IsDriveDirChange(MiteroDynamicVehicleMgd dynVehicle, Point3d mousePt, EDriveDirection eDriveDirection)
        {
            // A null vehicle, or one whose vehicle does not allow reverse driving, never triggers
            // a change.
            if (dynVehicle is null || (!dynVehicle.vehicle().isReverseDriveApplicable()))
                return false;

            List<MiteroDynamicVehicleMgd> miteroDynamicVehicles = dynVehicle.dynamicVehicleComposition();

            // drivable direction changes to 
            //      eDriveForward means change from eDriveBackward to eDriveForward
            //      eDriveBackward means change from eDriveForward to eDriveBackward
            MiteroDynamicVehicleMgd currMaxLockVehicle = eDriveDirection == EDriveDirection.eDriveForward ? miteroDynamicVehicles.Last() : miteroDynamicVehicles.First();
            // For forward driving, the last vehicle of the composition is checked with its front
            // as the leading point. For reverse, the first vehicle is checked with its rear as the
            // leading point.
            Autodesk.AutoCAD.Geometry.Point3d leadingPosition = eDriveDirection == EDriveDirection.eDriveForward 
                ? currMaxLockVehicle.frontWheelbasePosition() : currMaxLockVehicle.rearWheelbasePosition();
            Autodesk.AutoCAD.Geometry.Point3d trailingPosition = eDriveDirection == EDriveDirection.eDriveForward 
                ? currMaxLockVehicle.rearWheelbasePosition() : currMaxLockVehicle.frontWheelbasePosition();
            // Seeds for the min or max search below: forward keeps the smallest rear axle offset,
            // and reverse keeps the largest front axle offset.
            double axlesOffsets = eDriveDirection == EDriveDirection.eDriveForward ? double.MaxValue : double.MinValue;

            MiteroAxlesMgd miteroAxles = eDriveDirection == EDriveDirection.eDriveForward ? currMaxLockVehicle.vehicle().rearAxles() : currMaxLockVehicle.vehicle().frontAxles();
            for (int eachAxle = 0; eachAxle < miteroAxles.axlesCount(); eachAxle++)
            {
                axlesOffsets = eDriveDirection == EDriveDirection.eDriveForward ? Math.Min(axlesOffsets, miteroAxles.axleAt(eachAxle).offset())
                        : Math.Max(axlesOffsets, miteroAxles.axleAt(eachAxle).offset());
            }

            // Unit vector from the leading to the trailing point. The trailing point is then
            // pushed along it by the absolute extreme axle offset, moving the crossbar that far
            // beyond the wheelbase point.
            var translateV = (trailingPosition - leadingPosition).GetNormal();
            trailingPosition += translateV * Math.Abs(axlesOffsets);

            MiteroAxleMgd maxTrackAxle = miteroAxles.maxWheelTrack();
            // Half-width of the crossbar: half the widest axle's wheel track plus its left wheel
            // width, but never less than half the vehicle width. For example, a track of 2.0 with
            // 0.3 wheels gives 1.3, which beats half of a 2.5 width, so the crossbar is 2.6 long.
            double wheelTrack = maxTrackAxle.wheeltrack() * 0.5 + maxTrackAxle.wheelsWidth(EWheelPosition.eWheelLeft);
            wheelTrack = Math.Max(wheelTrack, dynVehicle.vehicle().width() * 0.5);

            // The crossbar ends lie a quarter turn either side of the heading, centred on the
            // shifted trailing point.
            Point3d p1 = trailingPosition + translateV.RotateBy(Math.PI * 0.5, Vector3d.ZAxis) * wheelTrack;
            Point3d p2 = trailingPosition + translateV.RotateBy(-Math.PI * 0.5, Vector3d.ZAxis) * wheelTrack;
            // Both segments are built on the world XY plane, so Z values play no part in the test.
            LineSegment2d vector1 = new LineSegment2d(leadingPosition.Convert2d(new Plane()), mousePt.Convert2d(new Plane()));
            LineSegment2d vector2 = new LineSegment2d(p1.Convert2d(new Plane()), p2.Convert2d(new Plane()));

            // The cursor segment starts at the leading point, so it crosses the crossbar only when
            // the cursor is past the trailing end and within the crossbar's width.
            CurveCurveIntersector2d intersector = new CurveCurveIntersector2d(vector1, vector2);
            return intersector.NumberOfIntersectionPoints > 0;
        }

        /// <summary>
        /// Rebuilds and draws the whole preview on every redraw. With fewer than two dynamic
        /// vehicles, only the vehicle outline is drawn. Otherwise the start and end vehicles,
        /// route, envelope, buffer, wheel paths, clash markers and turn predictions are built in
        /// library coordinates, each is scaled about Origin and drawn, and the scratch entities are
        /// disposed.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            // An aborted regeneration returns at once, here and after each costly step below,
            // without drawing.
            if (draw.RegenAbort)
                return true;

            // ScaleFactor maps library units to drawing units. Geometry is scaled by it about
            // Origin for display and clash tests, and by its inverse to return clash points to
            // library coordinates.
            double scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(Settings.LibraryUnits == ELibraryUnits.eMetric, Settings.DrawingUnits);
            // No Generator, or a single dynamic vehicle, means there is no move yet.
            // VehicleEntities is then drawn as it is, in the vehicle color.
            if (Generator is null || Generator.dynamicVehiclesCount() < 2 )
            {
                // Draw the vehicle entities
                foreach (var entity in VehicleEntities)
                {
                    draw.SubEntityTraits.TrueColor = Settings.VehicleColor.EntityColor;
                    entity.WorldDraw(draw);
                }

                return true;
            }

            List<MiteroPointBulge> points = Generator.segments();
            // Clears the previous frame's list before anything new is added.
            _generatedEntities.Clear();
            if (points != null && points.Count > 0)
            {
                // Clear vehicle entities first
                VehicleEntities?.Dispose();

                // Draw the vehicle at that point
                if (Generator.drawDynamicVehicleAt(0, VehicleEntities))
                {
                    // The entities drawn at the start position are kept twice. A clone in library
                    // coordinates goes into the preview list, while the original is scaled to
                    // drawing units in place and stays in VehicleEntities for the no-route branch.
                    foreach (var entity in VehicleEntities)
                    {
                        entity.Color = Settings.VehicleColor;
                        Entity clonedEntity = entity.Clone() as Entity;
                        clonedEntity.Color = Settings.VehicleColor;
                        entity.TransformBy(Matrix3d.Scaling(scaleFactor, Origin.Value));
                        _generatedEntities.Add(clonedEntity);
                    }

                }

                List<Curve> vehicleEntitiesEnd = new List<Curve>();
                // The final vehicle position is drawn from the last dynamic vehicle, and these
                // entities go only into the preview list.
                if (Generator.drawDynamicVehicleAt((uint)(Generator.dynamicVehiclesCount() - 1), vehicleEntitiesEnd))
                {
                    foreach (var entity in vehicleEntitiesEnd)
                    {
                        entity.Color = Settings.VehicleColor;
                        _generatedEntities.Add(entity);
                    }
                }

                // The route keeps the generator's bulges, so its arcs stay arcs instead of chords.
                if ((Settings.GraphicStyle & (int)EAnalysisType.eAxisAnalysis) != 0)
                {
                    Polyline polyline = new Polyline(points.Count);
                    polyline.Color = Settings.RouteColor;
                    polyline.LinetypeId = Settings.RouteLinetype;

                    foreach (MiteroPointBulge point in points)
                    {
                        polyline.AddVertexAt(polyline.NumberOfVertices, new Point2d(point.Position.X, point.Position.Y), point.Bulge, 0, 0);
                    }

                    _generatedEntities.Add(polyline);
                }
            }

            // The envelope is generated when either the envelope or the safety buffer style is on,
            // because the buffer is an offset of the envelope.
            if ((Settings.GraphicStyle & (int)EAnalysisType.eEnvelopeAnalysis) != 0 ||
                (Settings.GraphicStyle & (int)EAnalysisType.eEnvelopeBufferAnalysis) != 0)
            {
                // Gather envelopes
                
                List<List<Point3d>> envelopes = Generator.generateAnalysis(EAnalysisType.eEnvelopeAnalysis, Settings.DragFactor, draw);

                // Are we cancelling?
                if (draw.RegenAbort)
                {
                    // A regeneration cancelled during the envelope analysis discards everything
                    // built so far.
                    _generatedEntities.Dispose();
                    return true;
                }
                
                if (envelopes != null)
                {
                    // Copies of each envelope ring are collected only when the buffer style is on;
                    // they feed the offset step below.
                    List<List<Point3d>> clonedPoints = [];
                    foreach(List<Point3d> eachVehicle in envelopes)
                    {
                        if ((Settings.GraphicStyle & (int)EAnalysisType.eEnvelopeAnalysis) != 0)
                        {
                            // Create the route
                            Polyline polyline = new Polyline(eachVehicle.Count);
                            polyline.Color = Settings.EnvelopeColor;
                            polyline.LinetypeId = Settings.EnvelopeLinetype;

                            foreach (Point3d point in eachVehicle)
                            {
                                polyline.AddVertexAt(polyline.NumberOfVertices, point.Convert2d(new Plane()), 0, 0, 0);
                            }

                            _generatedEntities.Add(polyline);
                        }

                        if ((Settings.GraphicStyle & (int)EAnalysisType.eEnvelopeBufferAnalysis) != 0)
                        {
                            clonedPoints.Add([]);
                            foreach (Point3d point in eachVehicle)
                            {
                                clonedPoints.Last().Add(point);
                            }
                        }
                    }

                    // Create Clashes
                    if (Settings.ClashOperations != null)
                    {
                        // Separate scaled copies of the envelopes are built for clash tests,
                        // because the cloned drawing entities are in drawing units while the drawn
                        // envelopes are still in library units.
                        List<Entity> allEnvelopes = new List<Entity>(envelopes.Count);
                        foreach (List<Point3d> eachVehicle in envelopes)
                        {
                            // Create the route
                            Polyline polyline = new Polyline(eachVehicle.Count);

                            foreach (Point3d point in eachVehicle)
                            {
                                var pointScaled = point.ScaleBy(scaleFactor, Origin.Value);
                                polyline.AddVertexAt(polyline.NumberOfVertices, new Point2d(pointScaled.X, pointScaled.Y), 0, 0, 0);
                            }

                            allEnvelopes.Add(polyline);
                        }

                        // Only operations of the envelope kind are checked here; the buffer and
                        // wheel path kinds are handled in their own blocks.
                        foreach (var operation in Settings.ClashOperations)
                        {
                            if (operation.Item1 == EClashOp.eClashEnvelope)
                            {
                                Point3dCollection intersections = new Point3dCollection();
                                // Every cloned entity is intersected with every envelope.
                                // IntersectWith appends to the shared collection, so one marker is
                                // added per reported hit.
                                foreach (Entity collection in operation.Item3)
                                {
                                    foreach(Entity env in allEnvelopes)
                                    {
                                        collection.IntersectWith(env, Intersect.OnBothOperands, intersections, IntPtr.Zero, IntPtr.Zero);
                                    }
                                }

                                foreach (Point3d intersection in intersections)
                                {
                                    // Hit points are scaled back into library coordinates, because
                                    // every preview entity, markers included, is scaled up once in
                                    // the final drawing loop.
                                    Point3d pointScaled = intersection.ScaleBy(1.0 / scaleFactor, Origin.Value);
                                    _generatedEntities.Add(new BlockReference(pointScaled, operation.Item2));
                                }
                            }
                        }
                        allEnvelopes.Dispose();
                    }

                    if ((Settings.GraphicStyle & (int)EAnalysisType.eEnvelopeBufferAnalysis) != 0)
                    {
                        List<List<Point3d>> offsetPoints = new List<List<Point3d>>();
                        // offsetEnvelope grows the envelope rings by EnvelopeBufferOffset, and
                        // buffer outlines are drawn only when it reports success.
                        if (ZenvaNexMultipleGeneratorMgd.offsetEnvelope(clonedPoints, Settings.EnvelopeBufferOffset, ref offsetPoints, false))
                        {
                            foreach (var offsetPoint in offsetPoints)
                            {
                                // Create the route
                                Polyline offsetPoly = new Polyline(offsetPoint.Count);
                                offsetPoly.Color = Settings.EnvelopeBufferColor;
                                offsetPoly.LinetypeId = Settings.EnvelopeBufferLinetype;

                                foreach (Point3d point in offsetPoint)
                                {
                                    offsetPoly.AddVertexAt(offsetPoly.NumberOfVertices, point.Convert2d(new Plane()), 0, 0, 0);
                                }
                                _generatedEntities.Add(offsetPoly);
                            }
                        }

                        // Buffer clashes repeat the envelope clash steps on the offset rings, for
                        // operations of the safety buffer kind.
                        if (Settings.ClashOperations != null)
                        {
                            // Create Clashes
                            List<Entity> allEnvelopesBuffer = new List<Entity>(offsetPoints.Count);
                            foreach (List<Point3d> eachVehicle in offsetPoints)
                            {
                                // Create the route
                                Polyline polyline = new Polyline(eachVehicle.Count);

                                foreach (Point3d point in eachVehicle)
                                {
                                    var pointScaled = point.ScaleBy(scaleFactor, Origin.Value);
                                    polyline.AddVertexAt(polyline.NumberOfVertices, new Point2d(pointScaled.X, pointScaled.Y), 0, 0, 0);
                                }

                                allEnvelopesBuffer.Add(polyline);
                            }

                            foreach (var operation in Settings.ClashOperations)
                            {
                                if (operation.Item1 == EClashOp.eClashEnvelopeBuffer)
                                {
                                    Point3dCollection intersections = new Point3dCollection();
                                    foreach (Entity collection in operation.Item3)
                                    {
                                        foreach (Entity env in allEnvelopesBuffer)
                                        {
                                            collection.IntersectWith(env, Intersect.OnBothOperands, intersections, IntPtr.Zero, IntPtr.Zero);
                                        }
                                    }

                                    foreach (Point3d intersection in intersections)
                                    {
                                        Point3d pointScaled = intersection.ScaleBy(1.0 / scaleFactor, Origin.Value);
                                        _generatedEntities.Add(new BlockReference(pointScaled, operation.Item2));
                                    }
                                }
                            }
                            allEnvelopesBuffer.Dispose();
                        }
                    }
                }
            }

            if ((Settings.GraphicStyle & (int)EAnalysisType.eWheelsAnalysis) != 0)
            {
                // Wheel paths need their own analysis run and are drawn whenever that style is on,
                // independent of the envelope styles.
                List<List<Point3d>> axlesTraces = Generator.generateAnalysis(EAnalysisType.eWheelsAnalysis, Settings.DragFactor, draw);
                
                if (axlesTraces != null)
                {
                    foreach (List<Point3d> eachPoints in axlesTraces)
                    {
                        // Create the route
                        Polyline polyline = new Polyline(eachPoints.Count);
                        polyline.Color = Settings.WheeltrailsColor;
                        polyline.LinetypeId = Settings.WheeltrailsLinetype;
                        foreach (Point3d point in eachPoints)
                        {
                            polyline.AddVertexAt(polyline.NumberOfVertices, point.Convert2d(new Plane()), 0, 0, 0);
                        }

                        _generatedEntities.Add(polyline);
                    }

                    // Create Clashes
                    if (Settings.ClashOperations != null)
                    {
                        // Wheel path traces get the same scaled-copy clash test, for operations of
                        // the wheel path kind.
                        List<Entity> allEnvelopes = new List<Entity>(axlesTraces.Count);
                        foreach (List<Point3d> eachVehicle in axlesTraces)
                        {
                            // Create the route
                            Polyline polyline = new Polyline(eachVehicle.Count);

                            foreach (Point3d point in eachVehicle)
                            {
                                var pointScaled = point.ScaleBy(scaleFactor, Origin.Value);
                                polyline.AddVertexAt(polyline.NumberOfVertices, new Point2d(pointScaled.X, pointScaled.Y), 0, 0, 0);
                            }

                            allEnvelopes.Add(polyline);
                        }

                        foreach (var operation in Settings.ClashOperations)
                        {
                            if (operation.Item1 == EClashOp.eClashWheeltrace)
                            {
                                Point3dCollection intersections = new Point3dCollection();
                                foreach (Entity collection in operation.Item3)
                                {
                                    foreach (Entity env in allEnvelopes)
                                    {
                                        collection.IntersectWith(env, Intersect.OnBothOperands, intersections, IntPtr.Zero, IntPtr.Zero);
                                    }
                                }

                                foreach (Point3d intersection in intersections)
                                {
                                    Point3d pointScaled = intersection.ScaleBy(1.0 / scaleFactor, Origin.Value);

                                    _generatedEntities.Add(new BlockReference(pointScaled, operation.Item2));
                                }
                            }
                        }
                        allEnvelopes.Dispose();
                    }
                }
            }

            // Turn predictions are added last, for each direction only when it is enabled; both
            // directions may appear in the same frame.
            if (Settings.TurnPredictionForward)
            {
                CalculateTurnPrediction(EDriveDirection.eDriveForward, draw);
            }

            if (Settings.TurnPredictionBackward)
            {
                CalculateTurnPrediction(EDriveDirection.eDriveBackward, draw);
            }

            // Are we cancelling?
            if (draw.RegenAbort)
            {
                // A regeneration cancelled during the predictions discards the whole frame.
                _generatedEntities.Dispose();
                return true;
            }

            // Everything built this frame is still in library coordinates. Each entity is scaled
            // about Origin, its own color becomes the draw trait, and then it is drawn.
            foreach (var entity in _generatedEntities)
            {
                draw.SubEntityTraits.TrueColor = entity.Color.EntityColor;
                entity.TransformBy(Matrix3d.Scaling(scaleFactor, Origin.Value));
                entity.WorldDraw(draw);
            }

            // The scratch entities are disposed after drawing, so none of them outlive the frame.
            _generatedEntities.Dispose();

            return true;
        }

        /// <summary>
        /// Reads one cursor sample and decides whether the preview must change. It returns Cancel
        /// on escape; NoChange for keywords, very small moves or a direction switch; and OK only
        /// after a new Generator has been built.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            JigPromptPointOptions jigPrompts = new JigPromptPointOptions(System.Environment.NewLine + MiteroUiStrings.Instance().PickVehiclePositionPrompt);
            // The prompt accepts 3D coordinates and empty input as well as points.
            jigPrompts.UserInputControls = UserInputControls.Accept3dCoordinates |
               UserInputControls.NullResponseAccepted;

            // Empty keyword strings are skipped.
            foreach (var eachDataString in KeywordsData)
            {
                if (eachDataString.Length > 0)
                {
                    if (eachDataString == MiteroUiStrings.Instance().SimulationClashOn || eachDataString == MiteroUiStrings.Instance().SimulationClashOff)
                    {
                        // The clash on and off keywords are added hidden but enabled, so they can
                        // be typed without being listed in the prompt.
                        jigPrompts.Keywords.Add(eachDataString, eachDataString, eachDataString, false, true);
                    }
                    else
                    {
                        jigPrompts.Keywords.Add(eachDataString);
                    }
                }
            }

            jigPrompts.AppendKeywordsToMessage = true;
            PromptPointResult pr = prompts.AcquirePoint(jigPrompts);

            if (pr.Status == PromptStatus.Cancel)
            {
                return SamplerStatus.Cancel;
            }

            // A keyword or other input leaves the preview as it was; the jig itself does not act
            // on the keyword.
            if (pr.Status == PromptStatus.Keyword || pr.Status == PromptStatus.Other)
            {
                return SamplerStatus.NoChange;
            }

            // Moves shorter than JigEpsilon from the last accepted point are ignored, which avoids
            // a full resimulation for tiny cursor movement.
            if (!(_previousPosition == null) && _previousPosition.Value.DistanceTo(pr.Value) < MiteroStaticWindowsAndVaribles.JigEpsilon)
            {
                return SamplerStatus.NoChange;
            }
            
            _previousPosition = pr.Value;

            // The first keyword is the one offered for switching, so it names the direction not in
            // use. When it is the forward keyword the vehicle is driving in reverse, and otherwise
            // forward; the switch below sends the opposite keyword in the same way.
            EDriveDirection eDriveDirection = KeywordsData[0] == MiteroUiStrings.Instance().SimulationForwardKeyward ? EDriveDirection.eDriveBackward : EDriveDirection.eDriveForward;

            // Double check here if this is a scenario of drive direction changes
            double scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(Settings.LibraryUnits == ELibraryUnits.eMetric, Settings.DrawingUnits);
            // The cursor is brought into library coordinates by the inverse scale about Origin,
            // the same space the vehicle and generators use.
            Point3d mousePt = _previousPosition.Value.TransformBy(Matrix3d.Scaling(1.0 / scaleFactor, Origin.Value));
            // When the cursor is past the trailing end, the keyword for the other direction is
            // queued to the working document with a newline, as if typed, and no simulation runs
            // for this sample.
            if (IsDriveDirChange(MiteroDynamicVehicle, mousePt, eDriveDirection))
            {
                string driveDir = $"{(eDriveDirection == EDriveDirection.eDriveForward ? MiteroUiStrings.Instance().SimulationReverseKeyward : MiteroUiStrings.Instance().SimulationForwardKeyward)}\n";
                (DialogContext?.WorkingDocument ?? Application.DocumentManager.MdiActiveDocument).SendStringToExecute(driveDir, false, false, true);
                return SamplerStatus.NoChange;
            }

            // Generator is cleared first, so a failed simulation leaves it null and WorldDraw
            // falls back to drawing the vehicle outline.
            Generator = null;
            // The spiral curve simulation, which also takes Speed, runs only when the second
            // keyword matches the spiral-less keyword and the vehicle drives forward. Reverse
            // moves always use the no-spiral simulation.
            if (KeywordsData[1] == MiteroUiStrings.Instance().SimulationSpiralLessKeyward && eDriveDirection == EDriveDirection.eDriveForward)
            {
                Generator = ZenvaNexRouteGeneratorMgd.SimulateSpiralCurve(Settings.Speed, Settings.Step, mousePt, MiteroDynamicVehicle);
            }
            else
            {
                Generator = ZenvaNexRouteGeneratorMgd.SimulateNoSpiral(Settings.Step, mousePt, MiteroDynamicVehicle, eDriveDirection);
            }
            
            // Set the library units from current context
            if (Generator != null)
            {
                Generator.setLibraryUnits(Settings.LibraryUnits);
                Generator.setDrawingUnits(Settings.DrawingUnits);
            }

            // Update minimal radius
            if(DialogContext != null)
            {
                // The dialog is given the absolute radius or angle, in the dialog's radius type,
                // of the last dynamic vehicle. It gets 0 when there is no generator or no vehicle.
                double radius = 0.0;
                if (Generator != null && Generator.dynamicVehiclesCount() > 0)
                {
                    radius = Math.Abs(Generator.dynamicVehicleAt((uint)(Generator.dynamicVehiclesCount() - 1)).radiusOrAngle(DialogContext.RadiusType, true));
                }
                DialogContext.UpdateMinimalRadius(radius);
            }

            return SamplerStatus.OK;
        }
    }
}
