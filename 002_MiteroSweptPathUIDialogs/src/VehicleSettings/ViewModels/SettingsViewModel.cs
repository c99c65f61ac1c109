/*
 * Drives a tabbed editor for one vehicle unit. InitializeDataSettingsViews builds one tab per
 * settings section, pairing each section's view model with its control, and the first tab's Loaded
 * event turns on change handling. From then on, SettingsDataModelView_PropertyChanged writes edits
 * into the unit's settings, recalculates them against every unit of the parent combination, and
 * re-initializes each tab from the result. Confirming runs ValidateAll over the whole combination,
 * then either shows the collected tab errors or saves and closes. The unit and combination view
 * models are reached through GetParentViewModel, so the dialog must sit beneath both.
 */
#nullable enable
// Ignore Spelling: Dialogs

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Couplings;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.FrontAxles;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.GeneralData;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.VehicleBody;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Assets;
using Mitero.WPF.Controls;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;

using Mitero.WPF.Helpers.Abstracts;
using Mitero.Shared;
using CouplingDataModelView = Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Couplings.CouplingDataModelView;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;

/// <summary>
/// Represents the view model responsible for managing vehicle settings dialogs.
/// This view model includes child tab items and ensures proper data binding and validation.
/// </summary>
public class SettingsViewModel : ModelViewBase<IVehicleUnit, UITabItem>
{
    /// <summary>
    /// Initializes a new instance of <see cref="SettingsViewModel"/>.
    /// </summary>
    public SettingsViewModel()
    {
        // Gives the inherited close command the shared cancel caption.
        CloseDialogCommand.Title = Statics.CANCEL;
    }

    #region Properties
    /// <summary>
    /// Get/Set ErrorMessage
    /// </summary>
    public string ErrorMessage
    {
        get => GetValue<string>()!;
        set => SetValue(value);
    }
    /// <summary>
    /// Is Built In Generic Unit 
    /// </summary>
    public bool IsBuiltIn => GetParentViewModel<CombinationUnitModelView>()?.IsBuiltIn ?? false;

    /// <summary>
    /// Gets or sets the currently selected tab item.
    /// </summary>
    public UITabItem? SelectedTab
    {
        get => GetValue<UITabItem>()!;
        set
        {
            SetValue(value);
            // Tab changes during setup are not validated; validation on selection starts only
            // after the first tab has loaded.
            if (initialize)
                ValidateAll();
        }
    }

    /// <summary>
    /// Provides access to settings data and logic associated with the current context.
    /// </summary>
    public ISettings SettingsContext { get; protected set; } = null!;
    /// <summary>
    /// Holds the metric or imperial length label of the unit's library; it is filled in by
    /// InitializeDataSettingsViews.
    /// </summary>
    public string UnitLength { get; set; }

    /// <summary>
    /// Resolved through the parent chain on every read; the null-forgiving operator assumes a
    /// VehicleUnitModelView parent exists.
    /// </summary>
    internal VehicleUnitModelView ParentUnitModel => GetParentViewModel<VehicleUnitModelView>()!;

    /// <summary>
    /// Gets attached <see cref="IVehicleUnit"/> as <see cref="ITrailer"/>
    /// </summary>
    internal ITrailer? Trailer => ContextData as ITrailer;
    /// <summary>
    /// Gets attached <see cref="IVehicleUnit"/> as <see cref="IVehicle"/>
    /// </summary>
    internal IVehicle? Vehicle => ContextData as IVehicle;

    #endregion

    #region DisplayTabIndex

    /// <summary>
    /// Static, so shared by every instance. A non-empty value marks a recalculation in progress,
    /// and the property-changed handler ignores every change until it is cleared again.
    /// </summary>
    static internal string UpdatedName = string.Empty;
    /// <summary>
    /// Set by the first tab's Loaded event; property changes before that are ignored.
    /// </summary>
    private bool _loaded = false;
    /// <summary>
    /// Set together with _loaded; gates validation when the selected tab changes.
    /// </summary>
    private bool initialize;
    /// <summary>
    /// Reports from the last ValidateAll run.
    /// </summary>
    private IEnumerable<IValidationReport> _validationReports = Array.Empty<IValidationReport>();

