/*
 * Wraps one indexed color entry for display, with its id, its title and a brush.
 */
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System.Windows.Media;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.ModelViews
{
    internal class ColorModelView : ModelViewBase<IColorIndex>
    {
        public SolidColorBrush Brush
        {
            get { return GetValue<SolidColorBrush>(); }
            set { SetValue(value); }
        }

        public bool IsDefault { get; set; }


        public override void Init(IColorIndex dataModel)
        {
            base.Init(dataModel);
            Id = dataModel.Id;
            Title = dataModel.Title;
            // ColorsEx.FromRgb turns the stored ColorId into a color whose red, green and blue
            // parts build the brush; Color.FromRgb makes the brush fully opaque.
            var color = ColorsEx.FromRgb(dataModel.ColorId);
            Brush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(color.R, color.G, color.B));
        }

        /// <summary>
        /// Nothing is written back; the entry is display only.
        /// </summary>
        public override void Save()
        {
        }
    }
}
