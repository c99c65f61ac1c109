/*
 * Opens the swept-path settings dialog as a modal window on the settings loaded by the settings
 * service; the dialog saves them through that service when it is confirmed.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Mitero.SweptPathUI;
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings;
using Mitero.WPF;

namespace UiConnector
{
    public class SettingsWpfDialogController
    {
        /// <summary>
        /// Runs the Mitero initialisation before any dialog can be created.
        /// </summary>
        public SettingsWpfDialogController()
        {
            MiteroInitialize.Initialize();
        }

        public bool doit()
        {
            // The dialog reads the settings when it is built, so they are loaded afresh first.
            MiteroInitialize.InitializeSettingsService();
            SweptSettingsDialog dialog = new SweptSettingsDialog();
            return MiteroStyleGlobals.Msgservice.ShowWindow(Application.MainWindow.Handle, dialog) == true;
        }
    }
}
