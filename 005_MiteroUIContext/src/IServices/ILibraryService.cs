/*
 * Declares the contract for managing library content: libraries, vehicles, trailers, combinations,
 * their vehicle and trailer settings, axle, coupling, steering, body and general data records, and
 * swept paths with their groups. Records are addressed by ulong ids, and several Add methods also
 * take the id of the record that owns the new entry. Getters with nullable return types may return
 * null, while collection getters return sequences. Some Remove methods report an outcome as bool
 * and others return nothing.
 */
using Mitero.UIContext.IModels;

namespace Mitero.UIContext.IServices
{
    public interface ILibraryService
    {
        /// <summary>
        /// libId names the library that the combination is added to.
        /// </summary>
        void AddCombination(ICombinationUnit combinationUnit, ulong libId);
        void AddCouplingData(ICouplingsData couplingsData);
        void AddFrontAxle(IFrontAxlesData frontAxle, ulong vehicleSetId);
        void AddGeneralData(IGeneralData generalData);
        void AddLibrary(ILibrary tempLibrary);
        /// <summary>
        /// Unlike AddFrontAxle, which takes only a vehicle settings id, this takes both a vehicle
        /// settings id and a trailer settings id.
        /// </summary>
        void AddRearAxle(IRearAxlesData rearAxle, ulong viehcleSetId, ulong trailerSetId);
        void AddSteeringData(ISteeringData steeringData);
        void AddSweptPath(ISweptPath duplicated);
        void AddTrailer(ITrailer tempTrailer);
        void AddTrailerSettings(ITrailerSettings vset);
        void AddVehicle(IVehicle tempVehicle);
        void AddVehicleBodyData(IVehicleBodyData vehicleBodyData);
        void AddVehicleSettings(IVehicleSettings vset);
        /// <summary>
        /// The Build methods derive a settings object from the given trailer or vehicle; its type
        /// matches what AddTrailerSettings and AddVehicleSettings accept.
        /// </summary>
        ITrailerSettings BuildTrailerSettings(ITrailer trailer);
        IVehicleSettings BuildVehicleSettings(IVehicle vehicle);
        void DeleteSweptPath(ulong id);
        ICombinationUnit? GetCombination(ulong combinationId);
        IEnumerable<ICombinationUnit> GetCombinations(ulong libraryId);
        ICouplingsData? GetCouplingsData(ulong couplingsDataId);
        /// <summary>
        /// The axle getters take a settings id and return a sequence, so one settings record can
        /// map to several axle records.
        /// </summary>
        IEnumerable<IFrontAxlesData> GetFrontAxlesData(ulong frontAxleSettingsId);
        IGeneralData GetGeneralData(ulong generalDataId);
        IEnumerable<ILibrary> GetLibraries();
        ILibrary? GetLibrary(ulong LibraryId);
        ILibrary GetNewLibrary(bool isMetric);
        /// <summary>
        /// The source combination is nullable, so a trailer can be created without one.
        /// </summary>
        ITrailer GetNewTrailer(ICombinationUnit? sourceCombinationUnitData);
        IEnumerable<IRearAxlesData> GetRearAxleData(ulong rearAxleSettingsId);
        ISteeringData? GetSteeringData(ulong steeringId);
        List<ISweptPathGroup> GetSweptGroups();
        List<ISweptPath> GetSweptPaths(ulong id);
        IEnumerable<ITrailer> GetTrailers();
        IEnumerable<ITrailer> GetTrailers(ulong combinationId);
        ITrailerSettings? GetTrailerSettings(ulong settingsId);
        IVehicle? GetVehicle(ulong vehicleId);
        IVehicleBodyData GetVehicleBodyData(ulong vehicleBodyDataId);
        IEnumerable<IVehicle> GetVehicles(ulong libraryId);
        IVehicleSettings? GetVehicleSettings(ulong settingsId);
        void InitializeService();
        /// <summary>
        /// The bool-returning Remove methods give callers an outcome to check, while the void ones
        /// give no such signal.
        /// </summary>
        bool RemoveCombination(ulong combinationId);
        void RemoveCoupling(ulong couplingId);
        bool RemoveFrontAxle(ulong frontAxleId);
        void RemoveGeneralData(ulong generalDataId);
        void RemoveLibrary(ulong libId);
        void RemoveLibrary(ILibrary lib);
        bool RemoveRearAxle(ulong rearAxleId);
        void RemoveSteering(ulong steeringId);
        bool RemoveTrailer(ulong trailerId);
        void RemoveTrailerSettings(ulong couplingsId);
        bool RemoveVehicle(ulong vehicleId);
        void RemoveVehicleBody(ulong vehicleBodyId);
        void RemoveVehicleSettings(ulong couplingsId);
        /// <summary>
        /// Besides the combination and its library id, the update receives the full array of
        /// settings context models.
        /// </summary>
        void UpdateCombination(ICombinationUnit combinationUnit, ulong libId, ISettingsContextModel[] contextSettingsModels);
        /// <summary>
        /// Updates the Library in the database
        /// </summary>
        void UpdateLibrary(ILibrary clonedLibModel);
        /// <summary>
        /// indextoCheck picks a position within settingsContexts, and the findings come back as a
        /// sequence of validation reports.
        /// </summary>
        IEnumerable<IValidationReport> ValidateSettings(ISettingsContextModel[] settingsContexts, int indextoCheck);
        void VerifyDatabase();
    }
}
