/*
 * View model for a trailer in the vehicle library tree. In the WPF designer it shows a dummy
 * trailer. Edit opens the vehicle settings dialog on this model, and when the dialog returns true
 * it re-inits from ContextData, takes the new title and has the parent unit recompute its
 * articulation angle and refresh its bindings. Delete removes the enclosing unit from its
 * combination. Save is not supported.
 */
using System.ComponentModel;
using System.Windows;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleSettings;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;

internal class TrailerModelView : ModelViewBase<ITrailer>
{
    public TrailerModelView()
    {
        if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
        {
            ContextData = new DummyTrailer();
            Init(ContextData);
        }
    }

    /// <summary>
    /// Hidden from property grids by the Browsable attribute.
    /// </summary>
    [Browsable(false)]
    public double CombinationUnitId => ContextData.CombinationUnitId;

    public bool IsTempModel { get; set; }
    public bool IsVehicle { get; set; }

    public double MaxAngle { get; set; }

    [Browsable(true)]
    public override string Title
    {
        get => base.Title;
        set => base.Title = value;
    }

    public int UnitOrder { get; set; }
    internal MiteroCommand DeleteCommand { get; set; }

    internal MiteroCommand EditCommand { get; set; }

    public override void Init(ITrailer dataModel)
    {
        base.Init(dataModel);
    }

    public override void Save()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Reads the unit type through the parent unit's settings context and returns null when any
    /// link is missing or the lookup throws.
    /// </summary>
    internal string GetUnitType()
    {
        try
        {
            return this.GetParentViewModel<VehicleUnitModelView>()?.SettingsContext?.GeneralData?.UnitType;
        }
        catch (Exception)
        {
            return null;
        }
    }

    protected override void FillContextCommands()
    {
        base.FillContextCommands();
        EditCommand = new MiteroCommand(x =>
        {
            EditUnit(x);
        }, Statics.EDIT, Glyphs.Edit, x => true);

        DeleteCommand = new MiteroCommand(x =>
        {
            DeleteUnit(x);
        }, Statics.DELETE, Glyphs.Delete, x => this.GetParentViewModel<CombinationUnitModelView>()?.IsBuiltIn != true);
        ContextCommands.Add(EditCommand);
        ContextCommands.Add(DeleteCommand);
    }

    private void DeleteUnit(object? obj)
    {
        VehicleUnitModelView parentModel = this.GetParentViewModel<VehicleUnitModelView>();
        CombinationUnitModelView combUnit = parentModel.GetParentViewModel<CombinationUnitModelView>();
        // Removes the whole parent VehicleUnitModelView from the combination, not just this
        // trailer model.
        combUnit.RemoveTrailer(parentModel);
    }

    private void EditUnit(object obj)
    {
        VehicleSettingsDialog dialog = new(this);
        // A dialog result other than true leaves the model and its parent unchanged.
        if (MiteroStyleGlobals.Msgservice.ShowWindow(this, dialog) == true)
        {
            Init(ContextData);
            VehicleUnitModelView parentModel = this.GetParentViewModel<VehicleUnitModelView>();
            Title = ContextData.Title;
            parentModel.UpdateTrailerMAxHorizArtAngle();
            parentModel.NotifyAllProperties();
        }
    }
}
