/*
 * Backs the simulation assistant window during a drive simulation and sits between its controls
 * and the running AutoCAD command. Most control actions become command-line keywords queued with
 * SendStringToExecute on WorkingDocument, so they do nothing until WorkingDocument and
 * MiteroSimulationJig are set. Radius limits, speed and preview flags are written straight into
 * the jig, its dynamic vehicle or the current template. The Update, SetWindow and Enable methods
 * work the other way: they raise events with a null sender so the window can show state the
 * command has changed.
 */
using Brimerix.OPM;
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.Events;
using Mitero.UIContext.Enums;
using VelvoTix;

using UiConnector.MileZa;
using UiConnector.NorbeLio;
using IDialog = Mitero.UIContext.IDialogs.IDialog;

namespace UiConnector
{
    /// <summary>
    /// IsMinimalLock decides whether MinimumRadius holds a user-entered value or one read back from
    /// the vehicle by GetLimitRadiusValue.
    /// </summary>
    class MiteroUiSimulationAssistantContext : MileZa.MiteroUiContextBase, ISimulationAssistantContext
    {
        public event EventHandler<DoubleValueChangedArgs>? ReadRadiusChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadDirectionChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadTurnWheelChanged;
        public event EventHandler<BoolValueChangedArgs>? EnableFunctionsChanged;
        public event EventHandler<BoolValueChangedArgs>? EnableShowLibraryChanged;
        public event EventHandler<DoubleValueChangedArgs>? ReadTurnSpeedChanged;

        /// <summary>
        /// Both default to true. When UnlockedCommandline is false, SetTurnWheel sends nothing, and
        /// CancelCommandTrigger decides whether CloseDialogCommand cancels the running command.
        /// </summary>
        internal bool UnlockedCommandline { get; set; } = true;
        internal bool CancelCommandTrigger { get; set; } = true;
        /// <summary>
        /// Speed keeps the value as given, while SetTurnSpeed stores a unit-converted copy in the
        /// jig settings.
        /// </summary>
        internal double Speed { get; set; }

        internal ECalculatedRadiusOrAngle RadiusType { get; private set; }
        internal bool IsMinimalLock { get; private set; }
        public bool EnableShowLibrary { get; set; } = true;
        internal double MinimumRadius { get; private set; }

        public event EventHandler<BoolValueChangedArgs>? ReadForwardPredictionChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadReversePredictionChanged;

        private MiteroVehicleLibraryCollectionMgd _libraryCollection;


        public MiteroUiSimulationAssistantContext(ICombinationUnit selectedVehicle, MiteroVehicleLibraryCollectionMgd libraryCollection, double speed)
        {
            // The constructor only records the selection; MiteroVehicleMgd stays null until
            // SetSelectedCombination resolves it in the library collection. RadiusType starts at
            // centerline.
            Speed = speed;
            RadiusType = ECalculatedRadiusOrAngle.eCentral;
            _libraryCollection = libraryCollection;
            SelectedCombination = selectedVehicle;
        }

        // vehicle library context
        public IVehicleLibraryContext GetLibraryContext()
        {
            // Each call builds a new view-only context that reads vehicles from the library
            // directory in the global path settings, with duplication disabled.
            return new MiteroUiVehicleLibraryContext
            {
                LibService = new MiteroUiLibraryService(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory),
                IsViewOnly =  true,
                CanDuplicate = false,
            };
        }


        public Document? WorkingDocument { get; set; }

        public MiteroVehicleMgd? MiteroVehicleMgd { get; set; }
        public JigVehicleStartPosition? MiteroPositionJig { get; set; }
        public JigDriveSimulation? MiteroSimulationJig { get; set; }
        public ICombinationUnit? SelectedCombination { get; set; }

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

        public void LockMinimumState(bool value)
        {
            // Unlocking resets MinimumRadius to 0. In both cases, the current MinimumRadius and
            // RadiusType are pushed to the dynamic vehicle when the jig has one.
            IsMinimalLock = value;

            if (!IsMinimalLock)
                MinimumRadius = 0;

            if (MiteroSimulationJig != null && MiteroSimulationJig.MiteroDynamicVehicle != null)
                MiteroSimulationJig.MiteroDynamicVehicle.vehicle().overrideMaxSteeringAngle(MinimumRadius, RadiusType);
        }

        public void SetRadiusType(string value)
        {
            // Unknown strings fall back to centerline. The new type reaches the vehicle only at
            // the next LockMinimumState or SetMinimumRadius call.
            RadiusType = StringToRadiusType(value);
        }

