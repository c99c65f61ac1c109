/*
 * Holds two pieces of swept-path animation: a drag jig that moves a vehicle profile with the
 * cursor, and the context behind the animation dialog. The context reads the swept-path entity
 * once for its analysis type, step count, units and an origin, then redraws the vehicle at the
 * slider's step as transient graphics scaled about that origin. Playback is a UI-thread timer
 * advancing the slider one step per tick, while stamping, clearing stamps and the vehicle-only
 * view open the entity for write. Most actions first check that the active document still holds
 * the swept path's database and otherwise do nothing or pause.
 */
using Bricscad;
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.WPF.Controls.Dialogs;
using EltaNo;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Teigha.DatabaseServices;
using Teigha.Geometry;

using VelvoTix;
using System.ComponentModel;
using Teigha.GraphicsInterface;
using Mitero.WPF.Controls;
using Teigha.Runtime;
using Teigha.Colors;
using UiConnector.MileZa;
using Bricscad.Internal;
using System.Windows.Ink;

namespace UiConnector
{
    /// <summary>
    /// Drags the default template's vehicle profile for a swept path; the same entities are moved
    /// in place on every sample rather than rebuilt.
    /// </summary>
    public class JigTemplate : DrawJig
    {
        /// <summary>
        /// Offsets are measured from here, so the first accepted point moves the profile by its
        /// full distance from the world origin.
        /// </summary>
        private Point3d _templatePosition = Point3d.Origin;
        /// <summary>
        /// Null until the first point is accepted.
        /// </summary>
        private Point3d? _previousPosition = null;

        public List<Entity> Template { get; private set; }

        public JigTemplate(ObjectId sweptPathId)
        {
            if (!sweptPathId.IsValid)
                throw new ArgumentException("Invalid swept path objectId!");

            _templatePosition = Point3d.Origin;
            _previousPosition = null;

            // Committed in the finally block even when a check below throws, and disposed when the
            // constructor ends.
            using var trans = sweptPathId.Database.TransactionManager.StartTransaction();
            try {
                // Find returns null when no template matches the default name, which stops here
                // with a clear error.
                UiConnector.Settings.ZenvaNexGlobalTemplateSettings _currentGlobalTemplate =
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates
                                    .Templates.Find(x => x.Settings.Name == MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings);
                if (_currentGlobalTemplate == null)
                    throw new ArgumentException("Default template not found!");

                // If the id is not a swept-path entity, Template stays null and the check below
                // throws.
                var sweptPath = trans.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                if (sweptPath != null)
                    Template = MiteroProfileUtils.CreateVehicleProfile(sweptPathId.Database, sweptPath.vehicle(), sweptPath.generatorInfo().LibraryUnits, sweptPath.generatorInfo().DrawingUnits, _currentGlobalTemplate.Settings.VehicleProfile);
                if (Template == null || Template.Count == 0)
                    throw new ArgumentException("Invalid block templates!");


            } finally {
                trans.Commit();
            }
        }

        /// <summary>
        /// Draws the template entities as they stand; Sampler has already moved them to the latest
        /// point.
        /// </summary>
        protected override bool WorldDraw(WorldDraw draw)
        {
            foreach (Entity entity in Template)
                entity.WorldDraw(draw);

            return true;
        }

        protected override SamplerStatus Sampler(JigPrompts prompts)
        {

            JigPromptPointOptions jigOpts = new JigPromptPointOptions(MiteroUiStrings.Instance().SelectGraphPositionPrompt);
            PromptPointResult ppr = prompts.AcquirePoint(jigOpts);
            if (ppr.Status != PromptStatus.OK)
                return SamplerStatus.Cancel;

            // On the first call _previousPosition is null, so the distance is null and the lifted
            // comparison is false, which always accepts the first point; later moves shorter than
            // JigEpsilon report NoChange.
            double? previousDistance = _previousPosition?.DistanceTo(ppr.Value);
            if (previousDistance < MiteroStaticWindowsAndVaribles.JigEpsilon)
                return SamplerStatus.NoChange;

            _previousPosition = ppr.Value;
            // Only the step since the last position is applied: with the profile at (10,5,0) and
            // the cursor at (12,5,0), each entity moves by (2,0,0) and _templatePosition becomes
            // (12,5,0).
            foreach (var entity in this.Template)
                entity.TransformBy(Matrix3d.Displacement(_previousPosition.Value - _templatePosition));
            _templatePosition = _previousPosition.Value;
            return SamplerStatus.OK;
        }
    }

