/*
 * Serves a settings dialog with data from the running AutoCAD session and the add-in's global
 * state. Load wraps the global path settings and templates in a UI settings object that the dialog
 * edits. Save copies folders, the default vehicle and templates back into the global settings,
 * rebuilding the vehicle library or settings service when a folder changed. It then writes the
 * template files and, if anything changed, the global settings file. The list methods read hatch
 * patterns, line types and layers from the active drawing, colours from the AutoCAD palette and
 * block names from drawing files in a folder, while two helpers store small JSON files for the
 * dialogs.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Mitero.Shared;
using Mitero.Shared.Langs;
using Mitero.SweptPathUI.Dialogs.SettingsControls;
using Mitero.SweptPathUI.Dialogs.SettingsControls.Models;
using Mitero.Translations;
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF;
using Mitero.WPF.Services;
using VelvoTix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using UiConnector;
using UiConnector.Settings;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace UiConnector.NorbeLio
{
    /// <summary>
    /// Load must run before Save or GetSweptSettings, because both work on the object Load stores;
    /// until then GetSweptSettings returns null and Save returns at once.
    /// </summary>
    public class MiteroUiSweptSettingsService : ISweptSettingsService
    {
        /// <summary>
        /// Both lists start with the label for the cast value -1, and the rest depends on the flag:
        /// two entries when metric is false and five when it is true.
        /// </summary>
        public List<string> GetDrawingUnits(bool metric)

        {
            List<string> sizes = new List<string>();
            if (!metric)
            {
                sizes.AddRange(new[] { MiteroUiUtils.StringFromDrawingUnits((EDrawingUnits)(-1)), MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eInches) });
            }
            else
            {
                sizes.AddRange(new[] { MiteroUiUtils.StringFromDrawingUnits((EDrawingUnits)(-1)), MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eMilimeters), MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eCentimeters), MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDecimeters), MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eMeters) });
            }

            return sizes;
        }

        /// <summary>
        /// Only Load assigns this, and each later Load replaces it with a new wrapper built from
        /// the current global state.
        /// </summary>
        public ISweptGeneralSettings SweptSettings { get; private set; }
        public ISweptGeneralSettings Load()
        {
            // The wrapper is built from the same global settings and templates that Save later
            // compares against and writes back.
            SweptSettings = new MiteroUiSweptPathSettings(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings,
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates);
            return SweptSettings;
        }

        /// <summary>
        /// Works in a fixed order: folders and default vehicle first, then templates, then the
        /// default template, and last the default vehicle check and the file save. Template files
        /// are written on every call, while the global settings file is written only when some
        /// value differed or a selected template was found.
        /// </summary>
        public void Save()
        {
            if (SweptSettings is null)
            {
                return;
            }

            // Any folder, vehicle or template change below sets this, and it gates both the
            // default vehicle check and the final save.
            bool ischanged = false;
            // Paths are compared after a trailing backslash is added and case is ignored, so
            // C:\Lib and c:\lib\ count as the same folder and cause no rebuild.
            if (!String.Equals(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory,
                    MiteroUtils.PathAddBackslash(SweptSettings.VehicleLibDirectory), StringComparison.OrdinalIgnoreCase))
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory =
                    MiteroUtils.PathAddBackslash(SweptSettings.VehicleLibDirectory);
                // The cached collection is cleared before InitializeLibrary runs, so no vehicles
                // from the old folder remain for the search further down.
                MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
                MiteroInitialize.InitializeLibrary(true);
                ischanged = true;
            }

            if (!String.Equals(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory,
                    MiteroUtils.PathAddBackslash(SweptSettings.SettingsDirectory), StringComparison.OrdinalIgnoreCase))
            {
                // This must happen before the template loop, because template file paths are built
                // from the stored settings folder and so land in the new folder.
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory = MiteroUtils.PathAddBackslash(SweptSettings.SettingsDirectory);
                MiteroInitialize.InitializeSettingsService();
                ischanged = true;
            }

            if (!String.Equals(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.ReportsDirectory,
                    MiteroUtils.PathAddBackslash(SweptSettings.BlocksLibDirectory), StringComparison.OrdinalIgnoreCase))
            {
                // The blocks folder from the dialog is stored in the ReportsDirectory setting, and
                // GetBlocks reads the same setting when it lists block drawings.
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.ReportsDirectory =
                    MiteroUtils.PathAddBackslash(SweptSettings.BlocksLibDirectory);
                ischanged = true;
            }

            if (SweptSettings.DefaultVehicleId != MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId)
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = SweptSettings.DefaultVehicleId;
                ischanged = true;
            }

            var templates = SweptSettings.GetTemplates();
            // The global list is emptied and rebuilt from the dialog's templates, so a template
            // removed in the dialog no longer appears in it.
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Clear();

            // The first pass adds one global entry per dialog template, in the same order, with a
            // file name derived from the title. The second pass relies on that order and pairs
            // templates[i] with Templates[i].
            for (int i = 0; i < templates.Count; i++)
            {
                string filePath = Path.Combine(MiteroUtils.PathAddBackslash(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory),
                       MiteroStaticWindowsAndVaribles.GeneralSettingsTemplateFileName(templates[i].Title));

                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Add(new ZenvaNexGlobalTemplateSettings(filePath));
            }

            // Every dialog template must be a MiteroUiSweptTemplate, or the cast throws. Each
            // one is copied into its paired settings object and saved to its own file.
            for (int i = 0; i < templates.Count; i++)
            {
                ((MiteroUiSweptTemplate)templates[i]).ToZenvaNex(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates[i].Settings);
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates[i].SaveSettings();

            }

            // The match is by Id, not by title. When a template matches, its title becomes the
            // default template and the settings count as changed, even if the title is the same as
            // before.
            var selectedTemplates = templates.Find(x => x.Id == SweptSettings.SelectedTemplateId);

            if (selectedTemplates != null)
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings = selectedTemplates.Title;
                ischanged = true;
            }

            if (ischanged)
            {

                MiteroVehicleMgd selectedVehicle = null;

                // Looks for the stored default vehicle in a library whose units agree with the
                // selected template. Because == groups left to right, the test reads as (units ==
                // Metric) == IsMetric. With a metric template an inch library gives false == true
                // and is skipped; with an inch template only non-metric libraries pass.
                for (int i = 0; selectedTemplates != null && i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
                {
                    MiteroVehicleLibraryMgd lib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                    int selectedindex = -1;
                    if (lib.findVehicleIndex(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId, ref selectedindex) &&
                        lib.units() == ELibraryUnits.eMetric == selectedTemplates.IsMetric)
                    {
                        selectedVehicle = lib.vehicleAt(selectedindex);
                        break;
                    }
                }

                //auto correction for default vehicle id
                if (selectedVehicle == null && selectedTemplates != null)
                {

                    // The fallback takes the first vehicle of the first non-empty library with the
                    // template's units, then does the same over libraries of the other units. An
                    // empty library is skipped rather than ending the search.
                    var librs = MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibreriesByUnits(selectedTemplates.IsMetric ? ELibraryUnits.eMetric : ELibraryUnits.eImperial);

                    for (int i = 0; i < librs.Count; i++)
                    {
                        if (librs[i].vehiclesCount() != 0)
                        {
                            {
                                selectedVehicle = librs[i].vehicleAt(0);
                                break;
                            }
                        }
                    }

                    if (selectedVehicle == null)
                    {
                        librs = MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibreriesByUnits(selectedTemplates.IsMetric ? ELibraryUnits.eImperial : ELibraryUnits.eMetric);

                        for (int i = 0; i < librs.Count; i++)
                        {
                            if (librs[i].vehiclesCount() != 0)
                            {
                                {
                                    selectedVehicle = librs[i].vehicleAt(0);
                                    break;
                                }
                            }
                        }
                    }

                    // If no library holds any vehicle, the id becomes 0; otherwise the stored id
                    // is replaced by the one found.
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = selectedVehicle == null ? 0 : selectedVehicle.id();
                }




                // The global path settings file is written once, after all values and the
                // corrected vehicle id are set.
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
            }




        }

        public ISweptGeneralSettings GetSweptSettings()
        {
            return SweptSettings;
        }

        public List<string> GetHashes()
        {
            // Reads hatch pattern names from the active drawing; when HatchPatterns reports false,
            // an empty list is returned instead of whatever it put in result.
            bool ishatch = MiteroUtils.HatchPatterns(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database, out List<string> result);
            return !ishatch ? new List<string>() : result;
        }

        public List<string> GetLineTypes()
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // Linetypes must assign its out argument, so this empty list is replaced whenever that
            // call returns.
            List<string> result = new List<string>();
            // The transaction only frames the table reads. It is committed in finally so it ends
            // even when Linetypes throws, and the exception still reaches the caller.
            using (Transaction tr = document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    MiteroUtils.Linetypes(tr, document.Database, out result);
                }
                finally
                {
                    tr.Commit();
                }
            }

            return result;
        }

        public List<IColorIndex> GetIndexColors()
        {
            List<MiteroUiColorIndex> colors = new List<MiteroUiColorIndex>();
            // The byte loop covers palette indices 1 to 7, the standard AutoCAD colours, and
            // leaves out 0 and the higher indices. Each index is turned into its RGB value before
            // it is wrapped.
            for (byte i = 1; i < 8; i++)
            {
                colors.Add(new MiteroUiColorIndex(EntityColor.LookUpRgb(i)));
            }

            return colors.ToList<IColorIndex>();
        }

        public IColorIndex SelectColor()
        {
            int colorselected = MiteroUtils.SelectColorFromAcadWindow();
            // A return of -1 becomes null, so callers get either a colour or null, never an entry
            // for -1.
            if (colorselected == -1)
            {
                return null;
            }

            return new MiteroUiColorIndex(colorselected);
        }

        public void DisplayIsDemoDialog()
        {
            string infoBoxMessage = Statics.DEMOMESSAGE;
            MiteroStyleGlobals.Msgservice.AlertUser(Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle,
              Statics.INFO, infoBoxMessage, new[] { Statics.OK }, MessageType.Info);
        }

        /// <summary>
        /// Reads a JSON file from the UI settings folder. It returns default(T), which is null for
        /// reference types, when the file is missing or cannot be read or parsed, because every
        /// exception is swallowed. A caller cannot tell a missing file from a broken one.
        /// </summary>
        public T LoadUISettings<T>(string fileName)
        {
            FileInfo fileInfo = new FileInfo(Path.Combine(MiteroStaticWindowsAndVaribles.ZenvaNexUISettingsDirectory(), fileName));
            T result = default;
            if (fileInfo.Exists)
            {
                try
                {
                    result = JsonConvert.DeserializeObject<T>(File.ReadAllText(fileInfo.FullName));
                }
                catch (System.Exception)
                {

                }
            }
            return result;
        }

        public bool SaveUISettings(object settingsObject, string fileName)
        {
            // Path.Combine with one argument returns it unchanged, so dir is just the UI settings
            // folder.
            string dir = Path.Combine(MiteroStaticWindowsAndVaribles.ZenvaNexUISettingsDirectory());
            FileInfo fileInfo = new FileInfo(Path.Combine(dir, fileName));
            try
            {
                // CreateDirectory does nothing if the folder exists, and an existing file is
                // overwritten. Any failure, such as denied access or a serializer error, returns
                // false instead of throwing.
                Directory.CreateDirectory(dir);
                File.WriteAllText(fileInfo.FullName, JsonConvert.SerializeObject(settingsObject, Formatting.Indented));
                return true;
            }
            catch (System.Exception)
            {

            }

            return false;
        }

        public ITranslator GetLanguageTranslator()
        {
            // Each call returns a new translator, and all instances forward to the shared
            // TranslationManager.
            return new MiteroTranlsator();
        }

        public List<string> GetBlocks()
        {
            string[] drawingFiles = null;
            try
            {
                // Lists only the top level of the folder held in ReportsDirectory. A missing or
                // invalid folder throws, and that is caught so the method returns an empty list.
                drawingFiles = Directory.GetFiles(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.ReportsDirectory, "*.dwg", SearchOption.TopDirectoryOnly);
            }
            catch
            {
            }

            if (drawingFiles == null || drawingFiles.Count() == 0)
            {
                return new List<string>();
            }

            List<string> result = new List<string>();
            foreach (string drawingFile in drawingFiles)
            {
                // The extension is removed, so Car.dwg becomes Car.
                result.Add(Path.GetFileNameWithoutExtension(drawingFile));
            }

            return result;
        }

        public List<string> GetLayers()
        {
            Document document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            List<string> result;
            using (Transaction tr = document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Uses the same transaction pattern as GetLineTypes; result needs no starting
                    // value because Layers must assign its out argument.
                    MiteroUtils.Layers(tr, document.Database, out result);
                }
                finally
                {
                    tr.Commit();
                }
            }

            return result;
        }
    }

    public class MiteroTranlsator : ITranslator
    {
        public string Translate(string key)
        {
            // The second argument is always null here, so users of ITranslator cannot supply it.
            return TranslationManager.Instance.Translate(key, null);
        }
    }
}
