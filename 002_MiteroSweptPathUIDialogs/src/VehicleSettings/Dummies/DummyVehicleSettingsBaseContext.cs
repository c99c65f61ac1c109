/*
 * Common base for the dummy settings parts. It links each part to its owning vehicle or trailer
 * settings and supplies default Save and Validate behaviour.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.DummyServices;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers;
using System.Collections.Generic;
using DebuggingMethods = Mitero.WPF.Helpers.DebuggingMethods;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;

internal abstract class DummyVehicleSettingsBaseContext : DummyContextBase, ISettingsData
{
    #region Properties

    public bool IsTemp { get; private set; }
    public ulong TrailerSettingsId { get; set; }

    public ulong VehicleSettingsId { get; set; }

    #endregion

    #region Methods

    public ISettings GetSettings()
    {
        // A zero VehicleSettingsId counts as unset, so the trailer lookup runs instead; when both
        // ids are set the vehicle wins, so ids 3 and 7 fetch vehicle 3.
        return VehicleSettingsId > 0 ? SweptPathUIGlobals.LibService.GetVehicleSettings(VehicleSettingsId) : SweptPathUIGlobals.LibService.GetTrailerSettings(TrailerSettingsId);
    }

    public virtual bool Save()
    {
        // Save only logs the concrete type name, such as "Saved DummySteeringData", and reports
        // success.
        DebuggingMethods.QC.Log("Saved " + GetType().Name, "Info");
        return true;
    }

    public virtual IEnumerable<IValidationReport> Validate()
    {
        return [];
    }

    #endregion
}
