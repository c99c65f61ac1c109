/*
 * Test library record with plain settable properties. Removing it deletes the library with this Id
 * from the global library service.
 */
using Mitero.UIContext.IModels;
using Mitero.SweptPathUI.Abstracts;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;

internal class DummyLibrary: DummyContextBase, ILibrary
{
    public DummyLibrary() { }

    public string Country { get; set; }

    public string Description { get; set; }

    public bool IsBuiltInLibrary { get; set; }

    public bool IsChecked { get; set; }

    public bool IsMetric { get; set; }

    public override void Remove()
    {
        SweptPathUIGlobals.LibService.RemoveLibrary(Id);
    }
}
