using Newtonsoft.Json;
using System;

namespace BrimeRix.Sweptpath;

// DEMANDE-19 - GET FROM MiteroToolkitBuild.json IN ZenvaNexForBricsCAD.bundle/Contents/Resources
internal class MiteroBuildInfo
{
    public int Version;
    public int Subversion;
    public int Build;
    public string Brand;
}

/// <summary>
/// Build version and brand, read once when the class is first used, plus the install and user
/// folder paths.
/// </summary>
public static class MiteroSetupUtils
{    
    #region CONSTRUCTOR
    public static int Version;
    public static int Subversion;
    public static int Build;
    public static string Brand;
    /// <summary>
    /// Lit les infos stockées dans le fichier "installées" par le Mitero SweptPath installer.
    /// </summary>
    static MiteroSetupUtils()
    {
        // When the build file cannot be parsed, fixed defaults of 2020.0.0 and "MITERO" are used
        // instead.
        MiteroBuildInfo buildInfo = LoadBuildInfo();
        if(buildInfo==null)
        {
            Version = 2020;
            Subversion = 0;
            Build = 0;
            Brand = "MITERO";
        }
        else
        {
            Version = buildInfo.Version;
            Subversion = buildInfo.Subversion;
            Build = buildInfo.Build;
            Brand = buildInfo.Brand;
        }
    }
    private static MiteroBuildInfo LoadBuildInfo() // FROM BUNDLE : MiteroToolkitBuild.json
    {
        MiteroBuildInfo buildInfo = new();
        string path = ResourcesFolder + "\\MiteroToolkitBuild.json".Replace('\\', System.IO.Path.DirectorySeparatorChar);
        // A missing file only shows a message. Reading it next then throws, and that catch returns
        // null.
        if (!System.IO.File.Exists(path))
        {
             System.Windows.Forms.MessageBox.Show("Missing file:" + path);
        }
        try
        {
            // When the file holds the JSON literal null, null is returned without any message.
            buildInfo = JsonConvert.DeserializeObject<MiteroBuildInfo>(System.IO.File.ReadAllText(path));
        }
        catch
        {
            System.Windows.Forms.MessageBox.Show("Wrong syntax in configuration file" + path);            
            return null;
        }
        return buildInfo;
    }
    #endregion
    #region BUNDLE FOLDERS
    /// <summary>
    /// absolute path to the application folder where the platform-specific resources
    /// and executables are stored
    /// </summary>
    public static string BundleFolder
    {
        get
        {
            string folder;
            // The path is fixed under Program Files (or what stands for it, see
            // MiteroStaticWindowsAndVaribles.ProgramFilesDirectory), so it is correct only when the
            // bundle is installed in that location.
            folder = MiteroStaticWindowsAndVaribles.ProgramFilesDirectory();
            folder += @"\BrimeRix\ZenvaNexForBricsCAD.bundle".Replace('\\', System.IO.Path.DirectorySeparatorChar);
            return folder;
        }
    }
    /// <summary>
    /// Absolute path to the resources folder
    /// </summary>
    public static string ResourcesFolder
    {
        get
        {
            return BundleFolder + @"\Contents\Resources".Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }
    }
    /// <summary>
    /// Absolute path language folder for localisation
    /// </summary>
    public static string LanguageFolder
    {
        get
        {
            return ResourcesFolder + @"\Language".Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }
    }
    #endregion
    #region `USER' FOLDERS
    public static string MiteroAppdataFolder
    {
        get
        {
            string folder;

            // The per-user roaming application-data folder, which is not created here.
            folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            folder += @"\BrimeRix".Replace('\\', System.IO.Path.DirectorySeparatorChar);
            return folder;
        }
    }
    #endregion
}
