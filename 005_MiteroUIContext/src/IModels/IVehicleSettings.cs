/*
 * Extends the ISettings container with a steering id and accessors for front axles and steering
 * data; IVehicle.GetSettings returns this type.
 */
using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using System.Collections.Generic;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Vehicle settings model.
    /// </summary>
    public interface IVehicleSettings:
        ISettings,
        IModel,
        IamCloned,
        IDialog
    {
        ulong SteeringId { get; set; }


        IEnumerable<IFrontAxlesData> GetFrontAxles();

        ISteeringData GetSteering();
    }
}
