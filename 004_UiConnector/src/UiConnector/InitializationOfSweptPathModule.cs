/*
 * Starts and stops a CAD extension module. The assembly attribute registers this class, so the
 * host calls Initialize on load and Terminate on unload. Initialize sets up translations and the
 * platform adapter, then loads or creates the global path settings and templates in static fields
 * of MiteroStaticWindowsAndVaribles. It also adds property-palette entries for three runtime
 * classes, loads the partial menu, refreshes a per-user data cache when the installed version is
 * newer, and creates reactors and translated terms. Terminate clears those static fields, removes
 * the same palette property objects it kept in fields, and then shuts down MiteroInitialize.
 */
using Mitero.Licensing.SweptPath;
using Mitero.SweptPathUI;
using Mitero.UIContext;
using EltaNo;
using VelvoTix;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using UiConnector.Reactors;
using UiConnector.Settings;

[assembly: Autodesk.AutoCAD.Runtime.ExtensionApplication(typeof(UiConnector.InitializationOfSweptPathModule))]

namespace UiConnector {
	public partial class InitializationOfSweptPathModule : IExtensionApplication {
		#region // _____________________________ methods ______________________________ //

		/// <summary>
		/// WPF's message boxes, kept out of Initialize so that Initialize itself loads where WPF
		/// can't (Mono), which only fails when a message is shown.
		/// </summary>
		private static void ShowMessage(string text) => System.Windows.MessageBox.Show(text);

		/// <summary>
		/// Shows an OK-only box with a warning icon and a caption; Initialize uses it only for the
		/// notice that the settings directory was reset.
		/// </summary>
		private static void ShowWarning(string text, string caption) =>
			System.Windows.MessageBox.Show(text, caption, MessageBoxButton.OK, MessageBoxImage.Warning);

