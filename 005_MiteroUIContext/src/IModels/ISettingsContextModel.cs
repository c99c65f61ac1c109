/*
 * Read-only bundle of one settings object with its sub-objects (couplings, general, steering,
 * body, and the front and rear axle lists), plus a settable vehicle unit.
 * ISettings.ReCalculateSettings and the IVehicleBodyData style actions take arrays of these.
 */
using Mitero.UIContext.IDialogs;
using System.Collections.Generic;

namespace Mitero.UIContext.IModels
{
    public interface ISettingsContextModel
    {
        /// <summary>
        /// Original id of settings context.
        /// </summary>
        ulong OriginalId { get; }

        ISettings Settings { get; }

        ICouplingsData CouplingsData { get; }

        List<IFrontAxlesData> FrontAxleData { get; }

        IGeneralData GeneralData { get; }

        List<IRearAxlesData> RearAxleData { get; }

        ISteeringData SteeringData { get; }

        IVehicleBodyData VehicleBodyData { get; }

        IVehicleUnit VehicleUnit { get; set; }
    }
}
