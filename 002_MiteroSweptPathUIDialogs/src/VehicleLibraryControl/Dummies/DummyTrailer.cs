/*
 * Test trailer that fetches its settings from the global library service by SettingsId on every
 * GetSettings call. Its removal deletes it there by Id.
 */
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.SweptPathUI.Abstracts;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;

internal class DummyTrailer: DummyContextBase, ITrailer
{
    public DummyTrailer()
    {
        // Each new trailer gets a random articulation angle, drawn with bounds 35 and 170.
        MaximumArticulationAngle = random.Next(35, 170);
    }

    public ulong CombinationUnitId { get; set; }

    public double MaximumArticulationAngle { get; set; }

    public ulong SettingsId { get; set; }

    public ITrailerSettings GetSettings() => SweptPathUIGlobals.LibService.GetTrailerSettings(SettingsId);

    public override void Remove()
    {
        SweptPathUIGlobals.LibService.RemoveTrailer(Id);
    }
}
