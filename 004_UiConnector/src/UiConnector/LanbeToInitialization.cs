/*
 * Registers the add-in's AutoCAD commands and Lisp functions, and holds the settings wrappers used
 * at load time. Each command in UiConnector first reads HasLicense. That property shows a message
 * and yields false when the licence flag is off. Only after that check does the command hand
 * control to a dialog controller or to a static command. Commands flagged UsePickSet resolve one
 * swept-path entity from the implied selection and stop quietly when the returned ObjectId is
 * invalid. The module class also has a helper that mirrors a folder tree into another, copying a
 * file only when the target is missing or older.
 */
using System;
using System.IO;
using System.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using BrimeRix.ACADLib;
using VelvoTix;
using BrimeRix.Sweptpath;
using UiConnector.Settings;
using Mitero.Licensing.SweptPath;

[assembly: CommandClass(typeof(UiConnector.UiConnector))]

namespace UiConnector
{
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class InitLanguage : DefaultSettings<Mitero.Translations.LanguageModel>
    {
        /// <summary>
        /// Only forwards the file name and message flag to the generic base; the type argument is
        /// what ties this wrapper to the language model.
        /// </summary>
        public InitLanguage(string FileName, bool showMessages) :
            base(FileName, showMessages)
        {
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    public class InitModel
    {
        /// <summary>
        /// Sets UserDataCacheVersion to 0 explicitly; an int property would already start at 0, so
        /// this only makes the starting value visible in code.
        /// </summary>
        public InitModel()
        {
            UserDataCacheVersion = 0;
        }

        public int UserDataCacheVersion { get; set; }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    public class InitSettings : DefaultSettings<InitModel>
    {
        /// <summary>
        /// Same forwarding pattern as InitLanguage, bound to InitModel instead of the language
        /// model.
        /// </summary>
        public InitSettings(string FileName, bool showMessages) :
            base(FileName, showMessages)
        {
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    public partial class InitializationOfSweptPathModule : IExtensionApplication
    {

        /// <summary>
        /// Property objects for the swept-path entity: colours, name and description, show flags,
        /// hatch, safety buffer, line types, extract options and start, end and direction-change
        /// vehicles. As instance fields they stay reachable as long as the module object does.
        /// </summary>
        EnvelopeColorProperty _envelopeColorProp;
        AxleColorProperty _axleColorProp;
        VehicleColorProperty _vehicleColorProp;
        AxlesTracesColorProperty _axlesTracesColorProp;
        MiteroEntityNameProperty _entityNameProp;
        MiteroEntityDescProperty _entityDescProp;
        MiteroEntityShowEnvelopeProperty _entityShowEnvelope;
        MiteroEntityShowRouteProperty _entityShowRoute;
        MiteroEntityShowAxlesProperty _entityShowAxlesTraces;
        MiteroEntityShowHatchProperty _entityShowHatch;
        MiteroEntityHatchTransparencyProperty _entityHatchTransparency;
        HatchPatternsProperty _entityHatchPattern;
        HatchColorProperty _entityHatchColor;
        MiteroVehicleNameProperty _entityVehicleName;
        ShowEnvelopeSafetyBufferProperty _entityShowBuffer;
        EnvelopeSafetyBufferProperty _entityBuffer;
        EnvelopeSafetyBufferColorProperty _entityBufferColor;
        MiteroEntityDisplayUnitsProperty _entityDisplayUnits;
        EnvelopeLTypeProperty _entityEnvelopeLType;
        AxlesTracesLTypeProperty _axlesTracesLType;
        PathLTypeProperty _pathLType;
        EnvelopeSafetyBufferLTypeLTypeProperty _envelopeSafetyBufferLType;
        MiteroEntityExtractEnvelopeProperty _extractEnvelopeProperty;
        MiteroEntityExtractEnvelopeBufferProperty _extractEnvelopeBufferProperty;
        MiteroEntityExtractPathProperty _extractPathProperty;
        MiteroEntityExtractAxlesTracesProperty _extractAxlesTracesProperty;
        MiteroEntityExtractHatchProperty _extractHatchProperty;
        MiteroEntityShowStartVehicleProperty _vehicleStart;
        MiteroEntityShowEndVehicleProperty _vehicleEnd;
        MiteroEntityShowDirchangeVehicleProperty _vehicleDirchange;

        /// <summary>
        /// Property objects for graph entities: owner name, the two axis scales, label height and
        /// colour.
        /// </summary>
        GraphOwnerNameProperty _graphOwnerName;
        GraphXScaleProperty _graphXScale;
        GraphYScaleProperty _graphYScale;
        GraphLabelsHeightProperty _graphLabelsHeight;
        GraphColorProperty _graphColorProp;

        /// <summary>
        /// Property objects for vehicle profiles: which parts are shown, and the colour and size of
        /// dimension text and plain text.
        /// </summary>
        ProfileStyleGeneralProperty _profileGeneralShow;
        ProfileStyleAxlesProperty _profileAxlesShow;
        ProfileStyleSteeringProperty _profileSteeringShow;
        ProfileStyleCouplingsProperty _profileCouplingsShow;
        ProfileDimColorProperty _profileDimColor;
        ProfileDimTxtSizeProperty _profileDimTxtSize;
        ProfileTxtColorProperty _profileTxtColor;
        ProfileTxtSizeProperty _profileTxtSize;

        /// <summary>
        /// Mirrors every subfolder and file under sourcePath into targetPath, keeping the relative
        /// layout. Each error is reported in its own message box and never stops the loop, so one
        /// locked file does not block the rest. Folders are created before any file is copied, so
        /// each file's destination folder already exists. Only subfolders are created here, so
        /// files lying directly in sourcePath need targetPath itself to exist already.
        /// </summary>
        static private void CopyFilesRecursively(String sourcePath, String targetPath)
        {
            // AllDirectories lists nested folders at every depth, not only direct children.
            // CreateDirectory also creates missing parents and does nothing for a folder that
            // already exists.
            foreach (var dirPath in Directory.GetDirectories(sourcePath, "*",
                SearchOption.AllDirectories))
            {
                try
                {
                    // The destination is found by swapping the source prefix for the target: with
                    // sourcePath "S" and targetPath "T", the folder "S\a\b" becomes "T\a\b".
                    Directory.CreateDirectory(dirPath.Replace(sourcePath, targetPath));
                }
                catch
                {
                    ShowMessage("Unable to create folder " + dirPath.Replace(sourcePath, targetPath));
                }
            }

            foreach (var newPath in Directory.GetFiles(sourcePath, "*.*",
                SearchOption.AllDirectories))
            {
                // Same prefix swap as for folders, applied to the full file path, so "S\a\f.ext"
                // goes to "T\a\f.ext".
                var destFile = newPath.Replace(sourcePath, targetPath);
                if (File.Exists(destFile)) // if file is already exsit, replace only when target file is old.
                {
                    FileInfo f1 = new FileInfo(newPath);
                    FileInfo f2 = new FileInfo(destFile);
                    // Only a strictly newer source is copied. When the source's last write time
                    // equals or precedes the target's, the existing file is left untouched, so a
                    // newer target survives.
                    if (f1.LastWriteTime > f2.LastWriteTime)
                    {
                        try
                        {
                            File.Copy(newPath, destFile, true);
                        }
                        catch
                        {
                            ShowMessage("Unable to copy file " + newPath + " to " + destFile);
                        }
                    }
                }
                else
                {
                    // No target file exists yet, so the copy always runs here.
                    try
                    {
                        File.Copy(newPath, destFile, true);
                    }
                    catch
                    {
                       ShowMessage("Unable to copy file " + newPath + " to " + destFile);
                    }
                }
            }
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    public class UiConnector
    {
        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     Checks the licence status and reports an expired licence
        //
        public static bool HasLicense
        {
            // Every command reads this before doing any work. When the licence flag is false it
            // shows a message box and returns false. Because of that, each read can show the
            // message again, and the caller only has to return.
            get
            {
                if (!MiteroLicense.Status)
                {
                    MessageBox.Show("License expired!");
                    return false;
                }

                return true;
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPLicence - launches the SweptPath licence dialog
        //
        [CommandMethod("MITERO_SPLICENSE")]
        public void ZenvaNexLicense()
        {
            // LICENSING!
            MiteroLicense.ShowLicenseDialog();
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPSendEmail - sends email
        //
        [LispFunction("MITERO_SPSendEmail")]
        public static void MITERO_SendEmail(ResultBuffer rbArgs)
        {
            // A null argument list does nothing at all: no process starts and no value is read.
            if (rbArgs != null)
            {
                string cmdEmail = "";
                string sTo = "";
                string sSubject = "";
                string sArguments = "";
                int idx = 0;

                // Walks the Lisp arguments in the order they were passed.
                var iter = (ResultBufferEnumerator)rbArgs.GetEnumerator();
                while (iter.MoveNext())
                {
                    var val = (TypedValue)iter.Current;
                    // Only text values count toward idx; numbers and other types are skipped
                    // without advancing it. For arguments (text A, 5, text B), sTo becomes A and
                    // sSubject becomes B; any text after the second is ignored.
                    if (val.TypeCode == (int)LispDataType.Text)
                    {
                        switch (idx)
                        {
                            case 0:
                                sTo = val.Value.ToString();
                                break;
                            case 1:
                                sSubject = val.Value.ToString();
                                break;
                            default:
                                break;
                        }
                        ++idx;
                    }
                }

                System.Diagnostics.Process p = new System.Diagnostics.Process();
                // Both parts start empty, so with a single text argument the URI ends in
                // "?subject=" with nothing after it. String.Concat with one argument just yields
                // cmdEmail.
                cmdEmail = "mailto:" + sTo + "?subject=" + Uri.EscapeDataString(sSubject);
                sArguments = String.Concat(cmdEmail);
                p.StartInfo.FileName = sArguments;
                // UseShellExecute lets the shell open the URI with the handler registered for
                // mailto, instead of trying to run it as a program file.
                p.StartInfo.UseShellExecute = true;

                p.Start();
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPMessageDialog - shows message dialog
        //
        [LispFunction("Mitero_SPMessageDialog")]
        public static void Mitero_MessageDialog(ResultBuffer rbArgs)
        {
            // Same argument handling as the email function: a null list does nothing, and only
            // text values advance idx.
            if (rbArgs != null)
            {
                string sMessage = "";
                string sHeader = "";
                int idx = 0;

                var iter = (ResultBufferEnumerator)rbArgs.GetEnumerator();
                while (iter.MoveNext())
                {
                    var val = (TypedValue)iter.Current;
                    if (val.TypeCode == (int)LispDataType.Text)
                    {
                        // The first text value is the message and the second is the window
                        // caption; with a single argument the caption stays empty.
                        switch (idx)
                        {
                            case 0:
                                sMessage = val.Value.ToString();
                                break;
                            case 1:
                                sHeader = val.Value.ToString();
                                break;
                            default:
                                break;
                        }
                        ++idx;
                    }
                }

                // This is the WPF MessageBox; Show blocks until the user closes it, so the Lisp
                // call returns only after that.
                System.Windows.MessageBox.Show(sMessage, sHeader);
            }
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_AboutSweptPath - shows about dialog
        //
        [CommandMethod("MITERO_AboutSweptPath")]
        public void MiteroAboutSweptPath()
        {
            // The form is opened with Show rather than a modal call, so the command returns
            // without waiting for it to close.
            BrimeRix.Sweptpath.About.AboutForm aboutDialog = new BrimeRix.Sweptpath.About.AboutForm();
            aboutDialog.Show();
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPGuidedDrive - called from the command line, it launches the swept path - Guided Drive
        //
        [CommandMethod("MITERO_SPGuidedDrive")]
        public void ZenvaNexPlanAnalysis()
        {
            // This is the licence gate shared by every command: HasLicense has already shown its
            // message, so the command simply ends.
            if (!HasLicense)
            {
                return;
            }

            // Guided drive and vertical clearance call the same entry point and differ only in the
            // ESweptPathType value; both pass null as the second argument.
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eHorizontalSweptPath,null);        
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPVerticalClearance - called from the command line, it launches the swept path - Vertical Clearance
        //
        [CommandMethod("MITERO_SPVerticalClearance")]
        public void ZenvaNexSectionAnalysis()
        {
            if (!HasLicense)
            {
                return;
            }

            // Same call as guided drive, with the profile type instead of the vehicle type.
            MiteroCommands.CreateSweptPathAnalysis(ESweptPathType.eVerticalSweptPath,null);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPAnimation - called from the command line, it launches the swept path - animation
        //
        [CommandMethod("MITERO_SPAnimation", CommandFlags.UsePickSet)]
        public void ZenvaNexAnimationWpf()
        {
            if (!HasLicense)
            {
                return;
            }

            // UsePickSet on the attribute lets the command read entities selected before it
            // started; SelectImpliedSweptPathEntity turns that into a single ObjectId.
            ObjectId sweptPathAnalysisId = MiteroUtils.SelectImpliedSweptPathEntity();

            // An invalid id means no swept-path entity was obtained; the command ends without a
            // message of its own.
            if (!sweptPathAnalysisId.IsValid)
            {
                return;
            }

            // The controller receives only the entity's id, not an opened object.
            AnimationWpfDialogController animationControler = new AnimationWpfDialogController();
            animationControler.doit(sweptPathAnalysisId);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPVehicleLibrary - called from the command line, it launches the swept path - library
        //
        [CommandMethod("MITERO_SPVehicleLibrary")]
        public void ZenvaNexLibraryWpf()
        {
            if (!HasLicense)
            {
                return;
            }

            // The library dialog takes no entity; the constructor's false argument is passed as
            // is.
            LibraryWpfDialogController libraryControler = new LibraryWpfDialogController(false);
            libraryControler.doit();
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPDrive - called from the command line, it launches the swept path - simulation
        //
        [CommandMethod("MITERO_SPDrive")]
        public void ZenvaNexSimulationWpf()
        {
            if (!HasLicense)
            {
                return;
            }

            // The same controller class serves ContinueDrive, which uses the doit overload that
            // takes an entity id; this command passes none.
            SimulationWpfDialogController simulationControler = new SimulationWpfDialogController();
            simulationControler.doit();
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPNavigator - called from the command line, it launches the swept path - navigator
        //
        [CommandMethod("MITERO_SPNavigator")]
        public void ZenvaNexNavigatorWpf()
        {
            if (!HasLicense)
            {
                return;
            }
           
            NavigatorWpfDialogController navigatorControler = new NavigatorWpfDialogController();
            navigatorControler.doit();
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPContinueDrive - called from the command line, it continues the simulation of the selected swept path
        //
        [CommandMethod("MITERO_SPContinueDrive", CommandFlags.UsePickSet)]
        public void ZenvaNexContinueSimulation()
        {
            if (!HasLicense)
            {
                return;
            }

            // Resolves the entity to continue from, exactly as the animation command does.
            ObjectId sweptPathAnalysisId = MiteroUtils.SelectImpliedSweptPathEntity();

            if (!sweptPathAnalysisId.IsValid)
            {
                return;
            }

            SimulationWpfDialogController simulationControler = new SimulationWpfDialogController();
            simulationControler.doit(sweptPathAnalysisId);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPGraph - called from the command line, it creates a graph of the selected swept path
        //
        [CommandMethod("MITERO_SPGraph", CommandFlags.UsePickSet)]
        public void ZenvaNexGraph()
        {
            if (!HasLicense)
            {
                return;
            }

            ObjectId sweptPathAnalysisId = MiteroUtils.SelectImpliedSweptPathEntity();

            if (!sweptPathAnalysisId.IsValid)
            {
                return;
            }

            // CreateGraph receives the id only after both the licence check and the selection
            // check have passed.
            MiteroCommands.CreateGraph(sweptPathAnalysisId);
        }

        ////////////////////////////////////////////////////////////////////////////
        // Summary:
        //     MITERO_SPSettings - called from the command line, it launches the swept path settings dialog
        //
        [CommandMethod("MITERO_SPSettings")]
        public void ZenvaNexSettings()
        {
            if (!HasLicense)
            {
                return;
            }

            SettingsWpfDialogController settingsControler = new SettingsWpfDialogController();
            settingsControler.doit();
        }

        /// <summary>
        /// Profile command: same licence and selection checks as the graph command, then
        /// CreateProfile on the resolved entity.
        /// </summary>
        [CommandMethod("MITERO_SPProfile", CommandFlags.UsePickSet)]
        public void ZenvaNexCreateTemplate()
        {
            if (!HasLicense)
            {
                return;
            }

            ObjectId sweptPathAnalysisId = MiteroUtils.SelectImpliedSweptPathEntity();

            if (!sweptPathAnalysisId.IsValid)
            {
                return;
            }

            MiteroCommands.CreateProfile(sweptPathAnalysisId);
        }

        /// <summary>
        /// Unlike the other UsePickSet commands here, no entity id is resolved before the call;
        /// DefineClashes takes no arguments.
        /// </summary>
        [CommandMethod("MITERO_SPConflicts", CommandFlags.UsePickSet)]
        public void ZenvaNexDefineClashes()
        {
            if (!HasLicense)
            {
                return;
            }            

            MiteroCommands.DefineClashes();
        }

    }
}
