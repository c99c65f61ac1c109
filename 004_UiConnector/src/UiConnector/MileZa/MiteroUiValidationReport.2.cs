/*
 * Plain data holder for one validation finding: message, property name and settings type.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using System;

namespace UiConnector.MileZa
{
    internal class MiteroUiValidationReport : IValidationReport
    {
        public string ErrorMessage { get; set; }
        public string PropertyName { get; set; }
        public Type SettingsDataType { get; set; }
    }
}
