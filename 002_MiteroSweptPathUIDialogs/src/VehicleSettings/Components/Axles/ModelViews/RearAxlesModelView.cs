/*
 * Rear-axle version of the axle view: delete and copy are passed to the parent RearAxlesViewModel
 * and the RearAxleData collection.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels;
using Mitero.UIContext.IModels;
using System.ComponentModel;
using System.Threading;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ModelViews;

internal class RearAxlesModelView : AxlesModelViewBase<IRearAxlesData>
{
    public RearAxlesViewModel ParentViewModel => GetParentViewModel<RearAxlesViewModel>();

    public override void Init(IRearAxlesData dataModel)
    {
        // Adds nothing to the base Init, which does all the loading.
        base.Init(dataModel);
    }

    protected override void DeleteAxle(object obj)
    {
        ParentViewModel.DeleteAxle(this);
    }

    protected override void EditCopy(object obj)
    {
        var copy = ((IamCloned)ContextData).Clone<IRearAxlesData>();
        // A cloned axle is never primary, so its copy can later be deleted.
        copy.IsPrimary = false;
        var modelView = ModelViewHelper.ToModelView<RearAxlesModelView>(copy, ParentModelView);
        ParentViewModel.AddItems(new[] { modelView }, new CancellationTokenSource());
        ParentViewModel.SelectedAxle = modelView;
        ParentViewModel.ContextData.RearAxleData.Add(copy);
        ParentSettingsModelView.SettingsDataModelView_PropertyChanged(this, new PropertyChangedEventArgs("NewAxle"));
    }
}
