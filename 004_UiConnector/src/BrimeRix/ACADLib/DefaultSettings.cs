/*
 * Keeps one settingsClass instance loaded from JSON text, taken from a record in the active
 * drawing's named-object dictionary or from a .json file, and writes it back to both places. Each
 * constructor ends by loading. Loading falls back to a fresh instance from the parameterless
 * constructor when the text is empty, null or malformed, and then saves, so a first run creates
 * the file. A Version field or property, compared with that of a fresh instance, also decides
 * whether loading saves. Settings types derived from BasicSettingsClassModel receive the raw JSON
 * and a hook that can ask for a save after deserialization.
 */
using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using Mitero.Translations;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

namespace BrimeRix.ACADLib
{
    /// <summary>
    /// Ustawienia domyślne dla produktów
    /// </summary>
    public abstract class DefaultSettings<settingsClass>
    {
        /// <summary>
        /// Replaced as a whole on every load or reset, so references to the previous object held
        /// elsewhere keep the old values.
        /// </summary>
        public settingsClass Settings;
        /// <summary>
        /// Kept without the .json extension, which load and save both append; both must build the
        /// same path from it.
        /// </summary>
        private string _FileName;
        /// <summary>
        /// Empty means file only; otherwise it is the record name inside the MITERO_JSON_DEFAULTS
        /// dictionary of the drawing.
        /// </summary>
        private string _DctKey;
        /// <summary>
        /// Top-level entry of the drawing's named-object dictionary, holding one record per
        /// settings key.
        /// </summary>
        private string _GlobalDctSettingsKey = "MITERO_JSON_DEFAULTS";
        /// <summary>
        /// Gates only the load-time messages; SaveSettings shows its errors regardless.
        /// </summary>
        private bool _ShowMessages = true;

        /// <summary>
        /// Domyślna konstruktor ustawień domyślnych.
        /// </summary>
        /// <param name="FileName">Nazwa pliku ustawień</param>
        
        public DefaultSettings(string FileName)
        {
            _FileName = FileName;
            _DctKey = string.Empty;
            // An empty key keeps SaveSettings from writing to the drawing dictionary.
            LoadSettings();
        }

        /// <summary>
        /// Domyślny konstruktor ustawień domyślnych.
        /// </summary>
        /// <param name="FileName">Nazwa pliku ustawień</param>
        /// <param name="ShowMessages">
        ///   <c>true</c> jeśli pokazywać komunikaty przy ustawieniach domyślnych, <c>false</c> jeżeli nie pokazywać
        /// </param>
        
