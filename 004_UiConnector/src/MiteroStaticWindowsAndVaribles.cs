using System;
using System.Collections.Generic;
using Mitero.UIContext.IDialogs;
using Mitero.WPF.Controls.Dialogs;
using Autodesk.AutoCAD.DatabaseServices;
using UiConnector;
using UiConnector.Reactors;
using UiConnector.Settings;

/// <summary>
/// Mitero statics
/// </summary>
public static class MiteroStaticWindowsAndVaribles
{
    #region Current User Settings Directories

    /// Mitero Swept Path Directory in Environment.SpecialFolder.ApplicationData store CurrentUser Settings.
    /// @return The directory.
    internal static String ZenvaNexDirectory() => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + ZenvaNexDir;

    #endregion

    #region Root Directories

    /// Mitero Swept Path Bundle Directory in Environment.SpecialFolder.ProgramFiles.
    /// @return The directory.
    internal static String ZenvaNexBundleDirectory() => ProgramFilesDirectory() + @"\BrimeRix\ZenvaNexForBricsCAD.bundle\".Replace('\\', System.IO.Path.DirectorySeparatorChar);

    /// The programs folder (Environment.SpecialFolder.ProgramFiles); where the system has none (Mono on
    /// Linux), the plug-in's own folder, beside which the build puts the bundle's shipped files.
    /// The folder names below are written with backslashes and take the system's separator.
    /// @return The directory.
    internal static String ProgramFilesDirectory()
    {
        String folder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        return folder.Length > 0 ? folder : System.IO.Path.GetDirectoryName(typeof(MiteroStaticWindowsAndVaribles).Assembly.Location);
    }

    /// Mitero Swept Path Resources Directory in the bundle directory.
    /// @return The directory.
    internal static String ZenvaNexResourcesDirectory() => ZenvaNexBundleDirectory() + ZenvaNexResourcesDir;

    /// Mitero Swept Path UI settings Directory in Environment.SpecialFolder.ApplicationData.
    /// @return The directory.
    internal static String ZenvaNexUISettingsDirectory() => ZenvaNexDirectory() + ZenvaNexUISettingsDir;

    /// Mitero Swept Path Library Directory.
    /// @return The directory.
    internal static String ZenvaNexLibraryDirectory() => ZenvaNexDirectory() + ZenvaNexLibraryDir;

    #endregion

    #region Root Files

    /// Mitero Swept Path Paths Settings File.
    /// @return The file path.
    internal static String GeneralSettingsPathsFilePath() => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + ZenvaNexDir + ZenvaNexFilesPreffix + "."
        + ZenvaNexPathsFileName;

    #endregion

    #region Folder Directory

    #region Current User Folders

    /// Mitero Swept Path Settings Directory in Environment.SpecialFolder.ApplicationData.
    /// @return The directory.
    internal static String ZenvaNexSettingsDirectory() => ZenvaNexDirectory() + ZenvaNexSettingsDir;

    #endregion

    #region Roots folder

    /// Mitero Swept Path Language Files Directory.
    /// @return The directory.
    internal static String ZenvaNexLanguageDirectory() => ZenvaNexResourcesDirectory() + ZenvaNexLanguageDir;

    /// Mitero Swept Path Reports Directory.
    /// @return The directory.
    internal static String ZenvaNexReportsDirectory() => ZenvaNexDirectory() + ZenvaNexReportsDir;

    /// Mitero Swept Path Clash Markers Directory.
    /// @return The directory.
    internal static String ZenvaNexClashMarkerDirectory() => ZenvaNexDirectory() + ZenvaNexClashMarkerDir;

    #endregion

    #endregion

    #region Main Settings Templates Fules

    /// Creates General export settings template file name.
    /// @return The settings template file name
    internal static String GeneralSettingsTemplateFileName(String templateName) => SettingsTemplatePreffix() + templateName;

    /// Gets Swetp Path files prefix
    /// @return Swetp Path files prefix
    internal static String SettingsTemplatePreffix() => ZenvaNexFilesPreffix + ".";

    #endregion

    #region Varaibles

    //Current User Folders
    private static readonly String ZenvaNexDir = @"\BrimeRix\SweptPath\".Replace('\\', System.IO.Path.DirectorySeparatorChar);

