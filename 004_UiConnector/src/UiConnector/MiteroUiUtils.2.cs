/*
 * Connects the vehicle library layer to the UI with static helpers. It clones a dynamic vehicle,
 * picks a default library and vehicle index pair, turns vehicle validation flags into UI reports,
 * and wraps the vehicle stored on a swept-path entity in a view-only library service. It also
 * converts vehicle types and drawing units to and from display strings. FindDefaultVehicle and
 * CreateDemoVehicleIfNeeded read and change the shared global library collection, and
 * FindDefaultVehicle can also rewrite and save the global paths settings. Under a demo licence,
 * CreateDemoVehicleIfNeeded adds one unsaved demo library to the global collection.
 * FindDefaultVehicle and DemoModeCombinationUnit later locate that library again by its name.
 */
using VelvoTix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TD_Db;
using CommonUtilsMgd;
using System.Linq;
using System.Runtime.CompilerServices;
using Mitero.UIContext.IServices;
using Teigha.DatabaseServices;
using UiConnector.Settings;
using UiConnector.MiteroEnums;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Teigha.Runtime;
using Newtonsoft.Json.Converters;
using BrimeRix.Serialization;
using Mitero.SweptPathUI;
using System.Windows;
using System.Windows.Forms;
using UiConnector.Forms;
using BrimeRix.Sweptpath;
using BrimeRix.Common.Extensions;
using Mitero.UIContext;
using TD_DbRoot;
using BrimeRix.Common;

namespace UiConnector
{
    internal static class MiteroUiUtils
    {
        /// <summary>
        /// Builds an independent copy of a dynamic vehicle. The vehicle is cloned, the clone's
        /// sub-vehicles take the source's ids, and a new wrapper takes the source's dynamic state.
        /// Ids are paired by list position, so the clone's composition must have at least as many
        /// entries, in the same order, as the source's. If the source has three sub-vehicles, clone
        /// entries 0, 1 and 2 receive the ids of source entries 0, 1 and 2.
        /// </summary>
        public static MiteroDynamicVehicleMgd CloneWithVehicle(MiteroDynamicVehicleMgd kbDynVehMgd)
        {
            MiteroVehicleMgd kbClonedVeh = kbDynVehMgd.vehicle().clone();
            List<MiteroVehicleMgd> VehicleCompositionDest = kbDynVehMgd.vehicle().vehicleComposition();
            List<MiteroVehicleMgd> VehicleCompositionClone = kbClonedVeh.vehicleComposition();

            // Forcefully set the kbClonedVeh sub vehicle ids to be the same id as 
            // the original, since the source vehicle is not part of the then library
            // it has an invalid id.
            for (int i = 0; i < VehicleCompositionDest.Count(); i++)
                VehicleCompositionClone[i].setId(VehicleCompositionDest[i].id());

            // The new wrapper is built around the cloned vehicle, not around the source's vehicle
            // object.
            MiteroDynamicVehicleMgd kbClonedVehMgd = new MiteroDynamicVehicleMgd(kbClonedVeh);

            // Copy the state of the original onto the clone
            kbClonedVehMgd.copyFrom(kbDynVehMgd);

            return kbClonedVehMgd;
        }

