/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;

internal class DigitalEx
{
}
