/*
 * Runs an interactive swept-path drive simulation in the active CAD drawing, paired with a
 * modeless WPF assistant window. Each of the three doit overloads builds a simulation context and
 * stores it, along with the window, in static fields of MiteroStaticWindowsAndVaribles; those
 * fields are the shared state and stop a second session from starting. A new simulation first
 * drags a vehicle into position and then drags again from that point, while continuing an existing
 * swept-path entity skips both drags. DriveSimulation then loops over editor drags, adding a
 * generator for each accepted drive and handling keywords, and CloseDialog finally releases the
 * window and the context.
 */
using System.Linq;
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Mitero.UIContext.Dummy;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IServices;
using Mitero.UIContext.Models;
using BrimeRix.ACADLib;
using VelvoTix;
using UiConnector.NorbeLio;
using UiConnector.Settings;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Controls.Dialogs;
using Mitero.SweptPathUI.Dialogs.SimulationAssistant;
using Mitero.UIContext;
using Mitero.UIContext.Resources;
using Teigha.Geometry;
using System.Windows.Controls;
using Teigha.DatabaseServices;
using Datatable = System.Data.DataTable;
using MiteroIcons = Mitero.UIContext.Resources.Icons;
using System;
using Teigha.Colors;
using System.Collections.Generic;

namespace UiConnector
{
    public class SimulationWpfDialogController
    {

        /// <summary>
        /// Vehicle state the next drive starts from. The placement drags set it, DriveSimulation
        /// replaces it with the last step of each accepted or undone drive, and it stays null until
        /// one of these runs.
        /// </summary>
        private MiteroDynamicVehicleMgd BeginDynamicVehicle { get; set; } = null;
        #region Initializations

