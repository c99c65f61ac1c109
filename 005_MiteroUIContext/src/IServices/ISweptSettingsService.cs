/*
 * Declares the contract for swept-path UI settings. It saves any settings object under a file name
 * and loads it back as a requested type. It also supplies drawing lists such as blocks, layers,
 * line types, hatches and index colors. UIDialog opens a WPF window against a native parent
 * handle.
 */
using Mitero.Shared.Langs;
using Mitero.UIContext.IModels;

namespace Mitero.UIContext.IServices
{
    public interface ISweptSettingsService
    {
        bool SaveUISettings(object settingsObject, string fileName);
        /// <summary>
        /// Because the return is T?, callers must handle a null result.
        /// </summary>
        T? LoadUISettings<T>(string fileName);
        List<string> GetBlocks();
        List<string> GetDrawingUnits(bool metric);
        List<string> GetHashes();
        List<IColorIndex> GetIndexColors();
        ITranslator GetLanguageTranslator();
        List<string> GetLineTypes();
        List<string> GetLayers();
        ISweptGeneralSettings GetSweptSettings();
        ISweptGeneralSettings Load();
        void Save();
        IColorIndex? SelectColor();
        void DisplayIsDemoDialog();
    }
    public interface UIDialog
    {
        /// <summary>
        /// Returns a nullable bool, the same result shape as WPF's Window.ShowDialog.
        /// </summary>
        bool? OpenDialog(IntPtr parentwindow, System.Windows.Window win);
    }
}
