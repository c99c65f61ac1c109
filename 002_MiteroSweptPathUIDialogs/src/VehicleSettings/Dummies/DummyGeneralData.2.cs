/*
 * DummyGeneralData gives sample general data whose steering type is a random SteeringKind, leaving
 * the other strings unset. It never produces validation reports, and removing it deletes the
 * general data by Id through the library service.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.Enums;
using System.Collections.Generic;
using Mitero.SweptPathUI.Abstracts;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies
{
    internal class DummyGeneralData : DummyVehicleSettingsBaseContext, IGeneralData
    {
        public DummyGeneralData()
        {
            // The random SteeringKind value is stored as a string, because SteeringType is a
            // string property.
            SteeringType = EnumEx.GetRandomValue(typeof(SteeringKind));
        }
        public string SteeringType { get; set; }

        public string UnitType { get; set; }

        public string VehicleBlock { get; set; }

        public string VehicleUnitName { get; set; }

        public override void Remove()
        {
            SweptPathUIGlobals.LibService.RemoveGeneralData(Id);
        }

        public override IEnumerable<IValidationReport> Validate()
        {
            // A new empty list is returned on each call, so this data never adds a validation
            // error.
            return new List<IValidationReport>();
        }
    }
}
