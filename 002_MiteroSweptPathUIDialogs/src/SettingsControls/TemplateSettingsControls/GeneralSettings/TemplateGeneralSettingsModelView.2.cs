/*
 * Edits the general section of a swept template settings model through string-backed properties.
 * Init converts the numeric values to text with DigitalEx.ConvertString, loads the drawing-unit
 * choices for the model's metric flag, and selects the stored unit from that list. Save converts
 * the text back with DigitalEx.ConvertDouble and writes every value onto ContextData.
 * SetParentViewModel ignores its argument and only copies IsBuiltIn from ContextData.
 */
using System.Linq;
using Mitero.WPF.Utilities;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.Graph;
using Mitero.UIContext.IModels;
using System.Collections.Generic;
using Mitero.WPF.Helpers.Abstracts.Interfaces;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.GeneralSettings
{
    internal class TemplateGeneralSettingsModelView : TemplateSettingsBase<ISweptTemplateSetttings>
    {
        /// <summary>
        /// Unlike the other properties, this list does not go through GetValue/SetValue, so Init
        /// replaces it as a plain field.
        /// </summary>
        public List<string> DrawingUnitItems { get; set; } = new List<string>();
        public string DrawingUnits
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string DuplicateCombinationPrefix
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string MidOrdinateDistance
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public override string Title => Statics.GENERAL;
        public string VehicleSpeed
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string VehicleStep
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public override void Init(ISweptTemplateSetttings dataModel)
        {
            base.Init(dataModel);
            VehicleSpeed = DigitalEx.ConvertString(dataModel.VehicleSpeed);
            VehicleStep = DigitalEx.ConvertString(dataModel.VehicleStep);
            MidOrdinateDistance = DigitalEx.ConvertString(dataModel.MidOrdinateDistance);
            DuplicateCombinationPrefix = dataModel.DuplicateCombinationPrefix;
            // The list is loaded before DrawingUnits is set, so the selection is looked up among
            // the units for this model's metric flag.
            DrawingUnitItems = SweptPathUIGlobals.SweptSettingsService.GetDrawingUnits(dataModel.IsMetric);
            // If the stored unit is not in the list, FirstOrDefault yields null, and Save then
            // writes that null back.
            DrawingUnits = DrawingUnitItems.FirstOrDefault(o => o == dataModel.DrawingUnits);
        }

        public override void Save()
        {
            // ContextData is interface-typed, so the local refers to the same object and every
            // assignment below reaches the model.
            var contextData = ContextData;
            contextData.VehicleSpeed = DigitalEx.ConvertDouble(VehicleSpeed);
            contextData.VehicleStep = DigitalEx.ConvertDouble(VehicleStep);
            contextData.MidOrdinateDistance = DigitalEx.ConvertDouble(MidOrdinateDistance);
            contextData.DuplicateCombinationPrefix = DuplicateCombinationPrefix;
            contextData.DrawingUnits = DrawingUnits;
        }

        public override void SetParentViewModel(IModelView parentView)
        {
            IsBuiltIn = ContextData.IsBuiltIn;
        }
    }
}
