/*
 * Test library context whose add-library, drive, guided drive and vertical clearance actions only
 * write a log line through QC.Log. Duplication is allowed by default. SetViewOnly only raises
 * IsViewOnlyChanged, so listeners read the new value from the event arguments.
 */
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.WPF.Helpers.DebuggingMethods;
using System;
using Mitero.UIContext.IModels;
using Mitero.SweptPathUI.Abstracts;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;

internal class DummyVehicleLibraryContext: DummyContextBase, IVehicleLibraryContext
{
    public bool CanDuplicate { get; set; } = true;

    public event EventHandler<BoolValueChangedArgs> IsViewOnlyChanged;

    public bool IsViewOnly { get; set; }

    public ICombinationUnit SelectedCombinationUnit { get; set; }

    public void AddNewLibrary()
    {
        QC.Log("AddNewLibrary method called");
    }

    public void Drive(ICombinationUnit vehicle)
    {
        QC.Log($"Drive method called with vehicle: {vehicle}");
    }

    public void GuidedDrive(ICombinationUnit vehicle)
    {
        QC.Log($"Guided Drive method called with vehicle: {vehicle}");
    }

    public void SetViewOnly(bool isViewOnly)
    {
        // The null-conditional call skips raising the event when nobody has subscribed.
        IsViewOnlyChanged?.Invoke(this, new BoolValueChangedArgs(isViewOnly));
    }

    public void VerticalClearance(ICombinationUnit vehicle)
    {
        QC.Log($"Vertical Clearance method called with vehicle: {vehicle}");
    }
}