    /// <summary>
    /// Looks up its dialog in AnimationDialogs under SweptPathId and removes that entry on close.
    /// </summary>
    class MiteroUiAnimationContext : MiteroUiContextBase, IAnimationDialogContext
    {
        /// <summary>
        /// Keeps PlayCommand from starting a second timer; PauseCommand resets it.
        /// </summary>
        bool IsPlaying = false;

        public ObjectId SweptPathId { get; private set; } = ObjectId.Null;

        TransientGraphics _transientGraphics = null;
        Database _db = null;
        Document _doc = null;
        DispatcherTimer _timer = null;
        /// <summary>
        /// Non-null only while AddFileCommand's drag runs, which tells CloseDialogCommand a command
        /// must be cancelled.
        /// </summary>
        JigClosestVehicle _jigClosestVehicle = null;

        public double SliderMax { get; set; }
        public double SliderPosition { get; set; }
        public double Speed { get; set; }
        public bool VehicleOnly { get; set; }
        public event EventHandler<BoolValueChangedArgs>? EnableControlChanged;
        public event EventHandler<SliderValueChangedArgs>? ReadSliderChanged;
        public VelvoTix.EAnalysisType AnalysisType { get; private set; }

        /// <summary>
        /// Set once from library and drawing units and applied to every transient vehicle outline
        /// about Origin.
        /// </summary>
        private double ScaleFactor { get; set; }
        private Point3d Origin { get; set; }


        public MiteroUiAnimationContext(ObjectId sweptPathId)
        {
            if (!sweptPathId.IsValid || sweptPathId.Database == null)
                throw new ArgumentException("Invalid swept path objectId!");

            SweptPathId = sweptPathId;
            _db = sweptPathId.Database;
            _doc = MiteroUtils.DocFromDb(_db);


            VelvoTix.ELibraryUnits libraryUnits = ELibraryUnits.MillimetersLibraryUnit;
            VelvoTix.EDrawingUnits drawingUnits = VelvoTix.EDrawingUnits.DOTSInvalidDUnits;

            using (Transaction trans = _db.TransactionManager.StartTransaction())
            {
                try
                {
                    var sweptPath = trans.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (sweptPath == null || sweptPath.generatorsCount() == 0)
                        throw new ArgumentException("Invalid swept path entity!");

                    AnalysisType = sweptPath.analysisType();
                    // Steps are indexed from 0, so 50 dynamic steps give a slider range of 0 to
                    // 49.
                    SliderMax = sweptPath.dynamicStepsCount() - 1;


                    libraryUnits = sweptPath.generatorInfo().LibraryUnits;
                    drawingUnits = sweptPath.generatorInfo().DrawingUnits;
                    Origin = sweptPath.dynamicVehicleAt().frontWheelbasePosition();

                    // For vertical analyses the origin moves from the front wheelbase point a
                    // quarter turn clockwise about Z from the driving direction, by half the
                    // largest front wheel diameter: driving along +X with diameter 1.0 shifts it
                    // by (0,-0.5,0).
                    if (sweptPath.generatorInfo().IsVertical)
                    {
                        Vector3d dir = (sweptPath.dynamicVehicleAt().frontWheelbasePosition() - sweptPath.dynamicVehicleAt().rearWheelbasePosition()).GetNormal();
                        dir = dir.RotateBy(Math.PI / -2.0, Vector3d.ZAxis);
                        dir *= sweptPath.dynamicVehicleAt().vehicle().frontAxles().maxWheelDiameter() * 0.5;
                        Origin = Origin + dir;
                    }
                }
                finally
                {
                    // Committed in finally, so a failed check still ends the transaction before
                    // the exception leaves the constructor.
                    trans.Commit();
                }
            }
            _transientGraphics = new TransientGraphics();
            Speed = 1;
            SliderPosition = 0;

            Title = string.Empty;
            ScaleFactor = VelvoTix.MiteroUtils.ScaleFactor(libraryUnits == ELibraryUnits.MillimetersLibraryUnit, drawingUnits);
            // Draws step 0 at once so the vehicle is visible before any slider move.
            UpdateVehiclePosition((uint)SliderPosition);
        }
        /// <summary>
        /// Lets the user pick a step by dragging along the path; the dialog is hidden and the
        /// preview cleared meanwhile, and a cancelled drag restores the slider to its previous
        /// position.
        /// </summary>
        public void AddFileCommand()
        {
            if (!VerifyWorkingDatabase())
                return;

            var dialogWindow = MiteroStaticWindowsAndVaribles.AnimationDialogs[SweptPathId];
            using (var lockSteeringAngle = _doc?.Editor.StartUserInteraction(dialogWindow))
            {

                dialogWindow.Hide();
                _transientGraphics.ClearTransientObjects();
                double previusPosition = SliderPosition;
                _doc?.Window.Focus();
                _jigClosestVehicle = new JigClosestVehicle(SweptPathId);
                PromptResult userRes = _doc?.Editor.Drag(_jigClosestVehicle);
                if (userRes?.Status == PromptStatus.OK)
                {
                    previusPosition = _jigClosestVehicle.DrawPosition;
                    _doc.Window.Focus();
                    Application.Instance.MainWindow.Focus();
                    Bricscad.Internal.Utils.PostCommandPrompt();
                }
                _jigClosestVehicle = null;
                SetSliderPosition(previusPosition);
                // The dialog is told the final position in either case, after the preview has been
                // redrawn there.
                ReadSliderChanged?.Invoke(null, new SliderValueChangedArgs(SliderPosition, SliderMax));
                dialogWindow.Show();
            }
        }

