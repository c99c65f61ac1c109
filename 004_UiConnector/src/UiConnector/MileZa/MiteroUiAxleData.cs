/*
 * Wraps a managed axle object as UI-side axle data. The protected constructor fills neutral
 * defaults, while the public constructor copies id, name, axle kind, offset and the first wheel's
 * tyre size from the axle. The front and rear subclasses differ in which removal call they make
 * with the inherited Id, and the rear one also reads a wheelbase from the axle's grandparent. The
 * static helpers convert between the fixed flag and the AxleKind strings shared by the UI.
 */
using VelvoTix;
using System;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;

namespace UiConnector.MileZa
{
    abstract class MiteroUiAxleData : MiteroUiVehicleSettingsBaseContext
    {


         protected MiteroUiAxleData()
        {
            AxleType = String.Empty;
            Wheels = 1;
            WheelTrack = 0;
            TyerDiameter = 0;
            TyerWidth = 0;
            OffsetFromPreviousAxle = 0;
        }
        public MiteroUiAxleData(MiteroAxleMgd miteroAxleMgd)
        {
            Id = miteroAxleMgd.id();
            Title = miteroAxleMgd.name();
            AxleType = IsFixedToString( miteroAxleMgd.isFixedAxle());
            OffsetFromPreviousAxle = miteroAxleMgd.offset();
            TyerDiameter = 0;
            TyerWidth = 0;
            Wheels = 1;
            WheelTrack = 0;
          
            // An axle with no wheels keeps the zero tyre size, one wheel and zero track set just
            // above.
            if (miteroAxleMgd.wheelsCount() > 0)
            {
                TyerDiameter = miteroAxleMgd.wheelAt(0).tireDiameter();
                TyerWidth = miteroAxleMgd.wheelAt(0).tireWidth();
                // Stores half the wheel count; Convert.ToInt32 rounds halves to even, so 4 wheels
                // give 2, 3 give 2 (1.5) and 1 gives 0 (0.5).
                Wheels = Convert.ToInt32( miteroAxleMgd.wheelsCount() *0.5);
                double leftWidth = miteroAxleMgd.wheelsWidth(EWheelPosition.eWheelLeft);
                // The track is the axle's wheeltrack plus the width of the left wheels.
                WheelTrack = miteroAxleMgd.wheeltrack()+leftWidth;
            }
        }

        public string AxleType { get; set; }
        public bool IsPrimary { get; set; }
        public double OffsetFromPreviousAxle { get; set; }
        public double TyerDiameter { get; set; }
        public double TyerWidth { get; set; }
        public int Wheels { get; set; }
        public double WheelTrack { get; set; }

        public static string IsFixedToString(bool isFixed)
        {
            return isFixed
                       ? AxleKind.Fixed
                       : AxleKind.Turning;
        }

        /// <summary>
        /// Any string other than AxleKind.Fixed, including null or empty, maps to false, meaning a
        /// turning axle.
        /// </summary>
        public static bool IsFixedStringToValue(string isFixed)
        {
            return  isFixed == AxleKind.Fixed;
     
        }
    }

    class MiteroUiFrontAxleData : MiteroUiAxleData, IFrontAxlesData
    {
        public MiteroUiFrontAxleData()
        {

        }
        public MiteroUiFrontAxleData(MiteroAxleMgd miteroAxleMgd)
            : base(miteroAxleMgd)
        {
        }


        public override void Remove()
        {
            LibService.RemoveFrontAxle(Id);
        }
    }

    class MiteroUiRearAxleData : MiteroUiAxleData, IRearAxlesData
    {

        public MiteroUiRearAxleData()
        {
            EffectiveWheelBase = 0;
        }
        public MiteroUiRearAxleData(MiteroAxleMgd miteroAxleMgd)
            : base(miteroAxleMgd)
        {
            EffectiveWheelBase = 0;
            // Rear axles read the wheelbase from the grandparent and keep 0 when either parent
            // level is null.
            if (miteroAxleMgd.Parent != null && miteroAxleMgd.Parent.Parent != null)
                EffectiveWheelBase = miteroAxleMgd.Parent.Parent.wheelbase();
        }
        public double EffectiveWheelBase { get; set; }

        public override void Remove()
        {
            LibService.RemoveRearAxle(Id);
        }
    }
}
