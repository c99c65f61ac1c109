/*
 * A horizontal-analysis variant of the shared analysis settings model that adds no fields of its
 * own. Both construction and the write-back to a horizontal settings object are passed straight to
 * the base class.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Services;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    internal class MiteroUiHorizontalAnalysisSettings : MiteroUiAnalysisSettings,
       IHorizontalanalysisSettings
    {
        public MiteroUiHorizontalAnalysisSettings(ZenvaNexHorizontalAnalysisSettings settings) :
            base(settings)
        {

        }

        public void ToZenvaNex(ZenvaNexHorizontalAnalysisSettings settings)
        {
            base.ToZenvaNex(settings);
        }
    }
}
