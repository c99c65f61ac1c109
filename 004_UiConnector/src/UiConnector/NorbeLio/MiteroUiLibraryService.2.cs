/*
 * Keeps in-memory lists of UI model objects (libraries, combination units, head vehicles,
 * trailers, their settings, the per-settings data records, axles and swept paths) and mirrors
 * edits back into a native vehicle library collection. Loading walks each native library and each
 * head vehicle, builds one settings object per vehicle or trailer, and links every data record to
 * it by ulong id in both directions. Lookups are linear searches by Id or by owning settings id.
 * Removals cascade from vehicle or trailer to its settings and then to that settings object's
 * records. Edits return through UpdateDbVehicleComposition, which copies settings contexts into
 * the native composition with FromUiToDbVehicleComposition and writes the library by index;
 * ValidateSettings reuses that copy on a throwaway composition.
 */
using Mitero.UIContext.IModels;
using VelvoTix;
using UiConnector.MileZa;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teigha.DatabaseServices;
using static Mitero.WPF.Helpers.DebuggingMethods;
using Teigha.Geometry;
using static VelvoTix.MiteroUtils;
using Mitero.UIContext.Enums;

namespace UiConnector.NorbeLio
{
    // ILibraryService
    internal class MiteroUiLibraryService : Mitero.UIContext.IServices.ILibraryService
    {
        #region Properties
        /// <summary>
        /// Flat stores with no object references between them: records point at each other by ulong
        /// Id. A vehicle settings object holds GeneralDataId, SteeringId and similar ids, and each
        /// record holds VehicleSettingsId or TrailerSettingsId back. VerifyDatabase checks both
        /// directions of these links.
        /// </summary>
        List<ICouplingsData> CouplingDataCollection = new List<ICouplingsData>();
        List<IFrontAxlesData> FrontAxlesDataCollection = new List<IFrontAxlesData>();
        List<IGeneralData> GeneralDataCollection = new List<IGeneralData>();
        List<IRearAxlesData> RearAxlesDataCollection = new List<IRearAxlesData>();
        List<ISteeringData> SteeringDataCollection = new List<ISteeringData>();
        List<ITrailer> TrailersCollection = new List<ITrailer>();
        List<ITrailerSettings> TrailerSettingsCollection = new List<ITrailerSettings>();
        List<IVehicleBodyData> VehicleBodyDataCollection = new List<IVehicleBodyData>();
        List<IVehicle> VehiclesCollection = new List<IVehicle>();
        List<IVehicleSettings> VehicleSettingsCollection = new List<IVehicleSettings>();
        List<ICombinationUnit> CombinationCollection = new List<ICombinationUnit>();
        List<ILibrary> LibraryCollection = new List<ILibrary>();
        /// <summary>
        /// Filled by BuildSweptPaths, which only the collection constructor calls, and by
        /// AddSweptPath. Each path's GroupId is 1 or 2, matching the groups in
        /// SweptPathGroupCollection.
        /// </summary>
        List<ISweptPath> SweptPathCollection = new List<ISweptPath>();
        /// <summary>
        /// After BuildSweptPaths this holds two groups: Id 2 vertical, added first, and Id 1
        /// horizontal.
        /// </summary>
        List<ISweptPathGroup> SweptPathGroupCollection = new List<ISweptPathGroup>();

        /// <summary>
        /// Set to String.Empty by the constructor that takes a ready-made collection.
        /// </summary>
        internal string FolderPath { get; private set; }
        /// <summary>
        /// While true, UpdateDbVehicleComposition, RemoveDbVehicleComposition and UpdateDbLibrary
        /// return false without touching the native libraries. AddLibraryCollection turns it on
        /// while each library loads and off again afterwards.
        /// </summary>
        internal bool IsViewOnly { get; set; }

        /// <summary>
        /// Library indices are looked up in this collection and then passed to
        /// MiteroGlobalVehicleLibraryCollection.write.
        /// </summary>
        internal MiteroVehicleLibraryCollectionMgd MiteroVehicleLibraryCollectionMgd { get; set; } = null;
        #endregion

        /// <summary>
        /// Loads from the shared global collection. It reuses the collection if one is already
        /// loaded and otherwise initialises it from librariesPath. This constructor does not build
        /// swept paths.
        /// </summary>
        public MiteroUiLibraryService (string librariesPath)
        {
            FolderPath = librariesPath;
            IsViewOnly = false;
            this.MiteroVehicleLibraryCollectionMgd = MiteroGlobalVehicleLibraryCollection.LibraryCollection;
            if (MiteroVehicleLibraryCollectionMgd == null && MiteroGlobalVehicleLibraryCollection.init(FolderPath))
                this.MiteroVehicleLibraryCollectionMgd = MiteroGlobalVehicleLibraryCollection.LibraryCollection;

            // Runs before AddLibraryCollection, so the load reads the global collection as it
            // stands after this call.
            MiteroUiUtils.CreateDemoVehicleIfNeeded();
            AddLibraryCollection(MiteroGlobalVehicleLibraryCollection.LibraryCollection);
        }

        /// <summary>
        /// Loads the supplied collection instead of the global one. Only this constructor fills the
        /// swept path lists, which it reads from the working drawing database.
        /// </summary>
        public MiteroUiLibraryService (MiteroVehicleLibraryCollectionMgd miteroVehicleLibraryMgds)
        {
            FolderPath = String.Empty;
            IsViewOnly = false;
            this.MiteroVehicleLibraryCollectionMgd = miteroVehicleLibraryMgds;
            AddLibraryCollection(miteroVehicleLibraryMgds);
            this.BuildSweptPaths();
        }

        /// <summary>
        /// The new settings object is linked by setting trailer.SettingsId, but it is not added to
        /// TrailerSettingsCollection. Callers follow up with AddTrailerSettings, as
        /// AddLibraryCollection and GetNewTrailer do.
        /// </summary>
        public ITrailerSettings BuildTrailerSettings(ITrailer trailer)
        {
            MiteroUiTrailerSettings trailerSettings = new MiteroUiTrailerSettings(0, 0, 0);
            trailer.SettingsId = trailerSettings.Id;
            trailerSettings.LibService = this;
            return trailerSettings;
        }

        /// <summary>
        /// Same pattern as BuildTrailerSettings: vehicle.SettingsId receives the new Id, and the
        /// caller must still call AddVehicleSettings.
        /// </summary>
        public IVehicleSettings BuildVehicleSettings(IVehicle vehicle)
        {
            MiteroUiVehicleSettings vsettings = new MiteroUiVehicleSettings(0, 0, 0, 0);
            vehicle.SettingsId = vsettings.Id;
            vsettings.LibService = this;
            return vsettings;
        }

        /// <summary>
        /// Persists a combination unit's edited contexts. It finds the native library by LibraryId
        /// and finds or creates the head vehicle by LocoMotiveId. It then overwrites that vehicle's
        /// composition from the contexts and writes the whole library back. It returns false when
        /// the service is view-only, the library is unknown, or the head vehicle is missing and
        /// LocoMotiveId is below zero.
        /// </summary>
        internal bool UpdateDbVehicleComposition(ICombinationUnit combinationUnit, ISettingsContextModel[] settingsContexts)
        {
            if (IsViewOnly)
                return false;

            int libIndex = 0;
            if(!MiteroVehicleLibraryCollectionMgd.findLibraryIndex(combinationUnit.LibraryId, ref libIndex))
                return false;
            MiteroVehicleLibraryMgd miteroVehicleLibrary = MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(libIndex);
            int loco_index = 0;
            if (!miteroVehicleLibrary.findVehicleIndex(combinationUnit.LocoMotiveId, ref loco_index))
            {
                if (combinationUnit.LocoMotiveId < 0)
                    return false;

                MiteroVehicleMgd miteroVehicleMgd= new MiteroVehicleMgd();
                miteroVehicleMgd.setId(combinationUnit.LocoMotiveId);
                miteroVehicleLibrary.addVehicle(miteroVehicleMgd);
                // The return value is ignored: the vehicle was added just above, so the lookup is
                // expected to find it and set loco_index.
                miteroVehicleLibrary.findVehicleIndex(combinationUnit.LocoMotiveId, ref loco_index);
            }

            var veh_mgd = miteroVehicleLibrary.vehicleAt(loco_index);
            FromUiToDbVehicleComposition(miteroVehicleLibrary, veh_mgd, combinationUnit, settingsContexts);

            // The result is the write status of the library at libIndex. The in-memory native
            // changes above stay in place even if the write fails.
            bool res = MiteroGlobalVehicleLibraryCollection.write(libIndex);

            return res;
        }

        /// <summary>
        /// Deletes every native vehicle in the head vehicle's composition and then writes the
        /// library. Entry 0 of vehicleComposition is the head itself (AddLibraryCollection treats
        /// entries from 1 on as trailers), so the head is removed together with its trailers.
        /// </summary>
        internal bool RemoveDbVehicleComposition(ICombinationUnit combinationUnit)
        {
            if (IsViewOnly)
                return false;

            int libIndex = 0;
            if (!MiteroVehicleLibraryCollectionMgd.findLibraryIndex(combinationUnit.LibraryId, ref libIndex))
                return false;
            MiteroVehicleLibraryMgd miteroVehicleLibrary = MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(libIndex);
            int loco_index = 0;
            if (!miteroVehicleLibrary.findVehicleIndex(combinationUnit.LocoMotiveId, ref loco_index))
                return false;

            var veh_mgd = miteroVehicleLibrary.vehicleAt(loco_index);
            var loco_compo = veh_mgd.vehicleComposition();
            // Walks from the last entry to the first. Each id is looked up again before removal
            // instead of reusing an index from an earlier pass, and ids no longer in the library
            // are skipped.
            for (int i = loco_compo.Count - 1; i >= 0; i--)
            {
                if (!miteroVehicleLibrary.findVehicleIndex(loco_compo[i].id(), ref loco_index))
                    continue ;
                miteroVehicleLibrary.removeVehicleAt(loco_index);
            }

            bool res = MiteroGlobalVehicleLibraryCollection.write(libIndex);
            return res;
        }

