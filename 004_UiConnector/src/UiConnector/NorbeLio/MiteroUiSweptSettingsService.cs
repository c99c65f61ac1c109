/*
 * Implements the swept path settings service on top of shared static path and template settings.
 * Load builds the general settings object that Save later writes back, and Save does nothing until
 * Load has run. Save updates changed directories and the default vehicle, rewrites the template
 * files, re-resolves a default vehicle that matches the selected template's units and then saves
 * the path settings. The other methods list hatch patterns, linetypes and layers from the active
 * drawing, list block files, offer colours and read or write JSON UI settings files.
 */
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Mitero.SweptPathUI.Dialogs.SettingsControls.Models;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.Shared.Langs;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UiConnector.Settings;
using Document = Bricscad.ApplicationServices.Document;
using Mitero.WPF;
using Mitero.WPF.Services;
using VelvoTix;
using Teigha.DatabaseServices;
using Mitero.UIContext.Enums;
using Teigha.Geometry;
using Teigha.Colors;
using Mitero.SweptPath.BL;

namespace UiConnector.NorbeLio
{
    public class MiteroUiSweptSettingsService : ISweptSettingsService
    {


        /// <summary>
        /// Imperial lists inches and feet; metric lists inches, then mm, cm, m and km, so inches
        /// appear in both lists.
        /// </summary>
        public List<string> GetDrawingUnits(bool metric)
        {
            List<string> drawingUnits = new List<string>();
            if (!metric)
                drawingUnits.AddRange(new[]
                                          {
                                              MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDrawingUnitsInches),
                                              MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDrawingUnitsFt)
                                          });
            else
                drawingUnits.AddRange(new[]
                                          {
                                              MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDrawingUnitsInches),
                                              MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDrawingUnitsMm),
                                              MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDrawingUnitsCm),
                                              MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDrawingUnitsM),
                                              MiteroUiUtils.StringFromDrawingUnits(EDrawingUnits.eDrawingUnitsKm)
                                          });
            return drawingUnits;
        }

        public ISweptGeneralSettings SweptSettings { get; private set; }

        /// <summary>
        /// Replaces SweptSettings with a fresh object built from the current global settings; Save
        /// and GetSweptSettings work on this instance.
        /// </summary>
        public ISweptGeneralSettings Load()
        {
            SweptSettings = new MiteroUiSweptPathSettings(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings, MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates);
            return SweptSettings;
        }

        public void Save()
        {
            if (SweptSettings == null)
                return;

            // This flag decides whether the default vehicle is resolved again and whether the path
            // settings are saved at the end.
            bool updateDefaultVehicleId = false;

            // Both sides are compared case-insensitively with a trailing backslash added, so
            // "C:\Lib" and "c:\lib\" count as unchanged.
            if (!string.Equals(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory,
                               MiteroUtils.PathAddBackslash(SweptSettings.VehicleLibDirectory),
                               StringComparison.OrdinalIgnoreCase))
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory =
                    MiteroUtils.PathAddBackslash(SweptSettings.VehicleLibDirectory);

                // The library collection is cleared and initialised again so it is loaded from the
                // new directory, and the default-vehicle search below uses that reloaded
                // collection.
                MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
                MiteroInitialize.InitializeLibrary(true);

                updateDefaultVehicleId = true;
            }

            if (!string.Equals(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory,
                               MiteroUtils.PathAddBackslash(SweptSettings.SettingsDirectory),
                               StringComparison.OrdinalIgnoreCase))
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory =
                    MiteroUtils.PathAddBackslash(SweptSettings.SettingsDirectory);
                MiteroInitialize.InitializeSettingsService();
                updateDefaultVehicleId = true;
            }

            // BlocksLibDirectory is stored in the ReportsDirectory setting, which is the folder
            // GetBlocks scans for .dwg files.
            if (!string.Equals(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.ReportsDirectory,
                               MiteroUtils.PathAddBackslash(SweptSettings.BlocksLibDirectory),
                               StringComparison.OrdinalIgnoreCase))
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.ReportsDirectory =
                    MiteroUtils.PathAddBackslash(SweptSettings.BlocksLibDirectory);
                updateDefaultVehicleId = true;
            }

            if (SweptSettings.DefaultVehicleId != MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId)
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = SweptSettings.DefaultVehicleId;
                updateDefaultVehicleId = true;
            }

            List<ISweptTemplateSetttings> templates = SweptSettings.GetTemplates();
            // The template list is rebuilt from scratch, so templates removed in the dialog drop
            // out of the global list.
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Clear();

            for (int i = 0; i < templates.Count; i++)
            {
                // The path uses the settings directory as it stands after the update above, with a
                // file name built from the template title.
                string templatePath =
                    MiteroUtils.PathAddBackslash(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory) +
                    MiteroStaticWindowsAndVaribles.GeneralSettingsTemplateFileName(templates[i].Title);
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Add(new ZenvaNexGlobalTemplateSettings(
                    templatePath,
                    false));
            }


            // This loop depends on index i matching the order in which the previous loop added
            // entries, so each dialog template fills its own file.
            for (int i = 0; i < templates.Count; i++)
            {
                // Assumes every template coming from the dialog is a MiteroUiSweptTemplate; any
                // other implementation throws an InvalidCastException here.
                MiteroUiSweptTemplate newtemplate = (MiteroUiSweptTemplate)templates[i];

                newtemplate.ToZenvaNex(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates[i].Settings);
               
                // Template files are written on every Save, whether or not the flag is set.
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates[i].SaveSettings();

            }

            // If no template matches SelectedTemplateId, DefaultTemplateSettings keeps its old
            // value and both vehicle searches below are skipped because they require
            // selectTemplate.
            var selectTemplate = templates.Find(x => x.Id == SweptSettings.SelectedTemplateId);
            if (selectTemplate != null)
            {
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings = selectTemplate.Title;
                 updateDefaultVehicleId = true;
            }
            

            if (updateDefaultVehicleId)
            {
                MiteroVehicleMgd defaultVehicle = null;

                // Searches the libraries in order for DefaultVehicleId, and the first library that
                // contains it and matches the template's units wins.
                for (int i = 0; selectTemplate != null && i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
                {
                    MiteroVehicleLibraryMgd currentVehicleLib =
                        MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);

                    int vehicleVindex = -1;
                    // Skips a library when the id is missing or the units differ; for example, a
                    // metric template that finds the id only in an imperial library keeps
                    // searching.
                    if (!currentVehicleLib.findVehicleIndex(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId,
                                                            ref vehicleVindex) ||
                        (currentVehicleLib.units() == ELibraryUnits.eLibraryUnitsMetric) !=
                        selectTemplate.IsMetric)
                        continue;

                    defaultVehicle = currentVehicleLib.vehicleAt(vehicleVindex);
                    break;
                }

                // As a fallback, takes the first vehicle of the first non-empty library with the
                // template's units, then one with the opposite units, and stores id 0 if every
                // library is empty.
                if (defaultVehicle == null && selectTemplate != null)
                {
                    var vehicleLst = MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibreriesByUnits(selectTemplate.IsMetric
                                                                                                                   ? ELibraryUnits.eLibraryUnitsMetric
                                                                                                                   : ELibraryUnits.eLibraryUnitsImerial);
                    for (int j = 0; j < vehicleLst.Count; j++)
                    {
                        if (vehicleLst[j].vehiclesCount() == 0)
                            continue;
                        defaultVehicle = vehicleLst[j].vehicleAt(0);
                        break;
                    }

                    if (defaultVehicle == null)
                    {
                        vehicleLst = MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibreriesByUnits(selectTemplate.IsMetric
                                                                                                                   ? ELibraryUnits.eLibraryUnitsImerial
                                                                                                                   : ELibraryUnits.eLibraryUnitsMetric);
                        for (int j = 0; j < vehicleLst.Count; j++)
                        {
                            if (vehicleLst[j].vehiclesCount() == 0)
                                continue;
                            defaultVehicle = vehicleLst[j].vehicleAt(0);
                            break;
                        }
                    }
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = defaultVehicle == null ? 0 : defaultVehicle.id();
                }

                // The path settings are saved only when something changed; when no template
                // matched, DefaultVehicleId stays as set above.
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();

            }


       }

        public ISweptGeneralSettings GetSweptSettings()
        {
            return SweptSettings;
        }

        public List<string> GetHashes()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Returns an empty list instead of the helper's output when the helper reports
            // failure.
            if (!MiteroUtils.HatchPatterns(doc.Database, out var hashes))
                return new List<string>();
            return hashes;
        }

        public List<string> GetLineTypes()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            List<string> lineTypes = new List<string>();
            // Commit runs in finally, so the transaction is closed even if the linetype helper
            // throws.
            using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    MiteroUtils.Linetypes(ts, doc.Database, out lineTypes);
                }
                finally
                {
                    ts.Commit();
                }
            }

            return lineTypes;
        }

        public List<IColorIndex> GetIndexColors()
        {
            List<MiteroUiColorIndex> colors = new List<MiteroUiColorIndex>();

            // Adds indices 1 through 7, which gives seven colours; index 0 is not offered.
            for (Byte index = 1; index < 8; index++)
                colors.Add(new MiteroUiColorIndex(EntityColor.LookUpRgb(index)));

            return colors.ToList<IColorIndex>();
        }

        public IColorIndex SelectColor()
        {
            int ctemp=MiteroUtils.SelectColorFromAcadWindow();
            // A result of -1 from the colour picker means no colour was chosen, and the method
            // returns null.
            if (ctemp == -1)
                return null;
            return new MiteroUiColorIndex(ctemp);
        }

        public void DisplayIsDemoDialog()
        {
            string message = Mitero.Shared.Statics.DEMOMESSAGE;
            MiteroStyleGlobals.Msgservice.AlertUser(Application.MainWindow.Handle,
                                                  Mitero.Shared.Statics.INFO,
                                                  message,
                                                  new[] {Mitero.Shared.Statics.OK},
                                                  MessageType.Info);
        }

        /// <summary>
        /// Returns default(T), which is null for reference types, when the file is missing or
        /// cannot be read or parsed, because every exception is swallowed.
        /// </summary>
        public T LoadUISettings<T>(string fileName)
        {
            FileInfo sweptPathUiSettingsFile = new FileInfo(Path.Combine(MiteroStaticWindowsAndVaribles.ZenvaNexUISettingsDirectory(), fileName));
            T resualt = default(T);
            if (sweptPathUiSettingsFile.Exists)
            {
                try
                {
                    resualt = JsonConvert.DeserializeObject<T>(File.ReadAllText(sweptPathUiSettingsFile.FullName));
                }
                catch (Exception)
                {
                }
            }

            return resualt;
        }

        public bool SaveUISettings(object settingsObject, string fileName)
        {
            // Path.Combine with one argument returns that path unchanged.
            string zenvaNexUiSettingsDirectory =
                Path.Combine(MiteroStaticWindowsAndVaribles.ZenvaNexUISettingsDirectory());
            FileInfo sweptPathUiSettingsFile = new FileInfo(Path.Combine(zenvaNexUiSettingsDirectory, fileName));

            try
            {
                // The directory is created before writing, so the first save on a machine
                // succeeds; any failure gives false instead of an exception.
                Directory.CreateDirectory(zenvaNexUiSettingsDirectory);
                File.WriteAllText(sweptPathUiSettingsFile.FullName, JsonConvert.SerializeObject(settingsObject, Formatting.Indented));
                return true;
            }
            catch (Exception)
            {
               
            }
            return false;
        }

        public ITranslator GetLanguageTranslator()
        {
            return new MiteroTranlsator();
        }

        public List<string> GetBlocks()
        {
            string[] fileEntries = null;
            try
            {
                // Only the top level of the folder is scanned, and a missing or invalid directory
                // is caught, which leaves fileEntries null.
                fileEntries = Directory.GetFiles(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.ReportsDirectory, "*.dwg",
                                                 SearchOption.TopDirectoryOnly);
            }
            catch
            {

            }

            if (fileEntries == null || fileEntries.Count() == 0)
                return new List<string>();

            List<string> resualt = new List<string>();

            // Block names are the file names without the .dwg extension.
            foreach (var blockPath in fileEntries)
                resualt.Add(Path.GetFileNameWithoutExtension(blockPath));

            return resualt;
        }

        public List<string> GetLayers()
        {
            List<string> layerNames;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Layer names are read from the active document inside a transaction that is committed
            // in finally.
            using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    MiteroUtils.Layers(ts, doc.Database, out layerNames);
                }
                finally
                {
                    ts.Commit();
                }
            }

            return layerNames;
        }
    }

    /// <summary>
    /// Forwards each key to the shared TranslationManager instance, passing null as the second
    /// argument.
    /// </summary>
    public class MiteroTranlsator : ITranslator
    {
        public string Translate(string key)
        {
            return Mitero.Translations.TranslationManager.Instance.Translate(key, null);
        }
    }
}
