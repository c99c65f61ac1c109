/*
 * Vehicle settings placeholder that holds ids for general data, body, steering and couplings. Each
 * getter fetches the stored record by id from the library service and, when it is absent, builds a
 * dummy linked through VehicleSettingsId. It also exposes front axles and steering, and Remove
 * cascades through them after the inherited removal.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies.Axles;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal class DummyVehicleSettings(ulong generalData, ulong vehicleBody, ulong steering, ulong couplings) : DummySettingsData(generalData, vehicleBody, couplings), IVehicleSettings
{
    #region Properties

    /// <summary>
    /// The steering id is kept here because DummySettingsData receives only the general, body and
    /// couplings ids.
    /// </summary>
    public ulong SteeringId { get; set; } = steering;

    #endregion

    #region Methods

    public override ICouplingsData GetCouplings()
    {
        return SweptPathUIGlobals.LibService.GetCouplingsData(CouplingsDataId) ?? new DummyCouplingsData { VehicleSettingsId = Id };
    }

    public IEnumerable<IFrontAxlesData> GetFrontAxles()
    {
        var axlesData = SweptPathUIGlobals.LibService.GetFrontAxlesData(Id);
        // Without stored front axles, two dummies are returned, the first primary and the second
        // not.
        return axlesData.Any() ? axlesData : [new DummyFrontAxleData { VehicleSettingsId = Id, IsPrimary = true }, new DummyFrontAxleData { VehicleSettingsId = Id, IsPrimary = false }];
    }

    public override IGeneralData GetGeneralData()
    {
        var generalData = SweptPathUIGlobals.LibService.GetGeneralData(GeneralDataId) ?? new DummyGeneralData { VehicleSettingsId = Id };

        if (generalData.UnitType == null)
        {
            generalData.UnitType = generalData.VehicleUnitName = EnumEx.GetRandomValue<string>([.. EnumEx.GetFieldValues(typeof(VehicleTypeName)).Skip(1)]);
        }

        return generalData;
    }

    public override IEnumerable<IRearAxlesData> GetRearAxles()
    {
        var axlesData = SweptPathUIGlobals.LibService.GetRearAxleData(Id);
        // A vehicle falls back to a single primary rear axle, where a trailer gets two.
        return axlesData.Any() ? axlesData : [new DummyRearAxleData { VehicleSettingsId = Id, IsPrimary = true }];
    }

    public ISteeringData GetSteering()
    {
        return SweptPathUIGlobals.LibService.GetSteeringData(SteeringId) ?? new DummySteeringData { VehicleSettingsId = Id };
    }

    public override IVehicleBodyData GetVehicleBody()
    {
        return SweptPathUIGlobals.LibService.GetVehicleBodyData(VehicleBodyDataId) ?? new DummyVehicleBodyData { VehicleSettingsId = Id };
    }

    public override void Remove()
    {
        // The inherited removal runs first, then the front axles, then steering, and finally the
        // vehicle settings record.
        base.Remove();

        foreach (var frontAxlesData in GetFrontAxles())
        {
            frontAxlesData.Remove();
        }

        GetSteering().Remove();
        SweptPathUIGlobals.LibService.RemoveVehicleSettings(Id);
    }

    #endregion
}
