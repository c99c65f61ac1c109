/*
 * Names three error categories: steering, general and body.
 */
using Mitero.Translations;
using static System.Net.Mime.MediaTypeNames;

namespace UiConnector.MileZa
{
    public enum EErrorType
    {
        eSteeringType,
        eGeneralType,
        eBodyType,
    }
}
