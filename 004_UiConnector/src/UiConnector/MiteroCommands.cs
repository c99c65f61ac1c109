/*
 * Turns user picks into swept-path objects in the drawing. It builds an analysis entity along a
 * converted, optionally offset and rescaled path curve for a chosen vehicle, places a graph or
 * profile next to an existing analysis with a drag jig, traces a vehicle body outline, and opens a
 * clash-settings dialog for a selected analysis. Each method reads template settings from the
 * static settings holder to choose colors, linetypes, scales and units. It picks the vertical or
 * horizontal settings block from generator 0 of the analysis or from the requested type. Database
 * work happens in short transactions that are committed in finally blocks, even on early returns
 * inside them, and jigs and prompts run between those transactions, never inside one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Mitero.SweptPathUI.Dialogs;
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl;
using Mitero.UIContext.IDialogs;
using Mitero.WPF;
using Mitero.WPF.Utilities;
using EltaNo;
using VelvoTix;
using Newtonsoft.Json;
using UiConnector.Settings;
using Colors = Autodesk.AutoCAD.Colors;
using UiConnector.MileZa;
using Mitero.Licensing.SweptPath;

namespace UiConnector
{
    /// <summary>
    /// Holds no state of its own; results depend on whichever template and path settings the static
    /// holder has at call time.
    /// </summary>
    public static class MiteroCommands
    {
        /// <summary>
        /// Returns true only when a graph was dragged into place and added to model space. It
        /// returns false for an invalid id, a missing document, a non-analysis object, an analysis
        /// with no generators, a vertical analysis whose vehicle has no child vehicle, or a
        /// cancelled drag. Only generator 0 is checked.
        /// </summary>
        public static bool CreateGraph(ObjectId sweptPathId)
        {
            if (!sweptPathId.IsValid)
            {
                return false;
            }

            var doc = MiteroUtils.DocFromDb(sweptPathId.Database);
            if (doc == null)
            {
                return false;
            }

            using (var tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The as cast turns any object that isn't an analysis into null, which is
                    // reported with the same message as an analysis without generators.
                    var sweptPathEntityMgd = sweptPathId.GetObject(OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (sweptPathEntityMgd == null || sweptPathEntityMgd.generatorsCount() == 0)
                    {
                        doc.Editor.WriteMessage(Environment.NewLine + MiteroUiStrings.Instance().SelectedGraphUnableToCreate);
                        return false;
                    }

                    // A vertical analysis gets its own message when its vehicle has no child
                    // vehicle.
                    if (sweptPathEntityMgd.generatorInfo(0).IsVertical &&
                        sweptPathEntityMgd.vehicle().childVehicle() == null)
                    {
                        doc.Editor.WriteMessage(Environment.NewLine + MiteroUiStrings.Instance().SelectedGraphNoVerticalArticulation);
                        return false;
                    }
                }
                finally
                {
                    // Nothing is opened for write here; committing in finally closes the
                    // transaction on both early returns as well.
                    tr.Commit();
                }
            }


            // The jig runs only after the transaction has ended, and on OK its _kbSpGraph is what
            // gets appended to model space.
            var jig = new JigGraph(sweptPathId);
            var prRes = doc.Editor.Drag(jig);
            if (prRes.Status != PromptStatus.OK)
            {
                return false;
            }

            var newId = MiteroUtils.AddToModelSpace(sweptPathId.Database, jig._kbSpGraph);
            // With Saveproxygraphics at 0 the drawing is saved without proxy images of custom
            // objects, so it is switched to 1 after a successful add.
            if (newId.IsValid && newId.Database.Saveproxygraphics == 0)
            {
                newId.Database.Saveproxygraphics = 1;
            }

            return newId.IsValid;
        }


        /// <summary>
        /// Places a profile template with a drag jig and adds each of its entities to model space,
        /// giving each added entity an extension dictionary tied to the analysis. A throwing jig
        /// constructor or a cancelled drag returns false. The result reflects only the last entity
        /// processed, so a template with no entities returns false even after a successful drag.
        /// </summary>
        public static bool CreateProfile(ObjectId sweptPathId)
        {
            // Initialization runs first here, which CreateGraph does not do.
            MiteroInitialize.Initialize();

            var doc = MiteroUtils.DocFromDb(sweptPathId.Database);
            if (doc == null)
            {
                return false;
            }

            JigTemplate jig = null;
            try
            {
                jig = new JigTemplate(sweptPathId);
            }
            catch
            {
                return false;
            }

            var prRes = doc?.Editor.Drag(jig);
            if (prRes == null || prRes.Status != PromptStatus.OK)
            {
                return false;
            }

            var newId = ObjectId.Null;
            using (var tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The template is found by the name stored as DefaultTemplateSettings in the
                    // path settings, not through currentTemplate as the other methods do.
                    var templateSettings =
                        MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x =>
                            x.Settings.Name ==
                            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings
                                .DefaultTemplateSettings);

                    // All entities are added in this one transaction, and newId is overwritten on
                    // every pass.
                    foreach (var ent in jig.Template)
                    {
                        newId = MiteroUtils.AddToModelSpace(tr, sweptPathId.Database, ent);

                        //for profiles we need the id and the definition the reset (vehicle, graph, etc) we don't need to have
                        if (newId.IsValid)
                        {
                            // An entity whose add returned an invalid id is skipped and gets no
                            // dictionary.
                            MiteroProfileUtils.CreateProfileExtensionDictionary(tr, sweptPathId, ent,
                                templateSettings.Settings.VehicleProfile);
                        }
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }

            return newId.IsValid;
        }

        /// <summary>
        /// Lets the user place a vehicle preview, then collects a body outline either by picking
        /// points or by selecting one existing polyline. It returns the outline relative to the
        /// vehicle's front wheelbase position and in library units. An empty list means the
        /// placement was cancelled, the first draw failed, or point picking ended with a cancel.
        /// Helper entities added to the drawing while tracing are erased before returning.
        /// </summary>
        public static List<Point3d> CreateVehicleBody(Document doc, MiteroVehicleMgd miteroVehicleMgd, ELibraryUnits units,
            bool isVertical)
        {
            var templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            // The jig starts at the origin, and its final dynamic vehicle supplies the front
            // wheelbase position that every transform below uses as its base.
            var jigVehicleStartPosition = new JigVehicleStartPosition
                (miteroVehicleMgd, Point3d.Origin, false, false, isVertical, units);
            jigVehicleStartPosition.PredefinedMessage =
                Environment.NewLine + MiteroUiStrings.Instance().PickTemplatePositionPrompt;
            jigVehicleStartPosition.VehicleColor = MiteroUtils.ColorFromTrueColor(isVertical
                ? templateSettings.Settings.VerticalAnalysisSettings.VehicleColor
                : templateSettings.Settings.HorizontalAnalysisSettings.VehicleColor);

            var prRes = doc.Editor.Drag(jigVehicleStartPosition);
            if (prRes.Status != PromptStatus.OK)
            {
                return new List<Point3d>();
            }

            var startPosition = jigVehicleStartPosition.DynamicVehicle.frontWheelbasePosition();

            MiteroDynamicVehicleMgd dynVehicle = null;

            // Both branches end in the same draw calls; only the vertical case uses the vertical
            // subclass.
            if (!isVertical)
            {
                dynVehicle = new MiteroDynamicVehicleMgd(miteroVehicleMgd);
            }
            else
            {
                dynVehicle = new MiteroDynamicVerticalVehicleMgd(miteroVehicleMgd);
            }


            // Keeps every flag within the low nine bits except eWheels, which is drawn
            // separately below and added to the drawing instead of being shown as a preview.
            var drawFlags = 511 & ~(int)EDrawFlags.eWheels;


            var curves = new List<Curve>();

            // Holds the preview curves until ClearTransientObjects runs after tracing.
            var prevDraw = new TransientGraphics();
            if (!dynVehicle.draw(curves, (EDrawFlags)drawFlags, false))
            {
                return new List<Point3d>();
            }

            // Converts library units to drawing units; the points returned at the end are divided
            // by this same factor.
            var scale = VelvoTix.MiteroUtils.ScaleFactor(units == ELibraryUnits.eMetric,
                (EDrawingUnits)templateSettings.Settings.DrawingUnits);

            // Each curve is moved by the start position and then scaled about it. With scale 1000,
            // a point at local (1,0) ends up at startPosition plus (1000,0).
            foreach (var cur in curves)
            {
                cur.Color = jigVehicleStartPosition.VehicleColor;
                cur.TransformBy(Matrix3d.Displacement(startPosition.GetAsVector()));
                cur.TransformBy(Matrix3d.Scaling(scale, startPosition));
                cur.LineWeight = LineWeight.LineWeight000;
                prevDraw.AddTransientObject(cur);
            }

            // This second draw uses only the eWheels flag, and its return value is not
            // checked.
            drawFlags = (int)EDrawFlags.eWheels;

            var pointsIds = new List<ObjectId>();

            // Clearing the list keeps the preview curves, already handed to prevDraw, from being
            // added to the drawing as well.
            curves.Clear();
            dynVehicle.draw(curves, (EDrawFlags)drawFlags, false);

            var polyline = ObjectId.Null;
            using (var tr = doc?.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (var ent in curves)
                    {
                        ent.Color = jigVehicleStartPosition.VehicleColor;
                        ent.TransformBy(Matrix3d.Displacement(startPosition.GetAsVector()));
                        ent.TransformBy(Matrix3d.Scaling(scale, startPosition));

                        // These are real drawing entities, so their ids are kept for erasure once
                        // tracing ends.
                        pointsIds.Add(MiteroUtils.AddToModelSpace(tr, doc.Database, ent));
                    }

                    // Starts as an empty lightweight polyline and gains one vertex for each picked
                    // point, so the outline grows as the user clicks.
                    polyline = MiteroUtils.AddToModelSpace(tr, doc.Database, new Polyline());
                }
                finally
                {
                    tr.Commit();
                }
            }

            pointsIds.Add(polyline);

            var pickedPoints = new List<Point3d>();
            PromptStatus status = PromptStatus.OK;
            // Each pass asks for one point. The loop ends on the close keyword, on Enter, on a
            // cancel, after a polyline is selected, or after a failed selection. Only a status
            // other than OK, None or Keyword clears the points picked so far.
            do
            {
                var gPnt = new PromptPointOptions(Environment.NewLine +
                                                  MiteroUiStrings.Instance().SweptPathBodyPointPrompt);
                gPnt.AllowNone = true; //will be Cancel or None
                gPnt.AppendKeywordsToMessage = true;
                // The close keyword is offered only after the first point and the select keyword
                // only before it, so an existing polyline can supply the outline only when nothing
                // has been picked yet.
                if (pickedPoints.Count > 0)
                {
                    gPnt.UseDashedLine = true;
                    gPnt.UseBasePoint = true;
                    gPnt.BasePoint = pickedPoints.Last();
                    gPnt.Keywords.Add(MiteroUiStrings.Instance().SweptPathBodyCloseEntityKeyword);
                }
                else
                {
                    gPnt.Keywords.Add(MiteroUiStrings.Instance().SweptPathBodySelectEntityKeyword);
                }

                var pPnt = doc.Editor.GetPoint(gPnt);

                if (pPnt.Status == PromptStatus.Keyword)
                {
                    if (pPnt.StringResult == MiteroUiStrings.Instance().SweptPathBodyCloseEntityKeyword)
                    {
                        break; //Close polyline keyword.
                    }

                    //Select entity keyword.
                    var options = new PromptSelectionOptions();
                    options.SingleOnly = true;
                    options.MessageForAdding =
                        Environment.NewLine + MiteroUiStrings.Instance().SweptPathBodySelectPrompt;

                    // Only lightweight, 2D and 3D polylines pass this filter, matched by their DXF
                    // names.
                    var filter = new SelectionFilter(new[]
                    {
                        new TypedValue((int)DxfCode.Operator, "<or"),
                        new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline)).DxfName),
                        new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline2d)).DxfName),
                        new TypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline3d)).DxfName),
                        new TypedValue((int)DxfCode.Operator, "or>")
                    });

                    var selRes = doc.Editor.GetSelection(options, filter);
                    // A cancelled or empty selection ends tracing with the list unchanged, which
                    // is empty because this keyword is offered only before the first pick.
                    if (selRes.Status != PromptStatus.OK || selRes.Value.Count != 1)
                    {
                        break;
                    }

                    using (var tr = doc?.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // The selected curve is sampled into points spaced by the template's
                            // MidOrdinateDistance, and these replace the list; the polyline being
                            // drawn is left as it is.
                            pickedPoints =
                                MiteroUtils.ExtractPointsFromCurve(tr, selRes.Value[0].ObjectId,
                                    templateSettings.Settings.MidOrdinateDistance);

                            break; //finished with polyline (clean swep path vehicle body)
                        }
                        finally
                        {
                            tr.Commit();
                        }
                    }
                }

                // Every keyword path has already left the loop, so this handles only point
                // results: None, which is Enter, keeps the points, and anything else discards
                // them.
                if (pPnt.Status != PromptStatus.OK)
                {
                    if (pPnt.Status == PromptStatus.None)
                    {
                        break; //Close polyline keyword.
                    }

                    pickedPoints.Clear();
                    break;
                }

                // GetPoint returns UCS coordinates, so the point is converted to WCS before it is
                // stored and drawn.
                var pnt = pPnt.Value.TransformBy(doc.Editor.CurrentUserCoordinateSystem);
                pickedPoints.Add(pnt);

                //point is valid
                using (var tr = doc?.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        if (tr.GetObject(polyline, OpenMode.ForWrite) is Polyline pline)
                        {
                            // A default Plane is the world XY plane, so Z is dropped; the vertex
                            // is appended at the end as a straight segment with zero widths.
                            pline.AddVertexAt(pline.NumberOfVertices, pickedPoints.Last().Convert2d(new Plane()), 0,
                                0, 0);
                        }
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }


                // Forces the new vertex to show while the prompt loop keeps the editor busy.
                Autodesk.AutoCAD.Internal.Utils.FlushGraphics();
                // Only OK reaches this point, so the loop is left only through the breaks above.
                status = pPnt.Status;
            } while (status == PromptStatus.OK);

            using (var tr = doc?.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Each id gets its own try, so one failure doesn't stop the others from being
                    // erased; invalid or already erased ids are skipped.
                    foreach (var objId in pointsIds)
                    {
                        try
                        {
                            if (!objId.IsValid || objId.IsErased)
                            {
                                continue;
                            }

                            var ent = tr.GetObject(objId, OpenMode.ForWrite) as Entity;
                            if (ent != null)
                            {
                                ent.Erase();
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }


            prevDraw.ClearTransientObjects();
            Autodesk.AutoCAD.Internal.Utils.FlushGraphics();

            // Reverses the placement transforms: subtract the start position, then divide by scale
            // about the origin. With start (10,5) and scale 1000, the picked point (1010,5)
            // becomes (1000,0) and then (1,0).
            for (int i = 0; i < pickedPoints.Count; i++)
            {
                //back to 0.0 to store actual template in .dat file
                pickedPoints[i] = pickedPoints[i].TransformBy(Matrix3d.Displacement(-startPosition.GetAsVector()));
                pickedPoints[i] = pickedPoints[i].ScaleBy(1.0 / scale, Point3d.Origin);
            }

            return pickedPoints;
        }


        /// <summary>
        /// Builds an analysis entity that is not yet in the database, styled from the current
        /// template. The caller must still initialize it with a path and add it to model space. tr
        /// is used only to resolve linetype names to ids.
        /// </summary>
        public static ZenvaNexEntityMgd CreateNewSweptPathEntity(Transaction tr, Database db,
            ESweptPathType eSweptPathType, ELibraryUnits libraryUnits)
        {
            var templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            // Every type other than eVerticalSweptPath uses the horizontal settings.
            ZenvaNexAnalysisSettings analysis = eSweptPathType == ESweptPathType.eVerticalSweptPath
                ? templateSettings.Settings.VerticalAnalysisSettings
                : templateSettings.Settings.HorizontalAnalysisSettings;

            var sweptPathEntity = new ZenvaNexEntityMgd();
            sweptPathEntity.SetDatabaseDefaults(db);

            sweptPathEntity.setEnvelopeColor(MiteroUtils.ColorFromTrueColor(analysis.EnvelopeColor));
            sweptPathEntity.setAxlesTrailsColor(MiteroUtils.ColorFromTrueColor(analysis.AxlesTracesColor));
            sweptPathEntity.setVehicleColor(MiteroUtils.ColorFromTrueColor(analysis.VehicleColor));
            sweptPathEntity.setRouteColor(MiteroUtils.ColorFromTrueColor(analysis.RouteColor));
            sweptPathEntity.setHatchColor(MiteroUtils.ColorFromTrueColor(analysis.HatchColor));
            sweptPathEntity.setEnvelopeBufferColor(MiteroUtils.ColorFromTrueColor(analysis.SafetyBufferColor));

            //transparency must precede pattern, otherwise autocad will replace soild pattern do hatch
            sweptPathEntity.setHatchTransparency(analysis.HatchTranparency);
            sweptPathEntity.setHatchPattern(analysis.HatchPattern);

            sweptPathEntity.setEnvelopeLinetype(MiteroUtils.LinetypeNameToId(tr, db, analysis.EnvelopLineType));
            sweptPathEntity.setRouteLinetype(MiteroUtils.LinetypeNameToId(tr, db, analysis.PathLineType));
            // The axle-trails linetype comes from AxleTracesLineType for vertical analyses and
            // from WheelsOutlineLineType for horizontal ones.
            sweptPathEntity.setAxlesTrailsLinetype(MiteroUtils.LinetypeNameToId(tr, db,
                eSweptPathType == ESweptPathType.eVerticalSweptPath
                    ? analysis.AxleTracesLineType
                    : analysis.WheelsOutlineLineType));
            sweptPathEntity.setEnvelopeBufferLinetype(
                MiteroUtils.LinetypeNameToId(tr, db, analysis.SafetyBufferLineType));
            sweptPathEntity.setEnvelopeBufferOffset(analysis.SafetyBuffer);
            sweptPathEntity.setDragFactor(analysis.DragSimplificationFactor);
            // GraphicsStyle is cast straight to EAnalysisType, so the stored integer is used as
            // the flags value unchanged.
            sweptPathEntity.setAnalysisType((EAnalysisType)analysis.GraphicsStyle);

            return sweptPathEntity;
        }

        /// <summary>
        /// Builds a graph for the analysis at position, scaled and styled from the current
        /// template, without adding it to the database. It returns null for an invalid id, a
        /// missing document, a non-analysis object, an analysis without generators, or a failed
        /// initialize.
        /// </summary>
        public static ZenvaNexGraphMgd CreateNewSweptPathGraph(ObjectId sweptPathId, Point3d position)
        {
            if (!sweptPathId.IsValid)
            {
                return null;
            }

            var doc = MiteroUtils.DocFromDb(sweptPathId.Database);
            if (doc == null)
            {
                return null;
            }

            bool simulation = true;
            bool isVertical = false;

            using (var tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var sweptPathEntityMgd = tr.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (sweptPathEntityMgd == null || sweptPathEntityMgd.generatorsCount() == 0)
                    {
                        return null;
                    }

                    // Only generator 0 is read for the simulation and vertical flags used below.
                    simulation = sweptPathEntityMgd.generatorInfo(0).IsSimulation;
                    var units = sweptPathEntityMgd.generatorInfo(0).LibraryUnits;
                    isVertical = sweptPathEntityMgd.generatorInfo(0).IsVertical;
                }
                finally
                {
                    tr.Commit();
                }
            }

            var templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
            ZenvaNexAnalysisSettings analysis = !isVertical
                ? templateSettings.Settings.HorizontalAnalysisSettings
                : templateSettings.Settings.VerticalAnalysisSettings;

            var fXScale = analysis.GraphXScale;
            var fYScale = analysis.GraphYScale;

            var sweptPathGraph = new ZenvaNexGraphMgd();
            sweptPathGraph.SetDatabaseDefaults(sweptPathId.Database);
            if (!sweptPathGraph.initialize(sweptPathId, position, fXScale, fYScale))
            {
                return null;
            }

            sweptPathGraph.setLabelsHeight(analysis.GraphLabelsHeight);
            sweptPathGraph.setViewColor(MiteroUtils.ColorFromTrueColor(analysis.GraphViewColor));

            // Starts from the fixed label mask 0x3D; for a non-simulation analysis, clearing 0x10
            // leaves 0x2D.
            int nModes = 0x3D;

            if (!simulation)
            {
                nModes &= ~0x10; //remove time in hh:mm:ss mode
            }

            sweptPathGraph.setLabelFlags(nModes);

            return sweptPathGraph;
        }

        /// <summary>
        /// Runs the whole analysis command. It selects the path and offset, chooses a vehicle
        /// unless one is given, converts and orients the path, applies the offset, rescales the
        /// path to library units, then builds, initializes and adds an analysis entity linked to
        /// the original path id. Every cancel or rejected path ends the method before anything is
        /// added.
        /// </summary>
        public static void CreateSweptPathAnalysis(ESweptPathType eSweptPathType, MiteroVehicleMgd kbVehicle = null)
        {
            //1. Select swept-path entity and picked point
            var pathId = MiteroUtils.SelectPathEntity(out var pickedPoint);
            if (!pathId.IsValid)
            {
                return;
            }

            // The offset is stored on the entity as entered, while the geometric offset below is
            // applied only when it exceeds Epsilon.
            var offset = MiteroUtils.SelectEntityOffset();

            //2. Select vehicle template
            MiteroVehicleMgd kbVeh = kbVehicle;
            // A vehicle passed in skips the library dialog; a null result from the dialog ends the
            // command.
            if (kbVeh == null)
            {
                var dlg = new LibraryWpfDialogController(true);
                kbVeh = dlg.doit(); //modal WPF dialog
            }

            if (kbVeh == null)
            {
                return;
            }

            // A demo vehicle replaces the chosen one and leaves the default setting unchanged.
            // Otherwise the chosen vehicle's id is saved as the default right away, before the
            // path is checked.
            var demoVehicle = MiteroUiUtils.CreateDemoVehicleIfNeeded();
            if (demoVehicle != null)
            {
                kbVeh = demoVehicle;
                MiteroUiUtils.DemoModeDialogTrigger();
            }
            else
            {
                //3. Store vehicle as the default one
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = kbVeh.id();
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
            }

            var templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
            ZenvaNexAnalysisSettings analysis = eSweptPathType == ESweptPathType.eVerticalSweptPath
                ? templateSettings.Settings.VerticalAnalysisSettings
                : templateSettings.Settings.HorizontalAnalysisSettings;

            Entity pathEntity = null;
            bool isReversed = false;

            using (var tr = pathId.Database.TransactionManager.StartTransaction())
            {
                //Clone path entity
                try
                {
                    var entity = tr.GetObject(pathId, OpenMode.ForRead) as Entity;
                    // The entity returned for the pick is what gets reversed, offset and scaled
                    // below; pathId itself is stored later as the guided path.
                    pathEntity = StaticCrossPlatform._sCrossPlatform.EntityToBase(entity, pickedPoint);
                    if (pathEntity != null && pathEntity is Curve && !(pathEntity is Circle))
                    {
                        // Reverses the curve when the pick is nearer its end, so the curve starts
                        // at the end nearer the pick. With the start 2 units and the end 8 units
                        // from the pick, the direction is kept. Circles are never reversed.
                        if (((Curve)pathEntity).StartPoint.DistanceTo(pickedPoint) >
                            ((Curve)pathEntity).EndPoint.DistanceTo(pickedPoint))
                        {
                            //Swap curve points
                            ((Curve)pathEntity).ReverseCurve();
                            isReversed = true;
                        }
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }

            // Rejects a null result or anything that isn't a curve; the message goes to the active
            // document's editor.
            if (pathEntity == null || !(pathEntity is Curve))
            {
                //Display no valid selection dialog
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(Environment.NewLine +
                                                                                   MiteroUiStrings.Instance()
                                                                                       .SweptPathPathSelectionRejectPrompt);
                return;
            }

            // Offsets within Epsilon of zero are ignored. Otherwise the offset curve replaces the
            // path only when GetOffsetCurves returns exactly one curve.
            if (Math.Abs(offset) > MiteroStaticWindowsAndVaribles.Epsilon)
            {
                var offsetEnts = ((Curve)pathEntity).GetOffsetCurves(offset);
                if (offsetEnts.Count == 1)
                {
                    pathEntity = offsetEnts[0] as Entity;
                }
            }

            var units = kbVeh.Parent.units();
            var drawmingUnits = (EDrawingUnits)templateSettings.Settings.DrawingUnits;

            // Uses the same ScaleFactor call as CreateVehicleBody but divides by it. The path is
            // scaled about its start point, so with scale 1000 a path 5000 drawing units long
            // becomes 5 units long and keeps its start.
            double scale = VelvoTix.MiteroUtils.ScaleFactor(units == ELibraryUnits.eMetric, drawmingUnits);
            pathEntity.TransformBy(Matrix3d.Scaling(1.0 / scale, ((Curve)pathEntity).StartPoint));

            //Create swept path entity
            var objId = ObjectId.Null;
            using (var tr = pathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var sweptPathEntity = CreateNewSweptPathEntity(tr, pathId.Database, eSweptPathType, kbVeh.Parent.units());

                    //Erase bitmap flag until it will be fixed
                    var analysisType = (int)sweptPathEntity.analysisType();
                    if ((analysisType & (int)EAnalysisType.eHatchAnalysis) != 0)
                    {
                        analysisType &= ~((int)EAnalysisType.eHatchAnalysis);
                    }

                    sweptPathEntity.setAnalysisType((EAnalysisType)analysisType);

                    // initialize receives the rescaled path together with the template's step and
                    // speed, and the selected library and drawing units.
                    sweptPathEntity.initialize(pathEntity, templateSettings.Settings.VehicleStep,
                        templateSettings.Settings.VehicleSpeed, kbVeh, eSweptPathType, units, drawmingUnits);

                    sweptPathEntity.SetDatabaseDefaults(pathId.Database);
                    // The original path id, the entered offset and the reversed flag are stored
                    // after initialize, recording how the analysis path was derived from the
                    // selected object.
                    sweptPathEntity.setGuidedPathId(pathId);
                    sweptPathEntity.setGuidedPathOffset(offset);
                    sweptPathEntity.setIsGuidedPathReversed(isReversed);

                    // If the add fails the method returns, but the finally block still commits the
                    // transaction.
                    objId = MiteroUtils.AddToModelSpace(tr, pathId.Database, sweptPathEntity);
                    if (!objId.IsValid)
                    {
                        return;
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }


            // Same Saveproxygraphics switch as in CreateGraph.
            if (objId.IsValid && objId.Database.Saveproxygraphics == 0)
            {
                objId.Database.Saveproxygraphics = 1;
            }
        }


        /// <summary>
        /// Takes the analysis from SelectImpliedSweptPathEntity and opens the clash dialog in
        /// non-simulation mode, owned by the main application window.
        /// </summary>
        public static void DefineClashes()
        {
            MiteroInitialize.Initialize();

            ObjectId sweptPathId = MiteroUtils.SelectImpliedSweptPathEntity();
            if (!sweptPathId.IsValid)
            {
                return;
            }

            DefineClashesDialogOpen(sweptPathId, false);
        }

        /// <summary>
        /// Builds vertical or horizontal clash settings for the analysis, loads them keyed by the
        /// entity's id, and shows the dialog. Invalid or erased ids, non-analysis objects and any
        /// exception while building or showing the dialog end the call without a message.
        /// </summary>
        public static void DefineClashesDialogOpen(ObjectId sweptPathId, bool isSimulation)
        {
            if (!sweptPathId.IsValid || sweptPathId.IsErased)
            {
                return;
            }

            bool isVertical = false;

            using (var tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var sweptPathEntity = tr.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (sweptPathEntity == null)
                    {
                        return;
                    }

                    // An analysis without generators is treated as horizontal.
                    if (sweptPathEntity.generatorsCount() > 0 && sweptPathEntity.generatorInfo(0).IsVertical)
                    {
                        isVertical = true;
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }

            try
            {
                MiteroContextClashSettingsBase clashDetection;
                if (isVertical)
                {
                    clashDetection = new MiteroClashVerticalSettingsData();
                }
                else
                {
                    clashDetection = new MiteroClashHorizontalSettingsData();
                }

                // OldIdPtr gives the id's native pointer as an integer, and it is assigned before
                // the clash operations are loaded into the settings.
                clashDetection.Id = (ulong)sweptPathId.OldIdPtr;
                clashDetection.FromZenvaNexClashOperations();

                var dlgClashDetection = new ClashDetectionDialog(clashDetection);

                // The owner window is the simulation dialog when isSimulation is true and the main
                // application window otherwise.
                MiteroStyleGlobals.Msgservice.ShowWindow(
                    isSimulation
                        ? ((Mitero.WPF.Controls.Dialogs.WindowDialog)MiteroStaticWindowsAndVaribles.SimulationDialog).Handle()
                        : Application.MainWindow.Handle,
                    dlgClashDetection);
            }
            catch
            {
            }
        }
    }
}
