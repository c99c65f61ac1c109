/*
 * Wraps the swept-path settings models in editable UI objects: constructors copy values out of the
 * ZenvaNex models, and ToZenvaNex methods write them back. MiteroUiSweptPathSettings holds the
 * general paths and the list of MiteroUiSweptTemplate objects, and selects a default template by
 * title. It also validates a new settings folder, which reloads the templates, and a new
 * vehicle-library folder. Vehicle-library validation temporarily points the global library
 * directory at the new folder and reinitializes the global vehicle library collection, then
 * restores both. Each template splits its model into graph, horizontal, vertical, turn-prediction
 * and vehicle-report sub-settings, and recombines them on write-back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelvoTix;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using System.Windows;
using System.IO;
using Mitero.UIContext.INavigation;
using Mitero.SweptPathUI.Dialogs;
using Mitero.UIContext;
using UiConnector;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    /// <summary>
    /// Editable copy of the graph view settings; ToZenvaNex writes every field back, so a
    /// field added here must be set in both directions.
    /// </summary>
    class MiteroUiGraphSettings : MiteroUiContextBase, IGraphSettings
    {
        public IColorIndex ViewColor { get; set; }
        public double LabelHeight { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
        
        /// <summary>
        /// Only the color id is kept from the model; it is wrapped in MiteroUiColorIndex here and
        /// unwrapped through ColorId in ToZenvaNex.
        /// </summary>
        public MiteroUiGraphSettings(ZenvaNexAnalysisSettings settings)
        {
            ViewColor = new MiteroUiColorIndex(settings.GraphViewColor);
            LabelHeight = settings.GraphLabelsHeight;
            ScaleX = settings.GraphXScale;
            ScaleY = settings.GraphYScale;
        }
        public void ToZenvaNex(ZenvaNexAnalysisSettings settings)
        {
            settings.GraphViewColor = ViewColor.ColorId;
            settings.GraphLabelsHeight = LabelHeight;
            settings.GraphXScale = ScaleX;
            settings.GraphYScale = ScaleY;
        }
    }

    /// <summary>
    /// Adds nothing to MiteroUiAnalysisSettings; both the constructor and ToZenvaNex forward to the
    /// base class.
    /// </summary>
    class MiteroUiHorizontalAnalysisSettings : MiteroUiAnalysisSettings, IHorizontalanalysisSettings
    {
        public MiteroUiHorizontalAnalysisSettings(ZenvaNexHorizontalAnalysisSettings settings) : base(settings){ }

        public void ToZenvaNex(ZenvaNexHorizontalAnalysisSettings settings)
        {
            base.ToZenvaNex(settings);
        }
    }

    class MiteroUiSweptPathSettings : MiteroUiContextBase, ISweptGeneralSettings
    {
        public ulong SelectedTemplateId { get; set; }
        public string SettingsDirectory { get; set; }
        public string VehicleLibDirectory { get; set; }
        public int Version { get; set; }
        public ulong DefaultVehicleId { get; set; }
        public string BlocksLibDirectory { get; set; }
        /// <summary>
        /// The argument is cast with "as", so a template that is not a MiteroUiSweptTemplate is
        /// added as null.
        /// </summary>
        public void AddTemplate(ISweptTemplateSetttings clonedVersion)
        {
            Templates.Add(clonedVersion as MiteroUiSweptTemplate);
        }

        /// <summary>
        /// Templates are removed by Id, but the file to delete is found in the global template list
        /// by matching Settings.Name to the title. No file is touched when nothing was removed.
        /// Delete errors are swallowed, so the in-memory removal stands even if the json file
        /// remains.
        /// </summary>
        public void RemoveTemplate(ISweptTemplateSetttings template)
        {
            int removed = Templates.RemoveAll(x => x.Id == template.Id);
            if (removed > 0)
            {
               ZenvaNexGlobalTemplateSettings settingsTemplateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x => x.Settings.Name == template.Title);
               if(settingsTemplateSettings != null)
                  if (File.Exists(settingsTemplateSettings.FileName + ".json"))
                  {
                      try
                      {
                          File.Delete(settingsTemplateSettings.FileName + ".json");
                      } catch { }
                  }
            }
        }

        /// <summary>
        /// Returns a new list, so adding to or removing from it leaves Templates unchanged, though
        /// the items are the same objects.
        /// </summary>
        public List<ISweptTemplateSetttings> GetTemplates()
        {
            return Templates.Cast<ISweptTemplateSetttings>().ToList();
        }

        /// <summary>
        /// An unknown id falls back to the first template, records it as selected and saves through
        /// the global settings service. With an empty list, First() throws
        /// InvalidOperationException.
        /// </summary>
        public ISweptTemplateSetttings GetTemplate(ulong id)
        {
            ISweptTemplateSetttings template = Templates.FirstOrDefault(x => x.Id == id);
            if (template == null)
            {
                template = Templates.First();
                SelectedTemplateId = template.Id;
                SweptPathUIGlobals.SweptSettingsService.Save();
            }
            return template;
        }

       
        /// <summary>
        /// Returns an empty string on success and a warning otherwise. Only top-level files named
        /// with the settings template prefix followed by "*.json" count. A directory error is
        /// swallowed and reported as the empty-folder warning. On success the current templates are
        /// replaced and the first one is selected, so validating a folder also switches to it.
        /// </summary>
        public string ValidateSettingsPath(string newSettingsPath)
        {
            string ret = string.Empty;
            string[] files = null;
            try
            {
                files = Directory.GetFiles(newSettingsPath, MiteroStaticWindowsAndVaribles.SettingsTemplatePreffix() + "*.json", SearchOption.TopDirectoryOnly);
            }
            catch
            {
            }

            if (files == null || files.Count() == 0)
                ret = MiteroUiStrings.Instance().WarningFolderEmptyFound;
            else
            {
                ZenvaNexGlobalSettingsTemplates settingsTemplates = new ZenvaNexGlobalSettingsTemplates(files);

                ret = settingsTemplates.Templates.Count == 0 ? MiteroUiStrings.Instance().WarningEmptySettingsTemplatesFound : string.Empty;
                if (string.IsNullOrEmpty(ret))
                {
                    Templates.Clear();
                    foreach (var templateSetting in settingsTemplates.Templates)
                    {
                        Templates.Add(new MiteroUiSweptTemplate(templateSetting.Settings));
                    }

                    SelectedTemplateId = Templates[0].Id;
                }
            }

            return ret;
        }

        /// <summary>
        /// Checks whether the folder holds a vehicle library with at least one vehicle.
        /// </summary>
        /// <param name="newVehicleLibPath"></param>
        /// <returns>An empty string if the folder is valid, otherwise a warning or error message</returns>
        public string ValidateVehicleLibPath(string newVehicleLibPath)
        {
            string[] files = null;
            try
            {
                files = Directory.GetFiles(newVehicleLibPath, "*.json", SearchOption.TopDirectoryOnly);
            }
            catch
            {
            }

            if (files == null || files.Count() == 0)
                return MiteroUiStrings.Instance().WarningFolderEmptyFound;

            // The current folder is saved here so the global setting can be restored after the
            // trial load below.
            var currentFolderShouldNotChange = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory;

            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory = newVehicleLibPath;

            // The global collection is cleared so that InitializeLibrary runs against the new
            // directory.
            VelvoTix.MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
            string bolResult = string.Empty;
            try
            {
                bool initialized = MiteroInitialize.InitializeLibrary();
                // The result starts as the wrong-folder warning and is cleared only when some
                // library reports at least one vehicle. For example, two libraries with 0 and 3
                // vehicles pass; libraries that are all empty or null fail.
                bolResult = MiteroUiStrings.Instance().WarningWrongLibraryFolder;
                if (initialized)
                {
                    for (int i = 0; i < VelvoTix.MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
                    {
                        var vehLib = VelvoTix.MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                        if (vehLib == null)
                            continue;

                        if (vehLib.vehiclesCount() > 0)
                        {
                            bolResult = string.Empty;
                            break;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // An exception during loading is returned as the message, and the restore steps
                // below still run.
                bolResult = ex.Message;
            }
            
            
            // Restores the saved directory and reloads the library so global state points at the
            // old folder again. The result of this second initialization is not checked.
            VelvoTix.MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory = currentFolderShouldNotChange;

            bool bol = MiteroInitialize.InitializeLibrary();
            return bolResult;
        }

        /// <summary>
        /// Accepts any path: it returns an empty string, the success value of the other validators.
        /// </summary>
        public string ValidateBlocksLibPath(string newVehicleLibPath)
        {
            return string.Empty;
        }

        private List<MiteroUiSweptTemplate> Templates { get; set; } = new List<MiteroUiSweptTemplate>();

        /// <summary>
        /// BlocksLibDirectory is filled from the model's ReportsDirectory.
        /// </summary>
        public MiteroUiSweptPathSettings(MiteroSweptGlobalSettingsPathsModel settingsPath, ZenvaNexGlobalSettingsTemplates templates)
        {
            Version = settingsPath.Version;
            SettingsDirectory = settingsPath.SettingsDirectory;
            VehicleLibDirectory = settingsPath.LibraryDirectory;
            BlocksLibDirectory = settingsPath.ReportsDirectory;
            DefaultVehicleId = settingsPath.DefaultVehicleId;
            foreach (var template in templates.Templates)
            {
                    Templates.Add(new MiteroUiSweptTemplate(template.Settings));
            }

            MiteroUiSweptTemplate defaultTemplate = null;
            try { defaultTemplate = Templates.Find(x => x.Title == settingsPath.DefaultTemplateSettings); }catch { defaultTemplate = null; }

            // SelectedTemplateId stays at its default of 0 unless a template title equals
            // DefaultTemplateSettings. In that case GetTemplate falls back to the first template,
            // unless one has Id 0.
            if (settingsPath.DefaultTemplateSettings.Length > 0 && defaultTemplate != null)
            {
                MiteroUiSweptTemplate template =
                    Templates.FirstOrDefault(x => x.Title == settingsPath.DefaultTemplateSettings);
                if (template != null)
                    SelectedTemplateId = template.Id;

            }
        }
    }

    class MiteroUiSweptTemplate : MiteroUiContextBase, ISweptTemplateSetttings
    {
        public double VehicleSpeed { get; set; }
        public double VehicleStep { get; set; }
        public string DrawingUnits { get; set; }
        public string DuplicateCombinationPrefix { get; set; }
        public double MidOrdinateDistance { get; set; }
        public bool IsBuiltIn { get; set; }
        public bool IsMetric { get; set; }
        public IVerticalanalysisSettings VerticalAnalysisSettings { get; set; }
        public IHorizontalanalysisSettings HorizontalAnalysisSettings { get; set; }
        public ITurnPredictionSettings TurnPredictSettings { get; set; }
        public IGraphSettings GraphSettings { get; set; }
        public IVehicleReportsSettings VehicleReportsSettings { get; set; }
        /// <summary>
        /// IsBuiltIn mirrors IsReadOnly, and IsMetric is true when LibraryUnits is 0. Turn
        /// prediction reads both the horizontal and the vertical settings, and graph settings read
        /// only the horizontal ones.
        /// </summary>
        public MiteroUiSweptTemplate(ZenvaNexGlobalSettingsTemplateModel settings)
        {
            Title = settings.Name;
            VehicleSpeed = settings.VehicleSpeed;
            VehicleStep = settings.VehicleStep;
            // The stored integer is cast to EDrawingUnits and kept as a string; ToZenvaNex
            // converts it back with DrawingUnitsFromString.
            DrawingUnits = MiteroUiUtils.StringFromDrawingUnits((EDrawingUnits)settings.DrawingUnits);
            DuplicateCombinationPrefix = settings.DuplicateCombinationPrefix;
            MidOrdinateDistance = settings.MidOrdinateDistance;
            IsBuiltIn = settings.IsReadOnly;
            IsMetric = settings.LibraryUnits == 0;
            VerticalAnalysisSettings = new MiteroUiVerticalAnalysisSettings(settings.VerticalAnalysisSettings);
            HorizontalAnalysisSettings = new MiteroUiHorizontalAnalysisSettings(settings.HorizontalAnalysisSettings);
            VehicleReportsSettings = new MiteroUiVehicleReportsSettings(settings.VehicleProfile);
            TurnPredictSettings = new MiteroUiTurnPredictionSettings(settings.HorizontalAnalysisSettings, settings.VerticalAnalysisSettings);
            GraphSettings = new MiteroUiGraphSettings(settings.HorizontalAnalysisSettings);
        }

        /// <summary>
        /// Missing sub-models are created before each write-back, so a sparse model is completed.
        /// The sub-settings are cast to their concrete UI types, so replacing one with another
        /// implementation throws InvalidCastException. Turn prediction and graph values are written
        /// after the analysis settings' own, so a field written by more than one wins with the
        /// later value. Graph values are read from horizontal settings but written to both
        /// horizontal and vertical.
        /// </summary>
        public void ToZenvaNex(ZenvaNexGlobalSettingsTemplateModel settings)
        {
            settings.Name = Title;
            settings.VehicleSpeed = VehicleSpeed;
            settings.VehicleStep = VehicleStep;
            settings.DrawingUnits = MiteroUiUtils.DrawingUnitsFromString(DrawingUnits);
            settings.DuplicateCombinationPrefix = DuplicateCombinationPrefix;
            settings.MidOrdinateDistance = MidOrdinateDistance;
            settings.IsReadOnly = IsBuiltIn;
            
            // The inverse of the constructor: 0 for metric, 1 for any non-metric template.
            settings.LibraryUnits = IsMetric ? 0 : 1;// true - 0
            if (settings.VerticalAnalysisSettings == null)
                settings.VerticalAnalysisSettings = new ZenvaNexVerticalAnalysisSettings();
            
            ((MiteroUiVerticalAnalysisSettings)VerticalAnalysisSettings).ToZenvaNex(settings.VerticalAnalysisSettings);

            if (settings.HorizontalAnalysisSettings == null)
                settings.HorizontalAnalysisSettings = new ZenvaNexHorizontalAnalysisSettings();
            
            
            ((MiteroUiHorizontalAnalysisSettings)HorizontalAnalysisSettings).ToZenvaNex(settings.HorizontalAnalysisSettings);

            if (settings.VehicleProfile == null)
                settings.VehicleProfile = new ZenvaNexVehicleProfile();
            ((MiteroUiVehicleReportsSettings)VehicleReportsSettings).ToZenvaNex(settings.VehicleProfile);

            ((MiteroUiTurnPredictionSettings)TurnPredictSettings).ToZenvaNex(settings.HorizontalAnalysisSettings, settings.VerticalAnalysisSettings);

            ((MiteroUiGraphSettings)GraphSettings).ToZenvaNex(settings.HorizontalAnalysisSettings);
            ((MiteroUiGraphSettings)GraphSettings).ToZenvaNex(settings.VerticalAnalysisSettings);
            
        }
    }
}
