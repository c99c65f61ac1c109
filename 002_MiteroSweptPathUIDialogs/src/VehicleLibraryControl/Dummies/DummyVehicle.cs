/*
 * Test vehicle that takes its title from a fixed list of sample names when it is created, through
 * EnumEx.GetRandomValue. Its settings are fetched from the global library service by SettingsId.
 */
using System.Collections.Generic;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.SweptPathUI.Abstracts;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;

internal class DummyVehicle: DummyContextBase, IVehicle
{
    private static readonly List<string> Titles =
    [
        "Volvo XC60",
        "Volvo XC61",
        "Volvo XC62",
        "WB-28D “Rocky Mountain” Double Semi-trailer/Trailer"
    ];

    public DummyVehicle()
    {
        Title = EnumEx.GetRandomValue(Titles);
    }

    public ulong CombinationUnitId { get; set; }

    public string CompoundName { get; set; }

    public IVehicleSettings Settings { get; }

    public ulong SettingsId { get; set; }

    public IVehicleSettings GetSettings() => SweptPathUIGlobals.LibService.GetVehicleSettings(SettingsId);

    public override void Remove()
    {
        // The settings are removed first and the vehicle record second, so nothing from this
        // vehicle remains in the service afterwards.
        GetSettings().Remove();
        SweptPathUIGlobals.LibService.RemoveVehicle(Id);
    }
}
