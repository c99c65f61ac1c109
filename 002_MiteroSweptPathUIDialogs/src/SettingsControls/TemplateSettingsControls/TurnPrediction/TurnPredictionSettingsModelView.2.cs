/*
 * Edits the turn prediction settings, shown under the miscellaneous title. The section has four
 * color pickers, two buffer offsets held as text, four on/off flags and two line-type names. Init
 * loads the hatch and line-type lists from the settings service before base.Init, then seeds the
 * pickers and offsets from ContextData and the flags and line types from the data model. Save
 * writes every value back onto ContextData, turning the offsets into doubles with
 * DigitalEx.ConvertDouble and each picker into its selected entry's data model.
 */
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.WPF.Utilities;
using Mitero.Shared;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.TurnPrediction
{
    internal class TurnPredictionSettingsModelView : TemplateSettingsBase<ITurnPredictionSettings>
    {
        /// <summary>
        /// The four pickers are created at construction, so SetSelectedColor in Init always has an
        /// object to act on.
        /// </summary>
        public ColorsViewModel BackwardColor { get; set; } = new();
        public ColorsViewModel ForwardColor { get; set; } = new();
        public ColorsViewModel HorizontalBufferColor { get; set; } = new();
        public ColorsViewModel VerticalBufferColor { get; set; } = new();
        public string HorizontalBufferOffset
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string VerticalBufferOffset
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        /// <summary>
        /// The view-model names IsBackwordChecked and IsForwardCheck map to the model's
        /// IsBackwardChecked and IsForwardChecked in both Init and Save.
        /// </summary>
        public bool IsBackwordChecked
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool IsForwardCheck
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }
        public bool IsHorizontalBufferChecked
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public bool IsVerticalBufferChecked
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        public string PredictionHorizontalLineType
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public string PredictionVerticalLineType
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public override string Title => Statics.MISCELLANEOUS;
        public override void Init(ITurnPredictionSettings dataModel)
        {
            // Hatches and LineTypes are filled before base.Init runs and before the line-type
            // names are assigned further down.
            Hatches = SweptPathUIGlobals.SweptSettingsService.GetHashes();
            LineTypes = SweptPathUIGlobals.SweptSettingsService.GetLineTypes();
            base.Init(dataModel);
            // These lines read ContextData, while the flag and line-type lines below read
            // dataModel directly.
            BackwardColor.SetSelectedColor(ContextData.BackwardColor);
            ForwardColor.SetSelectedColor(ContextData.ForwardColor);
            HorizontalBufferColor.SetSelectedColor(ContextData.HorizontalBufferColor);
            VerticalBufferColor.SetSelectedColor(ContextData.VerticalBufferColor);
            HorizontalBufferOffset = DigitalEx.ConvertString(ContextData.HorizontalBufferOffset);
            VerticalBufferOffset = DigitalEx.ConvertString(ContextData.VerticalBufferOffset);
            IsBackwordChecked = dataModel.IsBackwardChecked;
            IsForwardCheck = dataModel.IsForwardChecked;
            IsHorizontalBufferChecked = dataModel.IsHorizontalBufferChecked;
            IsVerticalBufferChecked = dataModel.IsVerticalBufferChecked;
            PredictionHorizontalLineType = dataModel.PredictionHorizontalLineType;
            PredictionVerticalLineType = dataModel.PredictionVerticalLineType;
        }
        public override void Save()
        {
            // Each color is saved as the data model of the picker's selected entry.
            ContextData.BackwardColor = BackwardColor.SelectedColor.ContextData;
            ContextData.ForwardColor = ForwardColor.SelectedColor.ContextData;
            ContextData.HorizontalBufferColor = HorizontalBufferColor.SelectedColor.ContextData;
            ContextData.VerticalBufferColor = VerticalBufferColor.SelectedColor.ContextData;
            // Offsets go back as doubles, reversing the ConvertString calls in Init.
            ContextData.HorizontalBufferOffset = DigitalEx.ConvertDouble(HorizontalBufferOffset);
            ContextData.VerticalBufferOffset = DigitalEx.ConvertDouble(VerticalBufferOffset);
            ContextData.IsBackwardChecked = IsBackwordChecked;
            ContextData.IsForwardChecked = IsForwardCheck;
            ContextData.IsHorizontalBufferChecked = IsHorizontalBufferChecked;
            ContextData.IsVerticalBufferChecked = IsVerticalBufferChecked;
            ContextData.PredictionHorizontalLineType = PredictionHorizontalLineType;
            ContextData.PredictionVerticalLineType = PredictionVerticalLineType;
        }
    }
}