        public DefaultSettings(string FileName,bool ShowMessages)
        {
            // Assigned before LoadSettings, which reads it.
            _ShowMessages = ShowMessages;
            _FileName = FileName;
            _DctKey = string.Empty;
            LoadSettings();
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="DefaultSettings{settingsClass}"/> class.
        /// </summary>
        /// <param name="FileName">Nazwa pliku ustawień</param> 
        /// <param name="DctKey">Nazwa słownika w słownikach  zagnieżdżonych nazwa dictionary\w dictionary.\baza danych</param> 
        /// <param name="ShowMessages">
        ///   <c>true</c> jeżeli ma pokazywać wiadomości; inaczej, <c>false</c> .
        /// </param>
        public DefaultSettings(string FileName, string DctKey, bool ShowMessages = true)
        {
            // With no active document, only the file is used.
            var dm = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            _DctKey = DctKey;
            _FileName = FileName;
            _ShowMessages = ShowMessages;
            string myString = string.Empty;
            if (dm != null && dm.MdiActiveDocument != null)
            {
                // Dict.DctGet succeeds only when the record holds exactly one value and that value
                // is a string; a missing dictionary, a missing record or another value type falls
                // back to the file.
                if (Dict.DctGet(dm.MdiActiveDocument, _GlobalDctSettingsKey, _DctKey, ref myString)) // byliśmy w DBDict
                {
                    // Loading from the drawing text can still trigger a save, which also rewrites
                    // the file, so the file follows the drawing.
                    LoadSettings(myString);
                }
                else
                {
                    LoadSettings();
                }
            }
            else
            {
                LoadSettings();
            }
        }

        /// <summary>
        /// Wczytuje ustawienia domyślne
        /// </summary>

        public void ResetDefaultSettings()
        {
            // Activator.CreateInstance needs a public parameterless constructor on settingsClass;
            // its initializers define the defaults.
            Settings = (settingsClass)Activator.CreateInstance(typeof(settingsClass));       
        }

        /// <summary>
        /// Zapisuje ustawienia
        /// </summary>
        /// 
        public void SaveSettings()
        {
            // The inner try covers only the file write, so a file error leaves the dictionary
            // update in place; the outer try catches serialization and earlier errors, and then
            // the file step is skipped.
            try
            {
                // serializacja
                string Json = JsonConvert.SerializeObject(Settings, Formatting.Indented);
                // zapisujemy w słowniku
                if (_DctKey != string.Empty)
                {
                    var dm = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
                    if (dm != null && dm.MdiActiveDocument != null)
                    {
                        // Stored as a single string value (DXF code 1) in the record named
                        // _DctKey; the MITERO_JSON_DEFAULTS dictionary is created if missing, and
                        // an existing record is overwritten.
                        var success = Dict.DctSet(dm.MdiActiveDocument, _GlobalDctSettingsKey, _DctKey, Json);
                        if (!success)
                            System.Windows.Forms.MessageBox.Show("Error while saving settings to dictionary.".Translate());
                    }
                }
                // zapisujemy w pliku jeżeli nie podano w filename / to w systemowym katalogu
                try
                {
                    // A name containing the directory separator (a backslash on Windows) is used as a full path without its extension,
                    // so "C:\cfg\opts" becomes "C:\cfg\opts.json". Any other name goes to
                    // "%APPDATA%\BrimeRix\opts.json".
                    if (_FileName.Contains(Path.DirectorySeparatorChar.ToString()) == true)
                    {
                        string dir = Path.GetDirectoryName(_FileName);
                        // Creates missing parent folders, such as C:\cfg, and does nothing when
                        // they already exist.
                        Directory.CreateDirectory(dir);
                        string f = _FileName + ".json";
                        File.WriteAllText(f, Json);
                    }
                    else
                    {
                        string f = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                        f = f + Path.DirectorySeparatorChar + "BrimeRix";
                        // The BrimeRix folder is created on the first save; LoadSettings builds
                        // the same path to read it back.
                        Directory.CreateDirectory(f);
                        f = f + Path.DirectorySeparatorChar + _FileName + ".json";
                        File.WriteAllText(f, Json);
                    }
                }
                catch
                {
                    // The message shows the bare name, not the resolved path.
                    System.Windows.Forms.MessageBox.Show("Unable to save settings to configuration file".Translate() + " " + _FileName);  
                }
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show("Error while saving settings".Translate() + _FileName); 
            }            
        }

        /// <summary>
        /// Wczytuje ustawienia, pierw szuka w słowniku, potem jeżeli jest Filename to tam szuka, w końcu ustawia domyślne wczytana
        /// </summary>
        public void LoadSettings()
        {
            // These path rules must stay identical to those in SaveSettings, or saved settings are
            // not found on the next load.
            string FileName = string.Empty;
            string myString = string.Empty;
            // szukamy w pliku jeżeli nie podano w filename / to w systemowym katalogu
                        
            if (_FileName.Contains(Path.DirectorySeparatorChar.ToString()) == true)
            {
                FileName = _FileName + ".json";
            }
            else
            {
                FileName = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                FileName = FileName + Path.DirectorySeparatorChar + "BrimeRix" + Path.DirectorySeparatorChar + _FileName + ".json";
            }

            // A missing file leaves the text empty; deserializing an empty string gives null, so
            // LoadSettings(string) resets to defaults and saves them, creating the file.
            if (File.Exists(FileName) == true)
            { 
                try
                {                  
                    myString = File.ReadAllText(FileName);
                    
                }
                catch
                {
                    // A read failure is handled like an empty file: defaults are loaded and a save
                    // is attempted over it.
                    if (_ShowMessages)                  
                    System.Windows.Forms.MessageBox.Show("Wrong syntax in configuration file".Translate()+ " " + _FileName + ".json!\n" + "Creating default configuration file.".Translate());
                    myString = string.Empty;
                }
            }

            LoadSettings(myString);
        }

        /// <summary>
        /// Wczytuje ustawienia z tekstu json
        /// </summary>
        /// <param name="serializedString">serializowany obiekt, przekazywany ustawienie z tego ciągu</param>
        public void LoadSettings(string serializedString)
        {

            bool ModelHasNewVersion = false;

            try
            {
               
                // Replace makes JSON values replace the collections and objects created by the
                // settingsClass constructor instead of merging into them; for example, a list
                // initialized with 2 items and stored with 3 ends with 3, not 5.
                var jsonSetting = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

                       
                Settings = JsonConvert.DeserializeObject<settingsClass>(serializedString,jsonSetting);

               

                // Null comes from empty input or a JSON literal null.
                if (Settings == null)
                {
                    ResetDefaultSettings();
                    ModelHasNewVersion = true;
                }
                else
                {
                    // Exceptions from the hook are swallowed, and the deserialized Settings are
                    // kept.
                    if (typeof(settingsClass).IsSubclassOf(typeof(BasicSettingsClassModel)))
                    {
                        BasicSettingsClassModel tmp = null;
                        try
                        {                            
                            tmp = Settings as BasicSettingsClassModel;
                            if (tmp != null)
                            {                               
                                // Set before the hook so an override can inspect the raw JSON
                                // text.
                                tmp.SerializedString = serializedString;
                                tmp.PostDeserializeEvent(out ModelHasNewVersion);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {
                // Malformed JSON or a type mismatch throws from DeserializeObject; defaults then
                // replace Settings and are saved over the stored text.
                if (_ShowMessages)
                    System.Windows.Forms.MessageBox.Show("Wrong syntax in configuration!\nCreating default configuration file.".Translate());
                ResetDefaultSettings();
                ModelHasNewVersion = true;
            }
            // IsSaveNeeded always runs first and may overwrite the Version in Settings, so the
            // save writes the updated version.
            if (IsSaveNeeded(serializedString) || ModelHasNewVersion)
            {
                SaveSettings();               
            }
        }

        /// <summary>
        /// Returns true when the stored version differs from a fresh instance's version, or when
        /// the JSON lacks a version key. Returns false when there is no integer Version. On a
        /// mismatch it also sets the Version in Settings to the fresh value.
        /// </summary>
        private bool IsSaveNeeded(string serializedString)
        {
            bool isVersionProperty;

            object versionValueInModel = VersionReflectionValue(Settings, out isVersionProperty);

            // Only Int32 or Int64 versions count; a null, string or other-typed Version turns the
            // version check off.
            if (versionValueInModel == null || (versionValueInModel.GetType() != typeof(Int32) && versionValueInModel.GetType() != typeof(Int64)))
                return false;

            bool isVersionPropertyFromNew;

            // A second instance is built only to read the class's current default version.
            object versionValueInNewModel = VersionReflectionValue((settingsClass)Activator.CreateInstance(typeof(settingsClass)), out isVersionPropertyFromNew);

            // An int in one instance and a long in the other are not compared.
            if (versionValueInModel.GetType() != versionValueInNewModel.GetType())
                return false;

            Int64 test;

            if (!Int64.TryParse(versionValueInModel.ToString(), out test))
                return false;

            Int64 testNew;

            if (!Int64.TryParse(versionValueInNewModel.ToString(), out testNew))
                return false;
                      
            // Example: stored 3 and class default 3 with a version key in the text gives no save;
            // JSON lacking the key keeps the constructor's 3, so a save runs to write the key.
            if (test == testNew)
            {
                return !BasicSettingsClassModel.HasVersionInSerializedString(serializedString);
            }
            else
            {
                // Example: stored 2 and class default 3 sets Version to 3 and returns true; any
                // difference, lower or higher, is overwritten.
                if (!isVersionProperty)
                    Settings.GetType().GetField("Version").SetValue(Settings, versionValueInNewModel);

                else
                    Settings.GetType().GetProperty("Version").SetValue(Settings, versionValueInNewModel);

                return true;
            }
        }

        /// <summary>
        /// GetField and GetProperty with only a name find public members. A field named Version
        /// wins; the property is read only when no field exists or the field holds null. isProperty
        /// tells the caller which member to write back.
        /// </summary>
        private static object VersionReflectionValue(object settingsObject, out bool isProperty)
        {
            FieldInfo myField = null;
            object versionValue = null;
            isProperty = false;
            try
            {
                myField = settingsObject.GetType().GetField("Version");
                if (myField != null)
                    versionValue = myField.GetValue(settingsObject);
            }
            catch
            { }
            if (versionValue == null)
            {
                PropertyInfo myProperty = null;
                try
                {
                    myProperty = settingsObject.GetType().GetProperty("Version");
                    if (myProperty != null)
                    {
                        versionValue = myProperty.GetValue(settingsObject);
                        isProperty = true;
                    }
                }
                catch
                { }

            }
            return versionValue;
        }
    }

    /// <summary>
    /// Base class for settings types that want a post-load hook; DefaultSettings detects it with
    /// IsSubclassOf.
    /// </summary>
    public abstract class BasicSettingsClassModel
    {
        /// <summary>
        /// This default reports no change; an override that sets modelHasChange to true makes
        /// LoadSettings save.
        /// </summary>
        public virtual void PostDeserializeEvent(out bool modelHasChange)
        {
            modelHasChange = false;
        }

        /// <summary>
        /// LoadSettings fills this before calling PostDeserializeEvent; being non-public, it is
        /// skipped by Json.NET when saving.
        /// </summary>
        internal string SerializedString
        {
            get;
            set;
        }

        public static bool HasVersionInSerializedString(string serializedString)
        {
            // A plain substring search anywhere in the text, so a nested object's "version" key
            // also counts. The closing quote must be followed directly by the colon, as Json.NET
            // writes it.
            int i = serializedString.IndexOf("\"version\":");
            if (i < 0)
                i = serializedString.IndexOf("\"Version\":");
            return i >= 0;
        }
    }
}