        public void SetReversed(bool value)
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            // Nothing is sent when the generator already drives in the requested direction, or
            // when reverse is requested for a vehicle that cannot reverse. For example, driving
            // forward with value false returns at the second check. Without a generator, the
            // keyword is sent unchecked.
            if (MiteroSimulationJig.Generator != null)
            {
                if (MiteroSimulationJig.Generator.driveDirection() == EDriveDirection.eDriveBackward && value)
                    return;
                if (MiteroSimulationJig.Generator.driveDirection() == EDriveDirection.eDriveForward && !value)
                    return;

                if (MiteroVehicleMgd != null && !MiteroVehicleMgd.isReverseDriveApplicable() && value)
                    return;
            }
            var message = $"{(value ? MiteroUiStrings.Instance().SimulationReverseKeyward : MiteroUiStrings.Instance().SimulationForwardKeyward)}\n";
            // The drawing window takes focus before the keyword and newline are queued, so the
            // running command reads them as input; the last argument echoes them on the command
            // line.
            WorkingDocument.Window.Focus();
            WorkingDocument.SendStringToExecute(message, false, false, true);
        }

        public void SetSelectedCombination(ICombinationUnit? selectedCombination)
        {
            // Libraries are scanned in order, and the first vehicle whose id matches LocoMotiveId
            // is kept. If none matches, MiteroVehicleMgd keeps its previous value.
            for (int i = 0; i < _libraryCollection.vehicleLibrariesCount(); i++)
            {
                int index = 0;
                if (_libraryCollection.vehicleLibraryAt(i).findVehicleIndex(selectedCombination.LocoMotiveId, ref index))
                {
                    MiteroVehicleMgd = _libraryCollection.vehicleLibraryAt(i).vehicleAt(index);
                    break;
                }
            }

            // The position jig gets a new dynamic vehicle built from the resolved vehicle.
            if (MiteroPositionJig != null)
                MiteroPositionJig.DynamicVehicle = new MiteroDynamicVehicleMgd(MiteroVehicleMgd);
        }

        public void SetTurnSpeed(double value)
        {
            if (MiteroSimulationJig == null)
                return;

            // Zero and negative speeds are ignored. The jig receives the speed through
            // MetersPerSecond when LibraryUnits is metric and through FeetPerSecond otherwise.
            if (value > 0)
            {
                MiteroSimulationJig.Settings.Speed = MiteroSimulationJig.Settings.LibraryUnits == ELibraryUnits.eMetric ?
                    VelvoTix.MiteroUtils.MetersPerSecond(value) : VelvoTix.MiteroUtils.FeetPerSecond(value);
                Speed = value;
            }
        }

        public void UpdateTurnSpeed(double value)
        {
            ReadTurnSpeedChanged?.Invoke(null, new DoubleValueChangedArgs(value));
        }

        public void SetTurnWheel(bool value)
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            // This continues only when hasSpirals equals value: true, meaning spirals are on,
            // sends the spiral-less keyword, and false sends the spiral keyword, so the keyword
            // always switches to the other mode.
            if (MiteroSimulationJig.Generator != null && MiteroSimulationJig.Generator.hasSpirals() != value)
                return;

            string message = value ? MiteroUiStrings.Instance().SimulationSpiralLessKeyward : MiteroUiStrings.Instance().SimulationSpiralKeyward;


            // The keyword is also dropped when the command line is locked or the jig does not
            // currently offer it.
            if (!UnlockedCommandline || !MiteroSimulationJig.KeywordsData.Contains(message))
                return;