        /// <summary>
        /// Creates the native library if its Id is not known yet, marking it as not built-in. It
        /// then copies title, description, country and units for non-built-in libraries and writes
        /// the library. Negative ids and view-only mode return false before any change.
        /// </summary>
        internal bool UpdateDbLibrary(ILibrary library)
        {
            if (IsViewOnly || library.Id < 0)
                return false;

            int lib_index = 0;
            if (!MiteroVehicleLibraryCollectionMgd.findLibraryIndex(library.Id, ref lib_index))
            {
                MiteroVehicleLibraryMgd miteroVehicleLibraryMgd = new MiteroVehicleLibraryMgd();
                miteroVehicleLibraryMgd.setId(library.Id);
                miteroVehicleLibraryMgd.setIsBuildInLibrary(false);
                MiteroVehicleLibraryCollectionMgd.addVehicleLibrary(miteroVehicleLibraryMgd);
                // Looked up again only to get the index of the library just appended.
                bool rrr = MiteroVehicleLibraryCollectionMgd.findLibraryIndex(library.Id, ref lib_index);
            }

            MiteroVehicleLibraryMgd current_lib = MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(lib_index);
            // update general info
            if (!library.IsBuiltInLibrary)
            {
                current_lib.setName(library.Title);
                current_lib.setDescription(library.Description);
                current_lib.setCountry(library.Country);
                // IsMetric maps to IS_METRIC; any other value maps to IS_IMPERIAL.
                current_lib.setUnits(library.IsMetric ? ELibraryUnits.IS_METRIC : ELibraryUnits.IS_IMPERIAL);
            }

            bool res = MiteroGlobalVehicleLibraryCollection.write(lib_index);
            return res;
        }

        #region Database settings start
        /// <summary>
        /// Builds the UI model for every library in the collection and returns how many libraries
        /// were processed. For each head vehicle it creates settings, four data records, axles, the
        /// vehicle and one combination unit. It then builds every trailer in that vehicle's
        /// composition under the same combination unit.
        /// </summary>
        int AddLibraryCollection(MiteroVehicleLibraryCollectionMgd miteroVehicleLibraryMgds)
        {
            int countDatabases = 0;

            for (int i = 0; i < miteroVehicleLibraryMgds.vehicleLibrariesCount(); i++)
            {
                MiteroVehicleLibraryMgd miteroVehicleLibraryMgd = miteroVehicleLibraryMgds.vehicleLibraryAt(i);

                MiteroUiLibrary tempLibrary = new MiteroUiLibrary(miteroVehicleLibraryMgd);
                // Set after the UI library is built but before AddLibrary, whose UpdateDbLibrary
                // call then returns false. Loading therefore writes nothing back to disk.
                IsViewOnly = true;
                tempLibrary.LibService = this;
                AddLibrary(tempLibrary);

                for (int j = 0; j < miteroVehicleLibraryMgd.vehiclesCount(); j++)
                {
                    MiteroVehicleMgd miteroVehicleMgd = miteroVehicleLibraryMgd.vehicleAt(j);
                    // Vehicles with a parent are trailers. They are created below from the head
                    // vehicle's composition, so skipping them here keeps each one from being added
                    // twice.
                    if (miteroVehicleMgd.parentVehicle() != null)
                        continue;

                    MiteroUiVehicle tempVehicle = new MiteroUiVehicle(miteroVehicleMgd);
                    tempVehicle.LibService = this;
                    // Every data record below follows the same two-way link: the record gets
                    // VehicleSettingsId = vsettings.Id, and vsettings gets the record's Id in the
                    // matching slot. VerifyVehicleSettings checks exactly these pairs.
                    IVehicleSettings vsettings = BuildVehicleSettings(tempVehicle);
                    AddVehicleSettings(vsettings);

                    MiteroUiCouplingsData tempKobiuicouplings = new MiteroUiCouplingsData(miteroVehicleMgd);
                    tempKobiuicouplings.LibService = this;
                    tempKobiuicouplings.VehicleSettingsId = vsettings.Id;
                    vsettings.CouplingsDataId = tempKobiuicouplings.Id;
                    AddCouplingData(tempKobiuicouplings);

                    MiteroUiSteeringData tempKobiuiSteering = new MiteroUiSteeringData(miteroVehicleMgd);
                    tempKobiuiSteering.LibService = this;
                    tempKobiuiSteering.VehicleSettingsId = vsettings.Id;
                    vsettings.SteeringId = tempKobiuiSteering.Id;
                    AddSteeringData(tempKobiuiSteering);

                    MiteroUiVehicleBodyData tempKobiuivehiclebody = new MiteroUiVehicleBodyData(miteroVehicleMgd);
                    tempKobiuivehiclebody.LibService = this;
                    tempKobiuivehiclebody.VehicleSettingsId = vsettings.Id;
                    vsettings.VehicleBodyDataId = tempKobiuivehiclebody.Id;
                    AddVehicleBodyData(tempKobiuivehiclebody);

                    MiteroUiGeneralData tempKobiuigeneral = new MiteroUiGeneralData(miteroVehicleMgd);
                    tempKobiuigeneral.LibService = this;
                    tempKobiuigeneral.VehicleSettingsId = vsettings.Id;
                    vsettings.GeneralDataId = tempKobiuigeneral.Id;
                    AddGeneralData(tempKobiuigeneral);

                    // Also adds the vehicle's rear axles, with trailer settings id 0.
                    AddFrontAxles(miteroVehicleMgd, vsettings.Id);

                    // AddVehicle rejects a repeated Id, but the records created above are already
                    // stored by then.
                    AddVehicle(tempVehicle);

                    // AddCombination stamps the combination with the native library's id, which
                    // GetCombinations and the Db methods later use to find the library.
                    MiteroUiCombinationUnit tempKobiuicombinationunit = new MiteroUiCombinationUnit(tempVehicle.Id, miteroVehicleMgd);
                    tempKobiuicombinationunit.LibService = this;
                    tempVehicle.CombinationUnitId = tempKobiuicombinationunit.Id;
                    AddCombination(tempKobiuicombinationunit, miteroVehicleLibraryMgd.id());

                    List<MiteroVehicleMgd> attachedVehicles = miteroVehicleMgd.vehicleComposition();
                    // Starts at 1 because composition entry 0 is the head vehicle handled above.
                    // Trailers receive no steering data and no front axles.
                    for (int k = 1; k < attachedVehicles.Count; k++)
                    {
                        MiteroVehicleMgd trailer = attachedVehicles[k];

                        MiteroUiTrailer tempKobiuitrailer = new MiteroUiTrailer(trailer);
                        tempKobiuitrailer.LibService = this;
                        tempKobiuitrailer.CombinationUnitId = tempKobiuicombinationunit.Id;

                        ITrailerSettings tsettings = BuildTrailerSettings(tempKobiuitrailer);
                        AddTrailerSettings(tsettings);

                        UpdateTrailerSettings(trailer, tsettings);

                        AddTrailer(tempKobiuitrailer);
                    }
                }
                // Reset after each library so later calls to the Db methods can write again.
                IsViewOnly = false;
                ++countDatabases;
            }

            return countDatabases;
        }
        #endregion

        /// <summary>
        /// Creates a trailer's general, body and coupling records, each linked two ways to
        /// trailerSettings, and then its rear axles. The settings object must already be in
        /// TrailerSettingsCollection, as both callers add it first.
        /// </summary>
        private void UpdateTrailerSettings(MiteroVehicleMgd kmMngdTrailer, ITrailerSettings trailerSettings)
        {
            MiteroUiGeneralData tempKobiuigeneral = new MiteroUiGeneralData(kmMngdTrailer);
            tempKobiuigeneral.LibService = this;
            tempKobiuigeneral.TrailerSettingsId = trailerSettings.Id;
            trailerSettings.GeneralDataId = tempKobiuigeneral.Id;
            AddGeneralData(tempKobiuigeneral);

            MiteroUiVehicleBodyData tempKobiuivehiclebody = new MiteroUiVehicleBodyData(kmMngdTrailer);
            tempKobiuivehiclebody.LibService = this;
            tempKobiuivehiclebody.TrailerSettingsId = trailerSettings.Id;
            trailerSettings.VehicleBodyDataId = tempKobiuivehiclebody.Id;
            AddVehicleBodyData(tempKobiuivehiclebody);

            MiteroUiCouplingsData tempKobiuicouplings = new MiteroUiCouplingsData(kmMngdTrailer);
            tempKobiuicouplings.LibService = this;
            tempKobiuicouplings.TrailerSettingsId = trailerSettings.Id;
            trailerSettings.CouplingsDataId = tempKobiuicouplings.Id;
            AddCouplingData(tempKobiuicouplings);
            // Passing 0 as the vehicle settings id lets GetRearAxleData find these axles by the
            // sum VehicleSettingsId + TrailerSettingsId, which then equals the trailer settings
            // id.
            AddRearAxles(kmMngdTrailer, 0, trailerSettings.Id);
        }