    #endregion
    #region Methods

    /// <inheritdoc/>
    public override void Dispose()
    {
        // Only the first tab's content was ever hooked, and removing a handler that is not
        // attached does nothing in WPF.
        foreach (UITabItem item in Children)
            ((FrameworkElement)((ContentControl)item).Content).Loaded -= DataUIControl_Loaded;

        base.Dispose();
    }
    /// <inheritdoc/>
    public override void Init(IVehicleUnit dataModel)
    {
        base.Init(dataModel);
        // The unit is tried as a vehicle first; if that gives no settings, it is treated as a
        // trailer, and the Trailer cast is assumed non-null.
        ISettings? settings = (ISettings?)Vehicle?.GetSettings() ?? Trailer!.GetSettings();
        SettingsContext = settings!;
    }
    /// <inheritdoc/>
    public override void Save()
    {
        // The settings are saved before the parent unit updates the trailer articulation angle, so
        // that call runs after the save.
        SettingsContext.Save();
        GetParentViewModel<VehicleUnitModelView>().UpdateTrailerMAxHorizArtAngle();
        ReleaseResources = true; //close on Save
    }
    /// <summary>
    /// Update all Models
    /// </summary>
    public void UpdateValues()
    {
        // Reaches each tab's view model through its content control's ViewModel; every tab built
        // here holds a MiteroUserControl, so the casts hold.
        foreach (UITabItem item in Children)
            ((ISettingsModelView)((MiteroUserControl)((ContentControl)item).Content).ViewModel).UpdateValues();
    }

