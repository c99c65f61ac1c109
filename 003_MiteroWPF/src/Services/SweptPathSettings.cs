using Mitero.WPF.Controls.Dialogs;
using Mitero.WPF.Controls.UserControls;
using System;
using System.Collections.Generic;

namespace Mitero.WPF.Services
{
    /// <summary>
    /// Manages settings related to dialogs within the Swept Path application.
    /// </summary>
    internal class SweptPathSettings
    {
        /// <summary>
        /// Gets or sets the list of dialog settings.
        /// </summary>
        public List<DialogSet> DialogSets { get; set; } = new List<DialogSet>();

        /// <summary>
        /// Retrieves the setting associated with a specified dialog.
        /// </summary>
        /// <typeparam name="T">The type of the MiteroUserControl associated with the dialog.</typeparam>
        /// <param name="dialog">The dialog whose settings are to be retrieved.</param>
        /// <returns>A <see cref="DialogSet"/> object containing the settings of the specified dialog if it has settings defined; otherwise, null.</returns>
        public DialogSet GetDialogSetting<T>(T dialog) where T : MiteroUserControl
        {
            // Content that is not a user control has no settings.
            if (dialog == null)
            {
                return null;
            }
            // The control's runtime type name doubles as a property name on the UI settings
            // object.
            string key = dialog.GetType().Name;
            // Content types without a matching settings property are neither restored nor saved.
            if (!SweptPathUISettings.Instance.HasProperty(key))
            {
                return null;
            }
            // A declared property that is still null yields a fresh set, so the first close can
            // populate and store it.
            return SweptPathUISettings.Instance.GetValue(key) ?? new DialogSet();
        }


        /// <summary>
        /// Updates the settings of a specified dialog and saves changes.
        /// </summary>
        /// <typeparam name="T">The type of the WindowDialog to update.</typeparam>
        /// <param name="dialog">The dialog whose settings are to be updated.</param>
        public void UpdateDialog<T>(T dialog) where T : WindowDialog
        {
            // Non-user-control content gives null here, for which the lookup returns no settings.
            var control = dialog.Content as MiteroUserControl;
            var dialogSet = GetDialogSetting(control);
            if (dialogSet == null)
            {
                return;
            }
            // Bounds are copied from the window before saving so the stored set reflects its size
            // at close.
            dialogSet.Initialize(dialog);
            SaveSettings(control.GetType().Name, dialogSet);
        }

        /// <summary>
        /// Saves the settings for a dialog to persistent storage using a specified key.
        /// </summary>
        /// <param name="key">The key under which to store the dialog settings.</param>
        /// <param name="value">The dialog settings to be saved.</param>
        private void SaveSettings(String key, DialogSet value)
        {
            try
            {
                // Assigning the property also raises SettingsChanged on the settings instance.
                SweptPathUISettings.Instance.SetValue(key, value);
            }
            catch (Exception)
            {
            }
        }
    }
}
