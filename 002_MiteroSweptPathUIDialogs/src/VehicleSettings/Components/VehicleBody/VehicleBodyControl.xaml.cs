using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.VehicleBody;

/// <summary>
/// Interaction logic for VehicleBodyControl.xaml
/// </summary>
public partial class VehicleBodyControl : MiteroUserControl
{
    #region C'tor

    internal VehicleBodyControl(IVehicleBodyData context) : this(context.ToModelView<VehicleBodyViewModel>())
    {
    }

    /// <summary>
    /// The handler is attached before InitializeComponent, so requests raised during XAML loading
    /// already get an answer.
    /// </summary>
    internal VehicleBodyControl(VehicleBodyViewModel context)
    {
        this.DataContext = context;
        context.ContextData.GetWindowHandle += Context_GetWindowHandle;
        InitializeComponent();
    }

    #endregion

    #region Propeties

    private VehicleBodyViewModel ViewModel => DataContext as VehicleBodyViewModel;

    #endregion

    #region Private Methods

    /// <summary>
    /// The handler is detached once release succeeds so the context data no longer holds a reference to
    /// this control.
    /// </summary>
    protected override bool OnUnLoaded()
    {
        bool released = ViewModel.ReleaseResources && base.OnUnLoaded();
        if (released)
            ViewModel.ContextData.GetWindowHandle -= Context_GetWindowHandle;
        return released;
    }

    private void Context_GetWindowHandle(object sender, AddValueChangedArgs e)
    {
        // Gives the body data this control's handle when it asks for a window handle.
        e.NewValue = this.Handle();
    }
    #endregion
}
