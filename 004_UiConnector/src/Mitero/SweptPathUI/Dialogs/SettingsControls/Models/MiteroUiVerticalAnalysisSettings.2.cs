/*
 * Wraps vertical analysis settings by passing both loading and saving through the shared
 * MiteroUiAnalysisSettings base, with nothing added for the vertical case.
 */
using Mitero.UIContext.IModels;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models;

internal class MiteroUiVerticalAnalysisSettings : MiteroUiAnalysisSettings, IVerticalanalysisSettings
{
	public MiteroUiVerticalAnalysisSettings(ZenvaNexVerticalAnalysisSettings settings) : base(settings) { }

	public void ToZenvaNex(ZenvaNexVerticalAnalysisSettings settings)
	{
		base.ToZenvaNex(settings);
	}
}
