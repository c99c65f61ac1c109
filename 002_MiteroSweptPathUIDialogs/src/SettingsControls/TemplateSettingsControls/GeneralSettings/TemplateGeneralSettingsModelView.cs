/*
 * Edits the template-wide values: vehicle speed, vehicle step, mid-ordinate distance, the prefix
 * for duplicate combinations and the drawing unit. Init turns the numbers into text and picks the
 * drawing unit from a list that depends on whether the template is metric. Save writes the fields
 * back onto the template itself, parsing the text into doubles.
 */
using Mitero.Shared;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.GeneralSettings
{
    internal class TemplateGeneralSettingsModelView : TemplateSettingsBase<ISweptTemplateSetttings>
    {
        /// <summary>
        /// Starts empty, so a binding made before Init sees an empty list; Init replaces it with
        /// the service's list.
        /// </summary>
        public List<string> DrawingUnitItems { get; set; } = new();

        public string DrawingUnits { get => GetValue<string>(); set => SetValue(value); }

        public string DuplicateCombinationPrefix { get => GetValue<string>(); set => SetValue(value); }

        public string MidOrdinateDistance { get => GetValue<string>(); set => SetValue(value); }

        public override string Title => Statics.GENERAL;

        public string VehicleSpeed { get => GetValue<string>(); set => SetValue(value); }

        public string VehicleStep { get => GetValue<string>(); set => SetValue(value); }

        public override void Init(ISweptTemplateSetttings dataModel)
        {
            base.Init(dataModel);
            VehicleSpeed = DigitalEx.ConvertString(dataModel.VehicleSpeed, null, 3);
            VehicleStep = DigitalEx.ConvertString(dataModel.VehicleStep, null, 3);
            MidOrdinateDistance = DigitalEx.ConvertString(dataModel.MidOrdinateDistance, null, 3);
            DuplicateCombinationPrefix = dataModel.DuplicateCombinationPrefix;
            DrawingUnitItems = SweptPathUIGlobals.SweptSettingsService.GetDrawingUnits(dataModel.IsMetric);
            // Selects the list entry equal to the stored unit; if the stored unit is not in the
            // list, DrawingUnits becomes null.
            DrawingUnits = DrawingUnitItems.FirstOrDefault(o => o == dataModel.DrawingUnits);
        }


        public override void Save()
        {
            var model = ContextData;

            model.VehicleSpeed = DigitalEx.ConvertDouble(VehicleSpeed);
            model.VehicleStep = DigitalEx.ConvertDouble(VehicleStep);
            model.MidOrdinateDistance = DigitalEx.ConvertDouble(MidOrdinateDistance);
            model.DuplicateCombinationPrefix = DuplicateCombinationPrefix;
            model.DrawingUnits = DrawingUnits;
        }

        /// <summary>
        /// Takes IsBuiltIn from the template data rather than from parentView, so ContextData must
        /// already be set when this is called.
        /// </summary>
        public override void SetParentViewModel(IModelView parentView) => IsBuiltIn = ContextData.IsBuiltIn;
    }
}
