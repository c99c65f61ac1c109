/*
 * Presents one unit of a combination, either a vehicle or a trailer, as a grid row. The Order
 * attributes put unit number, name, articulation angle and commands in columns 0 to 3. The
 * constructor that runs decides whether VehicleModel or TrailerModel is set; the other stays null,
 * and members fall back from one to the other with ?? or ?.. LoadSettings must run before Save,
 * ConfirmDialog or UpdateTrailerMAxHorizArtAngle, because those use SettingsContext without a null
 * check.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Helpers.Commons;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;

internal class VehicleUnitModelView: ModelViewBase<IVehicleUnit>
{
    /// <summary>
    /// A row built from a vehicle gets unit order 1, and the vehicle model is linked back to this
    /// row through SetParentViewModel.
    /// </summary>
    public VehicleUnitModelView(VehicleModelView vehicleModel)
    {
        VehicleModel = vehicleModel;
        VehicleModel.SetParentViewModel(this);

        ContextData = vehicleModel.ContextData;
        UnitOrder = 1;
    }

    /// <summary>
    /// A trailer row copies its order from the trailer model, so the rows follow the trailers' own
    /// numbering.
    /// </summary>
    public VehicleUnitModelView(TrailerModelView trailerModel)
    {
        ContextData = trailerModel.ContextData;
        TrailerModel = trailerModel;
        TrailerModel.SetParentViewModel(this);
        UnitOrder = trailerModel.UnitOrder;
    }

    [CellStyle("CommandsVisibleCellStyle")]

    [Browsable(true)]
    [DisplayNameEx(" ")]
    [Order(3)]

    [DataGridColumnWidth(1 , DataGridLengthUnitType.Auto)]
    [DataGridColumnMinWidth(60)]
    [AlignmentContent(HorizontalAlignment.Center,VerticalAlignment.Center)]
    public override System.Collections.ObjectModel.ObservableCollection<MiteroCommand> ContextCommands
    {
        get
        {
            // Uses the vehicle's commands when a vehicle is wrapped, otherwise the trailer's.
            return VehicleModel?.ContextCommands ?? TrailerModel.ContextCommands;
        }
    }




    public bool IsTempModel { get; set; }

    [Browsable(true)]
    [DisplayNameEx("ARTICULATIONANGLE")]
    [Order(2)]
    [DataGridColumnMinWidth(100)]
    public string MaxAngle
    {
        get => GetValue<string>();
        // A null value is stored as "/", so the grid shows a slash instead of an empty cell.
        set => SetValue(value?.ToString() ?? "/");
    }

    [Browsable(true)]

    [DisplayNameEx("VEHICLE")]
    [Order(1)]
    [DataGridColumnWidth(1, DataGridLengthUnitType.Star)]
    [AlignmentContent(HorizontalAlignment.Left,VerticalAlignment.Top)]
    public override string Title
    {
        // Stays null until LoadSettings has created SettingsContext.
        get => SettingsContext?.GeneralData.VehicleUnitName;
    }

    public TrailerModelView TrailerModel { get; }

    [Browsable(true)]
    [DisplayNameEx("UNIT")]
    [Order(0)]
    public int UnitOrder
    {
        get => GetValue<int>();
        set => SetValue(value);
    }

    public VehicleModelView VehicleModel { get; }

    internal SettingsContextModel SettingsContext { get; set; }

    /// <summary>
    /// A supplied set is used directly. Otherwise the stored settings are looked up by
    /// ContextData.SettingsId. If none exist and a context is already loaded, the method returns
    /// early and keeps that context and the shown angle. If none exist and nothing is loaded, fresh
    /// settings are built from the unit's data.
    /// </summary>
    public void LoadSettings(ISettings set = null)
    {
        if(set == null)
        {
            if(VehicleModel != null)
            {
                set = SweptPathUIGlobals.LibService.GetVehicleSettings(ContextData.SettingsId);

                if(set == null && SettingsContext != null)
                {
                    return;
                }

                if(set == null)
                {
                    set = SweptPathUIGlobals.LibService.BuildVehicleSettings(VehicleModel.ContextData);
                }
            }
            else
            {
                set = SweptPathUIGlobals.LibService.GetTrailerSettings(ContextData.SettingsId);

                if(set == null && SettingsContext != null)
                {
                    return;
                }

                if(set == null)
                {
                    set = SweptPathUIGlobals.LibService.BuildTrailerSettings(TrailerModel.ContextData);
                }
            }
        }

        // Each call replaces the whole context, and VehicleUnit points at whichever unit this row
        // wraps.
        SettingsContext = new SettingsContextModel(set)
        {
            VehicleUnit = (IVehicleUnit)VehicleModel?.ContextData ?? TrailerModel.ContextData
        };

        // Refreshed here so the angle column matches the settings just loaded.
        UpdateTrailerMAxHorizArtAngle();
    }

    public override void Save()
    {
        SettingsContext.Save();
        ContextData.ConfirmDialogCommand();
    }

    public void UpdateTrailerMAxHorizArtAngle()
    {
        // Only a unit with a rear coupling shows an angle. Otherwise null is passed on, and the
        // MaxAngle setter turns it into "/".
        var value = SettingsContext.CouplingsData.IsRearCoupling
                    ? SettingsContext.CouplingsData.MaximumHorizontalArticulationAngle.ConvertString(null, 3)
                    : null;

        MaxAngle = value;
    }

    internal string GetUnitType() => VehicleModel?.GetUnitType() ?? TrailerModel.GetUnitType();

    /// <summary>
    /// Saves first, so the settings and the unit's confirm command have run before the base confirm
    /// handling.
    /// </summary>
    protected override void ConfirmDialog(object x)
    {
        Save();
        base.ConfirmDialog(x);
    }
}
