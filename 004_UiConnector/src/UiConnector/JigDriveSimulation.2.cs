/*
 * Runs an interactive drag (a DrawJig) in which the user picks points and a vehicle is simulated
 * driving toward the cursor, with the result previewed live. Sampler reads each cursor point and
 * converts it from drawing units to the simulation's base units about Origin. When the pick lies
 * past the far end of the vehicle, Sampler asks for the opposite drive direction by sending a
 * keyword; otherwise it rebuilds Generator. WorldDraw turns Generator's output into temporary
 * polylines for the route, envelope, safety buffer, wheel trails and turn predictions, and marks
 * clashes against cloned drawing entities with block references. It then scales everything about
 * Origin into drawing units and draws it, while the nested settings class holds the colors,
 * linetypes, units, GraphicStyle flags and clash data that both methods read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.Geometry;
using Teigha.DatabaseServices;
using Mitero.SweptPathWPF.NetUtils;
using Teigha.Colors;
using VelvoTix;
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Teigha.Runtime;
using UiConnector.Extensions;
using UiConnector.Settings;

namespace UiConnector
{
    /// <summary>
    /// The host calls Sampler for each input event and WorldDraw to redraw; Generator, set in
    /// Sampler, carries the simulation result from the first to the second.
    /// </summary>
    public class JigDriveSimulation : DrawJig
    {
        /// <summary>
        /// Read by both Sampler and WorldDraw and only replaceable inside this class; the default
        /// instance needs an active document because its constructor reads the current linetype.
        /// </summary>
        internal  JigDriveSimulationSettings   Settings  { get; private set; } = new JigDriveSimulationSettings();

        internal class JigDriveSimulationSettings
        {
            /// <summary>
            /// Each tuple holds the clash kind, the block definition id inserted at every hit
            /// point, and the cloned entities to test against; the clones are owned by this list
            /// and disposed when InitializeClashOperations runs again.
            /// </summary>
            public  List<Tuple<EClashOp, ObjectId, List<Teigha.DatabaseServices.Entity>>>   ClashOperations  { get; set; } = new List<Tuple<EClashOp, ObjectId, List<Entity>>>();

            /// <summary>
            /// Defaults: speed 2.0, step 0.5, every color ByLayer (index 256) and every linetype
            /// set to the database's current linetype. GraphicStyle is left at 0, so WorldDraw adds
            /// no route, envelope, buffer or trail graphics until it is set.
            /// </summary>
            public JigDriveSimulationSettings()
            {
                Speed                       = 2.0;
                Step                        = 0.5;
                RouteColor                  = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                VehicleColor                = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                EnvelopeColor               = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                TurnPredictionForward       = false;
                TurnPredictionBackward      = false;
                TurnPredictionForwardColor  = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                TurnPredictionReverseColor  = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                LibraryUnits                = ELibraryUnits.eLibraryUnitsMetric;
                DrawingUnits                = EDrawingUnits.eDrawingUnitsUnknown;
                DragFactor                  = 6u;
                EnvelopeBufferOffset        = 0.1;
                EnvelopeBufferColor         = Color.FromColorIndex(ColorMethod.ByLayer, 256);
                WheeltrailsColor            = Color.FromColorIndex(ColorMethod.ByLayer, 256);

                var doc                     = Application.DocumentManager.MdiActiveDocument;
                RouteLinetype               = doc.Database.Celtype;
                EnvelopeLinetype            = doc.Database.Celtype;
                TurnPredictionForwardLinetype = doc.Database.Celtype;
                TurnPredictionReverseLinetype = doc.Database.Celtype;
                EnvelopeBufferLinetype      = doc.Database.Celtype;
                WheeltrailsLinetype         = doc.Database.Celtype;
                TurnOnStop                  = true;
            }

            /// <summary>
            /// Builds from global template settings and the given library units. Route, envelope,
            /// buffer and wheel-trail linetypes start as ObjectId.Null while the two turn
            /// prediction linetypes take the current linetype. TurnOnStop is not set here and stays
            /// false, and DrawingUnits is a plain cast of the template value.
            /// </summary>
            public JigDriveSimulationSettings(ZenvaNexGlobalSettingsTemplateModel settings, ELibraryUnits eLibraryUnits)
            {
                Speed                       = settings.VehicleSpeed;
                Step                        = settings.VehicleStep;
                TurnPredictionForward       = settings.HorizontalAnalysisSettings.TurnPredictionForward;
                TurnPredictionBackward      = settings.HorizontalAnalysisSettings.TurnPredictionReverse;
                LibraryUnits                = eLibraryUnits;
                DrawingUnits                = (EDrawingUnits)settings.DrawingUnits;
                DragFactor                  = settings.HorizontalAnalysisSettings.DragSimplificationFactor;
                GraphicStyle                = settings.HorizontalAnalysisSettings.GraphicsStyle;
                EnvelopeBufferOffset        = settings.HorizontalAnalysisSettings.SafetyBuffer;
                RouteColor                  = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.RouteColor);
                VehicleColor                = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.VehicleColor);
                EnvelopeColor               = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.EnvelopeColor);
                EnvelopeBufferColor         = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.SafetyBufferColor);
                TurnPredictionForwardColor  = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.TurnPredictionForwardColor);
                TurnPredictionReverseColor  = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.TurnPredictionReverseColor);
                WheeltrailsColor            = MiteroUtils.ColorFromTrueColor(settings.HorizontalAnalysisSettings.AxlesTracesColor);

                RouteLinetype               = ObjectId.Null;
                EnvelopeLinetype            = ObjectId.Null;
                EnvelopeBufferLinetype      = ObjectId.Null;
                WheeltrailsLinetype         = ObjectId.Null;
                var doc                     = Application.DocumentManager.MdiActiveDocument;
                TurnPredictionForwardLinetype = doc.Database.Celtype;
                TurnPredictionReverseLinetype = doc.Database.Celtype;
            }

            /// <summary>
            /// Copies four linetype ids from the entity; the two turn prediction linetypes are left
            /// as they were.
            /// </summary>
            public void     SetLinetypeFromEntity(ZenvaNexEntityMgd zenvaNexEntityMgd)
            {
                RouteLinetype               = zenvaNexEntityMgd.routeLinetype();
                EnvelopeLinetype            = zenvaNexEntityMgd.envelopeLinetype();
                EnvelopeBufferLinetype      = zenvaNexEntityMgd.envelopeBufferLinetype();
                WheeltrailsLinetype         = zenvaNexEntityMgd.axlesTrailsLinetype();
            }
            /// <summary>
            /// Pulls display data from an existing entity, including GraphicStyle from its analysis
            /// type, then reads units and speed from its last generator (index generatorsCount() -
            /// 1). Speed goes through the km/h helper for metric library units and the mph helper
            /// otherwise. Step, DragFactor, wheel-trail color and the turn prediction settings keep
            /// their current values.
            /// </summary>
            public void     SetDataFromEntity(ZenvaNexEntityMgd zenvaNexEntityMgd)
            {
                RouteColor                  = zenvaNexEntityMgd.routeColor();
                VehicleColor                = zenvaNexEntityMgd.vehicleColor();
                EnvelopeColor               = zenvaNexEntityMgd.envelopeColor();
                EnvelopeBufferOffset        = zenvaNexEntityMgd.envelopeBufferOffset();
                EnvelopeBufferColor         = zenvaNexEntityMgd.envelopeBufferColor();
                GraphicStyle                = (int)zenvaNexEntityMgd.analysisType();
                SetLinetypeFromEntity(zenvaNexEntityMgd);

                var generatorInfo           = zenvaNexEntityMgd.generatorInfo(zenvaNexEntityMgd.generatorsCount() - 1);
                LibraryUnits                = generatorInfo.LibraryUnits;
                DrawingUnits                = generatorInfo.DrawingUnits;
                Speed                       = LibraryUnits == ELibraryUnits.eLibraryUnitsMetric
                                            ? VelvoTix.MiteroUtils.KilometersPerHour(generatorInfo.Speed)
                                            : VelvoTix.MiteroUtils.MilesPerHour(generatorInfo.Speed);
            }

            public double                                                   Speed                           { get; set; }
            public double                                                   Step                            { get; set; }
            public ELibraryUnits                                            LibraryUnits                    { get; set; }
            public EDrawingUnits                                            DrawingUnits                    { get; set; }
            /// <summary>
            /// Used as bit flags by WorldDraw: 1 envelope, 2 wheel trails, 4 route, 16 safety
            /// buffer; for example 21 (16 + 4 + 1) draws route, envelope and buffer but no trails.
            /// </summary>
            public int                                                      GraphicStyle                    { get; set; }
            public uint                                                     DragFactor                      { get; set; }
            public bool                                                     TurnPredictionForward           { get; set; }
            public bool                                                     TurnPredictionBackward          { get; set; }
            public Color                                                    RouteColor                      { get; set; }
            public ObjectId                                                 RouteLinetype                   { get; set; }
            public Color                                                    VehicleColor                    { get; set; }
            public Color                                                    EnvelopeColor                   { get; set; }
            public ObjectId                                                 EnvelopeLinetype                { get; set; }
            public Color                                                    TurnPredictionForwardColor      { get; set; }
            public ObjectId                                                 TurnPredictionForwardLinetype   { get; set; }
            public Color                                                    TurnPredictionReverseColor      { get; set; }
            public ObjectId                                                 TurnPredictionReverseLinetype   { get; set; }
            public double                                                   EnvelopeBufferOffset            { get; set; }
            public Color                                                    EnvelopeBufferColor             { get; set; }
            public ObjectId                                                 EnvelopeBufferLinetype          { get; set; }
            public Color                                                    WheeltrailsColor                { get; set; }
            public ObjectId                                                 WheeltrailsLinetype             { get; set; }
            public bool                                                     TurnOnStop                      { get; set; }

            /// <summary>
            /// Rebuilds ClashOperations and needs an open transaction, since entities are opened
            /// through tr. Earlier clones are disposed first, so repeated calls do not pile up
            /// entities. With no entity, or with clashes turned off, the list is left empty and
            /// WorldDraw finds nothing to test.
            /// </summary>
            public void InitializeClashOperations(Transaction tr, ZenvaNexEntityMgd zenvaNexEntityMgd, Point3d origin)
            {
                foreach (var op in ClashOperations)
                    op.Item3.Dispose();
                ClashOperations.Clear();
                if (zenvaNexEntityMgd == null || !zenvaNexEntityMgd.clashesEnabled())
                    return;

                var clashDependencies = zenvaNexEntityMgd.clashDependencies();
                if (clashDependencies.Count > 0)
                {
                    // A marker block is prepared for each unit system; Item1 is used for metric
                    // library units and Item2 otherwise.
                    var ids = MiteroInitialize.InitializeClashDetection(tr);
                    var id = LibraryUnits == ELibraryUnits.eLibraryUnitsMetric ? ids.Item1 : ids.Item2;
                    double dToMeters = VelvoTix.MiteroUtils.ScaleFactor(LibraryUnits == ELibraryUnits.eLibraryUnitsMetric, DrawingUnits);
                    foreach (var cd in clashDependencies)
                    {
                        // The tuple is added before its entities so that Last() below refers to
                        // it; a dependency whose ids all fail still leaves an entry with an empty
                        // entity list.
                        ClashOperations.Add(new Tuple<EClashOp, ObjectId, List<Entity>>(cd.Item1, id, new List<Entity>()));
                        foreach (var itemId in cd.Item2)
                        {
                            try
                            {
                                // Invalid or erased ids are skipped, and any exception for one id
                                // is swallowed, so one bad item does not stop the rest of the
                                // dependency.
                                if (!itemId.IsValid || itemId.IsErased)
                                {
                                    continue;
                                }
                                var e   = tr.GetObject(itemId, OpenMode.ForRead) as Entity;
                                if (e == null)
                                {
                                    continue;
                                }
                                // A clone is kept so the geometry stays usable for intersection
                                // tests after tr ends; this list owns the clone.
                                e      = e.Clone() as Entity;
                                ClashOperations.Last().Item3.Add(e);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the vehicle that Sampler simulates from and tests for direction changes;
        /// Generator stays null until the first accepted point.
        /// </summary>
        public JigDriveSimulation(MiteroDynamicVehicleMgd miteroDynamicVehicle)
        {
            MiteroDynamicVehicle = miteroDynamicVehicle;
        }

        /// <summary>
        /// Finalizer that releases the vehicle outlines and any preview entities still held when
        /// the jig is collected.
        /// </summary>
        ~JigDriveSimulation()
        {
            VehicleEntities?.Dispose();
            _generatedEntities?.Dispose();
        }

        /// <summary>
        /// Temporary entities rebuilt in each WorldDraw pass; their coordinates are in simulation
        /// base units until the final drawing loop scales them.
        /// </summary>
        List<Entity>                                                        _generatedEntities  = new List<Entity>();
        /// <summary>
        /// Last accepted cursor point in drawing coordinates, used by Sampler to ignore moves
        /// shorter than JigEpsilon; null before the first sample.
        /// </summary>
        Point3d?                                                            _previousPosition   = null;

        /// <summary>
        /// Optional dialog; when set, Sampler reports the minimal radius to it and uses its working
        /// document for sending direction keywords.
        /// </summary>
        internal MiteroUiSimulationAssistantContext                           DialogContext       { get; set; }
        public MiteroDynamicVehicleMgd                                        MiteroDynamicVehicle  { get; private set; }
        /// <summary>
        /// Vehicle outlines in drawing units, drawn directly when there is no multi-step simulation
        /// to preview.
        /// </summary>
        internal List<Curve>                                                VehicleEntities     { get; set; }
        /// <summary>
        /// Every non-empty entry is offered at the prompt, and Sampler reads entries 0 and 1 as the
        /// drive direction and spiral mode, so at least two entries are required.
        /// </summary>
        public List<string>                                                 KeywordsData        { get; set; }
        /// <summary>
        /// Rebuilt on each accepted point; WorldDraw takes the full preview path only when this has
        /// at least two dynamic vehicles.
        /// </summary>
        public ZenvaNexGeneratorMgd                                    Generator           { get; private set; }

        /// <summary>
        /// Center of every scaling between base units and drawing units; Sampler reads Origin.Value
        /// on each accepted point, so it must be set before the jig runs.
        /// </summary>
        public Point3d?                                                     Origin { get; set; } = null;

        /// <summary>
        /// Adds turn prediction graphics for the last dynamic vehicle to _generatedEntities, in
        /// base units, for WorldDraw to scale and draw. Three predicted generators (forward,
        /// reverse, spiral) are simulated from that vehicle, and their envelopes are added only if
        /// the simulation succeeds and all three exist. A straight guide line ahead of the vehicle
        /// is added in every case. All graphics take the forward or reverse color and linetype
        /// according to eDriveDirection.
        /// </summary>
        private void CalculateTurnPrediction(EDriveDirection eDriveDirection, Teigha.GraphicsInterface.WorldDraw draw)
        {
            // CalculateTurnPrediction only calculates the last dynamic vehicle.
            uint i = Generator.dynamicVehiclesCount() - 1;
            var v = Generator.dynamicVehicleAt(i);

            ZenvaNexGeneratorMgd turnPredictionFwdMgd = null;
            ZenvaNexGeneratorMgd turnPredictionRevMgd = null;
            ZenvaNexGeneratorMgd turnPredictionSpiralMgd = null;
            if (ZenvaNexRouteGeneratorMgd.SimulateTurnPredictions(v,
                Settings.Speed,
                Settings.Step,
                Generator.hasSpirals(),
                eDriveDirection,
                ref turnPredictionFwdMgd,
                ref turnPredictionRevMgd,
                ref turnPredictionSpiralMgd)
                && turnPredictionFwdMgd != null && turnPredictionRevMgd != null && turnPredictionSpiralMgd != null)
            {
                // Each generator's envelope is computed with the same drag factor and draw
                // context; the three results are merged into positionsFwd so that one loop styles
                // them all.
                var positionsFwd = turnPredictionFwdMgd.generateAnalysis(EAnalysisType.eVehicleEnvelope,
                    Settings.DragFactor,
                    draw);
                var positionsRev = turnPredictionRevMgd.generateAnalysis(EAnalysisType.eVehicleEnvelope,
                    Settings.DragFactor,
                    draw);
                var positionsSpiral = turnPredictionSpiralMgd.generateAnalysis(EAnalysisType.eVehicleEnvelope,
                    Settings.DragFactor,
                    draw);
                positionsFwd.AddRange(positionsRev);
                positionsFwd.AddRange(positionsSpiral);

                foreach (var pl3d in positionsFwd)
                {
                    // Vertices are flattened to 2D by dropping Z, and the resulting polyline is
                    // open with zero bulge.
                    Polyline pl2d = new Polyline(pl3d.Count);
                    if (eDriveDirection == EDriveDirection.eDirectionForward)
                    {
                        pl2d.Color = Settings.TurnPredictionForwardColor;
                        pl2d.LinetypeId = Settings.TurnPredictionForwardLinetype;
                    }
                    else
                    {
                        pl2d.Color = Settings.TurnPredictionReverseColor;
                        pl2d.LinetypeId = Settings.TurnPredictionReverseLinetype;
                    }
                    foreach (var item in pl3d)
                        pl2d.AddVertexAt(pl2d.NumberOfVertices, new Point2d(item.X, item.Y), 0.0, 0, 0);
                    _generatedEntities.Add(pl2d);

                    // With the buffer bit (16) set, each prediction polyline is offset on its own:
                    // posLists wraps just this one point list, so every buffer follows its own
                    // prediction.
                    if((Settings.GraphicStyle & 16) > 0)
                    {
                        var posLists = new List<List<Point3d>>() { new List<Point3d>() {  } };
                        foreach (var item in pl3d)
                            posLists.Last().Add(item);

                        var enveloppePositions = new List<List<Point3d>>();
                        // Buffered outlines come back through enveloppePositions; if
                        // offsetEnvelope returns false, nothing is added for this polyline.
                        if (ZenvaNexMultipleGeneratorMgd.offsetEnvelope(posLists, Settings.EnvelopeBufferOffset, ref enveloppePositions, true))
                        {
                            foreach (var env in enveloppePositions)
                            {
                                Polyline enveloppePl = new Polyline(env.Count);
                                if (eDriveDirection == EDriveDirection.eDirectionForward)
                                {
                                    enveloppePl.Color = Settings.TurnPredictionForwardColor;
                                    enveloppePl.LinetypeId = Settings.TurnPredictionForwardLinetype;
                                }
                                else
                                {
                                    enveloppePl.Color = Settings.TurnPredictionReverseColor;
                                    enveloppePl.LinetypeId = Settings.TurnPredictionReverseLinetype;
                                }
                                foreach (var item in env)
                                    enveloppePl.AddVertexAt(enveloppePl.NumberOfVertices, item.Convert2d(new Plane()), 0.0, 0, 0);
                                _generatedEntities.Add(enveloppePl);
                            }
                        }
                    }
                }
            }

            var vehicleComposition = v.dynamicVehicleComposition();
            // Forward driving uses the first unit in the composition, with the line running from
            // its rear toward its front wheelbase point; reverse uses the last unit with that
            // direction flipped.
            int rearIndex = eDriveDirection == EDriveDirection.eDirectionForward ? 0 : vehicleComposition.Count - 1;
            Point3d startSegmentPoint = eDriveDirection == EDriveDirection.eDirectionForward ? vehicleComposition[rearIndex].rearWheelbasePosition() : vehicleComposition[rearIndex].frontWheelbasePosition();
            Point3d endSegmentPoint = eDriveDirection == EDriveDirection.eDirectionForward ? vehicleComposition[rearIndex].frontWheelbasePosition() : vehicleComposition[rearIndex].rearWheelbasePosition();

            const double RadiusOfCurvatureRuleOfThumb = Math.PI;
            double turnPredictionXLine = Math.Max(RadiusOfCurvatureRuleOfThumb * MiteroVehicleMgd.radiusFromSteeringAngle(vehicleComposition.First().vehicle().wheelbase(), vehicleComposition.First().vehicle().maxSteeringAngle(), true), vehicleComposition[0].vehicle().length(true));
            Vector3d step = (endSegmentPoint - startSegmentPoint).GetNormal() * turnPredictionXLine;
            // The line starts at the leading wheelbase point and extends by that length along the
            // vehicle's heading.
            Line turnPredictionLine = new Line(endSegmentPoint, endSegmentPoint.TransformBy(Matrix3d.Displacement(step)));
            turnPredictionLine.Color = eDriveDirection == EDriveDirection.eDirectionForward ? Settings.TurnPredictionForwardColor : Settings.TurnPredictionReverseColor;
            turnPredictionLine.LinetypeId = eDriveDirection == EDriveDirection.eDirectionForward ? Settings.TurnPredictionForwardLinetype : Settings.TurnPredictionReverseLinetype;
            _generatedEntities.Add(turnPredictionLine);
        }

        /// <summary>
        /// Decides whether the picked point calls for the opposite drive direction. A crosswise
        /// segment is placed beyond one end of a unit, and the method returns true when the segment
        /// from the other wheelbase point to the cursor crosses it. It returns false for a null
        /// vehicle or when reverse drive does not apply to the vehicle.
        /// </summary>
        private static bool IsDriveDirChange(MiteroDynamicVehicleMgd dynVehicle, Point3d mousePt, EDriveDirection eDriveDirection)
        {
            if (dynVehicle is null)
                return false;

            if (!dynVehicle.vehicle().isReverseDriveApplicable())
                return false;

            // In forward mode the last unit is examined and "forward" runs from its front to its
            // rear wheelbase point; in reverse mode the first unit is examined and it runs from
            // rear to front. So the vector points away from the current direction of travel.
            var vehicleComposition  = dynVehicle.dynamicVehicleComposition();
            var rearVehicle         = eDriveDirection == EDriveDirection.eDirectionForward ? vehicleComposition.Last() : vehicleComposition.First();
            var backPoint           = eDriveDirection == EDriveDirection.eDirectionForward ? rearVehicle.frontWheelbasePosition() : rearVehicle.rearWheelbasePosition();
            var frontPoint          = eDriveDirection == EDriveDirection.eDirectionForward ? rearVehicle.rearWheelbasePosition() : rearVehicle.frontWheelbasePosition();
            // The seed makes the loop keep the smallest rear-axle offset in forward mode and the
            // largest front-axle offset in reverse mode; its absolute value then pushes the
            // segment past that axle.
            double minRearOffset    = eDriveDirection == EDriveDirection.eDirectionForward ? double.MaxValue : double.MinValue;
            var rearAxles           = eDriveDirection == EDriveDirection.eDirectionForward ? rearVehicle.vehicle().rearAxles() : rearVehicle.vehicle().frontAxles();
            for (int i = 0; i < rearAxles.axlesCount(); ++i)
            {
                minRearOffset       = eDriveDirection == EDriveDirection.eDirectionForward ? Math.Min(minRearOffset, rearAxles.axleAt(i).offset()) : Math.Max(minRearOffset, rearAxles.axleAt(i).offset());
            }
            var forward             = (frontPoint - backPoint).GetNormal();
            frontPoint              = frontPoint + forward * Math.Abs(minRearOffset);
            var maxWheelTrack       = rearAxles.maxWheelTrack();
            // Half width of the crosswise segment is half the widest wheel track plus one left
            // wheel width, but at least half the vehicle's overall width; for example, track 2.0
            // and wheel 0.3 give 1.3, which beats 1.25 from a 2.5 width.
            double halfWidth        = maxWheelTrack.wheeltrack() * 0.5 + maxWheelTrack.wheelsWidth(EWheelPosition.eLeftWheelPosition);
            halfWidth               = Math.Max(halfWidth, dynVehicle.vehicle().width() * 0.5);
            Point3d p1              = frontPoint + forward.RotateBy(0.5 * Math.PI, Vector3d.ZAxis) * halfWidth;
            Point3d p2              = frontPoint + forward.RotateBy(-0.5 * Math.PI, Vector3d.ZAxis) * halfWidth;
            // Both segments are projected to the XY plane; any intersection means the path from
            // the wheelbase point to the cursor passes across that end of the vehicle.
            var line1               = new LineSegment2d(backPoint.Convert2d(new Plane()), mousePt.Convert2d(new Plane()));
            var line2               = new LineSegment2d(p1.Convert2d(new Plane()), p2.Convert2d(new Plane()));
            var inter               = new CurveCurveIntersector2d(line1, line2);
            return inter.NumberOfIntersectionPoints > 0;
        }

        /// <summary>
        /// Builds and draws the preview for the current Generator. Without a multi-step result,
        /// only VehicleEntities are drawn. Otherwise the first and last vehicles and the route are
        /// collected, followed by envelope, buffer, wheel trails, turn predictions and clash
        /// markers as enabled by GraphicStyle and the settings. The final loop scales all of these
        /// by dFromMeters about Origin and draws them. The method returns true in every case, and
        /// on RegenAbort the collected entities are disposed without drawing.
        /// </summary>
        protected override bool WorldDraw(Teigha.GraphicsInterface.WorldDraw draw)
        {
            // Stops at once if the host has already cancelled this regeneration.
            if (draw.RegenAbort)
                return true;

            // Factor from base units to drawing units; for example, a factor of 1000 maps a point
            // 2 away from Origin to 2000 away from it.
            double dFromMeters = VelvoTix.MiteroUtils.ScaleFactor(Settings.LibraryUnits == ELibraryUnits.eLibraryUnitsMetric, Settings.DrawingUnits);
            if (Generator is null || Generator.dynamicVehiclesCount() < 2) // Single Profile Dynamic Simulation
            {
                // This path draws the stored outlines directly, without scaling, and returns
                // before any code below that needs a non-null Generator.
                foreach (var ent in VehicleEntities)
                {
                    draw.SubEntityTraits.TrueColor = Settings.VehicleColor.EntityColor;
                    ent.WorldDraw(draw);
                }
                return true;
            }
            else
            {
                //// We scale back the drawing to the drawing scale used for calculation.
                //// The result is thus always expressed in the calculated drawing units.
                List<MiteroPointBulge> segment = Generator.segments();
                // Each pass starts with an empty list of its own; entities from an earlier
                // completed pass were disposed before it returned.
                _generatedEntities.Clear();

                if (segment != null && segment.Count > 0)
                {
                    // Initial & Final dynamic vehicles are based on entities in the drawing.
                    // We remove them so all entities are expressed in base units (not following the drawing scale).
                    VehicleEntities?.Dispose();
                    // Dynamic vehicle 0 is drawn into VehicleEntities. An unscaled clone goes into
                    // this frame's list, while the kept outline is scaled to drawing units so that
                    // the single-profile path can draw it as is.
                    if (Generator.drawDynamicVehicleAt(0, VehicleEntities))
                    {
                        foreach (var ent in VehicleEntities)
                        {
                            ent.Color = Settings.VehicleColor;
                            var e = (ent.Clone() as Curve);
                            e.Color = Settings.VehicleColor;
                            ent.TransformBy(Matrix3d.Scaling(dFromMeters, Origin.Value));
                            _generatedEntities.Add(e);
                        }
                    }
                    var newDrawnVehicle = new List<Curve>();
                    // The last dynamic vehicle is the position reached at the cursor; its outline
                    // stays in base units for the final scaling loop.
                    if (Generator.drawDynamicVehicleAt((Generator.dynamicVehiclesCount() - 1), newDrawnVehicle))
                    {
                        foreach (var ent in newDrawnVehicle)
                        {
                            ent.Color = Settings.VehicleColor;
                            _generatedEntities.Add(ent);
                        }
                    }

                    // Route bit (4): all segments become one polyline, with each point's bulge
                    // kept so that arcs survive.
                    if ((Settings.GraphicStyle & 4) > 0) // Route
                    {
                        var poly = new Polyline(segment.Count);
                        poly.Color = Settings.RouteColor;
                        poly.LinetypeId = Settings.RouteLinetype;
                        foreach (var pt in segment)
                            poly.AddVertexAt(poly.NumberOfVertices, new Point2d(pt.Position.X, pt.Position.Y), pt.Bulge, 0.0, 0.0);
                        _generatedEntities.Add(poly);
                    }
                }
            }

            // Positions are always in meters currently.
            // We have to calculate them with all analysis types and scale them back to drawing units
            // in order get the correct jig drawing.
            if ((Settings.GraphicStyle & 1) > 0 || (Settings.GraphicStyle & 16) > 0) // envelope + buffer zone
            {
                // Envelope points are computed when either the envelope bit (1) or the buffer bit
                // (16) is set, since the buffer is an offset of the envelope.
                var positions = Generator.generateAnalysis(EAnalysisType.eVehicleEnvelope, Settings.DragFactor, draw);
                // generateAnalysis receives draw and can take a while, so abort is checked again
                // right after it.
                if (draw.RegenAbort)
                {
                    _generatedEntities.Dispose();
                    return true;
                }
                if (positions != null)
                {
                    // Collects envelope point lists for the buffer offset below; it stays empty
                    // when only bit 1 is set.
                    var posLists = new List<List<Point3d>>();
                    foreach (var pl3d in positions)
                    {
                        if ((Settings.GraphicStyle & 1) > 0) // envelope
                        {
                            Polyline pl2d = new Polyline(pl3d.Count);
                            pl2d.Color = Settings.EnvelopeColor;
                            pl2d.LinetypeId = Settings.EnvelopeLinetype;
                            foreach (var item in pl3d)
                                pl2d.AddVertexAt(pl2d.NumberOfVertices, item.Convert2d(new Plane()), 0.0, 0, 0);
                            _generatedEntities.Add(pl2d);
                        }
                        if ((Settings.GraphicStyle & 16) > 0) // buffer zone
                        {
                            posLists.Add(new List<Point3d>());
                            foreach (var item in pl3d)
                                posLists.Last().Add(item);
                        }
                    }
                    // Clash test against the plain envelope. The source entities are drawing-space
                    // clones, so the envelope is copied into polylines scaled to drawing units.
                    // Each hit is then scaled back by 1/dFromMeters so that the final loop puts
                    // its marker at the right spot. With Origin at 0,0 and a factor of 1000,
                    // vertex (2,0) is tested at (2000,0), and a hit there becomes (2,0) and is
                    // drawn at (2000,0).
                    if(Settings.ClashOperations != null)
                    {
                        var ePositions = new List<Entity>(positions.Count);
                        foreach (var pl3d in positions)
                        {
                            Polyline pl2d = new Polyline(pl3d.Count);
                            foreach (var item in pl3d)
                            {
                                var p = item.ScaleBy(dFromMeters, Origin.Value);
                                pl2d.AddVertexAt(pl2d.NumberOfVertices, new Point2d(p.X, p.Y), 0.0, 0, 0);
                            }
                            ePositions.Add(pl2d);
                        }
                        // Only eClashDriveSimulation entries are tested here; the buffer and
                        // wheel-trail blocks handle the other kinds.
                        foreach (var clashOp in Settings.ClashOperations)
                        {
                            switch (clashOp.Item1)
                            {
                                case EClashOp.eClashDriveSimulation:
                                    {
                                        // Hits from every source entity against every envelope
                                        // polyline accumulate in one collection, and one marker
                                        // block reference is added per point.
                                        var res = new Point3dCollection();
                                        foreach (var i in clashOp.Item3)
                                        {
                                            foreach (var j in ePositions)
                                                i.IntersectWith(j, Intersect.OnBothOperands, res, IntPtr.Zero, IntPtr.Zero);
                                        }
                                        foreach (Point3d item in res)
                                        {
                                            var p = item.ScaleBy(1 / dFromMeters, Origin.Value);
                                            _generatedEntities.Add(new BlockReference(p, clashOp.Item2));
                                        }
                                        break;
                                    }
                            }
                        }
                        // The scaled test polylines exist only for the intersection step and are
                        // released here.
                        ePositions.Dispose();
                    }
                    // Buffer bit (16): all collected envelope lists are offset together by
                    // EnvelopeBufferOffset and styled with the buffer color and linetype.
                    if ((Settings.GraphicStyle & 16) > 0)
                    {
                        var enveloppePositions = new List<List<Point3d>>();
                        if (ZenvaNexMultipleGeneratorMgd.offsetEnvelope(posLists, Settings.EnvelopeBufferOffset, ref enveloppePositions, true))
                        {
                            foreach (var env in enveloppePositions)
                            {
                                Polyline enveloppePl = new Polyline(env.Count);
                                enveloppePl.Color = Settings.EnvelopeBufferColor;
                                enveloppePl.LinetypeId = Settings.EnvelopeBufferLinetype;
                                foreach (var item in env)
                                    enveloppePl.AddVertexAt(enveloppePl.NumberOfVertices, item.Convert2d(new Plane()), 0.0, 0, 0);
                                _generatedEntities.Add(enveloppePl);
                            }
                            // Same scale, test and scale-back sequence as for the envelope,
                            // applied to the buffer outlines and limited to eClashBufferZone
                            // entries.
                            if (Settings.ClashOperations != null)
                            {
                                var ePositions = new List<Entity>(enveloppePositions.Count);
                                foreach (var pl3d in enveloppePositions)
                                {
                                    Polyline pl2d = new Polyline(pl3d.Count);
                                    foreach (var item in pl3d)
                                    {
                                        var p = item.ScaleBy(dFromMeters, Origin.Value);
                                        pl2d.AddVertexAt(pl2d.NumberOfVertices, new Point2d(p.X, p.Y), 0.0, 0, 0);
                                    }
                                    ePositions.Add(pl2d);
                                }
                                foreach (var clashOp in Settings.ClashOperations)
                                {
                                    switch (clashOp.Item1)
                                    {
                                        case EClashOp.eClashBufferZone:
                                            {
                                                var res = new Point3dCollection();
                                                foreach (var i in clashOp.Item3)
                                                {
                                                    foreach (var j in ePositions)
                                                        i.IntersectWith(j, Intersect.OnBothOperands, res, IntPtr.Zero, IntPtr.Zero);
                                                }
                                                foreach (Point3d item in res)
                                                {
                                                    var p = item.ScaleBy(1 / dFromMeters, Origin.Value);
                                                    _generatedEntities.Add(new BlockReference(p, clashOp.Item2));
                                                }
                                                break;
                                            }
                                    }
                                }
                                ePositions.Dispose();
                            }
                        }
                    }
                }
            }
            // Wheel-trail bit (2): a separate analysis yields the axle trails, which are styled
            // with the trail color and linetype.
            if ((Settings.GraphicStyle & 2) > 0) // wheeltrails
            {
                var positions = Generator.generateAnalysis(EAnalysisType.eAxlesTrails, Settings.DragFactor, draw);
                foreach (var pl3d in positions)
                {
                    Polyline pl2d = new Polyline(pl3d.Count);
                    pl2d.Color = Settings.WheeltrailsColor;
                    pl2d.LinetypeId = Settings.WheeltrailsLinetype;
                    foreach (var item in pl3d)
                        pl2d.AddVertexAt(pl2d.NumberOfVertices, item.Convert2d(new Plane()), 0.0, 0, 0);
                    _generatedEntities.Add(pl2d);
                }
                // Clash test of the trails, limited to eClashWheels entries, using the same
                // scaling round trip as above.
                if (Settings.ClashOperations != null)
                {
                    var ePositions = new List<Entity>(positions.Count);
                    foreach (var pl3d in positions)
                    {
                        Polyline pl2d = new Polyline(pl3d.Count);
                        foreach (var item in pl3d)
                        {
                            var p = item.ScaleBy(dFromMeters, Origin.Value);
                            pl2d.AddVertexAt(pl2d.NumberOfVertices, new Point2d(p.X, p.Y), 0.0, 0, 0);
                        }
                        ePositions.Add(pl2d);
                    }
                    foreach (var clashOp in Settings.ClashOperations)
                    {
                        switch (clashOp.Item1)
                        {
                            case EClashOp.eClashWheels:
                                {
                                    var res = new Point3dCollection();
                                    foreach (var i in clashOp.Item3)
                                    {
                                        foreach (var j in ePositions)
                                            i.IntersectWith(j, Intersect.OnBothOperands, res, IntPtr.Zero, IntPtr.Zero);
                                    }
                                    foreach (Point3d item in res)
                                    {
                                        var p = item.ScaleBy(1 / dFromMeters, Origin.Value);
                                        _generatedEntities.Add(new BlockReference(p, clashOp.Item2));
                                    }
                                    break;
                                }
                        }
                    }
                    ePositions.Dispose();
                }
            }
            // Turn prediction graphics for each enabled direction are appended to the same list,
            // so the final loop scales them as well.
            if (Settings.TurnPredictionForward)
                CalculateTurnPrediction(EDriveDirection.eDirectionForward, draw);
            if (Settings.TurnPredictionBackward)
                CalculateTurnPrediction(EDriveDirection.eDirectionReverse, draw);

            // Checked once more because the turn prediction calls also pass draw into
            // generateAnalysis.
            if (draw.RegenAbort)
            {
                _generatedEntities.Dispose();
                return true;
            }
            // Each entity's own color is pushed into the traits before drawing, and this scaling
            // is the single conversion from base units to drawing units for the whole frame.
            foreach (var e in _generatedEntities)
            {
                draw.SubEntityTraits.TrueColor = e.Color.EntityColor;
                e.TransformBy(Matrix3d.Scaling(dFromMeters, Origin.Value)); // From meters to drawing units
                e.WorldDraw(draw);
            }

            // The frame's entities are released after drawing, and the next pass rebuilds them
            // from Generator.
            _generatedEntities.Dispose();
            return true;
        }

        /// <summary>
        /// Reads one cursor point per call and refreshes Generator for WorldDraw. It returns Cancel
        /// on cancel; NoChange for keywords, tiny moves and direction switches; and OK after a new
        /// simulation.
        /// </summary>
        protected override SamplerStatus Sampler(JigPrompts prompts)
        {
            // The prompt accepts 3D coordinates and an empty response.
            var opts            = new JigPromptPointOptions($"{Environment.NewLine}{MiteroUiStrings.Instance().PickVehiclePositionPrompt}");
            opts.UserInputControls = UserInputControls.Accept3dCoordinates
                                   | UserInputControls.NullResponseAccepted;

            // Empty entries are skipped. The clash on/off keywords are added hidden but enabled,
            // so typing them still works while they stay out of the listed options.
            foreach (var kservitem in KeywordsData)
            {
                if (kservitem.Length == 0)
                    continue;
                if (kservitem == MiteroUiStrings.Instance().SimulationClashOn || kservitem == MiteroUiStrings.Instance().SimulationClashOff)
                    opts.Keywords.Add(kservitem, kservitem, kservitem, false, true);
                else
                    opts.Keywords.Add(kservitem);
            }
            opts.AppendKeywordsToMessage = true;
            var res             = prompts.AcquirePoint(opts);
            if (res.Status      == PromptStatus.Cancel)
                return SamplerStatus.Cancel;

            // Keyword and other input leave the preview unchanged.
            if (res.Status == PromptStatus.Keyword || res.Status == PromptStatus.Other)
            {
                return SamplerStatus.NoChange;
            }
            // With no previous point, the fallback equals JigEpsilon, which is not less than
            // itself, so the first point is always accepted; later points must move at least
            // JigEpsilon.
            if ((_previousPosition?.DistanceTo(res.Value) ?? MiteroStaticWindowsAndVaribles.JigEpsilon) < MiteroStaticWindowsAndVaribles.JigEpsilon)
            {
                return SamplerStatus.NoChange;
            }
            _previousPosition = res.Value;
            // If KeywordsData[0] equals the forward keyword the simulation runs in reverse;
            // otherwise it runs forward.
            var eDrvDir         = KeywordsData[0] == MiteroUiStrings.Instance().SimulationForwardKeyward
                                ? EDriveDirection.eDirectionReverse
                                : EDriveDirection.eDirectionForward;
            double dFromMeters  = VelvoTix.MiteroUtils.ScaleFactor(Settings.LibraryUnits == ELibraryUnits.eLibraryUnitsMetric, Settings.DrawingUnits);
            // The cursor point is scaled by 1/dFromMeters about Origin into the base units used by
            // the simulation and by IsDriveDirChange.
            var    point        = _previousPosition.Value.TransformBy(Matrix3d.Scaling(1.0 / dFromMeters, Origin.Value));

            // When the point lies past the checked end of the vehicle, the keyword for the
            // direction opposite to eDrvDir is sent to the command line with a newline and the
            // preview is kept unchanged.
            if (IsDriveDirChange(MiteroDynamicVehicle, point, eDrvDir))
            {
                string s = string.Format("{0}\n", eDrvDir == EDriveDirection.eDirectionForward ? MiteroUiStrings.Instance().SimulationReverseKeyward : MiteroUiStrings.Instance().SimulationForwardKeyward);
                (DialogContext?.WorkingDocument ?? Application.DocumentManager.MdiActiveDocument).SendStringToExecute(s, false, false, true);
                return SamplerStatus.NoChange;
            }

            // Cleared first, so a failed simulation leaves Generator null and WorldDraw falls back
            // to drawing the plain vehicle.
            Generator = null;
            // The spiral curve is used only for forward driving when KeywordsData[1] equals the
            // spiral-less keyword; every other case uses SimulateNoSpiral with the chosen
            // direction.
            if (KeywordsData[1] == MiteroUiStrings.Instance().SimulationSpiralLessKeyward && eDrvDir == EDriveDirection.eDirectionForward)
                Generator = ZenvaNexRouteGeneratorMgd.SimulateSpiralCurve(Settings.Speed, Settings.Step, point, MiteroDynamicVehicle);
            else
                Generator = ZenvaNexRouteGeneratorMgd.SimulateNoSpiral(Settings.Step, point, MiteroDynamicVehicle, eDrvDir);

            // The generator is given the same library and drawing units that WorldDraw uses to
            // compute dFromMeters.
            if (Generator != null)
            {
                Generator.setLibraryUnits(Settings.LibraryUnits);
                Generator.setDrawingUnits(Settings.DrawingUnits);
            }
            // The dialog receives the absolute radius of the last dynamic vehicle, or 0 when there
            // is no result.
            if (DialogContext != null)
            {
                double minimalRadius = 0.0;
                if (Generator != null && Generator.dynamicVehiclesCount() != 0)
                {
                    MiteroDynamicVehicleMgd     lastVehicle = Generator.dynamicVehicleAt(Generator.dynamicVehiclesCount() - 1);
                    minimalRadius = Math.Abs(lastVehicle.radiusOrAngle(DialogContext.RadiusType, true));
                }
                DialogContext.UpdateMinimalRadius(minimalRadius);
            }
            // OK makes the host redraw with the new Generator through WorldDraw.
            return SamplerStatus.OK;
        }
    }
}