		/// <summary>
		/// Application wide initialization.
		/// Should be performed only once.
		/// </summary>
		public void Initialize () {

			// Initialize Translation EXTENSIONS
			InitLanguage settings = null;
			try {
				// The language settings file is looked up as the language directory plus a fixed
				// base name, with no extension added here.
				settings = new InitLanguage(MiteroStaticWindowsAndVaribles.ZenvaNexLanguageDirectory() + "Mitero_LanguageSettings", false);
			} catch {
				ShowMessage("Language file missing!");
			}
			try {
				// SetProduct runs before the stored language is read, so with a missing language
				// file the product is still set and only the next call fails.
				Mitero.Translations.TranslationManager.Instance.SetProduct("ZenvaNex", MiteroStaticWindowsAndVaribles.ZenvaNexLanguageDirectory());
				Mitero.Translations.TranslationManager.Instance.SetCurrentLanguage(settings.Settings.CurrentLanguage);
			} catch {
				ShowMessage("Translation module not loaded!");
			}

			//Initializing CrossPlatform
			StaticCrossPlatform._sCrossPlatform = new AcadPlatform();

			// ZenvaNexGlobalPathsSettings
			MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings = new Settings.ZenvaNexGlobalPathsSettings(MiteroStaticWindowsAndVaribles.GeneralSettingsPathsFilePath(), false);
			// The settings object is built from the path without an extension, while the file
			// checked on disk is that path plus ".json". Saving only when that file is absent
			// writes defaults on first start and never overwrites an existing file.
			if (!System.IO.File.Exists(MiteroStaticWindowsAndVaribles.GeneralSettingsPathsFilePath() + ".json"))
				MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();


			// The stored settings directory is checked before any template work, because every
			// later template path is built from settingsDir.
			string settingsDir = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory;
			// An empty, null or missing directory is replaced by the default directory and saved.
			// The warning appears only when the default directory exists. Directory.Exists is
			// false for an empty or null string, so an empty setting also triggers the warning
			// whenever the default exists.
			if (string.IsNullOrEmpty(settingsDir) || !System.IO.Directory.Exists(settingsDir)) {
				// Settings directory changed or deleted
				if (!System.IO.Directory.Exists(settingsDir) && System.IO.Directory.Exists(MiteroStaticWindowsAndVaribles.ZenvaNexSettingsDirectory()))
                    ShowWarning(MiteroUiStrings.Instance().WarningSettingsDirChanged + " " + MiteroStaticWindowsAndVaribles.ZenvaNexSettingsDirectory(), MiteroUiStrings.Instance().WarningDialogMessage);
                // After the reset and save, settingsDir is read back from the settings so the
                // template search below uses the new location.
                MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory = MiteroStaticWindowsAndVaribles.ZenvaNexSettingsDirectory();
				MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
				settingsDir = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.SettingsDirectory;
			}

			// files stays null if GetFiles throws, for example on an unreadable directory, and
			// that case is handled like an empty result.
			string[] files = null;
			try {
				// Only top-level files whose names start with the template prefix and end in .json
				// count as templates; for example, a prefix P matches "P_metric.json" but not
				// files in subfolders.
				string filesSearchPattern = MiteroStaticWindowsAndVaribles.SettingsTemplatePreffix() + "*.json";
				files = System.IO.Directory.GetFiles(settingsDir, filesSearchPattern, System.IO.SearchOption.TopDirectoryOnly);
			} catch { }
			// With no matching files, the templates object is built from the directory instead of
			// a file list. Count() on an array gives its length, so an empty array takes this
			// branch too.
			if (files == null || files.Count() == 0) {
				//Create default templates only if project templates folder is empty
				MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates = new Settings.ZenvaNexGlobalSettingsTemplates(settingsDir);
			} else {
				// A constructor exception is turned into null so the check below can fall back to
				// the directory-based constructor. That fallback is not wrapped, so an exception
				// from it leaves Initialize.
				try {
					MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates = new Settings.ZenvaNexGlobalSettingsTemplates(files);
				} catch {
					MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates = null;
				}
				//if templates are there, but cannot be succefuly loaded, create default templates
				if (MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates == null || MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Count == 0)
					MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates = new Settings.ZenvaNexGlobalSettingsTemplates(settingsDir);

			}

			// Warn if no templates could be loaded, otherwise make sure default templates are present
			if (MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates == null || MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Count == 0)
				ShowMessage(MiteroUiStrings.Instance().ErrorNoSettingsTemplates);
			else {
				// Always contain default metric and imperial template
				Settings.ZenvaNexGlobalTemplateSettings imperialTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x => x.Settings.LibraryUnits == (int)ELibraryUnits.eImperial);
				// Find returns the first template whose integer LibraryUnits equals the enum
				// value. A default is added only when no imperial template exists, so two loaded
				// imperial templates are both kept.
				if (imperialTemplate == null)
					MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Add(Settings.ZenvaNexGlobalTemplateSettings.DefaultImperialTemplate(settingsDir));
				// Always contain default metric and imperial template
				Settings.ZenvaNexGlobalTemplateSettings metricTemplate = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x => x.Settings.LibraryUnits == (int)ELibraryUnits.eMetric);
				// Same rule for metric. After this block the list holds at least one template of
				// each unit system whenever it held any template at all.
				if (metricTemplate == null)
					MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Add(Settings.ZenvaNexGlobalTemplateSettings.DefaultMetricTemplate(settingsDir));
			}

			// Project first time LoadProject - Save prepared templates into settings directory
			foreach (Settings.ZenvaNexGlobalTemplateSettings template in MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates) {
				// Each template whose json file does not exist yet is saved, which writes the
				// defaults added above. Files that already exist are left untouched, so user edits
				// survive a restart.
				if (!System.IO.File.Exists(template.FileName + ".json"))
					template.SaveSettings();
			}

