using System;

namespace Mitero.WPF.Services
{
    /// <summary>
    /// Manages UI settings for Swept Path, specifically related to dialog settings and sorting preferences.
    /// </summary>
    public class SweptPathUISettings : IDisposable
    {
        /// <summary>
        /// Instance of the SweptPathUISettings class.
        /// </summary>
        public static SweptPathUISettings Instance;

        /// <summary>
        /// Event triggered when settings are changed.
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Gets or sets the animation dialog settings.
        /// </summary>
        public DialogSet AnimationDialog { get; set; }

        /// <summary>
        /// Gets or sets the sorting order of the data, true for ascending, false for descending.
        /// </summary>
        public Boolean IsAscending { get; set; }

        /// <summary>
        /// Gets or sets the library info dialog settings.
        /// </summary>
        public DialogSet LibraryInfoDialog { get; set; }

        /// <summary>
        /// Gets or sets the simulation assistant dialog settings.
        /// </summary>
        public DialogSet SimulationAssistantDialog { get; set; }

        /// <summary>
        /// Gets or sets the simulation navigator dialog settings.
        /// </summary>
        public DialogSet SimulationNavigatorDialog { get; set; }

        /// <summary>
        /// Gets or sets the name of the column used for sorting.
        /// </summary>
        public String SortColumnName { get; set; }

        /// <summary>
        /// Gets or sets the Swept settings dialog settings.
        /// </summary>
        public DialogSet SweptSettingsDialog { get; set; }

        /// <summary>
        /// Gets or sets the template settings dialog settings.
        /// </summary>
        public DialogSet TemplateSettingsDialog { get; set; }

        /// <summary>
        /// Gets or sets the vehicle information dialog settings.
        /// </summary>
        public DialogSet VehicleInformationDialog { get; set; }

        /// <summary>
        /// Gets or sets the vehicle library dialog settings.
        /// </summary>
        public DialogSet VehicleLibraryDialog { get; set; }

        /// <summary>
        /// Gets or sets the vehicle settings dialog settings.
        /// </summary>
        public DialogSet VehicleSettingsDialog { get; set; }

        /// <summary>
        /// Retrieves the value associated with a setting key.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <returns>The DialogSet if found; otherwise, null.</returns>
        public DialogSet GetValue(String key)
        {
            return Instance.GetType().GetProperty(key)?.GetValue(this) as DialogSet;
        }

        /// <summary>
        /// Checks if a property exists in the class.
        /// </summary>
        /// <param name="key">The property name.</param>
        /// <returns>True if the property exists; otherwise, false.</returns>
        public Boolean HasProperty(String key)
        {
            return Instance.GetType().GetProperty(key) != null;
        }

        /// <summary>
        /// Sets the value for a setting key and invokes the SettingsChanged event.
        /// </summary>
        /// <param name="key">The setting key.</param>
        /// <param name="value">The new DialogSet value.</param>
        public void SetValue(String key, DialogSet value)
        {
            Instance.GetType().GetProperty(key).SetValue(Instance, value);
            this.SettingsChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Disposes resources used by the SweptPathUISettings instance.
        /// </summary>
        public void Dispose()
        {
            SettingsChanged = null;
            Instance = null;
        }
    }
}