        /// <summary>
        /// Listeners and timer go first so no tick redraws after the preview is cleared; a running
        /// drag is cancelled, and the analysis type read at construction is written back so a
        /// vehicle-only view ends with the dialog.
        /// </summary>
        public override bool CloseDialogCommand()
        {
            ReadSliderChanged = null;
            EndTimer();
            _transientGraphics.ClearTransientObjects();

            if (MiteroStaticWindowsAndVaribles.AnimationDialogs.ContainsKey(SweptPathId))
                MiteroStaticWindowsAndVaribles.AnimationDialogs.Remove(SweptPathId);


            if (_jigClosestVehicle != null)
                _doc?.SendStringToExecute("\x03\x03", false, true);

            UpdateVehicleGraphics(false);
            Bricscad.Internal.Utils.FlushGraphics();
            return true;
        }

        public void ImportCommand()
        {
        }

        /// <summary>
        /// Each tick moves one step; at 49 of 49 the increment gives 50 and Min clamps it back, so
        /// the vehicle stays at the end while the timer keeps firing until paused.
        /// </summary>
        private void TimerEventProcessor(Object sender, EventArgs myEventArgs)
        {
            if (!VerifyWorkingDatabase())
            {
                PauseCommand();
                return;
            }

            double newPositionValue = Math.Min(++SliderPosition, SliderMax);
            SetSliderPosition(newPositionValue);
            ReadSliderChanged?.Invoke(null, new SliderValueChangedArgs(newPositionValue, SliderMax));

        }

        /// <summary>
        /// Switching to another drawing makes this false; callers then skip their work, and the
        /// timer and redraw paths also pause playback.
        /// </summary>
        private bool VerifyWorkingDatabase()
        {
            return Application.DocumentManager.MdiActiveDocument.Database == _db;
        }

        /// <summary>
        /// Returns early when already running, so repeated starts never stack handlers.
        /// </summary>
        private void StartTimer()
        {
            if (_timer != null)
                return;
            // A DispatcherTimer ticks on the dispatcher thread that created it, so the handler can
            // reach the document and dialog directly.
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(TimerIntervalFromSpeed());
            _timer.Tick += new EventHandler(TimerEventProcessor);
            _timer.Start();
        }

        private void EndTimer()
        {
            if (_timer == null)
            {
                return;
            }

            _timer.Stop();
            // A new delegate for the same method and instance compares equal, so this removes the
            // handler added in StartTimer.
            _timer.Tick -= new EventHandler(TimerEventProcessor);
            _timer = null;
        }

        /// <summary>
        /// 100 ms divided by Speed: 1 gives 100 ms, 2 gives 50 ms, 0.5 gives 200 ms; Speed 0 yields
        /// infinity, which Convert.ToInt32 rejects with an OverflowException.
        /// </summary>
        private int TimerIntervalFromSpeed()
        {
            return Convert.ToInt32(100 / Speed);
        }

        public void PauseCommand()
        {
            EndTimer();
            IsPlaying = false;
        }

        /// <summary>
        /// Ignores repeated presses while playing and does nothing when another drawing is active.
        /// </summary>
        public void PlayCommand()
        {
            if (!VerifyWorkingDatabase())
                return;
            if (IsPlaying)
            {
                return;
            }
            StartTimer();
            IsPlaying = true;
        }