			//Register custom Entity                         
			RXClass entityClass = (RXClass)Autodesk.AutoCAD.Runtime.SystemObjects.ClassDictionary.At("ZenvaNexEntity");
			// When the class lookup yields null, this whole block is skipped and the entity gets
			// no palette properties; Terminate repeats the same lookup before removing them.
			if (entityClass != null) {
				//Access the OPM interface
				Brimerix.OPM.IPropertyManager2 pm = Brimerix.OPM.xOPM.xGET_OPMPROPERTY_MANAGER(entityClass) as Brimerix.OPM.IPropertyManager2;

				// Each property object is kept in a field because Terminate must pass the same
				// instance to RemoveProperty; a new instance there would not match the registered
				// one.
				_entityNameProp = new MiteroEntityNameProperty();
				pm.AddProperty(_entityNameProp);

				_entityDescProp = new MiteroEntityDescProperty();
				pm.AddProperty(_entityDescProp);

				_entityVehicleName = new MiteroVehicleNameProperty();
				pm.AddProperty(_entityVehicleName);

				_entityDisplayUnits = new MiteroEntityDisplayUnitsProperty();
				pm.AddProperty(_entityDisplayUnits);

				#region // __________ path(s) & vehicle(s) __________ //

				// Display, colour, linetype and extract properties for vehicles, envelope, safety
				// buffer, route, axle traces and hatch follow, each added the same way and stored
				// in its own field.
				_vehicleColorProp = new VehicleColorProperty();
				pm.AddProperty(_vehicleColorProp);

				_vehicleStart = new MiteroEntityShowStartVehicleProperty();
				pm.AddProperty(_vehicleStart);

				_vehicleEnd = new MiteroEntityShowEndVehicleProperty();
				pm.AddProperty(_vehicleEnd);

				_vehicleDirchange = new MiteroEntityShowDirchangeVehicleProperty();
				pm.AddProperty(_vehicleDirchange);

				_entityShowEnvelope = new MiteroEntityShowEnvelopeProperty();
				pm.AddProperty(_entityShowEnvelope);

				_envelopeColorProp = new EnvelopeColorProperty();
				pm.AddProperty(_envelopeColorProp);

				_entityEnvelopeLType = new EnvelopeLTypeProperty();
				pm.AddProperty(_entityEnvelopeLType);

				_extractEnvelopeProperty = new MiteroEntityExtractEnvelopeProperty();
				pm.AddProperty(_extractEnvelopeProperty);

				_entityShowBuffer = new ShowEnvelopeSafetyBufferProperty();
				pm.AddProperty(_entityShowBuffer);

				_entityBuffer = new EnvelopeSafetyBufferProperty();
				pm.AddProperty(_entityBuffer);

				_entityBufferColor = new EnvelopeSafetyBufferColorProperty();
				pm.AddProperty(_entityBufferColor);

				_envelopeSafetyBufferLType = new EnvelopeSafetyBufferLTypeLTypeProperty();
				pm.AddProperty(_envelopeSafetyBufferLType);

				_extractEnvelopeBufferProperty = new MiteroEntityExtractEnvelopeBufferProperty();
				pm.AddProperty(_extractEnvelopeBufferProperty);

				_entityShowRoute = new MiteroEntityShowRouteProperty();
				pm.AddProperty(_entityShowRoute);

				_axleColorProp = new AxleColorProperty();
				pm.AddProperty(_axleColorProp);

				_pathLType = new PathLTypeProperty();
				pm.AddProperty(_pathLType);

				_extractPathProperty = new MiteroEntityExtractPathProperty();
				pm.AddProperty(_extractPathProperty);

				_entityShowAxlesTraces = new MiteroEntityShowAxlesProperty();
				pm.AddProperty(_entityShowAxlesTraces);

				_axlesTracesColorProp = new AxlesTracesColorProperty();
				pm.AddProperty(_axlesTracesColorProp);

				_axlesTracesLType = new AxlesTracesLTypeProperty();
				pm.AddProperty(_axlesTracesLType);

				_extractAxlesTracesProperty = new MiteroEntityExtractAxlesTracesProperty();
				pm.AddProperty(_extractAxlesTracesProperty);

				_entityShowHatch = new MiteroEntityShowHatchProperty();
				pm.AddProperty(_entityShowHatch);

				_entityHatchColor = new HatchColorProperty();
				pm.AddProperty(_entityHatchColor);

				_entityHatchPattern = new HatchPatternsProperty();
				pm.AddProperty(_entityHatchPattern);

				_entityHatchTransparency = new MiteroEntityHatchTransparencyProperty();
				pm.AddProperty(_entityHatchTransparency);

				_extractHatchProperty = new MiteroEntityExtractHatchProperty();
				pm.AddProperty(_extractHatchProperty);

				#endregion

			}

