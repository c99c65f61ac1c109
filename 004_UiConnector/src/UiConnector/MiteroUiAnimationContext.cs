/*
 * Backs the playback dialog for one swept path. A DispatcherTimer advances SliderPosition one step
 * per tick, and each position change redraws the vehicle at that step as transient curves, scaled
 * about Origin by the units' scale factor, then raises ReadSliderChanged so the dialog follows.
 * Most commands first check that the active document still holds the path's database; otherwise
 * they return, and drawing paths pause. Every change to the entity runs under a document lock and
 * a transaction, followed by a graphics flush. Closing stops the timer, clears transients, removes
 * the dialog from the shared registry and restores the analysis graphics.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

using Mitero.Shared;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;

using VelvoTix;
using System.Windows;

using UiConnector.MileZa;

namespace UiConnector
{
    internal class MiteroUiAnimationContext : MiteroUiContextBase, IAnimationDialogContext
    {
        public event EventHandler<BoolValueChangedArgs>? EnableControlChanged;
        public ObjectId SweptPathId { get; private set; } = ObjectId.Null;
        public double SliderMax { get; set; }
        public double SliderPosition { get; set; }
        public double Speed { get; set; }
        public event EventHandler<SliderValueChangedArgs>? ReadSliderChanged;
        public bool VehicleOnly { get; set; }
        /// <summary>
        /// Prevents PlayCommand from starting a second run; only PauseCommand clears it.
        /// </summary>
        private bool IsPlaying;
        private TransientGraphics? _transientGraphics;
        public VelvoTix.EAnalysisType AnalysisType { get; private set; }
        private Database? _db;
        private Document? _doc;
        private System.Windows.Threading.DispatcherTimer? _timer = null;
        private JigClosestVehicle? _jigClosestVehicle = null;
        /// <summary>
        /// Set once in the constructor from the first generator's library and drawing units.
        /// </summary>
        private double ScaleFactor { get; set; }

        /// <summary>
        /// Fixed point for scaling the transient curves: the front wheelbase position at step 0,
        /// shifted sideways for vertical vehicles.
        /// </summary>
        private Point3d Origin {
            get;
            set;
        }

        #region Private

        private void TimerEventProcessor(object? sender, EventArgs myEventArgs)
        {
            if (!VerifyWorkingDatabase())
            {
                // Current active document has changed! we go into pause.
                PauseCommand();
                return;
            }

            // The increment writes the field before clamping. For example, with SliderMax 9 and
            // position 9, the field briefly becomes 10, the shown value is 9, and
            // SetSliderPosition writes 9 back. At the end, ticks keep redrawing the last step
            // until paused.
            double valueToShow = Math.Min(SliderPosition += 1, SliderMax);
            SetSliderPosition(valueToShow);
            ReadSliderChanged?.Invoke(null, new SliderValueChangedArgs(valueToShow, SliderMax));
        }

        private bool VerifyWorkingDatabase()
        {
            var current = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            return current.Database == _db;
        }

        private void StartTimer()
        {
            // Only one timer exists at a time, so repeated starts do nothing.
            if (_timer != null)
            {
                return;
            }
            _timer = new System.Windows.Threading.DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(TimerIntervalFromSpeed())
            };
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
            // Unsubscribing before dropping the reference means a later StartTimer builds a fresh
            // timer with one handler.
            _timer.Tick -= TimerEventProcessor;
            _timer = null;
        }

        private int TimerIntervalFromSpeed()
        {
            // The interval is 100 ms divided by Speed and rounded by Convert.ToInt32. Speed 1
            // gives 100 ms, 2 gives 50 ms, 0.3 gives 333 ms.
            return Convert.ToInt32(100 / Speed);
        }

        private void UpdateVehiclePosition(uint position)
        {
            if (!VerifyWorkingDatabase())
            {
                // Current active document has changed! we go into pause.
                PauseCommand();
                return;
            }

            // The previous frame is removed first, so only one vehicle position is ever shown.
            _transientGraphics?.ClearTransientObjects();
            using DocumentLock acLckDoc = _doc?.LockDocument();

            List<Curve> vehicleCurves = [];
            Color vehicleColor = new();

            using Transaction trans = _db?.TransactionManager.StartTransaction();
            try
            {
                if (trans?.GetObject(SweptPathId, OpenMode.ForRead) is ZenvaNexEntityMgd path)
                {
                    // This overload fills vehicleCurves for the given step; the entity is only
                    // read here.
                    path.drawVehicleAt(position, vehicleCurves);
                    vehicleColor = path.vehicleColor();
                }
            }
            finally
            {
                trans?.Commit();
            }

            // The curves never enter the database. They take database defaults, the path's vehicle
            // colour, scaling about Origin and zero lineweight, and are then shown as transients.
            foreach (var curve in vehicleCurves)
            {
                curve.SetDatabaseDefaults(_db);
                curve.Color = vehicleColor;
                curve.TransformBy(Matrix3d.Scaling(ScaleFactor, Origin));
                curve.LineWeight = LineWeight.LineWeight000;
                _transientGraphics?.AddTransientObject(curve);
            }
            Utils.FlushGraphics();
        }

        private void UpdateVehicleGraphics(bool vehicleOnly)
        {
            using DocumentLock acLckDoc = _doc?.LockDocument();

            using (Transaction trans = _db?.TransactionManager.StartTransaction())
            {
                try
                {
                    if (trans?.GetObject(SweptPathId, OpenMode.ForRead) is not ZenvaNexEntityMgd path)
                    {
                        return;
                    }

                    // Vehicle-only mode switches the entity to Compact; otherwise the analysis
                    // type read at construction is restored.
                    VelvoTix.EAnalysisType analysisType = vehicleOnly ? VelvoTix.EAnalysisType.eNoAnalysis : AnalysisType;
                    // The entity is opened for read and only upgraded once it is known to be a
                    // swept path.
                    path.UpgradeOpen();
                    path.setAnalysisType(analysisType);
                }
                finally
                {
                    trans?.Commit();
                }
            }
            Utils.FlushGraphics();
        }

        private void CreateVehicleStemp(uint position)
        {
            if (!VerifyWorkingDatabase())
            {
                // Current active document has changed! we go into pause.
                PauseCommand();
                return;
            }

            using DocumentLock acLckDoc = _doc?.LockDocument();
            using (Transaction trans = _db?.TransactionManager.StartTransaction())
            {
                try
                {
                    if (trans?.GetObject(SweptPathId, OpenMode.ForRead) is ZenvaNexEntityMgd path)
                    {
                        path.UpgradeOpen();
                        // Unlike the preview in UpdateVehiclePosition, this overload is called
                        // with no curve list on the entity opened for write.
                        path.drawVehicleAt(position);
                    }
                }
                finally
                {
                    trans?.Commit();
                }
            }
            Utils.FlushGraphics();
        }

        #endregion

        public MiteroUiAnimationContext(ObjectId sweptPathId)
        {
            // A null Database is rejected here because _db and _doc are derived from it.
            if (!sweptPathId.IsValid || sweptPathId.Database == null)
            {
                throw new ArgumentException("Invalid swept path objectId!");
            }

            SweptPathId = sweptPathId;
            _db = sweptPathId.Database;
            _doc = MiteroUtils.DocFromDb(_db);

            // Get values to set up animation daialog
            ELibraryUnits libraryUnits = ELibraryUnits.eImperial;
            EDrawingUnits drawingUnits = EDrawingUnits.eUnitless;
            using (Transaction trans = _db.TransactionManager.StartTransaction())
            {
                try
                {
                    // At least one generator is required, because units, orientation and origin
                    // are all read from generatorInfo(0).
                    if (trans.GetObject(sweptPathId, OpenMode.ForRead) is not ZenvaNexEntityMgd path || path.generatorsCount() == 0)
                    {
                        throw new ArgumentException("Invalid swept path entity!");
                    }

                    AnalysisType = path.analysisType();

                    // Slider positions run from 0 to steps minus 1. For example, 50 dynamic steps
                    // give the range 0 to 49.
                    SliderMax = path.dynamicStepsCount() - 1;
                    libraryUnits = path.generatorInfo(0).LibraryUnits;
                    drawingUnits = path.generatorInfo(0).DrawingUnits;
                    Origin = path.dynamicVehicleAt(0u, 0).frontWheelbasePosition();
                    // For a vertical vehicle, shift the origin sideways by half the front wheel diameter.
                    if (path.generatorInfo(0).IsVertical)
                    {
                        // The direction is rear to front, normalised, then turned a quarter turn
                        // clockwise about Z and scaled. For example, front (10,0) and rear (0,0)
                        // with a maximum front wheel diameter of 2 give a shift of (0,-1).
                        Vector3d _bookVisSpecificTranslationVector = path.dynamicVehicleAt(0u, 0).frontWheelbasePosition() - path.dynamicVehicleAt(0u, 0).rearWheelbasePosition();
                        _bookVisSpecificTranslationVector = _bookVisSpecificTranslationVector.GetNormal();
                        _bookVisSpecificTranslationVector = _bookVisSpecificTranslationVector.RotateBy(-Math.PI / 2, Vector3d.ZAxis);
                        _bookVisSpecificTranslationVector = _bookVisSpecificTranslationVector * path.dynamicVehicleAt(0u, 0).vehicle().frontAxles().maxWheelDiameter() * 0.5;
                        Origin += _bookVisSpecificTranslationVector;
                    }
                }
                finally
                {
                    trans.Commit();
                }
            }

            _transientGraphics = new TransientGraphics();
            Speed = 1.0;
            SliderPosition = 0;
            Title = string.Empty;
            // The first argument is true only for US library units.
            ScaleFactor = VelvoTix.MiteroUtils.ScaleFactor(libraryUnits == ELibraryUnits.eImperial, drawingUnits);
            // Step 0 is drawn immediately, so the vehicle is visible before any playback.
            UpdateVehiclePosition((uint)SliderPosition);
        }

        #region Public

        public void AddFileCommand()
        {
            if (!VerifyWorkingDatabase())
            {
                return;
            }
            Mitero.WPF.Controls.Dialogs.WindowDialog animation = (Mitero.WPF.Controls.Dialogs.WindowDialog)MiteroStaticWindowsAndVaribles.AnimationDialogs[SweptPathId];
            using (_doc?.Editor.StartUserInteraction(animation))
            {
                // The dialog is hidden during the pick and shown again afterwards, whatever the
                // result.
                animation.Hide();

                // The playback frame is removed while the jig shows its own preview.
                // SetSliderPosition below redraws it.
                _transientGraphics.ClearTransientObjects();
                double newSliderValue = SliderPosition;
                _doc?.Window.Focus();
                _jigClosestVehicle = new JigClosestVehicle(SweptPathId);
                // Only an accepted drag changes the position; a cancelled drag keeps the current
                // SliderPosition.
                if (_doc?.Editor.Drag(_jigClosestVehicle) is PromptResult drawResult &&
                    drawResult.Status == PromptStatus.OK)
                {
                    newSliderValue = _jigClosestVehicle.DrawPosition;
                    Utils.PostCommandPrompt();
                }
                _jigClosestVehicle = null;

                SetSliderPosition(newSliderValue);
                ReadSliderChanged?.Invoke(null, new SliderValueChangedArgs(SliderPosition, SliderMax));
                animation.Show();
            }
        }

        public override bool CloseDialogCommand()
        {
            // Listeners are detached before teardown, so no later tick reaches the closed dialog.
            ReadSliderChanged = null;
            EndTimer();
            _transientGraphics.ClearTransientObjects();
            if (MiteroStaticWindowsAndVaribles.AnimationDialogs.ContainsKey(SweptPathId))
            {
                MiteroStaticWindowsAndVaribles.AnimationDialogs.Remove(SweptPathId);
            }
            // Move [ESC] key in front of Jig escape key event.
            if (_jigClosestVehicle != null)
            {
                _doc?.SendStringToExecute("\x03" + "\x03", false, true, false);
            }
            UpdateVehicleGraphics(vehicleOnly: false); // restore analysis graphics
            Utils.FlushGraphics();
            return true;
        }

        public void ImportCommand()
        {
        }

        public void PauseCommand()
        {
            EndTimer();
            IsPlaying = false;
        }

        public void PlayCommand()
        {
            if (!VerifyWorkingDatabase())
            {
                return;
            }
            if (IsPlaying) return; //if is playing ignore any other key..
            StartTimer();
            IsPlaying = true;
        }

        public void SetSliderPosition(double value)
        {
            if (!VerifyWorkingDatabase())
            {
                return;
            }
            // The cast to uint truncates, so 12.7 draws step 12.
            SliderPosition = value;
            UpdateVehiclePosition((uint)SliderPosition);
        }

        public void SetSpeed(double value)
        {
            if (!VerifyWorkingDatabase())
            {
                return;
            }
            Speed = value;
            // A running timer takes the new interval at once; otherwise the next StartTimer reads
            // Speed.
            if (_timer != null)
            {
                _timer.Interval = TimeSpan.FromMilliseconds(TimerIntervalFromSpeed());
            }
        }

        public void ShowOnlyVehicle(bool value)
        {
            if (!VerifyWorkingDatabase())
            {
                return;
            }
            VehicleOnly = value;
            UpdateVehicleGraphics(vehicleOnly: VehicleOnly);
        }

        public IServiceReport Delete()
        {
            using (_doc?.LockDocument())
            {
                using (Transaction trans = _db?.TransactionManager.StartTransaction())
                {
                    try
                    {
                        if (trans?.GetObject(SweptPathId, OpenMode.ForRead) is ZenvaNexEntityMgd path)
                        {
                            path.UpgradeOpen();
                            // The entity is opened for write here, which clearDrawnVehicles
                            // requires.
                            path.clearDrawnVehicles();
                        }
                    }
                    finally
                    {
                        trans?.Commit();
                    }
                }
            }
            Utils.FlushGraphics();
            return new ServiceReport();
        }

        public Mitero.UIContext.IServices.ILibraryService GetCombinationSettings()
        {
            Mitero.UIContext.IServices.ILibraryService? inputLibraryService = null;
            MiteroVehicleLibraryCollectionMgd? collection = null;

            // Both values are filled through ref; only the service is returned and the collection
            // is dropped.
            MiteroUiUtils.CreateSingleLibraryServiceAndCollection(SweptPathId, ref inputLibraryService, ref collection);
            return inputLibraryService;
        }

        public void  PlaceStampCommand()
        {
            // The stamp uses the truncated slider position, the same step that the transient
            // preview shows.
            CreateVehicleStemp((uint)SliderPosition);
        }

        #endregion

    }
}
