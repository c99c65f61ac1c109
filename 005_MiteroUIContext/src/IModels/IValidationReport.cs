/*
 * A validation failure record; ISettingsData.Validate returns a sequence of these.
 */
using System;

namespace Mitero.UIContext.IModels
{
    public interface IValidationReport
    {
        string ErrorMessage {  get; set; }

        string PropertyName { get; set; }

        Type SettingsDataType { get; set; }
    }
}