			//Register custom graph	
			RXClass graphClass = (RXClass)Autodesk.AutoCAD.Runtime.SystemObjects.ClassDictionary.At("ZenvaNexGraph");
			if (graphClass != null) {
				// Same pattern for the graph class, with five properties kept in fields for
				// removal in Terminate.
				Brimerix.OPM.IPropertyManager2 gpm = Brimerix.OPM.xOPM.xGET_OPMPROPERTY_MANAGER(graphClass) as Brimerix.OPM.IPropertyManager2;

				_graphOwnerName = new GraphOwnerNameProperty();
				gpm.AddProperty(_graphOwnerName);

				_graphXScale = new GraphXScaleProperty();
				gpm.AddProperty(_graphXScale);

				_graphYScale = new GraphYScaleProperty();
				gpm.AddProperty(_graphYScale);

				_graphLabelsHeight = new GraphLabelsHeightProperty();
				gpm.AddProperty(_graphLabelsHeight);

				_graphColorProp = new GraphColorProperty();
				gpm.AddProperty(_graphColorProp);
			}


			//Register profile style properties on block references
			RXClass blockRefClass = (RXClass)Autodesk.AutoCAD.Runtime.SystemObjects.ClassDictionary.At("AcDbBlockReference");
			// These eight profile-style properties are registered on the block reference class as
			// a whole, not on a custom class.
			if (blockRefClass != null) {
				// search for the openPM interface
				Brimerix.OPM.IPropertyManager2 tipm = Brimerix.OPM.xOPM.xGET_OPMPROPERTY_MANAGER(blockRefClass) as Brimerix.OPM.IPropertyManager2;

				_profileGeneralShow = new ProfileStyleGeneralProperty();
				tipm.AddProperty(_profileGeneralShow);

				_profileAxlesShow = new ProfileStyleAxlesProperty();
				tipm.AddProperty(_profileAxlesShow);

				_profileSteeringShow = new ProfileStyleSteeringProperty();
				tipm.AddProperty(_profileSteeringShow);

				_profileCouplingsShow = new ProfileStyleCouplingsProperty();
				tipm.AddProperty(_profileCouplingsShow);

				_profileDimColor = new ProfileDimColorProperty();
				tipm.AddProperty(_profileDimColor);

				_profileDimTxtSize = new ProfileDimTxtSizeProperty();
				tipm.AddProperty(_profileDimTxtSize);

				_profileTxtColor = new ProfileTxtColorProperty();
				tipm.AddProperty(_profileTxtColor);

				_profileTxtSize = new ProfileTxtSizeProperty();
				tipm.AddProperty(_profileTxtSize);
			}

			// Loaded here so its UserDataCacheVersion can be compared with the installed copy
			// after the menu is loaded.
			InitSettings settingsInit = new InitSettings("Mitero_SPInitSettings", false);

			// Copies and loads the partial menu when needed; the menu group is translated later in
			// Initialize.
			LoadCui();

			// copy new generation userdata cache
			// ZenvaNexForBricsCAD.bundle/Contents/Resources/UserDataCache

			string installPath = "\\BrimeRix\\ZenvaNexForBricsCAD.bundle\\Contents\\Resources\\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
			// The install path is relative and gets ProgramFilesDirectory prepended where it is
			// used. Backslashes are replaced with the platform separator, so the same literal
			// works where the separator is '/'.
			string miteroPath = installPath + "UserDataCache\\".Replace('\\', System.IO.Path.DirectorySeparatorChar);