        /// <summary>
        /// Default Dialog Control Constructor
        /// </summary>
        public SimulationWpfDialogController()
        {
            // Runs the shared initialization once per controller, before any doit overload reads
            // the library and template globals.
            MiteroInitialize.Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts a new simulation with the default vehicle: it resolves library, vehicle and
        /// combination, builds the context, shows the window and asks for two drags before driving.
        /// Returns false, without opening the window, when a session is already open or any lookup
        /// fails. Once the window is open, a cancelled drag closes it before returning false.
        /// </summary>
        public bool doit()
        {
            var acdoc = Application.DocumentManager.MdiActiveDocument;

            // A non-null dialog marks a running session: RunDialog sets it and CloseDialog clears
            // it, so a second call exits here.
            if (MiteroStaticWindowsAndVaribles.SimulationDialog != null)
                return false;

            // A non-null result means the demo vehicle is in use. Later it triggers the demo
            // prompt and hides the library button.
            var deafualtVehicle = MiteroUiUtils.CreateDemoVehicleIfNeeded();

            var libService = new MiteroUiLibraryService(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory);

            if (libService == null)
                return false;

            var libraries = libService.GetLibraries();

            if (libraries == null || libraries.Count() == 0)
                return false;

            // FindDefaultVehicle yields indices into the global library collection, not into the
            // libraries list fetched above. The model vehicle is read from that collection, and
            // its id then fetches the service's own vehicle record.
            if (!MiteroUiUtils.FindDefaultVehicle(out int libIndex, out int vehicleIndex))
                return false;

            var library = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(libIndex);

            var modelVehicle = library.vehicleAt(vehicleIndex);

            var vehicle = libService.GetVehicle(modelVehicle.id());

            if (vehicle == null)
                return false;

            ICombinationUnit combination = null;

            // Each pass asks for the same combination id, so the loop stops at the first non-null
            // result. The combination stays null when the list is empty or nothing is found, and
            // the method then returns false.
            foreach (var lib in libraries)
            {
                combination = libService.GetCombination(vehicle.CombinationUnitId);
                if (combination != null)
                {
                    break;
                }
            }

            if (combination == null)
                return false;

            // The current template supplies the default speed and the vehicle color used by both
            // jigs.
            var to = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            // The context is stored globally so that the window, CloseDialog and DriveSimulation
            // all reach the same instance. The first jig starts at the world origin in the
            // library's units.
            MiteroStaticWindowsAndVaribles.SimulationContext = new MiteroUiSimulationAssistantContext(combination, MiteroGlobalVehicleLibraryCollection.LibraryCollection, to.Settings.VehicleSpeed)
            {
                LibService = libService,
                MiteroVehicleMgd = modelVehicle,
                WorkingDocument = acdoc,
                MiteroPositionJig = new JigVehicleStartPosition(modelVehicle, Point3d.Origin, false, true, false, library.units()) { VehicleColor = MiteroUtils.ColorFromTrueColor(to.Settings.HorizontalAnalysisSettings.VehicleColor) }
            };

            if (deafualtVehicle != null)
                MiteroUiUtils.DemoModeDialogTrigger();

            // The window opens with its controls disabled during placement and is re-enabled only
            // after both drags succeed. Focus then moves back to the drawing window before the
            // first drag.
            RunDialog(MiteroStaticWindowsAndVaribles.SimulationContext, libService);
            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled(false);
            MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(deafualtVehicle == null);
            MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Window.Focus();

            var posResult = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig);

            // A keyword answer to the placement drag switches to continuing an existing swept
            // path: the window is closed, the user picks an entity, and the entity overload
            // reopens the window. CloseDialog must run first because that overload refuses to
            // start while a dialog is registered. An invalid pick returns false.
            if (posResult.Status == PromptStatus.Keyword)
            {
                MiteroStaticWindowsAndVaribles.SimulationContext.CancelCommandTrigger = false;
                CloseDialog();

                var sp = MiteroUtils.SelectSweptPathEntity();
                if (!sp.IsValid)
                    return false;

                return doit(sp);
            }

            // Any other non-OK status, such as a cancel, ends the session and closes the window.
            if (posResult.Status != PromptStatus.OK)
            {
                CloseDialog();
                return false;
            }

            // The library button is turned off once a position is accepted. The second jig starts
            // at the front wheelbase point reached in the first drag, with its second flag set,
            // and uses the same color and units.
            MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(false);
            var dirJig = new JigVehicleStartPosition(
                MiteroStaticWindowsAndVaribles.SimulationContext.MiteroVehicleMgd,
                MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig.DynamicVehicle.frontWheelbasePosition(),
                true, true, false, library.units())
            {
                VehicleColor = MiteroUtils.ColorFromTrueColor(to.Settings.HorizontalAnalysisSettings.VehicleColor)
            };

            posResult = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(dirJig);
            if (posResult.Status != PromptStatus.OK)
            {
                CloseDialog();
                return false;
            }

            // Both drags succeeded, so the controls come back on and the second jig's vehicle
            // becomes the start state. ObjectId.Null makes DriveSimulation create a new entity.
            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled(true);

            BeginDynamicVehicle = dirJig.DynamicVehicle;

            DriveSimulation(ObjectId.Null);
            return true;
        }

