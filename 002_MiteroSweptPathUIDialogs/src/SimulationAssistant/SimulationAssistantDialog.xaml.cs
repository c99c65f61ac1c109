/*
 * Hosts the simulation assistant view. The constructor stores the library service in a shared
 * static, sets a SimulationAssistantViewModel as DataContext, and only then calls
 * InitializeComponent, so the XAML bindings find their view model. The internal parameterless
 * constructor builds a dummy context instead.
 */
using Mitero.SweptPathUI.Dialogs.SimulationAssistant.ViewModels;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IServices;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers;
using System.Windows.Controls;

namespace Mitero.SweptPathUI.Dialogs.SimulationAssistant
{
    /// <summary>
    /// Interaction logic for SimulationAssistantDialog.xaml
    /// </summary>
    public partial class SimulationAssistantDialog : MiteroUserControl
    {
        public SimulationAssistantDialog(ISimulationAssistantContext context, ILibraryService libraryService)
        {
            SweptPathUIGlobals.LibService = libraryService;
            DataContext = new SimulationAssistantViewModel(context);
            InitializeComponent();
        }

        /// <summary>
        /// SweptPathUIGlobals.LibService must already be set, because the dummy context reads
        /// libraries from it before the chained constructor runs; the call then passes that same
        /// service back in.
        /// </summary>
        internal SimulationAssistantDialog():this(new ViewModels.DummySimulationAssistantContext(), SweptPathUIGlobals.LibService)
        {
            
        }
        internal SimulationAssistantViewModel ViewModel
        {
            // A DataContext of any other type makes this cast throw InvalidCastException, and a
            // null DataContext yields null.
            get { return (SimulationAssistantViewModel)DataContext; }
        }
    }
}
