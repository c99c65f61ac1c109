/*
 * Vertical analysis settings: after the shared Init it shows the axle-traces color picker and
 * selects its stored color again.
 */
using Mitero.Shared;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews
{
	internal class VerticalSettingsModelView : AnalysisSettingsBaseModelView<IVerticalanalysisSettings>
	{
		public override string Title => Statics.VERTICALANALYSIS;
		public override void Init(IVerticalanalysisSettings dataModel)
		{
			base.Init(dataModel);
			AxleTracesColor.IsVisible = true;
			AxleTracesColor.SetSelectedColor(dataModel.AxleTracesColor);
		}
	}
}
