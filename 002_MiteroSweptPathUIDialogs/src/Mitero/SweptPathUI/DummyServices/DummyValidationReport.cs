/*
 * Records one validation failure as a property name plus an error message; the constructor leaves
 * the two settings-type properties null until a caller assigns them.
 */
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.DummyServices
{
    class DummyValidationReport : IValidationReport
    {
        public DummyValidationReport(string propertyName,string errorMessage)
        {
            PropertyName = propertyName;
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }
        public string PropertyName { get; set; }
        public ISettingsData SettingsType { get; set; }
        public System.Type SettingsDataType { get; set; }

        
    }
}