        /// <summary>
        /// Chooses the library and vehicle indices to preselect, trying sources in a fixed order.
        /// First, under a demo licence, it uses only the demo library. Next it uses the library
        /// holding the saved DefaultVehicleId. Then it takes the first library with vehicles whose
        /// units match the default template. Last, it takes the first library with any vehicles.
        /// The last two steps overwrite and save the default settings. Returns false if library
        /// initialization fails or no step finds a vehicle.
        /// </summary>
        internal static bool FindDefaultVehicle(out int libraryIndex, out int vehicleIndex)
        {
            // Both outputs start at -1 so the checks after each search step can tell whether a
            // match has been found yet.
            libraryIndex = vehicleIndex = -1;

            MiteroInitialize.InitializeDefaultUnits();

            // Units are initialized before the library; on failure the method returns false with
            // both outputs still at -1.
            if (!MiteroInitialize.InitializeLibrary(true))
                return false;

            MiteroVehicleMgd kbDemoVeh;
            // In demo mode only the demo library counts: if it is not in the global collection,
            // the method returns false without trying the other steps.
            if ((kbDemoVeh = MiteroUiUtils.CreateDemoVehicleIfNeeded()) != null)
            {
                // search for demo vehicle
                for (int i = 0; i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
                {
                    MiteroVehicleLibraryMgd kbVehLib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                    // The library name is matched without regard to case. Vehicle index 0 is used
                    // because CreateDemoVehicleIfNeeded places the demo vehicle first in that
                    // library.
                    if (!string.Equals(kbVehLib.name(), MiteroUiStrings.Instance().SweptPathDModeLibraryName, StringComparison.OrdinalIgnoreCase))
                        continue;

                    libraryIndex = i;
                    vehicleIndex = 0;

                    return true;
                }

                return false;
            }

            for (int i = 0; i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
            {
                MiteroVehicleLibraryMgd kbVehLib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                // Empty libraries are skipped, and the first library that holds the saved
                // DefaultVehicleId wins.
                if (kbVehLib.vehiclesCount() == 0)
                    continue;
                int vehicleIndeTemp = 0;

                if (kbVehLib.findVehicleIndex(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId,
                    ref vehicleIndeTemp))
                {
                    // The chosen library is marked checked and written back only when it is not
                    // already checked, so an already checked library causes no write.
                    if (!MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i).isChecked())
                    {
                        MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i).setIsChecked(true);
                        MiteroGlobalVehicleLibraryCollection.write(i);
                    }

                    libraryIndex = i;
                    vehicleIndex = vehicleIndeTemp;
                    break;
                }
            }

            // Reached when the saved default vehicle id is not in any library, for example after
            // that vehicle was removed.
            if ((libraryIndex < 0) || (vehicleIndex < 0))
            {
                // Finds the template whose name equals the saved DefaultTemplateSettings; its
                // LibraryUnits value selects the candidate libraries below.
                ZenvaNexGlobalTemplateSettings kbGlobalSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.
                        Templates.Find(x => x.Settings.Name == MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.
                        DefaultTemplateSettings);
                List<MiteroVehicleLibraryMgd> kbMatchingUnitLibs = MiteroGlobalVehicleLibraryCollection.LibraryCollection.
                    findLibreriesByUnits((ELibraryUnits)kbGlobalSettings.Settings.LibraryUnits);
                // The loop stops at the first matching library with vehicles that is found in the
                // global collection, so the first matching library in the list decides the result.
                for (int i = 0; i < kbMatchingUnitLibs.Count; i++)
                {

                    if (kbMatchingUnitLibs[i].vehiclesCount() == 0)
                        continue;

                    // The default vehicle id is replaced and saved before the library's global
                    // index is looked up, so the saved setting has changed even if that lookup
                    // fails and the loop moves to the next library.
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.
                        DefaultVehicleId = kbMatchingUnitLibs[i].vehicleAt(0).id();

                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();

                    // kbMatchingUnitLibs is a separate list, so the library's position in the
                    // global collection is found by id to give the caller a global index.
                    if (MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibraryIndex(kbMatchingUnitLibs[i].id(), ref libraryIndex))
                    {
                        vehicleIndex = 0;
                        if (!kbMatchingUnitLibs[i].isChecked())
                        {
                            kbMatchingUnitLibs[i].setIsChecked(true);
                            MiteroGlobalVehicleLibraryCollection.write(libraryIndex);
                        }
                        break;
                    }
                }

                // Last resort: any library with at least one vehicle, taking its first vehicle.
                if ((libraryIndex < 0) || (vehicleIndex < 0))
                {
                    for (int i = 0; i < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); i++)
                    {
                        MiteroVehicleLibraryMgd kbVehLib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                        if (kbVehLib.vehiclesCount() == 0)
                            continue;

                        MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.
                            DefaultVehicleId = kbVehLib.vehicleAt(0).id();

                        // The default template is also switched to one whose LibraryUnits equals
                        // this library's units, so the saved vehicle and saved template agree on
                        // units.
                        kbGlobalSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.
                            Find(x => x.Settings.LibraryUnits == (int)kbVehLib.units());

                        MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.
                            DefaultTemplateSettings = kbGlobalSettings.Settings.Name;

                        MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();

                        if (!kbVehLib.isChecked())
                        {
                            kbVehLib.setIsChecked(true);
                            MiteroGlobalVehicleLibraryCollection.write(i);
                        }
                        libraryIndex = i;
                        vehicleIndex = 0;
                        break;
                    }
                }
            }

