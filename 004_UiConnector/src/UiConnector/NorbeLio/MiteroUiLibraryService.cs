/*
 * Mirrors the swept-path engine's vehicle libraries into flat in-memory lists of UI records linked
 * by numeric ids, and pushes edits from the editor back into engine vehicle objects and library
 * files. Loading walks each library and builds a settings record for every top-level vehicle and
 * every trailer in its composition. General, body, coupling, steering and axle records then hang
 * off that settings id. Editing runs the other way: FromUiToDbVehicleComposition rebuilds the
 * engine vehicle chain from an ordered array of settings contexts, and the Update and Remove
 * methods write the affected library by index. IsViewOnly gates every write, and swept paths found
 * in the drawing are listed in two fixed groups, horizontal and vertical.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mitero.Shared;
using Mitero.UIContext.Enums;
using Mitero.UIContext.IModels;
using Mitero.WPF.Helpers;
using DebuggingMethods = Mitero.WPF.Helpers.DebuggingMethods;
using VelvoTix;
using System.Collections.Generic;
using System.Linq;
using UiConnector.MileZa;
#pragma warning disable CA1416
#pragma warning disable CS8604

namespace UiConnector.NorbeLio
{
    /// <summary>
    /// The lists behave as a small relational store: a vehicle or trailer points at its settings
    /// through SettingsId, and each detail record points back at those settings through
    /// VehicleSettingsId or TrailerSettingsId, with the unused one left at 0.
    /// </summary>
    internal class MiteroUiLibraryService : Mitero.UIContext.IServices.ILibraryService
    {
        /// <summary>
        /// Engine-side collection that the write paths search by library id; the path constructor
        /// takes it from the global collection, while the other constructor uses the one it is
        /// given.
        /// </summary>
        internal MiteroVehicleLibraryCollectionMgd MiteroVehicleLibraryCollectionMgd { get; set; }
        internal string FolderPath {  get; private set; }
        /// <summary>
        /// While true, UpdateDbLibrary, UpdateDbVehicleComposition and RemoveDbVehicleComposition
        /// return false without touching the engine; loading sets it so that AddLibrary does not
        /// write each library straight back.
        /// </summary>
        internal bool IsViewOnly { get; set; }
        /// <summary>
        /// Each detail list holds records from all libraries at once and is searched by Id or by
        /// owning settings id; only some Add methods refuse a repeated Id, and VerifyDatabase
        /// reports the rest.
        /// </summary>
        private readonly List<ICouplingsData> CouplingDataCollection = [];
        private readonly List<IFrontAxlesData> FrontAxlesDataCollection = [];
        private readonly List<IGeneralData> GeneralDataCollection = [];
        private readonly List<IRearAxlesData> RearAxlesDataCollection = [];
        private readonly List<ISteeringData> SteeringDataCollection = [];
        private readonly List<ITrailer> TrailersCollection = [];
        private readonly List<ITrailerSettings> TrailerSettingsCollection = [];
        private readonly List<IVehicleBodyData> VehicleBodyDataCollection = [];
        private readonly List<IVehicle> VehiclesCollection = [];
        private readonly List<IVehicleSettings> VehicleSettingsCollection = [];
        private readonly List<ICombinationUnit> CombinationCollection = [];
        /// <summary>
        /// AddLibrary refuses duplicate ids, and UpdateLibrary replaces an entry by removing it and
        /// adding it again.
        /// </summary>
        private readonly List<ILibrary> LibraryCollection = [];
        /// <summary>
        /// Filled only by the constructor that takes a collection; every entry carries GroupId 1 or
        /// 2 to match the groups in SweptPathGroupCollection.
        /// </summary>
        private readonly List<ISweptPath> SweptPathCollection = [];
        private readonly List<ISweptPathGroup> SweptPathGroupCollection = [];

        /// <summary>
        /// Builds a detached engine vehicle from the edited contexts and collects the errors of the
        /// unit at indextoCheck. General and body errors are always gathered, steering errors only
        /// when the checked context carries steering data, which trailer contexts leave null.
        /// </summary>
        public IEnumerable<IValidationReport> ValidateSettings(ISettingsContextModel[] settingsContexts, int indextoCheck)
        {
            MiteroVehicleMgd miteroVehicleMgd = CreateClonedLibServiceVehicle(null, out bool isImperial, settingsContexts, indextoCheck);
            IEnumerable<MiteroUiValidationReport> errors = [];
            errors = MiteroUiUtils.MiteroMgdErrorsToUiErrors(miteroVehicleMgd, EErrorType.eGeneralType).ToArray();
            errors = errors.Concat(MiteroUiUtils.MiteroMgdErrorsToUiErrors(miteroVehicleMgd, EErrorType.eBodyType));
            if (settingsContexts[indextoCheck].SteeringData != null)
            {
                errors = errors.Concat(MiteroUiUtils.MiteroMgdErrorsToUiErrors(miteroVehicleMgd, EErrorType.eSteeringType));
            }
            return errors;
        }

        /// <summary>
        /// Creates a fresh engine chain with one root and one child per context after the first,
        /// fills it from the contexts without any library, and returns the member at indextoCheck,
        /// so no library content changes. It returns null when no unit can be resolved or its
        /// combination is not loaded. isImperial comes from the owning library, so callers can read
        /// lengths in the right units.
        /// </summary>
        internal MiteroVehicleMgd CreateClonedLibServiceVehicle(MiteroUiVehicleSettingsBaseContext context, out bool isImperial, ISettingsContextModel[] settingsContexts, int indextoCheck = 0)
        {
            isImperial = false;
            // Only when the first context has no unit does the lookup fall back to the context's
            // settings ids: vehicles are matched when VehicleSettingsId is nonzero, trailers
            // otherwise.
            IVehicleUnit vehicle = settingsContexts[0].VehicleUnit;
            if (vehicle == null)
            {
                var vehicles = GetVehicles();
                _ = context.Id;
                if (context.VehicleSettingsId != 0)
                {
                    vehicle = vehicles.FirstOrDefault(v => (v as IVehicle).SettingsId == context.VehicleSettingsId);
                }
                else
                {
                    vehicle = GetTrailers().FirstOrDefault(v => (v as ITrailer).SettingsId == context.TrailerSettingsId);
                }
            }
            if (vehicle == null)
            {
                return null;
            }
            // The combination leads to its library, whose IsMetric flag sets isImperial.
            var combinationUnit = GetCombination(vehicle.CombinationUnitId);
            if (combinationUnit == null)
            {
                return null;
            }
            var library = GetLibrary(combinationUnit.LibraryId);
            isImperial = !library.IsMetric;
            // One engine child per later context, so [truck, trailer, trailer] gives a
            // three-member chain; when every later context holds a trailer,
            // FromUiToDbVehicleComposition finds the counts matching and skips its rebuild.
            var trailers = settingsContexts.Skip(1).Select(o => o.VehicleUnit as ITrailer);
            MiteroVehicleMgd miteroVehicleMgd = new();
            MiteroVehicleMgd child = miteroVehicleMgd;
            for (int i = 0; i < trailers.Count(); i++)
            {
                child.setChildVehicle(new MiteroVehicleMgd());
                child = child.childVehicle();
            }
            // Passing no library keeps the rebuild branch from adding or removing library
            // vehicles, so this copy stays detached.
            FromUiToDbVehicleComposition(null, miteroVehicleMgd, combinationUnit, settingsContexts);
            // The composition lists the root first, so indextoCheck 0 picks the towing unit and 1
            // the first trailer.
            miteroVehicleMgd = miteroVehicleMgd.vehicleComposition()[indextoCheck];
            return miteroVehicleMgd;
        }

        /// <summary>
        /// Copies every context onto the engine chain in order: context i goes onto composition
        /// member i, so the array must hold the towing unit first and then its trailers in hitch
        /// order. When the number of trailer contexts differs from the chain's trailer count, the
        /// chain is rebuilt first. If a library is given, the old trailer vehicles leave it and the
        /// new ones join it. Several UI records are changed in place on the way: axle types, cabin
        /// length and chassis width.
        /// </summary>
        internal void FromUiToDbVehicleComposition(MiteroVehicleLibraryMgd miteroVehicleLibMgd, MiteroVehicleMgd miteroVehicleMgd, ICombinationUnit? combinationUnit, ISettingsContextModel[] settingsContexts)
        {
            MiteroVehicleMgd currentChild = miteroVehicleMgd;
            if (combinationUnit != null)
            {
                currentChild.setCompositionName(combinationUnit.Title);
            }
            // Member 0 of the composition is the vehicle itself, so the trailer count to compare
            // is Count - 1; a truck with two trailers has Count 3.
            var children = currentChild.vehicleComposition();
            var trailers = settingsContexts.Where(o => o.VehicleUnit is ITrailer).Select(o => o.VehicleUnit);
            if (trailers.Count() != children.Count - 1)
            {
                if (miteroVehicleLibMgd != null)
                {
                    // Ids are copied out first because each removeVehicleAt shifts library
                    // indices, so every id is looked up afresh right before its removal.
                    var childIds = new List<ulong>(children.Count);
                    for (int i = 1; i < children.Count; i++)
                        childIds.Add(children[i].id());

                    foreach (var id in childIds)
                    {
                        int idx = 0;
                        if (miteroVehicleLibMgd.findVehicleIndex(id, ref idx))
                            miteroVehicleLibMgd.removeVehicleAt(idx);
                    }
                }

                // Both the local list and the engine links are cleared, so the new chain starts
                // from the bare root.
                children.Clear();
                currentChild.removeAllChildVehicles();

                // Each new trailer is hooked onto the previous one, which gives a straight chain
                // root, first trailer, second trailer, each carrying the id and title of its UI
                // trailer.
                var next = currentChild;
                foreach (var t in trailers)
                {
                    var newChild = new MiteroVehicleMgd();
                    newChild.setId(t.Id);
                    newChild.setName(t.Title);

                    if (miteroVehicleLibMgd != null)
                        miteroVehicleLibMgd.addVehicle(newChild);

                    next.setChildVehicle(newChild);
                    next = newChild;
                }

                // Read again so that children[i] below indexes the rebuilt chain and not the
                // cleared list.
                children = currentChild.vehicleComposition();


            }
            for (int i = 0; i < settingsContexts.Count(); i++)
            {
                currentChild = children[i];
                ISettings? settings = null;
                double frontOffset = 0;
                MiteroUiSteeringData? steeringData = null;
                var settingsContext = settingsContexts[i];
                // Steering, front axles and the settings fallback apply to motorised units only.
                if (settingsContext.VehicleUnit is IVehicle)
                {
                    var vehicleUnit = settingsContext.VehicleUnit;
                    IVehicleSettings vehicleSettings = GetVehicleSettings(vehicleUnit.SettingsId);
                    // Steering comes from the context when it has any, otherwise from the stored
                    // settings record.
                    steeringData = (MiteroUiSteeringData)settingsContext.SteeringData ?? (MiteroUiSteeringData)vehicleSettings.GetSteering();
                    // The limit is picked in priority order: a computed maximum steering angle
                    // wins, then wall-to-wall radius, then curb-to-curb radius, then the entered
                    // wheel angle. Angles reach the engine in radians and radii as entered; when
                    // no branch matches, the member keeps the limit it already had.
                    if (steeringData.CalculateMaxSteeringAngle)
                    {
                        currentChild.setSteeringLimit(new MiteroSteeringLimitMgd(VelvoTix.MiteroUtils.ToRadians(steeringData.MaximumSteeringAngle), ESteeringLimit.eSteeringAngle));
                    }
                    else if (steeringData.AngleFrom == AngleFrom.WALLTOWALLRADIUS)
                    {
                        currentChild.setSteeringLimit(new MiteroSteeringLimitMgd(steeringData.WallToWallRadius, ESteeringLimit.eWallToWallRadius));
                    }
                    else if (steeringData.AngleFrom == AngleFrom.CURBTOCURBRADIUS)
                    {
                        currentChild.setSteeringLimit(new MiteroSteeringLimitMgd(steeringData.CurbToCurbRadius, ESteeringLimit.eCurbToCurbRadius));
                    }
                    else if (steeringData.AngleFrom == AngleFrom.MAXIMUMWHEELANGLE && !steeringData.CalculateMaxSteeringAngle)
                    {
                        currentChild.setSteeringLimit(new MiteroSteeringLimitMgd(VelvoTix.MiteroUtils.ToRadians(steeringData.MaxWheelAngle), ESteeringLimit.eMaximumWheelAngle));
                    }
                    // The lock-to-lock time is the forward value whichever steering mode was
                    // chosen.
                    currentChild.setLockToLockTime(steeringData.LockTimeForward);

                    // Every front axle is forced to the non-fixed type and their spacings are
                    // summed; the negated half sum centres the group on the front reference.
                    // Spacings 0 and 1.4 give frontOffset -0.7, and AssignAxlesAndWheels then
                    // places the axles at -0.7 and 0.7.
                    var frontAxles = settingsContext.FrontAxleData ?? vehicleSettings.GetFrontAxles();
                    foreach (var front in frontAxles)
                    {
                        front.AxleType = MiteroUiAxleData.IsFixedToString(false);
                        frontOffset += front.OffsetFromPreviousAxle;
                    }
                    frontOffset *= -0.5;
                    AssignAxlesAndWheels(frontAxles, currentChild.frontAxles(), frontOffset, EAxlePosition.eFrontAxle);
                    settings = vehicleSettings;
                }
                else
                {
                    var trailer = settingsContext.VehicleUnit as ITrailer;
                    // This title is overwritten by the general data's unit name a few lines below.
                    currentChild.setName(trailer.Title);
                    settings = GetTrailerSettings(trailer.SettingsId);
                }

                // General
                var generalData = settingsContext.GeneralData ?? settings.GetGeneralData();
                // Name, profile block, unit type and steering type come from the general data,
                // taken from the context when present and otherwise from the settings record; body
                // data below follows the same rule.
                currentChild.setName(generalData.VehicleUnitName);
                currentChild.setProfileBlockName(generalData.VehicleBlock);
                currentChild.setType(MiteroUiUtils.TypeFromString(generalData.UnitType));
                currentChild.setSteeringType(MiteroUiGeneralData.SteeringTypeFromString(generalData.SteeringType));

                // Body
                var bodyData = settingsContext.VehicleBodyData ?? settings.GetVehicleBody();
                currentChild.setWidth(bodyData.Width);
                currentChild.setBodyMaxHeight(bodyData.Height);
                currentChild.setBodyMinGroundOffset(bodyData.GroundClearance);
                // Cabin length and chassis width are kept only when both exceed Epsilon and the
                // type is eTruckLarge or eTractor; in every other case both are
                // zeroed on the UI record itself as well as sent to the engine as 0.
                if (System.Math.Abs(bodyData.CabinLength) < MiteroStaticWindowsAndVaribles.Epsilon || System.Math.Abs(bodyData.ChassisWidth) < MiteroStaticWindowsAndVaribles.Epsilon || 
                    (currentChild.type() != VelvoTix.EVehicleType.eTruckLarge && 
                    currentChild.type() != VelvoTix.EVehicleType.eTractor))
                {
                    bodyData.CabinLength = 0;
                    bodyData.ChassisWidth = 0;
                }
                currentChild.setBodyCabinLength(bodyData.CabinLength);
                currentChild.setBodyChassisWidth(bodyData.ChassisWidth);
                // For eTractor the engine gets the rest of the body instead, so Length
                // 5.0 with CabinLength 1.5 sends 3.5.
                if (currentChild.type() == VelvoTix.EVehicleType.eTractor)
                {
                    currentChild.setBodyCabinLength(bodyData.Length - bodyData.CabinLength);
                }
                // A user-defined outline is sent only when its style is user-defined and it has at
                // least three points; otherwise an empty list is sent, so the engine drops any
                // outline it held.
                if (bodyData.PlanStyle == BodyStyle.USERDEFINED && (bodyData as MiteroUiVehicleBodyData)._kbHBody.Count > 2)
                {
                    currentChild.setUserDefinedBody(ESweptPathType.eHorizontalSweptPath, (bodyData as MiteroUiVehicleBodyData)._kbHBody);
                }
                else
                {
                    currentChild.setUserDefinedBody(ESweptPathType.eHorizontalSweptPath, []);
                }
                if (bodyData.VerticalStyle == BodyStyle.USERDEFINED && (bodyData as MiteroUiVehicleBodyData)._kbVBody.Count > 2)
                {
                    currentChild.setUserDefinedBody(ESweptPathType.eVerticalSweptPath, (bodyData as MiteroUiVehicleBodyData)._kbVBody);
                }
                else
                {
                    currentChild.setUserDefinedBody(ESweptPathType.eVerticalSweptPath, []);
                }
                // Only the two axle-switch bits are touched, and every other draw flag keeps the
                // value the engine member already had. Kargo clears the horizontal bit and sets
                // the vertical one, truck sets the vertical one, and all other types clear the
                // vertical one.
                var drawflags = currentChild.drawFlags();
                if (currentChild.type() == EVehicleType.eVan)
                {
                    drawflags &= ~EDrawFlags.eWheelbase;
                    drawflags |= EDrawFlags.eVerticalWheelbase;
                }
                else if (currentChild.type() == EVehicleType.eTruckMedium)
                {
                    drawflags |= EDrawFlags.eVerticalWheelbase;
                }
                else
                {
                    drawflags &= ~EDrawFlags.eVerticalWheelbase;
                }
                currentChild.setDrawFlags(drawflags);
                // Rear Axles
                var rearAxles = settingsContext.RearAxleData;
                // Rear positions are measured backwards. The loop sums spacings up to the first
                // fixed axle, then adds half the combined spacing of the later fixed axles,
                // skipping non-fixed ones, so the fixed group straddles the reference point.
                // Spacings 0 (not fixed), 4 (fixed) and 1.3 (fixed) give 4 + 0.65 = 4.65, and
                // AssignAxlesAndWheels places the axles at 4.65, 0.65 and -0.65.
                double rearOffset = 0;
                bool foundFixed = false;
                for (int rear = 0; rear < rearAxles.Count(); rear++)
                {
                    rearOffset += rearAxles.ElementAt(rear).OffsetFromPreviousAxle;
                    if (MiteroUiAxleData.IsFixedStringToValue(rearAxles.ElementAt(rear).AxleType))
                    {
                        double tempOffset = 0;
                        for (int temp = rear + 1; temp < rearAxles.Count(); temp++)
                        {
                            if (!MiteroUiAxleData.IsFixedStringToValue(rearAxles.ElementAt(temp).AxleType))
                            {
                                continue;
                            }
                            tempOffset += rearAxles.ElementAt(temp).OffsetFromPreviousAxle;
                        }
                        // From the first fixed axle onward every UI axle is rewritten as
                        // non-fixed, and AssignAxlesAndWheels reads these rewritten types.
                        for (int fixt = rear; fixt < rearAxles.Count(); fixt++)
                        {
                            rearAxles.ElementAt(fixt).AxleType = MiteroUiAxleData.IsFixedToString(false);
                        }
                        rearOffset += tempOffset * 0.5;
                        foundFixed = true;
                        break;
                    }
                }
                // With no fixed axle the offset is the first rear axle's effective wheelbase minus
                // the body wheelbase; 5.2 and 5.0 give 0.2.
                if (!foundFixed && rearAxles.Count() > 0)
                {
                    rearOffset = rearAxles.First().EffectiveWheelBase - bodyData.Wheelbase;
                }
                AssignAxlesAndWheels(rearAxles, currentChild.rearAxles(), rearOffset, EAxlePosition.eRearAxle);
                // With a fixed group the wheelbase is body wheelbase plus rearOffset minus
                // frontOffset; 5, 4.65 and -0.7 give 10.35, and a body wheelbase at or below
                // Epsilon leaves it 0. Without a fixed group it is the first rear axle's effective
                // wheelbase minus frontOffset, and with no rear axles it stays 0.
                double wheelbase = 0;
                if (foundFixed)
                {
                    if (bodyData.Wheelbase > MiteroStaticWindowsAndVaribles.Epsilon)
                    {
                        wheelbase = bodyData.Wheelbase + rearOffset - frontOffset;
                    }
                }
                else if (rearAxles.Count() > 0)
                {
                    wheelbase = rearAxles.First().EffectiveWheelBase - frontOffset;
                }
                currentChild.setWheelbase(wheelbase);
                // Starts from the largest front axle offset, or 0 when there are no front axles,
                // and adds the body's front overhang; axles at -0.7 and 0.7 with FrontOverHang 1.2
                // give 1.9.
                double frontOverhang = double.MinValue;
                if (currentChild.frontAxles() != null)
                    for (int axle = 0; axle < currentChild.frontAxles().axlesCount(); axle++)
                    {
                        frontOverhang = System.Math.Max(frontOverhang, currentChild.frontAxles().axleAt(axle).offset());
                    }
                if (frontOverhang == double.MinValue)
                    frontOverhang = 0;
                currentChild.setFrontOverhang(frontOverhang + bodyData.FrontOverHang);
                // eVan replaces that value with the negated body length plus
                // the cargo section length.
                if (currentChild.type() == EVehicleType.eVan)
                {
                    currentChild.setFrontOverhang(-bodyData.Length + bodyData.CargoSectionLength);
                }
                // The rear overhang grows by the gap between the body length and the engine's
                // length(false); 12.0 against 11.4 adds 0.6.
                currentChild.setRearOverhang(currentChild.rearOverhang() + (bodyData.Length - currentChild.length(false)));
                // Smallest front axle offset, or 0 when there are none; both coupling positions
                // below are measured from it.
                double rearOverhang = double.MaxValue;
                if (currentChild.frontAxles() != null)
                    for (int axle = 0; axle < currentChild.frontAxles().axlesCount(); axle++)
                    {
                        rearOverhang = System.Math.Min(rearOverhang, currentChild.frontAxles().axleAt(axle).offset());
                    }
                if (rearOverhang == double.MaxValue)
                    rearOverhang = 0;
                // The front coupling sits at its entered offset plus that value. The rear coupling
                // sits at wheelbase plus that value minus its entered offset, so 10.35, -0.7 and
                // 1.0 give 8.65.
                var couplingData = settingsContext.CouplingsData;
                currentChild.frontCoupling().setIsEnabled(couplingData.IsFrontCoupling);
                currentChild.frontCoupling().setOffset(couplingData.FrontCouplingOffset + rearOverhang);
                currentChild.rearCoupling().setIsEnabled(couplingData.IsRearCoupling);
                currentChild.rearCoupling().setOffset(currentChild.wheelbase() + rearOverhang - couplingData.RearCouplingOffset);
                currentChild.rearCoupling().setGroundOffset(couplingData.Height);
                // Articulation limits reach the engine in radians, so 90 degrees becomes about
                // 1.571.
                currentChild.rearCoupling().setMaxVAngle(VelvoTix.MiteroUtils.ToRadians(couplingData.MaximumVerticalArticulationAngle));
                currentChild.rearCoupling().setMaxHAngle(VelvoTix.MiteroUtils.ToRadians(couplingData.MaximumHorizontalArticulationAngle));
            }
        }

        /// <summary>
        /// Reads every horizontal and vertical swept-path entity in db and turns each into a UI
        /// record: horizontal ones go into group 1 and vertical ones into group 2, the groups made
        /// by the parameterless BuildSweptPaths. The tuple items are entity id, name, visibility, a
        /// flag whose negation becomes IsClashDetectionVisible, and whether clash detection has
        /// been calculated.
        /// </summary>
        internal static List<ISweptPath> BuildSweptPaths(Database db)
        {
            var clm = new List<ISweptPath>();
            List<System.Tuple<ObjectId, string, bool, bool, bool>> swptHorz = new List<System.Tuple<ObjectId, string, bool, bool, bool>>();
            List<System.Tuple<ObjectId, string, bool, bool, bool>> swptVert = new List<System.Tuple<ObjectId, string, bool, bool, bool>>();
            // The transaction is committed in finally, so it is committed even when the scan
            // throws, and the exception still propagates afterwards; for a read-only AutoCAD
            // transaction, committing is cheaper than letting it abort on dispose.
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    MiteroUtils.GetSweptPathEntities(trans, db, swptHorz, swptVert);
                }
                finally
                {
                    trans.Commit();
                }
            }

            for (int i = 0; i < swptHorz.Count; i++)
            {
                // Id is the ObjectId's OldIdPtr, which identifies the entity only for the current
                // session, so the same path gets a different Id after the drawing is reopened.
                var sp = new MiteroUiSweptPath(SweptPathKind.Horizontal)
                {
                    Title = swptHorz[i].Item2,
                    Id = (ulong)swptHorz[i].Item1.OldIdPtr,
                    GroupId = 1,
                    SweptPathId = swptHorz[i].Item1,
                    IsVisible = swptHorz[i].Item3,
                    IsClashDetectionVisible = !swptHorz[i].Item4,
                    IsClashDetectionCalculated = swptHorz[i].Item5
                };
                // An unnamed swept path falls back to its entity handle as text, so no entry has
                // an empty title.
                if (sp.Title.Count() == 0)
                {
                    sp.Title = swptHorz[i].Item1.Handle.ToString();
                }
                clm.Add(sp);
            }
            for (int i = 0; i < swptVert.Count; i++)
            {
                // Same mapping as above, with GroupId 2 for the vertical group.
                var sp = new MiteroUiSweptPath(SweptPathKind.Vertical)
                {
                    Title = swptVert[i].Item2,
                    Id = (ulong)swptVert[i].Item1.OldIdPtr,
                    GroupId = 2,
                    SweptPathId = swptVert[i].Item1,
                    IsVisible = swptVert[i].Item3,
                    IsClashDetectionVisible = !swptVert[i].Item4,
                    IsClashDetectionCalculated = swptVert[i].Item5
                };
                if (sp.Title.Count() == 0)
                {
                    sp.Title = swptVert[i].Item1.Handle.ToString();
                }
                clm.Add(sp);
            }
            return clm;
        }

        /// <summary>
        /// Replaces every axle in miteroAxlesMgd with one engine axle per UI record. The running
        /// position starts at offset and adds each spacing for front axles but subtracts it for
        /// rear ones; a start of 4.65 with rear spacings 0, 4 and 1.3 gives 4.65, 0.65 and -0.65.
        /// </summary>
        private void AssignAxlesAndWheels(IEnumerable<IAxleData> axleData, MiteroAxlesMgd miteroAxlesMgd, double offset, EAxlePosition axlesPosition)
        {
            miteroAxlesMgd.removeAllAxles();
            for (int i = 0; i < axleData.Count(); i++)
            {
                offset += axlesPosition == EAxlePosition.eRearAxle ?
                    -axleData.ElementAt(i).OffsetFromPreviousAxle : axleData.ElementAt(i).OffsetFromPreviousAxle;
                MiteroAxleMgd mgdRearAxle = new MiteroAxleMgd(axlesPosition);
                miteroAxlesMgd.addAxle(mgdRearAxle);
                mgdRearAxle.setId(axleData.ElementAt(i).Id);
                mgdRearAxle.setOffset(offset);
                mgdRearAxle.setWheeltrack(axleData.ElementAt(i).WheelTrack);
                mgdRearAxle.setFixedAxle(MiteroUiAxleData.IsFixedStringToValue(axleData.ElementAt(i).AxleType));
                // A wheel count of 0 is treated as 1, and each count adds one left wheel and one
                // right wheel, so a count of 2 gives four wheels. Wheels after the first on a side
                // get an offset of 5% of the tyre diameter, which is 0.05 for a diameter of 1.0.
                var count = axleData.ElementAt(i).Wheels;
                if (count == 0)
                { count++; }
                for (int j = 0; j < count; j++)
                {

                    var wheelMgd = new MiteroWheelMgd(EWheelPosition.eWheelLeft);
                    wheelMgd.setTireWidth(axleData.ElementAt(i).TyerWidth);
                    wheelMgd.setTireDiameter(axleData.ElementAt(i).TyerDiameter);
                    if (j > 0)
                    {
                        wheelMgd.setOffset(axleData.ElementAt(i).TyerDiameter * 0.05);
                    }
                    mgdRearAxle.addWheel(wheelMgd);
                    // The right wheel starts as a clone of the left one and only its side is
                    // changed.
                    wheelMgd = wheelMgd.clone();
                    wheelMgd.setWheelPosition(EWheelPosition.eWheelRight);
                    mgdRearAxle.addWheel(wheelMgd);
                }
                // The engine's wheeltrack ends up as the entered track minus the total wheel width
                // on the left side.
                var width = mgdRearAxle.wheelsWidth(EWheelPosition.eWheelLeft);
                mgdRearAxle.setWheeltrack(mgdRearAxle.wheeltrack() - width);
            }
        }
        /// <summary>
        /// Writes one combination back to its library file and returns the result of that write. It
        /// returns false in view-only mode or when the library is not loaded. A locomotive missing
        /// from the library is first created under LocoMotiveId, and its index is then looked up
        /// again.
        /// </summary>
        internal bool UpdateDbVehicleComposition(ICombinationUnit combinationUnit, ISettingsContextModel[] settingsContexts)
        {
            if (IsViewOnly)
                return false;
            int libIdx = 0;
            if (!MiteroVehicleLibraryCollectionMgd.findLibraryIndex(combinationUnit.LibraryId, ref libIdx))
                return false;
            var library = MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(libIdx);
            int vehIdx = 0;
            if (!library.findVehicleIndex(combinationUnit.LocoMotiveId, ref vehIdx))
            {
                if (combinationUnit.LocoMotiveId < 0) return false;
                MiteroVehicleMgd vech = new MiteroVehicleMgd();
                vech.setId(combinationUnit.LocoMotiveId);
                library.addVehicle(vech);
                library.findVehicleIndex(combinationUnit.LocoMotiveId, ref vehIdx);
                
            }
            var miteroVehicleMgd = library.vehicleAt(vehIdx);
            FromUiToDbVehicleComposition(library, miteroVehicleMgd, combinationUnit, settingsContexts);
            return MiteroGlobalVehicleLibraryCollection.write(libIdx);
        }

        /// <summary>
        /// Removes every member of the combination from its library and writes the library; this
        /// includes the locomotive, because composition member 0 is the vehicle itself. Each member
        /// is searched by id afresh because every removal shifts indices, and vehIdx is reused as
        /// the scratch index. Returns false in view-only mode or when the library or the locomotive
        /// is not found.
        /// </summary>
        internal bool RemoveDbVehicleComposition(ICombinationUnit combinationUnit)
        {
            if (IsViewOnly) return false;
            int libIdx = 0;
            if (!MiteroVehicleLibraryCollectionMgd.findLibraryIndex(combinationUnit.LibraryId, ref libIdx))
                return false;
            var library = MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(libIdx);
            int vehIdx = 0;
            if (!library.findVehicleIndex(combinationUnit.LocoMotiveId, ref vehIdx))
                return false;

            var trailerIds = library.vehicleAt(vehIdx).vehicleComposition();
            for (int i = trailerIds.Count - 1; i >= 0; i--)
            {
                if (library.findVehicleIndex(trailerIds[i].id(), ref vehIdx))
                    library.removeVehicleAt(vehIdx);
            }
            return MiteroGlobalVehicleLibraryCollection.write(libIdx);
        }

        /// <summary>
        /// Makes sure an engine library exists for the UI library, then writes it; an unknown id
        /// creates a new, non-built-in engine library under that id. Name, description, country and
        /// units are copied only for user libraries, so built-in metadata is never overwritten, but
        /// the file is written in both cases.
        /// </summary>
        internal bool UpdateDbLibrary(ILibrary library)
        {
            if (IsViewOnly || library.Id < 0)
                return false;

            int libIdx = 0;
            if (!MiteroVehicleLibraryCollectionMgd.findLibraryIndex(library.Id, ref libIdx))
            {
                var newLib = new MiteroVehicleLibraryMgd();
                newLib.setId(library.Id);
                newLib.setIsBuildInLibrary(false);
                MiteroVehicleLibraryCollectionMgd.addVehicleLibrary(newLib);
                MiteroVehicleLibraryCollectionMgd.findLibraryIndex(library.Id, ref libIdx);
            }
            var mgdLib = MiteroVehicleLibraryCollectionMgd.vehicleLibraryAt(libIdx);
            if (!library.IsBuiltInLibrary)
            {
                mgdLib.setName(library.Title);
                mgdLib.setDescription(library.Description);
                mgdLib.setCountry(library.Country);
                mgdLib.setUnits(library.IsMetric ? ELibraryUnits.eMetric : ELibraryUnits.eImperial);
            }
            return MiteroGlobalVehicleLibraryCollection.write(libIdx);
        }

        /// <summary>
        /// Builds UI records for every library in the collection and returns how many libraries
        /// were processed. Vehicles that have a parent are skipped at the top level because they
        /// are reached as trailers through their towing vehicle's composition. IsViewOnly stays
        /// true while a library is being added so that AddLibrary's write-back does nothing, and is
        /// then set back to false.
        /// </summary>
        private int AddLibraryCollection(MiteroVehicleLibraryCollectionMgd miteroVehicleLibraryMgds)
        {
            int loaded = 0;
            for (int libs = 0; libs < miteroVehicleLibraryMgds.vehicleLibrariesCount(); libs++)
            {
                var next = miteroVehicleLibraryMgds.vehicleLibraryAt(libs);
                var lib = new MiteroUiLibrary(next);
                IsViewOnly = true;
                lib.LibService = this;
                AddLibrary(lib);
                for (int vehicle = 0; vehicle < next.vehiclesCount(); vehicle++)
                {
                    var mgdVeh = next.vehicleAt(vehicle);
                    if (mgdVeh.parentVehicle() == null)
                    {
                        var vehicleObj = new MiteroUiVehicle(mgdVeh);
                        vehicleObj.LibService = this;
                        // BuildVehicleSettings must run first: it sets vehicleObj.SettingsId, each
                        // detail record below stores vset.Id as its owner, and vset stores each
                        // record's Id in return.
                        var vset = BuildVehicleSettings(vehicleObj);
                        AddVehicleSettings(vset);
                        var couplingData = new MiteroUiCouplingsData(mgdVeh);
                        couplingData.LibService = this;
                        couplingData.VehicleSettingsId = vset.Id;
                        vset.CouplingsDataId = couplingData.Id;
                        AddCouplingData(couplingData);
                        var steeringData = new MiteroUiSteeringData(mgdVeh);
                        steeringData.LibService = this;
                        steeringData.VehicleSettingsId = vset.Id;
                        vset.SteeringId = steeringData.Id;
                        AddSteeringData(steeringData);
                        var vehicleBodyData = new MiteroUiVehicleBodyData(mgdVeh);
                        vehicleBodyData.LibService = this;
                        vehicleBodyData.VehicleSettingsId = vset.Id;
                        vset.VehicleBodyDataId = vehicleBodyData.Id;
                        AddVehicleBodyData(vehicleBodyData);
                        var generalData = new MiteroUiGeneralData(mgdVeh);
                        generalData.LibService = this;
                        generalData.VehicleSettingsId = vset.Id;
                        vset.GeneralDataId = generalData.Id;
                        AddGeneralData(generalData);
                        // Front axles and, through AddFrontAxles, the vehicle's rear axles are
                        // tied to the same settings id.
                        AddFrontAxles(mgdVeh, vset.Id);
                        AddVehicle(vehicleObj);
                        var combinationUnit = new MiteroUiCombinationUnit(vehicleObj.Id, mgdVeh);
                        combinationUnit.LibService = this;
                        vehicleObj.CombinationUnitId = combinationUnit.Id;
                        // The combination takes the library's id here, and GetCombinations later
                        // filters on it.
                        AddCombination(combinationUnit, next.id());
                        var trailers = mgdVeh.vehicleComposition();
                        // Composition member 0 is the vehicle itself, so trailers start at 1; each
                        // gets its own settings record and points at the same combination.
                        for (uint i = 1; i < trailers.Count; i++)
                        {
                            var temp = trailers[(int)i];
                            var trailerObj = new MiteroUiTrailer(temp);
                            trailerObj.LibService = this;
                            trailerObj.CombinationUnitId = combinationUnit.Id;
                            var tset = BuildTrailerSettings(trailerObj);
                            AddTrailerSettings(tset);
                            UpdateTrailerSettings(temp, tset);
                            AddTrailer(trailerObj);
                        }
                    }
                }
                IsViewOnly = false;
                loaded++;
            }
            return loaded;
        }
        /// <summary>
        /// Creates a trailer's general, body and coupling records from the engine vehicle and links
        /// each to the trailer settings in both directions. Rear axles are added with a vehicle
        /// settings id of 0, and trailers get no steering or front axle records.
        /// </summary>
        private void UpdateTrailerSettings(MiteroVehicleMgd kmMngdTrailer, ITrailerSettings trailerSettings)
        {
            var generalData = new MiteroUiGeneralData(kmMngdTrailer);
            generalData.LibService = this;
            generalData.TrailerSettingsId = trailerSettings.Id;
            trailerSettings.GeneralDataId = generalData.Id;
            AddGeneralData(generalData);
            // Vehicle Body
            var vehicleBodyData = new MiteroUiVehicleBodyData(kmMngdTrailer);
            vehicleBodyData.LibService = this;
            vehicleBodyData.TrailerSettingsId = trailerSettings.Id;
            trailerSettings.VehicleBodyDataId = vehicleBodyData.Id;
            AddVehicleBodyData(vehicleBodyData);
            // Coupling Data
            var couplingData = new MiteroUiCouplingsData(kmMngdTrailer);
            couplingData.LibService = this;
            couplingData.TrailerSettingsId = trailerSettings.Id;
            trailerSettings.CouplingsDataId = couplingData.Id;
            AddCouplingData(couplingData);

            AddRearAxles(kmMngdTrailer, 0, trailerSettings.Id);
        }

        /// <summary>
        /// Reports consistency problems through DebuggingMethods.QC.DebugError and changes nothing.
        /// It checks that every vehicle and trailer has settings and that no list holds a repeated
        /// Id. It also checks that the number of detail records owned by vehicle (or trailer)
        /// settings equals the number of vehicles (or trailers), which holds when each unit owns
        /// exactly one of each. Finally it walks every unit's links.
        /// </summary>
        public void VerifyDatabase()
        {
            if (VehiclesCollection.Count(o => o.SettingsId == 0) != 0)
            {
                DebuggingMethods.QC.DebugError("Vehicle has unassigned Settings");
            }
            if (TrailersCollection.Count(o => o.SettingsId == 0) != 0)
            {
                DebuggingMethods.QC.DebugError("Trailer has unassigned Settings");
            }
            // GroupBy on Id yields one group per distinct id, so fewer groups than items means
            // some id appears more than once.
            if (CombinationCollection.GroupBy(o => o.Id).Count() != CombinationCollection.Count)
            {
                DebuggingMethods.QC.DebugError("CombinationCollection has duplicates");
            }
            if (LibraryCollection.GroupBy(o => o.Id).Count() != LibraryCollection.Count)
            {
                DebuggingMethods.QC.DebugError("LibraryCollection has duplicates");
            }
            if (GeneralDataCollection.GroupBy(o => o.Id).Count() != GeneralDataCollection.Count)
            {
                DebuggingMethods.QC.DebugError("GeneralDataCollection has duplicates");
            }
            if (VehicleBodyDataCollection.GroupBy(o => o.Id).Count() != VehicleBodyDataCollection.Count)
            {
                DebuggingMethods.QC.DebugError("VehicleBodyDataCollection has duplicates");
            }
            if (CouplingDataCollection.GroupBy(o => o.Id).Count() != CouplingDataCollection.Count)
            {
                DebuggingMethods.QC.DebugError("CouplingDataCollection has duplicates");
            }
            if (SteeringDataCollection.GroupBy(o => o.Id).Count() != SteeringDataCollection.Count)
            {
                DebuggingMethods.QC.DebugError("SteeringDataCollection has duplicates");
            }
            if (FrontAxlesDataCollection.GroupBy(o => o.Id).Count() != FrontAxlesDataCollection.Count)
            {
                DebuggingMethods.QC.DebugError("FrontAxlesDataCollection has duplicates");
            }
            if (RearAxlesDataCollection.GroupBy(o => o.Id).Count() != RearAxlesDataCollection.Count)
            {
                DebuggingMethods.QC.DebugError("RearAxlesDataCollection has duplicates");
            }
            if (VehiclesCollection.GroupBy(o => o.Id).Count() != VehiclesCollection.Count)
            {
                DebuggingMethods.QC.DebugError("VehiclesCollection has duplicates");
            }
            if (TrailersCollection.GroupBy(o => o.Id).Count() != TrailersCollection.Count)
            {
                DebuggingMethods.QC.DebugError("TrailersCollection has duplicates");
            }
            if (VehicleSettingsCollection.GroupBy(o => o.Id).Count() != VehicleSettingsCollection.Count)
            {
                DebuggingMethods.QC.DebugError("VehicleSettingsCollection has duplicates");
            }
            if (TrailerSettingsCollection.GroupBy(o => o.Id).Count() != TrailerSettingsCollection.Count)
            {
                DebuggingMethods.QC.DebugError("TrailerSettingsCollection has duplicates");
            }
            if (SweptPathCollection.GroupBy(o => o.Id).Count() != SweptPathCollection.Count)
            {
                DebuggingMethods.QC.DebugError("SweptPathCollection has duplicates");
            }
            if (SweptPathGroupCollection.GroupBy(o => o.Id).Count() != SweptPathGroupCollection.Count)
            {
                DebuggingMethods.QC.DebugError("SweptPathGroupCollection has duplicates");
            }
            // Verify that there is no conflicted Id
            if (VehicleBodyDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                DebuggingMethods.QC.DebugError("VehicleBodyDataCollection has duplicates assigned to same vehicle");
            }
            if (VehicleBodyDataCollection.Count(o => o.TrailerSettingsId != 0) != TrailersCollection.Count)
            {
                DebuggingMethods.QC.DebugError("VehicleBodyDataCollection has duplicates assigned to same vehicle");
            }
            if (GeneralDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                DebuggingMethods.QC.DebugError("GeneralDataCollection has duplicates assigned to same vehicle");
            }
            if (GeneralDataCollection.Count(o => o.TrailerSettingsId != 0) != TrailersCollection.Count)
            {
                DebuggingMethods.QC.DebugError("GeneralDataCollection has duplicates assigned to same vehicle");
            }
            if (CouplingDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                DebuggingMethods.QC.DebugError("CouplingDataCollection has duplicates assigned to same vehicle");
            }
            if (CouplingDataCollection.Count(o => o.TrailerSettingsId != 0) != TrailersCollection.Count)
            {
                DebuggingMethods.QC.DebugError("CouplingDataCollection has duplicates assigned to same vehicle");
            }
            if (SteeringDataCollection.Count(o => o.VehicleSettingsId != 0) != VehiclesCollection.Count)
            {
                DebuggingMethods.QC.DebugError("SteeringDataCollection has duplicates assigned to same vehicle");
            }
            VerifyVehicleSettings();
            VerifyTrailerSettings();
        }
        /// <summary>
        /// Follows each trailer to its settings and checks that general, body and coupling data,
        /// and every rear axle, exist and point back through TrailerSettingsId. A trailer without
        /// settings or without rear axles stops further checks for that trailer.
        /// </summary>
        public void VerifyTrailerSettings()
        {
            foreach (ITrailer vehicle in TrailersCollection)
            {
                ITrailerSettings settings = vehicle.GetSettings();
                if (settings == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have settings");
                    continue;
                }
                var generalData = settings.GetGeneralData();
                if (generalData == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have General Data");
                }
                else if (generalData.TrailerSettingsId != settings.Id)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " General Data ID does not match Vehicle Settings ID");
                }
                var vehicleBody = settings.GetVehicleBody();
                if (vehicleBody == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Vehicle Body Data");
                }
                else if (vehicleBody.TrailerSettingsId != settings.Id)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Vehicle Body Data ID does not match Vehicle Settings ID");
                }
                var couplings = settings.GetCouplings();
                if (couplings == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Coupling Data");
                }
                else if (couplings.TrailerSettingsId != settings.Id)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Coupling Data ID does not match Vehicle Settings ID");
                }
                var rearAxles = settings.GetRearAxles();
                if (rearAxles == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Rear Axles Data");
                    continue;
                }
                foreach (var rearAxle in rearAxles)
                {
                    if (rearAxle.TrailerSettingsId != settings.Id)
                    {
                        DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Rear Axle Data ID does not match Vehicle Settings ID");
                    }
                }
            }
        }
        /// <summary>
        /// The same walk for vehicles, which adds steering and front axles and compares links
        /// through VehicleSettingsId.
        /// </summary>
        public void VerifyVehicleSettings()
        {
            foreach (IVehicle vehicle in VehiclesCollection)
            {
                var settings = vehicle.GetSettings();
                if (settings == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have settings");
                    continue;
                }
                var generalData = settings.GetGeneralData();
                if (generalData == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have General Data");
                }
                else if (generalData.VehicleSettingsId != settings.Id)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " General Data ID does not match Vehicle Settings ID");
                }
                var vehicleBody = settings.GetVehicleBody();
                if (vehicleBody == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Vehicle Body Data");
                }
                else if (vehicleBody.VehicleSettingsId != settings.Id)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Vehicle Body Data ID does not match Vehicle Settings ID");
                }
                var steering = settings.GetSteering();
                if (steering == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Steering Data");
                }
                else if (steering.VehicleSettingsId != settings.Id)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Steering Data ID does not match Vehicle Settings ID");
                }
                var couplings = settings.GetCouplings();
                if (couplings == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Coupling Data");
                }
                else if (couplings.VehicleSettingsId != settings.Id)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Coupling Data ID does not match Vehicle Settings ID");
                }
                var frontAxles = settings.GetFrontAxles();
                if (frontAxles == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Front Axles Data");
                }
                else
                {
                    foreach (var frontAxle in frontAxles)
                    {
                        if (frontAxle.VehicleSettingsId != settings.Id)
                        {
                            DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Front Axle Data ID does not match Vehicle Settings ID");
                        }
                    }
                }
                var rearAxles = settings.GetRearAxles();
                if (rearAxles == null)
                {
                    DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " does not have Rear Axles Data");
                    continue;
                }
                foreach (var rearAxle in rearAxles)
                {
                    if (rearAxle.VehicleSettingsId != settings.Id)
                    {
                        DebuggingMethods.QC.DebugError("Vehicle " + vehicle.Title + " Rear Axle Data ID does not match Vehicle Settings ID");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the process-wide library collection and loads it from librariesPath only when
        /// nothing is loaded yet, so later services share what the first one read. A demo vehicle
        /// is created when needed before the collection is turned into UI records. This constructor
        /// does not read swept paths.
        /// </summary>
        public MiteroUiLibraryService(string librariesPath)
        {
            FolderPath = librariesPath;
            IsViewOnly = false;
            MiteroVehicleLibraryCollectionMgd = MiteroGlobalVehicleLibraryCollection.LibraryCollection;
            if (MiteroVehicleLibraryCollectionMgd == null)
            {
                if (MiteroGlobalVehicleLibraryCollection.init(FolderPath))
                {

                    MiteroVehicleLibraryCollectionMgd = MiteroGlobalVehicleLibraryCollection.LibraryCollection;
                }
            }
            MiteroUiUtils.CreateDemoVehicleIfNeeded();
            AddLibraryCollection(MiteroGlobalVehicleLibraryCollection.LibraryCollection);
        }
        /// <summary>
        /// Wraps a collection the caller already holds, with no folder path, and also lists the
        /// swept paths of the current drawing.
        /// </summary>
        public MiteroUiLibraryService(MiteroVehicleLibraryCollectionMgd miteroVehicleLibraryMgds)
        {
            FolderPath = string.Empty;
            IsViewOnly = false;
            MiteroVehicleLibraryCollectionMgd = miteroVehicleLibraryMgds;
            AddLibraryCollection(miteroVehicleLibraryMgds);
            BuildSweptPaths();
        }

        /// <summary>
        /// Creates empty trailer settings and points trailer.SettingsId at them; the caller still
        /// has to add the settings and fill them, as UpdateTrailerSettings does.
        /// </summary>
        public ITrailerSettings BuildTrailerSettings(ITrailer trailer)
        {
            var ts = new MiteroUiTrailerSettings(0, 0, 0);
            ts.LibService = this;
            trailer.SettingsId = ts.Id;
            return ts;
        }

        /// <summary>
        /// Creates empty vehicle settings and points vehicle.SettingsId at them; their detail ids
        /// stay 0 until records are attached.
        /// </summary>
        public IVehicleSettings BuildVehicleSettings(IVehicle vehicle)
        {
            var vs = new MiteroUiVehicleSettings(0, 0, 0, 0);
            vs.LibService = this;
            vehicle.SettingsId = vs.Id;
            return vs;
        }

        /// <summary>
        /// Adds one UI record per engine rear axle. The spacing is the previous offset minus the
        /// current one because rear positions decrease backwards, so offsets 0.65 and -0.65 give
        /// 1.3, and the first axle is primary with spacing 0. Callers pass one settings id and 0
        /// for the other.
        /// </summary>
        private void AddRearAxles(MiteroVehicleMgd kbVehicleMgd, ulong vehiclesettingsId, ulong trailersettingsId)
        {
            if (kbVehicleMgd.rearAxles() != null && kbVehicleMgd.rearAxles().axlesCount() > 0)
            {
                double offsetFromPrevAxle = 0;
                for (int i = 0; i < kbVehicleMgd.rearAxles().axlesCount(); i++)
                {
                    if (i > 0) offsetFromPrevAxle = kbVehicleMgd.rearAxles().axleAt(i - 1).offset() - kbVehicleMgd.rearAxles().axleAt(i).offset();
                    // The two-digit title keeps axles in order where GetFrontAxlesData and
                    // GetRearAxleData sort by Title: "Axle 10" follows "Axle 09", whereas unpadded
                    // "Axle 10" would sort before "Axle 9".
                    var axle = new MiteroUiRearAxleData(kbVehicleMgd.rearAxles().axleAt(i))
                    {
                        Title = $"Axle {i:00}",
                        VehicleSettingsId = vehiclesettingsId,
                        TrailerSettingsId = trailersettingsId,
                        OffsetFromPreviousAxle = offsetFromPrevAxle,
                        IsPrimary = i == 0,
                        LibService = this
                    };
                    AddRearAxle(axle, vehiclesettingsId, trailersettingsId);
                }
            }
        }
        /// <summary>
        /// Front positions grow forwards, so the spacing is the current offset minus the previous
        /// one; -0.7 and 0.7 give 1.4. The vehicle's rear axles are always added afterwards, owned
        /// by the vehicle settings with trailer settings id 0.
        /// </summary>
        private void AddFrontAxles(MiteroVehicleMgd kbVehicleMgd, ulong settingsId)
        {
            if (kbVehicleMgd.frontAxles() != null)
            {
                double offsetFromPrevAxle = 0;
                for (int i = 0; i < kbVehicleMgd.frontAxles().axlesCount(); i++)
                {
                    if (i > 0) offsetFromPrevAxle = kbVehicleMgd.frontAxles().axleAt(i).offset() - kbVehicleMgd.frontAxles().axleAt(i - 1).offset();
                    var axle = new MiteroUiFrontAxleData(kbVehicleMgd.frontAxles().axleAt(i))
                    {
                        Title = $"Axle {i:00}",
                        VehicleSettingsId = settingsId,
                        OffsetFromPreviousAxle = offsetFromPrevAxle,
                        IsPrimary = i == 0,
                        LibService = this
                    };
                    AddFrontAxle(axle, settingsId);
                }
            }
            AddRearAxles(kbVehicleMgd, settingsId, 0);
        }

        /// <summary>
        /// Creates the two fixed groups, Id 2 vertical and Id 1 horizontal, then lists the working
        /// database's swept paths, whose GroupId values refer to these ids.
        /// </summary>
        private void BuildSweptPaths()
        {
            var group2 = new MiteroUiSweptPathGroup() { Id = 2, Title = SweptPathKind.Vertical, LibService = this };
            SweptPathGroupCollection.Add(group2);
            var group1 = new MiteroUiSweptPathGroup() { Id = 1, Title = SweptPathKind.Horizontal, LibService = this };
            SweptPathGroupCollection.Add(group1);

            var db = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase;
            foreach (var sp in BuildSweptPaths(db))
            {
                SweptPathCollection.Add(sp);
            }
        }
        /// <summary>
        /// Refuses an id that is already present; otherwise stamps libId onto the combination
        /// before storing it.
        /// </summary>
        public void AddCombination(ICombinationUnit combinationUnit, ulong libId)
        {
            if (GetCombination(combinationUnit.Id) != null)
            {
                DebuggingMethods.QC.DebugError("Combination already exists");
                return;
            }
            combinationUnit.LibraryId = libId;
            CombinationCollection.Add(combinationUnit);
        }

        /// <summary>
        /// No duplicate check here, unlike vehicles and combinations, and the same holds for
        /// general, steering and body data.
        /// </summary>
        public void AddCouplingData(ICouplingsData couplingsData)
        {
            CouplingDataCollection.Add(couplingsData);
        }

        /// <summary>
        /// A front axle with an existing Id is refused; otherwise it is assigned to vehicleSetId
        /// before it is stored.
        /// </summary>
        public void AddFrontAxle(IFrontAxlesData frontAxle, ulong vehicleSetId)
        {
            if (FrontAxlesDataCollection.Any(o => o.Id == frontAxle.Id))
            {
                DebuggingMethods.QC.DebugError("FrontAxle Already Exists");
                return;
            }
            frontAxle.VehicleSettingsId = vehicleSetId;
            FrontAxlesDataCollection.Add(frontAxle);
        }

        public void AddGeneralData(IGeneralData generalData)
        {
            GeneralDataCollection.Add(generalData);
        }

        /// <summary>
        /// After storing the library, UpdateDbLibrary writes it to the engine unless IsViewOnly is
        /// set; a duplicate id is reported and nothing is written.
        /// </summary>
        public void AddLibrary(ILibrary tempLibrary)
        {
            if (LibraryCollection.FirstOrDefault(o => o.Id == tempLibrary.Id) != null)
            {
                DebuggingMethods.QC.DebugError("Vehicle library already exists!");
                return;
            }
            LibraryCollection.Add(tempLibrary);
            UpdateDbLibrary(tempLibrary);
        }
        /// <summary>
        /// Replaces the stored library with the edited copy of the same id, and the re-add also
        /// runs AddLibrary's write; an unknown id is reported and ignored.
        /// </summary>
        public void UpdateLibrary(ILibrary clonedLibModel)
        {
            var old = GetLibrary(clonedLibModel.Id);
            if (old == null)
            {
                DebuggingMethods.QC.DebugError("Vehicle library doesn't exists!");
                return;
            }
            RemoveLibrary(old.Id);
            AddLibrary(clonedLibModel);
        }

        /// <summary>
        /// Unlike AddFrontAxle, a repeated Id is ignored without any report.
        /// </summary>
        public void AddRearAxle(IRearAxlesData rearAxle, ulong vihicleSetId, ulong trailerSetId)
        {
            if (!RearAxlesDataCollection.Any(o => o.Id == rearAxle.Id))
            {
                rearAxle.VehicleSettingsId = vihicleSetId;
                rearAxle.TrailerSettingsId = trailerSetId;
                RearAxlesDataCollection.Add(rearAxle);
            }
        }

        public void AddSteeringData(ISteeringData steeringData)
        {
            SteeringDataCollection.Add(steeringData);
        }

        public void AddTrailer(ITrailer newTrailer)
        {
            if (!TrailersCollection.Any(o => o.Id == newTrailer.Id))
            {
                TrailersCollection.Add(newTrailer);
            }
            else
            {
                DebuggingMethods.QC.DebugError("Trailer already exists");
            }
        }

        public void AddTrailerSettings(ITrailerSettings vset)
        {
            if (GetTrailerSettings(vset.Id) != null)
            {
                DebuggingMethods.QC.DebugError("TrailerSettings already exists");
                return;
            }
            TrailerSettingsCollection.Add(vset);
        }

        public void AddVehicle(IVehicle tempVehicle)
        {
            if (GetVehicle(tempVehicle.Id) != null)
            {
                DebuggingMethods.QC.DebugError("Vehicle already exists!");
                return;
            }
            VehiclesCollection.Add(tempVehicle);
        }

        public void AddVehicleBodyData(IVehicleBodyData vehicleBodyData)
        {
            VehicleBodyDataCollection.Add(vehicleBodyData);
        }

        public void AddVehicleSettings(IVehicleSettings vset)
        {
            if (GetVehicleSettings(vset.Id) != null)
            {
                DebuggingMethods.QC.DebugError("VehicleSettings already exists");
                return;
            }
            VehicleSettingsCollection.Add(vset);
        }

        public ICombinationUnit GetCombination(ulong combinationId)
        {
            // Returns null when absent, which the Add and Update methods use as their existence
            // test.
            return CombinationCollection.FirstOrDefault(o => o.Id == combinationId);
        }

        public IEnumerable<ICombinationUnit> GetCombinations(ulong libraryId)
        {
            // A deferred query over the live list, so it reflects later additions and removals.
            return CombinationCollection.Where(o => o.LibraryId == libraryId);
        }

        public ICouplingsData GetCouplingsData(ulong couplingId)
        {
            return CouplingDataCollection.FirstOrDefault(o => o.Id == couplingId);
        }

        public IEnumerable<IFrontAxlesData> GetFrontAxlesData(ulong settingsId)
        {
            return FrontAxlesDataCollection.Where(o => o.VehicleSettingsId == settingsId).OrderBy(x => x.Title);
        }

        public IGeneralData GetGeneralData(ulong generalDataId)
        {
            return GeneralDataCollection.FirstOrDefault(o => o.Id == generalDataId);
        }

        public IEnumerable<ILibrary> GetLibraries()
        {
            return LibraryCollection;
        }

        public ILibrary GetLibrary(ulong LibraryId)
        {
            return LibraryCollection.Find(o => o.Id == LibraryId);
        }

        /// <summary>
        /// The new library is not added to LibraryCollection or written until it is passed to
        /// AddLibrary.
        /// </summary>
        public ILibrary GetNewLibrary(bool isMetric)
        {
            return new MiteroUiLibrary() { LibService = this, IsMetric = isMetric, Title = "New library" };
        }

        /// <summary>
        /// Builds a trailer from the engine's basic vehicle with built-in default dimensions, gives
        /// it settings and detail records in the same way loading does, and stores it. Without a
        /// source combination its CombinationUnitId is 0.
        /// </summary>
        public ITrailer GetNewTrailer(ICombinationUnit sourceCombinationUnitData)
        {
            var newTrailer = VelvoTix.MiteroVehicleMgd.CreateBasicVehicle("New Trailer", VelvoTix.EVehicleType.eBasicTrailer, 7.8, 2.0745, 2.49, 7, 0.25, 0.875, 1.82, 3.98);
            var trailer = new MiteroUiTrailer(newTrailer)
            {
                LibService = this
            };
            trailer.CombinationUnitId = sourceCombinationUnitData != null ? sourceCombinationUnitData.Id : 0;
            var ts = BuildTrailerSettings(trailer);
            AddTrailerSettings(ts);
            UpdateTrailerSettings(newTrailer, ts);
            AddTrailer(trailer);
            return trailer;
        }

        public IEnumerable<IRearAxlesData> GetRearAxleData(ulong settingsId)
        {
            // Each rear axle has only one of its two owner ids set, so their sum is the owning id;
            // VehicleSettingsId 0 with TrailerSettingsId 17 matches settings 17.
            return RearAxlesDataCollection.Where(o => o.VehicleSettingsId + o.TrailerSettingsId == settingsId).OrderBy(x => x.Title);
        }

        public ISteeringData GetSteeringData(ulong steeringId)
        {
            return SteeringDataCollection.FirstOrDefault(o => o.Id == steeringId);
        }

        public IEnumerable<ITrailer> GetTrailers(ulong combinationId)
        {
            // Returns a snapshot list, unlike the parameterless overload, which hands out the live
            // list.
            return TrailersCollection.Where(o => o.CombinationUnitId == combinationId).ToList();
        }
        public IEnumerable<ITrailer> GetTrailers()
        {
            return TrailersCollection;
        }

        public ITrailerSettings GetTrailerSettings(ulong settingsId)
        {
            return TrailerSettingsCollection.FirstOrDefault(o => o.Id == settingsId);
        }

        public IVehicle GetVehicle(ulong vehicleId)
        {
            return VehiclesCollection.Find(o => o.Id == vehicleId);
        }

        public IVehicleBodyData GetVehicleBodyData(ulong vehicleBodyDataId)
        {
            return VehicleBodyDataCollection.FirstOrDefault(o => o.Id == vehicleBodyDataId);
        }

        public IEnumerable<IVehicle> GetVehicles(ulong combinationId)
        {
            return VehiclesCollection.Where(o => o.CombinationUnitId == combinationId).ToList();
        }
        public IEnumerable<IVehicle> GetVehicles()
        {
            return VehiclesCollection;
        }

        public IVehicleSettings GetVehicleSettings(ulong settingsId)
        {
            return VehicleSettingsCollection.FirstOrDefault(o => o.Id == settingsId);
        }
        public void InitializeService()
        {
            
        }
        /// <summary>
        /// Requires the combination to exist already. It is removed in memory, added again under
        /// libId, and then written to its library using the given contexts; a missing id is
        /// reported and nothing changes.
        /// </summary>
        public void UpdateCombination(ICombinationUnit combinationUnit, ulong libId, ISettingsContextModel[] contextSettingsModels)
        {
            var existingCombUnit = GetCombination(combinationUnit.Id);
            if (existingCombUnit == null)
            {
                DebuggingMethods.QC.DebugError("Combination Already Exists");
                return;
            }
            CombinationCollection.RemoveAll(o => o.Id == existingCombUnit.Id);
            AddCombination(combinationUnit, libId);
            UpdateDbVehicleComposition(combinationUnit , contextSettingsModels);
        }

        /// <summary>
        /// The in-memory entry is removed first, and the library is touched only for a nonzero id;
        /// the write result does not affect the true returned here.
        /// </summary>
        public bool RemoveCombination(ulong combinationId)
        {
            var combination = CombinationCollection.FirstOrDefault(o => o.Id == combinationId);
            if (combination == null)
            {
                return false;
            }
            CombinationCollection.RemoveAll(o => o.Id == combinationId);
            if (combinationId > 0)
            {
                RemoveDbVehicleComposition(combination);
            }
            return true;
        }

        public bool RemoveFrontAxle(ulong id)
        {
            FrontAxlesDataCollection.RemoveAll(o => o.Id == id);
            return true;
        }

        public bool RemoveRearAxle(ulong id)
        {
            RearAxlesDataCollection.RemoveAll(o => o.Id == id);
            return true;
        }

        /// <summary>
        /// Removes every trailer with that id, then its settings with all their detail records;
        /// always returns true, even for an unknown id.
        /// </summary>
        public bool RemoveTrailer(ulong trailerId)
        {
            var trailerSets = TrailersCollection.Where(o => o.Id == trailerId).ToList();
            TrailersCollection.RemoveAll(o => o.Id == trailerId);
            foreach (var ts in trailerSets)
            {
                RemoveTrailerSettings(ts.SettingsId);
            }
            return true;
        }

        /// <summary>
        /// Removes every vehicle with that id, then its settings with all their detail records;
        /// always returns true.
        /// </summary>
        public bool RemoveVehicle(ulong vehicleId)
        {
            var vehicleSets = VehiclesCollection.Where(o => o.Id == vehicleId).ToList();
            VehiclesCollection.RemoveAll(o => o.Id == vehicleId);
            foreach (var vs in vehicleSets)
            {
                RemoveVehicleSettings(vs.SettingsId);
            }
            return true;
        }

        /// <summary>
        /// Removes the settings and everything they own: general, body, coupling and steering data,
        /// plus the front and rear axles found through the settings id.
        /// </summary>
        public void RemoveVehicleSettings(ulong vsetId)
        {
            var sets = VehicleSettingsCollection.Where(o => o.Id == vsetId).ToList();
            VehicleSettingsCollection.RemoveAll(o => o.Id == vsetId);
            foreach (var set in sets)
            {
                RemoveGeneralData(set.GeneralDataId);
                RemoveVehicleBody(set.VehicleBodyDataId);
                RemoveCoupling(set.CouplingsDataId);
                var rearAxles = GetRearAxleData(set.Id);
                foreach(var rear in rearAxles)
                {
                    RemoveRearAxle(rear.Id);
                }
                var frontAxles = GetFrontAxlesData(set.Id);
                foreach (var front in frontAxles)
                {
                    RemoveFrontAxle(front.Id);
                }
                RemoveSteering(set.SteeringId);
            }
        }

        /// <summary>
        /// Trailer settings own no steering or front axles, so only general, body, coupling and
        /// rear axle records go.
        /// </summary>
        public void RemoveTrailerSettings(ulong trailerSetId)
        {
            var sets = TrailerSettingsCollection.Where(o => o.Id == trailerSetId).ToList();
            TrailerSettingsCollection.RemoveAll(o => o.Id == trailerSetId);
            foreach (var set in sets)
            {
                RemoveGeneralData(set.GeneralDataId);
                RemoveVehicleBody(set.VehicleBodyDataId);
                RemoveCoupling(set.CouplingsDataId);
                var rearAxles = GetRearAxleData(set.Id);
                foreach (var rear in rearAxles)
                {
                    RemoveRearAxle(rear.Id);
                }
            }
        }

        public void RemoveSteering(ulong steeringId)
        {
            SteeringDataCollection.RemoveAll(o => o.Id == steeringId);
        }
        public void RemoveVehicleBody(ulong vehiclebodyId)
        {
            VehicleBodyDataCollection.RemoveAll(o => o.Id == vehiclebodyId);
        }
        public void RemoveGeneralData(ulong generalDataId)
        {
            GeneralDataCollection.RemoveAll(o => o.Id == generalDataId);
        }
        public void RemoveCoupling(ulong couplingId)
        {
            CouplingDataCollection.RemoveAll(o => o.Id == couplingId);
        }
        /// <summary>
        /// Touches only the in-memory entry; the overload taking an ILibrary also removes the file
        /// and the engine library.
        /// </summary>
        public void RemoveLibrary(ulong libId)
        {
            LibraryCollection.RemoveAll(o => o.Id == libId);
        }

        public List<ISweptPathGroup> GetSweptGroups()
        {
            // Hands out the live list rather than a copy.
            return SweptPathGroupCollection;
        }

        public List<ISweptPath> GetSweptPaths(ulong groupId)
        {
            return SweptPathCollection.Where(o => o.GroupId == groupId).ToList();
        }

        public ISweptPath GetSweptPath(ulong id)
        {
            // First throws InvalidOperationException when no swept path has that id, unlike the
            // other getters, which return null.
            return SweptPathCollection.First(o => o.Id == id);
        }

        public void AddSweptPath(ISweptPath sweptPath)
        {
            // Keeps the existing entry when the id is already listed.
            if (!SweptPathCollection.Any(o => o.Id == sweptPath.Id))
                SweptPathCollection.Add(sweptPath);
        }

        public void DeleteSweptPath(ulong id)
        {
            if (SweptPathCollection.Any(o => o.Id == id))
            {
                var toDel = SweptPathCollection.First(o => o.Id == id);
                SweptPathCollection.Remove(toDel);
            }
        }

        /// <summary>
        /// Removes the library from memory. When the engine reports a file for it, the library is
        /// also dropped from the global collection and the file is deleted; an empty path leaves
        /// both disk and engine as they were.
        /// </summary>
        public void RemoveLibrary(ILibrary lib)
        {
            RemoveLibrary(lib.Id);
            if (lib.Id >= 0)
            {
                // remove the library file from disk

                string path = MiteroGlobalVehicleLibraryCollection.findLibraryFileName(lib.Id);
                if (path.Length > 0)
                {
                    int idx = 0;
                    if (MiteroGlobalVehicleLibraryCollection.LibraryCollection.findLibraryIndex(lib.Id, ref idx))
                    {
                        MiteroGlobalVehicleLibraryCollection.LibraryCollection.removeVehicleLibraryAt(idx);
                    }
                    // File.Delete does not throw when the file is already gone.
                    System.IO.File.Delete(path);
                }
            }
        }
    }
}
