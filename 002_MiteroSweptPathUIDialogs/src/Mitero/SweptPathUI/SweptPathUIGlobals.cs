using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;

namespace Mitero.SweptPathUI
{
    /// <summary>
    /// Services and settings shared by all dialogs. The plug-in sets them before it opens a dialog;
    /// the library dialogs set LibService from the service they are given.
    /// </summary>
    public static class SweptPathUIGlobals
    {
        public static ILibraryService LibService { get; set; }

        public static ISweptSettingsService SweptSettingsService { get; set; }

        public static ISweptGeneralSettings SweptSettings { get; set; }

        /// <summary>
        /// The user's application data folder, the root of the default settings folders.
        /// </summary>
        public static string AppUserPath { get; } = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
    }
}
