/*
 * Edits the vehicle report display settings of a template: text and dimension colors, text and
 * dimension heights, and four flags that choose which data groups are shown. Init copies the
 * stored values into editable fields and turns the heights into text. Save copies every field back
 * onto the same settings object and turns the text back into doubles.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.VehicleReportsSettings
{
    internal class VehicleReportsModelView : TemplateSettingsBase<UIContext.IModels.IVehicleReportsSettings>
    {
        /// <summary>
        /// Kept as a plain property, unlike the flags, which go through GetValue and SetValue.
        /// </summary>
        public string DimensionHeight { get; set; }

        public bool ShowAxleData
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowCouplingsData
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowGeneralData
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public bool ShowSteeringData
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public string TextHeight { get; set; }

        public override string Title => Shared.Statics.VEHICLEPROFILE;


        public override void Init(UIContext.IModels.IVehicleReportsSettings dataModel)
        {
            base.Init(dataModel);
            TextColor.SetSelectedColor(ContextData.TextColor);
            DimensionsColor.SetSelectedColor(ContextData.DimensionsColor);
            DimensionHeight = DigitalEx.ConvertString(ContextData.DimensionHeight, null, 3);
            TextHeight = DigitalEx.ConvertString(ContextData.TextHeight, null, 3);
            ShowGeneralData = dataModel.ShowGeneralData;
            ShowAxleData = dataModel.ShowAxleData;
            ShowSteeringData = dataModel.ShowSteeringData;
            ShowCouplingsData = dataModel.ShowCouplingsData;
        }

        /// <summary>
        /// Mirrors Init field for field, so anything edited in the tab is written straight onto the
        /// template's report settings object.
        /// </summary>
        public override void Save()
        {
            // Takes the data object behind each picker's current selection, so each picker needs a
            // selected color by now.
            ContextData.TextColor = TextColor.SelectedColor.ContextData;
            ContextData.DimensionsColor = DimensionsColor.SelectedColor.ContextData;
            ContextData.DimensionHeight = DigitalEx.ConvertDouble(DimensionHeight);
            ContextData.TextHeight = DigitalEx.ConvertDouble(TextHeight);
            ContextData.ShowGeneralData = ShowGeneralData;
            ContextData.ShowAxleData = ShowAxleData;
            ContextData.ShowSteeringData = ShowSteeringData;
            ContextData.ShowCouplingsData = ShowCouplingsData;
        }

        /// <summary>
        /// Created with the model view, so Init can set their selection and the view can bind to
        /// them.
        /// </summary>
        public ColorsViewModel TextColor { get; set; } = new();
        public ColorsViewModel DimensionsColor { get; set; } = new();
    }
}
