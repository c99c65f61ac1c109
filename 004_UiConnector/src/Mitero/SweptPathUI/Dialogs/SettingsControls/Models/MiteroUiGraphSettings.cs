/*
 * Holds an analysis's graph display options for editing in the settings dialog. The constructor
 * copies the colour, label height and axis scales from the analysis settings, and
 * ToZenvaNex writes the same four values back.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Services;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    internal class MiteroUiGraphSettings : MiteroUiContextBase, IGraphSettings
    {
        public MiteroUiGraphSettings(ZenvaNexAnalysisSettings settings)
        {
            this.ViewColor = new MiteroUiColorIndex(settings.GraphViewColor);
            this.LabelHeight = settings.GraphLabelsHeight;
            this.ScaleX = settings.GraphXScale;
            this.ScaleY = settings.GraphYScale;
        }

        public IColorIndex ViewColor { get; set; }
        public double LabelHeight { get; set; }

        public double ScaleX { get; set; }
        public double ScaleY { get; set; }

        public void ToZenvaNex(ZenvaNexAnalysisSettings settings)
        {
            // Only the colour number is stored back, read from the IColorIndex wrapper created in
            // the constructor.
            settings.GraphViewColor = this.ViewColor.ColorId;
            settings.GraphLabelsHeight = this.LabelHeight;
            settings.GraphXScale = this.ScaleX;
            settings.GraphYScale = this.ScaleY;
        }

    }
}
