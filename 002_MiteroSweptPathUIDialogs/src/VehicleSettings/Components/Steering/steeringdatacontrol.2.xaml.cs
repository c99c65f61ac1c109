/*
 * Hosts the steering editor; the constructor that takes a SteeringDataModelView uses it as the
 * DataContext and then loads the XAML. Unloading goes through the view model's ReleaseResources
 * flag before the base unload runs.
 */
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Components.Settings;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using VehiclesSettingsDialogModelView = Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering.ModelViews;
using Mitero.UIContext.IModels;
using Mitero.WPF.Controls.UserControls;
using System.Windows;
using System.Windows.Controls;
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.ReportGeneration.Model.Reports;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.ConbinationControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.Enums;
using Mitero.WPF.Assets.Colors;
using Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.MiteroStyleGlobals;
using Mitero.WPF.Utilities;
using static Mitero.WPF.Helpers.LanguageExtractor;
using static Statics.LanguageExtractor;
using static Mitero.WPF.MiteroStyleGlobals.Statics;
using static Mitero.WPF.Helpers.LanguageExtractor;
using static Statics.LanguageExtractor;
using static Mitero.WPF.MiteroStyleGlobals.Statics;
using Mitero.WPF.Controls;
using Statics;
using Microsoft.Win32;
using Mitero.UIContext;
using Mitero.UIContext.Models;
using Mitero.SweptPathUI.Helpers;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering.ModelViews;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Steering
{
    /// <summary>
    /// Interaction logic for SteeringDataControl.xaml
    /// </summary>
    public partial class SteeringDataControl : MiteroUserControl
    {
        /// <summary>
        /// Sets no DataContext and does not call InitializeComponent, so the XAML content is not
        /// loaded and ViewModel returns null.
        /// </summary>
        internal SteeringDataControl()
        {
        }
        internal SteeringDataControl(SteeringDataModelView gmv)
        {
            // Assigned before InitializeComponent so bindings see the model view when the XAML
            // creates them.
            this.DataContext = gmv;
            this.InitializeComponent();
        }
        /// <summary>
        /// Returns null when the DataContext is not a SteeringDataModelView.
        /// </summary>
        private SteeringDataModelView ViewModel => this.DataContext as SteeringDataModelView;
        protected override bool OnUnLoaded()
        {
            // Because of the short-circuit, base.OnUnLoaded is called only when ReleaseResources
            // is true.
            return ViewModel.ReleaseResources && base.OnUnLoaded();
        }
    }
}
