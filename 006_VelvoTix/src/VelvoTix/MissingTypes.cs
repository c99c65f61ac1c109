namespace VelvoTix
{
    /// <summary>
    /// Kind of vehicle. Values from 1000 up are trailers, which have no front axle (see
    /// MiteroVehicleMgd.CreateBasicVehicle).
    /// </summary>
    public enum EVehicleType
    {
        eArticulatedBus = 0,
        eBus,
        eCamperVan,
        eCrossOver,
        eDoubleDeckerBus,
        eFireTruckLarge,
        eFireTruckSmall,
        eFork,
        eGarbageTruckLarge,
        eGarbageTruckSmall,
        eMicro,
        eMiniVan,
        ePersonCar,
        eSemitrailerTruck,
        eTruckLarge,
        eTruckMedium,
        eTruckMini,
        eVan,
        eTractor,
        eBasicTrailer = 1000,
        eDrawbarTrailer,
        eSemiTrailer,
        eArticulatedTrailer
    };

    /// <summary>
    /// Side of the axle a wheel is on; stored in JSON as its number.
    /// </summary>
    public enum EWheelPosition
    {
        eWheelLeft = 0,
        eWheelRight = 1
    };

    /// <summary>
    /// Bits of a template's graphics style (the EAnalysisType flags it is stored as).
    /// </summary>
    public static class GraphicsStyle
    {
        public const int GraphicsStyle_SafetyBuffer = (int)EAnalysisType.eEnvelopeBufferAnalysis;
    }

    /// <summary>
    /// Bits of the vehicle report (profile) style: which data sections are shown.
    /// </summary>
    public static class ReportsGraphicsStyle
    {
        public const int ReportsGraphicsStyle_None = 0;
        public const int ReportsGraphicsStyle_General = 1;
        public const int ReportsGraphicsStyle_Axle = 2;
        public const int ReportsGraphicsStyle_Steering = 4;
        public const int ReportsGraphicsStyle_Coupling = 8;
    }
}