            // Success requires both indices; for example, if the units step picks a library at
            // global position 2, the outputs are (2, 0) and the result is true.
            return (libraryIndex >= 0) && (vehicleIndex >= 0);
        }

        /// <summary>
        /// Validates the vehicle and keeps only the errors for the requested UI page: general
        /// (names), body (dimensions) or steering. Each error flag is tested with a bitwise AND, so
        /// several errors can be reported at once. For example, flags eIllegalWidth and
        /// eIllegalSteering with eBodyType give one width report; the steering flag needs
        /// eSteeringType. A null vehicle, or a result of eNone, yields an empty list.
        /// </summary>
        internal static List<MiteroUiValidationReport> MiteroMgdErrorsToUiErrors(MiteroVehicleMgd kbVehMgd, EErrorType eErrorType)
        {
            List < MiteroUiValidationReport > liErrors = new List < MiteroUiValidationReport >();

            if (kbVehMgd == null)
                return liErrors;

            VelvoTix.EVehicleError eError = kbVehMgd.validate();
            if (eError == VelvoTix.EVehicleError.eNone)
                return liErrors;

            if (((eError & VelvoTix.EVehicleError.eEmptyName) == VelvoTix.EVehicleError.eEmptyName)
                && (eErrorType == EErrorType.eGeneralType))
            {
                // An empty name yields two reports on the general data. The second is attached to
                // the "VehicleBlock" property with the missing-block message.
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.IGeneralData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidName,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidNameProperty
                });
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.IGeneralData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningBlockDoesntExist,
                    PropertyName = "VehicleBlock"
                });
            }

            if (((eError & VelvoTix.EVehicleError.eEmptyCompositionName) == VelvoTix.EVehicleError.eEmptyCompositionName)
                && (eErrorType == EErrorType.eGeneralType))
            {
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.IGeneralData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidCompositionName,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidCompositionNameProperty
                });
            }

            // Each body flag (wheelbase, width, height, ground clearance) produces one report
            // typed as IVehicleBodyData with its own message and property name.
            if (((eError & VelvoTix.EVehicleError.eIllegalWheelbase) == VelvoTix.EVehicleError.eIllegalWheelbase)
                && (eErrorType == EErrorType.eBodyType))
            {
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidWheelbase,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidWheelbaseProperty
                });
            }

            if (((eError & VelvoTix.EVehicleError.eIllegalWidth) == VelvoTix.EVehicleError.eIllegalWidth)
                && (eErrorType == EErrorType.eBodyType))
            {
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidWidth,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidWidthProperty
                });
            }

            if (((eError & VelvoTix.EVehicleError.eIllegalHeight) == VelvoTix.EVehicleError.eIllegalHeight)
                && (eErrorType == EErrorType.eBodyType))
            {
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidHeight,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidHeightProperty
                });
            }

            if (((eError & VelvoTix.EVehicleError.eIllegalGroundClearance) == VelvoTix.EVehicleError.eIllegalGroundClearance)
                && (eErrorType == EErrorType.eBodyType))
            {
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidGroundClearance,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidGroundClearanceProperty
                });
            }

            // Steering and lock-to-lock errors are reported against ISteeringData and are only
            // produced for the steering page type.
            if (((eError & VelvoTix.EVehicleError.eIllegalSteering) == VelvoTix.EVehicleError.eIllegalSteering)
                && (eErrorType == EErrorType.eSteeringType))
            {
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.ISteeringData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidSteering,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidSteeringProperty
                });
            }

            if (((eError & VelvoTix.EVehicleError.eIllegalLockToLock) == VelvoTix.EVehicleError.eIllegalLockToLock)
                && (eErrorType == EErrorType.eSteeringType))
            {
                liErrors.Add(new MiteroUiValidationReport
                {
                    SettingsDataType = typeof(Mitero.UIContext.IModels.ISteeringData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidLockToLock,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidLockToLockProperty
                });
            }

            return liErrors;
        }

        /// <summary>
        /// Builds a new one-library collection holding copies of the composition vehicles stored on
        /// a swept-path entity, and wraps it in a view-only library service. Returns false, leaving
        /// both ref arguments untouched, when the object id is invalid or erased. On success both
        /// ref arguments are replaced with new objects.
        /// </summary>
        internal static bool CreateSingleLibraryServiceAndCollection(ObjectId sweptPathId, ref ILibraryService libraryService, ref MiteroVehicleLibraryCollectionMgd collection)
        {
            if (!sweptPathId.IsValid || sweptPathId.IsErased)
                return false;

            collection = new MiteroVehicleLibraryCollectionMgd();
            MiteroVehicleLibraryMgd kbRefernceVehLibMgd = new MiteroVehicleLibraryMgd();
            // The library is marked as not saveable, checked and built-in, so it is displayed but
            // not written back like a user library.
            kbRefernceVehLibMgd.IsEnabledToSave = false;
            kbRefernceVehLibMgd.setName("Referenced Library");
            collection.addVehicleLibrary(kbRefernceVehLibMgd);
            kbRefernceVehLibMgd.setIsChecked(true);
            kbRefernceVehLibMgd.setIsBuildInLibrary(true);

            using (Transaction acTrans = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The object is opened read-only; the code goes on to use it as a
                    // ZenvaNexEntityMgd.
                    ZenvaNexEntityMgd kbSweptPathEntMgd = acTrans.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;

                    // Units come from the first generator only when the entity has generators;
                    // otherwise the library keeps the units it was created with.
                    if (kbSweptPathEntMgd.generatorsCount() != 0)
                        kbRefernceVehLibMgd.setUnits(kbSweptPathEntMgd.generatorInfo(0).LibraryUnits);

                    MiteroVehicleMgd kbRootVeh = kbSweptPathEntMgd.vehicle();
                    List<MiteroVehicleMgd> kbRootVehChilds = kbRootVeh.vehicleComposition();
                    // The clone's sub-vehicles receive the original ids by position, the same
                    // pairing used in CloneWithVehicle, and then each is added to the referenced
                    // library.
                    MiteroVehicleMgd kbRootVehClone = kbRootVeh.clone();
                    List<MiteroVehicleMgd> kbRootVehCloneChilds = kbRootVehClone.vehicleComposition();

                    for (int i = 0; i < kbRootVehCloneChilds.Count; i++)
                        kbRootVehCloneChilds[i].setId(kbRootVehChilds[i].id());

                    for (int i = 0; i < kbRootVehCloneChilds.Count; i++)
                        kbRefernceVehLibMgd.addVehicle(kbRootVehCloneChilds[i]);
                }
                finally
                {
                    // Commit runs in finally, so the read transaction is closed even when reading
                    // throws. The exception still propagates, and by then collection has already
                    // been replaced while libraryService has not.
                    acTrans.Commit();
                }
            }

            // The service wraps the same collection that is returned through the ref argument.
            libraryService = new MiteroUiLibraryService(collection);
            libraryService.IsViewOnly = true;
            return true;
        }

        /// <summary>
        /// Resolves a combination unit to its locomotive vehicle by finding the library by
        /// LibraryId and then the vehicle by LocoMotiveId. Both indices start at 0. On the
        /// null-argument path they stay 0, and after a failed lookup they hold whatever the lookup
        /// left in them.
        /// </summary>
        internal static MiteroVehicleMgd MiteroVehicleMgdFromCombinationLibService(Mitero.UIContext.IModels.ICombinationUnit combinationUnit, Mitero.UIContext.IServices.ILibraryService libraryService,
            out int lIndex, out int vIndex)
        {
            lIndex = 0;
            vIndex = 0;

            if (combinationUnit == null || libraryService == null)
                return null;

            // The service must be a MiteroUiLibraryService, because the cast throws for any
            // other implementation.
            MiteroUiLibraryService kbLibSerive = (MiteroUiLibraryService)libraryService;

            if (!kbLibSerive.MiteroVehicleLibraryCollectionMgd.findLibraryIndex(combinationUnit.LibraryId, ref lIndex))
                return null;

            MiteroVehicleLibraryMgd kbVehLib = kbLibSerive.MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(lIndex);

            if (!kbVehLib.findVehicleIndex(combinationUnit.LocoMotiveId, ref vIndex))
                return null;
            
            return kbVehLib.vehicleAt(vIndex);
        }

        /// <summary>
        /// Maps a type name to its enum with exact, case-sensitive string equality. Any unmatched
        /// string, including null and the articulated-bus name, falls through to the
        /// eARTICULATED_BUS default. Names are checked against vehicle names first and then trailer
        /// names.
        /// </summary>
        public static EVehicleType TypeFromString(string sType)
        {
            EVehicleType et = EVehicleType.eARTICULATED_BUS;

            if (sType == VehicleTypeName.Bus)
                et = EVehicleType.eBUS;
            else if (sType == VehicleTypeName.CamperVan)
                et = EVehicleType.eCAMPER_VAN;
            else if (sType == VehicleTypeName.Crossover)
                et = EVehicleType.eCROSSOVER;
            else if (sType == VehicleTypeName.DoubleDeckerBus)
                et = EVehicleType.eDOUBLE_DECKER_BUS;
            else if (sType == VehicleTypeName.FIRETRUCKLARGE)
                et = EVehicleType.eFIRETRUCK_LARGE;
            else if (sType == VehicleTypeName.FireTruckSmall)
                et = EVehicleType.eFIRETRUCK_SMALL;
            else if (sType == VehicleTypeName.Forklift)
                et = EVehicleType.eFORKLIFT;
            else if (sType == VehicleTypeName.GarbageTruckLarge)
                et = EVehicleType.eGARBAGE_TRUCK_LARGE;
            else if (sType == VehicleTypeName.GarbageTruckSmall)
                et = EVehicleType.eGARBAGA_TRUCK_SMALL;
            else if (sType == VehicleTypeName.Micro)
                et = EVehicleType.eMICRO;
            else if (sType == VehicleTypeName.VanMini)
                et = EVehicleType.eMINI_VAN;
            else if (sType == VehicleTypeName.PassengerCar)
                et = EVehicleType.ePASSENGER_CAR;
            else if (sType == VehicleTypeName.SemitrailerTruck)
                et = EVehicleType.eSEMITRAILER_TRUCK;
            else if (sType == VehicleTypeName.TruckLarge)
                et = EVehicleType.eTRUCK_LARGE;
            else if (sType == VehicleTypeName.TruckMedium)
                et = EVehicleType.eTRUCK_MEDIUM;
            else if (sType == VehicleTypeName.TruckMini)
                et = EVehicleType.eTRUCK_MINI;
            else if (sType == VehicleTypeName.Van)
                et = EVehicleType.eVAN;
            else if (sType == VehicleTypeName.Tractor)
                et = EVehicleType.eTRACTOR;
            else if (sType == TrailerTypeName.BasicTrailer)
                et = EVehicleType.eBASIC_TRAILER;
            else if (sType == TrailerTypeName.DrawbarTrailer)
                et = EVehicleType.eDRAWBAR_TRAILER;
            else if (sType == TrailerTypeName.SemiTrailer)
                et = EVehicleType.eSEMI_TRAILER;
            else if (sType == TrailerTypeName.ArticulatedTrailer)
                et = EVehicleType.eARTICULATED_TRAILER;

            return et;
        }

        /// <summary>
        /// Inverse of TypeFromString. eARTICULATED_BUS and any value without a case return the
        /// articulated-bus name. A round trip holds for every listed type; for example, eVAN gives
        /// VehicleTypeName.Van, which TypeFromString maps back to eVAN.
        /// </summary>
        public static string StringFromType(EVehicleType type)
        {
            string sType = VehicleTypeName.ArticulatedBus;
            switch (type)
            {
                case EVehicleType.eBUS:
                    sType = VehicleTypeName.Bus;
                    break;
                case EVehicleType.eCAMPER_VAN:
                    sType = VehicleTypeName.CamperVan;
                    break;
                case EVehicleType.eCROSSOVER:
                    sType = VehicleTypeName.Crossover;
                    break;
                case EVehicleType.eDOUBLE_DECKER_BUS:
                    sType = VehicleTypeName.DoubleDeckerBus;
                    break;
                case EVehicleType.eFIRETRUCK_LARGE :
                    sType = VehicleTypeName.FIRETRUCKLARGE;
                    break;
                case EVehicleType.eFIRETRUCK_SMALL :
                    sType = VehicleTypeName.FireTruckSmall;
                    break;
                case EVehicleType.eFORKLIFT:
                    sType = VehicleTypeName.Forklift;
                    break;
                case EVehicleType.eGARBAGE_TRUCK_LARGE:
                    sType = VehicleTypeName.GarbageTruckLarge;
                    break;
                case EVehicleType.eGARBAGA_TRUCK_SMALL:
                    sType = VehicleTypeName.GarbageTruckSmall;
                    break;
                case EVehicleType.eMICRO:
                    sType = VehicleTypeName.Micro;
                    break;
                case EVehicleType.eMINI_VAN:
                    sType = VehicleTypeName.VanMini;
                    break;
                case EVehicleType.ePASSENGER_CAR:
                    sType = VehicleTypeName.PassengerCar;
                    break;
                case EVehicleType.eSEMITRAILER_TRUCK:
                    sType = VehicleTypeName.SemitrailerTruck;
                    break;
                case EVehicleType.eTRUCK_LARGE:
                    sType = VehicleTypeName.TruckLarge;
                    break;
                case EVehicleType.eTRUCK_MEDIUM:
                    sType = VehicleTypeName.TruckMedium;
                    break;
                case EVehicleType.eTRUCK_MINI:
                    sType = VehicleTypeName.TruckMini;
                    break;
                case EVehicleType.eVAN:
                    sType = VehicleTypeName.Van;
                    break;
                case EVehicleType.eTRACTOR:
                    sType = VehicleTypeName.Tractor;
                    break;
                case EVehicleType.eBASIC_TRAILER:
                    sType = TrailerTypeName.BasicTrailer;
                    break;
                case EVehicleType.eDRAWBAR_TRAILER:
                    sType = TrailerTypeName.DrawbarTrailer;
                    break;
                case EVehicleType.eSEMI_TRAILER:
                    sType = TrailerTypeName.SemiTrailer;
                    break;
                case EVehicleType.eARTICULATED_TRAILER:
                    sType = TrailerTypeName.ArticulatedTrailer;
                    break;
            }
            return sType;
        }

        /// <summary>
        /// Returns the localized display name for the six listed units; any other value returns an
        /// empty string.
        /// </summary>
        public static string StringFromDrawingUnits(EDrawingUnits unit)
        {
            switch (unit)
            {
                case EDrawingUnits.eUnitless:
                    return MiteroUiStrings.Instance().UnitsUnitless;
                case EDrawingUnits.eInches:
                    return MiteroUiStrings.Instance().UnitsInches;
                case EDrawingUnits.eMillimeters:
                    return MiteroUiStrings.Instance().UnitsMillimeters;
                case EDrawingUnits.eCentimeters:
                    return MiteroUiStrings.Instance().UnitsCentimeters;
                case EDrawingUnits.eDecimeters:
                    return MiteroUiStrings.Instance().UnitsDecimeters;
                case EDrawingUnits.eMeters:
                    return MiteroUiStrings.Instance().UnitsMeters;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Inverse of StringFromDrawingUnits, returned as an int. Any name that matches none of the
        /// five checked strings, the unitless string included, maps to eUnitless. For example,
        /// UnitsMeters gives (int)eMeters.
        /// </summary>
        public static int DrawingUnitsFromString(string drawingUnitsName)
        {
            if (drawingUnitsName == MiteroUiStrings.Instance().UnitsInches)
                return (int)(EDrawingUnits.eInches);
            if (drawingUnitsName == MiteroUiStrings.Instance().UnitsMillimeters)
                return (int)(EDrawingUnits.eMillimeters);
            if (drawingUnitsName == MiteroUiStrings.Instance().UnitsCentimeters)
                return (int)(EDrawingUnits.eCentimeters);
            if (drawingUnitsName == MiteroUiStrings.Instance().UnitsDecimeters)
                return (int)(EDrawingUnits.eDecimeters);
            if (drawingUnitsName == MiteroUiStrings.Instance().UnitsMeters)
                return (int)(EDrawingUnits.eMeters);
            return (int)(EDrawingUnits.eUnitless);
       }

        /// <summary>
        /// Returns the demo vehicle when the licence is a demo, or null otherwise. If the demo
        /// library already exists, its first vehicle is returned. If not, the first library holding
        /// a fixed source vehicle id supplies a clone. A new unsaved library is added to the global
        /// collection with that clone and its child vehicle. Returns null when no library holds the
        /// source id.
        /// </summary>
        internal static MiteroVehicleMgd CreateDemoVehicleIfNeeded()
        {
            if (!MiteroLicense.IsDemo)
                return null;
            int libraryCount = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount();
            for (int i = 0; i < libraryCount; i++)
            {
                MiteroVehicleLibraryMgd kbVehLib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                // This name comparison is case-sensitive, unlike the one in FindDefaultVehicle.
                if (String.Equals(kbVehLib.name(), MiteroUiStrings.Instance().SweptPathDModeLibraryName) == false)
                    continue;

                return kbVehLib.vehicleAt(0);
            }

            // Two fixed ids select the source vehicle; the second one is used when the system is
            // not metric.
            ulong vehicleId = 1544516097969345792;
            if (!MiteroUtils.IsMetricWindowsSystem())
                vehicleId = 175625917165792384;

            for (int i = 0; i < libraryCount; i++)
            {
                MiteroVehicleLibraryMgd kbVehLib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                int vehicleIndex = -1;
                if (kbVehLib.findVehicleIndex(vehicleId, ref vehicleIndex))
                {
                    MiteroVehicleLibraryMgd newLib = new MiteroVehicleLibraryMgd();
                    bool ret = newLib.setName(MiteroUiStrings.Instance().SweptPathDModeLibraryName);
                    newLib.IsEnabledToSave = false;
                    // The library's units follow the same metric check that chose the vehicle id:
                    // meters on metric systems, inches otherwise.
                    newLib.setUnits(MiteroUtils.IsMetricWindowsSystem() ? ELibraryUnits.eMETERS : ELibraryUnits.eINCHES);
                    newLib.setIsBuildInLibrary(true);
                    // The library is added to the global collection before it is filled, so later
                    // calls find it by name in the first loop instead of creating another one.
                    MiteroGlobalVehicleLibraryCollection.LibraryCollection.addVehicleLibrary(newLib);
                    MiteroVehicleMgd vehicle = kbVehLib.vehicleAt(vehicleIndex).clone();
                    newLib.addVehicle(vehicle);
                    newLib.addVehicle(vehicle.childVehicle());
                    // The clone's composition name, its own name and its child's name each get a
                    // space plus the demo suffix; a vehicle named N becomes "N" followed by a
                    // space and the suffix.
                    vehicle.setCompositionName(vehicle.compositionName() + " " + MiteroUiStrings.Instance().SweptPathDModeSuffix);
                    vehicle.setName(vehicle.name() + " " + MiteroUiStrings.Instance().SweptPathDModeSuffix);
                    vehicle.childVehicle().setName(vehicle.childVehicle().name() + " " + MiteroUiStrings.Instance().SweptPathDModeSuffix);
                    return vehicle;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the demo dialog at most once while IsDemoModeCalled stays false. The first call
        /// shows it, sets the flag and returns true; later calls return false without showing
        /// anything.
        /// </summary>
        internal static bool DemoModeDialogTrigger()
        {

            if (MiteroStaticWindowsAndVaribles.IsDemoModeCalled)
                return false;

            SweptPathUIGlobals.SweptSettingsService.DisplayIsDemoDialog();
            MiteroStaticWindowsAndVaribles.IsDemoModeCalled = true;
            return MiteroStaticWindowsAndVaribles.IsDemoModeCalled;
        }
        /// <summary>
        /// Returns the first combination of the library named as the demo library, or null when the
        /// service has no such library. The service must be a MiteroUiLibraryService for the casts
        /// to succeed. First() throws if that library has no combinations.
        /// </summary>
        internal static Mitero.UIContext.IModels.ICombinationUnit DemoModeCombinationUnit(Mitero.UIContext.IServices.ILibraryService libraryService)
        {
            int libCounter = ((MiteroUiLibraryService)libraryService).MiteroVehicleLibraryCollectionMgd.vehicleLibrariesCount();
            for (int i = 0; i < libCounter; i++)
            {
                MiteroVehicleLibraryMgd kbVehLibMgd = ((MiteroUiLibraryService)libraryService).MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(i);
                if (kbVehLibMgd.name() != MiteroUiStrings.Instance().SweptPathDModeLibraryName)
                    continue;

                var units = libraryService.GetCombinations(kbVehLibMgd.id());
                return units.First();
            }

            return null;
        }



    }
}
