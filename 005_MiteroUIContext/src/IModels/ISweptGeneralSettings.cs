using System;
using System.Collections.Generic;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Global add-in settings: library and settings folders, default vehicle and the selected
    /// template.
    /// </summary>
    public interface ISweptGeneralSettings
    {
        string BlocksLibDirectory { get; set; }

        string SettingsDirectory { get; set; }

        string VehicleLibDirectory { get; set; }

        ulong DefaultVehicleId { get; set; }

        /// <summary>
        /// Id of the template from the collection below that is currently in use.
        /// </summary>
        ulong SelectedTemplateId { get; set; }

        int Version { get; set; }

        /// <summary>
        /// Adds a template; the parameter name suggests passing a clone rather than a stored one.
        /// </summary>
        void AddTemplate(ISweptTemplateSetttings clonedVersion);

        ISweptTemplateSetttings GetTemplate(ulong id);

        List<ISweptTemplateSetttings> GetTemplates();

        void RemoveTemplate(ISweptTemplateSetttings template);

        /// <summary>
        /// Returns empty string if succsses, otherwise error message. 
        /// </summary>
        string ValidateBlocksLibPath(string newVehicleLibPath);

        /// <summary>
        /// Returns empty string if succsses, otherwise error message. 
        /// </summary>
        string ValidateSettingsPath(string newSettingsPath);

        /// <summary>
        /// Returns empty string if succsses, otherwise error message. 
        /// </summary>
        string ValidateVehicleLibPath(string newVehicleLibPath);
    }
}
