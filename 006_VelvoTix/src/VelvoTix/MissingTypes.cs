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
}