            var command = $"{message}\n";
            WorkingDocument.Window.Focus();
            WorkingDocument.SendStringToExecute(command, false, false, true);
        }

        public override bool CloseDialogCommand()
        {
            // Only ReadRadiusChanged loses its subscribers; the other events keep theirs.
            ReadRadiusChanged = null;
            if (WorkingDocument != null && CancelCommandTrigger)
            {
                // Two Ctrl+C characters cancel the running command, sent with wrapUpInactiveDoc
                // set. The method returns true whether or not they are sent.
                WorkingDocument.SendStringToExecute('\u0003' + ("\u0003"), false, true, false);
            }

            return true;
        }

        public void Undo()
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            var message = $"{MiteroUiStrings.Instance().SimulationUndoKeyward}\n";

            WorkingDocument.SendStringToExecute(message, false, false, true);
        }

        public double SetMinimumRadius(double value)
        {
            // The value is stored only while locked; otherwise the minimum becomes 0. For example,
            // 12.5 gives 12.5 when locked and 0 when unlocked. The stored value is returned so the
            // caller can show what was applied.
            MinimumRadius = IsMinimalLock ? value : 0;

            if (MiteroSimulationJig != null && MiteroSimulationJig.MiteroDynamicVehicle != null)
                MiteroSimulationJig.MiteroDynamicVehicle.vehicle().overrideMaxSteeringAngle(MinimumRadius, RadiusType);
            return MinimumRadius;
        }

        public double UpdateMinimalRadius(double value)
        {
            ReadRadiusChanged?.Invoke(null, new DoubleValueChangedArgs(value));
            return value;
        }

        public void SetWindowToReverseDrive(bool isReversed)
        {
            ReadDirectionChanged?.Invoke(null, new BoolValueChangedArgs(isReversed));
        }

        public void SetWindowTurnOnSpot(bool isTurnOnSpot)
        {
            ReadTurnWheelChanged?.Invoke(null, new BoolValueChangedArgs(isTurnOnSpot));
        }

        public void SetWindowControlsEnabled(bool isEnabled = true)
        {
            EnableFunctionsChanged?.Invoke(null, new BoolValueChangedArgs(isEnabled));
        }

        public void SetEnableShowLibrary(bool isEnabled)
        {
            EnableShowLibraryChanged?.Invoke(null, new BoolValueChangedArgs(isEnabled));
        }

        internal static ECalculatedRadiusOrAngle StringToRadiusType(string sRadius)
        {
            // Compares against the RadiusType string constants; any other value, including null,
            // maps to eCentral.
            if (sRadius == Mitero.UIContext.Enums.RadiusType.Centerline)
                return ECalculatedRadiusOrAngle.eCentral;
            else if (sRadius == Mitero.UIContext.Enums.RadiusType.InnerTurn)
                return ECalculatedRadiusOrAngle.eMinimum;
            else if (sRadius == Mitero.UIContext.Enums.RadiusType.WallToWall)
                return ECalculatedRadiusOrAngle.eWallToWall;
            else if (sRadius == Mitero.UIContext.Enums.RadiusType.CurbToCurb)
                return ECalculatedRadiusOrAngle.eCurbToCurb;

            return ECalculatedRadiusOrAngle.eCentral;
           }

        public double GetLimitRadiusValue()
        {
            // When unlocked, the limit is read live from the dynamic vehicle for the current
            // RadiusType, made positive with Math.Abs, and cached in MinimumRadius. When locked,
            // the user value is returned unchanged.
            if (!IsMinimalLock && MiteroSimulationJig != null && MiteroSimulationJig.MiteroDynamicVehicle != null)
                MinimumRadius = Math.Abs(MiteroSimulationJig.MiteroDynamicVehicle.radiusOrAngle(RadiusType, true));
            return MinimumRadius;
        }

        void ISimulationAssistantContext.SetReversePreviewPath(bool value)
        {
            if (MiteroSimulationJig == null)
                return;

            // The jig setting changes at once, but the current template is saved only when its
            // stored flag differs, so repeating the same value does not save again.
            MiteroSimulationJig.Settings.TurnPredictionBackward = value;

            var template = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            if (template != null && template.Settings.HorizontalAnalysisSettings.TurnPredictionReverse != value)
            {
                template.Settings.HorizontalAnalysisSettings.TurnPredictionReverse = value;
                template.SaveSettings();
            }
        }

        void ISimulationAssistantContext.SetForwardPreviewPath(bool value)
        {
            if (MiteroSimulationJig == null)
                return;

            // Works like the reverse preview, but for forward prediction.
            MiteroSimulationJig.Settings.TurnPredictionForward = value;

            var template = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate();

            if (template != null && template.Settings.HorizontalAnalysisSettings.TurnPredictionForward != value)
            {
                template.Settings.HorizontalAnalysisSettings.TurnPredictionForward = value;
                template.SaveSettings();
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

        /*
         * Clash Detector
         */
        public event EventHandler<BoolValueChangedArgs>? ReadClashDetectionCheckChanged;

        /// <summary>
        /// Sends the clash detection on or off keyword to the running simulation command.
        /// </summary>
        /// <param name="value">value to set the check box</param>
        public void SetClashDetectionChecked(bool value)
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            var message = $"{(value ? MiteroUiStrings.Instance().SimulationClashOn : MiteroUiStrings.Instance().SimulationClashOff)}\n";

            // Unlike the other keywords, this one is sent without focusing the window and without
            // echo.
            WorkingDocument.SendStringToExecute(message, false, false, false);
        }

        /// <summary>
        /// Sends the command to AutoCAD to open the clash settings dialog.
        /// </summary>
        public void OpenClashSettings()
        {
            if (MiteroSimulationJig == null || WorkingDocument == null)
                return;

            // Only the keyword is queued; the running command reacts to it by opening the clash
            // settings.
            var message = $"{MiteroUiStrings.Instance().SimulationClashKeyward}\n";
            WorkingDocument.SendStringToExecute(message, false, false, true);
        }

        public void EnableClashDetection(bool isEnabled)
        {
            ReadClashDetectionCheckChanged?.Invoke(null, new BoolValueChangedArgs(isEnabled));
        }
    }
}
