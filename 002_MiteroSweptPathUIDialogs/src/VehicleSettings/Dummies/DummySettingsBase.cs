/*
 * Abstract base for test settings. It stores the Ids of the general, body and coupling data and
 * leaves subclasses to supply the section objects, including the rear axles.
 */
using System.Collections.Generic;

using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal abstract class DummySettingsBase : DummyVehicleSettingsBaseContext
{
    /// <summary>
    /// Arguments are taken in the order general data, body, couplings, and swapping two links the
    /// wrong sections.
    /// </summary>
    public DummySettingsBase(ulong generalData, ulong vehicleBody, ulong couplings)
    {
        GeneralDataId = generalData;
        VehicleBodyDataId = vehicleBody;
        CouplingsDataId = couplings;
    }

    public ulong CouplingsDataId { get; set; }
    public ulong GeneralDataId { get; set; }
    public ulong VehicleBodyDataId { get; set; }

    public abstract IEnumerable<IRearAxlesData> GetRearAxles();
    public abstract ICouplingsData GetCouplings();
    public abstract IGeneralData GetGeneralData();
    public abstract IVehicleBodyData GetVehicleBody();
}