        /// <summary>
        /// Continues an existing simulation entity. It rebuilds the library service and collection
        /// from the entity, restores speed and the clash setting from its data, then drives from
        /// its last step without any placement drags. Returns false when a session is open, the
        /// entity is not a simulation, or a lookup fails.
        /// </summary>
        public bool doit(ObjectId spEntityId)
        {
            if (MiteroStaticWindowsAndVaribles.SimulationDialog != null)
                return false;


            var acdoc = MiteroUtils.DocFromDb(spEntityId.Database);

            // Non-simulation entities are rejected with a message on that document's command line.
            if (!MiteroUtils.IsSimulation(spEntityId))
            {
                acdoc.Editor.WriteMessage(Environment.NewLine + MiteroUiStrings.Instance().SweptPathContinueRejectPrompt);
                return false;
            }

            ILibraryService libService = null;
            MiteroVehicleLibraryCollectionMgd collection = null;

            // The helper fills both ref arguments. A false return ends the method before any
            // context or window exists, and the vehicle is later taken from library 0, vehicle 0
            // of the returned collection.
            if (!MiteroUiUtils.CreateSingleLibraryServiceAndCollection(spEntityId, ref libService, ref collection))
                return false;

            var to = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            // Template speed is the fallback. It is replaced by the last generator's stored speed
            // when that is positive, converted by KilometersPerHour for metric units and
            // MilesPerHour otherwise.
            double speed = to.Settings.VehicleSpeed;

            bool clashesEnabled = false;
            // This transaction is read-only. Commit in finally ends it even when a read throws,
            // and the exception still propagates afterwards.
            using (var trans = spEntityId.Database.TransactionManager.StartTransaction())
            {

                try
                {
                    var dbObject = trans.GetObject(spEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // The last generator holds the most recent drive; with three generators this
                    // reads index 2.
                    var index = dbObject.generatorsCount() - 1;
                    var generator = dbObject.generatorInfo(index);

                    if (generator.Speed > 0)
                    {
                        speed = generator.LibraryUnits == ELibraryUnits.Metric ?
                            VelvoTix.MiteroUtils.KilometersPerHour(generator.Speed) :
                            VelvoTix.MiteroUtils.MilesPerHour(generator.Speed);
                    }

                    // The entity's clash flag is applied to the window once it opens.
                    clashesEnabled = dbObject.clashesEnabled();
                }
                finally
                {
                    trans.Commit();
                }
            }


            var modelVehicle = collection.vehicleLibraryAt(0).vehicleAt(0);
            var vehicle = libService.GetVehicle(modelVehicle.id());
            if (vehicle == null)
                return false;

            var libraries = libService.GetLibraries();
            var combination = libService.GetCombination(vehicle.CombinationUnitId);
            if (combination == null)
                return false;


            // Unlike the new-path overloads, this sets no position jig, since DriveSimulation
            // starts from the entity's last step.
            MiteroStaticWindowsAndVaribles.SimulationContext = new MiteroUiSimulationAssistantContext(combination, collection, speed)
            {
                LibService = libService,
                MiteroVehicleMgd = modelVehicle,
                WorkingDocument = acdoc,
            };

            RunDialog(MiteroStaticWindowsAndVaribles.SimulationContext, MiteroStaticWindowsAndVaribles.SimulationContext.LibService);
            // Controls are enabled at once because there are no placement drags to wait for.
            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled(true);
            MiteroStaticWindowsAndVaribles.SimulationContext.EnableClashDetection(clashesEnabled);
            MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Window.Focus();
            DriveSimulation(spEntityId);

            return true;
        }

        /// <summary>
        /// Starts a new simulation from a combination chosen by the caller. When a demo vehicle is
        /// needed, the demo combination replaces the argument; otherwise the vehicle is built from
        /// the combination through the service. Placement and keyword handling then follow the
        /// parameterless overload.
        /// </summary>
        public bool doit(ICombinationUnit combinationUnit, ILibraryService libService)
        {
            var dummyVehicle = MiteroUiUtils.CreateDemoVehicleIfNeeded();
            if (dummyVehicle == null)
            {
                dummyVehicle = MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(combinationUnit, libService, out int _, out int _);
            }
            else
                combinationUnit = MiteroUiUtils.DemoModeCombinationUnit(libService);

            // If either lookup fails, the method stops here before any context or window exists.
            if (dummyVehicle == null || combinationUnit == null)
                return false;

            var globalTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
            var document = Application.DocumentManager.MdiActiveDocument;
            // The collection is read from the service cast to MiteroUiLibraryService, and the jig
            // uses the units of the vehicle's parent library.
            MiteroStaticWindowsAndVaribles.SimulationContext = new MiteroUiSimulationAssistantContext(combinationUnit, (libService as MiteroUiLibraryService).MiteroVehicleLibraryCollectionMgd, globalTemplate.Settings.VehicleSpeed)
            {
                LibService = libService,
                MiteroVehicleMgd = dummyVehicle,
                WorkingDocument = document,
                MiteroPositionJig = new JigVehicleStartPosition(dummyVehicle, Point3d.Origin, false, true, false, dummyVehicle.Parent.units()) { VehicleColor = MiteroUtils.ColorFromTrueColor(globalTemplate.Settings.HorizontalAnalysisSettings.VehicleColor) }
            };

            // Demo mode is checked again here, and again for the library button, rather than
            // reusing dummyVehicle, which at this point may hold the non-demo vehicle.
            if (MiteroUiUtils.CreateDemoVehicleIfNeeded() != null)
                MiteroUiUtils.DemoModeDialogTrigger();

            RunDialog(MiteroStaticWindowsAndVaribles.SimulationContext, libService);
            MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(MiteroUiUtils.CreateDemoVehicleIfNeeded() == null);
            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled(false);
            MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Window.Focus();

            var posResult = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig);

            // As in the parameterless overload, a keyword switches to picking an existing swept
            // path after the window has been closed.
            if (posResult.Status == PromptStatus.Keyword)
            {
                MiteroStaticWindowsAndVaribles.SimulationContext.CancelCommandTrigger = false;
                CloseDialog();

                var sp = MiteroUtils.SelectSweptPathEntity();
                if (!sp.IsValid)
                    return false;

                return doit(sp);
            }

            if (posResult.Status != PromptStatus.OK)
            {
                CloseDialog();
                return false;
            }

            MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(false);
            // The second drag starts from the front wheelbase point placed above, and its vehicle
            // becomes the start state if the drag is accepted.
            var dirJig = new JigVehicleStartPosition(
                MiteroStaticWindowsAndVaribles.SimulationContext.MiteroVehicleMgd,
                MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig.DynamicVehicle.frontWheelbasePosition(),
                true, true, false, dummyVehicle.Parent.units())
            { VehicleColor = MiteroUtils.ColorFromTrueColor(globalTemplate.Settings.HorizontalAnalysisSettings.VehicleColor) };

            posResult = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(dirJig);
            if (posResult.Status != PromptStatus.OK)
            {
                CloseDialog();
                return false;
            }

            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled(true);

            BeginDynamicVehicle = dirJig.DynamicVehicle;

            DriveSimulation(ObjectId.Null);
            return true;
        }

