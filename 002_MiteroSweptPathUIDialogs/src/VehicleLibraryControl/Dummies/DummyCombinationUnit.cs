/*
 * Test combination unit that resolves its parts through the global library service by Id. Its
 * total length adds the vehicle-body lengths of every trailer and vehicle in the combination.
 * Removal deletes the locomotive vehicle, then each trailer, then the combination record itself.
 */
using System.Linq;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.DummyServices;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;

internal class DummyCombinationUnit: DummyContextBase, ICombinationUnit
{
    public DummyCombinationUnit(ulong locoMotiveId)
    {
        LocoMotiveId = locoMotiveId;
    }

    public ulong LibraryId { get; set; }

    public ulong LocoMotiveId { get; set; }

    /// <summary>
    /// The cast requires the global library service to be a DummyLibraryService; any other
    /// implementation throws InvalidCastException.
    /// </summary>
    public IClashSettingsContext GetClashSettings() => ((DummyLibraryService)SweptPathUIGlobals.LibService).GetClashSettings(Id);

    public double GetTotalLength()
    {
        var t = SweptPathUIGlobals.LibService.GetTrailers(Id);
        var v = SweptPathUIGlobals.LibService.GetVehicles(Id);
        return t.Sum(o => o.GetSettings().GetVehicleBody().Length) + v.Sum(o => o.GetSettings().GetVehicleBody().Length);
    }

    public override void Remove()
    {
        SweptPathUIGlobals.LibService.GetVehicle(LocoMotiveId).Remove();
        foreach(var trailer in SweptPathUIGlobals.LibService.GetTrailers(Id))
        {
            trailer.Remove();
        }
        SweptPathUIGlobals.LibService.RemoveCombination(Id);
    }
}
