/*
 * Horizontal analysis settings: after the shared Init it shows the wheels-outline color picker,
 * selects its stored color again, and loads DirectionChanges, which the base Init skips.
 */
using Mitero.Shared;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews
{
	internal class HorizontalSettingsModelView : AnalysisSettingsBaseModelView<IHorizontalanalysisSettings>
	{
		public override string Title => Statics.HORIZONTALANALYSIS;
		public override void Init(IHorizontalanalysisSettings dataModel)
		{
			base.Init(dataModel);
			WheelsoutLineColor.IsVisible = true;
			WheelsoutLineColor.SetSelectedColor(dataModel.WheelsoutLineColor);
			DirectionChanges = dataModel.DirectionChanges;
		}
	}
}
