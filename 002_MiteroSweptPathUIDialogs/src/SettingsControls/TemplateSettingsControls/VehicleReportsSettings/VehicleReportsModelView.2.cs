/*
 * Edits the vehicle report section of a template: two color pickers, two text-held heights and
 * four flags for which data groups are shown. Init seeds the pickers and heights from ContextData
 * and the flags from the data model. Save writes everything back, converting the heights with
 * DigitalEx.ConvertDouble.
 */
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.ModelViews;
using Mitero.WPF.Utilities;
using Mitero.Shared;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.VehicleReportsSettings
{
    internal class VehicleReportsModelView : TemplateSettingsBase<IVehicleReportsSettings>
    {
        /// <summary>
        /// DimensionHeight and TextHeight are plain auto-properties, unlike the flags, which use
        /// GetValue/SetValue.
        /// </summary>
        public string DimensionHeight { get; set; }
        public bool ShowAxleData
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool ShowCouplingsData
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool ShowGeneralData
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool ShowSteeringData
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public ColorsViewModel DimensionsColor { get; set; } = new();
        public ColorsViewModel TextColor { get; set; } = new();
        public string TextHeight { get; set; }
        public override string Title => Statics.VEHICLEPROFILE;
        public override void Init(IVehicleReportsSettings dataModel)
        {
            base.Init(dataModel);
            TextColor.SetSelectedColor(ContextData.TextColor);
            DimensionsColor.SetSelectedColor(ContextData.DimensionsColor);

            // Heights become text for editing, and Save parses them back.
            DimensionHeight = DigitalEx.ConvertString(ContextData.DimensionHeight);
            TextHeight = DigitalEx.ConvertString(ContextData.TextHeight);
            ShowGeneralData = dataModel.ShowGeneralData;
            ShowAxleData = dataModel.ShowAxleData;
            ShowSteeringData = dataModel.ShowSteeringData;
            ShowCouplingsData = dataModel.ShowCouplingsData;

        }
        public override void Save()
        {
            // Each color is saved as the selected entry's data model.
            ContextData.TextColor = TextColor.SelectedColor.ContextData;
            ContextData.DimensionsColor = DimensionsColor.SelectedColor.ContextData;
            ContextData.DimensionHeight = DigitalEx.ConvertDouble(DimensionHeight);
            ContextData.TextHeight = DigitalEx.ConvertDouble(TextHeight);
            ContextData.ShowGeneralData = ShowGeneralData;
            ContextData.ShowAxleData = ShowAxleData;
            ContextData.ShowSteeringData = ShowSteeringData;
            ContextData.ShowCouplingsData = ShowCouplingsData;

        }
    }
}
