/*
 * SettingsViewModel hosts the settings dialog for one unit of a combination as a set of tabs, each
 * with a section view model as its DataContext and a matching user control as its Content. Init
 * picks the vehicle or trailer settings, and InitializeDataSettingsViews then builds the tabs from
 * the parent unit's settings context. Edits reach SettingsDataModelView_PropertyChanged, which
 * pushes values into the contexts, recalculates the settings for the whole combination and
 * re-initialises each tab from this unit's context. Confirming validates every unit of the
 * combination through the library service and then either saves or shows the collected errors.
 * Property-change handling and validation on tab change stay off until the first tab's control
 * raises Loaded.
 */
using Mitero.Shared;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Assets;
using Mitero.WPF.Commands.UserControlCommands.SelectionCommands;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using Mitero.WPF.VeiwModelExtensions;
using Mitero.SweptPathUI.Components.Models;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Couplings;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.GeneralData;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.FrontAxles;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.VehicleBody;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels
{
    /// <summary>
    /// This model view is not displayed directly on the UI as is instead the model views it contains
    /// </summary>
    public class SettingsViewModel : ModelViewBase<IVehicleUnit, TabItem>
    {
        #region Fields
        /// <summary>
        /// Static, so it is shared by all instances. It is non-empty while a change is being
        /// processed, which makes changes raised during that work, including those from
        /// re-initialising tabs, return early.
        /// </summary>
        internal static string UpdatedName = string.Empty;
        /// <summary>
        /// _loaded and initialize both become true only in DataUIControl_Loaded; _loaded gates
        /// change handling and initialize gates validation when a tab is selected.
        /// </summary>
        private bool _loaded = false;
        private bool initialize = false;
        /// <summary>
        /// Reports from the last ValidateAll run.
        /// </summary>
        private IEnumerable<IValidationReport> validationReports = Array.Empty<IValidationReport>();
        #endregion

        #region Properties

        /// <summary>
        /// If not an empty string then there is an error that has occurred
        /// </summary>
        public string ErrorMessage
        {
            get => GetValue<string>();
            set => SetValue(value);
        }

        /// <summary>
        /// Gets a value indicating if the vCombination Unit is part of the bult in libary
        /// </summary>
        public bool IsBuiltIn
        {
            get
            {
                var r = GetParentViewModel<CombinationUnitModelView>();
                // With no CombinationUnitModelView ancestor, the unit counts as not built in.
                return r != null ? r.IsBuiltIn : false;
            }
        }

        /// <summary>
        /// The currently selected tab; selecting a tab validates all settings once loaded
        /// </summary>
        public TabItem SelectedTab
        {
            get => GetValue<TabItem>();
            set
            {
                SetValue(value);
                // Before the first tab has loaded, selecting a tab only stores it and runs no
                // validation.
                if (initialize) { ValidateAll(); }
            }
        }

        /// <summary>
        /// Contains the data for the settings
        /// </summary>
        public ISettings SettingsContext { get; protected set; }

        public string UnitLength { get; set; }

        /// <summary>
        /// The parent is looked up again on each access, not cached.
        /// </summary>
        internal VehicleUnitModelView ParentUnitModel => GetParentViewModel<VehicleUnitModelView>();
        /// <summary>
        /// Returns this instance as Trailer
        /// </summary>
        internal ITrailer Trailer => ContextData as ITrailer;

        /// <summary>
        /// Returns this instance as Vehicle
        /// </summary>
        internal IVehicle Vehicle => ContextData as IVehicle;
        #endregion

        #region Constructors

        public SettingsViewModel()
        {
            CloseDialogCommand.Title = Statics.CANCEL;
        }
        #endregion
        #region Overridden Methods

        public override void Dispose()
        {
            // Only the first tab's control had the handler attached; removing a handler that was
            // never added leaves an event unchanged.
            foreach (var item in Children)
            {
                ((MiteroUserControl)item.Content).Loaded -= DataUIControl_Loaded;
            }

            base.Dispose();
        }

        public override void Init(IVehicleUnit dataModel)
        {
            base.Init(dataModel);
            // Precondition: after base.Init, ContextData must be an IVehicle or an ITrailer. If
            // Vehicle is null, or its GetSettings returns null, the trailer's settings are used.
            var set = (Vehicle?.GetSettings() ?? Trailer.GetSettings());
            SettingsContext = set;
        }

        /// <summary>
        /// Saves the settings and updates the parent unit
        /// </summary>
        public override void Save()
        {
            // The settings are saved first, so that the parent unit's articulation angle update
            // reads the saved values.
            SettingsContext.Save();
            var p = GetParentViewModel<VehicleUnitModelView>();
            p.UpdateTrailerMAxHorizArtAngle();
            ReleaseResources = true;
        }

        public void UpdateValues()
        {
            foreach (var item in Children)
            {
                // Each tab's Content must be a MiteroUserControl whose ViewModel implements
                // ISettingsModelView, or the casts throw.
                var x = ((ISettingsModelView)((MiteroUserControl)item.Content).ViewModel);
                x.UpdateValues();
            }
        }
        #endregion

        #region Methods

        internal void DisplayMessage()
        {
            // Errors shown on tabs come first, grouped under each tab header. The stored
            // validation reports are used only when no tab has an error.
            ErrorMessage = "";
            StringBuilder sb = new StringBuilder();

            foreach (var item in Children)
            {
                var o = (ModelViewBase)((FrameworkElement)item).DataContext;
                // Null messages become empty strings so that string.Join receives no nulls.
                var error = o.GetErrors().Select(o => o ?? "");
                if (o.HasErrors)
                {
                    // For example, a tab headed "Vehicle Body" with two errors adds "Vehicle
                    // Body:", then the two messages on separate lines, then a blank line.
                    sb.AppendLine($"{item.Header}:{Environment.NewLine}{string.Join(Environment.NewLine, error)}");
                    sb.AppendLine();
                }
            }

            // Reports that no tab shows are listed by their messages.
            if (sb.Length == 0)
            {
                foreach (var report in validationReports)
                {
                    sb.AppendLine(report.ErrorMessage);
                }
            }

            ErrorMessage = sb.ToString();
            // An empty text becomes null before the alert is shown; the alert is shown in either
            // case.
            ErrorMessage = ErrorMessage.Length == 0 ? null : ErrorMessage;
            MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ErrorMessage, new[] { MessageBoxButton.OK }, Mitero.WPF.Services.MessageType.Error);
        }

        internal T GetContextModel<T>()
        {
            // Returns the DataContext of the first tab of type T; First throws if no tab matches.
            var tab = Children.First(o => ((FrameworkElement)o).DataContext is T);

            return (T)(((FrameworkElement)tab).DataContext);
        }

        internal void InitializeDataSettingsViews()
        {
            // The combination's library decides whether lengths are shown in metric or imperial
            // units.
            var library = SweptPathUIGlobals.LibService.GetLibrary(SweptPathUIGlobals.LibService.GetCombination(ContextData.CombinationUnitId).LibraryId);
            UnitLength = SweptPathUnits.GetLengthUnit(library.IsMetric);
            // Tab order is general data, vehicle body, front axles (vehicles only), rear axles,
            // steering (vehicles only) and couplings. Uids are fixed per type, so a trailer's tabs
            // carry Uids 0, 1, 3 and 5.
            List<ModelViewBase> uiList =
            [
                ParentUnitModel.SettingsContext.GeneralData.ToModelView<GeneralDataViewModel>(this),
                ParentUnitModel.SettingsContext.VehicleBodyData.ToModelView<VehicleBodyViewModel>(this)
            ];

            if (Vehicle != null)
            {
                var front = new FrontAxlesViewModel();
                // ParentModelView is set before Init, so Init can already reach this view model.
                front.ParentModelView = this;
                front.Init(ParentUnitModel.SettingsContext);
                uiList.Add(front);
            }

            var rear = new RearAxlesViewModel();
            rear.ParentModelView = this;
            rear.Init(ParentUnitModel.SettingsContext);
            uiList.Add(rear);
            if (Vehicle != null)
            {
                uiList.Add(ParentUnitModel.SettingsContext.SteeringData.ToModelView<SteeringDataModelView>(this));
            }

            uiList.Add(ParentUnitModel.SettingsContext.CouplingsData.ToModelView<CouplingDataModelView>(this));

            foreach (var item in uiList)
            {
                // Each view model type maps to its own control; an unmatched type gives null and
                // gets no tab.
                MiteroUserControl centeral = item switch
                {
                    GeneralDataViewModel vm => new GeneralDataControl(vm) { Uid = "tabitem 0" },
                    VehicleBodyViewModel vm => new VehicleBodyControl(vm) { Uid = "tabitem 1" },
                    FrontAxlesViewModel vm => new AxlesDataControl(vm) { Uid = "tabitem 2" },
                    RearAxlesViewModel vm => new AxlesDataControl(vm) { Uid = "tabitem 3" },
                    SteeringDataModelView vm => new SteeringDataControl(vm) { Uid = "tabitem 4" },
                    CouplingDataModelView vm => new CouplingDataControl(vm) { Uid = "tabitem 5" },
                    _ => null,
                };

                if (centeral != null)
                {
                    centeral.Margin = ResourceValues.Thicknesss.StackSepartor;

                    var tabItem = new TabItem()
                    {
                        Content = centeral,
                        DataContext = item,
                        Header = item.Title,
                        Uid = centeral.Uid
                    };

                    Children.Add(tabItem);
                }

            }

            ((MiteroUserControl)Children[0].Content).Loaded += DataUIControl_Loaded;
        }

        /// <summary>
        /// Handling stops early before load, while another change is in progress, or while busy;
        /// under the lock, it also stops if the sender is not yet initialised.
        /// </summary>
        internal void SettingsDataModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_loaded) { return; }
            if (!string.IsNullOrEmpty(UpdatedName)) { return; }
            if (IsBusy) { return; }
            lock (this)
            {
                if (!((ISettingsModelView)sender).IsInitialized) { return; }
                IsBusy = true;
                UpdatedName = e.PropertyName;

                // Selection, image and title changes only reset the flags; any other property
                // triggers the recalculation.
                if (
                    !(new List<string>() { "SelectedAxle", "DrawImageOne",
                    "DrawImageTwo", $"{nameof(Title)}"}.Contains(e.PropertyName)))
                {
                    UpdateValues();
                    // All units' contexts are passed together, because recalculating one unit can
                    // depend on the others in the combination.
                    var contexts = GetParentViewModel<CombinationUnitModelView>().Children.Select(o => o.SettingsContext).ToArray();
                    SettingsContext.ReCalculateSettings(contexts);
                    var parentContext = GetParentViewModel<VehicleUnitModelView>().SettingsContext;
                    // This unit's context is found by matching Settings.Id, not by its position in
                    // the array.
                    var thisContext = contexts.FirstOrDefault(o => o.Settings.Id == parentContext.Settings.Id);

                    foreach (var item in Children)
                    {
                        var view = ((FrameworkElement)item).DataContext as ISettingsModelView;
                        // Each tab is re-initialised from the recalculated context, so it shows
                        // values changed by the recalculation.
                        switch (view)
                        {
                            case GeneralDataViewModel a:
                                a.Init(thisContext.GeneralData);
                                break;
                            case VehicleBodyViewModel a:
                                a.Init(thisContext.VehicleBodyData);
                                break;
                            case RearAxlesViewModel a:
                                a.Init(thisContext);
                                break;
                            case FrontAxlesViewModel a:
                                a.Init(thisContext);
                                break;
                            case CouplingDataModelView a:
                                a.Init(thisContext.CouplingsData);
                                break;
                            case SteeringDataModelView a:
                                a.Init(thisContext.SteeringData);
                                break;
                        }
                    }
                }

                // Both flags are reset here so that the next user edit is handled again.
                UpdatedName = string.Empty;

                IsBusy = false;
            }

        }
        #endregion

        #region Helper Methods

        protected override void ConfirmDialog(object x)
        {
            // On success the dialog closes with true after saving and refreshing the parent's
            // values; on failure the errors are shown and the dialog stays open.
            if (ValidateAll())
            {
                Save();
                var you = GetParentViewModel<VehicleUnitModelView>();
                you.SettingsContext.UpdateValues();
                base.ConfirmDialog(true);
            }
            else
            {
                DisplayMessage();
            }
        }

        private void DataUIControl_Loaded(object sender, RoutedEventArgs e)
        {
            _loaded = true;
            initialize = true;
            ((MiteroUserControl)Children[0].Content).Loaded -= DataUIControl_Loaded;
        }

        private bool UpdateAll()
        {
            var res = true;
            // For built-in units nothing is pushed; the result is true in every case.
            if (IsBuiltIn) { return res; }
            foreach (var item in Children)
            {
                ((ISettingsModelView)((FrameworkElement)item).DataContext).UpdateValues();
            }

            return res;
        }

        private bool ValidateAll()
        {
            // The tabs' values are pushed into the contexts first, so the service validates the
            // current edits.
            UpdateAll();

            foreach (var item in Children)
            {
                ((ModelViewBase)((FrameworkElement)item).DataContext).ClearAllErrors();
            }

            var combinationViewModel = GetParentViewModel<CombinationUnitModelView>();
            var allContext = combinationViewModel.Children.Select(o => o.SettingsContext);
            var thisIndex = GetParentViewModel<VehicleUnitModelView>();
            // Every context in the combination is validated, together with this unit's index among
            // the combination's children.
            var res = SweptPathUIGlobals.LibService.ValidateSettings(allContext.ToArray(), combinationViewModel.Children.IndexOf(thisIndex));
            // Kept for DisplayMessage, which lists these reports when no tab shows an error.
            validationReports = res;

            foreach (var report in res)
            {
                foreach (var item in Children)
                {
                    var element = (FrameworkElement)item;
                    // Reports are routed to tabs by the name of their data interface, and only
                    // general data, steering and vehicle body tabs receive them. A matching tab
                    // gets the full report list once for each matching report.
                    if (((ModelViewBase)element.DataContext) is GeneralDataViewModel m && report.SettingsDataType.Name == "IGeneralData") { m.DisplayErrors(res); }
                    if (((ModelViewBase)element.DataContext) is SteeringDataModelView s && report.SettingsDataType.Name == "ISteeringData") { s.DisplayErrors(res); }
                    if (((ModelViewBase)element.DataContext) is VehicleBodyViewModel b && report.SettingsDataType.Name == "IVehicleBodyData") { b.DisplayErrors(res); }
                }
            }

            // Settings count as valid only when the service returns no reports at all.
            var ns = !res.Any();
            return ns;
        }
        #endregion
    }
}
