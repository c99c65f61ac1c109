/*
 * Runs one interactive drive session that builds a swept path object, either new from a chosen
 * vehicle or continued from an existing one. Each doit overload resolves a vehicle and
 * combination, stores a shared context in the static
 * MiteroStaticWindowsAndVaribles.SimulationContext, shows the modeless assistant through
 * RunDialog, and then hands over to DriveSimulation. For a new path, two start-position drags come
 * first. DriveSimulation repeats a drive jig: each accepted drag appends a generator to the
 * entity, and each keyword goes to HandleKeywordInput for direction, spiral, clash or undo. The
 * BeginDynamicVehicle field carries the vehicle pose from one segment to the next. CloseDialog
 * clears the static dialog and context, and only then can a new session start.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Mitero;
using UiConnector.NorbeLio;
using UiConnector.Settings;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using VelvoTix;
using System;
using System.Collections.Generic;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System.Windows;
using System.Windows.Controls;
using Autodesk.AutoCAD.GraphicsInterface;
using System.Linq;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Mitero.WPF;
using Mitero.WPF.Controls.Dialogs;
using Mitero.SweptPathUI.Dialogs.SimulationAssistant;
using Mitero.UIContext.IDialogs;
using static UiConnector.JigDriveSimulation;

namespace UiConnector;

/// <summary>
/// Holds no session data of its own except BeginDynamicVehicle; everything the dialog and jigs
/// share goes through the static SimulationContext.
/// </summary>
public class SimulationWpfDialogController
{
    /// <summary>
    /// Start pose of the next drive segment. It is set by the second start drag, by loading the
    /// last step of an existing entity, after every accepted drag, and by undo. It stays null in
    /// the continue overload until DriveSimulation reads it from the entity.
    /// </summary>
    internal MiteroDynamicVehicleMgd BeginDynamicVehicle { get; set; }

    /// <summary>
    /// Initialization runs on construction, so every doit overload can assume it has already
    /// happened.
    /// </summary>
    public SimulationWpfDialogController()
    {
        MiteroInitialize.Initialize();
    }

    /// <summary>
    /// Starts a new path from the template's default vehicle. It returns false when a library,
    /// vehicle or combination cannot be found, or when a start drag is cancelled. It returns true
    /// once the drive loop has ended. A keyword during the first drag switches to continuing a
    /// selected existing path instead.
    /// </summary>
    public bool doit()
    {
        var doc = AcadApp.DocumentManager.MdiActiveDocument;

        // only one instance of the Dialog please
        if (MiteroStaticWindowsAndVaribles.SimulationDialog != null)
        {
            // SimulationDialog is reset only by CloseDialog, so a second call while a session is
            // open returns here without touching the running context.
            return false;
        }
        // A non-null result both triggers DemoModeDialogTrigger and hides the library button
        // further down.
        MiteroVehicleMgd vehicleWithOverriden = MiteroUiUtils.CreateDemoVehicleIfNeeded();

        var libService =
            new MiteroUiLibraryService(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings
                .LibraryDirectory);
        if (libService == null)
        {
            return false;
        }

        // An empty or null library list ends the call before any dialog or context exists, so
        // nothing needs closing.
        var libraries = libService.GetLibraries();
        if (libraries == null || libraries.Count() == 0)
        {
            return false;
        }

        // look for default vehicle in the templates
        if (!MiteroUiUtils.FindDefaultVehicle(out var vehicleLibNumber, out var vehicleUnitNumber))
        {
            // The out indices select the library and the unit inside the global vehicle library
            // collection.
            return false;
        }

        var vehicleLibraryMgd =
            MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(vehicleLibNumber);
        var vehicle = vehicleLibraryMgd.vehicleAt(vehicleUnitNumber);

        // The managed vehicle's id maps back to the library service's vehicle record, whose
        // CombinationUnitId selects the combination below.
        var selectedVehicle = libService.GetVehicle(vehicle.id());
        if (selectedVehicle == null)
        {
            return false;
        }

        ICombinationUnit combination = null;
        // The lookup uses only selectedVehicle.CombinationUnitId, and the loop stops at the first
        // non-null combination.
        foreach (var miteroLibrary in libraries)
        {
            combination = libService.GetCombination(selectedVehicle.CombinationUnitId);
            if (combination != null)
                break;
        }

        if (combination == null)
        {
            return false;
        }

        // fill context
        var currentTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
        // The context is stored statically so the dialog, the jigs (through DialogContext) and
        // later calls all reach the same object. The first position jig starts at the origin,
        // drawn in the template's vehicle color.
        MiteroStaticWindowsAndVaribles.SimulationContext = new MiteroUiSimulationAssistantContext(combination, MiteroGlobalVehicleLibraryCollection.LibraryCollection, currentTemplate.Settings.VehicleSpeed)
        {
            LibService = libService,
            MiteroVehicleMgd = vehicle,
            WorkingDocument = doc,
            MiteroPositionJig =
                new JigVehicleStartPosition(vehicle, Point3d.Origin, false, true, false,
                    vehicleLibraryMgd.units())
                    { VehicleColor = MiteroUtils.ColorFromTrueColor(currentTemplate.Settings.HorizontalAnalysisSettings.VehicleColor) }
        };

        if (vehicleWithOverriden != null)
            MiteroUiUtils.DemoModeDialogTrigger();

        // The dialog is shown before the drag so it is visible while the user places the vehicle.
        // Its controls stay disabled until the start pose is fixed.
        RunDialog(MiteroStaticWindowsAndVaribles.SimulationContext, libService);

        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled(false);
        MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(vehicleWithOverriden == null);

        // Focus goes back to the drawing window so the following Drag receives input instead of
        // the modeless dialog.
        MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Window.Focus();

        // drag
        var pr = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(
            MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig);
        // A keyword here means the user chose to continue an existing path. The dialog is closed,
        // which also nulls the context, and the session restarts through the ObjectId overload.
        // That overload reopens the dialog, and an invalid selection ends with false.
        if (pr.Status == PromptStatus.Keyword)
        {
            MiteroStaticWindowsAndVaribles.SimulationContext.CancelCommandTrigger = false;
            CloseDialog();
            ObjectId sweptPathEntityId = MiteroUtils.SelectSweptPathEntity();
            if (!sweptPathEntityId.IsValid)
                return false;

            return doit(sweptPathEntityId);
        }

        // Any other non-OK status, such as a cancel, closes the dialog and clears the context, so
        // the one-instance guard lets a later call through.
        if (pr.Status != PromptStatus.OK)
        {
            CloseDialog();
            return false;
        }

        // The library choice is locked once the first drag has placed the vehicle.
        MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(false);

        // The second drag starts from the front wheelbase position the first drag left behind. The
        // DynamicVehicle it produces becomes the start of the first drive segment.
        var jig = new JigVehicleStartPosition(MiteroStaticWindowsAndVaribles.SimulationContext.MiteroVehicleMgd,
                MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig.DynamicVehicle.frontWheelbasePosition(), true,
                true, false, vehicleLibraryMgd.units()) { VehicleColor = MiteroUtils.ColorFromTrueColor(currentTemplate.Settings.HorizontalAnalysisSettings.VehicleColor) };

        pr = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(jig);
        if (pr.Status != PromptStatus.OK)
        {
            CloseDialog();
            return false;
        }

        // The controls are enabled only after both start drags have succeeded.
        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled();

        BeginDynamicVehicle = jig.DynamicVehicle;

        // simulation drive
        DriveSimulation(ObjectId.Null);
        // True is returned however many segments were kept; an empty path has already been erased
        // inside DriveSimulation.
        return true;
    }

    /// <summary>
    /// Continues an existing swept path entity. It rejects entities that are not simulations,
    /// builds a single library service from the entity, and takes speed and clash state from the
    /// last generator. It then skips the placement drags and goes straight to the drive loop.
    /// </summary>
    public bool doit(ObjectId spEntityId)
    {
        // only one instance of the Dialog please
        if (MiteroStaticWindowsAndVaribles.SimulationDialog != null)
        {
            return false;
        }
        // The document comes from the entity's database rather than from the active document, so
        // the session works on the drawing that owns the entity.
        Document doc = MiteroUtils.DocFromDb(spEntityId.Database);

        if (!MiteroUtils.IsSimulation(spEntityId))
        {
            doc.Editor.WriteMessage(Environment.NewLine + MiteroUiStrings.Instance().SweptPathContinueRejectPrompt);
            return false;
        }

        ILibraryService libService = null;
        MiteroVehicleLibraryCollectionMgd libraryCollection = null;
        // Both refs are filled from the entity; the vehicle used later is always taken at index
        // 0,0 of that collection.
        if (!MiteroUiUtils.CreateSingleLibraryServiceAndCollection(spEntityId, ref libService, ref libraryCollection))
            return false;

        // The template speed is only a default; it is replaced only when the last generator stored
        // a positive speed.
        double speed = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate().Settings.VehicleSpeed;
        bool clashesEnabled = false;
        using (var trans = spEntityId.Database.TransactionManager.StartTransaction())
        {
            // The read-only transaction is committed in finally, so it ends whether or not reading
            // the entity throws.
            try
            {
                var sp = trans.GetObject(spEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                // The last generator is count minus one; for example, with three generators the
                // index is 2.
                uint genIndex = sp.generatorsCount() - 1;
                var genInfo = sp.generatorInfo(genIndex);
                if (genInfo.Speed > 0)
                {
                    // The stored speed is converted by library units: eMetric uses
                    // KilometersPerHour, and anything else uses MilesPerHour.
                    speed = genInfo.LibraryUnits == ELibraryUnits.eMetric
                        ? VelvoTix.MiteroUtils.KilometersPerHour(genInfo.Speed)
                        : VelvoTix.MiteroUtils.MilesPerHour(genInfo.Speed);
                }

                // The clash flag is applied to the dialog only after RunDialog has created it.
                clashesEnabled = sp.clashesEnabled();
            }
            finally
            {
                trans.Commit();
            }
        }

        MiteroVehicleMgd vehicle = libraryCollection.vehicleLibraryAt(0).vehicleAt(0);
        var selectedVehicle = libService.GetVehicle(vehicle.id());
        if (selectedVehicle == null)
        {
            return false;
        }

        var libraries = libService.GetLibraries();
        var combination = libService.GetCombination(selectedVehicle.CombinationUnitId);
        if (combination == null)
        {
            return false;
        }

        // fill context
        MiteroStaticWindowsAndVaribles.SimulationContext = new MiteroUiSimulationAssistantContext(combination, libraryCollection, speed)
        {
            LibService = libService,
            MiteroVehicleMgd = vehicle,
            WorkingDocument = doc
        };

        // This context has no position jig because no placement drag runs, so the controls are
        // enabled right after the dialog opens.
        RunDialog(MiteroStaticWindowsAndVaribles.SimulationContext, MiteroStaticWindowsAndVaribles.SimulationContext.LibService);

        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled();
        // The clash state read from the entity is pushed into the now-visible dialog.
        MiteroStaticWindowsAndVaribles.SimulationContext.EnableClashDetection(clashesEnabled);
        MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Window.Focus();

        // simulation drive
        DriveSimulation(spEntityId);
        return true;
    }

    /// <summary>
    /// Opens the assistant dialog handling a selected combination AND a new swept path object specified through interactive method
    /// </summary>
    public bool doit(ICombinationUnit combinationUnit, ILibraryService libService)
    {
        // When a vehicle is returned here, it replaces both the vehicle and the combination passed
        // in. Otherwise the vehicle is resolved from the given combination through the library
        // service.
        MiteroVehicleMgd selectedVehicleMgd = MiteroUiUtils.CreateDemoVehicleIfNeeded();
        if (selectedVehicleMgd == null)
        {
            selectedVehicleMgd = MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(combinationUnit, libService, out int firstLibNum, out int firstUnitNum);
        }
        else
            combinationUnit = MiteroUiUtils.DemoModeCombinationUnit(libService);

        // Either lookup failing returns false before any context or dialog exists.
        if (selectedVehicleMgd == null || combinationUnit == null)
            return false;

        var currentTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();
        // The context below casts libService to MiteroUiLibraryService to reach its vehicle
        // collection, so any other ILibraryService implementation throws InvalidCastException
        // here.
        Document doc = AcadApp.DocumentManager.MdiActiveDocument;

        // fill context
        MiteroStaticWindowsAndVaribles.SimulationContext = new MiteroUiSimulationAssistantContext(combinationUnit, ((MiteroUiLibraryService)libService).MiteroVehicleLibraryCollectionMgd, currentTemplate.Settings.VehicleSpeed)
        {
            LibService = libService,
            MiteroVehicleMgd = selectedVehicleMgd,
            WorkingDocument = doc,
            MiteroPositionJig = new JigVehicleStartPosition(selectedVehicleMgd, Point3d.Origin, false, true, false, selectedVehicleMgd.Parent.units()) { VehicleColor = MiteroUtils.ColorFromTrueColor(currentTemplate.Settings.HorizontalAnalysisSettings.VehicleColor) }
        };

        // A non-null result triggers DemoModeDialogTrigger here and hides the library button after
        // the dialog opens.
        if (MiteroUiUtils.CreateDemoVehicleIfNeeded() != null)
            MiteroUiUtils.DemoModeDialogTrigger();

        RunDialog(MiteroStaticWindowsAndVaribles.SimulationContext, libService);

        MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(MiteroUiUtils.CreateDemoVehicleIfNeeded() == null);
        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled(false);
        MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Window.Focus();

        // drag
        var pr = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig);
        // As in the parameterless overload, a keyword closes this dialog and restarts the session
        // on a selected existing entity.
        if (pr.Status == PromptStatus.Keyword)
        {
            CloseDialog();
            ObjectId sweptPathEntityId = MiteroUtils.SelectSweptPathEntity();
            if (!sweptPathEntityId.IsValid)
                return false;

            return doit(sweptPathEntityId);
        }

        if (pr.Status != PromptStatus.OK)
        {
            CloseDialog();
            return false;
        }

        MiteroStaticWindowsAndVaribles.SimulationContext.SetEnableShowLibrary(false);

        // The units for the second jig come from the vehicle's parent library, as the first jig's
        // did.
        var jig = new JigVehicleStartPosition(MiteroStaticWindowsAndVaribles.SimulationContext.MiteroVehicleMgd,
                MiteroStaticWindowsAndVaribles.SimulationContext.MiteroPositionJig.DynamicVehicle.frontWheelbasePosition(), true,
                true, false, selectedVehicleMgd.Parent.units()) { VehicleColor = MiteroUtils.ColorFromTrueColor(currentTemplate.Settings.HorizontalAnalysisSettings.VehicleColor) };
        pr = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Editor.Drag(jig);
        if (pr.Status != PromptStatus.OK)
        {
            CloseDialog();
            return false;
        }

        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowControlsEnabled();

        BeginDynamicVehicle = jig.DynamicVehicle;

        // simulation drive
        DriveSimulation(ObjectId.Null);
        return true;
    }

    /// <summary>
    /// Creates the WPF view and shows it modeless, owned by the AutoCAD main window. The returned
    /// WindowDialog is stored statically; it is what the one-instance guard checks and what
    /// CloseDialog closes.
    /// </summary>
    private void RunDialog(ISimulationAssistantContext context, ILibraryService libraryService)
    {
        var dialogView = new SimulationAssistantDialog(context, libraryService);
        WindowDialog winDialog = null;
        MiteroStyleGlobals.Msgservice.ShowWindowModless(AcadApp.MainWindow.Handle, dialogView, ref winDialog);
        MiteroStaticWindowsAndVaribles.SimulationDialog = winDialog;
    }

    /// <summary>
    /// Main drive loop. It first works out library units, creating or opening the path entity and
    /// setting up clash operations. It then repeats drag jigs until None or Cancel, erases the
    /// entity if no generator was kept, and finally closes the dialog.
    /// </summary>
    internal void DriveSimulation(ObjectId kbEntityId)
    {
        Autodesk.AutoCAD.EditorInput.PromptStatus pStatus = PromptStatus.OK;
        ELibraryUnits unitsType = ELibraryUnits.eMetric;
        MiteroGeneratorInfo genInfo = null;
        // For an existing entity, the last generator supplies the units and, later, the drive
        // direction and spiral state. An entity with no generators returns before any drive
        // starts.
        if (kbEntityId.IsValid)
        {
            using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swepPath = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swepPath.generatorsCount() == 0)
                    {
                        return;
                    }
                    genInfo = swepPath.generatorInfo(swepPath.generatorsCount() - 1);
                    unitsType = genInfo.LibraryUnits;
                }
                finally
                {
                    trans.Commit();
                }
            }
        }
        else
        {
            // For a new path, the units come from the library that owns the start vehicle.
            unitsType = BeginDynamicVehicle.vehicle().Parent.units();
        }

        var currentTemplateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate().Settings;
        // New paths use the start vehicle's library units, and existing ones use the last
        // generator's units.
        var settings = new JigDriveSimulationSettings(currentTemplateSettings, !kbEntityId.IsValid ? BeginDynamicVehicle.vehicle().Parent.units() : unitsType);

        // Slot order matters: index 0 holds the direction keyword (Reverse, Forward, or empty),
        // and index 1 holds the spiral toggle. HandleKeywordInput and undo rewrite only these two
        // slots.
        List<string> keywordsData = new List<string>()
        {
            MiteroUiStrings.Instance().SimulationReverseKeyward, MiteroUiStrings.Instance().SimulationSpiralLessKeyward, MiteroUiStrings.Instance().SimulationUndoKeyward, MiteroUiStrings.Instance().SimulationClashKeyward, MiteroUiStrings.Instance().SimulationClashOn, MiteroUiStrings.Instance().SimulationClashOff
        };

        // The origin is the start vehicle's front wheelbase position. For an existing path it is
        // replaced by the first step of the first generator. It serves as the scaling base and the
        // clash origin.
        Point3d origin = BeginDynamicVehicle != null ? BeginDynamicVehicle.frontWheelbasePosition() : Point3d.Origin;

        using (var trans = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Database.TransactionManager.StartTransaction())
        {
            try
            {
                ZenvaNexEntityMgd pathObject = null;
                if (!kbEntityId.IsValid)
                {
                    // The new entity gets the settings' units and is added to model space. From
                    // then on kbEntityId is valid, so the rest of the method treats new and
                    // existing paths alike.
                    pathObject = MiteroCommands.CreateNewSweptPathEntity(trans, MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Database, ESweptPathType.eHorizontalSweptPath, settings.LibraryUnits);

                    //new drive assistant, match linetype and lintetype scale with the curent object linetype and linetype scalefactor
                    settings.SetLinetypeFromEntity(pathObject);

                    kbEntityId = MiteroUtils.AddToModelSpace(trans, MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument.Database, pathObject);
                }
                else
                {
                    pathObject = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // Settings are taken from the entity, and the next start is the last step of
                    // the last generator. For example, with two generators and five steps in the
                    // last, this reads dynamicVehicleAt(1, 4).
                    settings.SetDataFromEntity(pathObject);
                    uint lastGenerator = pathObject.generatorsCount() - 1;
                    uint lastDynamicVehicle = pathObject.dynamicStepsCount(lastGenerator) - 1;

                    BeginDynamicVehicle = pathObject.dynamicVehicleAt(lastGenerator, lastDynamicVehicle);
                    // When the last generator was not driving forward, slot 0 offers Forward, so
                    // the user can switch back, and the window shows the reverse drive.
                    if (genInfo.DriveDirection != EDriveDirection.eDriveForward)
                    {
                        keywordsData[0] = MiteroUiStrings.Instance().SimulationForwardKeyward;
                        keywordsData[1] = string.Empty;
                        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowToReverseDrive(true);
                    }
                    origin = pathObject.dynamicVehicleAt(0, 0).frontWheelbasePosition();
                }

                settings.InitializeClashOperations(trans, pathObject, origin);
            }
            finally
            {
                trans.Commit();
            }
        }

        // Turn on spot defaults to the global setting; for an existing path it is the inverse of
        // the last generator's HasSpirals.
        bool currentTurnOnSpot = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.TurnWheelsOnStopForward;
        if (genInfo != null)
            currentTurnOnSpot = !genInfo.HasSpirals;

        // The spiral slot is filled only while slot 0 offers Reverse, that is, while driving
        // forward. It offers the opposite of the current mode: turn on spot shows the spiral
        // keyword, and otherwise the spiral-less one.
        if (keywordsData[0] == MiteroUiStrings.Instance().SimulationReverseKeyward)
        {
            keywordsData[1] = currentTurnOnSpot ? MiteroUiStrings.Instance().SimulationSpiralKeyward : MiteroUiStrings.Instance().SimulationSpiralLessKeyward;

            // The flag is lowered only while SetWindowTurnOnSpot runs and is then left true,
            // whereas HandleKeywordInput restores the value it saved.
            MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = false;
            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowTurnOnSpot(currentTurnOnSpot);
            MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = true;
        }

        // A vehicle without reverse drive gets an empty direction slot; HandleKeywordInput checks
        // the slot's length before toggling it.
        if (!BeginDynamicVehicle.vehicle().isReverseDriveApplicable())
            keywordsData[0] = string.Empty;

        pStatus = PromptStatus.OK;
        // Each pass builds a fresh jig from the current BeginDynamicVehicle. An OK drag appends a
        // segment and a keyword is handled, and both lead to another pass. Only None or Cancel
        // ends the loop.
        do
        {
            MiteroStaticWindowsAndVaribles.SimulationContext.MiteroSimulationJig =
                new JigDriveSimulation(BeginDynamicVehicle)
                {
                    Origin = origin,
                    DialogContext = MiteroStaticWindowsAndVaribles.SimulationContext,
                    KeywordsData = keywordsData,
                    VehicleEntities = new List<Autodesk.AutoCAD.DatabaseServices.Curve>(),
                };

            var doc = MiteroStaticWindowsAndVaribles.SimulationContext.WorkingDocument;
            var jig = MiteroStaticWindowsAndVaribles.SimulationContext.MiteroSimulationJig;

            // Settings are copied into each new jig, and speed and predictions are read back after
            // the drag, so changes made in the dialog or jig carry into the next pass.
            MiteroUtils.CopyProperties(settings, jig.Settings);

            MiteroStaticWindowsAndVaribles.SimulationContext.SetTurnSpeed(settings.Speed);
            MiteroStaticWindowsAndVaribles.SimulationContext.UpdateTurnSpeed(settings.Speed);

            MiteroStaticWindowsAndVaribles.SimulationContext.UpdateForwardPrediction(settings.TurnPredictionForward);
            MiteroStaticWindowsAndVaribles.SimulationContext.UpdateReversePrediction(settings.TurnPredictionBackward);

            // The start vehicle's outline is drawn into VehicleEntities. Each curve is then
            // colored and scaled about the origin by the factor between library units and drawing
            // units.
            BeginDynamicVehicle?.draw(jig.VehicleEntities);

            var scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(settings.LibraryUnits == ELibraryUnits.eMetric,
                settings.DrawingUnits);
            foreach (var entity in jig.VehicleEntities)
            {
                entity.Color = jig.Settings.VehicleColor;
                entity.TransformBy(Matrix3d.Scaling(scaleFactor, origin));
            }

            var pr = doc.Editor.Drag(jig);
            if (pr.Status == PromptStatus.OK)
            {
                // In a do-while, continue jumps straight to the condition, which still holds the
                // previous pass's status. That status was neither None nor Cancel, so the loop
                // repeats and skips the read-back below.
                if (jig.Generator == null)
                    continue;
                // The accepted segment is appended to the entity, and BeginDynamicVehicle moves to
                // its last step.
                UpdateSweptPathEntityFromDrag(jig.Generator, doc, kbEntityId);
            }
            else if (pr.Status == PromptStatus.Keyword)
            {
                HandleKeywordInput(pr, kbEntityId, doc, jig, settings, origin);
            }

            pStatus = pr.Status;

            settings.Speed = MiteroStaticWindowsAndVaribles.SimulationContext.Speed;
            settings.TurnPredictionForward = jig.Settings.TurnPredictionForward;
            settings.TurnPredictionBackward = jig.Settings.TurnPredictionBackward;

            // Keywords are carried over from the jig so that slot changes made by the handler
            // survive into the next jig.
            keywordsData = jig.KeywordsData;
        } while (pStatus != PromptStatus.None && pStatus != PromptStatus.Cancel);


        // An entity left with zero generators, for example when the first drive was cancelled or
        // everything was undone, is erased so no empty object remains.
        using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
        {
            try
            {
                var sweptPath = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                if (sweptPath != null && sweptPath.generatorsCount() == 0)
                {
                    sweptPath.UpgradeOpen();
                    sweptPath.Erase();
                }
            }
            finally
            {
                trans.Commit();
            }
        }

        // The steering angle override on the last jig's vehicle is reset to 0 as a calculated
        // angle.
        MiteroStaticWindowsAndVaribles.SimulationContext.MiteroSimulationJig.MiteroDynamicVehicle.vehicle().overrideMaxSteeringAngle(0, ECalculatedRadiusOrAngle.eMinimum);

        if (kbEntityId.IsValid)
        {
            // The drawing's proxy graphics saving is switched on when it was off, so the custom
            // entity keeps a proxy image when the file is saved.
            if (kbEntityId.Database.Saveproxygraphics == 0)
            {
                kbEntityId.Database.Saveproxygraphics = (short)1;
            }
        }

        // Closing clears both statics, which ends the session and lets the next doit call open a
        // new one.
        CloseDialog();
    }
    /// <summary>
    /// Branches on the keyword string. The clash keyword opens the clash definition, the clash
    /// on/off keywords write the entity flag, undo removes the last generator, and every other
    /// keyword is treated as a direction or spiral toggle.
    /// </summary>
    void HandleKeywordInput(PromptResult pr, ObjectId kbEntityId, Document doc, JigDriveSimulation jig, JigDriveSimulationSettings settings, Point3d origin)
    {
        if (pr.StringResult == MiteroUiStrings.Instance().SimulationClashKeyward)
        {
            // After the clash definition dialog closes, clash operations are rebuilt from the
            // entity so the next jig, which copies these settings, uses the new setup.
            MiteroCommands.DefineClashesDialogOpen(kbEntityId, true);
            using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var clashSweptPath = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (clashSweptPath != null)
                    {
                        settings.InitializeClashOperations(trans, clashSweptPath, origin);
                    }
                }
                finally
                {
                    trans.Commit();
                }
            }
        }
        else if (pr.StringResult == MiteroUiStrings.Instance().SimulationClashOn ||
                 pr.StringResult == MiteroUiStrings.Instance().SimulationClashOff)
        {
            // The write is made under a document lock. The entity is downgraded back to read
            // before clash operations are rebuilt from it.
            using (var docLock = doc.LockDocument())
            {
                using (var trans = kbEntityId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var sweptPath = trans.GetObject(kbEntityId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (sweptPath != null)
                        {
                            sweptPath.setClashesEnabled(pr.StringResult == MiteroUiStrings.Instance().SimulationClashOn);
                            sweptPath.DowngradeOpen();
                            settings.InitializeClashOperations(trans, sweptPath, origin);
                        }
                    }
                    finally
                    {
                        trans.Commit();
                    }
                }
            }
        }
        else if (pr.StringResult != MiteroUiStrings.Instance().SimulationUndoKeyward)
        {
            // The direction slot toggles only when it is non-empty. Reverse turns it to Forward,
            // and any other keyword here, including a spiral toggle, sets it to Reverse.
            if (jig.KeywordsData[0].Length > 0)
            {
                jig.KeywordsData[0] = (pr.StringResult == MiteroUiStrings.Instance().SimulationReverseKeyward)
                    ? MiteroUiStrings.Instance().SimulationForwardKeyward
                    : MiteroUiStrings.Instance().SimulationReverseKeyward;
            }

            bool directionChange = (pr.StringResult == MiteroUiStrings.Instance().SimulationReverseKeyward) || (pr.StringResult == MiteroUiStrings.Instance().SimulationForwardKeyward);
            bool turnSpotChange = (pr.StringResult == MiteroUiStrings.Instance().SimulationSpiralLessKeyward) || (pr.StringResult == MiteroUiStrings.Instance().SimulationSpiralKeyward);

            bool turnSpotOn = false;
            bool forward = false;
            bool setWindowForwardBackward = false;
            // A slot reading Forward means driving in reverse now. The spiral slot is cleared, and
            // SetWindowToReverseDrive receives true; in every other case it receives false.
            if (jig.KeywordsData[0] == MiteroUiStrings.Instance().SimulationForwardKeyward)
            {
                jig.KeywordsData[1] = string.Empty;
                turnSpotOn = forward = setWindowForwardBackward = true;
            }
            else
            {
                // When driving forward, a direction change takes turn on spot from the global
                // setting, while a spiral toggle picks turn on spot exactly when the spiral-less
                // keyword was chosen. The slot is then relabeled to offer the opposite choice.
                if (directionChange)
                {
                    turnSpotOn = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings
                        .TurnWheelsOnStopForward;
                }
                else if (turnSpotChange)
                {
                    turnSpotOn = (pr.StringResult == MiteroUiStrings.Instance().SimulationSpiralLessKeyward);
                }

                if (directionChange || turnSpotChange)
                {
                    jig.KeywordsData[1] = turnSpotOn
                        ? MiteroUiStrings.Instance().SimulationSpiralKeyward
                        : MiteroUiStrings.Instance().SimulationSpiralLessKeyward;
                }
            }

            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowToReverseDrive(forward);

            // The current UnlockedCommandline value is saved, kept false during the window
            // updates, and restored afterwards.
            bool suppresWindowEvent = MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline;
            MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = false;

            // The spiral choice is written to the global settings and saved, so later direction
            // changes and new sessions start from it.
            if (turnSpotChange)
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.TurnWheelsOnStopForward =
                    (pr.StringResult == MiteroUiStrings.Instance().SimulationSpiralLessKeyward);
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
            }

            MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowTurnOnSpot(turnSpotOn);

            MiteroStaticWindowsAndVaribles.SimulationContext.UnlockedCommandline = suppresWindowEvent;
        }
        else // UNDO
        {
            // Undo removes the last generator under a lock. If none are left, the next start
            // becomes the clone taken from the first generator. Otherwise it becomes the last step
            // of the new last generator, and speed, keyword slots and window state are restored
            // from that generator.
            using (var docLock = doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var sweptPath = trans.GetObject(kbEntityId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (sweptPath.generatorsCount() > 0)
                        {
                            sweptPath.UpgradeOpen();

                            // special case to be 100% sure that the original swept path had identical vehicles
                            MiteroDynamicVehicleMgd vehicleClone = null;
                            // The clone is taken before removeLastGenerator runs and is used only
                            // when the count drops to zero.
                            if (sweptPath.generatorsCount() == 1)
                            {
                                var vehicleToBeCloned =
                                    sweptPath.dynamicVehicleAt(0, 0);
                                if (vehicleToBeCloned != null)
                                {
                                    vehicleClone = MiteroUiUtils.CloneWithVehicle(vehicleToBeCloned);
                                }
                            }

                            if (sweptPath.removeLastGenerator())
                            {
                                if (sweptPath.generatorsCount() == 0)
                                {
                                    BeginDynamicVehicle = vehicleClone;
                                }
                                else
                                {
                                    uint genCount = sweptPath.generatorsCount() - 1;
                                    uint lastDynamicVehicle = sweptPath.dynamicStepsCount(genCount) - 1;
                                    BeginDynamicVehicle = sweptPath.dynamicVehicleAt(genCount, lastDynamicVehicle);

                                    var genInfo = sweptPath.generatorInfo(genCount);
                                    if (genInfo.DriveDirection != EDriveDirection.eDriveBackward
                                        && genInfo.Speed > 0)
                                    {
                                        // Speed is restored only from a non-reverse generator with
                                        // a positive stored speed, converted to km/h or mph by its
                                        // library units.
                                        MiteroStaticWindowsAndVaribles.SimulationContext.Speed =
                                            genInfo.LibraryUnits == ELibraryUnits.eMetric
                                                ? VelvoTix.MiteroUtils.KilometersPerHour(genInfo.Speed)
                                                : VelvoTix.MiteroUtils.MilesPerHour(genInfo.Speed);
                                    }

                                    // After a reversing generator, slot 0 offers Forward and the
                                    // spiral slot is emptied. Otherwise it offers Reverse, with
                                    // the spiral-less keyword when HasSpirals is true and the
                                    // spiral keyword when it is false.
                                    if (jig.KeywordsData[0].Length > 0)
                                        jig.KeywordsData[0] =
                                            genInfo.DriveDirection == EDriveDirection.eDriveBackward
                                                ? MiteroUiStrings.Instance().SimulationForwardKeyward
                                                : MiteroUiStrings.Instance().SimulationReverseKeyward;
                                    if (genInfo.DriveDirection == EDriveDirection.eDriveBackward)
                                    {
                                        jig.KeywordsData[1] = string.Empty;
                                    }
                                    else
                                    {
                                        jig.KeywordsData[1] = genInfo.HasSpirals
                                            ? MiteroUiStrings.Instance().SimulationSpiralLessKeyward
                                            : MiteroUiStrings.Instance().SimulationSpiralKeyward;

                                        MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowTurnOnSpot(!genInfo.HasSpirals);
                                    }

                                    MiteroStaticWindowsAndVaribles.SimulationContext.SetWindowToReverseDrive(genInfo.DriveDirection
                                        == EDriveDirection.eDriveBackward);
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

    /// <summary>
    /// Generates the profile analysis for the accepted generator and appends it to the entity under
    /// a lock. It then moves the start pose to the generator's last dynamic vehicle; for example,
    /// with 12 vehicles it uses index 11.
    /// </summary>
    void UpdateSweptPathEntityFromDrag(ZenvaNexGeneratorMgd generator, Document doc, ObjectId kbEntityId)
    {
        using (var docLock = doc.LockDocument())
        {
            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    generator.generateAnalysis(EAnalysisType.eAllAnalysis, 1, null);
                    var sweptPath = trans.GetObject(kbEntityId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                    if (sweptPath != null)
                        sweptPath.addGenerator(generator);
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        BeginDynamicVehicle = generator.dynamicVehicleAt(generator.dynamicVehiclesCount() - 1);
    }

    /// <summary>
    /// Closes the dialog only if one is open, but always clears the context; calling it when no
    /// dialog is open only clears the context.
    /// </summary>
    private void CloseDialog()
    {
        if (MiteroStaticWindowsAndVaribles.SimulationDialog != null)
        {
            CloseWindow();
            MiteroStaticWindowsAndVaribles.SimulationDialog = null;
        }
        MiteroStaticWindowsAndVaribles.SimulationContext = null;
    }

    /// <summary>
    /// The WPF window is closed in a method of its own, so that CloseDialog runs where WPF can't
    /// (Mono), where no window is ever open.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    private void CloseWindow() => ((WindowDialog)MiteroStaticWindowsAndVaribles.SimulationDialog).Close();
}
