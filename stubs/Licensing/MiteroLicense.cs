/*
 * Stand-in of the product's licence check (MiteroLicense), which can't be had here. It always
 * refuses: there is no licence, and no key, setting, date or class makes it pass. Status is false,
 * IsDemo is true, and the licence dialog only tells, on the host's command line, that no licence
 * is active.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;

namespace Mitero.Licensing.SweptPath
{
    public static class MiteroLicense
    {
        /// <summary>
        /// No licence is ever active in this stand-in.
        /// </summary>
        public static bool Status => false;

        /// <summary>
        /// Without a licence the product runs as a demo.
        /// </summary>
        public static bool IsDemo => true;

        public static void ShowLicenseDialog()
        {
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("\nNo licence is active.\n");
        }
    }
}
