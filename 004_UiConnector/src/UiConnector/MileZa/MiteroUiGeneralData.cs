/*
 * General settings for a vehicle unit: name, unit type, steering type and profile block, read from
 * the native vehicle. Two helpers convert steering type between its string and enum forms.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using VelvoTix;

namespace UiConnector.MileZa
{
    internal class MiteroUiGeneralData : MiteroUiVehicleSettingsBaseContext, IGeneralData
    {
        public MiteroUiGeneralData()
        {
            VehicleUnitName = string.Empty;
            UnitType = string.Empty;
            SteeringType = string.Empty;
            VehicleBlock = string.Empty;
        }

        /// <summary>
        /// Unlike the parameterless constructor, every string here comes from the native vehicle,
        /// with type and steering converted to their display strings.
        /// </summary>
        public MiteroUiGeneralData(MiteroVehicleMgd miteroVehicleMgd)
        {
            VehicleUnitName = miteroVehicleMgd.name();
            UnitType = MiteroUiUtils.StringFromType(miteroVehicleMgd.type());
            VehicleBlock = miteroVehicleMgd.profileBlockName();
            SteeringType = StringFromSteeringType(miteroVehicleMgd.steeringType());
        }

        public string SteeringType { get; set; }
        public string UnitType { get; set; }
        public string VehicleUnitName { get; set; }
        public string VehicleBlock { get; set; }

        /// <summary>
        /// Only an exact match with SteeringKind.FRONTAXLE gives eFrontSteering. Any other string,
        /// including an empty one or null, maps to eRearSteering.
        /// </summary>
        public static ESteeringType SteeringTypeFromString(string sType)
        {
            if (sType == SteeringKind.FRONTAXLE)
            {
                return ESteeringType.eFrontSteering;
            }
            else
            {
                return ESteeringType.eRearSteering;
            }
        }

        /// <summary>
        /// Every value other than eFrontSteering maps to SteeringKind.REALAXLE, so a round trip through
        /// both helpers can only yield eFrontSteering or eRearSteering.
        /// </summary>
        public static string StringFromSteeringType(ESteeringType sType)
        {
            return sType switch
            {
                ESteeringType.eFrontSteering => SteeringKind.FRONTAXLE,
                _ => SteeringKind.REALAXLE,
            };
        }

        public override void Remove()
        {
            LibService.RemoveGeneralData(Id);
        }
    }
}
