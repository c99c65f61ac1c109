/*
 * Code-behind for the steering settings control: the constructor binds it to a
 * SteeringDataModelView, and unloading succeeds only if that view model's ReleaseResources is
 * true.
 */
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering.ModelViews;
using Mitero.WPF.Controls.UserControls;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering
{
    /// <summary>
    /// Interaction logic for SteeringDataControl.xaml
    /// </summary>
    public partial class SteeringDataControl : MiteroUserControl
    {
        #region Constructors

        internal SteeringDataControl() { }

        internal SteeringDataControl(SteeringDataModelView gmv)
        {
            // Set before InitializeComponent so bindings resolve against the view model as soon as
            // they are created.
            DataContext = gmv;
            InitializeComponent();
        }

        #endregion Constructors

        #region Private Properties

        private SteeringDataModelView ViewModel => DataContext as SteeringDataModelView;

        #endregion Private Properties

        #region Protected Methods

        protected override bool OnUnLoaded()
        {
            // The && short-circuits, so when ReleaseResources is false, base.OnUnLoaded is never
            // called.
            return ViewModel.ReleaseResources && base.OnUnLoaded();
        }

        #endregion Protected Methods
    }
}
