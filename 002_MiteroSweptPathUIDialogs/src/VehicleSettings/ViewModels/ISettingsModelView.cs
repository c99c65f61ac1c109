/*
 * Defines one interface that pairs a writable initialization flag with a method that refreshes
 * values.
 */

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels
{
    internal interface ISettingsModelView 
    {
        /// <summary>
        /// The setter is part of the contract, so any caller holding the interface can change the
        /// flag.
        /// </summary>
        bool IsInitialized { get; set; }
        void UpdateValues();
    }
}
