/*
 * View model for a vehicle in the library tree. In the WPF designer it shows the first vehicle
 * that the library service returns. It offers only an Edit command, which handles the dialog
 * result the same way the trailer model does. It reads the unit type from its own settings instead
 * of from its parent's context.
 */
using System.ComponentModel;
using System.Windows;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.VehicleSettings;
using Mitero.UIContext;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;

internal class VehicleModelView : ModelViewBase<IVehicle>
{
    public VehicleModelView()
    {
        if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
        {
            ContextData = SweptPathUIGlobals.LibService.GetVehicles(1).First();
            Init(ContextData);
        }
    }

    public override void Save()
    {
        throw new NotSupportedException();
    }

    internal string GetUnitType()
    {
        // Returns null if ContextData or any record along the chain is null.
        return ContextData?.GetSettings()?.GetGeneralData()?.UnitType;
    }

    protected override void FillContextCommands()
    {
        base.FillContextCommands();
        ContextCommands.Add(new MiteroCommand(EditUnit, Statics.EDIT, Glyphs.Edit, x => true));
    }

    private void EditUnit(object obj)
    {
        VehicleSettingsDialog dialog = new(this);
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
