/*
 * Hosts the axle list for either the front or the rear axle view model, chosen by the constructor.
 * On unload, the base unload runs only if that view model releases its resources.
 */
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.FrontAxles
{
    public partial class AxlesDataControl : MiteroUserControl
    {
        internal AxlesDataControl()
        {
            InitializeComponent();
        }

        internal AxlesDataControl(FrontAxlesViewModel context)
        {
            DataContext = context;
            InitializeComponent();
        }

        internal AxlesDataControl(RearAxlesViewModel context)
        {
            DataContext = context;
            InitializeComponent();
        }

        /// <summary>
        /// The cast yields null if DataContext is not a ModelViewBase, as with the parameterless
        /// constructor unless XAML sets one.
        /// </summary>
        private ModelViewBase ViewModel => DataContext as ModelViewBase;
        protected override bool OnUnLoaded()
        {
            return ViewModel.ReleaseResources && base.OnUnLoaded();
        }
    }
}
