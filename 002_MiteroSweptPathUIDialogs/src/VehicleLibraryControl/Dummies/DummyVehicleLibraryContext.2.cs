/*
 * Implements the vehicle-library context with no real actions. Each action method only writes an
 * "Info" message through QC.Log, and SetViewOnly only raises IsViewOnlyChanged. The remaining
 * members are plain settable properties.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies
{
    using System;
    using Mitero.SweptPathUI.Abstracts;
    using Mitero.UIContext.Events;
    using Mitero.UIContext.IDialogs;
    using Mitero.UIContext.IModels;
    using Mitero.WPF.Helpers.DebuggingMethods;

    internal class DummyVehicleLibraryContext : DummyContextBase, IVehicleLibraryContext
    {
        /// <summary>
        /// Occurs when is view only is changed.
        /// </summary>
        public event EventHandler<BoolValueChangedArgs> IsViewOnlyChanged;

        /// <summary>
        /// SetViewOnly does not write this property, so it changes only through its setter.
        /// </summary>
        public bool IsViewOnly { get; set; }

        public ICombinationUnit SelectedCombinationUnit { get; set; }

        /// <summary>
        /// Starts as true, so duplication is allowed until a caller sets it false.
        /// </summary>
        public bool CanDuplicate { get; set; } = true;

        public void AddNewLibrary() => QC.Log("AddNewLibrary method called", "Info");

        /// <summary>
        /// The vehicle is appended through string concatenation, so the message shows its ToString
        /// result, or nothing for null.
        /// </summary>
        public void Drive(ICombinationUnit vehicle) => QC.Log("Drive method called with vehicle: " + vehicle, "Info");

        public void GuidedDrive(ICombinationUnit vehicle) => QC.Log("Guided Drive method called with vehicle: " + vehicle, "Info");

        /// <summary>
        /// Subscribers get the new value only through the BoolValueChangedArgs; with no subscribers
        /// the call does nothing.
        /// </summary>
        public void SetViewOnly(bool isViewOnly)
            => this.IsViewOnlyChanged?.Invoke(this, new BoolValueChangedArgs(isViewOnly));

        public void VerticalClearance(ICombinationUnit vehicle)
            => QC.Log("Vertical Clearance method called with vehicle: " + vehicle, "Info");
    }
}