        #region Verification
        /// <summary>
        /// Consistency checks over all lists: settings ids of 0, repeated Ids within each list, and
        /// record counts per owner kind. Each failure calls QC.DebugError, and checking continues.
        /// It ends with the per-vehicle and per-trailer link checks.
        /// </summary>
        public void VerifyDatabase()
        {
            if (VehiclesCollection.Count(o => o.SettingsId == 0) != 0)
            {
                QC.DebugError("Vehicle has unassigned Settings");
            }
            if (TrailersCollection.Count(o => o.SettingsId == 0) != 0)
            {
                QC.DebugError("Trailer has unassigned Settings");
            }

            // Repeated Ids leave fewer groups than items: Ids {5, 5, 7} give 2 groups against 3
            // items, so the check fires.
            if (CombinationCollection.GroupBy(o => o.Id).Count() != CombinationCollection.Count)
            {
                QC.DebugError("CombinationCollection has duplicates");
            }

            if (LibraryCollection.GroupBy(o => o.Id).Count() != LibraryCollection.Count)
            {
                QC.DebugError("LibraryCollection has duplicates");
            }

            if (GeneralDataCollection.GroupBy(o => o.Id).Count() != GeneralDataCollection.Count)
            {
                QC.DebugError("GeneralDataCollection has duplicates");
            }
            if (VehicleBodyDataCollection.GroupBy(o => o.Id).Count() != VehicleBodyDataCollection.Count)
            {
                QC.DebugError("VehicleBodyDataCollection has duplicates");
            }
            if (CouplingDataCollection.GroupBy(o => o.Id).Count() != CouplingDataCollection.Count)
            {
                QC.DebugError("CouplingDataCollection has duplicates");
            }
            if (SteeringDataCollection.GroupBy(o => o.Id).Count() != SteeringDataCollection.Count)
            {
                QC.DebugError("SteeringDataCollection has duplicates");
            }
            if (FrontAxlesDataCollection.GroupBy(o => o.Id).Count() != FrontAxlesDataCollection.Count)
            {
                QC.DebugError("FrontAxlesDataCollection has duplicates");
            }
            if (RearAxlesDataCollection.GroupBy(o => o.Id).Count() != RearAxlesDataCollection.Count)
            {
                QC.DebugError("RearAxlesDataCollection has duplicates");
            }
            if (VehiclesCollection.GroupBy(o => o.Id).Count() != VehiclesCollection.Count)
            {
                QC.DebugError("VehiclesCollection has duplicates");
            }
            if (TrailersCollection.GroupBy(o => o.Id).Count() != TrailersCollection.Count)
            {
                QC.DebugError("TrailersCollection has duplicates");
            }
            if (VehicleSettingsCollection.GroupBy(o => o.Id).Count() != VehicleSettingsCollection.Count)
            {
                QC.DebugError("VehicleSettingsCollection has duplicates");
            }
            if (TrailerSettingsCollection.GroupBy(o => o.Id).Count() != TrailerSettingsCollection.Count)
            {
                QC.DebugError("TrailerSettingsCollection has duplicates");
            }
            if (SweptPathCollection.GroupBy(o => o.Id).Count() != SweptPathCollection.Count)
            {
                QC.DebugError("SweptPathCollection has duplicates");
            }
            if (SweptPathGroupCollection.GroupBy(o => o.Id).Count() != SweptPathGroupCollection.Count)
            {
                QC.DebugError("SweptPathGroupCollection has duplicates");
            }



            // Expects exactly one record of each kind per owner. With 3 vehicles and 2 trailers,
            // body records with a non-zero VehicleSettingsId must number 3, and those with a
            // non-zero TrailerSettingsId must number 2. Steering is counted only against vehicles.
            if (VehicleBodyDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                QC.DebugError("VehicleBodyDataCollection has duplicates assigned to same vehicle");
            }
            if (VehicleBodyDataCollection.Count(o => o.TrailerSettingsId != 0) != TrailersCollection.Count)
            {
                QC.DebugError("VehicleBodyDataCollection has duplicates assigned to same vehicle");
            }
            if (GeneralDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                QC.DebugError("GeneralDataCollection has duplicates assigned to same vehicle");
            }
            if (GeneralDataCollection.Count(o => o.TrailerSettingsId != 0) != TrailersCollection.Count)
            {
                QC.DebugError("GeneralDataCollection has duplicates assigned to same vehicle");
            }
            if (CouplingDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                QC.DebugError("CouplingDataCollection has duplicates assigned to same vehicle");
            }
            if (CouplingDataCollection.Count(o => o.TrailerSettingsId != 0) != TrailersCollection.Count)
            {
                QC.DebugError("CouplingDataCollection has duplicates assigned to same vehicle");
            }
            if (SteeringDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                QC.DebugError("SteeringDataCollection has duplicates assigned to same vehicle");
            }

            VerifyVehicleSettings();
            VerifyTrailerSettings();
        }

