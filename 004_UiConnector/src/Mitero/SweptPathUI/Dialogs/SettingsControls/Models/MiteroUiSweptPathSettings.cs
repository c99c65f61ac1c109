/*
 * Backs the general settings page of the swept-path dialog: folder paths, version, default
 * vehicle, and an in-memory list of analysis templates with the selected one. The constructor
 * wraps the templates that are already loaded and picks the default by title. Only removing a
 * template touches the disk, by deleting its JSON file. The Validate methods test a candidate
 * folder, and the vehicle library check briefly repoints global library state before restoring it.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using VelvoTix;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    internal class MiteroUiSweptPathSettings : MiteroUiContextBase, ISweptGeneralSettings
    {
        /// <summary>
        /// BlocksLibDirectory is filled from ReportsDirectory. Templates are wrapped in the order
        /// the loaded collection lists them.
        /// </summary>
        public MiteroUiSweptPathSettings(MiteroSweptGlobalSettingsPathsModel settingsPath,
            ZenvaNexGlobalSettingsTemplates templates)
        {
            Version = settingsPath.Version;
            SettingsDirectory = settingsPath.SettingsDirectory;
            VehicleLibDirectory = settingsPath.LibraryDirectory;
            BlocksLibDirectory = settingsPath.ReportsDirectory;
            DefaultVehicleId = settingsPath.DefaultVehicleId;

            foreach (var item in templates.Templates)
            {
                this.Templates.Add(new MiteroUiSweptTemplate(item.Settings));
            }

            MiteroUiSweptTemplate found = null;

            try
            {
                found = this.Templates.Find(x => x.Title == settingsPath.DefaultTemplateSettings);
            }
            catch
            {
                found = null;
            }

            // A template is selected only when the default title is non-empty and matches a
            // template title, with the first match winning; otherwise SelectedTemplateId stays 0.
            if (settingsPath.DefaultTemplateSettings.Length > 0 && found != null)
            {
                var element = this.Templates.FirstOrDefault(x =>
               x.Title == settingsPath.DefaultTemplateSettings);

                if (element != null)
                {
                    this.SelectedTemplateId = element.Id;
                }

            }

        }


        public ulong SelectedTemplateId { get; set; }

        public string SettingsDirectory { get; set; }
        public string VehicleLibDirectory { get; set; }

        public int Version { get; set; }
        public ulong DefaultVehicleId { get; set; }

        public string BlocksLibDirectory { get; set; }

        /// <summary>
        /// Private, so callers read templates through GetTemplates, which returns a new list, and
        /// change them through AddTemplate and RemoveTemplate.
        /// </summary>
        private List<MiteroUiSweptTemplate> Templates { get; set; } = new List<MiteroUiSweptTemplate>();

        public void AddTemplate(ISweptTemplateSetttings clonedVersion)
        {
            this.Templates.Add(clonedVersion as MiteroUiSweptTemplate);
        }

        /// <summary>
        /// Removal from memory matches by Id, but the file to delete is found by matching a global
        /// template's Name to this Title, so both must agree for the disk step to happen.
        /// </summary>
        public void RemoveTemplate(ISweptTemplateSetttings template)
        {
            if (this.Templates.RemoveAll(x => x.Id == template.Id) > 0)
            {
                //Delete from disk
                var foundtemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x => x.Settings.Name == template.Title);

                // A failed delete is ignored, so the template is gone from memory while its
                // FileName plus .json may remain.
                if (foundtemplate != null && File.Exists(foundtemplate.FileName + ".json"))
                {
                    try
                    {
                        File.Delete(foundtemplate.FileName + ".json");
                    }
                    catch
                    {
                        //Fail silently
                    }
                }
            }
        }

        public List<ISweptTemplateSetttings> GetTemplates()
        {
            return this.Templates.Cast<ISweptTemplateSetttings>().ToList();
        }

        /// <summary>
        /// An unknown id falls back to the first template, marks it as selected and asks the global
        /// settings service to save.
        /// </summary>
        public ISweptTemplateSetttings GetTemplate(ulong id)
        {
            var found = this.Templates.FirstOrDefault(x => x.Id == id);

            if (found == null)
            {
                found = this.Templates.First();
                this.SelectedTemplateId = found.Id;

                SweptPathUIGlobals.SweptSettingsService.Save();
            }

            return found;

        }

        /// <summary>
        /// Returns an empty string when the folder is accepted, otherwise a warning. Only top-level
        /// .json files with the settings prefix count, and an unreadable folder is reported like an
        /// empty one.
        /// </summary>
        public string ValidateSettingsPath(string newSettingsPath)
        {
            var error = string.Empty;
            string[] files = null;

            try
            {
                files = Directory.GetFiles(newSettingsPath, MiteroStaticWindowsAndVaribles.SettingsTemplatePreffix() + "*.json", SearchOption.TopDirectoryOnly);
            }
            catch
            {

            }

            if (files == null || files.Count() == 0)
            {
                error = MiteroUiStrings.Instance().WarningFolderEmptyFound;

            }
            else
            {
                var templates = new ZenvaNexGlobalSettingsTemplates(files);

                error = templates.Templates.Count == 0 ?
                    MiteroUiStrings.Instance().WarningEmptySettingsTemplatesFound : string.Empty;

                if (string.IsNullOrEmpty(error))
                {
                    // Only on success are the current templates replaced and the first one
                    // selected; any warning leaves the list and the selection untouched.
                    this.Templates.Clear();

                    foreach (var item in templates.Templates)
                    {
                        this.Templates.Add(new MiteroUiSweptTemplate(item.Settings));
                    }

                    this.SelectedTemplateId = this.Templates[0].Id;
                }
            }

            return error;
        }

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
            {
                return MiteroUiStrings.Instance().WarningFolderEmptyFound;
            }

            // The candidate path is put into the global paths settings and the global collection
            // is cleared before InitializeLibrary runs; both are restored after it, whatever the
            // outcome.
            var prevdirectory = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory;
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory = newVehicleLibPath;
            MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
            string reply = string.Empty;

            try
            {
                bool ret = UiConnector.MiteroInitialize.InitializeLibrary(false);
                // The wrong-folder warning is cleared only if loading succeeds and some library
                // holds vehicles; with libraries holding 0 and 3 vehicles, it is cleared at the
                // second.
                reply = MiteroUiStrings.Instance().WarningWrongLibraryFolder;

                if (ret == true)
                    for (int i = 0; i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
                    {
                        MiteroVehicleLibraryMgd slibrary = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);

                        if (slibrary != null && slibrary.vehiclesCount() != 0)
                        {
                            reply = string.Empty;
                            break;
                        }

                    }

            }
            catch (System.Exception ex)
            {
                // Loading errors come back as their message instead of as a thrown exception.
                reply = ex.Message;
            }

            // Because restoring comes after the try block, it also follows a caught exception, and
            // the library is reloaded from the previous directory.
            MiteroGlobalVehicleLibraryCollection.LibraryCollection = null;
            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.LibraryDirectory = prevdirectory;
            UiConnector.MiteroInitialize.InitializeLibrary(false);


            return reply;

        }

        public string ValidateBlocksLibPath(string newVehicleLibPath)
        {
            return string.Empty;
        }
    }
}
