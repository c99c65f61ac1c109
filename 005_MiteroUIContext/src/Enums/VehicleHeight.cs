using System;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Vehicle height.
    /// </summary>
    public static class VehicleHeight
    {
        /// <summary>
        /// Passenger car height.
        /// </summary>
        public const double PassengerCar = 145;

        /// <summary>
        /// Micro vehicle height.
        /// </summary>
        public const double Micro = 156.0;

        /// <summary>
        /// Crossover vehicle height.
        /// </summary>
        public const double Crossover = 171.0;

        /// <summary>
        /// Mini van height.
        /// </summary>
        public const double VanMini = 178;

        /// <summary>
        ///  Van height.
        /// </summary>
        public const double Van = 252.0;

        /// <summary>
        /// Camper van height.
        /// </summary>
        public const double CamperVan = 270.0;

        /// <summary>
        /// Mini truck vehicle height.
        /// </summary>
        public const double TruckMini = 200.0;

        /// <summary>
        /// Medium truck height.
        /// </summary>
        public const double TruckMedium = 298.0;

        /// <summary>
        /// Large truck vehicle height.
        /// </summary>
        public const double TruckLarge = 347.0;

        /// <summary>
        /// Garbage truck vehicle height.
        /// </summary>
        public const double GarbageTruckSmall = 420.0;

        /// <summary>
        /// Large garbage truck height.
        /// </summary>
        public const double GarbageTruckLarge = 435.0;
        /// <summary>
        /// Fire truck height.
        /// </summary>
        public const double FireTruckSmall = 365;

        /// <summary>
        /// Large fire truck height.
        /// </summary>
        public const double FIRETRUCKLARGE = 400;

        /// <summary>
        /// Bus height.
        /// </summary>
        public const double Bus = 381;

        /// <summary>
        /// Double decker bus height.
        /// </summary>
        public const double DoubleDeckerBus = 440;

        /// <summary>
        /// Articulated  bus height.
        /// </summary>
        public const double ArticulatedBus = 313;
        /// <summary>
        /// Forklift height.
        /// </summary>
        public const double Forklift = 211.0;

        /// <summary>
        /// Tractor height.
        /// </summary>
        public const double Tractor = 297.0;

        /// <summary>
        /// Semitrailer truck height.
        /// </summary>
        public const double SemitrailerTruck = 396;

        /// <summary>
        /// Trailer basic height.
        /// </summary>
        public const double TrailerBasic = 225;
        /// <summary>
        /// Trailer articulated height.
        /// </summary>
        public const double TrailerArticulated = 343;
        /// <summary>
        /// Trailer articulated middle height.
        /// </summary>
        public const double TrailerArticulatedMiddle = 315;
        /// <summary>
        /// Trailer drawbar height.
        /// </summary>
        public const double TrailerDrawbar = 113;
        /// <summary>
        /// Trailer semi height.
        /// </summary>
        public const double TrailerSemi = 415;
    }
}
