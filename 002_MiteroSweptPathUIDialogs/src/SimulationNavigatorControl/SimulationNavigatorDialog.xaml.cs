/*
 * Builds the simulation navigator view. The main constructor sets a SimulationNavigatorViewModel
 * over the given context and library service as DataContext. The parameterless constructor passes
 * a dummy context and the global library service into that same path so that designers can render
 * the view.
 */
using Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.Dummies;
using Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.ViewModels;
using Mitero.SweptPathUI.Dialogs.VehicleInformationControl.Components;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IServices;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF;
using System.Windows;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl
{
    /// <summary>
    /// Interaction logic for SimulationNavigatorDialog.xaml
    /// </summary>
    public partial class SimulationNavigatorDialog : MiteroUserControl
    {
        #region Constructors

        public SimulationNavigatorDialog(ISimulationNavigatorContext context, ILibraryService libService)
        {
            // DataContext is set before InitializeComponent so that bindings created while the
            // XAML loads find the view model immediately.
            this.DataContext = new SimulationNavigatorViewModel(context, libService);
            this.InitializeComponent();
        }
        /// <summary>
        /// Constructor for UI desginers ONLY
        /// </summary>
        internal SimulationNavigatorDialog()
            : this(new DummySimulationContext(), SweptPathUIGlobals.LibService) { }

        #endregion
    }
}
