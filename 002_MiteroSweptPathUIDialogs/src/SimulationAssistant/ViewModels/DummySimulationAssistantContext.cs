/*
 * Dummy implementation of ISimulationAssistantContext. Its getters return fixed numbers and its
 * setters only log through DebuggingMethods.QC. The selection is the first combination of the last
 * library in SweptPathUIGlobals.LibService. The parameterless constructor also sets up a
 * one-second timer whose tick raises the radius and enable-functions events, and InvokReversed
 * raises the direction event on demand.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.DummyServices;
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers;
using Mitero.WPF.Services;
using System;
using System.Linq;
using System.Timers;
using Mitero.WPF;
using DebuggingMethods = Mitero.WPF.Helpers.DebuggingMethods;

namespace Mitero.SweptPathUI.Dialogs.SimulationAssistant.ViewModels
{
    internal class DummySimulationAssistantContext : DummyContextBase, ISimulationAssistantContext
    {
        /// <summary>
        /// Assigned only by the parameterless constructor, so it stays null when a combination is
        /// passed in directly.
        /// </summary>
        private System.Timers.Timer t;

        /// <summary>
        /// Only SelectedCombination is set here. No timer is created, and the base constructor runs
        /// first.
        /// </summary>
        public DummySimulationAssistantContext(ICombinationUnit _SelectedVehicle) : base()
        {
            SelectedCombination = _SelectedVehicle;
        }

        /// <summary>
        /// Last() and First() throw InvalidOperationException if there are no libraries or the last
        /// library has no combinations. LibService must be non-null.
        /// </summary>
        internal DummySimulationAssistantContext() :
            this(SweptPathUIGlobals.LibService.GetCombinations(
                SweptPathUIGlobals.LibService.GetLibraries().Last().Id).First())

        {
            // With no SynchronizingObject, Elapsed runs on a thread-pool thread, so handlers of
            // the events raised in T_Elapsed are not on the UI thread.
            t = new System.Timers.Timer();
            t.Interval = 1000;
            t.Elapsed += T_Elapsed;
        }

        /// <summary>
        /// Field-like events can only be raised inside this class. ReadRadiusChanged and
        /// EnableFunctionsChanged are raised only by T_Elapsed, ReadDirectionChanged only by
        /// InvokReversed, and the rest are never raised here.
        /// </summary>
        public event EventHandler<BoolValueChangedArgs>? EnableFunctionsChanged;
        public event EventHandler<BoolValueChangedArgs>? EnableShowLibraryChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadClashDetectionCheckChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadDirectionChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadForwardPredictionChanged;
        public event EventHandler<DoubleValueChangedArgs>? ReadRadiusChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadReversePredictionChanged;
        public event EventHandler<DoubleValueChangedArgs>? ReadTurnSpeedChanged;
        public event EventHandler<BoolValueChangedArgs>? ReadTurnWheelChanged;
        public event EventHandler? RequestOpenClashSettings;

        public ICombinationUnit SelectedCombination { get; set; }

        /// <summary>
        /// Each call returns a new view-only library context with duplication disabled.
        /// </summary>
        public IVehicleLibraryContext GetLibraryContext()
        {
            return new DummyVehicleLibraryContext { IsViewOnly = true, CanDuplicate = false };
        }

        /// <summary>
        /// A fixed limit of 25.5, above the fixed radius of 22 returned by GetRadiusValue.
        /// </summary>
        public double GetLimitRadiusValue()
        {
            return 25.5;
        }

        public string? GetRadiusType()
        {
            return null;
        }

        public double GetRadiusValue()
        {
            return 22;
        }

        public double GetSpeedValue()
        {
            return 25;
        }

        public void LockMinimumState(bool value)
        {
            DebuggingMethods.QC.Log($"LockMinimumState called with value: {value}", "Info");
        }

        public void OpenClashSettings()
        {
            // The library service is cast to DummyLibraryService, so any other service type throws
            // InvalidCastException. The settings are looked up by the selected combination's Id.
            ClashDetectionDialog cpd = new ClashDetectionDialog(
                ((DummyLibraryService)SweptPathUIGlobals.LibService).GetClashSettings(SelectedCombination.Id).ClashHorizontalSettingsContext);
            // IntPtr.Zero is passed as the owner window handle.
            MiteroStyleGlobals.Msgservice.ShowWindow(IntPtr.Zero, cpd);
        }

        public void SetClashDetectionChecked(bool value)
        {
            DebuggingMethods.QC.Log($"SetClashDetectionChecked called with value: {value}", "Info");
        }

        public void SetForceStraight(bool value)
        {
            DebuggingMethods.QC.Log($"SetForceStraight called with value: {value}", "Info");
        }

        public void SetForwardPreviewPath(bool value)
        {
            DebuggingMethods.QC.Log($"SetForwardPreviewPath called with value: {value}", "Info");
        }

        /// <summary>
        /// Returns 0 whatever value is passed.
        /// </summary>
        public double SetMinimumRadius(double value)
        {
            DebuggingMethods.QC.Log($"SetMinimumRadius called with value: {value}", "Info");
            return 0;
        }

        public void SetRadiusType(string value)
        {
            DebuggingMethods.QC.Log($"SetRadiusType called with value: {value}", "Info");
        }

        public void SetReversed(bool value)
        {
            DebuggingMethods.QC.Log($"SetReversed called with value: {value}", "Info");
        }

        public void SetReversePreviewPath(bool value)
        {
            DebuggingMethods.QC.Log($"SetReversePreviewPath called with value: {value}", "Info");
        }

        /// <summary>
        /// Logs only; the SelectedCombination property is not changed.
        /// </summary>
        public void SetSelectedCombination(ICombinationUnit selectedCombination)
        {
            DebuggingMethods.QC.Log($"SetSelectedCombination called with vehicle: {selectedCombination}", "Info");
        }

        public void SetSelectedVehicle(IVehicle? selectedVehicle)
        {
            DebuggingMethods.QC.Log($"SetSelectedVehicle called with vehicle: {selectedVehicle}", "Info");
        }

        public void SetTurnSpeed(double value)
        {
            DebuggingMethods.QC.Log($"SetTurnSpeed called with value: {value}", "Info");
        }

        public void SetTurnWheel(bool value)
        {
            DebuggingMethods.QC.Log($"SetTurnWheel called with value: {value}", "Info");
        }

        public void Undo()
        {
            DebuggingMethods.QC.Log("Undo Command Triggered", "Info");
        }

        internal void InvokReversed(bool v)
        {
            // Invoked with a null sender and a null check, so it raises nothing when no handler
            // is attached.
            ReadDirectionChanged?.Invoke(null, new BoolValueChangedArgs(v));
        }

        /// <summary>
        /// Both values come from the current wall-clock second. At second 14 the radius event
        /// carries 14 and functions are enabled; at second 15 it carries 15 and they are disabled.
        /// The radius stays within 0 to 59.
        /// </summary>
        private void T_Elapsed(object? sender, ElapsedEventArgs e)
        {
            ReadRadiusChanged?.Invoke(this, new DoubleValueChangedArgs(DateTime.Now.Second));
            EnableFunctionsChanged?.Invoke(this, new BoolValueChangedArgs(DateTime.Now.Second % 2 == 0));
        }
    }
}
