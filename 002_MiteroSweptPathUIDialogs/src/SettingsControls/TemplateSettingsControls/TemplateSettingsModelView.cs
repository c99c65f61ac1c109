/*
 * Builds the template settings dialog as six tabs that are saved together. Init wraps the
 * template, and five of its sub-settings objects, in one model view each. It gives each model view
 * its own view and adds them as tab items in a fixed order. When the dialog is confirmed, Save
 * walks the tabs in that order and asks each tab's model view to write its fields back onto the
 * object it was built from.
 */
using CommunityToolkit.Mvvm.Input;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.GeneralSettings;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.Graph;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.TurnPrediction;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.VehicleReportsSettings;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Controls;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System.Windows;
using System.Windows.Controls;
using Statics = Mitero.Shared.Statics;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls
{
    public class TemplateSettingsModelView : ModelViewBase<ISweptTemplateSetttings, UITabItem>
    {
        /// <summary>
        /// Read from the template on every access, so it follows the data model's own flag.
        /// </summary>
        public bool IsBuiltIn => ContextData.IsBuiltIn;


        public override void Init(ISweptTemplateSetttings dataModel)
        {
            // The close command is labelled Cancel; in this class only ConfirmDialog triggers
            // Save.
            CloseDialogCommand.Title = Statics.CANCEL;
            base.Init(dataModel);
            Title = string.Concat(Statics.GENERALSETTINGS, " - ", dataModel.Title);
            // The general tab wraps the whole template, while the other tabs each wrap one
            // sub-settings object; every model view gets this dialog as its parent.
            var generalSettingsModel = dataModel.ToModelView<TemplateGeneralSettingsModelView>(this);
            var horizontalSettingsModel = dataModel.HorizontalAnalysisSettings.ToModelView<HorizontalSettingsModelView>(this);
            var verticalSettingsModel = dataModel.VerticalAnalysisSettings.ToModelView<VerticalSettingsModelView>(this);
            var vehicleReportsModel = dataModel.VehicleReportsSettings.ToModelView<VehicleReportsModelView>(this);
            var turnPredictModel = dataModel.TurnPredictSettings.ToModelView<TurnPredictionSettingsModelView>(this);
            var graphSettingsModel = dataModel.GraphSettings.ToModelView<GraphSettingsModelView>(this);

            var generalSettings = new TemplateGeneralSettingsView(generalSettingsModel);
            var horizontalControl = new HorizontalSettings.AnalysisSettingsView(horizontalSettingsModel);
            // The vertical tab reuses the horizontal tab's AnalysisSettingsView type, bound to the
            // vertical model view.
            var verticalControl = new HorizontalSettings.AnalysisSettingsView(verticalSettingsModel);
            var reportControl = new VehicleReportsSettings.VehicleReportsView(vehicleReportsModel);
            var miscInfoControl = new TurnPrediction.TurnPredictionView(turnPredictModel);
            var graphControl = new Graph.GraphSettingsView(graphSettingsModel);

            // Insertion order sets both the tab order and the order in which Save writes the tabs
            // back.
            Children.Add(new UITabItem { Header = generalSettingsModel.Title, Content = generalSettings, Uid = "tabitem 0" });
            Children.Add(new UITabItem { Header = horizontalSettingsModel.Title, Content = horizontalControl, Uid = "tabitem 1" });
            Children.Add(new UITabItem { Header = verticalSettingsModel.Title, Content = verticalControl, Uid = "tabitem 2" });
            Children.Add(new UITabItem { Header = vehicleReportsModel.Title, Content = reportControl, Uid = "tabitem 3" });
            Children.Add(new UITabItem { Header = turnPredictModel.Title, Content = miscInfoControl, Uid = "tabitem 4" });
            Children.Add(new UITabItem { Header = graphSettingsModel.Title, Content = graphControl, Uid = "tabitem 5" });
        }

        public override void Save()
        {
            foreach (var item in Children)
            {
                // Each tab's content must be a FrameworkElement whose DataContext is an
                // IModelView, as every view built in Init is; a missing DataContext would make the
                // next call throw.
                var modelView = ((FrameworkElement)item.Content).DataContext as IModelView;
                modelView.Save();
            }
        }

        protected override void ConfirmDialog(object x)
        {
            // Saving first means the template already holds the edited values when the base
            // confirm logic runs.
            Save();
            base.ConfirmDialog(x);
        }
    }
}
