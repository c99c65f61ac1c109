/*
 * Edits a template's graph settings: the X and Y scales and label height as text, plus the view
 * color. Init turns the numbers from the data model into text. Save parses them back into doubles
 * and copies the selected color onto the same object.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.Graph
{
    internal class GraphSettingsModelView : TemplateSettingsBase<IGraphSettings>
    {
        public string LabelHeight { get => GetValue<string>(); set => SetValue(value); }

        public string ScaleX { get => GetValue<string>(); set => SetValue(value); }

        public string ScaleY { get => GetValue<string>(); set => SetValue(value); }

        /// <summary>
        /// Used by the dialog as the header of the last tab.
        /// </summary>
        public override string Title => Statics.GRAPH;

        public ColorsViewModel ViewColor { get; set; } = new();


        public override void Init(IGraphSettings dataModel)
        {
            base.Init(dataModel);
            ScaleX = DigitalEx.ConvertString(dataModel.ScaleX, null, 3);
            ScaleY = DigitalEx.ConvertString(dataModel.ScaleY, null, 3);
            LabelHeight = DigitalEx.ConvertString(dataModel.LabelHeight, null, 3);
            ViewColor.SetSelectedColor(dataModel.ViewColor);
        }

        public override void Save()
        {
            ContextData.ScaleX = DigitalEx.ConvertDouble(ScaleX);
            ContextData.ScaleY = DigitalEx.ConvertDouble(ScaleY);
            ContextData.LabelHeight = DigitalEx.ConvertDouble(LabelHeight);
            // Reads the picker's current selection, so a color must be selected before Save.
            ContextData.ViewColor = ViewColor.SelectedColor.ContextData;
        }
    }
}
