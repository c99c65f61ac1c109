/*
 * Opens the vehicle library dialog as a modal window. In view-only mode it serves to choose the
 * vehicle of an analysis; otherwise the libraries can be edited. doit returns the vehicle of the
 * combination chosen when the dialog is confirmed, or null.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl;
using Mitero.WPF;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using VelvoTix;

namespace UiConnector
{
    public class LibraryWpfDialogController
    {
        private readonly bool _isViewOnly;

        /// <summary>
        /// Runs the Mitero initialisation before any dialog can be created.
        /// </summary>
        public LibraryWpfDialogController(bool isViewOnly)
        {
            _isViewOnly = isViewOnly;
            MiteroInitialize.Initialize();
        }

        public MiteroVehicleMgd doit()
        {
            // only one instance of the Dialog please
            if (MiteroStaticWindowsAndVaribles.LibraryDialog != null)
            {
                return null;
            }

            var libService = new MiteroUiLibraryService(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory);
            var context = new MiteroUiVehicleLibraryContext { IsViewOnly = _isViewOnly, LibService = libService };
            VehicleLibraryDialog dialog = new VehicleLibraryDialog(libService, context);

            bool? result = MiteroStyleGlobals.Msgservice.ShowWindow(Application.MainWindow.Handle, dialog, ref MiteroStaticWindowsAndVaribles.WpfWindows.LibraryDialog);
            MiteroStaticWindowsAndVaribles.LibraryDialog = null;

            if (result != true || context.SelectedCombinationUnit == null)
            {
                return null;
            }

            return MiteroUiUtils.MiteroVehicleMgdFromCombinationLibService(context.SelectedCombinationUnit, libService, out int outSettingsCounter, out int outAxle);
        }
    }
}