    /// <summary>
    /// Prefix and paths file name combine as prefix + "." + name, giving
    /// "MITERO_SweptPath.PathsSettings" in the per-user folder.
    /// </summary>
    private static readonly String ZenvaNexFilesPreffix = "MITERO_SweptPath";
    /// <summary>
    /// Only used by GeneralSettingsPathsFilePath, which rebuilds the per-user folder inline rather
    /// than calling ZenvaNexDirectory, so both must keep the same root.
    /// </summary>
    private static readonly String ZenvaNexPathsFileName = "PathsSettings";
    /// <summary>
    /// The reports directory resolves to this "Blocks" folder, so report files share it with
    /// anything else stored under that name.
    /// </summary>
    private static readonly String ZenvaNexReportsDir = @"Blocks\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
    /// <summary>
    /// Every sub-folder value ends with a backslash and carries no leading one, because callers
    /// append names directly to the root, which already ends with a backslash.
    /// </summary>
    private static readonly String ZenvaNexLibraryDir = @"Library\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
    /// <summary>
    /// Settings, UI settings, library, reports and clash markers all hang off the per-user root;
    /// dropping a trailing backslash would merge the folder name into the next segment.
    /// </summary>
    private static readonly String ZenvaNexSettingsDir = @"Settings\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
    private static readonly String ZenvaNexUISettingsDir = @"UISettings\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
    /// <summary>
    /// The language folder lives under the install bundle's resources, not the per-user root, so it
    /// is read from the installation location.
    /// </summary>
    private static readonly String ZenvaNexLanguageDir = @"Language\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
    private static readonly String ZenvaNexClashMarkerDir = @"ClashMarkers\".Replace('\\', System.IO.Path.DirectorySeparatorChar);
    /// <summary>
    /// Two levels deep below the bundle folder; the language path is bundle + "Contents\Resources\"
    /// + "Language\".
    /// </summary>
    private static readonly String ZenvaNexResourcesDir = @"Contents\Resources\".Replace('\\', System.IO.Path.DirectorySeparatorChar);

    /// Opm Category Id.
    public static readonly Int32 OpmCategoryId = 100000;

    /// Vehicle Category Id.
    public static readonly Int32 OpmCategoryVehicleId = OpmCategoryId + 1;

    /// Path Category Id.
    public static readonly Int32 OpmCategoryPathId = OpmCategoryId + 2;

    /// Envelope Category Id.
    public static readonly Int32 OpmCategoryEnvelopeId = OpmCategoryId + 3;

    /// Envelope Buffer Category Id.
    public static readonly Int32 OpmCategoryEnvelopeBufferId = OpmCategoryId + 4;

    /// Axle Traces Category Id.
    public static readonly Int32 OpmCategoryAxleTracesId = OpmCategoryId + 5;

    /// Hatch Category Id.
    public static readonly Int32 OpmCategoryHatchId = OpmCategoryId + 6;

    /// Graph Category Id.
    public static readonly Int32 OpmCategoryGraphId = OpmCategoryId + 7;

    /// Profile Category Id.
    public static readonly Int32 OpmCategoryProfileId = OpmCategoryId + 8;

    /// Marker For a solids that made by the profile editor.
    public readonly static String MiteroSpDCTProfileMarker = "MiteroSpProfileMarker";

    /// The vehicel Id of the profile
    public readonly static String MiteroSpDCTProfileVehicleId = "MiteroSpVehicleId";

    /// The Clash marker metric
    public readonly static String MiteroSpClashMarkerMetric = "MiteroSpClashMarker_metric";

    /// The Clash marker imperial
    public readonly static String MiteroSpClashMarkerImperial = "MiteroSpClashMarker_imperial";

    /// The global paths settings
    internal static ZenvaNexGlobalPathsSettings _sZenvaNexGlobalPathsSettings = null;

    /// The global settings templates
    internal static ZenvaNexGlobalSettingsTemplates _sZenvaNexGlobalTemplates = null;

    /// _sTrafficReactors
    internal static ZenvaNexRector _sTrafficReactors = null;

    /// Library Dialog
    internal static WindowDialog LibraryDialog { get => WpfWindows.LibraryDialog; set => WpfWindows.LibraryDialog = value; }

    /// NavigatorContextMenu Dialog
    internal static WindowDialog NavigatorDialog { get => WpfWindows.NavigatorDialog; set => WpfWindows.NavigatorDialog = value; }

    /// NavigatorContextMenu context
    internal static UiConnector.MileZa.MiteroUiNavigatorContext NavigatorContext { get; set; } = null;

    /// The AnimationMenuDialog windows dialogs (WindowDialog values), kept as objects so that the
    /// registry can be asked and cleared where WPF can't load (Mono)
    internal static Dictionary<ObjectId, object> AnimationDialogs { get; set; } = new Dictionary<ObjectId, object>();

    /// The Simulation dialog (a WindowDialog), kept as an object for the same reason
    internal static object SimulationDialog { get; set; } = null;

    /// The windows themselves are kept apart, so that this class loads where WPF can't (Mono):
    /// a class with a field of a WPF type fails to load there as a whole.
    internal static class WpfWindows
    {
        internal static WindowDialog LibraryDialog = null;
        internal static WindowDialog NavigatorDialog = null;
    }

    /// The Simulation context
    internal static MiteroUiSimulationAssistantContext SimulationContext { get; set; } = null;

    // If the demo mode was called at the current
    internal static bool IsDemoModeCalled = false;

    /// The default steering angle, for custom steering vehicles
    internal readonly static Double DefaultSteeringAngle = 30;

    /// <summary>
    /// Coarser tolerance for interactive jig input, a thousand times looser than Epsilon.
    /// </summary>
    internal readonly static Double JigEpsilon = 0.001;

    /// <summary>
    /// Matches the default eps of AlmostEqualTo, so passing it explicitly gives the same result.
    /// </summary>
    internal readonly static Double Epsilon = 0.000001;

    #endregion
}
