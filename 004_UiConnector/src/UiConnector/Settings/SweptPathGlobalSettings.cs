/*
 * Defines the saved settings models for the swept path tools and decides which template is
 * current. A global paths model holds the directories, the default template name and the default
 * vehicle id. Template files hold units, step, speed and nested vertical, horizontal and vehicle
 * profile settings, each with metric and imperial factory defaults.
 * ZenvaNexGlobalSettingsTemplates either builds and saves the two built-in templates or loads
 * every readable template file. Its currentTemplate looks up the name stored in the shared global
 * settings, and when that fails it falls back to a units-based default and writes that choice
 * back.
 */
using Mitero.UIContext.IModels;
using BrimeRix.ACADLib;
using VelvoTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Runtime;

namespace UiConnector.Settings
{
    /// <summary>
    /// Global model for directories, default template, default vehicle and wheel turning on stop.
    /// The constructor fills the directories from MiteroStaticWindowsAndVaribles and leaves the
    /// template name empty, which currentTemplate treats as no default chosen yet.
    /// </summary>
    class MiteroSweptGlobalSettingsPathsModel : BasicSettingsClassModel, MiteroSweptGlobalSettings
    {
        public MiteroSweptGlobalSettingsPathsModel()
        {
            Version = 1;
            LibraryDirectory = MiteroStaticWindowsAndVaribles.ZenvaNexLibraryDirectory();
            SettingsDirectory = MiteroStaticWindowsAndVaribles.ZenvaNexSettingsDirectory();
            ReportsDirectory = MiteroStaticWindowsAndVaribles.ZenvaNexReportsDirectory();
            DefaultTemplateSettings = string.Empty;
            // Stays 0 until currentTemplate assigns the id of the first vehicle in the library it
            // checks.
            DefaultVehicleId = 0;
            TurnWheelsOnStopForward = TurnWheelsOnStopReverse = true;
        }

        public int Version { get; set; }
        public string LibraryDirectory { get; set; }
        public string SettingsDirectory { get; set; }
        public string ReportsDirectory { get; set; }
        public string DefaultTemplateSettings { get; set; }
        public ulong DefaultVehicleId { get; set; }
        public bool TurnWheelsOnStopForward { get; set; }
        public bool TurnWheelsOnStopReverse { get; set; }
    }

    /// <summary>
    /// Binds the global paths model to a settings file through DefaultSettings and keeps the file
    /// name it was given.
    /// </summary>
    class ZenvaNexGlobalPathsSettings : DefaultSettings<MiteroSweptGlobalSettingsPathsModel>
    {
        public string FileName { get; private set; }

        public ZenvaNexGlobalPathsSettings(string FileName, bool showMessages = false) : base(FileName, showMessages)
        {
            this.FileName = FileName;
        }
    }

    /// <summary>
    /// Holds the available templates. currentTemplate searches them by Settings.Name with Find, so
    /// when two templates share a name the earlier one wins.
    /// </summary>
    class ZenvaNexGlobalSettingsTemplates
    {
        /// <summary>
        /// Builds the built-in metric and imperial templates under templatesFolder, in that order.
        /// Each factory call saves its template before returning, so this constructor writes both
        /// files.
        /// </summary>
        public ZenvaNexGlobalSettingsTemplates(string templatesFolder)
        {
            Templates = new List<ZenvaNexGlobalTemplateSettings>
            {
                ZenvaNexGlobalTemplateSettings.DefaultMetricTemplate(templatesFolder),
                ZenvaNexGlobalTemplateSettings.DefaultImperialTemplate(templatesFolder)
            };
        }