			InitSettings installInitSettings = new InitSettings(MiteroStaticWindowsAndVaribles.ProgramFilesDirectory() + installPath + "Mitero_SPUDCInitSettings", false);
			// The user cache is refreshed only when the installed version is higher. For example,
			// user 3 and install 4 copies and stores 4, while equal versions, or a user version of
			// 5, copy nothing.
			if (settingsInit.Settings.UserDataCacheVersion < installInitSettings.Settings.UserDataCacheVersion) {
				// Update UserDataCache
				CopyFilesRecursively(
					MiteroStaticWindowsAndVaribles.ProgramFilesDirectory() + miteroPath,
					System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BrimeRix\SweptPath\".Replace('\\', System.IO.Path.DirectorySeparatorChar));

				// Update version of cached application data
				settingsInit.Settings.UserDataCacheVersion = installInitSettings.Settings.UserDataCacheVersion;
				// The new version is saved only after the copy call returns, so the next start
				// does not copy again.
				settingsInit.SaveSettings();
			}


			// Translates CommandGroup in CUI file
			BrimeRix.Sweptpath.MiteroNetUtils.TranslateCUI("Mitero_SweptPath.id_zenvanex", "Mitero_SweptPath");


			// An exception is usually thrown when the command may fail...
			// in a Shared/Network environment, but we do not want this to fail 
			try {
				// Wrapped so a failure only shows a message and the term translations below still
				// run.
				MiteroStaticWindowsAndVaribles._sTrafficReactors = new Reactors.ZenvaNexRector();
			} catch { ShowMessage("Reactor initialization failed!"); }
			
			
			// Seven fixed English terms are mapped to UI strings. Any exception stops the
			// remaining AddMessage calls in this block but not Initialize.
			try {

				// default terms are taken from unmanaged library and UI translation is applied
				MiteroTranslatorMgd.AddMessage("Axle", MiteroUiStrings.Instance().SweptPathUnmgdAxisName);
				MiteroTranslatorMgd.AddMessage("Analysis", MiteroUiStrings.Instance().SweptPathUnmgdEntityTemplateName);
				MiteroTranslatorMgd.AddMessage("Station:", MiteroUiStrings.Instance().SweptPathUnmgdDistancePrefix);
				MiteroTranslatorMgd.AddMessage("Speed:", MiteroUiStrings.Instance().SweptPathUnmgdSpeedPrefix);
				MiteroTranslatorMgd.AddMessage("Direction:", MiteroUiStrings.Instance().SweptPathUnmgdDirection);
				MiteroTranslatorMgd.AddMessage("Forward", MiteroUiStrings.Instance().SweptPathUnmgdDirectionForward);
				MiteroTranslatorMgd.AddMessage("Reverse", MiteroUiStrings.Instance().SweptPathUnmgdDirectionReverse);

			} catch { ShowMessage("Loading unmanaged libraries failed!"); }
		}

		/// <summary>
		/// Keeps a per-user copy of the menu in sync with the installed one, using the file write
		/// times to decide when to copy. The menu is unloaded before it is overwritten and loaded
		/// again afterwards. The same path without extension is passed to both the load and the
		/// unload calls.
		/// </summary>
		public void LoadCui() {
			// BricsCAD: same as Autocad cui. 
			// Even if renamed in BricsCAD (for new install with new file names)
			// menu names for dll/cui load are still same as Autocad ones
			string acadCuiName = "BrimeRix_SweptPathBrics";
			// modified cui files paths
			string bcadCuiName = acadCuiName;

			// Checked by name at the end, so it must equal the group name defined inside the menu
			// file.
			string cuiGroupName = "Mitero_SweptPath";
			// The user copy lives under the roaming application-data folder, with separators
			// adapted to the platform.
			string cuiDirectory = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BrimeRix\Menus\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
			string cuiFilePath = cuiDirectory + bcadCuiName;
			// 20.04.2020. Reverted menu paths to be installed in program files as before
			string cuiInstallFilePath = GetSetupFolder() + @"\Contents\Resources\".Replace('\\', System.IO.Path.DirectorySeparatorChar) + bcadCuiName + ".cui";

			// GetLastWriteTime returns the earliest file time for a missing file rather than
			// throwing. A missing user copy therefore always looks older, and a missing installed
			// file never looks newer.
			DateTime installationCuiLast = System.IO.File.GetLastWriteTime(cuiInstallFilePath);
			DateTime loadedCuiLast = System.IO.File.GetLastWriteTime(cuiFilePath + ".cui");

			// 10.11.2020. optimized copy cui: check last write time - copy only if installation one is newer
			if (installationCuiLast > loadedCuiLast) {
				// The menu is unloaded before the copy so the loaded file can be replaced, then
				// loaded again from the same path.
				Autodesk.AutoCAD.ApplicationServices.Application.UnloadPartialMenu(cuiFilePath);
				CopyNewFiles(acadCuiName, bcadCuiName, cuiDirectory);
				Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu(cuiFilePath);
			}

			// Copy and load the menu again in case the user copy was deleted
			if (!System.IO.File.Exists(cuiFilePath + ".cui")) {
				// Runs when the time check did not copy, or when a copy error was swallowed and
				// the file is still missing.
				CopyNewFiles(acadCuiName, bcadCuiName, cuiDirectory);
				Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu(cuiFilePath);
			}


			// Runs even when nothing was copied, so a menu group the user removed is reloaded on
			// each start.
			if (!Autodesk.AutoCAD.ApplicationServices.Application.IsMenuGroupLoaded(cuiGroupName))
				Autodesk.AutoCAD.ApplicationServices.Application.LoadPartialMenu(cuiFilePath);
		}

