/*
 * Keeps an in-memory store of vehicle-library data in lists: libraries, combinations, vehicles and
 * trailers, their settings and parts (general data, body, couplings, steering, axles), clash
 * settings and swept paths. Every Add method first checks for an existing Id, and the Remove
 * methods for vehicles and trailers cascade through their settings to each part those settings
 * reference. InitializeService fills the store once per instance with randomly sized sample data
 * and then runs VerifyDatabase. Most of the lists are static, so every instance shares them. The
 * libraries, combinations and swept paths are instance fields and belong to each instance alone.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl.Dummies;
using Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Dummies;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers.DebuggingMethods;
using Mitero.WPF.Utilities;
using System.Runtime.InteropServices;

namespace Mitero.SweptPathUI.DummyServices;
/// <summary>
/// Implements ILibraryService over plain lists. Lookups are linear scans by Id. Getters that return
/// a single item give null when nothing matches, because they use FirstOrDefault or Find.
/// </summary>
internal class DummyLibraryService : ILibraryService
{
    /// <summary>
    /// Set by InitializeService so the sample data is generated only once for this instance.
    /// Because most lists are static, a second instance would still append its own sample data to
    /// them.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Every random count in this class is drawn from the shared generator returned by Randoms.RND.
    /// </summary>
    private static System.Random _rndm => Randoms.RND;


    /// <summary>
    /// Rejects a combination whose Id is already stored and only logs the rejection, so callers get
    /// no signal of failure. On success it stamps libId onto the unit so that
    /// GetCombinations(libId) returns it.
    /// </summary>
    public void AddCombination(ICombinationUnit combinationUnit, ulong libId)
    {
        // GetCombination returns null when no stored unit has this Id.
        if (GetCombination(combinationUnit.Id) != null)
        {
            _ = QC.DebugError("Combination Already Exists");
            return;
        }

        _ = QC.Log("Combination Add To the List", "Info");

        combinationUnit.LibraryId = libId;

        CombinationCollection.Add(combinationUnit);
    }
    /// <summary>
    /// Adds the entry with no duplicate check; VerifyDatabase is what later reports repeated Ids in
    /// this list.
    /// </summary>
    public void AddCouplingData(ICouplingsData couplingsData) => CouplingDataCollection.Add(couplingsData);
    /// <summary>
    /// Links the axle to its vehicle settings by overwriting its VehicleSettingsId.
    /// GetFrontAxlesData and RemoveVehicleSettings later find axles through that link.
    /// </summary>
    public void AddFrontAxle(IFrontAxlesData frontAxle, ulong vehicleSetId)
    {
        // The axle is handled only when QC.NotNull returns true; otherwise the method does
        // nothing.
        if (QC.NotNull(frontAxle, "Front axle should not be null"))
        {
            if (FrontAxlesDataCollection.Any(o => o.Id == frontAxle.Id))
            {
                _ = QC.DebugError("FrontAxle Already Exists");
                return;
            }
            _ = QC.Log("FrontAxle Add To the List", "Info");
            frontAxle.VehicleSettingsId = vehicleSetId;
            FrontAxlesDataCollection.Add(frontAxle);
        }
    }
    public void AddGeneralData(IGeneralData generalData) => GeneralDataCollection.Add(generalData);
    /// <summary>
    /// Adds a library unless one with the same Id is already stored. Titles are not checked, so two
    /// libraries may share a title.
    /// </summary>
    public void AddLibrary(ILibrary tempLibrary)
    {
        ServiceReport report = new();
        // Compares Ids only, which is why UpdateLibrary must remove the old entry before it adds
        // the replacement.
        if (LibraryCollection.FirstOrDefault(o => o.Id == tempLibrary.Id) != null)
        {
            _ = report.Failed("Combination Already Exists");
            _ = QC.DebugError(report.ErrorMessage);
            return;
        }

        _ = QC.Log("Library Add To the List", "Info");
        LibraryCollection.Add(tempLibrary);
    }
    /// <summary>
    /// Stores both owner ids on the axle. Callers in this class pass 0 for the owner kind that does
    /// not apply, which GetRearAxleData relies on.
    /// </summary>
    public void AddRearAxle(IRearAxlesData rearAxle, ulong viehcleSetId, ulong trailerSetId)
    {
        // A null axle or a duplicate Id is skipped without logging, unlike AddFrontAxle.
        if (QC.NotNull(rearAxle, "Rear axle should not be null") && !RearAxlesDataCollection.Any(o => o.Id == rearAxle.Id))
        {
            rearAxle.VehicleSettingsId = viehcleSetId;
            rearAxle.TrailerSettingsId = trailerSetId;

            RearAxlesDataCollection.Add(rearAxle);
        }
    }

    /// <summary>
    /// No duplicate check here; the sample data gives each steering entry its own settings.
    /// </summary>
    public void AddSteeringData(ISteeringData steeringData) => SteeringDataCollection.Add(steeringData);

    /// <summary>
    /// Rejects a swept path whose Id already exists. It logs only, leaving the list unchanged.
    /// </summary>
    public void AddSweptPath(ISweptPath sweptPath)
    {
        if (SweptPathCollection.Any(o => o.Id == sweptPath.Id))
        {
            _ = QC.DebugError("SweptPath Already Exists");
            return;
        }

        SweptPathCollection.Add(sweptPath);
    }

    /// <summary>
    /// Adds the trailer and returns when its Id is new; otherwise it falls through to the error
    /// report below.
    /// </summary>
    public void AddTrailer(ITrailer newTrailer)
    {
        ServiceReport report = new();
        if (!TrailersCollection.Any(o => o.Id == newTrailer.Id))
        {
            TrailersCollection.Add(newTrailer);
            _ = QC.Log("Trailer Added", "Info");
            return;
        }
        _ = report.Failed("Trailer Already Exists");
        _ = QC.DebugError(report.ErrorMessage);
    }

    /// <summary>
    /// GetTrailerSettings returning non-null means the Id is taken, and then nothing is added.
    /// </summary>
    public void AddTrailerSettings(ITrailerSettings vset)
    {
        if (GetTrailerSettings(vset.Id) != null)
        {
            _ = QC.DebugError("TrailerSettings already exists");
            return;
        }
        TrailerSettingsCollection.Add(vset);
    }
    /// <summary>
    /// Same duplicate rule as the other Add methods. The vehicle must be added before
    /// FillDummyTrailers runs, because that method finds the locomotive through GetVehicle.
    /// </summary>
    public void AddVehicle(IVehicle tempVehicle)
    {
        ServiceReport report = new();
        if (GetVehicle(tempVehicle.Id) != null)
        {
            _ = report.Failed("Vehicle Already exists");
            _ = QC.DebugError(report.ErrorMessage);
            return;
        }
        _ = QC.Log("Vehicle Add To the List", "Info");
        VehiclesCollection.Add(tempVehicle);
    }

    public void AddVehicleBodyData(IVehicleBodyData vehicleBodyData) => VehicleBodyDataCollection.Add(vehicleBodyData);
    /// <summary>
    /// Adds vehicle settings unless settings with the same Id already exist. The duplicate is only
    /// reported through QC.DebugError.
    /// </summary>
    public void AddVehicleSettings(IVehicleSettings vset)
    {

        ServiceReport report = new();
        if (GetVehicleSettings(vset.Id) != null)
        {
            _ = report.Failed("VehicleSettings already exists");
            _ = QC.DebugError(report.ErrorMessage);
            return;
        }
        VehicleSettingsCollection.Add(vset);
    }
    /// <summary>
    /// Returns true whether or not any combination matched, so the result carries no information
    /// about a removal.
    /// </summary>
    public bool RemoveCombination(ulong combinationId)
    {
        _ = CombinationCollection.RemoveAll(o => o.Id == combinationId);
        return true;
    }
    /// <summary>
    /// RemoveAll deletes every entry with the Id, including duplicates, and does nothing when none
    /// match.
    /// </summary>
    public void RemoveCoupling(ulong couplingId) => CouplingDataCollection.RemoveAll(o => o.Id == couplingId);
    /// <summary>
    /// Always returns true, even when no axle had this Id.
    /// </summary>
    public bool RemoveFrontAxle(ulong id)
    {
        _ = FrontAxlesDataCollection.RemoveAll(o => o.Id == id);
        return true;
    }

    public void RemoveGeneralData(ulong generalDataId) => GeneralDataCollection.RemoveAll(o => o.Id == generalDataId);

    public void RemoveLibrary(ulong libId) => LibraryCollection.RemoveAll(o => o.Id == libId);

    /// <summary>
    /// Convenience overload that removes by the library's Id, so any stored library with that Id
    /// goes, not only this object.
    /// </summary>
    public void RemoveLibrary(ILibrary lib) => RemoveLibrary(lib.Id);

    public bool RemoveRearAxle(ulong id)
    {
        _ = RearAxlesDataCollection.RemoveAll(o => o.Id == id);
        return true;
    }

    public void RemoveSteering(ulong steeringId) => SteeringDataCollection.RemoveAll(o => o.Id == steeringId);

    /// <summary>
    /// Cascades: removes the trailer, then its settings, and through those the settings' parts.
    /// Always returns true.
    /// </summary>
    public bool RemoveTrailer(ulong trailerId)
    {
        // Takes a snapshot before RemoveAll, so the removed trailers' SettingsId values are still
        // available for the cascade.
        List<ITrailer> trailer = TrailersCollection.Where(o => o.Id == trailerId).ToList();
        _ = TrailersCollection.RemoveAll(o => o.Id == trailerId);

        foreach (ITrailer trailerUnit in trailer)
        {
            RemoveTrailerSettings(trailerUnit.SettingsId);
        }

        return true;
    }

    /// <summary>
    /// Removes the settings and then, for each removed entry, its general data, body, coupling and
    /// rear axles. Trailers have no steering or front axles to remove.
    /// </summary>
    public void RemoveTrailerSettings(ulong trailerSetId)
    {
        // Materialised with ToList so the removed settings can still be walked after RemoveAll
        // empties them from the list.
        List<ITrailerSettings> trailerSettings = TrailerSettingsCollection.Where(o => o.Id == trailerSetId).ToList();
        _ = TrailerSettingsCollection.RemoveAll(o => o.Id == trailerSetId);
        foreach (ITrailerSettings trailerSetting in trailerSettings)
        {
            RemoveGeneralData(trailerSetting.GeneralDataId);
            RemoveVehicleBody(trailerSetting.VehicleBodyDataId);
            RemoveCoupling(trailerSetting.CouplingsDataId);

            // GetRearAxleData returns a copied list, so RemoveRearAxle can change
            // RearAxlesDataCollection inside this loop without breaking the enumeration.
            foreach (IRearAxlesData rearAxle in GetRearAxleData(trailerSetting.Id))
            {
                _ = RemoveRearAxle(rearAxle.Id);
            }
        }
    }

    /// <summary>
    /// Removes the vehicle and cascades through RemoveVehicleSettings to every part of its
    /// settings. Always returns true.
    /// </summary>
    public bool RemoveVehicle(ulong vehicleId)
    {
        // Copied before removal so each vehicle's SettingsId is still readable for the cascade
        // below.
        IEnumerable<IVehicle> vehicle = VehiclesCollection.Where(o => o.Id == vehicleId).ToList();
        _ = VehiclesCollection.RemoveAll(o => o.Id == vehicleId);

        foreach (IVehicle vehicleUnit in vehicle)
        {
            RemoveVehicleSettings(vehicleUnit.SettingsId);
        }

        return true;
    }

    public void RemoveVehicleBody(ulong vehiclebodyId) => VehicleBodyDataCollection.RemoveAll(o => o.Id == vehiclebodyId);

    /// <summary>
    /// Vehicle counterpart of RemoveTrailerSettings. It also removes front axles and steering,
    /// which only vehicle settings own in this class.
    /// </summary>
    public void RemoveVehicleSettings(ulong vsetId)
    {
        // ToList snapshot, for the same reason as in RemoveTrailerSettings.
        IEnumerable<IVehicleSettings>? vehicleSettings = VehicleSettingsCollection.Where(o => o.Id == vsetId).ToList();
        _ = VehicleSettingsCollection.RemoveAll(o => o.Id == vsetId);

        foreach (IVehicleSettings vehicleSetting in vehicleSettings)
        {
            RemoveGeneralData(vehicleSetting.GeneralDataId);
            RemoveVehicleBody(vehicleSetting.VehicleBodyDataId);
            RemoveCoupling(vehicleSetting.CouplingsDataId);

            // Axles are found by owner id, not by ids held on the settings, so every axle linked
            // to this settings Id is removed.
            foreach (IRearAxlesData rearAxle in GetRearAxleData(vehicleSetting.Id))
            {
                _ = RemoveRearAxle(rearAxle.Id);
            }
            // GetFrontAxlesData also returns a copy, so removing inside the loop is allowed.
            foreach (IFrontAxlesData rearAxle in GetFrontAxlesData(vehicleSetting.Id))
            {
                _ = RemoveFrontAxle(rearAxle.Id);
            }

            // Steering is removed through the id held on the settings, as with general data, body
            // and coupling.
            RemoveSteering(vehicleSetting.SteeringId);
        }
    }

    /// <summary>
    /// Returns early when no combination with this Id is stored. Otherwise it only logs; the stored
    /// object, libId and contextSettingsModels are not used.
    /// </summary>
    public void UpdateCombination(ICombinationUnit combinationUnit, ulong libId,
        ISettingsContextModel[] contextSettingsModels)
    {
        ServiceReport report = new();
        if (GetCombination(combinationUnit.Id) == null)
        {
            _ = report.Failed("Combination Already Exists");
            _ = QC.DebugError(report.ErrorMessage);
            return;
        }

        _ = QC.Log("Combination Add To the List", "Info");
    }

    /// <summary>
    /// Replaces a library by removing the stored entry and adding the passed one. The replacement
    /// moves to the end of LibraryCollection, so library order changes.
    /// </summary>
    public void UpdateLibrary(ILibrary clonedLibModel)
    {
        ILibrary? oldLib = GetLibrary(clonedLibModel.Id);
        ServiceReport report = new();
        if (oldLib == null)
        {
            _ = report.Failed("Vehicle Does not exists");
            _ = QC.DebugError(report.ErrorMessage);
            return;
        }
        _ = QC.Log("Vehicle Add To the List", "Info");
        // Removal has to come first, because AddLibrary rejects an Id that is still present.
        RemoveLibrary(oldLib.Id);
        AddLibrary(clonedLibModel);
    }


    /// <summary>
    /// Checks the store for consistency and reports problems through QC.DebugError only; nothing is
    /// repaired. It runs after the sample data is built and can be called again at any time.
    /// </summary>
    public void VerifyDatabase()
    {
        // Duplicate check: the number of distinct Ids must equal the item count. For example, Ids
        // 1, 2, 2 give 2 groups against a count of 3, so an error is logged.
        if (CombinationCollection.GroupBy(o => o.Id).Count() != CombinationCollection.Count)
            _ = QC.DebugError("CombinationCollection has duplicates");

        if (LibraryCollection.GroupBy(o => o.Id).Count() != LibraryCollection.Count)
            _ = QC.DebugError("LibraryCollection has duplicates");

        if (GeneralDataCollection.GroupBy(o => o.Id).Count() != GeneralDataCollection.Count)
            _ = QC.DebugError("GeneralDataCollection has duplicates");

        if (VehicleBodyDataCollection.GroupBy(o => o.Id).Count() != VehicleBodyDataCollection.Count)
            _ = QC.DebugError("VehicleBodyDataCollection has duplicates");

        if (CouplingDataCollection.GroupBy(o => o.Id).Count() != CouplingDataCollection.Count)
            _ = QC.DebugError("CouplingDataCollection has duplicates");

        if (SteeringDataCollection.GroupBy(o => o.Id).Count() != SteeringDataCollection.Count)
            _ = QC.DebugError("SteeringDataCollection has duplicates");

        if (FrontAxlesDataCollection.GroupBy(o => o.Id).Count() != FrontAxlesDataCollection.Count)
            _ = QC.DebugError("FrontAxlesDataCollection has duplicates");

        if (RearAxlesDataCollection.GroupBy(o => o.Id).Count() != RearAxlesDataCollection.Count)
            _ = QC.DebugError("RearAxlesDataCollection has duplicates");

        if (VehiclesCollection.GroupBy(o => o.Id).Count() != VehiclesCollection.Count)
            _ = QC.DebugError("VehiclesCollection has duplicates");

        if (TrailersCollection.GroupBy(o => o.Id).Count() != TrailersCollection.Count)
            _ = QC.DebugError("TrailersCollection has duplicates");

        if (VehicleSettingsCollection.GroupBy(o => o.Id).Count() != VehicleSettingsCollection.Count)
            _ = QC.DebugError("VehicleSettingsCollection has duplicates");

        if (TrailerSettingsCollection.GroupBy(o => o.Id).Count() != TrailerSettingsCollection.Count)
            _ = QC.DebugError("TrailerSettingsCollection has duplicates");

        if (SweptPathCollection.GroupBy(o => o.Id).Count() != SweptPathCollection.Count)
            _ = QC.DebugError("SweptPathCollection has duplicates");

        if (SweptPathGroupCollection.GroupBy(o => o.Id).Count() != SweptPathGroupCollection.Count)
            _ = QC.DebugError("SweptPathGroupCollection has duplicates");

        // Expects exactly one more distinct VehicleSettingsId among body entries than there are
        // vehicles. For example, 5 vehicles require 6 distinct keys; any other count is reported
        // as a duplicate assignment.
        if (VehicleBodyDataCollection.GroupBy(o => o.VehicleSettingsId).Count() != VehiclesCollection.Count + 1)
            _ = QC.DebugError("VehicleBodyDataCollection has duplicates assigned to same vehicle");

        if (VehicleBodyDataCollection.GroupBy(o => o.TrailerSettingsId).Count() != TrailersCollection.Count + 1)
            _ = QC.DebugError("VehicleBodyDataCollection has duplicates assigned to same vehicle");

        if (GeneralDataCollection.GroupBy(o => o.VehicleSettingsId).Count() != VehiclesCollection.Count + 1)
            _ = QC.DebugError("GeneralDataCollection has duplicates assigned to same vehicle");

        if (GeneralDataCollection.GroupBy(o => o.TrailerSettingsId).Count() != TrailersCollection.Count + 1)
            _ = QC.DebugError("GeneralDataCollection has duplicates assigned to same vehicle");

        if (CouplingDataCollection.GroupBy(o => o.VehicleSettingsId).Count() != VehiclesCollection.Count + 1)
            _ = QC.DebugError("CouplingDataCollection has duplicates assigned to same vehicle");

        if (CouplingDataCollection.GroupBy(o => o.TrailerSettingsId).Count() != TrailersCollection.Count + 1)
            _ = QC.DebugError("CouplingDataCollection has duplicates assigned to same vehicle");

        // No +1 here, because only vehicles add steering in this class. For example, 5 vehicles
        // require exactly 5 distinct VehicleSettingsId keys.
        if (SteeringDataCollection.GroupBy(o => o.VehicleSettingsId).Count() != VehiclesCollection.Count)
            _ = QC.DebugError("SteeringDataCollection has duplicates assigned to same vehicle");

        // Combination titles must be distinct. CreateCombination appends the combination Id to
        // each title, so generated titles differ whenever the Ids differ.
        if (CombinationCollection.GroupBy(o => o.Title).Count() != CombinationCollection.Count)
            _ = QC.DebugError("SteeringDataCollection has duplicates Names to same Combination");

        // The per-settings link checks run after the list-wide counts, and they run even when
        // earlier checks have already failed.
        VerifyVehicleSettings();
        VerifyTrailerSettings();
    }

    /// <summary>
    /// For each trailer, checks that its settings exist and that general data, body, coupling and
    /// every rear axle point back to those settings through TrailerSettingsId.
    /// </summary>
    public void VerifyTrailerSettings()
    {
        foreach (ITrailer trailer in TrailersCollection)
        {
            // Missing settings skip the remaining checks for this trailer, since every later check
            // reads from them.
            ITrailerSettings vehicleSettings = trailer.GetSettings();
            if (vehicleSettings == null)
            {
                _ = QC.DebugError($"Vehicle {trailer.Title} does not have settings");
                continue;
            }

            // Check GeneralData
            IGeneralData generalData = vehicleSettings.GetGeneralData();
            if (generalData == null)
            {
                _ = QC.DebugError($"Vehicle {trailer.Title} does not have General Data");
            }
            else
            {
                // The back-reference must match, or the part belongs to other settings even though
                // these settings point to it.
                if (generalData.TrailerSettingsId != vehicleSettings.Id)
                {
                    _ = QC.DebugError($"Vehicle {trailer.Title} General Data ID does not match Vehicle Settings ID");
                }
            }

            // Check VehicleBodyData
            IVehicleBodyData vehicleBody = vehicleSettings.GetVehicleBody();
            if (vehicleBody == null)
            {
                _ = QC.DebugError($"Vehicle {trailer.Title} does not have Vehicle Body Data");
            }
            else
            {
                if (vehicleBody.TrailerSettingsId != vehicleSettings.Id)
                {
                    _ = QC.DebugError($"Vehicle {trailer.Title} Vehicle Body Data ID does not match Vehicle Settings ID");
                }
            }

            ICouplingsData couplings = vehicleSettings.GetCouplings();
            if (couplings == null)
            {
                _ = QC.DebugError($"Vehicle {trailer.Title} does not have Coupling Data");
            }
            else
            {
                if (couplings.TrailerSettingsId != vehicleSettings.Id)
                {
                    _ = QC.DebugError($"Vehicle {trailer.Title} Coupling Data ID does not match Vehicle Settings ID");
                }
            }

            // Check RearAxlesData (for multiple axles)
            IEnumerable<IRearAxlesData> rearAxles = vehicleSettings.GetRearAxles();
            // A null sequence is reported. An empty one passes, because the loop then has nothing
            // to check.
            if (rearAxles == null)
            {
                _ = QC.DebugError($"Vehicle {trailer.Title} does not have Rear Axles Data");
            }
            else
            {
                foreach (IRearAxlesData rearAxle in rearAxles)
                {
                    if (rearAxle.TrailerSettingsId != vehicleSettings.Id)
                    {
                        _ = QC.DebugError($"Vehicle {trailer.Title} Rear Axle Data ID does not match Vehicle Settings ID");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Vehicle version of VerifyTrailerSettings. It also checks steering and front axles, and
    /// compares VehicleSettingsId instead of TrailerSettingsId.
    /// </summary>
    public void VerifyVehicleSettings()
    {

        foreach (IVehicle vehicle in VehiclesCollection)
        {
            // Settings come from the vehicle itself; a null result is logged and the vehicle is
            // skipped.
            IVehicleSettings vehicleSettings = vehicle.GetSettings();
            if (vehicleSettings == null)
            {
                _ = QC.DebugError($"Vehicle {vehicle.Title} does not have settings");
                continue;
            }

            // Check GeneralData
            IGeneralData generalData = vehicleSettings.GetGeneralData();
            if (generalData == null)
            {
                _ = QC.DebugError($"Vehicle {vehicle.Title} does not have General Data");
            }
            else
            {
                if (generalData.VehicleSettingsId != vehicleSettings.Id)
                {
                    _ = QC.DebugError($"Vehicle {vehicle.Title} General Data ID does not match Vehicle Settings ID");
                }
            }

            // Check VehicleBodyData
            IVehicleBodyData vehicleBody = vehicleSettings.GetVehicleBody();
            if (vehicleBody == null)
            {
                _ = QC.DebugError($"Vehicle {vehicle.Title} does not have Vehicle Body Data");
            }
            else
            {
                if (vehicleBody.VehicleSettingsId != vehicleSettings.Id)
                {
                    _ = QC.DebugError($"Vehicle {vehicle.Title} Vehicle Body Data ID does not match Vehicle Settings ID");
                }
            }

            // Check SteeringData
            ISteeringData steering = vehicleSettings.GetSteering();
            if (steering == null)
            {
                _ = QC.DebugError($"Vehicle {vehicle.Title} does not have Steering Data");
            }
            else
            {
                if (steering.VehicleSettingsId != vehicleSettings.Id)
                {
                    _ = QC.DebugError($"Vehicle {vehicle.Title} Steering Data ID does not match Vehicle Settings ID");
                }
            }


            // Check Couplings
            ICouplingsData couplings = vehicleSettings.GetCouplings();
            if (couplings == null)
            {
                _ = QC.DebugError($"Vehicle {vehicle.Title} does not have Coupling Data");
            }
            else
            {
                if (couplings.VehicleSettingsId != vehicleSettings.Id)
                {
                    _ = QC.DebugError($"Vehicle {vehicle.Title} Coupling Data ID does not match Vehicle Settings ID");
                }
            }

            // Check FrontAxlesData
            IEnumerable<IFrontAxlesData> frontAxles = vehicleSettings.GetFrontAxles();

            // As with rear axles, only null is reported; an empty set of front axles passes.
            if (frontAxles == null)
            {
                _ = QC.DebugError($"Vehicle {vehicle.Title} does not have Front Axles Data");
            }
            else
            {
                foreach (IFrontAxlesData frontAxle in frontAxles)
                {
                    if (frontAxle.VehicleSettingsId != vehicleSettings.Id)
                    {
                        _ = QC.DebugError($"Vehicle {vehicle.Title} Front Axle Data ID does not match Vehicle Settings ID");
                    }
                }

            }

            //Check RearAxlesData (for multiple axles)
            IEnumerable<IRearAxlesData> rearAxles = vehicleSettings.GetRearAxles();

            if (rearAxles == null)
            {
                _ = QC.DebugError($"Vehicle {vehicle.Title} does not have Rear Axles Data");
            }
            else
            {
                foreach (IRearAxlesData rearAxle in rearAxles)
                {
                    if (rearAxle.VehicleSettingsId != vehicleSettings.Id)
                    {
                        _ = QC.DebugError($"Vehicle {vehicle.Title} Rear Axle Data ID does not match Vehicle Settings ID");
                    }
                }
            }
        }
    }
    /// <summary>
    /// Creates a combination for the vehicle and links both ways: the vehicle's CombinationUnitId
    /// is set to the new unit's Id. For example, vehicle title "Truck" and combination Id 12 give
    /// the title "Truck 12".
    /// </summary>
    private static DummyCombinationUnit CreateCombination(IVehicle vehicle)
    {
        // The vehicle Id is passed to the combination's constructor; FillDummyTrailers later reads
        // it back through LocoMotiveId.
        DummyCombinationUnit combination = new(vehicle.Id);
        // This link lets GetVehicles(combinationId) find the vehicle.
        vehicle.CombinationUnitId = combination.Id;
        combination.Title = $"{vehicle.Title} {combination.Id}";

        return combination;
    }
    /// <summary>
    /// Creates horizontal clash settings for a clash settings context and makes sure its envelope,
    /// safety and axle-trace entries exist, keyed by the new object's Id.
    /// </summary>
    private IClashHorizontalSettingsContext CreateClashHorizontal(ulong clashSettingsContextID)
    {
        DummyClashHorizontalSettingsData clashHorizontal = new()
        {
            ClashSettingsContextID = clashSettingsContextID
        };

        // Defaults are keyed by the horizontal object's own Id, not by clashSettingsContextID.
        CreateDefaultClashSettings(clashHorizontal.Id);
        ClashHorizontalSettingsCollection.Add(clashHorizontal);

        return clashHorizontal;
    }
    /// <summary>
    /// Creates and stores clash settings for a combination. GetClashSettings calls this only when
    /// none exist yet, which keeps one entry per combination.
    /// </summary>
    private IClashSettingsContext CreateClashSettings(ulong combinationId)
    {
        DummyClashSettingsData clashSettingsData = new()
        {
            CombinationId = combinationId
        };

        ClashSettingsCollection.Add(clashSettingsData);

        return clashSettingsData;
    }
    /// <summary>
    /// Vertical counterpart of CreateClashHorizontal, with its own Id used as the key for the
    /// default entries.
    /// </summary>
    private IClashVerticalSettingsContext CreateClashVertical(ulong clashSettingsContextID)
    {
        DummyClashVerticalSettingsData clashVertical = new()
        {
            ClashSettingsContextID = clashSettingsContextID
        };

        CreateDefaultClashSettings(clashVertical.Id);
        ClashVerticalSettingsCollection.Add(clashVertical);

        return clashVertical;
    }
    /// <summary>
    /// Get-or-create for the three default entries keyed by groupContextId. Repeated calls add
    /// nothing once each entry exists.
    /// </summary>
    private void CreateDefaultClashSettings(ulong groupContextId)
    {
        // Each existing entry is reused, so only the missing kinds are created.
        IClashEnvelopContext? clashEnvelop = ClashEnvelopCollection.FirstOrDefault(x => x.ClashGroupContextId == groupContextId);

        if (clashEnvelop == null)
        {
            clashEnvelop = new DummyClashEnvelopData
            {
                ClashGroupContextId = groupContextId
            };
            ClashEnvelopCollection.Add(clashEnvelop);
        }

        IClashEnvelopSafetyContext? clashEnvelopSafety = ClashEnvelopSafetyCollection.FirstOrDefault(x => x.ClashGroupContextId == groupContextId);

        if (clashEnvelopSafety == null)
        {
            clashEnvelopSafety = new DummyClashEnvelopSafetyData
            {
                ClashGroupContextId = groupContextId
            };
            ClashEnvelopSafetyCollection.Add(clashEnvelopSafety);
        }

        IClashAxlesTracesContext? clashAxleTraces = ClashAxlesCollection.FirstOrDefault(x => x.ClashGroupContextId == groupContextId);

        if (clashAxleTraces == null)
        {
            clashAxleTraces = new DummyClashAxlesTracesData()
            {
                ClashGroupContextId = groupContextId
            };

            ClashAxlesCollection.Add(clashAxleTraces);
        }
    }

    /// <summary>
    /// Generates trailers for a combination. Each trailer gets settings, general data, body,
    /// coupling and rear axles registered in the store, then the trailer itself is added. An
    /// articulated-bus locomotive gets exactly one articulated trailer; any other gets 1 to 5
    /// trailers.
    /// </summary>
    private void FillDummyTrailers(ICombinationUnit combination)
    {


        _ = QC.Log($"AddDummyTrailers method called with vehicle: combinationId {combination.Id}", "Info");

        // The locomotive must already be stored, since GetVehicle searches VehiclesCollection; the
        // null-forgiving operators assume its settings and general data exist.
        bool isBus = (GetVehicle(combination.LocoMotiveId).GetSettings())!
                            .GetGeneralData()!.UnitType == VehicleTypeName.ArticulatedBus;

        // Next(1, 6) excludes its upper bound, so non-bus combinations get between 1 and 5
        // trailers.
        int numberOfTrailers = isBus ? 1 : _rndm.Next(1, 6);
        for (int i = 0; i < numberOfTrailers; i++)
        {

            ITrailer tempTrailer = GetNewTrailer(combination);
            ITrailerSettings trailerSetting = BuildTrailerSettings(tempTrailer);
            // Settings are stored before their parts, and BuildTrailerSettings has already written
            // their Id into tempTrailer.SettingsId.
            AddTrailerSettings(trailerSetting);

            // The general data the new settings hold is edited here and then registered in
            // GeneralDataCollection below.
            IGeneralData trailerGeneralData = trailerSetting.GetGeneralData()!;

            if (isBus)
            {
                trailerGeneralData.UnitType = TrailerTypeName.ArticulatedTrailer;
                trailerGeneralData.VehicleUnitName = trailerGeneralData.UnitType;
            }
            else
            {
                // Non-bus combinations never keep the middle articulated type; it becomes a basic
                // trailer, which the length switch below sets to 3.
                if (trailerGeneralData.UnitType == TrailerTypeName.ArticulatedTrailerMiddle)
                {
                    trailerGeneralData.UnitType = TrailerTypeName.BasicTrailer;
                }
            }

            // The settings' id is overwritten with the part's own Id so that lookups by id resolve
            // to the registered part; the same pattern follows for body and coupling.
            trailerSetting.GeneralDataId = trailerGeneralData.Id;
            AddGeneralData(trailerGeneralData);

            IVehicleBodyData trailerVehicleBodyData = trailerSetting.GetVehicleBody()!;
            trailerSetting.VehicleBodyDataId = trailerVehicleBodyData.Id;
            AddVehicleBodyData(trailerVehicleBodyData);

            ICouplingsData trailerCouplingData = trailerSetting.GetCouplings()!;
            trailerSetting.CouplingsDataId = trailerCouplingData.Id;
            AddCouplingData(trailerCouplingData);

            // Rear axles are owned by the trailer settings, with vehicle owner 0, so
            // GetRearAxleData(trailerSetting.Id) finds them.
            foreach (IRearAxlesData trailerRearAxleData in trailerSetting.GetRearAxles())
            {
                AddRearAxle(trailerRearAxleData, 0, trailerSetting.Id);
            }

            // Length is 3 for basic and drawbar trailers and 8 for semi-trailers; any other type,
            // such as the bus's articulated trailer, keeps its existing length.
            trailerVehicleBodyData.Length = trailerGeneralData!.UnitType switch
            {
                _ when trailerGeneralData.UnitType == TrailerTypeName.BasicTrailer => 3,
                _ when trailerGeneralData.UnitType == TrailerTypeName.SemiTrailer => 8,
                _ when trailerGeneralData.UnitType == TrailerTypeName.DrawbarTrailer => 3,
                _ => trailerVehicleBodyData.Length,
            };
            // The trailer is added last, after all its parts are registered and its length is set.
            AddTrailer(tempTrailer);
        }
    }

    /// <summary>
    /// Get-or-create: returns the horizontal settings for the context, creating them and their
    /// defaults on first request.
    /// </summary>
    private IClashHorizontalSettingsContext GetClashHorizontalSettings(ulong clashSettingsContextID)
    {
        IClashHorizontalSettingsContext? clashHorizontalSettings =
            ClashHorizontalSettingsCollection.FirstOrDefault(x =>
                x.ClashSettingsContextID == clashSettingsContextID
            );
        // ??= calls CreateClashHorizontal only when no match was found.
        clashHorizontalSettings ??= CreateClashHorizontal(clashSettingsContextID);

        return clashHorizontalSettings;
    }

    private IClashVerticalSettingsContext GetClashVerticalSettings(ulong clashSettingsContextID)
    {
        IClashVerticalSettingsContext? clashVerticalSettings =
            ClashVerticalSettingsCollection.FirstOrDefault(x =>
                x.ClashSettingsContextID == clashSettingsContextID
            );
        clashVerticalSettings ??= CreateClashVertical(clashSettingsContextID);

        return clashVerticalSettings;
    }

    /// <summary>
    /// Creates one vertical and one horizontal swept-path group and fills each with numbered sample
    /// paths linked to it through GroupId.
    /// </summary>
    private void InitializeSweptPaths()
    {
        foreach (string? groupTitle in new List<string>()
        {
            SweptPathKind.Vertical,
            SweptPathKind.Horizontal,
        })
        {
            DummySweptPathGroupContext groupContext = new()
            {
                Title = groupTitle

            };

            // The bound is drawn again on every pass. Because Next(3, 7) returns 3 to 6, the
            // passes for i = 0, 1 and 2 always run, so each group gets at least 3 paths and at
            // most 6.
            for (int i = 0; i < _rndm.Next(3, 7); i++)
            {
                SweptPathCollection.Add(new DummySweptPathContext(groupTitle)
                {
                    Title = "SweptPath" + i,
                    GroupId = groupContext.Id
                });
            }
            // The group is added after its paths; GetSweptPaths finds them by GroupId.
            SweptPathGroupCollection.Add(groupContext);
        }
    }
    /// <summary>
    /// Builds sample vehicles for every library, registering each vehicle's settings and parts, a
    /// combination and its trailers. VerifyDatabase runs at the end.
    /// </summary>
    private void InitializeVehicleLibrary()
    {
        foreach (ILibrary library in GetLibraries())
        {
            // Next(1, 16) gives 1 to 15 vehicles for each library except the last, which is fixed
            // at 16 below.
            int numberOfVehicles = _rndm.Next(1, 16);
            // Reference comparison works because GetLibraries copies the list but keeps the same
            // library objects. Each call also writes a log entry.
            if (library == GetLibraries().Last())
            {
                numberOfVehicles = 16;
            }

            for (int i = 0; i < numberOfVehicles; i++)
            {
                IVehicle tempVehicle = GetNewVehicle();
                IVehicleSettings tempVehicleSettings = BuildVehicleSettings(tempVehicle);

                // BuildVehicleSettings has already linked tempVehicle.SettingsId to these
                // settings.
                AddVehicleSettings(tempVehicleSettings);

                IGeneralData vehicleGeneralData = tempVehicleSettings.GetGeneralData()!;
                // The first vehicle of each library is made an articulated bus, so
                // FillDummyTrailers gives that combination exactly one articulated trailer.
                if (i == 0)
                {
                    vehicleGeneralData.UnitType = VehicleTypeName.ArticulatedBus;
                    vehicleGeneralData.VehicleUnitName = vehicleGeneralData.UnitType;
                }

                tempVehicleSettings.GeneralDataId = vehicleGeneralData.Id;
                AddGeneralData(vehicleGeneralData);

                IVehicleBodyData tempVehicleBodyData = tempVehicleSettings.GetVehicleBody()!;
                tempVehicleSettings.VehicleBodyDataId = tempVehicleBodyData.Id;
                AddVehicleBodyData(tempVehicleBodyData);

                ISteeringData vehicleSteeringData = tempVehicleSettings.GetSteering();
                tempVehicleSettings.SteeringId = vehicleSteeringData.Id;
                AddSteeringData(vehicleSteeringData);

                ICouplingsData vehicleCouplingData = tempVehicleSettings.GetCouplings()!;
                tempVehicleSettings.CouplingsDataId = vehicleCouplingData.Id;
                // Each generated vehicle is given a rear coupling.
                vehicleCouplingData.IsRearCoupling = true;
                AddCouplingData(vehicleCouplingData);

                foreach (IFrontAxlesData frontAxle in tempVehicleSettings.GetFrontAxles())
                {
                    AddFrontAxle(frontAxle, tempVehicleSettings.Id);
                }

                foreach (IRearAxlesData rearAxle in tempVehicleSettings.GetRearAxles())
                {
                    // Vehicle-owned rear axles pass 0 as the trailer owner, so the sum in
                    // GetRearAxleData equals the vehicle settings Id.
                    AddRearAxle(rearAxle, tempVehicleSettings.Id, 0);
                }

                // The vehicle is added before its combination is built, because FillDummyTrailers
                // looks it up in VehiclesCollection.
                AddVehicle(tempVehicle);

                // Sets tempVehicle.CombinationUnitId, so the vehicle is linked before the
                // combination is stored.
                DummyCombinationUnit combination = CreateCombination(tempVehicle);

                AddCombination(combination, library.Id);

                // Runs after AddCombination so that the trailers attach to a stored combination.
                FillDummyTrailers(combination);
            }
        }

        // Runs once after all libraries are filled, so every generated link is checked together.
        VerifyDatabase();

    }

    /// <summary>
    /// Static lists are shared by every instance of this service in the process, while the lists
    /// without static belong to one instance.
    /// </summary>
    private static List<IClashAxlesTracesContext> ClashAxlesCollection = new();
    private static List<IClashEnvelopContext> ClashEnvelopCollection = new();
    private static List<IClashEnvelopSafetyContext> ClashEnvelopSafetyCollection = new();
    private static List<IClashHorizontalSettingsContext> ClashHorizontalSettingsCollection = new();
    private static List<IClashSettingsContext> ClashSettingsCollection = new();
    private static List<IClashVerticalSettingsContext> ClashVerticalSettingsCollection = new();
    private static List<ICouplingsData> CouplingDataCollection = new();
    /// <summary>
    /// Per instance, unlike the vehicles it references, which live in static lists.
    /// </summary>
    private List<ICombinationUnit> CombinationCollection = new();
    private static List<IFrontAxlesData> FrontAxlesDataCollection = new();
    private static List<IGeneralData> GeneralDataCollection = new();
    /// <summary>
    /// Seeded with seven built-in sample libraries, one of them not built-in and pre-checked. Their
    /// Ids come from DummyLibrary. Two entries share a title, which AddLibrary allows because it
    /// compares Ids only.
    /// </summary>
    private List<ILibrary> LibraryCollection = new()
    {
        new DummyLibrary()
        {
            Title = "AASHTO 2011 (Imperial)",
            Description = "American Association of State Highway and Transportation Officials vehicle library",
            Country = "USA",
            IsBuiltInLibrary = true ,IsMetric = false

        },

        new DummyLibrary()
        {
            Title = "FGSV 2001 (Metric)",
            IsBuiltInLibrary = true,
            Description = "Not Defined",
            Country = "USA" ,
            IsMetric = true
        },
        new DummyLibrary()
        {
            Title = "FLDOT FGB 2002 (US Customary) - Metric",
            IsBuiltInLibrary = true,
            Description = "To be Defined",
              IsMetric = true,
            Country = "Germany"
        },
        new DummyLibrary()
        {
            Title = "AASHTO 2011 (Imperial)",
            Description = "American Association of State Highway and Transportation Officials vehicle library",
            IsBuiltInLibrary = true,
            Country = "USA",

        },

        new DummyLibrary() { Title = "FGSV (Metric)", IsBuiltInLibrary = true, IsMetric = true, Description = "Not Defined", Country = "USA" },
        new DummyLibrary() { Title = "FGSV - 22 (Metric)", IsBuiltInLibrary = true, IsMetric = true, Description = "Not Defined", Country = "USA" },
        new DummyLibrary(){Title="my lib (Imperial)", IsBuiltInLibrary=false,IsChecked=true, Description="Not Defined", Country="USA"}

    };
    private static List<IRearAxlesData> RearAxlesDataCollection = new();
    private static List<ISteeringData> SteeringDataCollection = new();
    private static List<ITrailer> TrailersCollection = new();
    private static List<ITrailerSettings> TrailerSettingsCollection = new();
    private static List<IVehicleBodyData> VehicleBodyDataCollection = new();
    private static List<IVehicle> VehiclesCollection = new();
    private static List<IVehicleSettings> VehicleSettingsCollection = new();
    /// <summary>
    /// Swept paths and groups are per instance and are filled by InitializeSweptPaths.
    /// </summary>
    private List<ISweptPath> SweptPathCollection = new();
    private List<ISweptPathGroup> SweptPathGroupCollection = new();
    /// <summary>
    /// Creates trailer settings and writes their Id into trailer.SettingsId. The settings are not
    /// stored here; the caller adds them with AddTrailerSettings.
    /// </summary>
    public ITrailerSettings BuildTrailerSettings(ITrailer trailer)
    {
        DummyTrailerSettings settings = new(0, 0, 0);
        trailer.SettingsId = settings.Id;
        return settings;
    }
    /// <summary>
    /// Creates vehicle settings and links the vehicle to them. The caller must add them with
    /// AddVehicleSettings for later lookups to find them.
    /// </summary>
    public IVehicleSettings BuildVehicleSettings(IVehicle vehicle)
    {
        DummyVehicleSettings dummy = new(0, 0, 0, 0);
        vehicle.SettingsId = dummy.Id;
        return dummy;
    }
    /// <summary>
    /// Removes only the first swept path with the Id; a missing Id is logged and ignored.
    /// </summary>
    public void DeleteSweptPath(ulong id)
    {
        if (!SweptPathCollection.Any(o => o.Id == id))
        {
            _ = QC.DebugError("SweptPath does not exists");
            return;
        }
        // Remove takes out just this one object, so any duplicates with the same Id stay.
        SweptPathCollection.Remove(SweptPathCollection.First(o => o.Id == id));
    }
    /// <summary>
    /// Get-or-create for a combination's clash settings. Each call also reattaches the horizontal
    /// and vertical settings, creating them and their defaults if they are missing.
    /// </summary>
    public IClashSettingsContext GetClashSettings(ulong combinationId)
    {
        IClashSettingsContext? clashSettingsContext = ClashSettingsCollection.FirstOrDefault(x =>
            x.CombinationId == combinationId
        );
        // Created only on first request, so a combination keeps a single clash settings entry.
        clashSettingsContext ??= CreateClashSettings(combinationId);

        // Keyed by the clash settings' own Id, so repeated calls return the same horizontal
        // object.
        clashSettingsContext.ClashHorizontalSettingsContext =
            GetClashHorizontalSettings(clashSettingsContext.Id);

        clashSettingsContext.ClashVerticalSettingsContext =
            GetClashVerticalSettings(clashSettingsContext.Id);

        return clashSettingsContext;
    }

    /// <summary>
    /// Returns null when no combination has this Id; the Add and Update methods use that as their
    /// existence test.
    /// </summary>
    public ICombinationUnit GetCombination(ulong combinationId)
    {
        return CombinationCollection.FirstOrDefault(o => o.Id == combinationId);
    }
    /// <summary>
    /// Returns a lazy query, so it reflects later changes to the list and is evaluated each time it
    /// is enumerated.
    /// </summary>
    public IEnumerable<ICombinationUnit> GetCombinations(ulong libraryId)
    {
        return CombinationCollection.Where(o => o.LibraryId == libraryId);
    }
    public ICouplingsData GetCouplingsData(ulong couplingId) => CouplingDataCollection.FirstOrDefault(o => o.Id == couplingId);
    /// <summary>
    /// Filters by owner and copies the result, which is what lets RemoveVehicleSettings delete
    /// while looping.
    /// </summary>
    public IEnumerable<IFrontAxlesData> GetFrontAxlesData(ulong settingsId) => FrontAxlesDataCollection.Where(o => o.VehicleSettingsId == settingsId).ToList();
    public IGeneralData GetGeneralData(ulong generalDataId) => GeneralDataCollection.FirstOrDefault(o => o.Id == generalDataId);
    /// <summary>
    /// Returns a copy of the list, so callers cannot add or remove libraries through it. The
    /// library objects themselves are shared.
    /// </summary>
    public IEnumerable<ILibrary> GetLibraries()
    {
        _ = QC.Log("ReadLibraries method called", "Info");
        return LibraryCollection.ToList();
    }
    /// <summary>
    /// Find returns null when no library has the Id; UpdateLibrary relies on that.
    /// </summary>
    public ILibrary GetLibrary(ulong LibraryId) => LibraryCollection.Find(o => o.Id == LibraryId);
    public ILibrary GetNewLibrary(bool isMetric) => new DummyLibrary() { IsMetric = isMetric };
    /// <summary>
    /// Creates a trailer that is not stored yet; a null combination leaves CombinationUnitId at 0.
    /// </summary>
    public ITrailer GetNewTrailer(ICombinationUnit sourceCombinationUnitData)
    {
        ITrailer trailer = new DummyTrailer()
        {
            CombinationUnitId = sourceCombinationUnitData != null ? sourceCombinationUnitData.Id : 0
        };

        return trailer;
    }
    /// <summary>
    /// Returns an unstored vehicle; the caller builds its settings and adds it.
    /// </summary>
    public IVehicle GetNewVehicle()
    {
        return new DummyVehicle();
    }

    /// <summary>
    /// Sums both owner ids because one of them is 0 for every axle this class adds. For example,
    /// vehicle settings 42 with trailer 0 match 42, and vehicle 0 with trailer 57 match 57.
    /// </summary>
    public IEnumerable<IRearAxlesData> GetRearAxleData(ulong settingsId) => RearAxlesDataCollection.Where(o => o.VehicleSettingsId + o.TrailerSettingsId == settingsId).ToList();
    public ISteeringData GetSteeringData(ulong steeringId) => SteeringDataCollection.FirstOrDefault(o => o.Id == steeringId);
    /// <summary>
    /// Returns the live list itself, not a copy, so changes made by callers change the service's
    /// groups.
    /// </summary>
    public List<ISweptPathGroup> GetSweptGroups() => SweptPathGroupCollection;
    public List<ISweptPath> GetSweptPaths(ulong groupId) => SweptPathCollection.Where(o => o.GroupId == groupId).ToList();
    /// <summary>
    /// Copied list of the trailers whose CombinationUnitId matches.
    /// </summary>
    public IEnumerable<ITrailer> GetTrailers(ulong combinationId) => TrailersCollection.Where(o => o.CombinationUnitId == combinationId).ToList();
    public IEnumerable<ITrailer> GetTrailers() => TrailersCollection.ToList();
    public ITrailerSettings GetTrailerSettings(ulong settingsId) => TrailerSettingsCollection.FirstOrDefault(o => o.Id == settingsId);
    /// <summary>
    /// Find returns null when no vehicle matches.
    /// </summary>
    public IVehicle GetVehicle(ulong vehicleId) => VehiclesCollection.Find(o => o.Id == vehicleId);
    public IVehicleBodyData GetVehicleBodyData(ulong vehicleBodyDataId) => VehicleBodyDataCollection.FirstOrDefault(o => o.Id == vehicleBodyDataId);
    /// <summary>
    /// The parameter is matched against CombinationUnitId, which CreateCombination sets, so this
    /// returns the vehicles of one combination.
    /// </summary>
    public IEnumerable<IVehicle> GetVehicles(ulong combinationId)
    {
        _ = QC.Log($"GetVehicles method called with libraryId: {combinationId}", "Info");
        return VehiclesCollection.Where(o => o.CombinationUnitId == combinationId).ToList();
    }
    public IVehicleSettings GetVehicleSettings(ulong settingsId) => VehicleSettingsCollection.FirstOrDefault(o => o.Id == settingsId);

    /// <summary>
    /// Runs only on the first call for this instance. Vehicles, combinations and trailers are
    /// generated first, then swept paths.
    /// </summary>
    public void InitializeService()
    {
        // Later calls return here, so sample data is not generated twice by the same instance.
        if (initialized)
        {
            return;
        }
        initialized = true;

        // This step also runs VerifyDatabase before the swept paths exist.
        InitializeVehicleLibrary();

        InitializeSweptPaths();
    }

    /// <summary>
    /// Returns a new empty list for any input.
    /// </summary>
    public IEnumerable<IValidationReport> ValidateSettings(ISettingsContextModel[] settingsContexts, int indextoCheck)
    {
        List<IValidationReport> reports = [];
        return reports;
    }
}
