/*
 * Connects a simulation assistant dialog to a drive-simulation jig running in a CAD document.
 * Dialog actions reach the drawing in two ways: speed, preview-path flags and the steering
 * override are written straight into the jig's settings or its dynamic vehicle, while direction,
 * wheel mode, undo and clash actions are sent as command-line keywords to the running command. The
 * Update*, SetWindow* and Enable* methods work the other way, raising events so the dialog mirrors
 * state that changed on the command side. WorkingDocument, MiteroSimulationJig and
 * MiteroPositionJig are assigned from outside after construction, and most setters do nothing
 * until they are.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Mitero.UIContext;
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using EltaNo;
using System;
using Mitero.WPF.Controls;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;

using VelvoTix;
using UiConnector.XmlToJson;
using UiConnector.MileZa;
using Teigha.Runtime;

namespace UiConnector
{
    class MiteroUiSimulationAssistantContext : MiteroUiContextBase, ISimulationAssistantContext
    {
        /// <summary>
        /// Starts as Centerline and selects which radius measure the steering override and
        /// GetLimitRadiusValue use.
        /// </summary>
        internal ECalculatedRadiusOrAngle RadiusType { get; private set; }
        /// <summary>
        /// Checked only by SetTurnWheel; while false, wheel-mode keywords are not sent.
        /// </summary>
        internal bool UnlockedCommandline { get; set; } = true;
        internal double Speed { get; set; } = 0;
        internal bool IsMinimalLock { get; private set; } = false;
        internal double MinimumRadius { get; private set; } = 0;
        /// <summary>
        /// When true, closing the dialog also cancels the command running in WorkingDocument.
        /// </summary>
        internal bool CancelCommandTrigger { get; set; } = true;
        /// <summary>
        /// Searched by SetSelectedCombination to turn a combination id into a vehicle object, so it
        /// must be non-null before that call.
        /// </summary>
        private MiteroVehicleLibraryCollectionMgd _libraryCollection = null;

        public bool EnableShowLibrary { get; set; } = true;
        /// <summary>
        /// Only stores the combination; MiteroVehicleMgd stays unset until SetSelectedCombination
        /// resolves it.
        /// </summary>
        public MiteroUiSimulationAssistantContext(ICombinationUnit selectedVehicle, MiteroVehicleLibraryCollectionMgd libraryCollection, double speed)
        {
            Speed = speed;
            RadiusType = ECalculatedRadiusOrAngle.Centerline;
            _libraryCollection = libraryCollection;
            SelectedCombination = selectedVehicle;
        }

        /// <summary>
        /// Builds a new read-only library context on each call, rooted at the library directory
        /// from the global path settings, with duplication turned off.
        /// </summary>
        public IVehicleLibraryContext GetLibraryContext()
        {
            MiteroUiVehicleLibraryContext libContext = new MiteroUiVehicleLibraryContext();
            libContext.LibService = new NorbeLio.MiteroUiLibraryService(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory);
            libContext.IsViewOnly = true;
            libContext.CanDuplicate = false;
            return libContext;
        }

        public Document WorkingDocument { get; set; }
        public VelvoTix.MiteroVehicleMgd MiteroVehicleMgd { get; set; }
        public JigVehicleStartPosition MiteroPositionJig { get; set; }
        public JigDriveSimulation MiteroSimulationJig { get; set; }
        public ICombinationUnit SelectedCombination { get; set; }
        public event EventHandler<DoubleValueChangedArgs> ReadRadiusChanged;
        public event EventHandler<BoolValueChangedArgs> ReadDirectionChanged;
        public event EventHandler<BoolValueChangedArgs> ReadTurnWheelChanged;
        public event EventHandler<BoolValueChangedArgs> EnableFunctionsChanged;
        public event EventHandler<BoolValueChangedArgs> EnableShowLibraryChanged;
        public event EventHandler<DoubleValueChangedArgs> ReadTurnSpeedChanged;
        public event EventHandler<BoolValueChangedArgs> ReadForwardPredictionChanged;
        public event EventHandler<BoolValueChangedArgs> ReadReversePredictionChanged;
        public event EventHandler<BoolValueChangedArgs> ReadClashDetectionCheckChanged;

        /// <summary>
        /// Both return fixed values (null and 0) and read none of the instance state; the active
        /// radius is reported by GetLimitRadiusValue instead.
        /// </summary>
        public string GetRadiusType()
        {
            return null;
        }
        public double GetRadiusValue()
        {
            return 0;
        }

        public double GetSpeedValue()
        {
            return Speed;
        }

        /// <summary>
        /// Turning the lock off clears the override radius to 0. The override is applied only when
        /// the simulation jig exists.
        /// </summary>
        public void LockMinimumState(bool value)
        {
            IsMinimalLock = value;
            if (!IsMinimalLock)
                MinimumRadius = 0;
            // The override uses the current RadiusType, so a later SetRadiusType does not re-apply
            // it until this method or SetMinimumRadius runs again.
            if (MiteroSimulationJig != null && MiteroSimulationJig.MiteroDynamicVehicle != null)
                MiteroSimulationJig.MiteroDynamicVehicle.vehicle().overrideMaxSteeringAngle(MinimumRadius, this.RadiusType);
        }

        /// <summary>
        /// Changes only the stored type; StringToRadiusType holds the mapping and its fallback.
        /// </summary>
        public void SetRadiusType(string value)
        {
            RadiusType = StringToRadiusType(value);
        }

        public void SetReversed(bool value)
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            // Without a generator the direction checks are skipped and the keyword is sent as
            // requested.
            if (MiteroSimulationJig.Generator != null)
            {
                // A keyword that would change nothing is not sent, e.g. asking for reverse while
                // the generator already drives in reverse; reverse is also refused when the
                // vehicle reports that reverse driving does not apply.
                if (MiteroSimulationJig.Generator.driveDirection() == EDriveDirection.DriveDirectionReverse && value)
                    return;
                if (MiteroSimulationJig.Generator.driveDirection() == EDriveDirection.DriveDirectionForward && !value)
                    return;
                if (MiteroVehicleMgd != null && !MiteroVehicleMgd.isReverseDriveApplicable() && value)
                    return;
            }

            // The trailing newline acts as Enter, so the running command accepts the keyword.
            string cmd = string.Format("{0}\n", value ? MiteroUiStrings.Instance().SimulationReverseKeyward : MiteroUiStrings.Instance().SimulationForwardKeyward);
            // The drawing window is focused first so the queued string goes to this document's
            // command line; the last argument echoes it there.
            WorkingDocument.Window.Focus();
            WorkingDocument.SendStringToExecute(cmd, false, false, true);
        }

        public void SetSelectedCombination(ICombinationUnit selectedCombination)
        {
            // The first library containing the combination's LocoMotiveId wins; if none contains
            // it, MiteroVehicleMgd keeps its previous value.
            for (int j = 0; j < _libraryCollection.vehicleLibrariesCount(); ++j)
            {
                int vehicleIndex = 0;
                if (!_libraryCollection.vehicleLibraryAt(j).findVehicleIndex(selectedCombination.LocoMotiveId, ref vehicleIndex))
                    continue;
                MiteroVehicleMgd = _libraryCollection.vehicleLibraryAt(j).vehicleAt(vehicleIndex);
                break;
            }

            // The start-position jig gets a fresh dynamic vehicle built from whichever vehicle is
            // now current.
            if (MiteroPositionJig != null)
                MiteroPositionJig.DynamicVehicle = new VelvoTix.MiteroDynamicVehicleMgd(MiteroVehicleMgd);
        }

        public void SetTurnSpeed(double value)
        {
            if (MiteroSimulationJig == null)
                return;

            // Zero or negative speeds are ignored; the jig stores the value converted to meters or
            // feet per second by library units, while Speed keeps it as given, so GetSpeedValue
            // returns it unchanged.
            if (value > 0)
            {
                MiteroSimulationJig.Settings.Speed = MiteroSimulationJig.Settings.LibraryUnits == ELibraryUnits.MillimetersLibraryUnit ? VelvoTix.MiteroUtils.MetersPerSecond(value) : VelvoTix.MiteroUtils.FeetPerSecond(value);
                Speed = value;
            }
        }

        /// <summary>
        /// Pushes a speed change to the dialog; this and every other event raised here uses a null
        /// sender.
        /// </summary>
        public void UpdateTurnSpeed(double value)
        {
            ReadTurnSpeedChanged?.Invoke(null, new DoubleValueChangedArgs(value));
        }

        public void SetTurnWheel(bool value)
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            if (MiteroSimulationJig.Generator != null)
            {
                // Nothing is sent when the request would not change the wheel mode: true (the
                // spiral-less keyword) proceeds only while the generator has spirals, false only
                // while it has none.
                if (MiteroSimulationJig.Generator.hasSpirals() != value)
                    return;
            }

            string cmd = value ? MiteroUiStrings.Instance().SimulationSpiralLessKeyward : MiteroUiStrings.Instance().SimulationSpiralKeyward;
            // The keyword is also dropped when the command line is locked or when the running
            // prompt does not currently offer it.
            if (!UnlockedCommandline || !MiteroSimulationJig.KeywordsData.Contains(cmd))
                return;

            string keyword = string.Format("{0}\n", cmd);
            WorkingDocument.Window.Focus();
            WorkingDocument.SendStringToExecute(keyword, false, false, true);
        }

        /// <summary>
        /// Radius listeners are detached first; then, if CancelCommandTrigger is set, the
        /// control-character string is sent to cancel the running command.
        /// </summary>
        public override bool CloseDialogCommand()
        {
            this.ReadRadiusChanged = null;
            if (WorkingDocument != null && CancelCommandTrigger)
                WorkingDocument.SendStringToExecute("\x03\x03", false, true);
            return true;
        }

        /// <summary>
        /// Unlike the direction and wheel keywords, undo is sent without focusing the drawing
        /// window.
        /// </summary>
        public void Undo()
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            string cmd = string.Format("{0}\n", MiteroUiStrings.Instance().SimulationUndoKeyward);
            WorkingDocument.SendStringToExecute(cmd, false, false, true);
        }

        /// <summary>
        /// While unlocked the requested value is discarded: locked with 12 pushes and returns 12,
        /// unlocked pushes and returns 0.
        /// </summary>
        public double SetMinimumRadius(double value)
        {
            MinimumRadius = IsMinimalLock ? value : 0;
            if (MiteroSimulationJig != null && MiteroSimulationJig.MiteroDynamicVehicle != null)
                MiteroSimulationJig.MiteroDynamicVehicle.vehicle().overrideMaxSteeringAngle(MinimumRadius, this.RadiusType);
            return MinimumRadius;
        }
        /// <summary>
        /// Only echoes the value to the dialog through ReadRadiusChanged and returns it unchanged.
        /// </summary>
        public double UpdateMinimalRadius(double value)
        {
            ReadRadiusChanged?.Invoke(null, new DoubleValueChangedArgs(value));
            return value;
        }

        /// <summary>
        /// These three raise events so the dialog reflects direction, wheel mode and enabled state
        /// decided on the command side.
        /// </summary>
        public void SetWindowToReverseDrive(bool isReversed)
        {
            ReadDirectionChanged?.Invoke(null, new BoolValueChangedArgs(isReversed));
        }
        public void SetWindowTurnOnSpot(bool isTurnOnSpot)
        {
            ReadTurnWheelChanged?.Invoke(null, new BoolValueChangedArgs(isTurnOnSpot));
        }
        public void SetWindowControlsEnabled(bool isEnabled)
        {
            EnableFunctionsChanged?.Invoke(null, new BoolValueChangedArgs(isEnabled));
        }

        public void SetEnableShowLibrary(bool isEnabled)
        {
            EnableShowLibraryChanged?.Invoke(null, new BoolValueChangedArgs(isEnabled));
        }


        /// <summary>
        /// Matches by ordinal string equality; null or any unrecognised text falls back to
        /// Centerline, and the wall-to-wall and curb-to-curb names map to the inner variants of
        /// those measures.
        /// </summary>
        internal static ECalculatedRadiusOrAngle StringToRadiusType(string sRadius)
        {
            if (sRadius == Mitero.UIContext.Enums.RadiusType.Centerline)
                return ECalculatedRadiusOrAngle.Centerline;
            else if (sRadius == Mitero.UIContext.Enums.RadiusType.InnerTurn)
                return ECalculatedRadiusOrAngle.InnerTurn;
            else if (sRadius == Mitero.UIContext.Enums.RadiusType.WallToWall)
                return ECalculatedRadiusOrAngle.InnerWall2Wall;
            else if (sRadius == Mitero.UIContext.Enums.RadiusType.CurbToCurb)
                return ECalculatedRadiusOrAngle.InnerCurb2Curb;
            else
                return ECalculatedRadiusOrAngle.Centerline;
        }

        /// <summary>
        /// While unlocked, MinimumRadius is refreshed from the dynamic vehicle's current value in
        /// RadiusType, taken as absolute so a negative result is reported positive; while locked,
        /// the locked value is returned as is.
        /// </summary>
        public double GetLimitRadiusValue()
        {
            if (!IsMinimalLock && MiteroSimulationJig != null && MiteroSimulationJig.MiteroDynamicVehicle != null)
                MinimumRadius = Math.Abs(MiteroSimulationJig.MiteroDynamicVehicle.radiusOrAngle(RadiusType, true));
            return MinimumRadius;
        }

        /// <summary>
        /// Reached only through the interface; updates the live jig, then stores the choice in the
        /// current global template, saving only when the stored value differs.
        /// </summary>
        void ISimulationAssistantContext.SetReversePreviewPath(bool value)
        {
            if (MiteroSimulationJig == null)
                return;

            MiteroSimulationJig.Settings.TurnPredictionBackward = value;

            UiConnector.Settings.ZenvaNexGlobalTemplateSettings _currentGlobalTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            if (_currentGlobalTemplate != null && _currentGlobalTemplate.Settings.HorizontalAnalysisSettings.TurnPredictionReverse != value)
            {
                _currentGlobalTemplate.Settings.HorizontalAnalysisSettings.TurnPredictionReverse = value;
                _currentGlobalTemplate.SaveSettings();
            }

        }

        void ISimulationAssistantContext.SetForwardPreviewPath(bool value)
        {
            if (MiteroSimulationJig == null)
                return;

            MiteroSimulationJig.Settings.TurnPredictionForward = value;
            UiConnector.Settings.ZenvaNexGlobalTemplateSettings _currentGlobalTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            if (_currentGlobalTemplate != null && _currentGlobalTemplate.Settings.HorizontalAnalysisSettings.TurnPredictionForward != value)
            {
                _currentGlobalTemplate.Settings.HorizontalAnalysisSettings.TurnPredictionForward = value;
                _currentGlobalTemplate.SaveSettings();
            }
        }

        public void UpdateForwardPrediction(bool isOn)
        {
            ReadForwardPredictionChanged?.Invoke(null, new BoolValueChangedArgs(isOn));
        }

        public void UpdateReversePrediction(bool isOn)
        {
            ReadReversePredictionChanged?.Invoke(null, new BoolValueChangedArgs(isOn));
        }

        /// <summary>
        /// Sent without focusing the window and with echo turned off, unlike the other keyword
        /// senders.
        /// </summary>
        public void SetClashDetectionChecked(bool value)
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;
            string cmd = string.Format("{0}\n", value ? MiteroUiStrings.Instance().SimulationClashOn : MiteroUiStrings.Instance().SimulationClashOff);
            WorkingDocument.SendStringToExecute(cmd, false, false, false);
        }

        /// <summary>
        /// Opens the clash settings by sending their keyword to the running command.
        /// </summary>
        public void OpenClashSettings()
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
            
                return;
            string cmd = string.Format("{0}\n", MiteroUiStrings.Instance().SimulationClashKeyward);
            WorkingDocument.SendStringToExecute(cmd, false, false, true);
        }

        /// <summary>
        /// Raises the clash checkbox event so the dialog follows a change made on the command side.
        /// </summary>
        public void EnableClashDetection(bool isEnabled)
        {
            ReadClashDetectionCheckChanged?.Invoke(null, new BoolValueChangedArgs(isEnabled));
        }
    }
}