		/// <summary>
		/// return full path to installation directory without ending backslash
		/// </summary>
		/// <returns></returns>
		private string GetSetupFolder() {
            // The result has no trailing separator, which is why every caller appends a resources
            // suffix that starts with a separator.
            return MiteroStaticWindowsAndVaribles.ProgramFilesDirectory() + @"\BrimeRix\ZenvaNexForBricsCAD.bundle".Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }

		// We need to copy cui and mnl files to user folder
		private void CopyNewFiles(string acadCuiName, string bcadCuiName, string path) {
			// Destination base path without an extension; each copy below appends its own
			// extension to it and to the source.
			string bcadCuiInstallFilePath = path + bcadCuiName;
			// CreateDirectory does nothing if the folder already exists, so it is safe to call
			// before every copy batch.
			System.IO.Directory.CreateDirectory(path);
			// 27.10.2020. Reverted to bundle due to access issues in ProgramFiles in Windows 7
			string acadSetupFolder = GetSetupFolder() + @"\Contents\Resources\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
			// Both setup folders resolve to the same resources directory, so acad- and bcad-named
			// sources differ only by file name.
			string bcadSetupFolder = GetSetupFolder() + @"\Contents\Resources\".Replace('\\', System.IO.Path.DirectorySeparatorChar);

			// Each copy overwrites its target and has its own catch, so a missing source such as
			// the _light.dll variant does not stop the .mnl copy.
			try {
				System.IO.File.Copy(bcadSetupFolder + bcadCuiName + ".cui", bcadCuiInstallFilePath + ".cui", true);
			} catch { }
			try {
				System.IO.File.Copy(acadSetupFolder + acadCuiName + ".dll", bcadCuiInstallFilePath + ".dll", true);
			} catch { }
			try {
				System.IO.File.Copy(acadSetupFolder + acadCuiName + "_light.dll", bcadCuiInstallFilePath + "_light.dll", true);
			} catch { }
			try {
				System.IO.File.Copy(acadSetupFolder + acadCuiName + ".mnl", bcadCuiInstallFilePath + ".mnl", true);
			} catch { }
		}