    internal void DisplayMessage()
    {
        // Builds one block per tab that has errors: the tab header and a colon, each message on
        // its own line, then a blank line.
        ErrorMessage = string.Empty;
        StringBuilder builder = new();
        foreach (UITabItem? tab in Children)
        {
            ModelViewBase? fe = (ModelViewBase)((FrameworkElement)tab).DataContext;
            // Null messages become empty lines; the query is lazy, so it runs only for tabs that
            // pass the HasErrors check.
            IEnumerable<string> errors = fe.GetErrors().Select((string o) => o ?? "");
            if (!fe.HasErrors)
                continue;
            builder.AppendLine($"{((HeaderedContentControl)tab).Header}:{Environment.NewLine}{string.Join(Environment.NewLine, errors)}");
            builder.AppendLine();

        }
        // Reports that no tab shows are listed by their messages.
        if (builder.Length == 0)
            foreach (IValidationReport report in _validationReports)
                builder.AppendLine(report.ErrorMessage);
        ErrorMessage = builder.ToString();
        // An empty summary is stored as null rather than as an empty string.
        ErrorMessage = ErrorMessage.Length == 0 ? null : ErrorMessage;
        MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ErrorMessage, [MessageBoxButton.OK], WPF.Services.MessageType.Warning);
    }

    internal T GetContextModel<T>()
    {
        // Returns the DataContext of the first tab whose view model is a T. First throws
        // InvalidOperationException when no tab matches, for example when SteeringDataModelView is
        // requested for a trailer.
        return (T)Children.First((UITabItem o) => o.DataContext is T)!.DataContext!;
    }
    /// <summary>
    /// Setup All Data Settings Views
    /// </summary>
    internal void InitializeDataSettingsViews()
    {
        // Finds the library of the combination this unit belongs to, so that lengths get its
        // metric or imperial label.
        ILibrary lib = SweptPathUIGlobals.LibService.GetLibrary(
            SweptPathUIGlobals.LibService.GetCombination(ContextData!.CombinationUnitId)!.LibraryId
            );
        UnitLength = SweptPathUnits.GetLengthUnit(lib.IsMetric);

        // General and body tabs exist for every unit, and so do rear axles and couplings. Front
        // axles and steering are added only for vehicles, so a vehicle gets six tabs and a trailer
        // four.
        List<ModelViewBase> viewModels =
        [
           ParentUnitModel.SettingsContext.GeneralData.ToModelView<GeneralDataViewModel>(this),
                ParentUnitModel.SettingsContext.VehicleBodyData.ToModelView<VehicleBodyViewModel>(this),
        ];
        if (Vehicle is not null)
        {
            // Axle view models take the whole settings context rather than one section, so they
            // are created and initialized directly instead of through ToModelView.
            FrontAxlesViewModel frontAxles = new() { ParentModelView = this };
            frontAxles.Init(ParentUnitModel.SettingsContext);
            viewModels.Add(frontAxles);
        }
        RearAxlesViewModel rearAxles = new() { ParentModelView = this };
        rearAxles.Init(ParentUnitModel.SettingsContext);
        viewModels.Add(rearAxles);
        if (Vehicle is not null)
        {
            viewModels.Add(ParentUnitModel.SettingsContext.SteeringData.ToModelView<SteeringDataModelView>(this));
        }
        viewModels.Add(ParentUnitModel.SettingsContext.CouplingsData.ToModelView<CouplingDataModelView>(this));

        foreach (ModelViewBase viewModel in viewModels)
        {
            // The Uid gives each kind of tab a fixed identity whether or not the vehicle-only tabs
            // are present; a trailer's tabs carry Uids 0, 1, 3 and 5.
            MiteroUserControl control = viewModel switch
            {
                GeneralDataViewModel _ => new GeneralDataControl((GeneralDataViewModel)viewModel) { Uid = "tabitem 0" },
                VehicleBodyViewModel _ => new VehicleBodyControl((VehicleBodyViewModel)viewModel) { Uid = "tabitem 1" },
                FrontAxlesViewModel _ => new AxlesDataControl((FrontAxlesViewModel)viewModel) { Uid = "tabitem 2" },
                RearAxlesViewModel _ => new AxlesDataControl((RearAxlesViewModel)viewModel) { Uid = "tabitem 3" },
                SteeringDataModelView _ => new SteeringDataControl((SteeringDataModelView)viewModel) { Uid = "tabitem 4" },
                CouplingDataModelView _ => new CouplingDataControl((CouplingDataModelView)viewModel) { Uid = "tabitem 5" },
                _ => null!
            };
            // A view model with no matching control gets no tab.
            if (control is not null)
            {
                control.Margin = ResourceValues.Thicknesss.StackSepartor;
                UITabItem tab = new()
                {
                    Content = control,
                    DataContext = viewModel,
                    Header = viewModel.Title,
                    Uid = control.Uid,
                };
                this.Children.Add(tab);
            }
        }
        ((FrameworkElement)((ContentControl)Children[0]).Content).Loaded += DataUIControl_Loaded;
    }

    /// <summary>
    /// Runs only after the first load, while no other change is in progress (UpdatedName empty and
    /// IsBusy false), and only for view models that are already initialized.
    /// </summary>
    internal void SettingsDataModelView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (!_loaded)
            return;
        if (!string.IsNullOrEmpty(UpdatedName))
            return;

        if (IsBusy)
            return;
        lock (this)
        {
            ISettingsModelView dataModelView = (ISettingsModelView)sender!;
            if (!dataModelView.IsInitialized)
                return;

            IsBusy = true;
            // The property name is recorded before the tabs are re-initialized, so any change
            // raised by those Init calls stops at the UpdatedName check instead of recursing.
            UpdatedName = e.PropertyName!;
            // Changes to these properties skip the write-back and the recalculation; they only set
            // and clear the guards.
            if (!new List<string>(["SelectedAxle", "DrawImageOne", "DrawImageTwo", "Title"]).Contains(e.PropertyName!))
            {
                // Writes every tab's edits into the settings first, then passes the settings of
                // all units in the parent combination to the recalculation.
                UpdateValues();
                SettingsContextModel[] settingsContexts = GetParentViewModel<CombinationUnitModelView>()
                    .Children.Select((VehicleUnitModelView o) => o.SettingsContext).ToArray();
                SettingsContext.ReCalculateSettings(settingsContexts);
                SettingsContextModel? parentContext = GetParentViewModel<VehicleUnitModelView>().SettingsContext;
                // Picks this unit's context out of the recalculated array by settings Id; each tab
                // is then re-initialized from its matching section so that the new values appear.
                SettingsContextModel? currentContext = settingsContexts.FirstOrDefault(o => o.Settings.Id == parentContext.Settings.Id);
                foreach (UITabItem? childTab in Children)
                {
                    if (childTab.DataContext is not ISettingsModelView childTabDataModelView)
                        continue;
                    switch (childTabDataModelView)
                    {
                        case GeneralDataViewModel viewModel:
                            viewModel.Init(currentContext!.GeneralData);
                            break;
                        case VehicleBodyViewModel viewModel:
                            viewModel.Init(currentContext!.VehicleBodyData);
                            break;
                        case RearAxlesViewModel viewModel:
                            viewModel.Init(currentContext!);
                            break;

                        case FrontAxlesViewModel viewModel:
                            viewModel.Init(currentContext!);
                            break;

                        case CouplingDataModelView viewModel:
                            viewModel.Init(currentContext!.CouplingsData);
                            break;

                        case SteeringDataModelView viewModel:
                            viewModel.Init(currentContext!.SteeringData);
                            break;
                    }
                }
            }
            // Clearing both guards lets the next property change through.
            UpdatedName = string.Empty;
            IsBusy = false;
        }
    }
    /// <inheritdoc />
    protected override void ConfirmDialog(object? x)
    {
        // ValidateAll writes the edits back first, so validation sees the current values. On
        // failure the dialog stays open and shows the error summary. On success the unit is saved,
        // the parent unit's settings context is refreshed, and the dialog closes with a true
        // result.
        if (!ValidateAll())
            DisplayMessage();
        else
        {
            Save();
            GetParentViewModel<VehicleUnitModelView>().SettingsContext.UpdateValues();
            base.ConfirmDialog(true);
        }
    }
    private void DataUIControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Runs once, for the first tab's content only, and then detaches itself.
        _loaded = true;
        initialize = true;
        ((FrameworkElement)((ContentControl)Children[0]).Content).Loaded -= DataUIControl_Loaded;
    }

    /// <summary>
    /// Built-in units skip writing edits back; the result is always true.
    /// </summary>
    private bool UpdateAll()
    {
        bool result = true;

        if (IsBuiltIn)
            return result;
        foreach (UITabItem? item in Children)
        {
            ((ISettingsModelView)((FrameworkElement)item!).DataContext).UpdateValues();
        }
        return result;

    }
    private bool ValidateAll()
    {
        UpdateAll();

        // Errors from the previous run are cleared on every tab before the new reports are
        // applied.
        foreach (UITabItem item in Children)
        {
            ((ModelViewBase)((FrameworkElement)item!).DataContext).ClearAllErrors();
        }

        CombinationUnitModelView combination = GetParentViewModel<CombinationUnitModelView>();
        IEnumerable<SettingsContextModel?> allsettings = combination.Children.Select((VehicleUnitModelView o) => o.SettingsContext);
        VehicleUnitModelView currentUnit = GetParentViewModel<VehicleUnitModelView>();

        // Validates the settings of all units in the combination and passes this unit's index
        // within it.
        IEnumerable<IValidationReport> validationReports
                    = SweptPathUIGlobals.LibService.ValidateSettings(allsettings.ToArray(), combination.Children.IndexOf(currentUnit));
        _validationReports = validationReports;
        foreach (IValidationReport report in validationReports)
        {
            foreach (UITabItem childTab in Children)
            {
                FrameworkElement tabElement = (FrameworkElement)childTab;

                // Every report whose data type name matches a general, steering or body tab hands
                // that tab the full report list; axle and coupling tabs get no errors here.
                if (
                    tabElement.DataContext is GeneralDataViewModel viewModel &&
                    report.SettingsDataType.Name == nameof(IGeneralData)
                    )
                {
                    viewModel.DisplayErrors(validationReports);
                }
                if (
                    tabElement.DataContext is SteeringDataModelView steerViewModel &&
                    report.SettingsDataType.Name == nameof(ISteeringData)
                    )
                {
                    steerViewModel.DisplayErrors(validationReports);
                }
                if (
                    tabElement.DataContext is VehicleBodyViewModel bodyViewModle &&
                    report.SettingsDataType.Name == nameof(IVehicleBodyData)
                    )
                {
                    bodyViewModle.DisplayErrors(validationReports);
                }
            }
        }
        // True only when validation returned no reports.
        return !validationReports.Any();
    }
    #endregion
}
