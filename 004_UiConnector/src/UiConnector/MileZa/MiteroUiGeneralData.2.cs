/*
 * General data of a vehicle unit for the UI, copied from a MiteroVehicleMgd, with helpers that
 * convert the steering type between the enum and its string form.
 */
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using VelvoTix;
using LanbeTo;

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

        public override void Remove()
        {
            LibService.RemoveGeneralData(Id);
        }

        /// <summary>
        /// Only SteeringKind.FRONTAXLE maps to front-axle steering; any other string, including
        /// empty or null, gives KESTRearAxleSteered.
        /// </summary>
        public static ESteeringType SteeringTypeFromString(string sType)
        {
            return sType == SteeringKind.FRONTAXLE ?
                   ESteeringType.KESTFrontAxleSteered :
                   ESteeringType.KESTRearAxleSteered;
        }

        /// <summary>
        /// Any enum value other than KESTFrontAxleSteered becomes SteeringKind.REALAXLE, so a round
        /// trip through both helpers keeps only the front-or-rear distinction.
        /// </summary>
        public static string StringFromSteeringType(ESteeringType sType)
        {
            return (sType == ESteeringType.KESTFrontAxleSteered ? SteeringKind.FRONTAXLE : SteeringKind.REALAXLE);
        }
    }
}
