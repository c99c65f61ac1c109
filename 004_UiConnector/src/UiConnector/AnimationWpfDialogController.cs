/*
 * Opens a modeless WPF animation dialog for one swept path and records it in a shared registry
 * keyed by the swept path's ObjectId, so each path has at most one dialog registered.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using VelvoTix;
using Autodesk.AutoCAD.Colors;
using Mitero.SweptPathUI.AnimationControl;
using Mitero.UIContext.IServices;
using Mitero.UIContext.IDialogs;
using Mitero.WPF.Controls.Dialogs;
using Mitero.WPF;

namespace UiConnector
{
    public class AnimationWpfDialogController
    {

        /// <summary>
        /// Runs the Mitero initialisation before any dialog can be created.
        /// </summary>
        public AnimationWpfDialogController()
        {
            MiteroInitialize.Initialize();
        }

        public bool doit(ObjectId sweptPathId)
        {
            if (!sweptPathId.IsValid) return false;
            // Returns false for an invalid id or one that already has a registered dialog, and
            // true once a dialog has been shown.
            if (MiteroStaticWindowsAndVaribles.AnimationDialogs.ContainsKey(sweptPathId)) return false;
            var context = new MiteroUiAnimationContext(sweptPathId);
            RunDialog(context);
            return true;
        }

        private void RunDialog(MiteroUiAnimationContext context)
        {
            AnimationDialog dialog = new AnimationDialog(context);

            WindowDialog implementation = null;

            // The CAD main window owns the modeless window, and the WindowDialog filled in through
            // ref is what gets stored in the registry.
            MiteroStyleGlobals.Msgservice.ShowWindowModless(Application.MainWindow.Handle, dialog, ref implementation);
            MiteroStaticWindowsAndVaribles.AnimationDialogs.Add(context.SweptPathId, implementation);
        }
    }
}
