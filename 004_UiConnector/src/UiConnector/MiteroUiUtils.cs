/*
 * Supplies static helpers that the UI layer calls to pick and prepare vehicles from the global
 * vehicle library collection and to map between managed vehicle data and UI values.
 * FindDefaultVehicle first initializes units and reads the libraries, then asks
 * CreateDemoVehicleIfNeeded whether demo mode adds its own library; otherwise it searches by the
 * saved default vehicle id and falls back in stages, rewriting the global path settings and
 * library checked flags as it goes. CreateSingleLibraryServiceAndCollection builds a one-off,
 * view-only library from a swept path entity in the drawing, and the remaining methods translate
 * validation flags, vehicle types and drawing units into UI reports and display strings. Shared
 * state lives in the static MiteroGlobalVehicleLibraryCollection and
 * MiteroStaticWindowsAndVaribles, so call order matters: the library must be loaded before any
 * lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Mitero.UIContext;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using BrimeRix.Sweptpath;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using UiConnector.Settings;
using Mitero.WPF;

using VelvoTix;
using Autodesk.AutoCAD.Geometry;
using Mitero.SweptPathUI;
using Mitero.Licensing.SweptPath;

namespace UiConnector
{
    #region Static class MiteroUiUtils
    /// <summary>Static class for various functions that are useful for the UI Connector.</summary>
    internal static class MiteroUiUtils
    {
        #region Public Methods

        /// <summary>
        /// Uses a clone operation to create a new MiteroDynamicVehicleMgd from an existing one.
        /// Includes clearing the Id's for vehicles possibly used in a Composition.
        /// (Vehicle clone operation doesn't copy Id's because otherwise non-unique vehicle id's would be copied.
        /// If not cleared, a clone is considered to be the same as the original.)
        /// </summary>
        /// <param name="kbDynVehMgd">MiteroDynamicVehicleMgd to clone.</param>
        /// <returns>A new copy of kbDynVehMgd with cleared vehicle composition sub vehicle Id's.</returns>
        public static MiteroDynamicVehicleMgd CloneWithVehicle(MiteroDynamicVehicleMgd kbDynVehMgd)
        {
            // Clone the vehicle
            MiteroVehicleMgd kbVehMgdClone = kbDynVehMgd.vehicle().clone();

            // Clone off removes the id's of sub vehicles, so we copy them back.
            List<MiteroVehicleMgd> kbVehMgdCompositionSrc = kbDynVehMgd.vehicle().vehicleComposition();
            // The target list comes from the clone, and ids are copied by position, so this relies
            // on the clone keeping the same number and order of composition vehicles as the
            // source; entry i of the clone receives the id of entry i of the original.
            List<MiteroVehicleMgd> kbVehMgdCompositionTrg = kbVehMgdClone.vehicleComposition();
            // The loop is bounded by the source count; for a vehicle with no composition it does
            // nothing and the clone keeps whatever ids clone() gave it.
            for (int index = 0; index < kbVehMgdCompositionSrc.Count; index++)
            {
                // After this, each sub-vehicle of the clone carries the same id as the matching
                // sub-vehicle of the original, so lookups by id resolve the clone's parts to the
                // original's parts.
                kbVehMgdCompositionTrg[index].setId(kbVehMgdCompositionSrc[index].id());
            }

            // Create a new MiteroDynamicVehicleMgd
            MiteroDynamicVehicleMgd kbDynVehMgdClone = new MiteroDynamicVehicleMgd(kbVehMgdClone);

            // And copy the settings. Internally, this uses the operator= so no clone needed.
            kbDynVehMgdClone.copyFrom(kbDynVehMgd);

            // The returned object wraps the cloned vehicle, not the original, so later edits to
            // its vehicle do not touch kbDynVehMgd's vehicle.
            return kbDynVehMgdClone;
        }

        #endregion // Public Methods

        #region Internal Methods

        /// <summary>
        /// Search for the default vehicle among all global libraries.
        /// If the default vehicle can't be found, a new one is used.
        /// If this is not possible, null is returned.
        /// </summary>
        /// <param name="libraryIndex">Index for the library where the vehicle is found. Negative indicates no vehicle was found.</param>
        /// <param name="vehicleIndex">Index for the vehicle if found. Negative indicates no vehicle was found.</param>
        /// <returns>Returns true if the default vehicle was found.</returns>
        internal static bool FindDefaultVehicle(out int libraryIndex, out int vehicleIndex)
        {
            // Both outputs start at -1 so that every early return reports "not found" without
            // further assignment.
            libraryIndex = vehicleIndex = -1;

            // Units are set up before the library is read, since the later fallback steps pick
            // libraries and templates by units.
            MiteroInitialize.InitializeDefaultUnits();

            // Initialize the library
            if (!MiteroInitialize.InitializeLibrary(true)) // Yes read from file
            {
                // A library that cannot be read leaves both indices at -1 and the caller gets
                // false.
                return false;
            }

            // A non-null result means demo mode is on and a demo library exists in the global
            // collection, either found or just appended.
            MiteroVehicleMgd kbDemoVehicle = CreateDemoVehicleIfNeeded();
            if (kbDemoVehicle != null)
            {
                // The demo library is located by its localized name, the same name
                // CreateDemoVehicleIfNeeded gives it when it builds the library.
                string sDemoLibInName = MiteroUiStrings.Instance().SweptPathDModeLibraryName;
                // The name comparison here ignores case; the first library whose name matches is
                // used.
                for (int indexLib = 0; indexLib < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); ++indexLib)
                {
                    // Library order in the collection decides which match wins when several
                    // libraries share the demo name.
                    if (string.Equals(MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(indexLib).name(), sDemoLibInName, StringComparison.OrdinalIgnoreCase))
                    {
                        // In demo mode the saved default vehicle id is never consulted; the demo
                        // vehicle always takes precedence.
                        libraryIndex = indexLib;
                        vehicleIndex = 0; // We just created it so it must be at index zero.
                        return true;
                    }
                }
                // Severe error: Didn't find any vehicle to try
                return false;
            }

            // Rules for producing a Default Vehicle if none was found in the GlobalPathsSettings
            // 1. If possible use the vehicle(DefaultVehicleId) from the last used library (probably the build in Libraries.xml)
            // 2. Otherwise use the first vehicle of the last used library.
            // 3. If still no vehicle was found among the loaded General Libraries(if any) default to the vehicle with the GlobalPathsSettings.DefaultVehicleId
            // - check if the vehicle belongs to any General Library or the BuildIn Libraries.xml; if so then proceed with 1. otherwise proceed with 4 below.
            // 4. Default to the vehicle with DefaultVehicleId from TemplateSettings.DefaultTemplateSettings
            // - check if the vehicle belongs to any General Library or tje Buildin Libraries.xml; if so then proceed with 1.
            // 5. Default to using the first vehicle from the first library containing any vehicles. If that fails severe error has occured. (because LibraryCollection::createStandardLibrary should make sure that we have a vehicle in the buildin libraries.

            // Step 1. Find the vehicle among all the loaded libraries.
            for (int indexLib = 0; indexLib < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); ++indexLib)
            {
                // Step 1 scans libraries in collection order and stops at the first one that
                // contains the saved DefaultVehicleId.
                MiteroVehicleLibraryMgd kbVehLib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(indexLib);

                // If the library is empty we try the next on in the hopes that it contains any vehicels
                if (kbVehLib.vehiclesCount() == 0)
                {
                    // Empty libraries are skipped before the id lookup, so they can never be
                    // chosen here.
                    continue;
                }

                // vIndex is reset for each library and only copied to the outputs on a successful
                // lookup.
                int vIndex = 0;
                // Just look for the existance of a vehicle with the GlobalPathsSettings.DefaultVehicleId
                if (kbVehLib.findVehicleIndex(MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId, ref vIndex))
                {
                    // Found a match
                    if (!MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(indexLib).isChecked())
                    {
                        // But no the selected one, and the latest used library should be checked. I somehow has gotten unchecked.
                        // Correct it and save it to file so it won't happend again.
                        MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(indexLib).setIsChecked(true);
                        // Only this one library is written back to its file, so the corrected
                        // checked flag persists without rewriting the others.
                        MiteroGlobalVehicleLibraryCollection.write(indexLib);
                    }
                    // libraryIndex is a position in the global collection, which the caller uses
                    // with vehicleLibraryAt.
                    libraryIndex = indexLib;
                    vehicleIndex = vIndex;
                    // Breaking here means the first library holding the id wins, even if later
                    // libraries also contain it.
                    break;
                }
            }

            // If a vehicle is not found among the loaded libraries steps 2-N ensures that a proper library and vehciel
            // is located before completing step 5.
            if (libraryIndex < 0 || vehicleIndex < 0)
            {
                // Step 2-N handle errors and to make sure we always finds a suitable vehicle.
                // Default units is either metric or imperial depending on computer settings.
                ZenvaNexGlobalTemplateSettings kbTemplateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x => x.Settings.Name == MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings);
                // The template named by DefaultTemplateSettings decides which units to search, so
                // only libraries whose units match that template are candidates in this stage.
                List<MiteroVehicleLibraryMgd> libraries = MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibreriesByUnits((ELibraryUnits)kbTemplateSettings.Settings.LibraryUnits);
                // Index indexLib here is a position in the filtered list, not in the global
                // collection; the global position is looked up separately below.
                for (int indexLib = 0; indexLib < libraries.Count; indexLib++)
                {
                    // If the library is empty we try the next on in the hopes that it contains any vehicels
                    if (libraries[indexLib].vehiclesCount() == 0)
                    {
                        // Empty filtered libraries are skipped so the saved id never points at a
                        // missing vehicle.
                        continue;
                    }

                    // The saved default vehicle becomes the first vehicle of this library, and the
                    // settings are saved at once so the next call can succeed in step 1.
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = libraries[indexLib].vehicleAt(0).id();
                    // Settings are written to storage on every candidate library this loop
                    // reaches.
                    MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();
                    // The library id is mapped back to its position in the global collection,
                    // because libraryIndex must be a collection index, not an index into the
                    // filtered list.
                    if (MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibraryIndex(libraries[indexLib].id(), ref libraryIndex))
                    {
                        // Should be the first vehicle
                        vehicleIndex = 0;

                        // The checked flag is tested on the filtered list's object, and the write
                        // below uses the collection index found just above.
                        if (!libraries[indexLib].isChecked())
                        {
                            // Found the proper library but it was inadvertantly set to not be checked (i.e. selected).
                            // Correct this and save the checked flag in the file so proper library collection is used at next run.
                            libraries[indexLib].setIsChecked(true);
                            // Writes the library at its collection position, which is the same
                            // library as libraries[indexLib] after the id lookup.
                            MiteroGlobalVehicleLibraryCollection.write(libraryIndex);
                        }

                        // The first non-empty library found in the global collection ends the search.
                        break;
                    }
                }

                // If a vehicle is not found yet proceed to step 5
                if (libraryIndex < 0 || vehicleIndex < 0)
                {
                    // Step 5 ignores units and takes the first library in the collection with at
                    // least one vehicle.
                    for (int indexLib = 0; indexLib < MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount(); ++indexLib)
                    {
                        // The collection is the same one scanned in step 1, now with no
                        // requirement that the default id is present.
                        MiteroVehicleLibraryMgd kbVehLib = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(indexLib);
                        // Only a non-empty library can supply vehicleAt(0), so empty ones are
                        // passed over.
                        if (kbVehLib.vehiclesCount() != 0)
                        {
                            // The saved default vehicle id is replaced with this library's first
                            // vehicle.
                            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultVehicleId = kbVehLib.vehicleAt(0).id();
                            // The template is chosen to match this library's units, so the saved
                            // template and the chosen library agree on metric or imperial.
                            kbTemplateSettings = MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.Templates.Find(x => x.Settings.LibraryUnits == (int)kbVehLib.units());
                            // The template name is stored as the new default so step 2 selects the
                            // same units on the next call.
                            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.Settings.DefaultTemplateSettings = kbTemplateSettings.Settings.Name;
                            // Both the vehicle id and template name are persisted in one save.
                            MiteroStaticWindowsAndVaribles._sZenvaNexGlobalPathsSettings.SaveSettings();

                            // A chosen library must be checked so it is part of the active library
                            // set on the next run.
                            if (!kbVehLib.isChecked())
                            {
                                // Found the proper library but it was inadvertantly set to not be checked (i.e. selected).
                                // Correct this and save the checked flag in the file so proper library collection is used at next run.
                                kbVehLib.setIsChecked(true);
                                // Persists only the corrected library, by its collection index.
                                MiteroGlobalVehicleLibraryCollection.write(indexLib);
                            }

                            // We can reuse the code above here since the closure of the two search criteria hasn't been violated
                            libraryIndex = indexLib;
                            // Index 0 matches the vehicle whose id was just saved as default.
                            vehicleIndex = 0;

                            // The first non-empty library ends the search.
                            break;
                        }
                    }
                }
            }

            // Everything went well if a non-negative library and vehicle index has been determined
            return libraryIndex >= 0 && vehicleIndex >= 0;
        }

        /// <summary>
        /// Create a list of ValidationReport objects from the library vehicle kbVehMgd.
        /// </summary>
        /// <param name="kbVehMgd">the vehicle to create a list from.</param>
        /// <param name="eErrorType">the error type to produce a list from.</param>
        /// <returns>The list of MiteroUiValidationReport objects.</returns>
        internal static List<MiteroUiValidationReport> MiteroMgdErrorsToUiErrors(MiteroVehicleMgd kbVehMgd, EErrorType eErrorType)
        {
            // The method always returns a list, never null; an empty list means nothing to show
            // for the requested error group.
            List<MiteroUiValidationReport> kbUiReports = new List<MiteroUiValidationReport>();

            // A null vehicle yields the empty list without calling validate.
            if (kbVehMgd == null)
            {
                // Callers can iterate the result without a null check.
                return kbUiReports;
            }

            // validate returns a flag set, and each block below tests one bit, so one call can
            // yield several reports; for example eInvalidWidth together with eInvalidBodyHeight and
            // eBodyType yields two reports, width first then height, while the same flags with
            // eSteeringType yield an empty list.
            EVehicleError eVehicleErrors = kbVehMgd.validate();
            if (eVehicleErrors == EVehicleError.eErrorNone)
            {
                // No error bits means no reports for any group.
                return kbUiReports;
            }
            // Add all general vehicle error messages to the kbUiReports
            if ((eVehicleErrors & EVehicleError.eInvalidName) != 0 && eErrorType == EErrorType.eGeneralType)
            {
                // An invalid name produces two reports for the general group: one on the name
                // property and one on the VehicleBlock property.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(IGeneralData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidName,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidNameProperty
                });
                // The property name is a fixed literal here, while the other reports take theirs
                // from MiteroUiStrings.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(IGeneralData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningBlockDoesntExist,
                    PropertyName = "VehicleBlock"
                });
            }

            // Add all named vehicle in a possible composition errors to the kbUiReports
            if ((eVehicleErrors & EVehicleError.eInvalidCompositionName) != 0 && eErrorType == EErrorType.eGeneralType)
            {
                // Composition name errors also belong to the general group and are shown on the
                // IGeneralData settings.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(IGeneralData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidCompositionName,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidCompositionNameProperty
                });
            }

            // Add all vehicle body error messages to the kbUiReports
            if ((eVehicleErrors & EVehicleError.eInvalidWheelbase) != 0 && eErrorType == EErrorType.eBodyType)
            {
                // Body errors are tagged with IVehicleBodyData so the UI can attach them to the
                // body settings; the order of these blocks sets the order of reports.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidWheelbase,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidWheelbaseProperty
                });
            }
            // Width is checked independently of wheelbase; either, both or neither may be
            // reported.
            if ((eVehicleErrors & EVehicleError.eInvalidWidth) != 0 && eErrorType == EErrorType.eBodyType)
            {
                // Each report pairs a localized message with the property it applies to.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidWidth,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidWidthProperty
                });
            }
            // Height errors are reported only for the body group.
            if ((eVehicleErrors & EVehicleError.eInvalidBodyHeight) != 0 && eErrorType == EErrorType.eBodyType)
            {
                // Same pattern as the other body reports, differing only in message and property.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidHeight,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidHeightProperty
                });
            }
            // Ground clearance is the last body check, so its report, when present, comes after
            // the others in this group.
            if ((eVehicleErrors & EVehicleError.eInvalidGroundOffset) != 0 && eErrorType == EErrorType.eBodyType)
            {
                // Tagged with IVehicleBodyData like the other body reports.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(IVehicleBodyData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidGroundClearance,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidGroundClearanceProperty
                });
            }

            // Add all steering error messages to the kbUiReports
            if ((eVehicleErrors & EVehicleError.eInvalidSteeringValue) != 0 && eErrorType == EErrorType.eSteeringType)
            {
                // Steering errors are tagged with ISteeringData and only appear for the steering
                // group.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(ISteeringData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidSteering,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidSteeringProperty
                });
            }
            // Lock-to-lock is checked separately from the general steering flag.
            if ((eVehicleErrors & EVehicleError.eInvalidLockToLockTime) != 0 && eErrorType == EErrorType.eSteeringType)
            {
                // This report, if present, always follows the steering report.
                kbUiReports.Add(new MiteroUiValidationReport()
                {
                    SettingsDataType = typeof(ISteeringData),
                    ErrorMessage = MiteroUiStrings.Instance().WarningInvalidLockToLock,
                    PropertyName = MiteroUiStrings.Instance().WarningInvalidLockToLockProperty
                });
            }
            // Bits not tested above add nothing, so a flag outside these groups leaves the list
            // unchanged.
            return kbUiReports;
        }
        #endregion // Internal Methods

        #region Methods
        /// <summary>
        /// Create a MiteroVehicleLibraryMgd that holds referenced vehicles from a given sweptpath.
        /// Calls sweptPathId.GetObject(OpenMode.ForRead) internally.
        /// </summary>
        /// <param name="sweptPathId">Id of the sweptpath.</param>
        /// <param name="libraryService">Returned service; null if failed.</param>
        /// <param name="collection">Returned collection; null if failed.</param>
        internal static bool CreateSingleLibraryServiceAndCollection(ObjectId sweptPathId, ref ILibraryService libraryService, ref MiteroVehicleLibraryCollectionMgd collection)
        {
            // An invalid or erased id returns false before anything is created, leaving both ref
            // arguments as the caller passed them.
            if (!sweptPathId.IsValid || sweptPathId.IsErased)
            {
                // No transaction is started on this path.
                return false;
            }
            // Create input data, just sweeps using the vehicle in the sweptpath.
            collection = new MiteroVehicleLibraryCollectionMgd();
            // IsEnabledToSave is false, so this temporary library is not meant to be stored like
            // the global libraries.
            MiteroVehicleLibraryMgd vehicleLibrary = new MiteroVehicleLibraryMgd() { IsEnabledToSave = false };
            // The library gets a fixed literal name, not a localized string.
            vehicleLibrary.setName("Referenced Library");
            // The library is added to the collection before its flags and vehicles are set; the
            // collection holds only this one library.
            collection.addVehicleLibrary(vehicleLibrary);
            // Marked checked and built-in so the UI treats it as an active, fixed library.
            vehicleLibrary.setIsChecked(true);
            vehicleLibrary.setIsBuildInLibrary(true);
            // The transaction comes from the swept path's own database, so this works for
            // whichever drawing holds the entity.
            using (Transaction tr = sweptPathId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The entity is opened read-only; nothing in this block modifies the drawing.
                    ZenvaNexEntityMgd sweptPath = tr.GetObject(sweptPathId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // Units come from the first generator only; with no generators the library
                    // keeps its default units.
                    if (sweptPath.generatorsCount() > 0)
                    {
                        // The library's units then match those recorded when the swept path was
                        // generated.
                        vehicleLibrary.setUnits(sweptPath.generatorInfo(0).LibraryUnits);
                    }
                    // Clone the vehicle and copy the Id's of the composition back to the clone
                    var objCurrVeh = sweptPath.vehicle();

                    // The original composition supplies the ids; the clone's composition supplies
                    // the vehicles that go into the library.
                    var objCurrVehComp = objCurrVeh.vehicleComposition();
                    // A fresh clone keeps the entity's own vehicle objects out of the new library.
                    var objCurrVehCompClone = objCurrVeh.clone().vehicleComposition();

                    // The count comes from the clone, and ids are copied by position, so entry i
                    // of the clone gets the id of entry i of the original.
                    int cnt = objCurrVehCompClone.Count;
                    for (int i = 0; i < cnt; ++i)
                    {
                        // Keeping the original ids lets the library service match these vehicles
                        // to combination units by id.
                        objCurrVehCompClone[i].setId(objCurrVehComp[i].id());
                    }

                    // Vehicles are added in composition order, so library index i holds
                    // composition member i.
                    for (int i = 0; i < cnt; ++i)
                    {
                        // Add the vehicle 
                        vehicleLibrary.addVehicle(objCurrVehCompClone[i]);
                    }
                }
                finally
                {
                    // Commit runs in finally, so the transaction ends the same way whether or not
                    // the block throws; an exception still propagates and the service is then not
                    // created.
                    tr.Commit();
                }
            }



            // The service wraps the collection and is marked view-only, and true is returned only
            // on this path.
            libraryService = new MiteroUiLibraryService(collection) { IsViewOnly = true };
            return true;
        }

        /// <summary>
        /// Used to determine which MiteroVehicleMgd that are referenced by the given combination unit
        /// plus some extra information useful when looking up the related MiteroVehicleMgd.
        /// </summary>
        /// <param name="combinationUnit">Unit to find the vehicle for.</param>
        /// <param name="libraryService">Service that keeps track of the UI defined vehicles</param>
        /// <param name="lIndex">[Optional] index of the library that contains the vehicle.</param>
        /// <param name="vIndex">[Optional] index of the vehicle it-self.</param>
        /// <returns>A MiteroVehicleMgd using the given information. Null is returned if nothing is found.</returns>
        internal static MiteroVehicleMgd MiteroVehicleMgdFromCombinationLibService(ICombinationUnit combinationUnit, ILibraryService libraryService, out int lIndex, out int vIndex)
        {
            // Both indices start at 0, not -1, so on a null return callers must rely on the null
            // result, not on the indices.
            lIndex = vIndex = 0;
            if (combinationUnit == null || libraryService == null)
            {
                // Either argument being null returns null without a lookup.
                return null;
            }
            // The service is cast to MiteroUiLibraryService to reach its managed collection; the
            // library is then located by the unit's LibraryId.
            if (!(libraryService as MiteroUiLibraryService).MiteroVehicleLibraryCollectionMgd.findLibraryIndex(combinationUnit.LibraryId, ref lIndex))
            {// Find the library by its id
                // An unknown library id returns null, with lIndex set to whatever the lookup left
                // in it.
                return null;
            }
            // lIndex now refers to the library holding the combination.
            MiteroVehicleLibraryMgd vehicleLibraryMgd = (libraryService as MiteroUiLibraryService).MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(lIndex);
            // The locomotive id is looked up only within that one library, not across the
            // collection.
            if (!vehicleLibraryMgd.findVehicleIndex(combinationUnit.LocoMotiveId, ref vIndex))
            {// Find the locomotive id of the combination.
                // A missing locomotive returns null even though lIndex points at a valid library.
                return null;
            }
            // On success lIndex and vIndex together address the returned vehicle in the service's
            // collection.
            return vehicleLibraryMgd.vehicleAt(vIndex);
        }

        /// <summary>
        /// Convert a string that represents a vehicle type to the enum value.
        /// </summary>
        /// <param name="sType">string representation of the vehicle type.</param>
        /// <returns>The enum value for the string. Returns <see cref="EVehicleType.eArticulatedBus"/> if string could not be matched.</returns>
        public static EVehicleType TypeFromString(string sType)
        {
            // eArticulatedBus is both the result for the ArticulatedBus name and the result for
            // any unmatched or null input, since no branch tests for it.
            EVehicleType type = EVehicleType.eArticulatedBus;
            // Comparisons use string ==, which is exact and case-sensitive, so a name differing
            // only in case falls through to the default.
            if (sType == VehicleTypeName.Bus)
            {
                // Each branch maps one display name to one enum value; the checks run in order and
                // stop at the first match.
                type = EVehicleType.eBus;
            }
            else if (sType == VehicleTypeName.CamperVan)
            {
                // Same exact-match rule as every other branch.
                type = EVehicleType.eCamperVan;
            }
            else if (sType == VehicleTypeName.Crossover)
            {
                // Maps the Crossover name to eCrossOver.
                type = EVehicleType.eCrossOver;
            }
            else if (sType == VehicleTypeName.DoubleDeckerBus)
            {
                // Maps the DoubleDeckerBus name to eDoubleDeckerBus.
                type = EVehicleType.eDoubleDeckerBus;
            }
            else if (sType == VehicleTypeName.FIRETRUCKLARGE)
            {
                // The name constant is used as it stands to map to eFireTruckLarge.
                type = EVehicleType.eFireTruckLarge;
            }
            else if (sType == VehicleTypeName.FireTruckSmall)
            {
                // Maps the FireTruckSmall name to eFireTruckSmall.
                type = EVehicleType.eFireTruckSmall;
            }
            else if (sType == VehicleTypeName.Forklift)
            {
                // The Forklift name maps to eFork.
                type = EVehicleType.eFork;
            }
            else if (sType == VehicleTypeName.GarbageTruckLarge)
            {
                // Maps the GarbageTruckLarge name to eGarbageTruckLarge.
                type = EVehicleType.eGarbageTruckLarge;
            }
            else if (sType == VehicleTypeName.GarbageTruckSmall)
            {
                // Maps the GarbageTruckSmall name to eGarbageTruckSmall.
                type = EVehicleType.eGarbageTruckSmall;
            }
            else if (sType == VehicleTypeName.Micro)
            {
                // Maps the Micro name to eMicro.
                type = EVehicleType.eMicro;
            }
            else if (sType == VehicleTypeName.VanMini)
            {
                // The VanMini name maps to eMiniVan.
                type = EVehicleType.eMiniVan;
            }
            else if (sType == VehicleTypeName.PassengerCar)
            {
                // The PassengerCar name maps to ePersonCar.
                type = EVehicleType.ePersonCar;
            }
            else if (sType == VehicleTypeName.SemitrailerTruck)
            {
                // Maps the SemitrailerTruck name to eSemitrailerTruck.
                type = EVehicleType.eSemitrailerTruck;
            }
            else if (sType == VehicleTypeName.TruckLarge)
            {
                // Maps the TruckLarge name to eTruckLarge.
                type = EVehicleType.eTruckLarge;
            }
            else if (sType == VehicleTypeName.TruckMedium)
            {
                // Maps the TruckMedium name to eTruckMedium.
                type = EVehicleType.eTruckMedium;
            }
            else if (sType == VehicleTypeName.TruckMini)
            {
                // Maps the TruckMini name to eTruckMini.
                type = EVehicleType.eTruckMini;
            }
            else if (sType == VehicleTypeName.Van)
            {
                // Maps the Van name to eVan.
                type = EVehicleType.eVan;
            }
            else if (sType == VehicleTypeName.Tractor)
            {
                // Tractor is the last powered-vehicle name before the trailer names are tested.
                type = EVehicleType.eTractor;
            }
            else if (sType == TrailerTypeName.BasicTrailer)
            {
                // From here the names come from TrailerTypeName, so trailer types share the same
                // enum as powered vehicles.
                type = EVehicleType.eBasicTrailer;
            }
            else if (sType == TrailerTypeName.DrawbarTrailer)
            {
                // Maps the DrawbarTrailer name to eDrawbarTrailer.
                type = EVehicleType.eDrawbarTrailer;
            }
            else if (sType == TrailerTypeName.SemiTrailer)
            {
                // For example, an input equal to TrailerTypeName.SemiTrailer gives eSemiTrailer.
                type = EVehicleType.eSemiTrailer;
            }
            else if (sType == TrailerTypeName.ArticulatedTrailer)
            {
                // Maps the ArticulatedTrailer name to eArticulatedTrailer, the last mapping
                // tested.
                type = EVehicleType.eArticulatedTrailer;
            }

            // Feeding the result to StringFromType returns the input for every listed name, and
            // the ArticulatedBus name for anything unmatched.
            return type;
        }

        /// <summary>
        /// Convert a vehicle type value to a string.
        /// </summary>
        /// <param name="type">the vehicle type to convert.</param>
        /// <returns>The string representation of this vehicle type value.</returns>
        public static string StringFromType(EVehicleType type)
        {
            // The ArticulatedBus name is the result for eArticulatedBus and for any enum value not
            // listed below.
            string sType = VehicleTypeName.ArticulatedBus;
            if (type == EVehicleType.eBus)
            {
                // Branches mirror TypeFromString, so each listed enum value round-trips to the
                // same name.
                sType = VehicleTypeName.Bus;
            }
            else if (type == EVehicleType.eCamperVan)
            {
                // Mirror of the CamperVan mapping in TypeFromString.
                sType = VehicleTypeName.CamperVan;
            }
            else if (type == EVehicleType.eCrossOver)
            {
                // eCrossOver maps to the Crossover name.
                sType = VehicleTypeName.Crossover;
            }
            else if (type == EVehicleType.eDoubleDeckerBus)
            {
                // eDoubleDeckerBus maps to the DoubleDeckerBus name.
                sType = VehicleTypeName.DoubleDeckerBus;
            }
            else if (type == EVehicleType.eFireTruckLarge)
            {
                // The name constant is used as it stands for eFireTruckLarge.
                sType = VehicleTypeName.FIRETRUCKLARGE;
            }
            else if (type == EVehicleType.eFireTruckSmall)
            {
                // eFireTruckSmall maps to the FireTruckSmall name.
                sType = VehicleTypeName.FireTruckSmall;
            }
            else if (type == EVehicleType.eFork)
            {
                // eFork maps to the Forklift name.
                sType = VehicleTypeName.Forklift;
            }
            else if (type == EVehicleType.eGarbageTruckLarge)
            {
                // eGarbageTruckLarge maps to the GarbageTruckLarge name.
                sType = VehicleTypeName.GarbageTruckLarge;
            }
            else if (type == EVehicleType.eGarbageTruckSmall)
            {
                // eGarbageTruckSmall maps to the GarbageTruckSmall name.
                sType = VehicleTypeName.GarbageTruckSmall;
            }
            else if (type == EVehicleType.eMicro)
            {
                // eMicro maps to the Micro name.
                sType = VehicleTypeName.Micro;
            }
            else if (type == EVehicleType.eMiniVan)
            {
                // eMiniVan maps to the VanMini name.
                sType = VehicleTypeName.VanMini;
            }
            else if (type == EVehicleType.ePersonCar)
            {
                // ePersonCar maps to the PassengerCar name.
                sType = VehicleTypeName.PassengerCar;
            }
            else if (type == EVehicleType.eSemitrailerTruck)
            {
                // eSemitrailerTruck maps to the SemitrailerTruck name.
                sType = VehicleTypeName.SemitrailerTruck;
            }
            else if (type == EVehicleType.eTruckLarge)
            {
                // eTruckLarge maps to the TruckLarge name.
                sType = VehicleTypeName.TruckLarge;
            }
            else if (type == EVehicleType.eTruckMedium)
            {
                // eTruckMedium maps to the TruckMedium name.
                sType = VehicleTypeName.TruckMedium;
            }
            else if (type == EVehicleType.eTruckMini)
            {
                // eTruckMini maps to the TruckMini name.
                sType = VehicleTypeName.TruckMini;
            }
            else if (type == EVehicleType.eVan)
            {
                // eVan maps to the Van name.
                sType = VehicleTypeName.Van;
            }
            else if (type == EVehicleType.eTractor)
            {
                // eTractor maps to the Tractor name.
                sType = VehicleTypeName.Tractor;
            }
            else if (type == EVehicleType.eBasicTrailer)
            {
                // Trailer enum values map to TrailerTypeName constants rather than VehicleTypeName
                // ones.
                sType = TrailerTypeName.BasicTrailer;
            }
            else if (type == EVehicleType.eDrawbarTrailer)
            {
                // eDrawbarTrailer maps to the DrawbarTrailer name.
                sType = TrailerTypeName.DrawbarTrailer;
            }
            else if (type == EVehicleType.eSemiTrailer)
            {
                // eSemiTrailer maps to the SemiTrailer name.
                sType = TrailerTypeName.SemiTrailer;
            }
            else if (type == EVehicleType.eArticulatedTrailer)
            {
                // eArticulatedTrailer maps to the ArticulatedTrailer name.
                sType = TrailerTypeName.ArticulatedTrailer;
            }

            // Never null as long as the name constants are non-null.
            return sType;
        }

        /// <summary>
        /// Convert a drawing unit value to a string.
        /// </summary>
        /// <param name="unit">the drawing unit to convert.</param>
        /// <returns>The string representation of this drawing unit value. Returns an empty string if none could match.</returns>
        public static string StringFromDrawingUnits(EDrawingUnits unit)
        {
            // Names come from MiteroUiStrings, so the text follows the UI's string resources.
            if (unit == EDrawingUnits.eUnitless)
            {
                // Unitless has its own display string here, even though DrawingUnitsFromString
                // never tests for it.
                return MiteroUiStrings.Instance().UnitsUnitless;
            }
            else if (unit == EDrawingUnits.eInches)
            {
                // Each supported unit returns at once, so the order of checks does not affect the
                // result.
                return MiteroUiStrings.Instance().UnitsInches;
            }
            else if (unit == EDrawingUnits.eMilimeters)
            {
                // Metric units follow inches in the same pattern.
                return MiteroUiStrings.Instance().UnitsMillimeters;
            }
            else if (unit == EDrawingUnits.eCentimeters)
            {
                // Centimeters has its own display string.
                return MiteroUiStrings.Instance().UnitsCentimeters;
            }
            else if (unit == EDrawingUnits.eDecimeters)
            {
                // Decimeters has its own display string.
                return MiteroUiStrings.Instance().UnitsDecimeters;
            }
            else if (unit == EDrawingUnits.eMeters)
            {
                // Meters is the last unit with a display string.
                return MiteroUiStrings.Instance().UnitsMeters;
            }

            // Any other unit value gives an empty string rather than a default name.
            return string.Empty;
        }

        /// <summary>
        /// Convert a string that represents a drawing unit to the enum value.
        /// </summary>
        /// <param name="drawingUnitsName">string representation of the drawing unit type.</param>
        /// <returns>The enum value for the string.\n
        /// Returns <see cref="VelvoTix.EDrawingUnits.eUnitless"/> if the string could not be matched.</returns>
        public static int DrawingUnitsFromString(string drawingUnitsName)
        {
            // The result is returned as an int cast of EDrawingUnits; for example the UnitsMeters
            // string gives (int)EDrawingUnits.eMeters.
            if (drawingUnitsName == MiteroUiStrings.Instance().UnitsInches)
            {
                // Exact, case-sensitive comparison against the display strings.
                return (int)EDrawingUnits.eInches;
            }
            else if (drawingUnitsName == MiteroUiStrings.Instance().UnitsMillimeters)
            {
                // Each unit's display string maps back to that unit's int value.
                return (int)EDrawingUnits.eMilimeters;
            }
            else if (drawingUnitsName == MiteroUiStrings.Instance().UnitsCentimeters)
            {
                // Centimeters maps back to (int)eCentimeters.
                return (int)EDrawingUnits.eCentimeters;
            }
            else if (drawingUnitsName == MiteroUiStrings.Instance().UnitsDecimeters)
            {
                // Decimeters maps back to (int)eDecimeters.
                return (int)EDrawingUnits.eDecimeters;
            }
            else if (drawingUnitsName == MiteroUiStrings.Instance().UnitsMeters)
            {
                // Meters maps back to (int)eMeters.
                return (int)EDrawingUnits.eMeters;
            }

            // The UnitsUnitless string, null and any unknown text all end here, so unitless needs
            // no branch of its own.
            return (int)EDrawingUnits.eUnitless;
        }

        /// <summary>
        /// This function checks if we are in demo mode.
        /// If we are we activate a default vehicle and returns it.
        /// </summary>
        /// <returns>The demo vehicle if we are in demo mode and everything went well. null otherwise.</returns>
        internal static MiteroVehicleMgd CreateDemoVehicleIfNeeded()
        {
            // Check if we are in demo mode.
            if (!MiteroLicense.IsDemo)
            {
                // Outside demo mode no library is touched and FindDefaultVehicle goes on with its
                // normal search.
                return null;
            }

            // Check for the Swept Path Mode demo vehicle
            int libraryCount = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibrariesCount();
            // First pass: reuse a demo library created by an earlier call, so repeated calls do
            // not add duplicates.
            for (int i = 0; i < libraryCount; i++)
            {
                // Libraries are read from the global collection in order.
                MiteroVehicleLibraryMgd kbLibrary = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                // This match uses string.Equals without options, so it is exact and
                // case-sensitive.
                if (string.Equals(kbLibrary.name(), MiteroUiStrings.Instance().SweptPathDModeLibraryName))
                { // This means we have previously created the demo vehicle library.
                    // It holds the demo vehicle at index 0.
                    return kbLibrary.vehicleAt(0);
                }
            }

            // Id of the demo vehicle in metric libraries
            ulong ulongIndex = 1544516097969345792;
            // If we are not using metric numbers we want the demo vehicle to show correct numbers.
            if (!MiteroUtils.IsMetricWindowsSystem())
            {
                // Non-metric systems look up a different vehicle id.
                ulongIndex = 175625917165792384;
            }

            // Look for the demo vehicle among the libraries and build the demo mode library from it
            for (int i = 0; i < libraryCount; i++)
            {
                // Second pass: find the first library containing the chosen id.
                MiteroVehicleLibraryMgd kbLibrary = MiteroGlobalVehicleLibraryCollection.LibraryCollection.vehicleLibraryAt(i);
                // vehicleIndex is reset for each library before the lookup fills it.
                int vehicleIndex = -1;
                // If the specified vehicle is found we use the library as a model for the demo mode library and vehicle
                if (kbLibrary.findVehicleIndex(ulongIndex, ref vehicleIndex))
                {
                    // Create a sub library
                    MiteroVehicleLibraryMgd demoModeLibrary = new MiteroVehicleLibraryMgd();
                    // The name given here is what the first pass and FindDefaultVehicle search for
                    // on later calls.
                    demoModeLibrary.setName(MiteroUiStrings.Instance().SweptPathDModeLibraryName);
                    demoModeLibrary.IsEnabledToSave = false; // Don't save this data anywhere yet because we are in demo mode.

                    // Set the units for this library, either metric or imperial depending on windows settings.
                    demoModeLibrary.setUnits(MiteroUtils.IsMetricWindowsSystem() ? ELibraryUnits.eMetric : ELibraryUnits.eImperial);
                    // Marked built-in like the other fixed libraries.
                    demoModeLibrary.setIsBuildInLibrary(true);

                    // The demo library is appended to the global collection, so it sits after all
                    // libraries already loaded.
                    MiteroGlobalVehicleLibraryCollection.LibraryCollection.addVehicleLibrary(demoModeLibrary);

                    // The vehicle is cloned, so the source library's vehicle stays unchanged when
                    // the names are edited below.
                    MiteroVehicleMgd kbVehicle = (kbLibrary.vehicleAt(vehicleIndex)).clone();
                    // The cloned vehicle is added to the new demo vehicle library.
                    demoModeLibrary.addVehicle(kbVehicle);

                    // We need more then one vehicle to make a good demo of multi vehicle compositions.
                    demoModeLibrary.addVehicle(kbVehicle.childVehicle());

                    // Modify the name so we can determine when the library is active.
                    kbVehicle.setCompositionName(kbVehicle.compositionName() + " " + MiteroUiStrings.Instance().SweptPathDModeSuffix);
                    // The suffix is appended after a space to the vehicle name, and after the
                    // composition name on the line above.
                    kbVehicle.setName(kbVehicle.name() + " " + MiteroUiStrings.Instance().SweptPathDModeSuffix);
                    // The child vehicle is renamed the same way, so both demo entries carry the
                    // suffix.
                    kbVehicle.childVehicle().setName(kbVehicle.childVehicle().name() + " " + MiteroUiStrings.Instance().SweptPathDModeSuffix);
                    // The returned vehicle is the one added at index 0, matching what
                    // FindDefaultVehicle assumes.
                    return kbVehicle;
                }
            }
            // With no library holding the id, no demo library is created and null lets
            // FindDefaultVehicle fall back to its normal search.
            return null;
        }

        /// <summary>
        /// Checks if the dialog explaining demo mode has been shown,
        /// if not we show the dialog and registers that it has been displayed
        /// by setting the static member MiteroStaticWindowsAndVaribles::IsDemoModeCalled.
        /// </summary>
        internal static bool DemoModeDialogTrigger()
        {
            // Check if the demo dialog has already been shown.
            if (MiteroStaticWindowsAndVaribles.IsDemoModeCalled)
            {
                // Returns false once the dialog has already been shown during this session, so
                // callers can tell the first call apart.
                return false;
            }

            // No show the demo dialog
            SweptPathUIGlobals.SweptSettingsService.DisplayIsDemoDialog();

            // And don't do it again
            MiteroStaticWindowsAndVaribles.IsDemoModeCalled = true;
            // The flag is static, so the dialog shows at most once per session and every later
            // call returns false.
            return MiteroStaticWindowsAndVaribles.IsDemoModeCalled;
        }

        /// <summary>
        /// Extract the combiantion unit of the demo mode library.
        /// </summary>
        /// <param name="libraryService"><see cref="ILibraryService"/> containing the data.</param>
        /// <returns>the <see cref="ICombinationUnit"/> of the demo mode library.</returns>
        internal static ICombinationUnit DemoModeCombinationUnit(ILibraryService libraryService)
        {
            // The service is cast to MiteroUiLibraryService to reach its managed collection.
            int libraryCount = (libraryService as MiteroUiLibraryService).MiteroVehicleLibraryCollectionMgd.vehicleLibrariesCount();
            // Libraries are scanned in order and the first with the demo library name is used.
            for (int i = 0; i < libraryCount; i++)
            {
                // Each library is read through the same cast as above.
                MiteroVehicleLibraryMgd kbLibrary = (libraryService as MiteroUiLibraryService).MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(i);
                // The name comparison is exact and case-sensitive.
                if (kbLibrary.name() != MiteroUiStrings.Instance().SweptPathDModeLibraryName)
                {
                    // Libraries with other names are skipped.
                    continue;
                }

                // First() takes the first combination of that library's id; on an empty sequence
                // LINQ's First throws InvalidOperationException.
                return (libraryService.GetCombinations(kbLibrary.id())).First();
            }

            // Without a demo library the result is null.
            return null;
        }

        #endregion // Methods
    }
    #endregion // Static class MiteroUiUtils
}
