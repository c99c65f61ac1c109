/*
 * Front-axle version of the axle view: delete is handed to the parent FrontAxlesViewModel, and
 * copy creates a non-primary clone.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels;
using Mitero.UIContext.IModels;
using System.ComponentModel;
using System.Threading;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ModelViews;

internal class FrontAxlesModelView : AxlesModelViewBase<IFrontAxlesData>
{
    protected FrontAxlesViewModel ParentViewModel => GetParentViewModel<FrontAxlesViewModel>();

    protected override void DeleteAxle(object obj)
    {
        ParentViewModel.DeleteAxle(this);
    }

    protected override void EditCopy(object obj)
    {
        // The copy is added to the list and selected before it joins the FrontAxleData collection;
        // then the settings view is sent a "NewAxle" change.
        var copy = ((IamCloned)ContextData).Clone<IFrontAxlesData>();
        copy.IsPrimary = false;
        var modelView = ModelViewHelper.ToModelView<FrontAxlesModelView>(copy, ParentModelView);
        ParentViewModel.AddItems(new[] { modelView }, new CancellationTokenSource());
        ParentViewModel.SelectedAxle = modelView;
        ParentViewModel.ContextData.FrontAxleData.Add(copy);
        ParentSettingsModelView.SettingsDataModelView_PropertyChanged(this, new PropertyChangedEventArgs("NewAxle"));
    }
}
