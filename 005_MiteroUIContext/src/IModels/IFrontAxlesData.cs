using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// A front (steered) axle of a vehicle; the rear axle's counterpart without the trailer link.
    /// </summary>
    public interface IFrontAxlesData:
        IAxleData,
        ISettingsData,
        IModel,
        IamCloned
    {
    }
}