        /// <summary>
        /// The step is drawn into a curve list, not the entity; each curve takes the path's colour,
        /// is scaled about Origin and shown as transient graphics replacing the previous frame.
        /// </summary>
        private void UpdateVehiclePosition(uint position)
        {
            if (!VerifyWorkingDatabase())
            {
                PauseCommand();
                return;
            }

            _transientGraphics?.ClearTransientObjects();
            using (_doc?.LockDocument())
            {
                List<Curve> vehiclePolylines = new List<Curve> { };
                var sysColor = new Color();
                using (Transaction trans = _db?.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var sweptPath = trans?.GetObject(SweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (sweptPath != null)
                        {
                            sweptPath.drawVehicleAt(position, vehiclePolylines);
                            sysColor = sweptPath.vehicleColor();
                        }

                    }
                    finally
                    {
                        trans?.Commit();
                    }
                }

                foreach (Curve polyline in vehiclePolylines)
                {
                    polyline.SetDatabaseDefaults(_db);
                    polyline.Color = sysColor;
                    polyline.TransformBy(Matrix3d.Scaling(ScaleFactor, Origin));
                    polyline.LineWeight = LineWeight.ByLayer;
                    _transientGraphics?.AddTransientObject(polyline);
                }
            }

        }

        /// <summary>
        /// Clears vehicles drawn into the entity and returns an empty service report; unlike most
        /// actions it skips the active-document check.
        /// </summary>
        public Mitero.Shared.IServiceReport Delete()
        {
            using (_doc?.LockDocument())
            {
                using (Transaction trans = _db?.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd? sweptPath = trans?.GetObject(SweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (sweptPath != null)
                        {
                            sweptPath.UpgradeOpen();
                            sweptPath.clearDrawnVehicles();
                        }
                    }
                    finally
                    {
                        trans?.Commit();
                    }
                }
            }
            Bricscad.Internal.Utils.FlushGraphics();
            return new Mitero.Shared.ServiceReport();
        }

        /// <summary>
        /// The helper's success flag is ignored; the method returns whatever service the helper
        /// left in templateLibService, null if it assigned none.
        /// </summary>
        public Mitero.UIContext.IServices.ILibraryService GetCombinationSettings()
        {
                Mitero.UIContext.IServices.ILibraryService templateLibService = null;
                MiteroVehicleLibraryCollectionMgd libraryCollection = null;
                bool templateCreatedSucesfully = MiteroUiUtils.CreateSingleLibraryServiceAndCollection(SweptPathId, ref templateLibService, ref libraryCollection);
                return templateLibService;
        }

        /// <summary>
        /// The slider position is truncated to a step, so 12.7 stamps step 12.
        /// </summary>
        public void PlaceStampCommand() {
            CreateVehicleStemp((uint)SliderPosition);
        }
        /// <summary>
        /// true switches the entity to VehicleTemplateOnly and false restores AnalysisType; a
        /// missing entity returns early, still committing through finally.
        /// </summary>
        private void UpdateVehicleGraphics(bool vehicleOnly)
        {
            using (_doc?.LockDocument())
            {
                using (Transaction trans = _db?.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd? sweptPath = trans?.GetObject(SweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (sweptPath == null)
                            return;

                        EAnalysisType analysisType = vehicleOnly ? EAnalysisType.VehicleTemplateOnly : AnalysisType;

                        sweptPath.UpgradeOpen();
                        sweptPath.setAnalysisType(analysisType);
                    }
                    finally
                    {
                        trans?.Commit();
                    }
                }
                Bricscad.Internal.Utils.FlushGraphics();
            }
        }

        /// <summary>
        /// Draws the vehicle at the step through the entity opened for write, unlike the transient
        /// preview, and flushes graphics so it shows at once.
        /// </summary>
        private void CreateVehicleStemp( uint position)
        {
            if (!VerifyWorkingDatabase())
            {
                PauseCommand();
                return;
            }

            using (_doc?.LockDocument())
            {
                using (Transaction trans = _db?.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd? sweptPath = trans?.GetObject(SweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (sweptPath != null)
                        {
                            sweptPath.UpgradeOpen();
                            sweptPath.drawVehicleAt(position);
                        }
                    }
                    finally
                    {
                        trans?.Commit(); 
                    }
                }
                Bricscad.Internal.Utils.FlushGraphics();
            }
        }

        /// <summary>
        /// Stores the value unchanged but draws the truncated step.
        /// </summary>
        public void SetSliderPosition(double value)
        {
            if (!VerifyWorkingDatabase())
                return;

            SliderPosition = value;
            UpdateVehiclePosition((uint)SliderPosition);
        }

        /// <summary>
        /// A running timer picks up the new interval at once; a stopped one gets it on the next
        /// start.
        /// </summary>
        public void SetSpeed(double value)
        {
            if (!VerifyWorkingDatabase())
                return;

            Speed = value;
            if (_timer != null)
                _timer.Interval = TimeSpan.FromMilliseconds(TimerIntervalFromSpeed());
        }

        public void ShowOnlyVehicle(bool value)
        {
            if (!VerifyWorkingDatabase())
                return;
            VehicleOnly = value;

            UpdateVehicleGraphics(VehicleOnly);
        }
    }
}