        /// <summary>
        /// Loads one template per path, passing each path to the template constructor with its
        /// extension removed. Entries that throw while loading, or whose Settings or Name is null,
        /// are skipped without notice, so an empty or wholly unreadable list leaves Templates
        /// empty.
        /// </summary>
        public ZenvaNexGlobalSettingsTemplates(string[] fileList)
        {
            Templates = new List<ZenvaNexGlobalTemplateSettings>();
            foreach (string file in fileList)
            {
                ZenvaNexGlobalTemplateSettings st = null;
                try
                {
                    st = new ZenvaNexGlobalTemplateSettings(Path.ChangeExtension(file, null), false);
                    if (st == null || st.Settings == null || st.Settings.Name == null) continue;
                    Templates.Add(st);
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the template named by the global DefaultTemplateSettings. When that name is
        /// empty or matches nothing, it picks a built-in default by name and can also update the
        /// global settings, the vehicle library selection and the swept settings service. It
        /// returns null when the fallback name is not in Templates.
        /// </summary>
        public ZenvaNexGlobalTemplateSettings currentTemplate()
        {
            string defaultSettingName = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings;
            ZenvaNexGlobalTemplateSettings st = null;

            if (!string.IsNullOrEmpty(defaultSettingName))
            {
                st = Templates.Find(x => x.Settings.Name == defaultSettingName);
                // Clearing the name sends an unknown stored name into the fallback below instead
                // of ending with null.
                if (st == null) defaultSettingName = string.Empty;
            }

            if (string.IsNullOrEmpty(defaultSettingName))
            {
                // With no active drawing or database, only the metric default is looked up and
                // nothing is saved or written back.
                Bricscad.ApplicationServices.Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

                if (doc == null || doc.Database == null)
                    st = Templates.Find(x => x.Settings.Name == MiteroUiStrings.Instance().DefaultMatricTemplateName);
                else
                {
                    // With a drawing open, the Windows measurement system decides between the
                    // metric and imperial default names.
                    if (MiteroUtils.IsMetricWindowsSystem())
                        st = Templates.Find(x => x.Settings.Name == MiteroUiStrings.Instance().DefaultMatricTemplateName);
                    else
                        st = Templates.Find(x => x.Settings.Name == MiteroUiStrings.Instance().DefaultImperialTemplateName);

                    // Without the chosen default template there is no current template.
                    if (st == null) return null;

                    defaultSettingName = st.Settings.Name;
                    // Stores the chosen name so that later calls take the first branch and return
                    // this template directly.
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings = defaultSettingName;

                    // Library selection runs only when InitializeLibrary(true) succeeds. The
                    // global settings below are saved either way.
                    if (MiteroInitialize.InitializeLibrary(true))
                    {
                        // c counts checked libraries, so at most one gets checked: the first whose
                        // units equal the template's LibraryUnits and that has a vehicle. Example:
                        // with LibraryUnits 0 and libraries of units 1, 0 (no vehicles), 0 (two
                        // vehicles), 0, only the third is checked and its first vehicle's id
                        // becomes DefaultVehicleId. Every other library is unchecked.
                        for (int i = 0, c = 0; i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
                        {
                            MiteroVehicleLibraryMgd lib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                            bool select = false;
                            if (c == 0 && st.Settings.LibraryUnits == (int)lib.units() && lib.vehiclesCount() > 0)
                            {
                                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = lib.vehicleAt(0).id();
                                select = true;
                                c++;
                            }
                            lib.setIsChecked(select);
                        }
                        // Saves the checked flags just set in the loop.
                        MiteroGlobalVehicleLibraryCollection.write();
                    }
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
                }
                // Runs after both fallback branches. It selects the service template whose Title
                // equals the chosen template's name and leaves the selection unchanged when none
                // matches or no template was found.
                ISweptGeneralSettings se = SweptPathUIGlobals.SweptSettingsService.GetSweptSettings();
                if (se != null && st != null)
                {
                    List<ISweptTemplateSetttings> templates = se.GetTemplates();
                    ISweptTemplateSetttings selectedTemplate = templates.Find(x => x.Title == st.Settings.Name);
                    if (selectedTemplate != null) se.SelectedTemplateId = selectedTemplate.Id;
                }
            }

            return st;
        }

        public List<ZenvaNexGlobalTemplateSettings> Templates { get; set; }

    }

    /// <summary>
    /// Template settings bound to one file through DefaultSettings. FileName keeps the path passed
    /// in.
    /// </summary>
    class ZenvaNexGlobalTemplateSettings : DefaultSettings<ZenvaNexGlobalSettingsTemplateModel>
    {
        public string FileName { get; private set; }

        public ZenvaNexGlobalTemplateSettings(string FileName, bool showMessages = false) : base (FileName, showMessages)
        {
            this.FileName = FileName;
        }

        /// <summary>
        /// Places the built-in metric template at templatesFolder joined by plain string
        /// concatenation to the generated file name, so the folder must end with a separator. It
        /// marks the template read-only, sets the metric values (step 0.25, library units 0,
        /// mid-ordinate 0.1) and saves before returning.
        /// </summary>
        public static ZenvaNexGlobalTemplateSettings DefaultMetricTemplate(string templatesFolder)
        {
            ZenvaNexGlobalTemplateSettings templateSettings = new ZenvaNexGlobalTemplateSettings(templatesFolder + MiteroStaticWindowsAndVaribles.GeneralSettingsTemplateFileName(MiteroUiStrings.Instance().DefaultMatricTemplateName), false);
            templateSettings.Settings.Name = MiteroUiStrings.Instance().DefaultMatricTemplateName;
            templateSettings.Settings.IsReadOnly = true;
            templateSettings.Settings.VehicleSpeed = 5.0;
            templateSettings.Settings.VehicleStep = 0.25;
            templateSettings.Settings.DrawingUnits = -1;
            templateSettings.Settings.LibraryUnits = 0;
            templateSettings.Settings.DuplicateCombinationPrefix = "New";
            templateSettings.Settings.MidOrdinateDistance = 0.1;
            templateSettings.Settings.VerticalAnalysisSettings = ZenvaNexVerticalAnalysisSettings.DefaultMetricVerticalAnalysisSettings();
            templateSettings.Settings.HorizontalAnalysisSettings = ZenvaNexHorizontalAnalysisSettings.DefaultMetricHorizontalAnalysisSettings();
            templateSettings.Settings.VehicleProfile = ZenvaNexVehicleProfile.DefaultMetricVehicleProfile();
            templateSettings.SaveSettings();
            return templateSettings;
        }

        /// <summary>
        /// Imperial counterpart of DefaultMetricTemplate, differing in step 0.75, library units 1,
        /// mid-ordinate 0.3 and the imperial analysis and profile defaults. It also saves before
        /// returning.
        /// </summary>
        public static ZenvaNexGlobalTemplateSettings DefaultImperialTemplate(string templatesFolder)
        {
            ZenvaNexGlobalTemplateSettings templateSettings = new ZenvaNexGlobalTemplateSettings(templatesFolder + MiteroStaticWindowsAndVaribles.GeneralSettingsTemplateFileName(MiteroUiStrings.Instance().DefaultImperialTemplateName), false);
            templateSettings.Settings.Name = MiteroUiStrings.Instance().DefaultImperialTemplateName;
            templateSettings.Settings.IsReadOnly = true;
            templateSettings.Settings.VehicleSpeed = 5.0;
            templateSettings.Settings.VehicleStep = 0.75;
            templateSettings.Settings.DrawingUnits = -1;
            templateSettings.Settings.LibraryUnits = 1;
            templateSettings.Settings.DuplicateCombinationPrefix = "New";
            templateSettings.Settings.MidOrdinateDistance = 0.3;
            templateSettings.Settings.VerticalAnalysisSettings = ZenvaNexVerticalAnalysisSettings.DefaultImperialVerticalAnalysisSettings();
            templateSettings.Settings.HorizontalAnalysisSettings = ZenvaNexHorizontalAnalysisSettings.DefaultImperialHorizontalAnalysisSettings();
            templateSettings.Settings.VehicleProfile = ZenvaNexVehicleProfile.DefaultImperialVehicleProfile();
            templateSettings.SaveSettings();
            return templateSettings;
        }
    }

    /// <summary>
    /// Drawing defaults shared by the vertical and horizontal analysis settings. Each color is
    /// stored as the int that EntityColor.LookUpRgb returns for a color index, and line types and
    /// the hatch pattern are stored by name.
    /// </summary>
    abstract class ZenvaNexAnalysisSettings
    {
        public ZenvaNexAnalysisSettings()
		{
            VehicleColor = EntityColor.LookUpRgb((byte)3);
            EnvelopeColor = EntityColor.LookUpRgb((byte)4);
            RouteColor = EntityColor.LookUpRgb((byte)5);
            AxlesTracesColor = EntityColor.LookUpRgb((byte)6);
            HatchColor = EntityColor.LookUpRgb((byte)2);
            HatchTranparency = 80;
            EnvelopLineType = "Continuous";
            HatchPattern = "SOLID";
            PathLineType = "Continuous";
            WheelsOutlineLineType = "Continuous";
            AxleTracesLineType = "Continuous";
            GraphXScale = 0.5;
            GraphYScale = 0.2;
            GraphLabelsHeight = 0.5;
            GraphViewColor = EntityColor.LookUpRgb((byte)5);
            GraphicsStyle = 0x15;
            SafetyBuffer = 0.2;
            SafetyBufferColor = EntityColor.LookUpRgb((byte)4);
            SafetyBufferLineType = "Continuous";
            DragSimplificationFactor = 6;
        }

        public int VehicleColor { get; set; }
        public int EnvelopeColor { get; set; }
        public int RouteColor { get; set; }
        public int AxlesTracesColor { get; set; }
        public int HatchColor { get; set; }
        public double HatchTranparency { get; set; }
        public string EnvelopLineType { get; set; }
        public string HatchPattern { get; set; }
        public string PathLineType { get; set; }
        public string WheelsOutlineLineType { get; set; }
        public string AxleTracesLineType { get; set; }
        public double GraphXScale { get; set; }
        public double GraphYScale { get; set; }
        public double GraphLabelsHeight { get; set; }
        public int GraphViewColor { get; set; }
        public int GraphicsStyle { get; set; }
        public double SafetyBuffer { get; set; }
        public int SafetyBufferColor { get; set; }
        public string SafetyBufferLineType { get; set; }
        public uint DragSimplificationFactor { get; set; }
    }

    class ZenvaNexVerticalAnalysisSettings : ZenvaNexAnalysisSettings
    {

        public ZenvaNexVerticalAnalysisSettings() : base()
        {
            // Replaces the base GraphicsStyle default for vertical analysis only.
            GraphicsStyle = 1;
        }

        public static ZenvaNexVerticalAnalysisSettings DefaultMetricVerticalAnalysisSettings()
        {
            return new ZenvaNexVerticalAnalysisSettings();
        }

        /// <summary>
        /// Imperial vertical defaults keep the base graph scales and raise the label height from
        /// 0.5 to 1.5 and the safety buffer from 0.2 to 0.5.
        /// </summary>
        public static ZenvaNexVerticalAnalysisSettings DefaultImperialVerticalAnalysisSettings()
        {
            ZenvaNexVerticalAnalysisSettings st = new ZenvaNexVerticalAnalysisSettings();
            st.GraphXScale = 0.5;
            st.GraphYScale = 0.2;
            st.GraphLabelsHeight = 1.5;
            st.SafetyBuffer = 0.5;
            return st;
        }
    }

    /// <summary>
    /// Adds turn prediction flags and colors to the shared defaults. Forward prediction starts on
    /// and reverse starts off.
    /// </summary>
    class ZenvaNexHorizontalAnalysisSettings : ZenvaNexAnalysisSettings
    {

        public ZenvaNexHorizontalAnalysisSettings()
        {
            TurnPredictionForwardColor = EntityColor.LookUpRgb((byte)6);
            TurnPredictionReverseColor = EntityColor.LookUpRgb((byte)6);
            TurnPredictionForward = true;
            TurnPredictionReverse = false;
        }

        public int TurnPredictionForwardColor { get; set; }
        public int TurnPredictionReverseColor { get; set; }
        public bool TurnPredictionForward { get; set; }
        public bool TurnPredictionReverse { get; set; }

        public static ZenvaNexHorizontalAnalysisSettings DefaultMetricHorizontalAnalysisSettings()
        {
            return new ZenvaNexHorizontalAnalysisSettings();
        }
        /// <summary>
        /// Applies the same imperial changes as the vertical counterpart: label height 1.5 and
        /// safety buffer 0.5.
        /// </summary>
        public static ZenvaNexHorizontalAnalysisSettings DefaultImperialHorizontalAnalysisSettings()
        {
            ZenvaNexHorizontalAnalysisSettings st = new ZenvaNexHorizontalAnalysisSettings();
            st.GraphXScale = 0.5;
            st.GraphYScale = 0.2;
            st.GraphLabelsHeight = 1.5;
            st.SafetyBuffer = 0.5;
            return st;
        }

    }

    /// <summary>
    /// Text styling for vehicle profiles. The constructor's sizes of 0.1 already equal the metric
    /// default, and the imperial factory raises both to 0.3.
    /// </summary>
    class ZenvaNexVehicleProfile
    {
        public ZenvaNexVehicleProfile()
		{
            ProfileStyle = 15;
            DimTextColor = EntityColor.LookUpRgb((byte)3);
            TextColor = EntityColor.LookUpRgb((byte)4);
            DimTextSize = TextSize = 0.1;
        }

        public int ProfileStyle { get; set; }
        public int DimTextColor { get; set; }
        public double DimTextSize { get; set; }
        public int TextColor { get; set; }
        public double TextSize { get; set; }

        public static ZenvaNexVehicleProfile DefaultMetricVehicleProfile()
        {
            ZenvaNexVehicleProfile st = new ZenvaNexVehicleProfile();
            st.DimTextSize = 0.1;
            st.TextSize = 0.1;
            return st;
        }
        public static ZenvaNexVehicleProfile DefaultImperialVehicleProfile()
        {
            ZenvaNexVehicleProfile st = new ZenvaNexVehicleProfile();
            st.DimTextSize = 0.3;
            st.TextSize = 0.3;
            return st;
        }

    }

    /// <summary>
    /// Model stored in each template file. Name stays null unless set, which makes the file-list
    /// loader skip the template. VehicleSpeed and VehicleStep stay 0 and IsReadOnly stays false
    /// unless set.
    /// </summary>
    class ZenvaNexGlobalSettingsTemplateModel : MiteroSweptGlobalSettings
    {
        public ZenvaNexGlobalSettingsTemplateModel()
        {
            Version = 1;
            VerticalAnalysisSettings = new ZenvaNexVerticalAnalysisSettings();
            HorizontalAnalysisSettings = new ZenvaNexHorizontalAnalysisSettings();
            DrawingUnits = -1;
            LibraryUnits= 0;
            DuplicateCombinationPrefix = "New";
            MidOrdinateDistance = 0.1;
            VehicleProfile = new ZenvaNexVehicleProfile();
        }

        public int Version { get; set; }
        public string Name { get; set; }
        public bool IsReadOnly { get; set; }
        public double VehicleSpeed { get; set; }
        public double VehicleStep { get; set; }
        public ZenvaNexVerticalAnalysisSettings VerticalAnalysisSettings { get; set; }
        public ZenvaNexHorizontalAnalysisSettings HorizontalAnalysisSettings { get; set; }
        /// <summary>
        /// Compared with the int value of a vehicle library's units when currentTemplate picks the
        /// library to check. The built-in metric template uses 0 and the imperial one uses 1.
        /// </summary>
        public int LibraryUnits { get; set; }
        public int DrawingUnits { get; set; }
        public string DuplicateCombinationPrefix { get; set; }
        public double MidOrdinateDistance { get; set; }
        public ZenvaNexVehicleProfile VehicleProfile { get; set; }
    }
}
