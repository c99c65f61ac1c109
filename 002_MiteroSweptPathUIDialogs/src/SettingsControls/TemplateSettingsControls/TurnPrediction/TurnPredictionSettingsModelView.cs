/*
 * Edits the turn prediction settings of a template. These are backward and forward colors with
 * their check flags, horizontal and vertical buffers with a color, offset and flag each, and a
 * line type for each prediction direction. Init loads the hatch and line type lists from the
 * settings service, then copies the stored values into editable fields, with offsets as text. Save
 * copies every field back onto the same settings object and converts the offsets back to doubles.
 */
using CommunityToolkit.Mvvm.Messaging;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.TurnPrediction
{
    internal class TurnPredictionSettingsModelView : TemplateSettingsBase<ITurnPredictionSettings>
    {
        /// <summary>
        /// The color pickers exist from construction, so Init can set their selection before the
        /// view reads them.
        /// </summary>
        public ColorsViewModel BackwardColor { get; set; } = new();

        public ColorsViewModel ForwardColor { get; set; } = new();

        public ColorsViewModel HorizontalBufferColor { get; set; } = new();

        public ColorsViewModel VerticalBufferColor { get; set; } = new();

        /// <summary>
        /// Offsets are kept as text and only become numbers again in Save.
        /// </summary>
        public string HorizontalBufferOffset { get => GetValue<string>(); set => SetValue(value); }

        public string VerticalBufferOffset { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// Tied to the data model's IsBackwardChecked through Init and Save.
        /// </summary>
        public bool IsBackwordChecked { get => GetValue<bool>(); set => SetValue(value); }

        public bool IsForwardCheck { get => GetValue<bool>(); set => SetValue(value); }

        public bool IsHorizontalBufferChecked { get => GetValue<bool>(); set => SetValue(value); }

        public bool IsVerticalBufferChecked { get => GetValue<bool>(); set => SetValue(value); }

        /// <summary>
        /// Line type names are stored as plain strings; neither Init nor Save checks them against
        /// LineTypes.
        /// </summary>
        public string PredictionHorizontalLineType { get => GetValue<string>(); set => SetValue(value); }

        public string PredictionVerticalLineType { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// Used by the dialog as this tab's header.
        /// </summary>
        public override string Title => Mitero.Shared.Statics.MISCELLANEOUS;

        public override void Init(ITurnPredictionSettings dataModel)
        {
            // Filled before base.Init and before the line type strings are assigned, so the lists
            // are in place for both.
            Hatches = SweptPathUIGlobals.SweptSettingsService.GetHashes();
            LineTypes = SweptPathUIGlobals.SweptSettingsService.GetLineTypes();
            base.Init(dataModel);

            BackwardColor.SetSelectedColor(ContextData.BackwardColor);
            ForwardColor.SetSelectedColor(ContextData.ForwardColor);
            HorizontalBufferColor.SetSelectedColor(ContextData.HorizontalBufferColor);
            VerticalBufferColor.SetSelectedColor(ContextData.VerticalBufferColor);
            HorizontalBufferOffset = DigitalEx.ConvertString(ContextData.HorizontalBufferOffset, null, 3);
            VerticalBufferOffset = DigitalEx.ConvertString(ContextData.VerticalBufferOffset, null, 3);

            // Flags and line types are read from dataModel, and colors and offsets from
            // ContextData; Save writes all of them to ContextData.
            IsBackwordChecked = dataModel.IsBackwardChecked;
            IsForwardCheck = dataModel.IsForwardChecked;
            IsHorizontalBufferChecked = dataModel.IsHorizontalBufferChecked;
            IsVerticalBufferChecked = dataModel.IsVerticalBufferChecked;
            PredictionHorizontalLineType = dataModel.PredictionHorizontalLineType;
            PredictionVerticalLineType = dataModel.PredictionVerticalLineType;
        }

        public override void Save()
        {
            // Each color comes from the picker's current selection, so every picker needs one by
            // the time Save runs.
            ContextData.BackwardColor = BackwardColor.SelectedColor.ContextData;
            ContextData.ForwardColor = ForwardColor.SelectedColor.ContextData;
            ContextData.HorizontalBufferColor = HorizontalBufferColor.SelectedColor.ContextData;
            ContextData.VerticalBufferColor = VerticalBufferColor.SelectedColor.ContextData;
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
