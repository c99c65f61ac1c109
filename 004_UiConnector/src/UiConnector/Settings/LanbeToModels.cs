/*
 * Settings models for the swept-path module and the logic that picks the active template. Global
 * paths settings hold folders, the default template name and the default vehicle id. Templates
 * hold speed, step and units, vertical and horizontal analysis settings, and a vehicle profile.
 * Templates come from two built-in metric and imperial factories that save on creation, or from
 * files, skipping any that fail to load or lack a name. currentTemplate uses the stored default
 * name. Otherwise it falls back by system units, stores the choice, checks one matching library
 * and syncs the UI selection.
 */
using BrimeRix.ACADLib;
using VelvoTix;
using Autodesk.AutoCAD.Colors;
using Mitero.SweptPathUI;

namespace UiConnector.Settings
{
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class MiteroSweptGlobalSettingsPathsModel : BasicSettingsClassModel, MiteroSweptGlobalSettings
    {
        /// <summary>
        /// A new paths model gets its folders from the static helper methods and an empty default
        /// template name. That empty name is what makes currentTemplate choose a template by system
        /// units. Both turn-wheels flags start true and DefaultVehicleId starts at 0.
        /// </summary>
        public MiteroSweptGlobalSettingsPathsModel()
        {
           Version = 1;
           LibraryDirectory = MiteroStaticWindowsAndVaribles.ZenvaNexLibraryDirectory();        
           SettingsDirectory = MiteroStaticWindowsAndVaribles.ZenvaNexSettingsDirectory();
           ReportsDirectory = MiteroStaticWindowsAndVaribles.ZenvaNexReportsDirectory();
           DefaultTemplateSettings = string.Empty;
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

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class ZenvaNexGlobalPathsSettings : DefaultSettings<MiteroSweptGlobalSettingsPathsModel>
    {
        /// <summary>
        /// FileName is kept here as well as passed to the base, so callers can read the path this
        /// object was built with; only the constructor sets it.
        /// </summary>
        public string FileName { get; private set; }

        public ZenvaNexGlobalPathsSettings(string FileName, bool showMessages = false)
            : base(FileName, showMessages)
        {
            this.FileName = FileName;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class ZenvaNexGlobalSettingsTemplates
    {
        /// <summary>
        /// Builds the two built-in templates, metric first and then imperial, and each factory
        /// saves its template as it creates it. templatesFolder is joined to the file name by plain
        /// string concatenation, so it must end with a directory separator.
        /// </summary>
        public ZenvaNexGlobalSettingsTemplates(string templatesFolder)
        {
            Templates = new System.Collections.Generic.List<ZenvaNexGlobalTemplateSettings>()
            {
                ZenvaNexGlobalTemplateSettings.DefaultMetricTemplate(templatesFolder),
                ZenvaNexGlobalTemplateSettings.DefaultImperialTemplate(templatesFolder)
            };            
        }

        /// <summary>
        /// Loads one template per file, in list order; files that yield the same name are all kept.
        /// </summary>
        public ZenvaNexGlobalSettingsTemplates(string[] fileList)
        {
            Templates = new System.Collections.Generic.List<ZenvaNexGlobalTemplateSettings>();

            foreach (string file in fileList)
            {
                ZenvaNexGlobalTemplateSettings templateSetting = null;
                // Any exception while loading one file just skips that file: no message is shown
                // and the rest of the list still loads.
                try
                {
                    // ChangeExtension with null strips the extension, so "dir\A.ext" is passed as
                    // "dir\A".
                    templateSetting = new ZenvaNexGlobalTemplateSettings(System.IO.Path.ChangeExtension(file, null), false);

                    // A file that loads but whose model has no Name is skipped. The model
                    // constructor leaves Name null, so a template counts only once something has
                    // given it a name.
                    if ((templateSetting == null) || (templateSetting.Settings == null) || (templateSetting.Settings.Name == null))
                    {
                        continue;
                    }

                    Templates.Add(templateSetting);
                }
                catch
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns the active template. A stored default name that matches a template wins, and
        /// nothing else runs. An empty or unmatched name triggers the fallback below, which may
        /// also update and save the global settings and the vehicle libraries.
        /// </summary>
        public ZenvaNexGlobalTemplateSettings currentTemplate()
        {
            string defaultSettingName = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings;
            ZenvaNexGlobalTemplateSettings pElement = null;

            if (!string.IsNullOrEmpty(defaultSettingName))
            {
                // The match is by exact Name; when two templates share a name, Find returns the
                // first.
                pElement = Templates.Find(x => x.Settings.Name == defaultSettingName);

                if (pElement == null)
                {
                    // Clearing the name sends an unmatched stored value through the same fallback
                    // as an empty one.
                    defaultSettingName = string.Empty;
                }
            }

            if (string.IsNullOrEmpty(defaultSettingName))
            {
                Autodesk.AutoCAD.ApplicationServices.Document acadDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // With no active drawing, the metric template is picked by name only; nothing is
                // stored or saved on this path.
                if ((acadDoc == null) || (acadDoc.Database == null))
                {
                    pElement = Templates.Find(x => x.Settings.Name == MiteroUiStrings.Instance().DefaultMatricTemplateName);
                }
                else
                {
                    // The choice follows the Windows measurement system, not the units of the open
                    // drawing.
                    if (MiteroUtils.IsMetricWindowsSystem())
                    {
                        pElement = Templates.Find(x => x.Settings.Name == MiteroUiStrings.Instance().DefaultMatricTemplateName);
                    }
                    else
                    {
                        pElement = Templates.Find(x => x.Settings.Name == MiteroUiStrings.Instance().DefaultImperialTemplateName);
                    }

                    if (pElement == null)
                    {
                        return null;
                    }

                    defaultSettingName = pElement.Settings.Name;
                    // The chosen name is written back into the global paths settings, so the next
                    // call takes the direct match at the top.
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings = defaultSettingName;

                    // The library update runs only when library initialization reports success;
                    // the global settings are saved either way at the end of this block.
                    if (MiteroInitialize.InitializeLibrary(true))
                    {
                        // At most one library ends up checked: the first whose units equal the
                        // template's LibraryUnits and that holds at least one vehicle. Take
                        // libraries [imperial with 3 vehicles, metric with 0, metric with 5] and a
                        // metric template. The first two are unchecked, the third is checked, and
                        // its first vehicle's id becomes DefaultVehicleId. If none qualifies,
                        // every library is unchecked and DefaultVehicleId keeps its old value.
                        for (int i = 0, numOfFoundLibraries = 0; i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); ++i)
                        {
                            MiteroVehicleLibraryMgd pLibrary = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                            bool bIsChecked = false;
                            // numOfFoundLibraries stays 0 until a qualifying library is found,
                            // which stops any later matching library from being checked too.
                            if (numOfFoundLibraries == 0 && pElement.Settings.LibraryUnits == (int)pLibrary.units())
                            {
                                if (pLibrary.vehiclesCount() > 0)
                                {
                                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = pLibrary.vehicleAt(0).id();
                                    bIsChecked = true;
                                    ++numOfFoundLibraries;
                                }                              
                            }
                            pLibrary.setIsChecked(bIsChecked);
                        }
                        // The collection is written once, after every library's checked flag has
                        // been set.
                        MiteroGlobalVehicleLibraryCollection.write();                
                    }
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
                }

                // Runs on both fallback paths, with or without a drawing: the UI template whose
                // Title equals the chosen Name becomes selected. If the service returns null or no
                // Title matches, the selection is left as it was.
                Mitero.UIContext.IModels.ISweptGeneralSettings iSweptGeneralSettings = SweptPathUIGlobals.SweptSettingsService.GetSweptSettings();
                if (iSweptGeneralSettings != null && pElement != null)
                {
                    Mitero.UIContext.IModels.ISweptTemplateSetttings iSweptTemplateSettings = iSweptGeneralSettings.GetTemplates().Find(x => x.Title == pElement.Settings.Name);
                    if (iSweptTemplateSettings != null)
                    {
                        iSweptGeneralSettings.SelectedTemplateId = iSweptTemplateSettings.Id;
                    }
                }
            }

            // On the no-drawing path this can be null when no template carries the metric default
            // name.
            return pElement;
        }

        public System.Collections.Generic.List<ZenvaNexGlobalTemplateSettings> Templates { get; set; }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class ZenvaNexGlobalTemplateSettings : DefaultSettings<ZenvaNexGlobalSettingsTemplateModel>
    {
        public string FileName { get; private set; }

        public ZenvaNexGlobalTemplateSettings(string FileName, bool showMessages = false)
            : base(FileName, showMessages)
        {
            this.FileName = FileName;
        }

        /// <summary>
        /// Builds the metric template under a file name derived from the metric default name.
        /// Settings = { ... } is a nested object initializer: it sets members on the Settings
        /// object the base already exposes rather than replacing it. The three nested settings
        /// objects inside it do replace the ones the model constructor made. SaveSettings runs
        /// after all values are set.
        /// </summary>
        public static ZenvaNexGlobalTemplateSettings DefaultMetricTemplate(string templatesFolder)
        {
            ZenvaNexGlobalTemplateSettings template = new ZenvaNexGlobalTemplateSettings(templatesFolder + MiteroStaticWindowsAndVaribles.GeneralSettingsTemplateFileName(MiteroUiStrings.Instance().DefaultMatricTemplateName), false)
            {
                Settings =
                    {
                      Name = MiteroUiStrings.Instance().DefaultMatricTemplateName,
                      IsReadOnly = true,
                      VehicleSpeed = 5.0,
                      VehicleStep = 0.25,
                      DrawingUnits = -1,
                      LibraryUnits = (int)ELibraryUnits.eMetric,
                      DuplicateCombinationPrefix = "New",
                      MidOrdinateDistance = 0.1,

                      VerticalAnalysisSettings = ZenvaNexVerticalAnalysisSettings.DefaultMetricVerticalAnalysisSettings(),
                      HorizontalAnalysisSettings = ZenvaNexHorizontalAnalysisSettings.DefaultMetricHorizontalAnalysisSettings(),
                      VehicleProfile = ZenvaNexVehicleProfile.DefaultMetricVehicleProfile()
                    }
            };
            template.SaveSettings();

            return template;
        }

        /// <summary>
        /// Imperial counterpart with the same speed 5.0 and DrawingUnits -1. The step is 0.75
        /// instead of 0.25 and the mid-ordinate distance is 0.3 instead of 0.1. Library units and
        /// the analysis and profile defaults are the imperial ones.
        /// </summary>
        public static ZenvaNexGlobalTemplateSettings DefaultImperialTemplate(string templatesFolder)
        {
            ZenvaNexGlobalTemplateSettings template = new ZenvaNexGlobalTemplateSettings(templatesFolder + MiteroStaticWindowsAndVaribles.GeneralSettingsTemplateFileName(MiteroUiStrings.Instance().DefaultImperialTemplateName), false)
            {
                Settings =
                    {
                      Name = MiteroUiStrings.Instance().DefaultImperialTemplateName,
                      IsReadOnly = true,
                      VehicleSpeed = 5.0,
                      VehicleStep = 0.75,
                      DrawingUnits = -1,
                      LibraryUnits = (int)ELibraryUnits.eImperial,
                      DuplicateCombinationPrefix = "New",
                      MidOrdinateDistance = 0.3,

                      VerticalAnalysisSettings = ZenvaNexVerticalAnalysisSettings.DefaultImperialVerticalAnalysisSettings(),
                      HorizontalAnalysisSettings = ZenvaNexHorizontalAnalysisSettings.DefaultImperialHorizontalAnalysisSettings(),
                      VehicleProfile = ZenvaNexVehicleProfile.DefaultImperialVehicleProfile()
                    }
            };
            template.SaveSettings();

            return template;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    abstract class ZenvaNexAnalysisSettings
    {
        /// <summary>
        /// Shared defaults for vertical and horizontal analysis. Colours are stored as RGB integers
        /// looked up from colour indices through LookUpRgb, not as the indices themselves. Subclass
        /// constructors and factories change fields only after this constructor has run.
        /// </summary>
        public ZenvaNexAnalysisSettings()
        {
            VehicleColor = EntityColor.LookUpRgb(3);
            EnvelopeColor = EntityColor.LookUpRgb(4);
            RouteColor = EntityColor.LookUpRgb(5);
            AxlesTracesColor = EntityColor.LookUpRgb(6);
            HatchColor = EntityColor.LookUpRgb(2);        

            HatchTranparency = 80.0;
            EnvelopLineType = "Continuous";
            HatchPattern = "SOLID";
            PathLineType = "Continuous";
            WheelsOutlineLineType = "Continuous";
            AxleTracesLineType = "Continuous";

            GraphXScale = 0.5;
            GraphYScale = 0.2;
            GraphLabelsHeight = 0.5;
            GraphViewColor = EntityColor.LookUpRgb(5);
            GraphicsStyle = 21;

            SafetyBuffer = 0.2;
            SafetyBufferColor = EntityColor.LookUpRgb(4);
            SafetyBufferLineType = "Continuous";

            // DragSimplificationFactor is unsigned, so it cannot hold a negative value.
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

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class ZenvaNexVerticalAnalysisSettings : ZenvaNexAnalysisSettings
    {
        /// <summary>
        /// The base constructor runs first and sets GraphicsStyle to 21; this sets it to 1 for
        /// vertical analysis only.
        /// </summary>
        public ZenvaNexVerticalAnalysisSettings()
        {
            GraphicsStyle = 1;
        }

        public static ZenvaNexVerticalAnalysisSettings DefaultMetricVerticalAnalysisSettings()
        {
            return new ZenvaNexVerticalAnalysisSettings();
        }

        /// <summary>
        /// Only GraphLabelsHeight (0.5 to 1.5) and SafetyBuffer (0.2 to 0.5) differ from the base
        /// defaults; the two scales are set to the same 0.5 and 0.2 the base already assigns.
        /// </summary>
        public static ZenvaNexVerticalAnalysisSettings DefaultImperialVerticalAnalysisSettings()
        {
            return new ZenvaNexVerticalAnalysisSettings()
            {
                GraphXScale = 0.5,
                GraphYScale = 0.2,
                GraphLabelsHeight = 1.5,
                SafetyBuffer = 0.5,
            };
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class ZenvaNexHorizontalAnalysisSettings : ZenvaNexAnalysisSettings
    {
        /// <summary>
        /// Adds turn-prediction settings on top of the shared defaults: forward on, reverse off,
        /// both with the same colour. GraphicsStyle keeps the base value of 21.
        /// </summary>
        public ZenvaNexHorizontalAnalysisSettings()
        {
            TurnPredictionForwardColor = EntityColor.LookUpRgb(6);
            TurnPredictionReverseColor = EntityColor.LookUpRgb(6);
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
        /// Same overrides as the imperial vertical settings: label height 1.5 and safety buffer
        /// 0.5, with the scales unchanged.
        /// </summary>
        public static ZenvaNexHorizontalAnalysisSettings DefaultImperialHorizontalAnalysisSettings()
        {
            return new ZenvaNexHorizontalAnalysisSettings()
            {
                GraphXScale = 0.5,
                GraphYScale = 0.2,
                GraphLabelsHeight = 1.5,
                SafetyBuffer = 0.5,
            };
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class ZenvaNexVehicleProfile
    {
        public ZenvaNexVehicleProfile()
        {
            // The chained assignment below sets both DimTextSize and TextSize to 0.1.
            ProfileStyle = 15;
            DimTextColor = EntityColor.LookUpRgb(3);
            TextColor = EntityColor.LookUpRgb(4);
            DimTextSize = TextSize = 0.1;
        }

        public int ProfileStyle { get; set; }
        public int DimTextColor { get; set; }
        public double DimTextSize { get; set; }
        public int TextColor { get; set; }
        public double TextSize { get; set; }

        /// <summary>
        /// Sets the same 0.1 sizes the constructor already gives, so the metric profile matches a
        /// plain new profile.
        /// </summary>
        public static ZenvaNexVehicleProfile DefaultMetricVehicleProfile()
        {
            return new ZenvaNexVehicleProfile()
            {
                DimTextSize = 0.1,
                TextSize = 0.1
            };
        }

        /// <summary>
        /// Only the two text sizes change, to 0.3; style and colours stay as the constructor set
        /// them.
        /// </summary>
        public static ZenvaNexVehicleProfile DefaultImperialVehicleProfile()
        {
            return new ZenvaNexVehicleProfile()
            {
                DimTextSize = 0.3,
                TextSize = 0.3
            };
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////
    /////////////////////////////////////////////////////////////////////////////////////

    class ZenvaNexGlobalSettingsTemplateModel : MiteroSweptGlobalSettings
    {
        /// <summary>
        /// Fills everything except Name, IsReadOnly, VehicleSpeed and VehicleStep, which stay null,
        /// false, 0 and 0 until set. That null Name is what the file-list loader rejects. The
        /// units, prefix and mid-ordinate defaults match the metric factory.
        /// </summary>
        public ZenvaNexGlobalSettingsTemplateModel()
        {
            Version = 1;           
            VerticalAnalysisSettings = new ZenvaNexVerticalAnalysisSettings();
            HorizontalAnalysisSettings = new ZenvaNexHorizontalAnalysisSettings();
            DrawingUnits = -1;
            LibraryUnits = (int)ELibraryUnits.eMetric;
            DuplicateCombinationPrefix = "New";
            MidOrdinateDistance = .1;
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
        /// Holds an ELibraryUnits value cast to int; currentTemplate compares it with
        /// each library's units() cast the same way.
        /// </summary>
        public int LibraryUnits { get; set; }

        public int DrawingUnits { get; set; }

        public string DuplicateCombinationPrefix { get; set; }

        public double MidOrdinateDistance { get; set; }

        public ZenvaNexVehicleProfile VehicleProfile { get; set; }
    }
}
