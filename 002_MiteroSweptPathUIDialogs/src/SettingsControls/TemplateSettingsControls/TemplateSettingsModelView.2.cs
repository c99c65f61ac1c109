/*
 * Builds the template settings dialog as six tabs, one for each section of a swept template model.
 * Init creates a view model for each section with ToModelView, passing this dialog as parent. It
 * wraps each view model in its view inside a TabItem and adds the tabs to Children in a fixed
 * order. Confirming calls Save, which asks each tab's view model to write its edits back before
 * the base confirmation runs. TemplateSettingsHelpers supplies the short list of index colors used
 * by the color pickers.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.GeneralSettings;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.Graph;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.HorizontalSettings;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.ModelViews;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.TurnPrediction;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.VehicleReportsSettings;
using Mitero.Shared;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers.Commons;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls
{
    public class TemplateSettingsModelView : ModelViewBase<ISweptTemplateSetttings, TabItem>
    {
        public bool IsBuiltIn => ContextData.IsBuiltIn;
        public override void Init(ISweptTemplateSetttings dataModel)
        {
            CloseDialogCommand.Title = Statics.CANCEL;
            base.Init(dataModel);
            // The title joins the section label with the template's own title; for a template
            // titled "T1" it reads "<GENERALSETTINGS> - T1".
            Title = $"{Statics.GENERALSETTINGS} - {dataModel.Title}";
            // The general tab uses the whole template model, because its fields sit on the
            // template itself. The other tabs use the template's sub-settings objects.
            var templateGeneralSettingsVM = ContextData.ToModelView<TemplateGeneralSettingsModelView>(this);
            var horizontalAnalysisSettingsVM = ContextData.HorizontalAnalysisSettings.ToModelView<HorizontalSettingsModelView>(this);
            var verticalAnalysisSettingsVM = ContextData.VerticalAnalysisSettings.ToModelView<VerticalSettingsModelView>(this);
            var vehicleReportsVM = ContextData.VehicleReportsSettings.ToModelView<VehicleReportsModelView>(this);
            var turnPredictVM = ContextData.TurnPredictSettings.ToModelView<TurnPredictionSettingsModelView>(this);
            var graphVM = ContextData.GraphSettings.ToModelView<GraphSettingsModelView>(this);
            // Tab order follows the order of these Add calls, and the Uid values "tabitem 0" to
            // "tabitem 5" match it.
            Children.Add(new TabItem()
            {
                Header = templateGeneralSettingsVM.Title,
                Content = new TemplateGeneralSettingsView(templateGeneralSettingsVM),
                Uid = "tabitem 0"
            });
            Children.Add(new TabItem()
            {
                Header = horizontalAnalysisSettingsVM.Title,
                Content = new AnalysisSettingsView(horizontalAnalysisSettingsVM),
                Uid = "tabitem 1"
            });
            Children.Add(new TabItem()
            {
                Header = verticalAnalysisSettingsVM.Title,
                Content = new AnalysisSettingsView(verticalAnalysisSettingsVM),
                Uid = "tabitem 2"
            });
            Children.Add(new TabItem()
            {
                Header = vehicleReportsVM.Title,
                Content = new VehicleReportsView(vehicleReportsVM),
                Uid = "tabitem 3"
            });
            Children.Add(new TabItem()
            {
                Header = turnPredictVM.Title,
                Content = new TurnPredictionView(turnPredictVM),
                Uid = "tabitem 4"
            });
            Children.Add(new TabItem()
            {
                Header = graphVM.Title,
                Content = new GraphSettingsView(graphVM),
                Uid = "tabitem 5"
            });

        }

        public override void Save()
        {
            // Every child is cast to TabItem, which holds because Init adds only TabItems.
            foreach (TabItem item in Children)
            {
                // A tab is saved only if its content is a ContentControl. Its DataContext is the
                // section view model that the view's constructor assigned.
                if (item.Content is ContentControl control)
                {
                    (control.DataContext as WPF.Helpers.Abstracts.Interfaces.IModelView).Save();
                }
            }
        }

        /// <summary>
        /// Save runs first, so all tab edits reach the model before the base confirmation handles
        /// the dialog.
        /// </summary>
        protected override void ConfirmDialog(object x)
        {
            Save();
            base.ConfirmDialog(x);
        }
    }

    public static class TemplateSettingsHelpers
    {
        /// <summary>
        /// As a computed property, this builds a new list on every access. It takes at most the
        /// first seven colors from the service, or fewer if the service returns fewer.
        /// </summary>
        internal static List<ColorModelView> ColorIndexes =>
            SweptPathUIGlobals.SweptSettingsService.GetIndexColors()
                .Take(7)
                .Select(o => o.ToModelView<ColorModelView>())
                .ToList();

    }
}