        /// <summary>
        /// For each trailer, follows its settings to each record and checks that the record points
        /// back through TrailerSettingsId. A trailer without settings is reported and its other
        /// checks are skipped. Steering and front axles are not checked for trailers.
        /// </summary>
        public void VerifyTrailerSettings()
        {
            foreach (var trailer in TrailersCollection)
            {
                var vSettings = trailer.GetSettings();

                if (vSettings == null)
                {
                    QC.DebugError($"Vehicle {trailer.Title} does not have settings");
                    continue;
                }

                var generalData = vSettings.GetGeneralData();

                if (generalData == null)
                {
                    QC.DebugError($"Vehicle {trailer.Title} does not have General Data");
                }
                else
                {
                    if (generalData.TrailerSettingsId != vSettings.Id)
                    {
                        QC.DebugError($"Vehicle {trailer.Title} General Data ID does not match Vehicle Settings ID");
                    }
                }

                var vBodyData = vSettings.GetVehicleBody();

                if (vBodyData == null)
                {
                    QC.DebugError($"Vehicle {trailer.Title} does not have Vehicle Body Data");
                }
                else
                {
                    if (vBodyData.TrailerSettingsId != vSettings.Id)
                    {
                        QC.DebugError($"Vehicle {trailer.Title} Vehicle Body Data ID does not match Vehicle Settings ID");
                    }
                }

                var couplingsData = vSettings.GetCouplings();

                if (couplingsData == null)
                {
                    QC.DebugError($"Vehicle {trailer.Title} does not have Coupling Data");
                }
                else
                {
                    if (couplingsData.TrailerSettingsId != vSettings.Id)
                    {
                        QC.DebugError($"Vehicle {trailer.Title} Coupling Data ID does not match Vehicle Settings ID");
                    }
                }

                var rearAxleData = vSettings.GetRearAxles();


                if (rearAxleData == null)
                {
                    QC.DebugError($"Vehicle {trailer.Title} does not have Rear Axles Data");
                }
                else
                {
                    // Every rear axle of the trailer must carry this settings id, not only the
                    // primary one.
                    foreach (var item in rearAxleData)
                    {
                        if (item.TrailerSettingsId != vSettings.Id)
                        {
                            QC.DebugError($"Vehicle {trailer.Title} Rear Axle Data ID does not match Vehicle Settings ID");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vehicle counterpart of VerifyTrailerSettings. It compares VehicleSettingsId and also
        /// covers steering data and front axles.
        /// </summary>
        public void VerifyVehicleSettings()
        {
            foreach (var vehicle in VehiclesCollection)
            {
                var vSettings = vehicle.GetSettings();

                if (vSettings == null)
                {
                    QC.DebugError($"Vehicle {vehicle.Title} does not have settings");
                    continue;
                }

                var generalData = vSettings.GetGeneralData();

                if (generalData == null)
                {
                    QC.DebugError($"Vehicle {vehicle.Title} does not have General Data");
                }
                else
                {
                    if (generalData.VehicleSettingsId != vSettings.Id)
                    {
                        QC.DebugError($"Vehicle {vehicle.Title} General Data ID does not match Vehicle Settings ID");
                    }
                }

                var vBodyData = vSettings.GetVehicleBody();

                if (vBodyData == null)
                {
                    QC.DebugError($"Vehicle {vehicle.Title} does not have Vehicle Body Data");
                }
                else
                {
                    if (vBodyData.VehicleSettingsId != vSettings.Id)
                    {
                        QC.DebugError($"Vehicle {vehicle.Title} Vehicle Body Data ID does not match Vehicle Settings ID");
                    }
                }

                var steeringData = vSettings.GetSteering();

                if (steeringData == null)
                {
                    QC.DebugError($"Vehicle {vehicle.Title} does not have Steering Data");
                }
                else
                {
                    if (steeringData.VehicleSettingsId != vSettings.Id)
                    {
                        QC.DebugError($"Vehicle {vehicle.Title} Steering Data ID does not match Vehicle Settings ID");
                    }
                }

                var couplingsData = vSettings.GetCouplings();

                if (couplingsData == null)
                {
                    QC.DebugError($"Vehicle {vehicle.Title} does not have Coupling Data");
                }
                else
                {
                    if (couplingsData.VehicleSettingsId != vSettings.Id)
                    {
                        QC.DebugError($"Vehicle {vehicle.Title} Coupling Data ID does not match Vehicle Settings ID");
                    }
                }

                var frontAxleData = vSettings.GetFrontAxles();


                if (frontAxleData == null)
                {
                    QC.DebugError($"Vehicle {vehicle.Title} does not have Front Axles Data");
                }
                else
                {
                    foreach (var item in frontAxleData)
                    {
                        if (item.VehicleSettingsId != vSettings.Id)
                        {
                            QC.DebugError($"Vehicle {vehicle.Title} Front Axle Data ID does not match Vehicle Settings ID");
                        }
                    }
                }

                var rearAxleData = vSettings.GetRearAxles();


                if (rearAxleData == null)
                {
                    QC.DebugError($"Vehicle {vehicle.Title} does not have Rear Axles Data");
                }
                else
                {
                    foreach (var item in rearAxleData)
                    {
                        if (item.VehicleSettingsId != vSettings.Id)
                        {
                            QC.DebugError($"Vehicle {vehicle.Title} Rear Axle Data ID does not match Vehicle Settings ID");
                        }
                    }
                }
            }
        }
        #endregion

        #region Add Item
        /// <summary>
        /// Copies the native rear axles into UI records with a zero-padded title, "Axle 00", "Axle
        /// 01", and so on. Up to 100 axles, this padding keeps the Title ordering in
        /// GetRearAxleData equal to the index order. The first axle is primary and has a spacing of
        /// 0.
        /// </summary>
        void AddRearAxles (MiteroVehicleMgd kbVehicleMgd, ulong vehiclesettingsId, ulong trailersettingsId)
        {
            if (kbVehicleMgd.rearAxles() != null && kbVehicleMgd.rearAxles().axlesCount() > 0)
            {
                double prevOffset = 0;
                for (int j = 0; j < kbVehicleMgd.rearAxles().axlesCount(); j++)
                {
                    if (j > 0)
                        prevOffset = kbVehicleMgd.rearAxles().axleAt(j - 1).offset() - kbVehicleMgd.rearAxles().axleAt(j).offset();

                    MiteroUiRearAxleData axle = new MiteroUiRearAxleData(kbVehicleMgd.rearAxles().axleAt(j)) { Title = string.Format("Axle {0:00}", j), VehicleSettingsId = vehiclesettingsId, TrailerSettingsId = trailersettingsId, OffsetFromPreviousAxle = prevOffset , IsPrimary = j == 0, LibService = this };
                    // AddRearAxle returns silently if the Id already exists. Otherwise it stores
                    // the axle with the same two settings ids given here.
                    AddRearAxle(axle, vehiclesettingsId, trailersettingsId);
                }
            }
        }
        /// <summary>
        /// Copies the native front axles into UI records, then always adds the rear axles for the
        /// same vehicle settings, even when there are no front axles.
        /// </summary>
        void AddFrontAxles (MiteroVehicleMgd kbVehicleMgd, ulong settingsId)
        {
            if (kbVehicleMgd.frontAxles() != null)
            {
                double prevOffset = 0;
                for (int j = 0; j < kbVehicleMgd.frontAxles().axlesCount(); j++)
                {
                    if (j > 0)
                    {
                        // Front spacing is the reverse of the rear case: current minus previous.
                        // Example: offsets 0.0 and 1.5 give 1.5.
                        prevOffset = kbVehicleMgd.frontAxles().axleAt(j).offset() - kbVehicleMgd.frontAxles().axleAt(j - 1).offset();
                    }

                    MiteroUiFrontAxleData axle = new MiteroUiFrontAxleData(kbVehicleMgd.frontAxles().axleAt(j)) { Title = string.Format("Axle {0:00}", j), VehicleSettingsId = settingsId, OffsetFromPreviousAxle = prevOffset, IsPrimary = j == 0, LibService = this };
                    AddFrontAxle(axle, settingsId);
                }
            }
            AddRearAxles(kbVehicleMgd, settingsId, 0);
        }
        #endregion

        #region Swept Paths

        /// <summary>
        /// Creates the two fixed groups and fills SweptPathCollection from the drawing database
        /// that is current when this is called.
        /// </summary>
        void BuildSweptPaths ()
        {
            // Adds 2 Objects into the list: Horizontal-Vertical
            var vPath = new MiteroUiSweptPathGroup() { Id = 2, Title = SweptPathKind.Vertical, LibService = this };
            SweptPathGroupCollection.Add(vPath);


            var hPath = new MiteroUiSweptPathGroup() { Id = 1, Title = SweptPathKind.Horizontal, LibService = this };
            SweptPathGroupCollection.Add(hPath);

            var wDb = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase;

            var list = BuildSweptPaths(wDb);
            foreach (var item in list)
                SweptPathCollection.Add(item);
        }

        /// <summary>
        /// Reads swept path entities from db and maps each tuple to a UI swept path: Item1 is the
        /// ObjectId, Item2 the title, Item3 visibility, Item4 inverted into
        /// IsClashDetectionVisible, and Item5 IsClashDetectionCalculated. Horizontal paths get
        /// GroupId 1 and vertical paths GroupId 2. The Id comes from the ObjectId's OldIdPtr.
        /// </summary>
        internal static List<ISweptPath> BuildSweptPaths (Database db)
        {
            List<ISweptPath> TempSweptPathCollection = new List<ISweptPath> ();

            var horizontalSweptPaths = new List<Tuple<ObjectId, string, bool, bool, bool>>();
            var verticalSweptPaths = new List<Tuple<ObjectId, string, bool, bool, bool>>();

            using (var tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    MiteroUtils.GetSweptPathEntities(tr, db, horizontalSweptPaths, verticalSweptPaths);
                }
                finally
                {
                    // Commit sits in finally, so it runs even when the read throws; the exception
                    // then continues after the using block disposes the transaction.
                    tr.Commit();
                }
            }

            for ( int i = 0; i < horizontalSweptPaths.Count; i++)
            {
                var tempSweptPath = new MiteroUiSweptPath(SweptPathKind.Horizontal)
                {
                    Title = horizontalSweptPaths[i].Item2,
                    Id = (ulong)horizontalSweptPaths[i].Item1.OldIdPtr,
                    GroupId = 1,
                    SweptPathId = horizontalSweptPaths[i].Item1,
                    IsVisible = horizontalSweptPaths[i].Item3,
                    IsClashDetectionVisible = !horizontalSweptPaths[i].Item4,
                    IsClashDetectionCalculated = horizontalSweptPaths[i].Item5
                };
                // An empty title falls back to the text of the entity's handle.
                if (tempSweptPath.Title.Count() == 0)
                    tempSweptPath.Title = horizontalSweptPaths[i].Item1.Handle.ToString();
                TempSweptPathCollection.Add(tempSweptPath);
            }

            for (int i = 0; i < verticalSweptPaths.Count; i++)
            {
                var tempSweptPath = new MiteroUiSweptPath(SweptPathKind.Vertical)
                {
                    Title = verticalSweptPaths[i].Item2,
                    Id = (ulong)verticalSweptPaths[i].Item1.OldIdPtr,
                    GroupId = 2,
                    SweptPathId = verticalSweptPaths[i].Item1,
                    IsVisible = verticalSweptPaths[i].Item3,
                    IsClashDetectionVisible = !verticalSweptPaths[i].Item4,
                    IsClashDetectionCalculated = verticalSweptPaths[i].Item5
                };
                if (tempSweptPath.Title.Count() == 0)
                    tempSweptPath.Title = verticalSweptPaths[i].Item1.Handle.ToString();
                TempSweptPathCollection.Add(tempSweptPath);
            }

            return TempSweptPathCollection;
        }

        #endregion

        #region New vehicle lib functions
        /// <summary>
        /// Rebuilds a native axle set from UI axle data. Offsets accumulate from the starting
        /// offset: rear axles subtract each OffsetFromPreviousAxle and front axles add it. Example:
        /// a rear start of 2.0 with spacings 0 and 1.3 places axles at 2.0 and 0.7.
        /// </summary>
        void AssignAxlesAndWheels (IEnumerable<IAxleData> axleData, MiteroAxlesMgd miteroAxlesMgd, double offset, EAxlePosition axlesPosition)
        {
            // Existing native axles are discarded first, so the result depends only on axleData.
            miteroAxlesMgd.removeAllAxles();
            for (int j = 0; j < axleData.Count(); j++)
            {
                offset += axlesPosition == EAxlePosition.POS_REAR_AXLE ? -axleData.ElementAt(j).OffsetFromPreviousAxle : axleData.ElementAt(j).OffsetFromPreviousAxle;

                MiteroAxleMgd kbAxleMgd = new MiteroAxleMgd(axlesPosition);
                miteroAxlesMgd.addAxle(kbAxleMgd);

                kbAxleMgd.setId(axleData.ElementAt(j).Id);
                kbAxleMgd.setOffset(offset);
                kbAxleMgd.setWheeltrack(axleData.ElementAt(j).WheelTrack);
                kbAxleMgd.setFixedAxle(MiteroUiAxleData.IsFixedStringToValue(axleData.ElementAt(j).AxleType));

                var wheels = axleData.ElementAt(j).Wheels;
                // A wheel count of 0 still produces one left and one right wheel per axle.
                if (wheels == 0) wheels++;
                for (int k = 0; k < wheels; k++)
                {
                    MiteroWheelMgd kbWheelMgd = new MiteroWheelMgd(EWheelPosition.POS_LEFT_WHEEL);
                    kbWheelMgd.setTireWidth(axleData.ElementAt(j).TyerWidth);
                    kbWheelMgd.setTireDiameter(axleData.ElementAt(j).TyerDiameter);

                    // Every wheel after the first on a side is offset by 5% of the tyre diameter.
                    // Example: a diameter of 1.0 gives 0.05.
                    if (k > 0)
                        kbWheelMgd.setOffset(axleData.ElementAt(j).TyerDiameter * 0.05);

                    kbAxleMgd.addWheel(kbWheelMgd);
                    // Cloned so the right wheel is a separate object with the same tyre sizes and
                    // offset, differing only in position.
                    kbWheelMgd = kbWheelMgd.clone();
                    kbWheelMgd.setWheelPosition(EWheelPosition.POS_RIGHT_WHEEL);
                    kbAxleMgd.addWheel(kbWheelMgd);
                }

                var wheelsWidth = kbAxleMgd.wheelsWidth(EWheelPosition.POS_LEFT_WHEEL);
                // The wheel track is reduced by the width of the left-side wheels. Example: a
                // track of 2.0 with a left wheel width of 0.3 leaves 1.7.
                kbAxleMgd.setWheeltrack(kbAxleMgd.wheeltrack() - wheelsWidth);
            }
        }

        /// <summary>
        /// Writes the edited settings contexts into the native composition. Context i maps to
        /// composition entry i, with the head vehicle first. miteroVehicleLibMgd may be null when
        /// building a throwaway vehicle for validation; then no library is touched.
        /// </summary>
        internal void FromUiToDbVehicleComposition (MiteroVehicleLibraryMgd miteroVehicleLibMgd, MiteroVehicleMgd miteroVehicleMgd, ICombinationUnit combinationUnit, ISettingsContextModel[] settingsContexts)
        {
            // Reassigned at each loop step to composition entry i, which the rest of that step
            // writes into.
            MiteroVehicleMgd kbVehicleMgd = miteroVehicleMgd;
            if (combinationUnit != null)
                kbVehicleMgd.setCompositionName(combinationUnit.Title);

            var vehComposition = kbVehicleMgd.vehicleComposition();
            IEnumerable<IVehicleUnit> trailersData = settingsContexts.Where(o=>o.VehicleUnit is ITrailer).Select(o => o.VehicleUnit);
            // The native trailer chain is rebuilt only when the number of trailer contexts differs
            // from the composition length minus the head. Example: 2 trailer contexts against a
            // composition of head plus 1 gives 2 != 1, so the chain is rebuilt. With equal counts,
            // the existing native trailers are updated in place.
            if (trailersData.Count() != (vehComposition.Count()) - 1)
            {
                // remove all composition trailers
                if (miteroVehicleLibMgd != null)
                {
                    // Ids are gathered before any removal; each is then looked up by id in the
                    // library, and ids not found are skipped.
                    List<ulong> idsToRemove = new List<ulong>();
                    for (int j = 1; j < vehComposition.Count(); j++)
                        idsToRemove.Add(vehComposition[j].id());
                    foreach (ulong id in idsToRemove)
                    {
                        int idx = 0;
                        if (miteroVehicleLibMgd.findVehicleIndex(id, ref idx))
                            miteroVehicleLibMgd.removeVehicleAt(idx);
                    }
                }
                vehComposition.Clear();
                kbVehicleMgd.removeAllChildVehicles();

                MiteroVehicleMgd lastVehicle = kbVehicleMgd;
                // New trailers are chained head -> first -> second in context order, using the UI
                // ids and titles. They join the library only when one is supplied.
                foreach (IVehicleUnit trailerData in trailersData)
                {
                    var trailerMgd = new MiteroVehicleMgd();
                    trailerMgd.setId(trailerData.Id);
                    trailerMgd.setName(trailerData.Title);

                    if (miteroVehicleLibMgd != null)
                        miteroVehicleLibMgd.addVehicle(trailerMgd);

                    lastVehicle.setChildVehicle(trailerMgd);
                    lastVehicle = trailerMgd;
                }

                // Read again so entry i lines up with settingsContexts[i]: entry 0 is the head,
                // followed by one entry per trailer context.
                vehComposition = kbVehicleMgd.vehicleComposition();
            }

            var settingsCount = settingsContexts.Count();
            // Each context index must exist in vehComposition. Context 0 is expected to hold the
            // head vehicle, since only the IVehicle branch below writes steering and front axles.
            for (int i = 0; i < settingsCount; i++)
            {
                kbVehicleMgd = vehComposition[i];
                double frontOffset = 0;
                ISettings steering = null;
                MiteroUiSteeringData tempSteering = null;
                var currSettingsContext = settingsContexts[i];
                if (currSettingsContext.VehicleUnit is IVehicle)
                {
                    var vehicle = currSettingsContext.VehicleUnit as IVehicle;
                    IVehicleSettings vSettings = GetVehicleSettings(vehicle.SettingsId);

                    // Context data wins; the stored settings are the fallback. The fallback cast
                    // requires the stored steering record to be a MiteroUiSteeringData.
                    tempSteering = (currSettingsContext.SteeringData as MiteroUiSteeringData) ?? (MiteroUiSteeringData)vSettings.GetSteering();
                    // A calculated maximum steering angle becomes an angle limit in radians.
                    // Otherwise AngleFrom picks a wall-to-wall radius, a curb-to-curb radius or a
                    // wheel angle in radians. Any other AngleFrom value leaves the existing limit
                    // unchanged.
                    if (tempSteering.CalculateMaxSteeringAngle)
                        kbVehicleMgd.setSteeringLimit(new MiteroSteeringLimitMgd(ToRadians(tempSteering.MaximumSteeringAngle), ESteeringLimit.SL_STEERING_ANGLE));
                    else
                        if (tempSteering.AngleFrom == AngleFrom.WALLTOWALLRADIUS)
                            kbVehicleMgd.setSteeringLimit(new MiteroSteeringLimitMgd(tempSteering.WallToWallRadius, ESteeringLimit.SL_WALL_TO_WALL_RADIUS));

                        else if (tempSteering.AngleFrom == AngleFrom.CURBTOCURBRADIUS)
                            kbVehicleMgd.setSteeringLimit(new MiteroSteeringLimitMgd(tempSteering.CurbToCurbRadius, ESteeringLimit.SL_CURB_TO_CURB_RADIUS));

                        else if (tempSteering.AngleFrom == AngleFrom.MAXIMUMWHEELANGLE && tempSteering.CalculateMaxSteeringAngle == false)
                            kbVehicleMgd.setSteeringLimit(new MiteroSteeringLimitMgd(ToRadians(tempSteering.MaxWheelAngle), ESteeringLimit.SL_WHEEL_ANGLE));

                    kbVehicleMgd.setLockToLockTime(tempSteering.LockTimeForward);
                    var axlesData = currSettingsContext.FrontAxleData ?? vSettings.GetFrontAxles();
                    foreach (var axlData in axlesData)
                    {
                        axlData.AxleType = MiteroUiAxleData.IsFixedToString(false); // we don't allow fixed axles in the front
                        frontOffset += axlData.OffsetFromPreviousAxle;
                    }
                    // The front axle group is centred on zero. Example: spacings 0 and 1.4 sum to
                    // 1.4, giving a start of -0.7, so AssignAxlesAndWheels places the axles at
                    // -0.7 and 0.7.
                    frontOffset *= -0.5;

                    AssignAxlesAndWheels(axlesData, kbVehicleMgd.frontAxles(), frontOffset, EAxlePosition.POS_FRONT_AXLE);
                    steering = vSettings;
                }
                else
                {
                    // Trailers get no steering or front axle data. The trailer settings act as the
                    // fallback source for the general and body records below.
                    var trailerDataModel = currSettingsContext.VehicleUnit as ITrailer;
                    kbVehicleMgd.setName(trailerDataModel.Title);
                    ITrailerSettings tSettings = GetTrailerSettings(trailerDataModel.SettingsId);
                    steering = tSettings;
                }

                // The record in the context is used when present; otherwise the one stored for the
                // vehicle or trailer settings. The name set here replaces any name written earlier
                // in this step.
                var genData = currSettingsContext.GeneralData ?? steering.GetGeneralData();
                kbVehicleMgd.setName(genData.VehicleUnitName);
                kbVehicleMgd.setProfileBlockName(genData.VehicleBlock);
                // The type is set before the body checks below because they read
                // kbVehicleMgd.type().
                kbVehicleMgd.setType(MiteroUiUtils.TypeFromString(genData.UnitType));
                kbVehicleMgd.setSteeringType(MiteroUiGeneralData.SteeringTypeFromString(genData.SteeringType));

                var vbData = currSettingsContext.VehicleBodyData ?? steering.GetVehicleBody();

                kbVehicleMgd.setWidth(vbData.Width);
                kbVehicleMgd.setBodyMaxHeight(vbData.Height);
                kbVehicleMgd.setBodyMinGroundOffset(vbData.GroundClearance);

                if (Math.Abs(vbData.CabinLength) < MiteroStaticWindowsAndVaribles.Epsilon ||
                           Math.Abs(vbData.ChassisWidth) < MiteroStaticWindowsAndVaribles.Epsilon ||
                           (kbVehicleMgd.type() != EVehicleType.VEH_RIGID_TRUCK && kbVehicleMgd.type() != EVehicleType.VEH_SWAP_BODY_TRUCK))
                {
                    // Cabin length and chassis width are kept only when both are defined
                    // and the vehicle type uses them; otherwise the body is rectangular
                    vbData.CabinLength = 0;
                    vbData.ChassisWidth = 0;
                }
                // When the condition above matched, these writes are zeros, and vbData itself has
                // also been changed to 0.
                kbVehicleMgd.setBodyCabinLength(vbData.CabinLength);
                kbVehicleMgd.setBodyChassisWidth(vbData.ChassisWidth);

                if (kbVehicleMgd.type() == EVehicleType.VEH_SWAP_BODY_TRUCK)
                {
                    // For swap-body trucks, the native cabin length receives the body length minus
                    // the cabin length. Example: Length 10 and CabinLength 2.5 give 7.5.
                    kbVehicleMgd.setBodyCabinLength(vbData.Length - vbData.CabinLength);
                }

                // A user-defined outline is used only with more than two points; otherwise an
                // empty list is passed for that view. The cast requires vbData to be a
                // MiteroUiVehicleBodyData.
                if (vbData.PlanStyle == BodyStyle.USERDEFINED && ((MiteroUiVehicleBodyData)vbData)._kbHBody.Count > 2)
                    kbVehicleMgd.setUserDefinedBody(ESweptPathType.HORIZONTAL_TYPE, ((MiteroUiVehicleBodyData)vbData)._kbHBody);
                else
                    kbVehicleMgd.setUserDefinedBody(ESweptPathType.HORIZONTAL_TYPE, new List<Point3d>());
                if (vbData.VerticalStyle == BodyStyle.USERDEFINED && ((MiteroUiVehicleBodyData)vbData)._kbVBody.Count > 2)
                    kbVehicleMgd.setUserDefinedBody(ESweptPathType.VERTICAL_TYPE, ((MiteroUiVehicleBodyData)vbData)._kbVBody);
                else
                    kbVehicleMgd.setUserDefinedBody(ESweptPathType.VERTICAL_TYPE, new List<Point3d>());


                // Ladder drawing depends on the raw type code. Code 1001 clears DF_NO_LADDER and
                // sets DF_DRAW_LADDER; code 1000 sets DF_DRAW_LADDER; every other type clears it.
                EDrawFlags kbDrawFlags = kbVehicleMgd.drawFlags();
                if ((int)kbVehicleMgd.type() == 1001)
                {
                    kbDrawFlags &= ~EDrawFlags.DF_NO_LADDER;
                    kbDrawFlags |= EDrawFlags.DF_DRAW_LADDER;
                }
                else if ((int)kbVehicleMgd.type() == 1000)
                {
                    kbDrawFlags |= EDrawFlags.DF_DRAW_LADDER;
                }
                else
                {
                    kbDrawFlags &= ~EDrawFlags.DF_DRAW_LADDER;
                }
                kbVehicleMgd.setDrawFlags(kbDrawFlags);

                // Taken from the context with no fallback. Spacings are summed up to the first
                // fixed axle, plus half the span of the fixed axles that follow it. Example:
                // spacings [0, 1.3, 1.3], all fixed: j = 0 adds 0, the tandem run adds 2.6, and
                // the result is 0 + 1.3 = 1.3.
                List<IRearAxlesData> rearAxlesData = currSettingsContext.RearAxleData;
                double effectiveWheelBase = 0;
                bool foundTandemAxles = false;
                for (int j = 0; j < rearAxlesData.Count(); j++)
                {
                    effectiveWheelBase += rearAxlesData.ElementAt(j).OffsetFromPreviousAxle;
                    if (MiteroUiAxleData.IsFixedStringToValue(rearAxlesData.ElementAt(j).AxleType))
                    {
                        double tandemOffset = 0;
                        int k = j + 1;
                        for (; k < rearAxlesData.Count(); k++)
                        {
                            if (!MiteroUiAxleData.IsFixedStringToValue(rearAxlesData.ElementAt(k).AxleType))
                            {
                                break;
                            }
                            tandemOffset += rearAxlesData.ElementAt(k).OffsetFromPreviousAxle;
                        }
                        // Axles after the first run of fixed axles are forced non-fixed, as the
                        // inline remark states.
                        for ( ; k < rearAxlesData.Count(); k++)
                            rearAxlesData.ElementAt(k).AxleType = MiteroUiAxleData.IsFixedToString(false);  // we don't allow fixed axles in the non first tandem axles

                        effectiveWheelBase += tandemOffset * 0.5;
                        foundTandemAxles = true;
                        break;
                    }
                }
                if (!foundTandemAxles && rearAxlesData.Count() > 0)
                    effectiveWheelBase = rearAxlesData.First().EffectiveWheelBase - vbData.Wheelbase;

                // effectiveWheelBase is the starting offset from which rear axle offsets are
                // subtracted.
                AssignAxlesAndWheels(rearAxlesData, kbVehicleMgd.rearAxles(), effectiveWheelBase, EAxlePosition.POS_REAR_AXLE);


                // With a tandem and a positive body Wheelbase, wb = Wheelbase + effective -
                // frontOffset. Example: 5 + 1.3 - (-0.7) = 7.0. Without a tandem, wb is the first
                // rear axle's EffectiveWheelBase - frontOffset, and it stays 0 when there are no
                // rear axles.
                double wb = 0;
                if (foundTandemAxles)
                {
                    if (vbData.Wheelbase > MiteroStaticWindowsAndVaribles.Epsilon)
                        wb = vbData.Wheelbase + effectiveWheelBase - frontOffset;
                }
                else
                {
                    if (rearAxlesData.Count() > 0)
                        wb = rearAxlesData.First().EffectiveWheelBase - frontOffset;
                }
                
                kbVehicleMgd.setWheelbase(wb);

                // The largest front axle offset, or 0 without front axles, plus the body's
                // FrontOverHang gives the front overhang. Type code 1000 replaces it with
                // CargoSectionLength - Length.
                double min_axle_max_val = double.MinValue;
                if (kbVehicleMgd.frontAxles() != null)
                {
                    for (int j = 0; j < kbVehicleMgd.frontAxles().axlesCount(); j++)
                        min_axle_max_val = Math.Max(min_axle_max_val, kbVehicleMgd.frontAxles().axleAt(j).offset());
                }
                if (min_axle_max_val == double.MinValue)
                    min_axle_max_val = 0;
                kbVehicleMgd.setFrontOverhang(min_axle_max_val + vbData.FrontOverHang);
                if ((int)kbVehicleMgd.type() == 1000)
                    kbVehicleMgd.setFrontOverhang(-vbData.Length + vbData.CargoSectionLength);


                // Shifts the rear overhang by the gap between the body Length and the native
                // length. Example: Length 12 against a native length of 11.4 adds 0.6.
                kbVehicleMgd.setRearOverhang(kbVehicleMgd.rearOverhang() + (vbData.Length - kbVehicleMgd.length(false)));

                // The smallest front axle offset, or 0 without front axles, is the reference for
                // both coupling offsets below.
                double min_front_axle_off = double.MaxValue;
                if (kbVehicleMgd.frontAxles() != null)
                {
                    for (int j = 0; j < kbVehicleMgd.frontAxles().axlesCount(); j++)
                        min_front_axle_off = Math.Min(min_front_axle_off, kbVehicleMgd.frontAxles().axleAt(j).offset());
                }
                if (min_front_axle_off == double.MaxValue)
                    min_front_axle_off = 0;

                // Taken from the context with no fallback to stored settings. The rear coupling
                // offset is wheelbase + reference - RearCouplingOffset, for example 7.0 + (-0.7) -
                // 0.5 = 5.8. Articulation angles are converted to radians.
                var couplingsData = currSettingsContext.CouplingsData;

                kbVehicleMgd.frontCoupling().setIsEnabled(couplingsData.IsFrontCoupling);
                kbVehicleMgd.frontCoupling().setOffset(couplingsData.FrontCouplingOffset + min_front_axle_off);
                kbVehicleMgd.rearCoupling().setIsEnabled(couplingsData.IsRearCoupling);
                kbVehicleMgd.rearCoupling().setOffset(kbVehicleMgd.wheelbase() + min_front_axle_off - couplingsData.RearCouplingOffset);
                kbVehicleMgd.rearCoupling().setGroundOffset(couplingsData.Height);
                kbVehicleMgd.rearCoupling().setMaxVAngle(ToRadians(couplingsData.MaximumVerticalArticulationAngle));
                kbVehicleMgd.rearCoupling().setMaxHAngle(ToRadians(couplingsData.MaximumHorizontalArticulationAngle));
            }
        }
        #endregion

        #region Initialize Service
        /// <summary>
        /// Empty: all loading happens in the constructors.
        /// </summary>
        public void InitializeService ()
        {
        }
        #endregion

        #region CRUD: Get

        /// <summary>
        /// Linear search; returns null when no settings object has this Id. GetVehicleSettings and
        /// the Get methods below that use FirstOrDefault or Find share this behaviour.
        /// </summary>
        public IVehicleSettings GetVehicleSettings (ulong settingsId)
        {
            var vSettings = VehicleSettingsCollection.FirstOrDefault(o => o.Id == settingsId);
            return vSettings;
        }
        public ITrailerSettings GetTrailerSettings (ulong settingsId)
        {
            var vSettings = TrailerSettingsCollection.FirstOrDefault(o => o.Id == settingsId);
            return vSettings;
        }

        /// <summary>
        /// Returns the backing list itself, so callers see later additions and removals.
        /// </summary>
        public IEnumerable<ILibrary> GetLibraries ()
        {
            return LibraryCollection;
        }

        public ILibrary GetLibrary (ulong LibraryId)
        {
            ILibrary library = LibraryCollection.Find(o => o.Id == LibraryId);
            return library;
        }

        /// <summary>
        /// The new library is not stored; it joins LibraryCollection and the native libraries only
        /// when passed to AddLibrary.
        /// </summary>
        public ILibrary GetNewLibrary (bool isMetric)
        {
            var lib = new MiteroUiLibrary() { LibService = this, IsMetric = isMetric };
            lib.Title = "New library";
            return lib;
        }

        public ICombinationUnit GetCombination (ulong combinationId)
        {
            ICombinationUnit item = CombinationCollection.FirstOrDefault(o => o.Id == combinationId);
            return item;
        }

        public IEnumerable<ICombinationUnit> GetCombinations (ulong libraryId)
        {
             // Deferred Where: the filter runs each time the result is enumerated, against the
             // list as it is at that moment.
             IEnumerable<ICombinationUnit> items = CombinationCollection.Where(o => o.LibraryId == libraryId);
            return items;
        }

        public IGeneralData GetGeneralData (ulong generalDataId)
        {
            var generalData = GeneralDataCollection.FirstOrDefault(o => o.Id == generalDataId);
            return generalData;
        }

        public ICouplingsData GetCouplingsData (ulong couplingId)
        {
            var couplingData = CouplingDataCollection.FirstOrDefault(o => o.Id == couplingId);
            return couplingData;
        }

        public IVehicleBodyData GetVehicleBodyData (ulong vehicleBodyDataId)
        {
            var vbData = VehicleBodyDataCollection.FirstOrDefault(o => o.Id == vehicleBodyDataId);
            return vbData;
        }

        public ISteeringData GetSteeringData (ulong steeringId)
        {
            var steeringData = SteeringDataCollection.FirstOrDefault(o => o.Id == steeringId);
            return steeringData;
        }

        public IEnumerable<IFrontAxlesData> GetFrontAxlesData (ulong settingsId)
        {
            var fAxlesDatas = FrontAxlesDataCollection.Where(o => o.VehicleSettingsId == settingsId);
            // Ordered by title, so the "Axle 00" naming from AddFrontAxles keeps index order.
            fAxlesDatas = fAxlesDatas.OrderBy(x => x.Title);
            return fAxlesDatas;
        }

        public IEnumerable<IRearAxlesData> GetRearAxleData (ulong settingsId)
        {
            // Matches on the sum of both owner ids. For axles built here, one of the two is 0: a
            // vehicle axle with settings 12 and trailer 0 sums to 12.
            var rAxlesDatas = RearAxlesDataCollection.Where(o => o.VehicleSettingsId + o.TrailerSettingsId == settingsId);
            rAxlesDatas = rAxlesDatas.OrderBy(x => x.Title);
            return rAxlesDatas;
        }

        public IVehicle GetVehicle (ulong vehicleId)
        {
            IVehicle vehicle = VehiclesCollection.Find(o => o.Id == vehicleId);
            return vehicle;
        }

        public IEnumerable<IVehicle> GetVehicles (ulong combinationId)
        {
            // ToList makes a snapshot, unlike GetCombinations, which stays deferred.
            var vehicleData = VehiclesCollection.Where(o => o.CombinationUnitId == combinationId).ToList();

            return vehicleData;
        }

        public IEnumerable<ITrailer> GetTrailers (ulong combinationId)
        {
            var tDatas = TrailersCollection.Where(o => o.CombinationUnitId == combinationId).ToList();
            return tDatas;
        }

        public IEnumerable<ITrailer> GetTrailers ()
        {
            return TrailersCollection;
        }

        public IEnumerable<IVehicle> GetVehicles ()
        {
            return VehiclesCollection;
        }

        /// <summary>
        /// Creates a default native semi-trailer with preset dimensions and builds its UI trailer,
        /// settings and records in memory. It is attached to the given combination's Id, or to 0
        /// when none is given. Nothing is written to a native library here.
        /// </summary>
        public ITrailer GetNewTrailer (ICombinationUnit sourceCombinationUnitData)
        {
            // create a default/empty vehicle and then set settings
            MiteroVehicleMgd kbVehicleMgd = MiteroVehicleMgd.CreateBasicVehicle("New Trailer", 
                EVehicleType.VEH_SEMI_TRAILER, 7.8, 2.0745, 2.49, 7, 0.25, 0.875, 1.82, 3.98);

            MiteroUiTrailer tin = new MiteroUiTrailer(kbVehicleMgd) { LibService = this };
            tin.CombinationUnitId = sourceCombinationUnitData?.Id ?? 0;
            ITrailerSettings tset = BuildTrailerSettings(tin);
            AddTrailerSettings(tset);
            UpdateTrailerSettings(kbVehicleMgd, tset);
            AddTrailer(tin);
            return tin;
        }

        #endregion

        #region CRUD "Set" functions
        /// <summary>
        /// Stamps the unit with libId before storing it. A repeated Id calls QC.DebugError and
        /// leaves both the list and the unit unchanged.
        /// </summary>
        public void AddCombination (ICombinationUnit combinationUnit, ulong libId)
        {
            var itemExist = GetCombination(combinationUnit.Id);
            if (itemExist != null)
            {
                QC.DebugError("Combination already exists");
            }
            else
            {
                combinationUnit.LibraryId = libId;
                CombinationCollection.Add(combinationUnit);
            }
        }
        /// <summary>
        /// Appends without an Id check, like AddGeneralData, AddSteeringData and
        /// AddVehicleBodyData; repeated Ids surface in VerifyDatabase.
        /// </summary>
        public void AddCouplingData (ICouplingsData couplingsData)
        {
            CouplingDataCollection.Add(couplingsData);
        }

        public void AddFrontAxle (IFrontAxlesData frontAxle, ulong vehicleSetId)
        {
            if (FrontAxlesDataCollection.Any(o => o.Id == frontAxle.Id))
            {
                QC.DebugError("FrontAxle Already Exists");
                return;
            }
            // The owner id is overwritten with vehicleSetId whatever the record held before.
            frontAxle.VehicleSettingsId = vehicleSetId;
            FrontAxlesDataCollection.Add(frontAxle);
        }

        public void AddGeneralData (IGeneralData generalData)
        {
            GeneralDataCollection.Add(generalData);
        }

        /// <summary>
        /// A new library is also persisted through UpdateDbLibrary, unless IsViewOnly is set or its
        /// Id is negative. A repeated Id returns before either step.
        /// </summary>
        public void AddLibrary (ILibrary tempLibrary)
        {
            var libraryExists = LibraryCollection.FirstOrDefault(o => o.Id == tempLibrary.Id);
            if (libraryExists != null)
            {
                QC.DebugError("Vehicle library already exists!");
                return;
            }

            LibraryCollection.Add(tempLibrary);
            UpdateDbLibrary(tempLibrary);
        }

        public void UpdateLibrary (ILibrary clonedLibModel)
        {
            var library = GetLibrary(clonedLibModel.Id);
            if (library == null)
            {
                QC.DebugError("Vehicle library doesn't exists!");
                return;
            }

            // Replacement is remove-then-add by Id. The add path runs UpdateDbLibrary, so the
            // clone's general info is written to the native library.
            RemoveLibrary(library.Id);
            AddLibrary(clonedLibModel);
        }

        /// <summary>
        /// Unlike AddFrontAxle, a repeated Id returns silently with no QC.DebugError call.
        /// </summary>
        public void AddRearAxle (IRearAxlesData rearAxle, ulong vihicleSetId, ulong trailerSetId)
        {
            if (RearAxlesDataCollection.Any(o => o.Id == rearAxle.Id))
            {
                return;
            }
            rearAxle.VehicleSettingsId = vihicleSetId;
            rearAxle.TrailerSettingsId = trailerSetId;
            RearAxlesDataCollection.Add(rearAxle);
        }

        public void AddSteeringData (ISteeringData steeringData)
        {
            SteeringDataCollection.Add(steeringData);
        }

        public void AddTrailer (ITrailer newTrailer)
        {
            if (TrailersCollection.Any(o => o.Id == newTrailer.Id))
            {
                QC.DebugError("Trailer already exists");
                return;
            }

            TrailersCollection.Add(newTrailer);
        }

        public void AddTrailerSettings (ITrailerSettings vset)
        {
            var trailerSetting = GetTrailerSettings(vset.Id);
            if (trailerSetting != null)
            {
                QC.DebugError("TrailerSettings already exists");
                return;
            }
            TrailerSettingsCollection.Add(vset);
        }

        public void AddVehicle (IVehicle tempVehicle)
        {
            var vehicleExist = GetVehicle(tempVehicle.Id);
            if (vehicleExist != null)
            {
                QC.DebugError("Vehicle already exists!");
                return;
            }

            VehiclesCollection.Add(tempVehicle);
        }

        public void AddVehicleBodyData (IVehicleBodyData vehicleBodyData)
        {
            VehicleBodyDataCollection.Add(vehicleBodyData);
        }

        public void AddVehicleSettings (IVehicleSettings vset)
        {
            var vSetting = GetVehicleSettings(vset.Id);
            if (vSetting != null)
            {
                QC.DebugError("VehicleSettings already exists");
                return;
            }
            VehicleSettingsCollection.Add(vset);
        }
        #endregion

        #region CRUD: remove functions

        public bool RemoveCombination (ulong combinationId)
        {
            // First throws when no combination has this Id.
            var comb = CombinationCollection.First(o => o.Id == combinationId);
            if (comb == null)
                return false;

            // Only the combination is dropped from the UI lists; its vehicles and trailers stay in
            // their collections.
            CombinationCollection.RemoveAll(o => o.Id == combinationId);

            // The native composition is deleted and the library written unless the Id is 0,
            // subject to the IsViewOnly and lookup checks in RemoveDbVehicleComposition.
            if (combinationId != 0)
                RemoveDbVehicleComposition(comb);
            return true;
        }

        public bool RemoveFrontAxle (ulong id)
        {
            FrontAxlesDataCollection.RemoveAll(o => o.Id == id);
            return true;
        }

        public bool RemoveRearAxle (ulong id)
        {
            RearAxlesDataCollection.RemoveAll(o => o.Id == id);
            return true;
        }

        /// <summary>
        /// Cascades: the trailer goes first, then each removed trailer's settings and records
        /// through RemoveTrailerSettings.
        /// </summary>
        public bool RemoveTrailer (ulong trailerId)
        {
            var trailerList = TrailersCollection.Where(o => o.Id == trailerId).ToList();
            TrailersCollection.RemoveAll(o => o.Id == trailerId);
            foreach (var item in trailerList)
            {
                RemoveTrailerSettings(item.SettingsId);
            }
            return true;
        }

        public bool RemoveVehicle (ulong vehicleId)
        {
            // The matches are copied before RemoveAll so their settings can still be removed.
            var vehicleList = VehiclesCollection.Where(o => o.Id == vehicleId).ToList();
            var rem = VehiclesCollection.RemoveAll(o => o.Id == vehicleId);
            foreach (var item in vehicleList)
            {
                // Cascades into the general, body, coupling, axle and steering records of each
                // removed vehicle's settings.
                RemoveVehicleSettings(item.SettingsId);
            }
            
            return true;
        }

        public void RemoveVehicleSettings (ulong vsetId)
        {
            // Copied before RemoveAll so the data of the settings can still be removed.
            IEnumerable<IVehicleSettings> tempSettings = VehicleSettingsCollection.Where(o => o.Id == vsetId).ToList();
            VehicleSettingsCollection.RemoveAll(o => o.Id == vsetId);
            foreach (var item in tempSettings)
            {
                RemoveGeneralData(item.GeneralDataId);
                RemoveVehicleBody(item.VehicleBodyDataId);
                RemoveCoupling(item.CouplingsDataId);
                // OrderBy reads every match before yielding the first one, so removing from
                // RearAxlesDataCollection inside this loop does not change the sequence being
                // walked. The same holds for the front axle loop.
                foreach (var rearAxle in GetRearAxleData(item.Id))
                {
                    RemoveRearAxle(rearAxle.Id);
                }
                foreach (var frontAxle in GetFrontAxlesData(item.Id))
                {
                    RemoveFrontAxle(frontAxle.Id);
                }
                RemoveSteering(item.SteeringId);
            }
            
        }

        /// <summary>
        /// Trailer counterpart of RemoveVehicleSettings. Trailer settings have no steering or front
        /// axles to remove.
        /// </summary>
        public void RemoveTrailerSettings (ulong trailerSetId)
        {
            var trailerSettings = TrailerSettingsCollection.Where(o => o.Id == trailerSetId).ToList();
            TrailerSettingsCollection.RemoveAll(o => o.Id == trailerSetId);
            foreach (var item in trailerSettings)
            {
                RemoveGeneralData(item.GeneralDataId);
                RemoveVehicleBody(item.VehicleBodyDataId);
                RemoveCoupling(item.CouplingsDataId);
                foreach (var rearAxle in GetRearAxleData(item.Id))
                {
                    RemoveRearAxle(rearAxle.Id);
                }
            }
        }

        public void RemoveSteering (ulong steeringId)
        {
            SteeringDataCollection.RemoveAll(o => o.Id == steeringId);
        }

        public void RemoveVehicleBody (ulong vehiclebodyId)
        {
            VehicleBodyDataCollection.RemoveAll(o => o.Id == vehiclebodyId);
        }

        public void RemoveGeneralData (ulong generalDataId)
        {
            GeneralDataCollection.RemoveAll(o => o.Id == generalDataId);
        }

        public void RemoveCoupling (ulong couplingId)
        {
            CouplingDataCollection.RemoveAll(o => o.Id == couplingId);
        }

        /// <summary>
        /// Removes only the UI library entry. Its combinations, vehicles and the native library are
        /// untouched; the ILibrary overload below also handles the native side.
        /// </summary>
        public void RemoveLibrary (ulong libId)
        {
            LibraryCollection.RemoveAll(o => o.Id == libId);
        }
        #endregion

        #region CRUD: swept paths
        /// <summary>
        /// Returns the backing list itself, not a copy.
        /// </summary>
        public List<ISweptPathGroup> GetSweptGroups ()
        {
            return SweptPathGroupCollection;
        }

        public List<ISweptPath> GetSweptPaths (ulong groupId)
        {
            var paths = SweptPathCollection.Where(o => o.GroupId == groupId).ToList();
            return paths;
        }

        public ISweptPath GetSweptPath (ulong id)
        {
            // First throws when no path has this Id, unlike the checked lookup in DeleteSweptPath.
            var sweptPath = SweptPathCollection.First(o => o.Id == id);
            return sweptPath;
        }

        public void AddSweptPath (ISweptPath sweptPath)
        {
            // A path whose Id is already present is ignored without notice.
            if (!SweptPathCollection.Any(o => o.Id == sweptPath.Id))
                SweptPathCollection.Add(sweptPath);
        }

        public void DeleteSweptPath (ulong id)
        {
            if (SweptPathCollection.Any(o => o.Id == id))
            {
                var sweptPath = SweptPathCollection.First(o => o.Id == id);
                SweptPathCollection.Remove(sweptPath);
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Builds a throwaway native composition from the contexts, with no library and nothing
        /// written. It collects general and body errors for the unit at indextoCheck, and steering
        /// errors only when that context carries steering data.
        /// </summary>
        public IEnumerable<IValidationReport> ValidateSettings (ISettingsContextModel[] settingsContexts, int indextoCheck)
        {
            var libService = this;
            // The context argument is null here, so settingsContexts[0].VehicleUnit must be set;
            // the fallback lookup in CreateClonedLibServiceVehicle reads context.
            var kbVehicleMgd = libService.CreateClonedLibServiceVehicle(null, out var isImperial,
                settingsContexts, indextoCheck);

            IEnumerable<MiteroUiValidationReport> mgderrORs = Array.Empty<MiteroUiValidationReport>();
            // ToArray materialises the general errors at once; the later Concat calls stay
            // deferred until the result is enumerated.
            mgderrORs = MiteroUiUtils.MiteroMgdErrorsToUiErrors(kbVehicleMgd, EErrorType.eGeneralType).ToArray();
            mgderrORs = mgderrORs.Concat(MiteroUiUtils.MiteroMgdErrorsToUiErrors(kbVehicleMgd, EErrorType.eBodyType));
            if (settingsContexts[indextoCheck].SteeringData != null)
                mgderrORs = mgderrORs.Concat(MiteroUiUtils.MiteroMgdErrorsToUiErrors(kbVehicleMgd, EErrorType.eSteeringType));
            return mgderrORs;
        }

        /// <summary>
        /// Resolves the head unit from context 0, or else by the settings id in context. It follows
        /// the unit to its combination and library to set isImperial, then builds a blank native
        /// chain and fills it through FromUiToDbVehicleComposition with no library. It returns the
        /// entry at indextoCheck, or null when no unit or combination is found.
        /// </summary>
        internal MiteroVehicleMgd CreateClonedLibServiceVehicle (MiteroUiVehicleSettingsBaseContext context,
            out bool isImperial, ISettingsContextModel[] settingsContexts, int indextoCheck = 0)
        {
            isImperial = false;
            var vehicle = settingsContexts[0].VehicleUnit;


            if (vehicle == null)
            {
                var vehicles = GetVehicles();

                var vId = context.Id;
                if (context.VehicleSettingsId != 0)
                {
                    vehicle = vehicles.FirstOrDefault(v => v.SettingsId == context.VehicleSettingsId);
                }
                else
                {
                    var allTrailers = GetTrailers();
                    vehicle = allTrailers.FirstOrDefault(v => v.SettingsId == context.TrailerSettingsId);
                }
            }

            if (vehicle == null)
                return null;

            var combination = GetCombination(vehicle.CombinationUnitId);
            if (combination == null)
                return null;

            var lib = GetLibrary(combination.LibraryId);
            isImperial = !lib.IsMetric;
            var trailers = settingsContexts.Skip(1).Select(o => o.VehicleUnit as ITrailer);
            var kbVehicleMgd = new MiteroVehicleMgd();
            var tempKbVeh = kbVehicleMgd;
            // One blank child per context after the first. With 3 contexts whose units 1 and 2 are
            // trailers, the chain has 3 entries; FromUiToDbVehicleComposition then sees 2 == 3 - 1
            // and fills these objects instead of rebuilding.
            for (int i = 0; i < trailers.Count(); i++)
            {
                tempKbVeh.setChildVehicle(new MiteroVehicleMgd());
                tempKbVeh = tempKbVeh.childVehicle();
            }

            FromUiToDbVehicleComposition(null, kbVehicleMgd, combination, settingsContexts);
            var list = kbVehicleMgd.vehicleComposition();
            kbVehicleMgd = list[indextoCheck];

            return kbVehicleMgd;
        }

        /// <summary>
        /// Replaces the stored combination unit with the edited one under libId, then persists the
        /// contexts to the native library. When the Id is not found, it calls QC.DebugError and
        /// changes nothing.
        /// </summary>
        public void UpdateCombination (ICombinationUnit combinationUnit, ulong libId,
            ISettingsContextModel[] contextSettingsModels)
        {
            var existingCombUnit = GetCombination(combinationUnit.Id);
            if (existingCombUnit == null)
            {
                QC.DebugError("Combination Already Exists");
                return;
            }

            CombinationCollection.RemoveAll(o => o.Id == existingCombUnit.Id);
            AddCombination(combinationUnit, libId);
            UpdateDbVehicleComposition(combinationUnit, contextSettingsModels);
        }

     
        /// <summary>
        /// The UI entry is always removed. For non-negative ids with a known file name, the library
        /// is also dropped from the global native collection and its file deleted.
        /// </summary>
        public void RemoveLibrary (ILibrary lib)
        {
            RemoveLibrary(lib.Id);
            if (lib.Id < 0)
                return;
            string file_name = MiteroGlobalVehicleLibraryCollection.findLibraryFileName(lib.Id);
            if (file_name.Length > 0)
            {
                int idx = 0;
                if (MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibraryIndex(lib.Id, ref idx))
                    MiteroGlobalVehicleLibraryCollection.LibraryCollection.removeVehicleLibraryAt(idx);
                File.Delete(file_name);
            }
        }
        #endregion
    }
}
