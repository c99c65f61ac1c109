/*
 * Provides a list of indexed color entries for the template settings controls.
 */
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.ModelViews;
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers.Commons;
using System.Collections.Generic;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls
{
    public static class TemplateSettingsHelpers
    {
        /// <summary>
        /// Evaluated on every read: it queries the settings service, keeps the first seven colors
        /// and wraps each in a new ColorModelView.
        /// </summary>
        internal static List<ColorModelView> ColorIndexes => SweptPathUIGlobals.SweptSettingsService.GetIndexColors().Take(7).Select(o => o.ToModelView<ColorModelView>()).ToList();
    }
}
