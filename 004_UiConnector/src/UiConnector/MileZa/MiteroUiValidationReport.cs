/*
 * Defines error categories and a report that holds a message, the name of the property involved
 * and the type of the settings data it concerns.
 */
using Mitero.UIContext.IModels;
using System;

namespace UiConnector.MileZa
{
    public enum EErrorType
    {
        eSteeringType,
        eGeneralType,
        eBodyType,
    }

    internal class MiteroUiValidationReport : IValidationReport
    {
        public string ErrorMessage { get; set; }

        public string PropertyName { get; set; }

        public Type SettingsDataType { get; set; }

    }
}
