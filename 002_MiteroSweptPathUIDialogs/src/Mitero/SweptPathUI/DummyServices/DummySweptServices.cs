/*
 * Stands in for the swept-path settings service, returning fixed CAD lists (line types, hatches,
 * blocks, layers, units) and in-memory settings rather than data from a drawing. Load builds fresh
 * settings, seeds built-in templates through Verify, calls Save and installs a dummy translator on
 * LanguageService. SweptSettings stays null until Load runs, so GetSweptSettings returns null
 * before then. Color picking and the demo notice are message boxes from the shared WPF message
 * service, owned by the main window. A small report type pairs a property name with an error
 * message for validation.
 */
using Mitero.Shared;
using Mitero.Shared.Langs;
using Mitero.SweptPathUI.Dialogs.SettingsControls.Models;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF;
using Mitero.WPF.Services;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace Mitero.SweptPathUI.DummyServices
{
    internal class DummySweptSetttingService : ISweptSettingsService
    {
        #region Private Fields

        /// <summary>
        /// Schema version that Upgrade writes onto the settings.
        /// </summary>
        private const int VERSION = 1;

        /// <summary>
        /// GetLineTypes returns a new list built from this array, so callers can change their copy
        /// without touching it.
        /// </summary>
        private string[] cadLineTypes = new string[]
        {
            "Continuous","Hidden","Center","Dashed","Phantom","Break","Border","Section",
            "Overhead","Cutting Plane","Stitch","Chain","Dash Dot","Double Dash Dot",
            "Zigzag","Fence","Hot Water Supply","Cold Water Supply"
        };

        /// <summary>
        /// Per-user roaming application data folder with three fixed subfolders; the path is
        /// rebuilt on every access.
        /// </summary>
        private static string DefaultDirectory => System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BrimeRix", "SweptPath", "UISettings");

        #endregion Private Fields

        #region Public Properties

        public DummySweptPathSettings SweptSettings { get; private set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Static and mutable: GetBlocks hands out this same instance, so a change made by one
        /// caller is seen by every later caller.
        /// </summary>
        public static List<string> DwgBlocks = new List<string>()
        {
            "AR-B816.dwg",
            "AR-B88.dwg",
            "AR-CONC.dwg",
            "AR-HBONE.dwg",
        };

        //list of hatches for the Hatch UI.
        public static List<string> HatchList = new()
        {
            "ANSI31",
            "ANSI32",
            "ANSI33",
            "ANSI34",
            "ANSI35",
            "ANSI36",
            "ANSI37",
            "ANSI38",
            "AR-B816",
            "AR-B88",
            "AR-CONC",
            "AR-HBONE",
            "AR-PARQ1",
            "AR-RROOF",
            "AR-SAND",
            "BOX",
            "BRASS",
            "BRICK",
            "CLAY",
            "CORK",
            "CROSS",
            "DASH",
            "DOLMIT",
            "DOTS",
            "EARTH",
            "ESCHER",
            "FLEX",
            "GRASS",
            "GRATE",
            "HEX",
            "HONEY",
            "INSUL",
            "MUDST",
            "NET",
            "NET3",
            "PLAST",
            "PLAST2",
            "SACNCR",
            "SQUARE",
            "STARS",
            "STEEL",
            "SWAMP",
            "TRANS",
            "TRIANGLE",
            "ZIGZAG"
        };

        public int GetColor()
        {
            return Mitero.WPF.Utilities.Randoms.GetColor();
        }

        /// <summary>
        /// The result does not depend on metric: imperial units come first, then metric, giving ft,
        /// miles, yard, m, cm, mm.
        /// </summary>
        public List<string> GetDrawingUnits(bool metric)
        {
            var lst = new List<string>();
            var ftlist = new List<string>() { "ft", "miles", "yard" };
            lst.AddRange(ftlist);
            var mList = new List<string>() { "m", "cm", "mm" };
            lst.AddRange(mList);
            return lst;
        }

        public void DisplayIsDemoDialog()
        {
            // Shown as a Critical alert with a single OK button; the returned button text is
            // discarded.
            var x = Mitero.Shared.Statics.DEMOMESSAGE;
            _ = MiteroStyleGlobals.Msgservice.AlertUser(Application.Current.MainWindow.Handle(), Mitero.Shared.Statics.INFO, x, new List<string>() { Mitero.Shared.Statics.OK }, MessageType.Critical);
        }

        public ITranslator GetLanguageTranslator()
        {
            // Assigning the translator globally is a side effect, so each call replaces the one
            // set by the previous call.
            var t = new DummyTranslator();
            LanguageService.Translator = t;
            return t;
        }

        public List<string> GetHashes()
        {
            // Returns the shared static list itself, not a copy.
            return DummySweptSetttingService.HatchList;
        }

        public List<string> GetLineTypes()
        {
            return cadLineTypes.ToList();
        }

        public List<string> GetBlocks()
        {
            return DummySweptSetttingService.DwgBlocks;
        }

        public List<IColorIndex> GetIndexColors()
        {
            // Builds seven default color entries; ToList<IColorIndex> makes a new list of the
            // interface type, since a List<DummyColorIndex> cannot be returned as
            // List<IColorIndex>.
            var colors = new List<DummyColorIndex>();
            for (var i = 0; i < 7; i++)
            {
                colors.Add(new DummyColorIndex());
            }

            return colors.ToList<IColorIndex>();
        }

        public ISweptGeneralSettings GetSweptSettings()
        {
            return this.SweptSettings;
        }

        public ISweptGeneralSettings Load(string path)
        {
            // Only the parameterless Load is supported here.
            throw new InvalidOperationException("Load(string path) is not supported in DummySweptSetttingService, use Load instead");
        }

        public ISweptGeneralSettings Load()
        {
            // Each Load discards any earlier settings object; Verify must run before returning so
            // the templates exist and one is selected.
            SweptSettings = new DummySweptPathSettings();
            Verify();
            Save();

            GetLanguageTranslator();

            return SweptSettings;
        }

        public void Save()
        {
        }

        public IColorIndex? SelectColor()
        {
            var color = new DummyColorIndex();

            // AlertUser returns the text of the pressed button; only a match with Statics.OK
            // returns the color, and any other answer, including cancel, gives null.
            if (MiteroStyleGlobals.Msgservice.AlertUser(Application.Current.MainWindow.Handle(), "Pick a Color", "this is a simulation that the user is using AutoCAD Color Picker. click ok will return a random color, cancel will return null",
                new List<string> { Statics.OK, Statics.CANCEL }) == Statics.OK)
            {
                return color;
            }
            return null;
        }

        #endregion Public Methods

        #region Private Methods

        private void Upgrade()
        {
            var ver = SweptSettings.Version;
            // The switch has only a default branch, so whatever version is stored, it ends up as
            // VERSION.
            switch (ver == 1)
            {
                default:
                    SweptSettings.Version = VERSION;
                    break;
            }
        }

        private void Verify()
        {
            // Seeding runs only with fewer than two templates: from zero it adds Imperial and
            // Metric, and from one it adds both, giving three.
            if (SweptSettings.GetTemplates().Count < 2)
            {
                SweptSettings.AddTemplate(new DummySweptTemplate()
                {
                    Title = Statics.IMPERIAL,
                    IsMetric = false,
                    DrawingUnits = Statics.FT,
                    IsBuiltIn = true
                });
                SweptSettings.AddTemplate(new DummySweptTemplate()
                {
                    Title = Statics.METRIC,
                    IsMetric = true,
                    DrawingUnits = Statics.M,
                    IsBuiltIn = true
                });

                // Selects whichever template GetTemplates lists first, which need not be one of
                // the two just added.
                SweptSettings.SelectedTemplateId = SweptSettings.GetTemplates().First().Id;
            }
        }

        public List<string> GetLayers()
        {
            // Capacity 24 matches the 24 names below; a new list is built on each call.
            List<string> layers = new(24)
            {
                "_a",
                "_b_",
                "A-WALL",
                "A-DOOR",
                "A-WINDOW",
                "A-FURN",
                "A-ANNO",
                "A-TEXT",
                "A-DIMS",
                "A-GRID",
                "A-CEIL",
                "A-FLOR",
                "A-ROOF",
                "A-CLNG",
                "A-STRS",
                "A-AREA",
                "A-COLS",
                "E-LITE",
                "E-POWR",
                "M-HVAC",
                "M-PIPE",
                "S-FNDN",
                "S-FRAM",
                "S-COLS"
            };
            return layers;
        }

        #endregion Private Methods

        #region Demonstration of saving/loading UI only settings

        public T? LoadUISettings<T>(string fileName)
        {
            // Returns default(T), which is null for reference types, so callers receive no stored
            // settings.
            return default;
        }


        public bool SaveUISettings(object settingsObject, string fileName)
        {
            _ = new FileInfo(Path.Combine(DefaultDirectory, fileName));

            try
            {
                // Returns true once the directory exists; CreateDirectory does not fail when the
                // folder is already there, and any exception yields false.
                _ = Directory.CreateDirectory(DefaultDirectory);
                return true;
            }
            catch (Exception)
            {

            }
            return false;
        }
        #endregion
    }

    /// <summary>
    /// Validation result that pairs a property name with its error message.
    /// </summary>
    internal class DummyValidationReport : Mitero.UIContext.IModels.IValidationReport
    {
        public DummyValidationReport(string propertyName, string errorMessage)
        {
            // Only the name and message are set here; SettingsDataType and SettingsType keep their
            // defaults unless assigned later.
            this.PropertyName = propertyName;
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }
        public string PropertyName { get; set; }
        public Type SettingsDataType { get; set; }
        public ISettingsData SettingsType { get; set; }
    }
}
