/*
 * Trailer settings placeholder. Each getter asks the library service for the stored record by its
 * id and, when there is none, builds a dummy that points back to this trailer through
 * TrailerSettingsId. Remove walks the parts first and removes the trailer settings record last.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies.Axles;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal class DummyTrailerSettings(ulong generalData, ulong vehicleBody, ulong couplings)
    : DummySettingsData(generalData, vehicleBody, couplings), ITrailerSettings
{
    #region Methods

    public override ICouplingsData GetCouplings()
    {
        return SweptPathUIGlobals.LibService.GetCouplingsData(CouplingsDataId) ?? new DummyCouplingsData { TrailerSettingsId = Id };
    }

    public override IGeneralData GetGeneralData()
    {
        var generalData = SweptPathUIGlobals.LibService.GetGeneralData(GeneralDataId) ?? new DummyGeneralData { TrailerSettingsId = Id };

        // A missing unit type gets a random trailer type name, skipping the first field value, and
        // the same name is also written to VehicleUnitName.
        if (generalData.UnitType == null)
        {
            generalData.UnitType = generalData.VehicleUnitName = EnumEx.GetRandomValue<string>([.. EnumEx.GetFieldValues(typeof(TrailerTypeName)).Skip(1)]);
        }

        return generalData;
    }

    public override IEnumerable<IRearAxlesData> GetRearAxles()
    {
        var axlesData = SweptPathUIGlobals.LibService.GetRearAxleData(Id);
        // With no stored rear axles, the trailer gets two fresh dummies, one primary and one not.
        return axlesData.Any() ? axlesData : [new DummyRearAxleData() { VehicleSettingsId = Id, IsPrimary = true }, new DummyRearAxleData() { VehicleSettingsId = Id, IsPrimary = false }];
    }

    public override IVehicleBodyData GetVehicleBody()
    {
        return SweptPathUIGlobals.LibService.GetVehicleBodyData(VehicleBodyDataId) ?? new DummyVehicleBodyData { TrailerSettingsId = Id };
    }

    /// <summary>
    /// Parts are removed before the trailer record; a part that fell back to a fresh dummy is
    /// removed by that dummy's own Id.
    /// </summary>
    public override void Remove()
    {
        foreach (var rearAxlesData in GetRearAxles())
        {
            rearAxlesData.Remove();
        }

        GetGeneralData().Remove();
        GetVehicleBody().Remove();
        GetCouplings().Remove();
        SweptPathUIGlobals.LibService.RemoveTrailerSettings(Id);
    }

    #endregion
}
