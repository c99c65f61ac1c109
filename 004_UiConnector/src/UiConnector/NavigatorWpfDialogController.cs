/*
 * Opens the modeless swept-path navigator on the working drawing's swept paths. The reactor keeps
 * it up to date while it is open, through the static navigator context.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl;
using Mitero.WPF;
using Mitero.WPF.Controls.Dialogs;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using VelvoTix;

namespace UiConnector
{
    public class NavigatorWpfDialogController
    {
        /// <summary>
        /// Runs the Mitero initialisation before any dialog can be created.
        /// </summary>
        public NavigatorWpfDialogController()
        {
            MiteroInitialize.Initialize();
        }

        public bool doit()
        {
            // only one instance of the Dialog please
            if (MiteroStaticWindowsAndVaribles.NavigatorDialog != null)
            {
                return false;
            }

            // A service built on the global collection lists the working drawing's swept paths in
            // its horizontal and vertical groups.
            var libService = new MiteroUiLibraryService(MiteroGlobalVehicleLibraryCollection.LibraryCollection);
            var context = new MiteroUiNavigatorContext { LibService = libService };
            SimulationNavigatorDialog dialog = new SimulationNavigatorDialog(context, libService);

            WindowDialog implementation = null;
            MiteroStyleGlobals.Msgservice.ShowWindowModless(Application.MainWindow.Handle, dialog, ref implementation);
            MiteroStaticWindowsAndVaribles.NavigatorContext = context;
            MiteroStaticWindowsAndVaribles.NavigatorDialog = implementation;
            return true;
        }
    }
}
