/*
 * A colour of the settings dialogs: ColorId holds the colour's RGB value as the templates store it.
 */
using Mitero.UIContext.IServices;
using UiConnector.MileZa;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    internal class MiteroUiColorIndex : MiteroUiContextBase, IColorIndex
    {
        public MiteroUiColorIndex(int colorId)
        {
            ColorId = colorId;
        }

        public int ColorId { get; set; }
    }
}
