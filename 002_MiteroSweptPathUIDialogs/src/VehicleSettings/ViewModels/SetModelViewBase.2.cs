/*
 * Base classes for the settings sub-models that sit under a SettingsViewModel parent. The flags
 * and drawing brushes are kept in the GetValue/SetValue property store. IsBuiltIn, UnitLength and
 * ReleaseResources are passed through from the parent. The typed subclass runs base Init first,
 * then records whether the parent's ContextData is an IVehicle and calls either InitializeVehicle
 * or InitializeTrailer. Validation reports become property errors, and Dispose removes the
 * parent's PropertyChanged handler that was attached to this model. Side and top view brushes,
 * with or without dimensions, are built by VehicleUnitHelper from a vehicle type string.
 */
using System.Windows.Media;

using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;

public abstract class SetModelViewBase<T, X> : ModelViewBase<T, X>, ISettingsModelView
    where X : ModelViewBase
{
    /// <summary>
    /// The inherited close command is relabelled so it acts as the dialog's cancel action.
    /// </summary>
    protected SetModelViewBase() => CloseDialogCommand.Title = Statics.CANCEL;

    public bool CanChangeVehicletype
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public MiteroCommand ChangeImageCommand { get; set; }

    public DrawingBrush DrawImageOne
    {
        get => GetValue<DrawingBrush>();
        set => SetValue(value);
    }

    public DrawingBrush DrawImageTwo
    {
        get => GetValue<DrawingBrush>();
        set => SetValue(value);
    }

    public bool HasCL
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool HasCSL
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool HasCW
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool HasFOverhanging
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool HasLength
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    /// <summary>
    /// Has no null fallback, unlike ReleaseResources, so the parent model view must be a
    /// SettingsViewModel.
    /// </summary>
    public bool IsBuiltIn => ParentSettingsModelView.IsBuiltIn;

    public bool IsInitialized { get; set; }

    public bool IsSemiTrailerCar
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    public bool IsVehicle
    {
        get => GetValue<bool>();
        set => SetValue(value);
    }

    /// <summary>
    /// Returns false when there is no parent or the parent is not a SettingsViewModel.
    /// </summary>
    public override bool ReleaseResources => ParentSettingsModelView?.ReleaseResources ?? false;

    public string UnitLength => ParentSettingsModelView.UnitLength;

    /// <summary>
    /// Reads UpdatedName from the SettingsViewModel type, not from the parent instance, so every
    /// settings model sees the same value.
    /// </summary>
    public string UpdatedName => SettingsViewModel.UpdatedName;
    protected SettingsViewModel ParentSettingsModelView => ParentModelView as SettingsViewModel;

    /// <summary>
    /// The predicate always returns true, so ChangeImage can run at any time, and each subclass
    /// decides what it does.
    /// </summary>
    protected override void FillContextCommands() => ChangeImageCommand = new MiteroCommand(ChangeImage, Statics.UNDEFINED, Glyphs.Empty, x => true);

    public abstract void ChangeImage(object x);

    public abstract void UpdateValues();
}

public abstract class SetModelViewBase<T> : SetModelViewBase<T, ModelViewBase> where T : ISettingsData
{
    public abstract void InitializeTrailer();

    public abstract void InitializeVehicle();

    /// <summary>
    /// Returns true when there are no reports. Otherwise it adds each report as an error and
    /// returns false; for example, two reports add two errors and return false.
    /// </summary>
    public bool DisplayErrors(IEnumerable<IValidationReport> valReports)
    {
        if (valReports == null || valReports.Count() <= 0) { return true; }
        foreach (var error in valReports)
        {
            AddError(error.PropertyName, error.ErrorMessage);
        }

        return false;
    }

    public override void Dispose()
    {
        // Needs the parent to still be set, because the handler is removed through it before the
        // base cleanup runs.
        PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged;
        base.Dispose();
    }

    public override void Init(T dataModel)
    {
        // Loads the data model first, so the vehicle or trailer setup can read its values.
        base.Init(dataModel);
        IsVehicle = ParentSettingsModelView.ContextData is IVehicle;
        if (IsVehicle) { InitializeVehicle(); }
        else { InitializeTrailer(); }
    }

    protected DrawingBrush GetVehicleSideViewNoDim(string vehicleType) => VehicleUnitHelper.GetVehicleSideView(vehicleType);

    /// <summary>
    /// The WithDim helpers pass true to VehicleUnitHelper, and the other two use its default.
    /// </summary>
    protected DrawingBrush GetVehicleSideViewWithDim(string vehicleType) => VehicleUnitHelper.GetVehicleSideView(vehicleType, true);

    protected DrawingBrush GetVehicleTopViewWithDim(string vehicleType) => VehicleUnitHelper.GetVehicleTopView(vehicleType, true);

    protected DrawingBrush GetVehicleTopViewWithNoDim(string vehicleType) => VehicleUnitHelper.GetVehicleTopView(vehicleType);
}
