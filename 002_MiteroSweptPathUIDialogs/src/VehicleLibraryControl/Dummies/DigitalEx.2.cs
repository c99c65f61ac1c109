/*
 * Declares an empty internal class that has no members or behaviour.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies
{
    internal class DigitalEx
    {
    }
}
