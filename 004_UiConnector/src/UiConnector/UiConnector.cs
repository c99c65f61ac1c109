/*
 * Registers the swept path commands and Lisp functions with the CAD host through the CommandClass
 * attribute. Each analysis command first reads HasLicense, which shows a message and stops the
 * command when the license status is false. Commands that take the pick set then resolve a swept
 * path entity and stop when the returned ObjectId is invalid. The rest hand off to a dialog
 * controller or to MiteroCommands. The license and about commands and both Lisp functions run
 * without the license check.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Bricscad.Windows;
using BrimeRix.Sweptpath;
using VelvoTix;
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

[assembly: CommandClass(typeof(UiConnector.UiConnector))]
namespace UiConnector
{

    public class UiConnector
    {

        /// <summary>
        /// Read at the start of each gated command. Each read while the status is false shows the
        /// message box again.
        /// </summary>
        public static bool HasLicense
        {
            get
            {
                if (!MiteroLicense.Status)
                {
                    System.Windows.MessageBox.Show("License expired!");
                    return false;
                }
                else return true;
            }
        }

        /// <summary>
        /// Opens the license dialog without the license check, so it still runs when the status is
        /// false.
        /// </summary>
        [CommandMethod("MITERO_SPLICENSE")]
        public void ZenvaNexLicense()
        {
            MiteroLicense.ShowLicenseDialog();
        }

        /// <summary>
        /// Lisp function that opens a mailto URI. Only text arguments count: the first becomes the
        /// recipient, the second the subject, and later ones are ignored. Example: ("x" 5 "Hi
        /// there") gives mailto:x?subject=Hi%20there. A null argument list does nothing.
        /// </summary>
        [LispFunction("MITERO_SPSendEmail")]
        public static void MITERO_SendEmail(ResultBuffer rbArgs)
        {
            if (rbArgs != null)
            {
                string emailto = "";
                string subject = "";
                string emailtext = "";
                int i = 0;

                foreach (TypedValue trb in rbArgs)
                {
                    if (trb.TypeCode == (Int16)LispDataType.Text)
                    {
                        switch (i)
                        {
                            case 0:
                                emailto = trb.Value.ToString();
                                break;
                            case 1:
                                subject = trb.Value.ToString();
                                break;

                        }
                        i++;
                    }

                }

                Process proc = new Process();
                // Only the subject goes through Uri.EscapeDataString, and the recipient is
                // appended as given.
                emailtext = "mailto:" + emailto +
                            "?subject=" + Uri.EscapeDataString(subject);

                proc.StartInfo.FileName = emailtext;
                // Shell execution lets the mailto URI open in its registered handler rather than
                // be started as a file.
                proc.StartInfo.UseShellExecute = true;
                proc.Start();

            }

        }

        /// <summary>
        /// Lisp function that shows a message box. The first text argument is the message and the
        /// second is the title. Non-text arguments are skipped, and missing ones stay empty
        /// strings.
        /// </summary>
        [LispFunction("Mitero_SPMessageDialog")]
        public static void Mitero_MessageDialog(ResultBuffer rbArgs)
        {
            if (rbArgs != null)
            {
                string text = "";
                string title = "";
                int i = 0;

                foreach (TypedValue trb in rbArgs)
                {
                    if (trb.TypeCode == (Int16)LispDataType.Text)
                    {
                        switch (i)
                        {
                            case 0:
                                text = trb.Value.ToString();
                                break;
                            case 1:
                                title = trb.Value.ToString();
                                break;

                        }
                        i++;
                    }

                }              

                System.Windows.MessageBox.Show(text, title);

            }

        }


        /// <summary>
        /// Shows the about form modelessly with Show and needs no license.
        /// </summary>
        [CommandMethod("MITERO_AboutSweptPath")]
        public void MiteroAboutSweptPath()
        {
            var about = new BrimeRix.Sweptpath.About.AboutForm();
            about.Show();
        }

        [CommandMethod("MITERO_SPGuidedDrive")]
        public void ZenvaNexPlanAnalysis()
        {
            if (!HasLicense) return;
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.ePlanAnalysis, null);
        }

        [CommandMethod("MITERO_SPVerticalClearance")]
        public void ZenvaNexSectionAnalysis()
        {
            if (!HasLicense) return;
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eSectionAnalysis, null);
        }

        /// <summary>
        /// UsePickSet keeps the selection made before the command available to it. An invalid
        /// entity id ends the command silently.
        /// </summary>
        [CommandMethod("MITERO_SPAnimation", CommandFlags.UsePickSet)]
        public void ZenvaNexAnimationWpf()
        {
            if (!HasLicense) return;
            ObjectId pathEntity = MiteroUtils.SelectImpliedSweptPathEntity();
            if (!pathEntity.IsValid) return;
            AnimationWpfDialogController c = new AnimationWpfDialogController();
            c.doit(pathEntity);
        }

        [CommandMethod("MITERO_SPVehicleLibrary")]
        public void ZenvaNexLibraryWpf()
        {
            if (!HasLicense) return;
            LibraryWpfDialogController c = new LibraryWpfDialogController(false);
            c.doit();
        }

        [CommandMethod("MITERO_SPDrive")]
        public void ZenvaNexSimulationWpf()
        {
            if (!HasLicense) return;
            SimulationWpfDialogController c = new SimulationWpfDialogController();
            c.doit();
        }

        [CommandMethod("MITERO_SPNavigator")]
        public void ZenvaNexNavigatorWpf()
        {
            if (!HasLicense) return;
            NavigatorWpfDialogController c = new NavigatorWpfDialogController();
            c.doit();
        }

        /// <summary>
        /// Uses the same dialog controller as MITERO_SPDrive, but doit receives the chosen swept
        /// path entity.
        /// </summary>
        [CommandMethod("MITERO_SPContinueDrive", CommandFlags.UsePickSet)]
        public void ZenvaNexContinueSimulation()
        {
            if (!HasLicense) return;
            ObjectId pathEntity = MiteroUtils.SelectImpliedSweptPathEntity();
            if (!pathEntity.IsValid) return;
            SimulationWpfDialogController c = new SimulationWpfDialogController();
            c.doit(pathEntity);
        }

        [CommandMethod("MITERO_SPGraph", CommandFlags.UsePickSet)]
        public void ZenvaNexGraph()
        {
            if (!HasLicense) return;
            ObjectId pathEntity = MiteroUtils.SelectImpliedSweptPathEntity();
            if (!pathEntity.IsValid) return;
            MiteroCommands.CreateGraph(pathEntity);
        }

        [CommandMethod("MITERO_SPSettings")]
        public void ZenvaNexSettings()
        {
            if (!HasLicense) return;
            SettingsWpfDialogController c = new SettingsWpfDialogController();
            c.doit();
        }

        [CommandMethod("MITERO_SPProfile", CommandFlags.UsePickSet)]
        public void ZenvaNexCreateTemplate()
        {
            if (!HasLicense) return;
            ObjectId pathEntity = MiteroUtils.SelectImpliedSweptPathEntity();
            if (!pathEntity.IsValid) return;
            MiteroCommands.CreateProfile(pathEntity);
        }

        /// <summary>
        /// Unlike the other pick-set commands, no entity is resolved here before DefineClashes is
        /// called.
        /// </summary>
        [CommandMethod("MITERO_SPConflicts", CommandFlags.UsePickSet)]
        public void ZenvaNexDefineClashes()
        {
            if (!HasLicense) return;
            MiteroCommands.DefineClashes();

        }

    }
}
