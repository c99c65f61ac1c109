/*
 * Model view for the simulation assistant panel. It mirrors an ISimulationAssistantContext in
 * bindable properties and pushes user edits back to it. Init reads the starting values, subscribes
 * nine context change events and enables the controls. Dispose detaches the same nine handlers, so
 * the two must be paired. Several setters forward to the context, and the event handlers write
 * those same properties, so a context notification is sent back to the context through the setter.
 * Commands route button clicks to methods that swallow exceptions, except ShowLibrary, which
 * alerts the user. Vehicle choice runs through ShowLibrary and SetCombinationUnit, which set the
 * unit labels and whether reversing is allowed.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.Shared;
using Mitero.Shared.Langs;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IDialogs;
using Mitero.WPF;
using Mitero.WPF.Assets;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Threading;
using Fonts = Mitero.WPF.Assets.Fonts;

namespace Mitero.SweptPathUI.Dialogs.SimulationAssistant.ViewModels;

internal class SimulationAssistantViewModel : ModelViewBase<ISimulationAssistantContext>
{
    public bool ForwardPredictionChecked
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            // The value is stored first and then forwarded. DataModel_ReadForwardPredictionChanged
            // also goes through this setter, so a context notification is echoed back to
            // SetForwardPreviewPath.
            ContextData.SetForwardPreviewPath(value);
        }
    }

    public bool EnableFunctions
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool EnableShowLibrary
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool EnableSwitch
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public MiteroCommand OpenClashSettingsCommand { get; set; }

    public MiteroCommand SetIsReverseCommand { get; set; }

    public MiteroCommand ShowLibraryCommand { get; set; }

    public MiteroCommand TurnWheelCommand { get; set; }

    public MiteroCommand UndoCommand { get; set; }

    public void OpenClashSettings(object x)
    {
        try
        {
            ContextData.OpenClashSettings();
        }
        catch (Exception)
        { }
    }

    public void SetIsReverse(object x)
    {
        try
        {
            // The argument is parsed from its string form, so both a bool and the text "True" or
            // "False" work. For example, "True" gives isChecked true, which disables the
            // turn-wheel switch and sets IsReversed. A null or unparsable argument throws, and the
            // exception is swallowed.
            var isChecked = (bool)new BooleanConverter().ConvertFromString(x.ToString());

            // While reversed, EnableSwitch is false, so TurnWheel only changes the turn-wheel
            // state when given an explicit bool.
            EnableSwitch = !isChecked;
            IsReversed = isChecked;
            ContextData.SetReversed(IsReversed);
            // This is queued at SystemIdle priority, so it runs after pending dispatcher work.
            // IsReversed is re-read at that moment, and turning the wheel on also calls
            // SetTurnWheel(true) on the context.
            Dispatcher.BeginInvoke(() =>
            {
                if (IsReversed)
                {
                    TurnWheelChecked = true;
                }
            }, DispatcherPriority.SystemIdle);
        }
        catch (Exception)
        { }
    }

    public void ShowLibrary(object x)
    {
        try
        {
            // The button stays disabled while the library dialog is open, because the command's
            // CanExecute reads this flag. The finally block turns it back on after success, cancel
            // or error.
            EnableShowLibrary = false;
            var libContext = ContextData.GetLibraryContext();
            var dialog = new VehicleLibraryDialog(SweptPathUIGlobals.LibService, libContext);

            dialog.ViewModel.SetParentViewModel(this);
            // With no current vehicle, or one missing from the library list, the dialog opens with
            // nothing selected.
            dialog.ViewModel.SelectedCombinationUnit =
                dialog.ViewModel.CombinationModels.FirstOrDefault(o => o.Id == SelectedVehicle?.Id);
            if (dialog.ViewModel.SelectedCombinationUnit != null)
                dialog.ViewModel.SelectedCombinationUnit.SelectedLibrary.IsChecked = true;
            // The choice is applied only when the dialog returns true and libContext holds a
            // vehicle whose Id differs from the current one. Picking the same vehicle changes
            // nothing. With no current vehicle, any choice is applied.
            if (MiteroStyleGlobals.Msgservice.ShowWindow(IntPtr.Zero, dialog) == true && libContext.SelectedCombinationUnit.Id != SelectedVehicle?.Id)
            {
                SelectedVehicle = libContext.SelectedCombinationUnit.ToModelView<CombinationUnitModelView>(this);
                SetCombinationUnit(SelectedVehicle);
                ContextData.SetSelectedCombination(SelectedVehicle.ContextData);
                // The chosen vehicle's locomotive id becomes the default vehicle and is saved to
                // settings at once, not in Save.
                SweptPathUIGlobals.SweptSettings.DefaultVehicleId = SelectedVehicle.ContextData.LocoMotiveId;
                SweptPathUIGlobals.SweptSettingsService.Save();
            }
        }
        catch (Exception ex)
        {
            MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, ex.Message, WPF.Services.MessageType.Warning);
        }
        finally
        {
            EnableShowLibrary = true;
        }
    }

    /// <summary>
    /// An explicit bool sets the state as passed. Without one, the state is inverted if the switch
    /// is enabled.
    /// </summary>
    public void TurnWheel(object x)
    {
        try
        {
            // Only a real bool sets the state directly. A string such as "true" from XAML is not a
            // bool, so it falls through to the toggle branch.
            if (x is bool)
            {
                var isChecked = (bool)x;

                TurnWheelChecked = isChecked;
            }
            else if (EnableSwitch)
            {
                TurnWheelChecked = !TurnWheelChecked;
            }
        }
        catch (Exception)
        { }
    }

    public void Undo(object x)
    {
        try
        {
            ContextData.Undo();
        }
        catch (Exception)
        { }
    }

    /// <summary>
    /// The context is told first. If that call throws, base.CloseDialog is skipped, and the
    /// exception is swallowed.
    /// </summary>
    protected override void CloseDialog(object x)
    {
        try
        {
            ContextData.CloseDialogCommand();
            base.CloseDialog(x);
        }
        catch (Exception)
        { }
    }

    protected override void FillContextCommands()
    {
        CloseDialogCommand.Title = Statics.CLOSE_DIALOG;
        // CanExecute for ShowLibraryCommand follows EnableShowLibrary, and for
        // OpenClashSettingsCommand it follows IsClashDetectionChecked. The other three commands
        // can always run.
        UndoCommand = new MiteroCommand(Undo, Statics.UNDO, Fonts.Glyphs.Default, x => true, ButtonType.Default);
        ShowLibraryCommand = new MiteroCommand(ShowLibrary, Statics.CHANGE, Fonts.Glyphs.Copy, x => EnableShowLibrary);
        SetIsReverseCommand = new MiteroCommand(SetIsReverse, Statics.SETDIRECTION, Fonts.Glyphs.Default, x => true, ButtonType.Toggle);
        TurnWheelCommand = new MiteroCommand(TurnWheel, Statics.TURNWHEELSONSTOP, Fonts.Glyphs.Default, x => true);
        OpenClashSettingsCommand = new MiteroCommand(OpenClashSettings, Statics.CLASHSETTINGS, Fonts.Glyphs.Settings, x => IsClashDetectionChecked);
    }

    public SimulationAssistantViewModel(ISimulationAssistantContext context)
    {
        // ContextData is read only after Init has stored the context.
        Init(context);
        Title = ContextData.Title;
        Id = ContextData.Id;
    }

    /// <summary>
    /// This constructor runs the full Init against a DummySimulationAssistantContext.
    /// </summary>
    internal SimulationAssistantViewModel()
        : this(new DummySimulationAssistantContext())
    {
    }

    public bool IsClashDetectionChecked
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            ContextData.SetClashDetectionChecked(value);
        }
    }

    public bool IsClashDetectionEnabled
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool IsReversed
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool IsReverseEnabled
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool LockMinimumChecked
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            ContextData.LockMinimumState(value);
        }
    }

    public string MinimumRadius
    {
        get => GetValue<string>();
        set
        {
            // The typed text is parsed and passed to SetMinimumRadius. The value the context
            // returns is what gets stored and shown, so any change the context makes appears in
            // the field.
            value = ContextData.SetMinimumRadius(value.ConvertDouble()).ConvertString();
            SetValue(value);
        }
    }

    public List<string> RadiusTypes { get; set; }

    public string RadiusValue
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public bool ReversePredictionChecked
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            ContextData.SetReversePreviewPath(value);
        }
    }

    public string SelectedRadiusType
    {
        get => GetValue<string>();
        set
        {
            SetValue(value);
            ContextData.SetRadiusType(value);
        }
    }

    public CombinationUnitModelView SelectedVehicle
    {
        get => GetValue<CombinationUnitModelView>();
        set => SetValue(value);
    }

    public string SpeedUnit
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public bool TurnWheelChecked
    {
        get => GetValue<bool>();
        set
        {
            SetValue(value);
            ContextData.SetTurnWheel(value);
        }
    }

    public string TurnWheelSpeed
    {
        get => GetValue<string>();
        set
        {
            SetValue(value);
            // This reads back the value that was just stored, parses it and sends it to the
            // context as the turn speed.
            ContextData.SetTurnSpeed(TurnWheelSpeed.ConvertDouble());
        }
    }

    public string UnitLength
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    /// <summary>
    /// These unsubscribe every handler that Init attaches. The context outlives this model view
    /// only if these handlers are removed.
    /// </summary>
    public override void Dispose()
    {
        ContextData.ReadRadiusChanged -= DataModel_ReadRadiusChanged;
        ContextData.ReadDirectionChanged -= DataModel_ReadDirectionChanged;
        ContextData.ReadTurnWheelChanged -= DataModel_ReadTurnWheelChanged;
        ContextData.ReadClashDetectionCheckChanged -= DataModel_ReadClashDetectionCheckChanged;
        ContextData.EnableFunctionsChanged -= DataModel_EnableFunctionsChanged;
        ContextData.EnableShowLibraryChanged -= DataModel_EnableShowLibraryChanged;
        ContextData.ReadTurnSpeedChanged -= DataModel_ReadTurnSpeedChanged;
        ContextData.ReadForwardPredictionChanged -= DataModel_ReadForwardPredictionChanged;
        ContextData.ReadReversePredictionChanged -= DataModel_ReadReversePredictionChanged;
        base.Dispose();
    }

    public override void Init(ISimulationAssistantContext dataModel)
    {
        base.Init(dataModel);

        // Each Init re-enables the switch, the functions and the library button, whatever state
        // they had before.
        EnableSwitch = true;
        EnableFunctions = true;
        EnableShowLibrary = true;
        var radiusNames = EnumEx.GetFieldNames(typeof(RadiusType));

        // RadiusTypes holds localized RadiusType names. The context's radius type must match one
        // of them exactly, or the first entry replaces it. Both assignments go through the setter,
        // so the context first receives the unmatched value and then the fallback.
        RadiusTypes = radiusNames.Select(o => LanguageService.GetString(o)).ToList();
        SelectedRadiusType = dataModel.GetRadiusType();
        if (!RadiusTypes.Contains(SelectedRadiusType))
        {
            SelectedRadiusType = RadiusTypes.First();
        }
        // RadiusValue is for display only. TurnWheelSpeed and MinimumRadius pass through their
        // setters and write back to the context. This happens before the handlers below are
        // attached.
        RadiusValue = dataModel.GetRadiusValue().ConvertString();
        TurnWheelSpeed = dataModel.GetSpeedValue().ConvertString();
        MinimumRadius = dataModel.GetLimitRadiusValue().ConvertString();
        dataModel.ReadRadiusChanged += DataModel_ReadRadiusChanged;
        dataModel.ReadDirectionChanged += DataModel_ReadDirectionChanged;
        dataModel.ReadTurnWheelChanged += DataModel_ReadTurnWheelChanged;
        dataModel.ReadClashDetectionCheckChanged += DataModel_ReadClashDetectionCheckChanged;
        dataModel.ReadTurnSpeedChanged += DataModel_ReadTurnSpeedChanged;
        dataModel.EnableFunctionsChanged += DataModel_EnableFunctionsChanged;
        dataModel.EnableShowLibraryChanged += DataModel_EnableShowLibraryChanged;
        dataModel.ReadForwardPredictionChanged += DataModel_ReadForwardPredictionChanged;
        dataModel.ReadReversePredictionChanged += DataModel_ReadReversePredictionChanged;
        // This also calls SetTurnWheel(false), so every Init leaves the context's turn-wheel state
        // off.
        TurnWheelChecked = false;

        // With no selected combination, SelectedVehicle stays unset, and ShowLibrary then opens
        // the library with nothing selected.
        if (dataModel.SelectedCombination is not null)
        {
            var selectedVeh = dataModel.SelectedCombination.ToModelView<CombinationUnitModelView>(this);

            // Unlike ShowLibrary, this does not call SetSelectedCombination, because the vehicle
            // comes from the context itself.
            SetCombinationUnit(selectedVeh);
        }
    }

    /// <summary>
    /// Nothing is stored here; the vehicle choice is saved directly in ShowLibrary.
    /// </summary>
    public override void Save()
    {
    }

    private void DataModel_EnableFunctionsChanged(object? sender, Mitero.UIContext.Events.BoolValueChangedArgs e)
    {
        EnableFunctions = e.NewValue;
    }

    private void DataModel_EnableShowLibraryChanged(object? sender, Mitero.UIContext.Events.BoolValueChangedArgs e)
    {
        EnableShowLibrary = e.NewValue;
    }

    private void DataModel_ReadClashDetectionCheckChanged(object? sender, Mitero.UIContext.Events.BoolValueChangedArgs e)
    {
        IsClashDetectionChecked = e.NewValue;
    }

    /// <summary>
    /// Only the displayed state changes here. EnableSwitch is not touched, unlike in SetIsReverse,
    /// and the IsReversed setter does not notify the context.
    /// </summary>
    private void DataModel_ReadDirectionChanged(object? sender, Mitero.UIContext.Events.BoolValueChangedArgs e)
    {
        IsReversed = e.NewValue;
    }

    private void DataModel_ReadForwardPredictionChanged(object? sender, Mitero.UIContext.Events.BoolValueChangedArgs e)
    {
        ForwardPredictionChecked = e.NewValue;
    }

    private void DataModel_ReadRadiusChanged(object? sender, Mitero.UIContext.Events.DoubleValueChangedArgs e)
    {
        RadiusValue = e.NewValue.ConvertString();
    }

    private void DataModel_ReadReversePredictionChanged(object? sender, Mitero.UIContext.Events.BoolValueChangedArgs e)
    {
        ReversePredictionChecked = e.NewValue;
    }

    private void DataModel_ReadTurnSpeedChanged(object? sender, Mitero.UIContext.Events.DoubleValueChangedArgs e)
    {
        TurnWheelSpeed = e.NewValue.ConvertString();
    }

    private void DataModel_ReadTurnWheelChanged(object? sender, Mitero.UIContext.Events.BoolValueChangedArgs e)
    {
        TurnWheelChecked = e.NewValue;
    }

    private void SetCombinationUnit(CombinationUnitModelView combinationUnit)
    {
        SelectedVehicle = combinationUnit;
        // Reversing is allowed only for combinations with fewer than three units. For example,
        // Units 2 enables it, while Units 3 disables it and clears IsReversed below.
        IsReverseEnabled = combinationUnit.Units < 3;
        // This re-enables the turn-wheel toggle, even if an earlier reverse had disabled it.
        EnableSwitch = true;
        // The vehicle's library decides metric or imperial, and that choice sets both the length
        // and speed unit labels.
        var lib = SweptPathUIGlobals.LibService.GetLibrary(combinationUnit.LibraryId);
        var isMetric = lib.IsMetric;

        UnitLength = SweptPathUnits.GetLengthUnit(isMetric);
        SpeedUnit = SweptPathUnits.GetSpeedUnit(isMetric);
        if (!IsReverseEnabled)
        {
            // Only the model view flag is cleared; SetReversed is not called here.
            IsReversed = false;
        }
    }
}
