using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Helpers;
using Mitero.WPF.Services;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using DebuggingMethods = Mitero.WPF.Helpers.DebuggingMethods;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.Dummies
{
    /// <summary>
    /// Implements a dummy simulation navigator context for demonstration/testing purposes.
    /// This class extends <see cref="DummyContextBase"/> and provides simulated behaviors,
    /// property change events, and animation controls without requiring a real simulation backend.
    /// </summary>
    internal class DummySimulationContext : DummyContextBase, ISimulationNavigatorContext
    {
        #region Fields


        /// <summary>
        /// Indicates whether the simulation timer event handler is currently executing.
        /// Used to prevent re-entrancy issues in the timer callback.
        /// </summary>
        private bool isrunning = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DummySimulationContext"/> class.
        /// Creates a timer with a one-second interval wired to raise simulated property changed events.
        /// </summary>
        public DummySimulationContext()
        {
            // Create a timer that ticks every second for simulated updates
            System.Timers.Timer t = new System.Timers.Timer
            {
                Interval = 1000 // milliseconds
            };
            // The timer is neither started nor stored in a field, so as shown T_Elapsed only runs
            // if something enables it; a System.Timers.Timer raises Elapsed on a thread-pool
            // thread, not the UI thread.
            t.Elapsed += T_Elapsed;
        }

        #endregion

        #region ISimulationNavigatorContext Implementation

        /// <summary>
        /// Occurs when a swept path is added to the simulation context.
        /// </summary>
        public event EventHandler<AddValueChangedArgs>? AddSweptPathChanged;

        /// <summary>
        /// Occurs when the deleted state flag of a swept path changes.
        /// </summary>
        public event EventHandler<BoolValueChangedArgs>? ReadDeletedChanged;

        /// <summary>
        /// Occurs when the visibility (hide) state of a swept path changes.
        /// </summary>
        public event EventHandler<BoolValueChangedArgs>? ReadHideChanged;

        /// <summary>
        /// Occurs when the selection state of a swept path changes.
        /// </summary>
        public event EventHandler<BoolValueChangedArgs>? ReadSelectedChanged;

        /// <summary>
        /// Occurs when the simulation navigator's data is refreshed.
        /// </summary>
        public event EventHandler? RefreshChanged;


        /// <summary>
        /// Simulates the creation of a vehicle report for the specified swept path.
        /// In this dummy implementation, it simply logs to the message service.
        /// </summary>
        /// <param name="contextPath">The swept path for which the report would be created.</param>
        public void CreateVehicleReport(ISweptPath contextPath)
        {
            MiteroStyleGlobals.Msgservice.AlertUser(
                IntPtr.Zero, "Reporting", "Report simulation dialog box", MessageType.Add);
        }

        /// <summary>
        /// Returns a list of dummy swept path groups for display in the simulation navigator.
        /// </summary>
        /// <returns>A list of <see cref="ISweptPathGroup"/> instances.</returns>
        public List<ISweptPathGroup> GetSweptPaths()
        {
            DebuggingMethods.QC.Log("GetSweptPaths method called.", "Info");
            // The groups come straight from the shared library service, so this context holds no
            // path state of its own.
            return SweptPathUIGlobals.LibService.GetSweptGroups();
        }

        /// <summary>
        /// Simulates running an animation control for the specified swept path.
        /// In this dummy implementation, it opens a new dummy animation dialog.
        /// </summary>
        /// <param name="sweptPath">The swept path to animate.</param>
        public void RunAnimationControl(ISweptPath sweptPath)
        {
            // Each call builds a new dialog with a new dummy context; no state is shared between
            // animation windows.
            var libCont = new Mitero.SweptPathUI.AnimationControl.AnimationDialog(new AnimationControl.Dummies.DummyAnimationDialogContext());
            MiteroStyleGlobals.Msgservice.ShowWindow(IntPtr.Zero, libCont);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Retrieves a random swept path from the list of available swept paths provided by the library service.
        /// </summary>
        /// <returns>A randomly selected <see cref="ISweptPath"/>.</returns>
        private static ISweptPath GetRandomFromList()
        {
            ulong id = SweptPathUIGlobals.LibService.GetSweptGroups().GetRandomValue().Id;
            var o = SweptPathUIGlobals.LibService.GetSweptPaths(id).GetRandomValue();
            return o;
        }

        /// <summary>
        /// Timer callback that periodically raises simulated property change events
        /// for the simulation navigator, triggering hide, delete, selection, and add changes.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Event arguments.</param>
        private void T_Elapsed(object? sender, ElapsedEventArgs e)
        {
            // Prevent overlapping executions
            if (isrunning) return;
            // This flag is a plain bool with no lock, so two pool threads can both pass the check
            // before either sets it; it only skips a tick that starts while an earlier one is
            // still visibly running.
            isrunning = true;
            try
            {

            // Determine which events to raise in this tick from the signal time
            bool hideChanged = e.SignalTime.Second % 2 == 0;
            // The flags come from the wall-clock second of the signal time, so ticks repeat the
            // same pattern each minute: at second 0 all four flags are true, at second 10 hide and
            // selection are true.
            bool readSelectedChanged = e.SignalTime.Second % 5 == 0;
            bool sweepAdd = e.SignalTime.Second % 7 == 0;
            bool deleteChanged = e.SignalTime.Second % 9 == 0;

            // Picking a random path needs at least one group, and that group needs at least one
            // path, in the library service.
            ISweptPath ctx = GetRandomFromList();

            // Raise hide state changed
            ReadHideChanged?.Invoke(
                this,
                new BoolValueChangedArgs(hideChanged, ctx));

            if (deleteChanged)
            {
                // Raise deleted state changed
                ctx = GetRandomFromList();
                // Like the other events this is invoked with a null check, so a tick with
                // deleteChanged true raises nothing if no handler is attached.
                ReadDeletedChanged?.Invoke(this,
                    new BoolValueChangedArgs(deleteChanged, ctx));
            }

            // Raise selection state changed
            ctx = GetRandomFromList();
            ReadSelectedChanged?.Invoke(
                this,
                new BoolValueChangedArgs(readSelectedChanged, ctx));

            // Occasionally add a new swept path
            if (sweepAdd)
            {
                var group = SweptPathUIGlobals.LibService.GetSweptGroups().GetRandomValue();
                // An existing path in the group is reused and changed in place; a new one is
                // created and added to the service only when the group is empty.
                var r = group.GetSweptPaths().FirstOrDefault();
                if (r == null)
                {
                    r = new DummySweptPathContext(
                        typeof(SweptPathKind).GetRandomValue());
                    // The group id is set before AddSweptPath so the service can file the path
                    // under that group.
                    r.GroupId = group.Id;
                    SweptPathUIGlobals.LibService.AddSweptPath(r);
                }

                // Flipping the clash flag each time gives listeners a visible change even when the
                // same path is reused.
                r.IsClashDetectionCalculated = !r.IsClashDetectionCalculated;

                // Modify its title for display
                r.Title = $"Generated Swept {DateTime.Now.Second}";
                // Also invoked with a null check, so it raises nothing on a tick with sweepAdd true
                // when no handler is attached.
                AddSweptPathChanged?.Invoke(this, new AddValueChangedArgs(r));
            }

            }
            finally
            {
            // Release lock
            isrunning = false;
            }
        }

        #endregion
    }
}
