/*
 * Wraps one indexed color for display: Init copies its id and title and builds a brush from the
 * color's red, green and blue channels.
 */
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System.Windows.Media;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.ModelViews
{
    internal class ColorModelView : ModelViewBase<UIContext.IServices.IColorIndex>
    {
        public SolidColorBrush Brush
        {
            get => GetValue<SolidColorBrush>();
            set => SetValue(value);
        }
        public bool IsDefault { get; set; }
        public override void Init(UIContext.IServices.IColorIndex dataModel)
        {
            base.Init(dataModel);
            Id = dataModel.Id;
            Title = dataModel.Title;
            var color = ColorsEx.FromRgb(dataModel.ColorId);
            // Color.FromRgb sets alpha to 255, so the brush is always opaque.
            Brush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
        }

        /// <summary>
        /// Nothing is written back, so changes made through this wrapper never reach the color
        /// model.
        /// </summary>
        public override void Save()
        {
        }
    }
}
