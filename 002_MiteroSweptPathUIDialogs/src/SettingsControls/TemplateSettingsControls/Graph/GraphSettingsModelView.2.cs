/*
 * Edits the graph section of a template: ScaleX, ScaleY and LabelHeight are shown as text and
 * converted back to doubles on Save. A ColorsViewModel holds the view color picker, seeded in Init
 * and read back through its selected entry.
 */
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.WPF.Utilities;
using Mitero.Shared;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.Graph
{
    internal class GraphSettingsModelView : TemplateSettingsBase<IGraphSettings>
    {
        public string LabelHeight 
        { 
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string ScaleX
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        public string ScaleY 
        {
            get => GetValue<string>();
            set => SetValue(value);
        }
        public override string Title => Statics.GRAPH;
        public override void Init(IGraphSettings dataModel)
        {
            base.Init(dataModel);
            ScaleX = DigitalEx.ConvertString(dataModel.ScaleX);
            ScaleY = DigitalEx.ConvertString(dataModel.ScaleY);
            LabelHeight = DigitalEx.ConvertString(dataModel.LabelHeight);
            // ViewColor already exists here because its initializer runs at construction, even
            // though it is declared after Init.
            ViewColor.SetSelectedColor(dataModel.ViewColor);
        }

        public override void Save()
        {
            ContextData.ScaleX = DigitalEx.ConvertDouble(ScaleX);
            ContextData.ScaleY = DigitalEx.ConvertDouble(ScaleY);
            ContextData.LabelHeight = DigitalEx.ConvertDouble(LabelHeight);
            // This stores the data model of whichever entry is selected in the picker, not a copy
            // of the color value.
            ContextData.ViewColor = ViewColor.SelectedColor.ContextData;
        }

        public ColorsViewModel ViewColor { get; set; } = new();
    }
}