        /// <summary>
        /// Loads wpf dialog
        /// </summary>
        private void RunDialog(ISimulationAssistantContext context, ILibraryService libraryService)
        {
            // The window is shown modeless using the CAD main window handle. The window reference
            // filled through ref becomes the session marker that every doit overload checks.
            var userControl = new SimulationAssistantDialog(context, libraryService);
            WindowDialog window = null;

            MiteroStyleGlobals.Msgservice.ShowWindowModless(Application.MainWindow.Handle, userControl, ref window);

            MiteroStaticWindowsAndVaribles.SimulationDialog = window;
        }

        /// <summary>
        /// Runs the drive loop for one swept-path entity, creating the entity first when kbEntityId
        /// is ObjectId.Null. Each pass builds a fresh JigDriveSimulation from BeginDynamicVehicle,
        /// drags it and acts on the result, while settings, speed and the keyword list carry over
        /// between passes. The loop ends on Cancel or None, after which an entity left without
        /// generators is erased and the window is closed.
        /// </summary>
        private void DriveSimulation(ObjectId kbEntityId)
        {
            ELibraryUnits libUnits = ELibraryUnits.Metric;

            MiteroGeneratorInfo genInfo = null;

            // Continuing an entity takes its units and drive data from the entity's last
            // generator; a new path takes its units from the start vehicle's library.
            if (kbEntityId.IsValid)
            {
                using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var kbObject = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        // With no generator there is no step to continue from, so the method
                        // returns before building any jig.
                        if (kbObject.generatorsCount() == 0)
                            return;

                        genInfo = kbObject.generatorInfo(kbObject.generatorsCount() - 1);
                        libUnits = genInfo.LibraryUnits;
                    }
                    finally
                    {
                        trans.Commit();
                    }
                }
            }
            else
            {
                libUnits = BeginDynamicVehicle.vehicle().Parent.units();
            }



            var globalTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
            // libUnits already holds the generator's units for an existing entity, so both
            // branches of this choice agree with it.
            JigDriveSimulation.JigDriveSimulationSettings kbSettings = new JigDriveSimulation.JigDriveSimulationSettings(globalTemplate.Settings,
                !kbEntityId.IsValid ? BeginDynamicVehicle.vehicle().Parent.units() : libUnits);

            // Slot order matters: index 0 is the drive-direction toggle and index 1 the spiral
            // toggle. Both slots are rewritten by position below and set to an empty string when
            // not applicable.
            List<string> keywords = new List<string> {
                MiteroUiStrings.Instance().SimulationReverseKeyward,
                MiteroUiStrings.Instance().SimulationSpiralLessKeyward,
                MiteroUiStrings.Instance().SimulationUndoKeyward,
                MiteroUiStrings.Instance().SimulationClashKeyward,
                MiteroUiStrings.Instance().SimulationClashOn,
                MiteroUiStrings.Instance().SimulationClashOff
             };

