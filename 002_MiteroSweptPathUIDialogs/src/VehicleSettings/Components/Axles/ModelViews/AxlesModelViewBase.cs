/*
 * Binds editable axle fields to axle data held as strings and numbers, and writes them back
 * through UpdateValues. Init reloads every field from the data model, except the one field the
 * user just edited on this same axle. It then applies the axle type and only afterwards attaches
 * SettingsUpdate, so the loading itself is not reported. Later edits go to the parent
 * SettingsViewModel, which records which axle changed.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System;
using System.ComponentModel;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ModelViews;

internal abstract class AxlesModelViewBase<T> : ModelViewBase<T>, ISettingsModelView where T : IAxleData
{
    public override void Save() { }

    /// <summary>
    /// The field is static in a generic class, so front and rear axle views each keep their own
    /// last-updated Id, shared by all instances of that kind.
    /// </summary>
    private static ulong updatedId;
    public string AxleType
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public bool CanChangeAxleType => ContextData is not IFrontAxlesData;
    public bool IsDefault { get; set; }
    public bool IsInitialized { get; set; }
    public string OffsetFromPreviousAxle
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public MiteroCommand SetFixedAxleTypeCommand
    {
        get => GetValue<MiteroCommand>();
        set => SetValue(value);
    }

    public MiteroCommand SetTurningAxleTypeCommand
    {
        get => GetValue<MiteroCommand>();
        set => SetValue(value);
    }

    public string TyerDiameter
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string TyerWidth
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    public string UpdatedName => SettingsViewModel.UpdatedName;

    public double Wheels
    {
        get => GetValue<double>();
        set
        {
            // Zero or negative input is stored as 1, so an axle always reports at least one wheel.
            if (value <= 0)
                value = 1;
            SetValue(value);
        }
    }

    public string WheelTrack
    {
        get => GetValue<string>();
        set => SetValue(value);
    }

    protected SettingsViewModel ParentSettingsModelView => GetParentViewModel<SettingsViewModel>();

    public override void Dispose()
    {
        base.Dispose();
        PropertyChanged -= SettingsUpdate;
    }

    public override void Init(T dataModel)
    {
        IsInitialized = false;
        // Detaching first stops the property sets below from being forwarded as user edits and
        // keeps repeated Init calls from subscribing twice.
        PropertyChanged -= SettingsUpdate;
        // Because of ??=, the commands are created once and survive re-initialisation; turning
        // starts as the default choice.
        SetTurningAxleTypeCommand ??= new MiteroCommand(SetAxleType, Statics.TURNING, 0, x => true) { IsDefault = true };
        SetFixedAxleTypeCommand ??= new MiteroCommand(SetAxleType, Statics.FIXED, 0, x => true);
        // Example: if this instance's Id equals updatedId and UpdatedName is "Wheels", only Wheels
        // keeps its on-screen value and every other field reloads from dataModel.
        IsDefault = (Id != updatedId || UpdatedName != "IsDefault") ? dataModel.IsPrimary : IsDefault;
        Wheels = (Id != updatedId || UpdatedName != "Wheels") ? dataModel.Wheels : Wheels;
        WheelTrack = (Id != updatedId || UpdatedName != "WheelTrack") ? dataModel.WheelTrack.ConvertString() : WheelTrack;
        TyerDiameter = (Id != updatedId || UpdatedName != "TyerDiameter") ? dataModel.TyerDiameter.ConvertString() : TyerDiameter;
        TyerWidth = (Id != updatedId || UpdatedName != "TyerWidth") ? dataModel.TyerWidth.ConvertString() : TyerWidth;
        OffsetFromPreviousAxle = (Id != updatedId || UpdatedName != "OffsetFromPreviousAxle") ? dataModel.OffsetFromPreviousAxle.ConvertString() : OffsetFromPreviousAxle;

        base.Init(dataModel);

        SetAxleType(dataModel.AxleType);

        IsInitialized = true;
        PropertyChanged += SettingsUpdate;
    }

    public void SetAxleType(object x)
    {
        try
        {
            // Writes the type to both the data and the bound property. Any exception, such as from
            // a null argument, is caught and leaves the later steps undone.
            var newAxleType = x.ToString();
            ContextData.AxleType = newAxleType;
            AxleType = newAxleType;

            // Only the command whose Title equals the new type is flagged as default.
            SetTurningAxleTypeCommand.IsDefault = SetTurningAxleTypeCommand.Title.Equals(AxleType);
            SetFixedAxleTypeCommand.IsDefault = SetFixedAxleTypeCommand.Title.Equals(AxleType);
        }
        catch (Exception) { }
    }

    public virtual void UpdateValues()
    {
        // The cast drops the fraction, so 2.7 wheels is stored as 2.
        ContextData.Wheels = (int)Wheels;
        ContextData.WheelTrack = WheelTrack.ConvertDouble();
        ContextData.TyerDiameter = TyerDiameter.ConvertDouble();
        ContextData.TyerWidth = TyerWidth.ConvertDouble();
        ContextData.OffsetFromPreviousAxle = OffsetFromPreviousAxle.ConvertDouble();
        ContextData.AxleType = AxleType;
    }

    protected override void FillContextCommands()
    {
        ContextCommands.Clear();

        // The primary axle gets no delete entry, only copy.
        if (!IsDefault)
        {
            ContextCommands.Add(new (DeleteAxle, Statics.DELETE, Glyphs.Delete, x => true));
        }

        ContextCommands.Add(new (EditCopy, Statics.EDITCOPY, Glyphs.Copy, x => true));
    }

    protected abstract void DeleteAxle(object obj);

    protected abstract void EditCopy(object obj);

    private void SettingsUpdate(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // While a field name is pending in the parent, further changes are ignored; otherwise this
        // axle's Id is recorded before the parent is told.
        if (!string.IsNullOrEmpty(UpdatedName))
        {
            return;
        }
        updatedId = Id;
        ParentSettingsModelView.SettingsDataModelView_PropertyChanged(sender, e);
    }
}
