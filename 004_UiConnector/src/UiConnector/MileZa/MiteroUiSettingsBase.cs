/*
 * Base for vehicle-unit settings that keeps derived values in step with the vehicle model. The
 * constructor records the ids of the general, body and coupling data records, and subclasses
 * supply the objects behind them. ReCalculateSettings turns the full set of unit contexts into a
 * library vehicle composition and finds this unit's position by OriginalId. It then writes back
 * the effective wheelbase and, for the leading unit, the steering angle and turning radii.
 */
using Mitero.UIContext.IModels;
using VelvoTix;
using System.Collections.Generic;
using System.Linq;
using UiConnector.NorbeLio;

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

        /// <summary>
        /// Returns without change when there are no contexts or when LibService is not a
        /// MiteroUiLibraryService. A single index addresses both the composition list and the
        /// contexts array, so the two must be in the same order.
        /// </summary>
        public void ReCalculateSettings(ISettingsContextModel[] contexts)
        {
            if (contexts.Count() == 0 || LibService == null || !(LibService is MiteroUiLibraryService))
            {
                return;
            }

            MiteroVehicleMgd miteroVehicleMgd = new MiteroVehicleMgd();
            (LibService as MiteroUiLibraryService).FromUiToDbVehicleComposition(null, miteroVehicleMgd, null, contexts);

            using (MiteroDynamicVehicleMgd miteroDynamicVehicleMgd = new MiteroDynamicVehicleMgd(miteroVehicleMgd))
            {
                // Gives -1 when no context has an OriginalId equal to Id, and then nothing is
                // written.
                int vehicleIndex = contexts.ToList().IndexOf(contexts.FirstOrDefault(o => o.OriginalId == Id));
                if (vehicleIndex > -1)
                {
                    // Update effective wheelbase.
                    List<MiteroVehicleMgd> vehicles = miteroVehicleMgd.vehicleComposition();
                   
                    // i stops at the index of the first fixed axle, or at the axle count when no
                    // axle is fixed. Example: three axles with axle 1 fixed give i = 1, so the
                    // wheelbase is copied; with no fixed axle i = 3 and the copy is skipped.
                    int i = 0;
                    for (; i < vehicles[vehicleIndex].rearAxles().axlesCount(); i++)
                    {
                        if (vehicles[vehicleIndex].rearAxles().axleAt(i).isFixedAxle())
                        {
                            break;
                        }
                    }

                    if (i < vehicles[vehicleIndex].rearAxles().axlesCount())
                    {
                        if (contexts[vehicleIndex].RearAxleData != null && contexts[vehicleIndex].RearAxleData.Count() > 0)
                        {
                            contexts[vehicleIndex].RearAxleData.First().EffectiveWheelBase = vehicles[vehicleIndex].wheelbase();
                        }                      
                    }

                    // Update steering                   
                    if (vehicleIndex == 0)
                    {
                        // Only the first unit gets steering values. The bicycle wheel angle is set
                        // to the maximum first, so the radius and angle queries below read the
                        // model at full lock.
                        miteroDynamicVehicleMgd.setBicycleWheelAngle(miteroVehicleMgd.maxSteeringAngle());
                        // Each value is recomputed unless AngleFrom names it as the user's source;
                        // when CalculateMaxSteeringAngle is set, all three are recomputed. The
                        // wheel angle is converted to degrees, and the radii keep the model's
                        // units.
                        if (contexts[vehicleIndex].SteeringData.AngleFrom != Mitero.UIContext.Enums.AngleFrom.MAXIMUMWHEELANGLE || contexts[vehicleIndex].SteeringData.CalculateMaxSteeringAngle)
                        {
                            contexts[vehicleIndex].SteeringData.MaxWheelAngle = VelvoTix.MiteroUtils.ToDegrees(miteroDynamicVehicleMgd.radiusOrAngle(ECalculatedRadiusOrAngle.eMinimum, false));
                        }

                        if (contexts[vehicleIndex].SteeringData.AngleFrom != Mitero.UIContext.Enums.AngleFrom.CURBTOCURBRADIUS || contexts[vehicleIndex].SteeringData.CalculateMaxSteeringAngle)
                        {
                            contexts[vehicleIndex].SteeringData.CurbToCurbRadius = miteroDynamicVehicleMgd.radiusOrAngle(ECalculatedRadiusOrAngle.eCurbToCurb, true);
                        }

                        if (contexts[vehicleIndex].SteeringData.AngleFrom != Mitero.UIContext.Enums.AngleFrom.WALLTOWALLRADIUS || contexts[vehicleIndex].SteeringData.CalculateMaxSteeringAngle)
                        {
                            contexts[vehicleIndex].SteeringData.WallToWallRadius = miteroDynamicVehicleMgd.radiusOrAngle(ECalculatedRadiusOrAngle.eWallToWall, true);
                        }

                        // When the maximum angle is not calculated, it is refreshed in degrees
                        // from the composition's maxSteeringAngle.
                        if (!contexts[vehicleIndex].SteeringData.CalculateMaxSteeringAngle)
                        {
                            contexts[vehicleIndex].SteeringData.SetMaxSteeringAngle(VelvoTix.MiteroUtils.ToDegrees(miteroVehicleMgd.maxSteeringAngle()));
                        }
                    }
                }
            }
        }
    }
}