             // The origin is the start vehicle's front wheelbase point; for a continued entity it
             // is replaced by the first step of the first generator. It anchors the clash setup
             // and the preview scaling.
             Teigha.Geometry.Point3d origin = BeginDynamicVehicle != null ? BeginDynamicVehicle.frontWheelbasePosition() : Teigha.Geometry.Point3d.Origin;

            using (var trans = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd kbNewEntity = null;
                    if (!kbEntityId.IsValid)
                    {
                        // A new simulation entity is created in the library units, supplies its
                        // linetype to the settings and is added to model space. From here on
                        // kbEntityId is valid, so every later transaction and the final cleanup
                        // use it.
                        kbNewEntity = MiteroCommands.CreateNewSweptPathEntity(trans, MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Database, ESweptPathType.eSimulation, kbSettings.LibraryUnits);
                        kbSettings.SetLinetypeFromEntity(kbNewEntity);
                        kbEntityId = MiteroUtils.AddToModelSpace(trans, MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Database, kbNewEntity);
                    }
                    else
                    {
                        kbNewEntity = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        // Settings are loaded from the entity, and the drive resumes at the last
                        // step of the last generator. For example, with three generators whose
                        // last has ten steps, this is dynamicVehicleAt(2, 9).
                        kbSettings.SetDataFromEntity(kbNewEntity);

                        var index = kbNewEntity.generatorsCount() - 1;
                        var step = kbNewEntity.dynamicStepsCount(index) - 1;

                        BeginDynamicVehicle = kbNewEntity.dynamicVehicleAt(index, step);

                        // When the last step drove in reverse, the direction keyword is offered as
                        // forward, and the window shows the reverse drive.
                        if (genInfo.DriveDirection != EDriveDirection.eDriveForward)
                        {
                            keywords[0] = MiteroUiStrings.Instance().SimulationForwardKeyward;
                            keywords[1] = string.Empty;
                            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowToReverseDrive(true);
                        }

                        origin = kbNewEntity.dynamicVehicleAt(0, 0).frontWheelbasePosition();


                    }

                    // Clash operations are set up once before the loop, and again whenever the
                    // clash keywords change the entity.
                    kbSettings.InitializeClashOperations(trans, kbNewEntity, origin);
                }
                finally
                {
                    trans.Commit();
                }
            }

            // The turn-on-spot state defaults to the global TurnWheelsOnStopForward setting. A
            // continued entity instead uses its last generator, where having no spirals gives
            // true.
            bool isReverseWithoutSpirals = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.TurnWheelsOnStopForward;
            if (genInfo != null)
                isReverseWithoutSpirals = !genInfo.HasSpirals;

            // Only while the direction slot still offers Reverse, that is while driving forward,
            // is the spiral slot set to the opposite of the current state: Spiral when spirals are
            // off, SpiralLess otherwise. The command-line flag is cleared while the window updates
            // and then set to true, not back to its previous value.
            if (keywords[0] == MiteroUiStrings.Instance().SimulationReverseKeyward)
            {
                keywords[1] = isReverseWithoutSpirals ? MiteroUiStrings.Instance().SimulationSpiralKeyward : MiteroUiStrings.Instance().SimulationSpiralLessKeyward;
                MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = false;
                MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowTurnOnSpot(isReverseWithoutSpirals);
                MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = true;
            }

            // A vehicle without reverse drive loses the direction keyword, and the Length checks
            // later keep that slot empty.
            if (!BeginDynamicVehicle.vehicle().isReverseDriveApplicable())
                keywords[0] = string.Empty;

            PromptStatus result = PromptStatus.OK;
            do
            {

                // Each pass builds a new jig, so the settings are copied into it from kbSettings
                // rather than kept from the previous jig.
                MiteroStaticWindowsAndVaribles.SimulationContext.MiteroSimulationJig = new JigDriveSimulation(BeginDynamicVehicle)
                {
                    Origin = origin,
                    DialogContext = MiteroStaticWindowsAndVaribles.SimulationContext,
                    KeywordsData = keywords,
                    VehicleEntities = new List<Curve>()
                };

                var acdoc = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument;
                var jig = MiteroStaticWindowsAndVaribles.SimulationContext.MiteroSimulationJig;

                MiteroUtils.CopyProperties(kbSettings, jig.Settings);
                // Speed and both turn predictions are pushed to the window so it shows the values
                // this pass uses.
                MiteroStaticWindowsAndVaribles.SimulationContext.SetTurnSpeed(kbSettings.Speed);
                MiteroStaticWindowsAndVaribles.SimulationContext.UpdateTurnSpeed(kbSettings.Speed);
                MiteroStaticWindowsAndVaribles.SimulationContext.UpdateForwardPrediction(kbSettings.TurnPredictionForward);
                MiteroStaticWindowsAndVaribles.SimulationContext.UpdateReversePrediction(kbSettings.TurnPredictionBackward);

                // The start vehicle's preview curves are recolored and scaled about the origin.
                // The scale factor depends on whether the library is metric and on the drawing
                // units.
                BeginDynamicVehicle?.draw(jig.VehicleEntities);
                double scale = VelvoTix.MiteroUtils.ScaleFactor(kbSettings.LibraryUnits == ELibraryUnits.Metric, kbSettings.DrawingUnits);
                foreach (var crv in jig.VehicleEntities)
                {
                    crv.Color = jig.Settings.VehicleColor;
                    crv.TransformBy(Matrix3d.Scaling(scale, origin));
                }

                var driveResult = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(jig);

                // An accepted drag without a generator adds nothing. In that case continue jumps
                // to the loop test with the previous status, which is never Cancel or None there,
                // so the drag repeats without the end-of-pass updates.
                if (driveResult.Status == PromptStatus.OK)
                {
                    if (jig.Generator == null)
                        continue;

                    // The document is locked for the write, and the analysis is generated on the
                    // generator before it is appended to the entity.
                    using (acdoc.LockDocument())
                    {
                        using (var trans = acdoc.Database.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                jig.Generator.generateAnalysis(EAnalysisType.eAnalysis_TDForcesMoments, 1, null);
                                var kbTarget = trans.GetObject(kbEntityId, OpenMode.ForWrite) as ZenvaNexEntityMgd;

                                if (kbTarget != null)
                                    kbTarget.addGenerator(jig.Generator);
                            }
                            finally
                            {
                                trans.Commit();
                            }
                        }
                    }

                    // The next drive starts at the new generator's last dynamic vehicle; with five
                    // vehicles that is index 4.
                    BeginDynamicVehicle = jig.Generator.dynamicVehicleAt(jig.Generator.dynamicVehiclesCount() - 1);
                }
                else if (driveResult.Status == PromptStatus.Keyword)
                {
                    // After the clash dialog returns, clash operations are rebuilt from a fresh
                    // read of the entity.
                    if (driveResult.StringResult == MiteroUiStrings.Instance().SimulationClashKeyward)
                    {
                        MiteroCommands.DefineClashesDialogOpen(kbEntityId, true);
                        using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                var kbObject = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                                if (kbObject != null)
                                {
                                    kbSettings.InitializeClashOperations(trans, kbObject, origin);
                                }
                            }
                            finally
                            {
                                trans.Commit();
                            }
                        }
                    }
                    else if (driveResult.StringResult == MiteroUiStrings.Instance().SimulationClashOn ||
                        driveResult.StringResult == MiteroUiStrings.Instance().SimulationClashOff)
                    {
                        // The flag is written under a document lock, the object is downgraded back
                        // to read, and clash operations are rebuilt with the new setting.
                        using (acdoc.LockDocument())
                        {
                            using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
                            {
                                try
                                {
                                    var kbObject = trans.GetObject(kbEntityId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                                    if (kbObject != null)
                                    {
                                        kbObject.setClashesEnabled(driveResult.StringResult == MiteroUiStrings.Instance().SimulationClashOn);
                                        kbObject.DowngradeOpen();
                                        kbSettings.InitializeClashOperations(trans, kbObject, origin);
                                    }
                                }
                                finally
                                {
                                    trans.Commit();
                                }
                            }
                        }

                    }

                    else if (driveResult.StringResult != MiteroUiStrings.Instance().SimulationUndoKeyward)
                    {
                        // This branch handles the direction and spiral keywords. A non-empty
                        // direction slot becomes Forward after Reverse and Reverse after any other
                        // keyword, so a spiral choice leaves it at Reverse.
                        if (jig.KeywordsData[0].Length > 0)
                            jig.KeywordsData[0] = driveResult.StringResult == MiteroUiStrings.Instance().SimulationReverseKeyward ? MiteroUiStrings.Instance().SimulationForwardKeyward : MiteroUiStrings.Instance().SimulationReverseKeyward;

                        bool isDirectionReverse = driveResult.StringResult == MiteroUiStrings.Instance().SimulationReverseKeyward || driveResult.StringResult == MiteroUiStrings.Instance().SimulationForwardKeyward;
                        bool isSpiralsReverse = driveResult.StringResult == MiteroUiStrings.Instance().SimulationSpiralLessKeyward || driveResult.StringResult == MiteroUiStrings.Instance().SimulationSpiralKeyward;
                        isReverseWithoutSpirals = false;
                        bool turnOnSpot = false;
                        // Trace: while driving forward the user picks Reverse, so the slot becomes
                        // Forward, the spiral slot is cleared, and turn-on-spot and reverse
                        // display are both set. Picking Forward instead returns turn-on-spot to
                        // the global setting. Picking SpiralLess sets it true and offers Spiral
                        // next.
                        if (jig.KeywordsData[0] == MiteroUiStrings.Instance().SimulationForwardKeyward)
                        {
                            jig.KeywordsData[1] = string.Empty;
                            isReverseWithoutSpirals = turnOnSpot = true;
                        }
                        else
                        {
                            if (isDirectionReverse)
                                isReverseWithoutSpirals = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.TurnWheelsOnStopForward;
                            else if (isSpiralsReverse)
                                isReverseWithoutSpirals = driveResult.StringResult == MiteroUiStrings.Instance().SimulationSpiralLessKeyward;

                            if (isDirectionReverse || isSpiralsReverse)
                                jig.KeywordsData[1] = isReverseWithoutSpirals ? MiteroUiStrings.Instance().SimulationSpiralKeyward : MiteroUiStrings.Instance().SimulationSpiralLessKeyward;
                        }

                        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowToReverseDrive(turnOnSpot);
                        // The command-line flag is saved, cleared while the window is updated, and
                        // restored afterwards.
                        var isUnlocked = MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline;
                        MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = false;
                        if (isSpiralsReverse)
                        {
                            // A spiral choice is written to the global path settings and saved, so
                            // it becomes the default read at the start of later drives.
                            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.TurnWheelsOnStopForward = driveResult.StringResult == MiteroUiStrings.Instance().SimulationSpiralLessKeyward;
                            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
                        }

                        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowTurnOnSpot(isReverseWithoutSpirals);
                        MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = isUnlocked;
                    }
                    else
                    {
                        // Undo does nothing when the entity has no generator; otherwise the object
                        // is upgraded to write and its last generator is removed.
                        using (acdoc.LockDocument())
                        {
                            using (var trans = acdoc.Database.TransactionManager.StartTransaction())
                            {
                                try
                                {
                                    var kbObject = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                                    if (kbObject.generatorsCount() != 0)
                                    {
                                        kbObject.UpgradeOpen();
                                        MiteroDynamicVehicleMgd kbFirstVehicle = null;
                                        // When only one generator remains, its first step is
                                        // cloned before removal, because afterwards the entity has
                                        // no step left to restart from.
                                        if (kbObject.generatorsCount() == 1)
                                        {
                                            var dynamicVehicle = kbObject.dynamicVehicleAt(0, 0);
                                            if (dynamicVehicle != null)
                                                kbFirstVehicle = MiteroUiUtils.CloneWithVehicle(dynamicVehicle);
                                        }

                                        if (kbObject.removeLastGenerator())
                                        {
                                            if (kbObject.generatorsCount() == 0)
                                            {
                                                // All drives are undone, so the drive restarts from
                                                // the cloned first vehicle.
                                                BeginDynamicVehicle = kbFirstVehicle;
                                            }
                                            else
                                            {
                                                // Otherwise the drive restarts from the last step of
                                                // the new last generator. For example, removing the
                                                // third of three generators resumes at
                                                // dynamicVehicleAt(1, steps - 1).
                                                var index = kbObject.generatorsCount() - 1;
                                                var step = kbObject.dynamicStepsCount(index) - 1;

                                                BeginDynamicVehicle = kbObject.dynamicVehicleAt(index, step);
                                                var generator = kbObject.generatorInfo(index);
                                                // Speed is restored only from a forward generator
                                                // with a positive stored speed, converted according
                                                // to its units.
                                                if (generator.DriveDirection != EDriveDirection.eDriveReverse && generator.Speed > 0)
                                                {
                                                    MiteroStaticWindowsAndVaribles.SimulationContext.Speed = generator.LibraryUnits == ELibraryUnits.Metric ?
                                                        VelvoTix.MiteroUtils.KilometersPerHour(generator.Speed) :
                                                        VelvoTix.MiteroUtils.MilesPerHour(generator.Speed);
                                                }

                                                // Keywords and window follow the restored generator.
                                                // A reverse generator shows Forward and empties the
                                                // spiral slot; a forward one shows Reverse and
                                                // offers the opposite of its spiral state.
                                                if (jig.KeywordsData[0].Length > 0)
                                                    jig.KeywordsData[0] = generator.DriveDirection == EDriveDirection.eDriveReverse ? MiteroUiStrings.Instance().SimulationForwardKeyward : MiteroUiStrings.Instance().SimulationReverseKeyward;
                                                if (generator.DriveDirection == EDriveDirection.eDriveReverse)
                                                    jig.KeywordsData[1] = string.Empty;
                                                else
                                                {
                                                    jig.KeywordsData[1] = generator.HasSpirals ? MiteroUiStrings.Instance().SimulationSpiralLessKeyward : MiteroUiStrings.Instance().SimulationSpiralKeyward;
                                                    MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowTurnOnSpot(!generator.HasSpirals);
                                                }

                                                MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowToReverseDrive(generator.DriveDirection == EDriveDirection.eDriveReverse);
                                            }

                                            jig.VehicleEntities?.Dispose();
                                        }
                                    }
                                }
                                finally
                                {
                                    trans.Commit();
                                }
                            }
                        }
                    }
                }

                // The status and the values changed during this pass are carried into the next
                // jig.
                result = driveResult.Status;
                kbSettings.Speed = MiteroStaticWindowsAndVaribles.SimulationContext.Speed;
                kbSettings.TurnPredictionForward = jig.Settings.TurnPredictionForward;
                kbSettings.TurnPredictionBackward = jig.Settings.TurnPredictionBackward;
                keywords = jig.KeywordsData;

            } while (result != PromptStatus.Cancel && result != PromptStatus.None);

            // After the loop, an entity left with no generators is erased, whether it was new and
            // never driven or fully undone.
            using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var kbObject = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (kbObject != null && kbObject.generatorsCount() == 0)
                    {
                        kbObject.UpgradeOpen();
                        kbObject.Erase();
                    }
                }
                finally
                {
                    trans.Commit();
                }
            }

            // The loop always runs at least once, so MiteroSimulationJig is set here; its
            // vehicle's steering-angle override is set to 0.
            MiteroStaticWindowsAndVaribles.SimulationContext.MiteroSimulationJig.MiteroDynamicVehicle.vehicle().overrideMaxSteeringAngle(0, ECalculatedRadiusOrAngle.eAngle);

            // PROXYGRAPHICS is raised from 0 to 1 so the drawing stores graphics for the custom
            // entity; any other value is kept.
            if (kbEntityId.IsValid && kbEntityId.Database.Saveproxygraphics == 0)
                kbEntityId.Database.Saveproxygraphics = 1;

            CloseDialog();
        }

        /// <summary>
        /// Removes created dialog reference and dispose it
        /// </summary>
        private void CloseDialog()
        {
            // The context is always cleared as well, even when no window is registered.
            if (MiteroStaticWindowsAndVaribles.SimulationDialog != null)
            {
                MiteroStaticWindowsAndVaribles.SimulationDialog.Close();
                MiteroStaticWindowsAndVaribles.SimulationDialog = null;
            }
            MiteroStaticWindowsAndVaribles.SimulationContext = null;
        }
        #endregion
    }
}
