/*
 * Command helpers that let the user create swept-path analysis entities, their graphs and profile
 * templates, sketch a vehicle body outline, and open the clash-settings dialog for a chosen swept
 * path. Each command reads the current template from the static settings holder, lets the user
 * place or pick geometry through a jig or editor prompts, and then adds the result to model space
 * inside a transaction. Every transaction is committed in a finally block, so early returns and
 * exceptions still close it. Graph and analysis creation set the drawing's Saveproxygraphics to 1
 * when it was 0.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using Bricscad.ApplicationServices;
using Bricscad.Internal;
using Bricscad.EditorInput;
using Bricscad.Windows;

using DBEntity = Teigha.DatabaseServices.Entity;
using DBPolyline = Teigha.DatabaseServices.Polyline;
using DBException = Teigha.Runtime.Exception;
using DBObject = Teigha.DatabaseServices.DBObject;
using DBObjectCollection = Teigha.DatabaseServices.DBObjectCollection;
using DBTransaction = Teigha.DatabaseServices.Transaction;
using DBTypedValue = Teigha.DatabaseServices.TypedValue;

using Mitero.SweptPathUI.Dialogs.ClashSettingsControl;
using Mitero.MiteroConfiguration.ClashSettings;
using Mitero.SweptPathUI;
using Mitero.SweptPathUI.Controllers;
using Mitero.SweptPathUI.Generic;
using Mitero.SweptPathUI.Controllers.SelectEntity;
using Mitero.WPF;
using Mitero.WPF.Utilities;
using UiConnector.MileZa;
using UiConnector.Settings;
using UiConnector;

using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;
using VelvoTix;

namespace UiConnector
{
    public static class MiteroCommands
    {
        /// <summary>
        /// Returns true only when a graph was placed and added to model space; false for an invalid
        /// id, a document that cannot be found, a path without generators, a vertical path whose
        /// vehicle has no child vehicle, or a cancelled jig.
        /// </summary>
        public static bool CreateGraph(ObjectId sweptPathId)
        {
            if (!sweptPathId.IsValid)
                return false;
            Document doc = MiteroUtils.DocFromDb(sweptPathId.Database);

            if (doc == null)
                return false;

            // This transaction only reads the path; it is committed even on the early returns,
            // because the finally block runs before the method exits.
            using (DBTransaction tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var kbPath = sweptPathId.GetObject(OpenMode.ForRead) as ZenvaNexEntityMgd;

                    if (kbPath == null || kbPath.generatorsCount() == 0)
                    {
                        doc.Editor.WriteMessage(Environment.NewLine + MiteroUiStrings.Instance().SelectedGraphUnableToCreate);
                        return false;
                    }

                    // Only the first generator decides whether the path is vertical.
                    MiteroGeneratorInfo genInfo = kbPath.generatorInfo(0);

                    // A vertical graph needs an articulated vehicle, so the child vehicle must
                    // exist before the jig starts.
                    if (genInfo.IsVertical)
                    {
                        MiteroVehicleMgd kbVeh = kbPath.vehicle();

                        if (kbVeh.childVehicle() == null)
                        {
                            doc.Editor.WriteMessage(Environment.NewLine + MiteroUiStrings.Instance().SelectedGraphNoVerticalArticulation);
                            return false;
                        }
                    }

                }
                finally
                {
                    tr.Commit();
                }
            }

            // The jig builds the graph object while the user drags it; only its _kbSpGraph is
            // added to the database after an OK result.
            JigGraph jigGraph = new JigGraph(sweptPathId);
            PromptResult jigStatus = doc.Editor.Drag(jigGraph);

            if (jigStatus.Status != Bricscad.EditorInput.PromptStatus.OK)
                return false;

            // AddToModelSpace without a transaction argument is used here, after the read
            // transaction has been closed.
            ObjectId graphId = MiteroUtils.AddToModelSpace(sweptPathId.Database, jigGraph._kbSpGraph);

            // Turning Saveproxygraphics on when it is off makes the drawing store proxy images of
            // the new custom object.
            if (graphId.IsValid && graphId.Database.Saveproxygraphics == 0)
                graphId.Database.Saveproxygraphics = 1;

            return graphId.IsValid;
        }

        /// <summary>
        /// Lets the user drag a profile template for the swept path, then adds every template
        /// entity to model space and attaches a profile extension dictionary to each one that was
        /// added.
        /// </summary>
        public static bool CreateProfile(ObjectId sweptPathId)
        {
            MiteroInitialize.Initialize();

            Document doc = MiteroUtils.DocFromDb(sweptPathId.Database);

            if (doc == null)
                return false;

            JigTemplate jigTemplate = null;
            // Any exception from the JigTemplate constructor is treated as "cannot create" and
            // yields false.
            try
            {
                jigTemplate = new JigTemplate(sweptPathId);
            }
            catch
            {
                return false;
            }

            // doc is already known to be non-null here, so the null check that follows only guards
            // against a missing result.
            PromptResult jigTemplateStatus = doc?.Editor.Drag(jigTemplate);

            if (jigTemplateStatus == null || jigTemplateStatus.Status != Bricscad.EditorInput.PromptStatus.OK)
                return false;

            ObjectId profileThicknessId = ObjectId.Null;
            using (DBTransaction tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The template is found by its name matching DefaultTemplateSettings; if no
                    // match exists, nothing is added and the finally block still commits.
                    ZenvaNexGlobalTemplateSettings templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(
                        delegate (ZenvaNexGlobalTemplateSettings x) { return x.Settings.Name == MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings; });

                    if (templateSettings == null)
                        return false;

                    // profileThicknessId is overwritten on each pass, so the result reflects only
                    // the last template entity; an empty Template leaves it Null and returns
                    // false.
                    foreach (Entity ent in jigTemplate.Template)
                    {
                        profileThicknessId = MiteroUtils.AddToModelSpace(tr, sweptPathId.Database, ent);

                        if (profileThicknessId.IsValid)
                            MiteroProfileUtils.CreateProfileExtensionDictionary(tr, sweptPathId, ent, templateSettings.Settings.VehicleProfile);
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }
            return profileThicknessId.IsValid;
        }

        // Extract close points to the drawn perimeter
        public static List<Teigha.Geometry.Point3d> CreateVehicleBody(Document doc, MiteroVehicleMgd miteroVehicleMgd, ELibraryUnits units, bool isVertical)
        {
            // Returns body points in vehicle-local, unscaled coordinates: the user places the
            // vehicle, then picks points or selects one polyline, and the points are shifted back
            // by the front wheelbase position and divided by the scale factor.
            ZenvaNexGlobalTemplateSettings templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            JigVehicleStartPosition jigVehicle = new JigVehicleStartPosition(miteroVehicleMgd, Teigha.Geometry.Point3d.Origin, false, false, isVertical, units);
            jigVehicle.PredefinedMessage = Environment.NewLine + MiteroUiStrings.Instance().PickTemplatePositionPrompt;
            jigVehicle.VehicleColor = MiteroUtils.ColorFromTrueColor(isVertical ? templateSettings.Settings.VerticalAnalysisSettings.VehicleColor
                : templateSettings.Settings.HorizontalAnalysisSettings.VehicleColor);
            var jigResult = doc.Editor.Drag(jigVehicle);

            if (jigResult.Status != Bricscad.EditorInput.PromptStatus.OK)
                return new List<Teigha.Geometry.Point3d>();

            // The front wheelbase position of the placed vehicle is the origin for every shift
            // applied below and for the reverse shift at the end.
            var basePoint = jigVehicle.DynamicVehicle.frontWheelbasePosition();

            // Draw vehicle on start pos
            MiteroDynamicVehicleMgd dynVeh = null;
            // Vertical analysis uses the vertical dynamic-vehicle subtype; both are drawn through
            // the same draw call.
            if (!isVertical)
                dynVeh = new MiteroDynamicVehicleMgd(miteroVehicleMgd);
            else
                dynVeh = new MiteroDynamicVerticalVehicleMgd(miteroVehicleMgd);

            // Starts from all draw flags and clears only the outline bit, so this first pass draws
            // everything except the outline. The outline is drawn on its own in a second pass.
            int drawFlags = (int)(EDrawFlags.DF_All);

            drawFlags &= ~(int)EDrawFlags.DF_DrawOutline; //Set off!!! this drawing method will draw rectangle at the very beginning

            List<Curve> vehCurves = new();

            // The first-pass curves are only shown as transient graphics, not written to the
            // drawing, and are cleared before the method returns.
            TransientGraphics curveTransGraph = new();
            bool ok = dynVeh.draw(vehCurves, (EDrawFlags)drawFlags, false);
            
            if (!ok)
                return new List<Teigha.Geometry.Point3d>();
            
            // The same factor scales the curves here and is divided out of the returned points.
            // For example, with factor 1000 and base point (10,20,0), a picked point (12,20,0)
            // becomes (2,0,0) after the shift and (0.002,0,0) after the scaling.
            double scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(units == ELibraryUnits.LU_Si, (EDrawingUnits)templateSettings.Settings.DrawingUnits);

            foreach (var card in vehCurves)
            {
                card.Color = jigVehicle.VehicleColor;
                // Each curve is first moved by the base point vector and then scaled about the
                // base point, so a local point p ends up at base + factor·p.
                card.TransformBy(Teigha.Geometry.Matrix3d.Displacement(basePoint.GetAsVector()));

                card.TransformBy(Teigha.Geometry.Matrix3d.Scaling(scaleFactor, basePoint));
                card.LineWeight = LineWeight.LineWeight000;
                curveTransGraph.AddTransientObject(card);
            }

            // Draw vehicle OUTLINE on start pos so any temporary polygon drawn over the vehicle will be split into two parts
            var addedForOutlineObjectIds = new List<ObjectId>();
            // The second pass draws only the outline; these curves are added to the database, so a
            // polygon drawn over the vehicle can meet them, and they are erased again after
            // picking.
            drawFlags = (int)(EDrawFlags.DF_DrawOutline);
            vehCurves.Clear();
            dynVeh.draw(vehCurves, (EDrawFlags)drawFlags, false);

            var polylineId = ObjectId.Null;

            using (DBTransaction tr = doc?.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (var card in vehCurves)
                    {
                        card.Color = jigVehicle.VehicleColor;
                        card.TransformBy(Teigha.Geometry.Matrix3d.Displacement(basePoint.GetAsVector()));
                        card.TransformBy(Teigha.Geometry.Matrix3d.Scaling(scaleFactor, basePoint));
                        // Every added id is recorded so the cleanup transaction can erase exactly
                        // these entities.
                        addedForOutlineObjectIds.Add(MiteroUtils.AddToModelSpace(tr, doc.Database, card));
                    }
                    // Make temporary polyline which represents curve (instead of retrieving it)
                    polylineId = MiteroUtils.AddToModelSpace(tr, doc.Database, new Polyline());
                }
                finally
                {
                    tr.Commit();
                }
            }

            addedForOutlineObjectIds.Add(polylineId);

            var dirtyPoints = new List<Teigha.Geometry.Point3d>();

            PromptStatus stat = PromptStatus.OK;
            // The loop ends on the close keyword, on Enter (None, which keeps the points), on any
            // other non-OK status (which clears them), or after the select-entity branch.
            do
            {
                PromptPointOptions opts = new PromptPointOptions(Environment.NewLine + MiteroUiStrings.Instance().SweptPathBodyPointPrompt);
                opts.AllowNone = true; // When returns a invalid point
                opts.AppendKeywordsToMessage = true;

                // After the first point, the prompt rubber-bands from the last point and offers
                // the close keyword; before it, only the select-entity keyword is offered.
                if (dirtyPoints.Count > 0)
                {
                    opts.UseDashedLine = true;
                    opts.UseBasePoint = true;
                    opts.BasePoint = dirtyPoints.Last<Teigha.Geometry.Point3d>();
                    opts.Keywords.Add(MiteroUiStrings.Instance().SweptPathBodyCloseEntityKeyword);
                }
                else
                {
                    opts.Keywords.Add(MiteroUiStrings.Instance().SweptPathBodySelectEntityKeyword);
                }

                PromptPointResult ppr = doc.Editor.GetPoint(opts);

                if (ppr.Status == Bricscad.EditorInput.PromptStatus.Keyword)
                {
                    // The close keyword keeps the points picked so far.
                    if (ppr.StringResult == MiteroUiStrings.Instance().SweptPathBodyCloseEntityKeyword)
                        break;

                    Bricscad.EditorInput.PromptSelectionOptions pso = new Bricscad.EditorInput.PromptSelectionOptions();
                    pso.SingleOnly = true;
                    pso.MessageForAdding = Environment.NewLine + MiteroUiStrings.Instance().SweptPathBodySelectPrompt;

                    // The filter accepts only one lightweight, 2D or 3D polyline. The "<or" and
                    // "or>" operator entries group the three DXF name tests.
                    DBTypedValue[] tv = { new DBTypedValue((int)DxfCode.Operator, "<or"),
                        new DBTypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(DBPolyline)).DxfName),
                        new DBTypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline2d)).DxfName),
                        new DBTypedValue((int)DxfCode.Start, RXObject.GetClass(typeof(Polyline3d)).DxfName),
                        new DBTypedValue((int)DxfCode.Operator, "or>")};

                    Bricscad.EditorInput.SelectionFilter selFilter = new Bricscad.EditorInput.SelectionFilter(tv);
                    Bricscad.EditorInput.PromptSelectionResult psr = doc.Editor.GetSelection(pso, selFilter);

                    // The select keyword is only offered while the list is empty, so extracted
                    // points take the place of an empty list. A failed or cancelled selection
                    // leaves it empty, and the loop exits either way.
                    if (psr.Status == Bricscad.EditorInput.PromptStatus.OK && psr.Value.Count == 1)
                    {
                        using (DBTransaction tr = doc?.Database.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                // Points are sampled from the selected curve using the template's
                                // MidOrdinateDistance.
                                dirtyPoints = MiteroUtils.ExtractPointsFromCurve(tr, psr.Value[0].ObjectId,
                                    templateSettings.Settings.MidOrdinateDistance);
                            }
                            finally
                            {
                                tr.Commit();
                            }
                        }
                    }
                    break;
                }
                else if (ppr.Status != Bricscad.EditorInput.PromptStatus.OK)
                {
                    // A None status comes from Enter, which AllowNone permits, and keeps the
                    // points; cancel or an error discards them.
                    if (ppr.Status != Bricscad.EditorInput.PromptStatus.None)
                        dirtyPoints.Clear();

                    break;
                }

                // Picked points arrive in UCS coordinates and are turned into world coordinates
                // before they are stored.
                dirtyPoints.Add(ppr.Value.TransformBy(doc.Editor.CurrentUserCoordinateSystem));

                // update polyline
                using (DBTransaction tr = doc?.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var poly = tr.GetObject(polylineId, OpenMode.ForWrite) as Polyline;
                        // The new vertex is appended after the last one, projected onto a default
                        // Plane.
                        poly.AddVertexAt(poly.NumberOfVertices, dirtyPoints.Last<Teigha.Geometry.Point3d>().Convert2d(new Plane()), 0, 0, 0);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
                // Flushing graphics redraws the extended trace before the next prompt.
                Bricscad.Internal.Utils.FlushGraphics();

                stat = ppr.Status;
            } while (stat == Bricscad.EditorInput.PromptStatus.OK);

            // The outline curves and the trace polyline are erased in one transaction after
            // picking ends.
            using (DBTransaction tr = doc?.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    foreach (var card in addedForOutlineObjectIds)
                    {
                        // Each erase has its own try, so an entity that cannot be opened or erased
                        // does not stop the rest from being removed.
                        try
                        {
                            if (!card.IsValid || card.IsErased)
                            {
                                continue;
                            }

                            var ent = tr.GetObject(card, OpenMode.ForWrite) as Entity;

                            if (ent != null)
                                ent.Erase();
                        }
                        catch { }
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }
            
            // Transient curves are removed and the screen flushed so no preview remains once the
            // points are returned.
            curveTransGraph.ClearTransientObjects();
            Bricscad.Internal.Utils.FlushGraphics();

            // This undoes the placement transform: subtract the base point, then divide by the
            // scale factor about the origin.
            for (int i = 0; i < dirtyPoints.Count; i++)
            {
                dirtyPoints[i] = dirtyPoints[i].TransformBy(Matrix3d.Displacement(-basePoint.GetAsVector()));
                dirtyPoints[i] = dirtyPoints[i].ScaleBy(1 / scaleFactor, Point3d.Origin);
            }

            return dirtyPoints;
        }

        /// <summary>
        /// Builds a new, not yet database-resident swept path entity styled from the current
        /// template: horizontal settings unless the type is vertical.
        /// </summary>
        public static ZenvaNexEntityMgd CreateNewSweptPathEntity(DBTransaction tr, Database db, ESweptPathType eSweptPathType,
            ELibraryUnits libraryUnits)
        {
            ZenvaNexGlobalTemplateSettings templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            ZenvaNexAnalysisSettings cSettings = eSweptPathType != ESweptPathType.SPT_VerticalType ?
                templateSettings.Settings.HorizontalAnalysisSettings : templateSettings.Settings.VerticalAnalysisSettings;

            ZenvaNexEntityMgd kbSweptPath = new();
            kbSweptPath.SetDatabaseDefaults(db);
            kbSweptPath.setEnvelopeColor(MiteroUtils.ColorFromTrueColor(cSettings.EnvelopeColor));
            kbSweptPath.setAxlesTrailsColor(MiteroUtils.ColorFromTrueColor(cSettings.AxlesTracesColor));
            kbSweptPath.setVehicleColor(MiteroUtils.ColorFromTrueColor(cSettings.VehicleColor));
            kbSweptPath.setRouteColor(MiteroUtils.ColorFromTrueColor(cSettings.RouteColor));
            kbSweptPath.setHatchColor(MiteroUtils.ColorFromTrueColor(cSettings.HatchColor));
            kbSweptPath.setEnvelopeBufferColor(MiteroUtils.ColorFromTrueColor(cSettings.SafetyBufferColor));
            kbSweptPath.setHatchTransparency(cSettings.HatchTranparency);
            kbSweptPath.setHatchPattern(cSettings.HatchPattern);
            // Linetype names from the settings are resolved to ids through the caller's
            // transaction, so this must run inside an open transaction on db.
            kbSweptPath.setEnvelopeLinetype(MiteroUtils.LinetypeNameToId(tr, db, cSettings.EnvelopLineType));
            kbSweptPath.setRouteLinetype(MiteroUtils.LinetypeNameToId(tr, db, cSettings.PathLineType));
            // Vertical paths take their axle-trail linetype from AxleTracesLineType; all other
            // types use WheelsOutlineLineType.
            kbSweptPath.setAxlesTrailsLinetype(MiteroUtils.LinetypeNameToId(tr, db,
                    eSweptPathType == ESweptPathType.SPT_VerticalType ? cSettings.AxleTracesLineType : cSettings.WheelsOutlineLineType));
            kbSweptPath.setEnvelopeBufferLinetype(MiteroUtils.LinetypeNameToId(tr, db, cSettings.SafetyBufferLineType));
            kbSweptPath.setEnvelopeBufferOffset(cSettings.SafetyBuffer);
            kbSweptPath.setDragFactor(cSettings.DragSimplificationFactor);
            // GraphicsStyle from the settings is cast directly to the analysis-type flags.
            kbSweptPath.setAnalysisType((EAnalysisType)cSettings.GraphicsStyle);

            return kbSweptPath;
        }

        /// <summary>
        /// Returns an initialized graph for the swept path, or null when the id is invalid, the
        /// document or path cannot be found, the path has no generators, or initialize fails. The
        /// graph is not added to a database here.
        /// </summary>
        public static ZenvaNexGraphMgd CreateNewSweptPathGraph(ObjectId sweptPathId, Point3d position)
        {
            if (!sweptPathId.IsValid)
                return null;

            Document doc = MiteroUtils.DocFromDb(sweptPathId.Database);

            if (doc == null)
                return null;

            // These defaults are replaced by generator 0's values whenever the method goes on past
            // the read transaction.
            bool bIsSimulation = true;
            bool bIsVertical = false;
            ELibraryUnits libraryUnits = ELibraryUnits.LU_Si; //default

            using (DBTransaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var kbPath = tr.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;

                    if (kbPath == null || kbPath.generatorsCount() == 0)
                        return null;

                    bIsSimulation = kbPath.generatorInfo(0).IsSimulation;
                    libraryUnits = kbPath.generatorInfo(0).LibraryUnits;
                    bIsVertical = kbPath.generatorInfo(0).IsVertical;
                }
                finally
                {
                    tr.Commit();
                }
            }

            ZenvaNexGlobalTemplateSettings templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            // The graph scales, label height and view colour come from the horizontal or vertical
            // settings to match generator 0.
            ZenvaNexAnalysisSettings cSettings = !bIsVertical ?
                templateSettings.Settings.HorizontalAnalysisSettings : templateSettings.Settings.VerticalAnalysisSettings;

            double xScale = cSettings.GraphXScale;
            double yScale = cSettings.GraphYScale;

            ZenvaNexGraphMgd zenvaNexGraph = new ZenvaNexGraphMgd();
            zenvaNexGraph.SetDatabaseDefaults(sweptPathId.Database);

            if (!zenvaNexGraph.initialize(sweptPathId, position, xScale, yScale))
                return null;

            zenvaNexGraph.setLabelsHeight(cSettings.GraphLabelsHeight);
            zenvaNexGraph.setViewColor(MiteroUtils.ColorFromTrueColor(cSettings.GraphViewColor));
            // Name, value and units labels are on by default. The units flag is removed for a
            // non-simulation path, leaving name and value.
            int flags = (int)(EGraphLabelFlags.GLF_DrawName | EGraphLabelFlags.GLF_DrawValue | EGraphLabelFlags.GLF_DrawUnits);

            if (!bIsSimulation)
                flags &= ~(int)EGraphLabelFlags.GLF_DrawUnits;

            zenvaNexGraph.setLabelFlags(flags);

            return zenvaNexGraph;
        }

        /// <summary>
        /// Runs the whole creation of a swept path analysis: pick a path entity and offset, choose
        /// a vehicle, orient and scale the path curve, then build the entity and add it to model
        /// space.
        /// </summary>
        public static void CreateSweptPathAnalysis(ESweptPathType eSweptPathType, MiteroVehicleMgd kbVehicle = null)
        {
            ObjectId entityId = MiteroUtils.SelectPathEntity(out Point3d clickedPoint);
            if (!entityId.IsValid)
                return;

            double entityOffset = MiteroUtils.SelectEntityOffset();
            MiteroVehicleMgd miteroVehicleMgd = kbVehicle;

            if(miteroVehicleMgd == null)
            {
                // Wpf dialog vehicle selection
                var vehicleSelectionController = new LibraryWpfDialogController(true);
                // The WPF dialog is shown only when no vehicle was passed in; a null result from
                // either source ends the command.
                miteroVehicleMgd = vehicleSelectionController.doit();
            }

            if (miteroVehicleMgd == null)
                return;

            // In demo mode the demo vehicle replaces the chosen one and the demo dialog is shown.
            // Otherwise the chosen vehicle's id is saved as the default vehicle.
            var demoDefVeh = MiteroUiUtils.CreateDemoVehicleIfNeeded();
            if (demoDefVeh != null) // if demo mode replace veh
            {
                miteroVehicleMgd = demoDefVeh;
                MiteroUiUtils.DemoModeDialogTrigger();
            }
            else // if not demo save vehicle to def vehicle id
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = miteroVehicleMgd.id();
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
            }

            ELibraryUnits vehicleUnits = miteroVehicleMgd.Parent.units();

            ZenvaNexGlobalTemplateSettings templateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            ZenvaNexAnalysisSettings cSettings = eSweptPathType != ESweptPathType.SPT_VerticalType ?
               templateSettings.Settings.HorizontalAnalysisSettings : templateSettings.Settings.VerticalAnalysisSettings;

            Entity segment = null;
            bool bReverse = false;
            using (DBTransaction tr = entityId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Entity ent = tr.GetObject(entityId, OpenMode.ForRead) as Entity;
                    // EntityToBase turns the picked entity into a base entity, using the clicked
                    // point.
                    segment = StaticCrossPlatform._sCrossPlatform.EntityToBase(ent, clickedPoint);

                    if (segment != null && segment is Curve && !(segment is Circle))
                    {
                        // The curve is reversed when the click lies nearer its end, so the path
                        // runs from the clicked end. For example, a start 10 units and an end 2
                        // units from the click cause a reversal, recorded in bReverse. Circles are
                        // never reversed.
                        if (((Curve)segment).StartPoint.DistanceTo(clickedPoint) > ((Curve)segment).EndPoint.DistanceTo(clickedPoint))
                        {
                            ((Curve)segment).ReverseCurve(); //reverse curve
                            bReverse = true;
                        }
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }

            // Anything that is not a curve is rejected with a message on the active document.
            if (segment == null || !(segment is Curve)) //polyline-arc-spline-line
            {
                Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                doc.Editor.WriteMessage(Environment.NewLine + MiteroUiStrings.Instance().SweptPathPathSelectionRejectPrompt);
                return;
            }

            // An offset whose size is within Epsilon is ignored. Otherwise the offset curve is
            // used only when exactly one comes back; any other count leaves the segment as it is.
            if (Math.Abs(entityOffset) > MiteroStaticWindowsAndVaribles.Epsilon)
            {
                DBObjectCollection offsetCurves = ((Curve)segment).GetOffsetCurves(entityOffset);

                if (offsetCurves.Count == 1)
                    segment = offsetCurves[0] as Entity;
            }

            EDrawingUnits drawingUnits = (EDrawingUnits)templateSettings.Settings.DrawingUnits;

            double scaleFactor = MiteroUtils.ScaleFactor(vehicleUnits == ELibraryUnits.LU_Si, drawingUnits);

            // The path is scaled by the inverse factor about its own start point. With factor
            // 1000, a 5000-unit line becomes 5 units long and keeps its start point.
            segment.TransformBy(Matrix3d.Scaling(1.0 / scaleFactor, ((Curve)segment).StartPoint));

            ObjectId sweptPathId = ObjectId.Null;
            using (DBTransaction tr = entityId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd kbSweptPathEntity = MiteroCommands.CreateNewSweptPathEntity(tr, entityId.Database, eSweptPathType,
                        vehicleUnits);

                    // The interpolate bit is cleared from the template's analysis type before
                    // initialize; all other bits are kept.
                    int flags = (int)kbSweptPathEntity.analysisType();

                    if ((flags & (int)EAnalysisType.AT_Interpolate) != 0)
                        flags &= ~(int)EAnalysisType.AT_Interpolate; // Set off

                    kbSweptPathEntity.setAnalysisType((EAnalysisType)flags);

                    kbSweptPathEntity.initialize(segment, templateSettings.Settings.VehicleStep,
                        templateSettings.Settings.VehicleSpeed, miteroVehicleMgd, eSweptPathType, vehicleUnits, drawingUnits);

                    kbSweptPathEntity.SetDatabaseDefaults(entityId.Database);

                    // The source entity, offset and reversal are stored on the new entity along
                    // with the path geometry.
                    kbSweptPathEntity.setGuidedPathId(entityId);
                    kbSweptPathEntity.setGuidedPathOffset(entityOffset);
                    kbSweptPathEntity.setIsGuidedPathReversed(bReverse);
                    
                    sweptPathId = MiteroUtils.AddToModelSpace(tr, entityId.Database, kbSweptPathEntity);

                    // Returning here still runs the finally block, so the transaction is
                    // committed.
                    if (!sweptPathId.IsValid)
                        return;
                }
                finally
                {
                    tr.Commit();
                }
            }

            if (sweptPathId.IsValid && sweptPathId.Database.Saveproxygraphics == 0)
                sweptPathId.Database.Saveproxygraphics = 1;

            return;
        }
        
        /// <summary>
        /// Uses the implied or user-picked swept path and opens the clash dialog with the main
        /// window as owner.
        /// </summary>
        public static void DefineClashes()
        {
            MiteroInitialize.Initialize();

            ObjectId sweptPathId = MiteroUtils.SelectImpliedSweptPathEntity();

            if (!sweptPathId.IsValid)
                return;

            DefineClashesDialogOpen(sweptPathId, false);
        }

        /// <summary>
        /// Opens the clash-detection dialog for a swept path, choosing vertical or horizontal
        /// settings from generator 0. The owner is the simulation dialog when isSimulation is set
        /// and the main application window otherwise.
        /// </summary>
        public static void DefineClashesDialogOpen(ObjectId sweptPathId, bool isSimulation)
        {
            if (!sweptPathId.IsValid || sweptPathId.IsErased)
                return;

            bool isVertical = false;

            using (DBTransaction tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var kbPath = tr.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;

                    if (kbPath == null)
                        return;

                    // A path without generators is treated as horizontal.
                    if (kbPath.generatorsCount() > 0 && kbPath.generatorInfo(0).IsVertical)
                        isVertical = true;
                }
                finally
                {
                    tr.Commit();
                }
            }

            try
            {
                MiteroContextClashSettingsBase settingData = isVertical ? new MiteroClashVerticalSettingsData()
                    : new MiteroClashHorizontalSettingsData();
                // The entity's OldIdPtr becomes the settings Id before FromZenvaNexClashOperations
                // is called.
                settingData.Id = (ulong)sweptPathId.OldIdPtr;
                settingData.FromZenvaNexClashOperations();

                ClashDetectionDialog dialog = new ClashDetectionDialog(settingData);
                // ShowWindow takes the owner handle and the dialog. Any exception while building
                // or showing the dialog is discarded, and the method returns normally.
                MiteroStyleGlobals.Msgservice.ShowWindow(
                    isSimulation ? WindowsEx.Handle(MiteroStaticWindowsAndVaribles.SimulationDialog) : Bricscad.ApplicationServices.Application.MainWindow.Handle,
                    dialog);
            }
            catch
            { }
        }
    }
}
