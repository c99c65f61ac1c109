/*
 * Builds axle rows for a vehicle settings table from managed axle objects. Each axle is reduced to
 * its type, its offset, the tyre size of its first wheel, the wheels on one side and the track
 * width. Front and rear rows share that conversion; they differ only in the removal call they make
 * and in the wheelbase the rear row adds.
 */
using System;
using Autodesk.AutoCAD.Geometry;
using Mitero.SweptPathUI.Dialogs.SettingsControls;
using Mitero.SweptPathUI.Dialogs.SettingsControls.Models;
using Mitero.SweptPathUI.Dialogs.SettingsControls.WheelRobot;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using VelvoTix;
using UiConnector.Settings;

namespace UiConnector.MileZa
{
    internal abstract class MiteroUiAxleData : MiteroUiVehicleSettingsBaseContext
    {

        /// <summary>
        /// A new row gets an empty AxleType, which IsFixedStringToValue reads as not fixed, and one
        /// wheel.
        /// </summary>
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
            AxleType = IsFixedToString(miteroAxleMgd.isFixedAxle());
            OffsetFromPreviousAxle = miteroAxleMgd.offset();
            TyerDiameter = 0;
            TyerWidth = 0;
            Wheels = 1;
            WheelTrack = 0;
            // An axle with no wheels keeps zero tyre sizes, one wheel and zero track.
            if (miteroAxleMgd.wheelsCount() > 0)
            {
                TyerDiameter = miteroAxleMgd.wheelAt(0).tireDiameter();
                TyerWidth = miteroAxleMgd.wheelAt(0).tireWidth();
                // This counts one side. Convert.ToInt32 rounds halves to even, so 4 wheels give 2,
                // 3 give 1.5 rounded to 2, and 1 gives 0.5 rounded to 0.
                Wheels = Convert.ToInt32(miteroAxleMgd.wheelsCount() * 0.5);
                double wwidth = miteroAxleMgd.wheelsWidth(EWheelPosition.SingleOrLeft);
                // The track includes the width of the left or single wheel; for example, a track
                // of 1.8 plus a width of 0.3 gives 2.1.
                WheelTrack = miteroAxleMgd.wheeltrack() + wwidth;
            }
        }

        public string AxleType { get; set; }
        /// <summary>
        /// No constructor sets this, so it starts false.
        /// </summary>
        public bool IsPrimary { get; set; }
        public double OffsetFromPreviousAxle { get; set; }
        public double TyerDiameter { get; set; }
        public double TyerWidth { get; set; }
        public int Wheels { get; set; }
        public double WheelTrack { get; set; }

        public static string IsFixedToString(bool isFixed)
        {
            return isFixed ? AxleKind.Fixed : AxleKind.Turning;
        }

        /// <summary>
        /// Only an exact match with AxleKind.Fixed gives true; the turning text, an empty string or
        /// any other text gives false.
        /// </summary>
        public static bool IsFixedStringToValue(string isFixed)
        {
            return isFixed == AxleKind.Fixed;
        }
    }

    internal class MiteroUiFrontAxleData : MiteroUiAxleData, IFrontAxlesData
    {
        public MiteroUiFrontAxleData()
        {

        }

        public MiteroUiFrontAxleData(MiteroAxleMgd miteroAxleMgd) : base(miteroAxleMgd)
        {

        }

        public override void Remove()
        {
            LibService.RemoveFrontAxle(Id);
        }
    }

    internal class MiteroUiRearAxleData : MiteroUiAxleData, IRearAxlesData
    {
        public MiteroUiRearAxleData()
        {
            EffectiveWheelBase = 0;
        }

        public MiteroUiRearAxleData(MiteroAxleMgd miteroAxleMgd) : base(miteroAxleMgd)
        {
            EffectiveWheelBase = 0;
            // The wheelbase comes from the axle's grandparent and stays 0 when either parent link
            // is null.
            if (miteroAxleMgd.Parent != null && miteroAxleMgd.Parent.Parent != null)
            {
                EffectiveWheelBase = miteroAxleMgd.Parent.Parent.wheelbase();
            }

        }


        public override void Remove()
        {
            LibService.RemoveRearAxle(Id);
        }


        public double EffectiveWheelBase { get; set; }
    }
}