		/// <summary>
		/// Application wide termination.
		/// Should be used for deleting of variables and special input strings.
		/// </summary>
		public void Terminate () {

			// The shared static fields are cleared first, so code that reads them after this point
			// finds null.
			MiteroStaticWindowsAndVaribles._sTrafficReactors = null;
			MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings = null;
			MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates = null;

			// Unegistering Custom Entity
			RXClass entityClass = (RXClass)Autodesk.AutoCAD.Runtime.SystemObjects.ClassDictionary.At("ZenvaNexEntity");
			if (entityClass != null) {

				// Unlike Initialize, this uses a direct cast, so a manager that does not implement
				// IPropertyManager2 throws here instead of yielding null.
				Brimerix.OPM.IPropertyManager2 pm = (Brimerix.OPM.IPropertyManager2)Brimerix.OPM.xOPM.xGET_OPMPROPERTY_MANAGER(entityClass);

				// The same thirty property objects added in Initialize are removed, in a different
				// order from the one used to add them.
				pm.RemoveProperty(_entityNameProp);
				pm.RemoveProperty(_entityDescProp);
				pm.RemoveProperty(_entityVehicleName);
				pm.RemoveProperty(_envelopeColorProp);
				pm.RemoveProperty(_axleColorProp);
				pm.RemoveProperty(_vehicleColorProp);
				pm.RemoveProperty(_axlesTracesColorProp);
				pm.RemoveProperty(_entityHatchColor);
				pm.RemoveProperty(_entityShowEnvelope);
				pm.RemoveProperty(_entityShowRoute);
				pm.RemoveProperty(_entityShowAxlesTraces);
				pm.RemoveProperty(_entityShowHatch);
				pm.RemoveProperty(_entityHatchTransparency);
				pm.RemoveProperty(_entityHatchPattern);
				
				pm.RemoveProperty(_entityShowBuffer);
				pm.RemoveProperty(_entityBuffer);
				pm.RemoveProperty(_entityBufferColor);
				pm.RemoveProperty(_entityDisplayUnits);
				
				pm.RemoveProperty(_entityEnvelopeLType);
				pm.RemoveProperty(_axlesTracesLType);
				pm.RemoveProperty(_pathLType);
				pm.RemoveProperty(_envelopeSafetyBufferLType);

				pm.RemoveProperty(_extractEnvelopeProperty);
				pm.RemoveProperty(_extractEnvelopeBufferProperty);
				pm.RemoveProperty(_extractPathProperty);
				pm.RemoveProperty(_extractAxlesTracesProperty);
				pm.RemoveProperty(_extractHatchProperty);

				pm.RemoveProperty(_vehicleStart);
				pm.RemoveProperty(_vehicleEnd);
				pm.RemoveProperty(_vehicleDirchange);

			}

			// The fields are cleared outside the if, so they are reset even when the class lookup
			// fails and nothing was removed.
			_envelopeColorProp = null;
			_axleColorProp = null;
			_vehicleColorProp = null;
			_axlesTracesColorProp = null;
			_entityHatchColor = null;
			_entityNameProp = null;
			_entityDescProp = null;
			_entityShowEnvelope = null;
			_entityShowRoute = null;
			_entityShowAxlesTraces = null;
			_entityShowHatch = null;
			_entityHatchTransparency = null;
			_entityHatchPattern = null;
			_entityVehicleName = null;
			_entityShowBuffer = null;
			_entityBuffer = null;
			_entityBufferColor = null;
			_entityDisplayUnits = null;
			_entityEnvelopeLType = null;
			_axlesTracesLType = null;
			_pathLType = null;
			_envelopeSafetyBufferLType = null;

			_extractEnvelopeProperty = null;
			_extractEnvelopeBufferProperty = null;
			_extractPathProperty = null;
			_extractAxlesTracesProperty = null;
			_extractHatchProperty = null;

			_vehicleStart = null;
			_vehicleEnd = null;
			_vehicleDirchange = null;

			// Unregistering Custom graph
			RXClass graphClass = (RXClass)Autodesk.AutoCAD.Runtime.SystemObjects.ClassDictionary.At("ZenvaNexGraph");
			if (graphClass != null) {

				Brimerix.OPM.IPropertyManager2 gpm = (Brimerix.OPM.IPropertyManager2)Brimerix.OPM.xOPM.xGET_OPMPROPERTY_MANAGER(graphClass);

				// Removes the five graph properties that Initialize added to this manager.
				gpm.RemoveProperty(_graphOwnerName);
				gpm.RemoveProperty(_graphXScale);
				gpm.RemoveProperty(_graphYScale);
				gpm.RemoveProperty(_graphLabelsHeight);
				gpm.RemoveProperty(_graphColorProp);
			}
			// Cleared after the removal, because RemoveProperty needs the original references.
			_graphOwnerName = null;
			_graphXScale = null;
			_graphYScale = null;
			_graphLabelsHeight = null;
			_graphColorProp = null;


			// Unregistering profile style properties
			RXClass blockRefClass = (RXClass)Autodesk.AutoCAD.Runtime.SystemObjects.ClassDictionary.At("AcDbBlockReference");
			if (blockRefClass != null) {

				Brimerix.OPM.IPropertyManager2 tipm = (Brimerix.OPM.IPropertyManager2)Brimerix.OPM.xOPM.xGET_OPMPROPERTY_MANAGER(blockRefClass);

				// Removes the eight profile-style properties from the block reference manager.
				tipm.RemoveProperty(_profileGeneralShow);
				tipm.RemoveProperty(_profileAxlesShow);
				tipm.RemoveProperty(_profileSteeringShow);
				tipm.RemoveProperty(_profileCouplingsShow);

				tipm.RemoveProperty(_profileDimColor);
				tipm.RemoveProperty(_profileDimTxtSize);
				tipm.RemoveProperty(_profileTxtColor);
				tipm.RemoveProperty(_profileTxtSize);
			}

			// Cleared only after removal, like the entity and graph fields, so each RemoveProperty
			// call receives the instance that was registered.
			_profileGeneralShow = null;
			_profileAxlesShow = null;
			_profileSteeringShow = null;
			_profileCouplingsShow = null;

			_profileDimColor = null;
			_profileDimTxtSize = null;
			_profileTxtColor = null;
			_profileTxtSize = null;

			// Shutdown of the module that MiteroInitialize belongs to runs last, after all
			// property entries have been removed.
			MiteroInitialize.Terminate();
		}

		#endregion
	}
}
