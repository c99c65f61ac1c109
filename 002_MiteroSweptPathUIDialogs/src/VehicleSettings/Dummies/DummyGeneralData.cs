/*
 * Gives test general data a random SteeringKind steering type chosen by EnumEx. The other strings
 * stay null, Validate always returns an empty list, and Remove deletes the data by Id.
 */
using System.Collections.Generic;

using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;

using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal class DummyGeneralData : DummyVehicleSettingsBaseContext, IGeneralData
{
    public DummyGeneralData()
    {
        SteeringType = EnumEx.GetRandomValue(typeof(SteeringKind));
    }
    public string SteeringType { get; set; }

    public string UnitType { get; set; }

    public string VehicleBlock { get; set; }
    public string VehicleUnitName { get; set; }

    public override void Remove()
        => SweptPathUIGlobals.LibService.RemoveGeneralData(Id);

    public override IEnumerable<IValidationReport> Validate()
    {
        return new List<IValidationReport>();
    }
}
