/*
 * Stands in for the host drawing program's settings service so the swept-path settings window can
 * run on its own. Lookup methods return fixed sample lists of layers, hatch patterns, line types,
 * blocks and units. Colour requests come from a random source or a simulated picker dialog. Load
 * is the entry point: it builds fresh settings, seeds the two built-in templates, runs Save and
 * installs a translator as the global language service, so it must run before GetSweptSettings
 * returns anything but null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Mitero.Shared;
using Mitero.Shared.Langs;
using Mitero.SweptPathUI.Dialogs.SettingsControls.Models;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF;
using Mitero.WPF.Services;
using Mitero.WPF.Utilities;

namespace Mitero.SweptPathUI.DummyServices
{
    class DummySweptSetttingService : ISweptSettingsService
    {
        /// <summary>
        /// Null until Load runs; each Load replaces it with a new instance, discarding earlier
        /// templates and selections.
        /// </summary>
        public DummySweptPathSettings SweptSettings { get; private set; }
        private const int VERSION = 1;

        public int GetColor()
        {
            return Randoms.GetColor();
        }

        /// <summary>
        /// Static and shared by every instance; GetBlocks hands out this same list, so a caller
        /// that edits it changes it for all.
        /// </summary>
        public static List<string> DwgBlocks = new List<string>
        {
            "AR-B816.dwg",
            "AR-B88.dwg",
            "AR-CONC.dwg",
            "AR-HBONE.dwg"
        };
        
       
        
        /// <summary>
        /// Always returns the same six units, the three imperial ones first and then the three
        /// metric ones, in a new list on each call.
        /// </summary>
        public List<string> GetDrawingUnits(bool metric)
        {
            List<string> drawingUnits = new List<string>();
            drawingUnits.AddRange(new List<string>{"ft","miles","yard"});
            drawingUnits.AddRange(new List<string>{"m","cm","mm"});
            return drawingUnits;
        }

        public void DisplayIsDemoDialog()
        {
            // The alert is parented to the main window's handle, so Application.Current.MainWindow
            // must be set when this runs.
            var message = Statics.DEMOMESSAGE;
            MiteroStyleGlobals.Msgservice.AlertUser(Application.Current.MainWindow.Handle(), Statics.INFO,message,new List<string> { Statics.OK }, MessageType.Info);
        }

        public  ITranslator GetLanguageTranslator()
        {
            var dummy = new DummyTranslator();
            // Replaces the global translator as a side effect, so every later lookup through
            // LanguageService uses this instance.
            LanguageService.Translator = dummy;

            return dummy;
        }

         /// <summary>
         /// GetHashes returns this same shared instance, whereas the line types are copied into a
         /// new list on each call.
         /// </summary>
         public static List<string> HatchList = new List<string>
        {
            "ANSI31","ANSI32","ANSI33","ANSI34","ANSI35","ANSI36","ANSI37","ANSI38","AR-B816",
            "AR-B88","AR-CONC","AR-HBONE","AR-PARQ1","AR-RROOF","AR-SAND","BOX","BRASS","BRICK",
            "CLAY","CORK","CROSS","DASH","DOLMIT","DOTS","EARTH","ESCHER","FLEX","GRASS",
            "GRATE","HEX","HONEY","INSUL","MUDST","NET","NET3","PLAST","PLAST2","SACNCR",
            "SQUARE","STARS","STEEL","SWAMP","TRANS","TRIANGLE","ZIGZAG"
        };
        private string[] cadLineTypes = new string[] { "Continuous", "Hidden", "Center", "Dashed", "Phantom",
            "Break", "Border", "Section", "Overhead", "Cutting Plane", "Stitch", "Chain", "Dash Dot", "Double Dash Dot", 
            "Zigzag", "Fence", "Hot Water Supply", "Cold Water Supply" };
        
        public List<string> GetHashes()
        {
            return HatchList;
        }
        public List<string> GetLineTypes()
        {
            return cadLineTypes.ToList();
        }
        public List<string> GetBlocks()
        {
            return DwgBlocks;
        }
        
        /// <summary>
        /// Builds seven new colour entries on each call; ToList with the interface type copies them
        /// into a list typed for the caller.
        /// </summary>
        public List<IColorIndex> GetIndexColors()
        {
            var list = new List<DummyColorIndex>();
            for(int i=0;i<7;i++)
            {
                list.Add(new DummyColorIndex());
            }
            return list.ToList<IColorIndex>();
        }
        public ISweptGeneralSettings GetSweptSettings()
        {
            return this.SweptSettings;
        }
        public ISweptGeneralSettings Load(string path)
        {
            // Only the parameterless Load is supported; a path-based load always throws here.
            throw new InvalidOperationException("Load(string path) is not supported in DummySweptSetttingService, use Load instead");
        }

        public ISweptGeneralSettings Load()
        {
            // The settings are built before Verify because Verify reads and fills this instance's
            // template list.
            SweptSettings = new DummySweptPathSettings();
            Verify();
            Save();
            // Called for its side effect of installing the translator; the returned instance is
            // dropped.
            GetLanguageTranslator();
            return SweptSettings;
        }

        public void Save()
        {
         
            
        }

        /// <summary>
        /// Shows an OK/Cancel prompt in place of a real colour picker; only an OK answer yields a
        /// colour, and any other result, including Cancel, yields null.
        /// </summary>
        public IColorIndex SelectColor()
        {
            var dummy = new DummyColorIndex();
            var message = "this is a simulation that the user is using AutoCAD Color Picker. click ok will return a random color, cancel will return null";
            var result = MiteroStyleGlobals.Msgservice.AlertUser(Application.Current.MainWindow.Handle(), "Pick a Color",message,new List<string>{Statics.OK,Statics.CANCEL});
            return result == Statics.OK ? dummy : null;
        }





        private void Upgrade()
        {
            var prevVersion = SweptSettings.Version;

            SweptSettings.Version = VERSION;
        }
        
        /// <summary>
        /// applies settings integrity checks
        /// </summary>
        private void Verify()
        {
            // With no templates, both built-ins are added and the selection points at the first
            // template GetTemplates returns; with exactly one, two more are added, giving three,
            // and the selection moves to whichever comes first.
            if (SweptSettings.GetTemplates().Count < 2)
            {
                SweptSettings.AddTemplate(new DummySweptTemplate { Title = Statics.IMPERIAL, IsMetric = false, DrawingUnits = Statics.FT, IsBuiltIn = true });
                SweptSettings.AddTemplate(new DummySweptTemplate { Title = Statics.METRIC, IsMetric = true, DrawingUnits = Statics.M, IsBuiltIn = true });
                SweptSettings.SelectedTemplateId = SweptSettings.GetTemplates().First().Id;
            }
            
            
        }
        
        public List<string> GetLayers()
        {
            return new List<string> {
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
            
        }





        /// <summary>
        /// Resolves to ApplicationData\BrimeRix\SweptPath\UISettings under the current user's
        /// roaming profile, recomputed on each read.
        /// </summary>
        static string DefaultDirectory
        {
            get
            {
                var appdata = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                var path = Path.Combine(appdata, "BrimeRix", "SweptPath","UISettings");
                return path;
            }
        }

        public T LoadUISettings<T>(string fileName)
        {

            return default(T);
        }

        public bool SaveUISettings(object settingsObject, string fileName)
        {
            var fileInfo = new FileInfo(Path.Combine(DefaultDirectory, fileName));

    
            try
            {
                // CreateDirectory does nothing when the folder already exists, so repeated calls
                // still return true; any exception, such as denied access, makes the method return
                // false.
                Directory.CreateDirectory(DefaultDirectory);
                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
