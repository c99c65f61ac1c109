/*
 * Base for vehicle settings that hold the ids of the general data, vehicle body and couplings
 * records; derived classes resolve those ids into objects. ReCalculateSettings sends the UI
 * contexts through the library service into a vehicle composition and builds a dynamic vehicle
 * from it. It then writes the derived values back into the context whose OriginalId matches this
 * object's Id: the effective wheelbase, and for the first unit only, the steering values.
 */
using Mitero.UIContext.IModels;

using VelvoTix;

using System.Collections.Generic;
using System.Linq;

using UiConnector.NorbeLio;

using static VelvoTix.ZenvaNexEntityMgd;

namespace UiConnector.MileZa
{
    internal abstract class MiteroUiSettingsBase : MiteroUiVehicleSettingsBaseContext
    {
        public abstract IEnumerable<IRearAxlesData> GetRearAxles();
        public abstract ICouplingsData GetCouplings();
        public abstract IGeneralData GetGeneralData();
        public abstract IVehicleBodyData GetVehicleBody();
        public MiteroUiSettingsBase(ulong generalData, ulong vehicleBody, ulong couplings) 
        {
            GeneralDataId = generalData;
            VehicleBodyDataId = vehicleBody;
            CouplingsDataId = couplings;
        }
        public ulong CouplingsDataId { get; set; }
        public ulong GeneralDataId { get; set; }
        public ulong VehicleBodyDataId { get; set; }

        public void ReCalculateSettings(ISettingsContextModel[] contexts)
        {
            // Does nothing when there are no contexts or the service is not a
            // MiteroUiLibraryService, since the conversion below needs that concrete type.
            if (contexts.Count() == 0 || LibService == null || !(LibService as MiteroUiLibraryService != null))
                return;

            // Starts empty; FromUiToDbVehicleComposition fills it from the contexts through its
            // vehicle parameter.
            var collection = new MiteroVehicleMgd();
            (LibService as MiteroUiLibraryService).FromUiToDbVehicleComposition(collection: null, vehicle: collection, sweptPathEntity: null, contexts);

            // The dynamic vehicle is disposed when the block ends, so every value that needs it is
            // read inside.
            using (var dynamicVehicle = new MiteroDynamicVehicleMgd(collection))
            {
                // Finds which context belongs to this settings object; FirstOrDefault gives null
                // when none matches, and IndexOf(null) then returns -1. The same index is used on
                // the composition, so the contexts and vehicleComposition() must be in the same
                // order. Example: contexts [tractor, trailer], and Id matches the trailer, so i =
                // 1.
                var i = contexts.ToList().IndexOf(contexts.FirstOrDefault(o => o.OriginalId == Id));
                if (i > -1)
                {
                    var vehList = collection.vehicleComposition();
                    //find the first suitable axle
                    var k = 0;
                    // Leaves k equal to axlesCount() when no axle is fixed, which the next check
                    // reads as "none found".
                    for(; k < vehList[i].rearAxles().axlesCount(); k++)
                    {
                      if (vehList[i].rearAxles().axleAt(k).isFixedAxle())
                      {
                            break;
                      }   
                    }
          
                    // The wheelbase is written only when a fixed axle exists and the context has
                    // at least one rear axle entry, and then only into the first entry.
                    if (k < vehList[i].rearAxles().axlesCount() && contexts[i].RearAxleData != null && contexts[i].RearAxleData.Count > 0)
                    {                   
                        contexts[i].RearAxleData.First().EffectiveWheelBase = vehList[i].wheelbase();
                    }

                    // Steering values are recalculated only for the first unit of the composition.
                    if (i == 0)
                    {
                        // The wheel angle must be set before radiusOrAngle is read, because the
                        // three results below come from it.
                        dynamicVehicle.setBicycleWheelAngle(collection.maxSteeringAngle());
                        // Each value is recomputed unless it is the one the user picked as the
                        // source in AngleFrom; CalculateMaxSteeringAngle forces all three.
                        // Example: AngleFrom CURBTOCURBRADIUS with the flag false, so
                        // MaxWheelAngle and WallToWallRadius are recomputed and CurbToCurbRadius
                        // keeps the user's value.
                        if (contexts[i].SteeringData.AngleFrom != Mitero.UIContext.Enums.AngleFrom.MAXIMUMWHEELANGLE || contexts[i].SteeringData.CalculateMaxSteeringAngle)
                            contexts[i].SteeringData.MaxWheelAngle = MiteroUtils.ToDegrees(dynamicVehicle.radiusOrAngle(ECalculatedRadiusOrAngle.eMaxCurvatureTheta, calculateToDegrees:false));

                        if (contexts[i].SteeringData.AngleFrom != Mitero.UIContext.Enums.AngleFrom.CURBTOCURBRADIUS || contexts[i].SteeringData.CalculateMaxSteeringAngle)
                            contexts[i].SteeringData.CurbToCurbRadius = dynamicVehicle.radiusOrAngle(ECalculatedRadiusOrAngle.eMaxCurbRadius, calculateToDegrees: true); // inner curb radius

                        if (contexts[i].SteeringData.AngleFrom != Mitero.UIContext.Enums.AngleFrom.WALLTOWALLRADIUS || contexts[i].SteeringData.CalculateMaxSteeringAngle)
                            contexts[i].SteeringData.WallToWallRadius = dynamicVehicle.radiusOrAngle(ECalculatedRadiusOrAngle.eMinTurnRadius, calculateToDegrees: true); // inner wallradius

                        // With the flag false, MaximumSteeringAngle is taken from the composition,
                        // converted to degrees.
                        if (!contexts[i].SteeringData.CalculateMaxSteeringAngle)
                            contexts[i].SteeringData.SetMaxSteeringAngle(MiteroUtils.ToDegrees(collection.maxSteeringAngle()));
                    }
                }
            }
        }

    }
}
