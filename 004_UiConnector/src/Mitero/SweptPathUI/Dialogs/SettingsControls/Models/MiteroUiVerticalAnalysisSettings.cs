/*
 * Keeps the vertical analysis settings and adds nothing to MiteroUiAnalysisSettings: both the
 * constructor and ToZenvaNex hand the vertical engine settings straight to the base
 * class.
 */
using Mitero.UIContext.IModels;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    class MiteroUiVerticalAnalysisSettings : MiteroUiAnalysisSettings, IVerticalanalysisSettings
    {
        public MiteroUiVerticalAnalysisSettings(ZenvaNexVerticalAnalysisSettings settings)
            : base(settings)
        {

        }

        public void ToZenvaNex(ZenvaNexVerticalAnalysisSettings settings)
        {
            base.ToZenvaNex(settings);
        }
    }
}
