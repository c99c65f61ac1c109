// Replacement of the missing native swept-path engine (ZenvaNex) that 006_VelvoTix wraps,
// written from its callers: the engine's flat functions, under the names the wrappers call.
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvaNex;

public static unsafe class Module1
{
    private static VehicleData V(MiteroVehicle* p) { return Native.Get<VehicleData>(p); }
    private static CouplingData C(MiteroCoupling* p) { return Native.Get<CouplingData>(p); }
    private static ClashOperationData O(ZenvaNexClashOperation* p) { return Native.Get<ClashOperationData>(p); }
    private static EntityData E(ZenvaNexEntity* p) { return Native.Get<EntityData>(p); }
    private static GraphData G(ZenvaNexGraph* p) { return Native.Get<GraphData>(p); }
    private static LibraryData L(MiteroVehicleLibrary* p) { return Native.Get<LibraryData>(p); }
    private static LibraryCollectionData LC(MiteroVehicleLibraryCollection* p) { return Native.Get<LibraryCollectionData>(p); }

    private static readonly Random s_random = new Random();

    #region Vehicle
    public static double MiteroVehicle_wheelbase(MiteroVehicle* v) { return V(v).Wheelbase; }
    public static double MiteroVehicle_innerWheelbase(MiteroVehicle* v) { return V(v).InnerWheelbase; }
    public static double MiteroVehicle_width(MiteroVehicle* v) { return V(v).Width; }
    public static double MiteroVehicle_frontOverhang(MiteroVehicle* v) { return V(v).FrontOverhang; }
    public static double MiteroVehicle_rearOverhang(MiteroVehicle* v) { return V(v).RearOverhang; }
    public static double MiteroVehicle_bodyMaxHeight(MiteroVehicle* v) { return V(v).BodyMaxHeight; }
    public static double MiteroVehicle_bodyMinGroundOffset(MiteroVehicle* v) { return V(v).BodyMinGroundOffset; }
    public static double MiteroVehicle_bodyCabinLength(MiteroVehicle* v) { return V(v).BodyCabinLength; }
    public static double MiteroVehicle_bodyChassisWidth(MiteroVehicle* v) { return V(v).BodyChassisWidth; }
    public static double MiteroVehicle_lockToLockTime(MiteroVehicle* v) { return V(v).LockToLockTime; }
    public static double MiteroVehicle_maxSteeringAngle(MiteroVehicle* v) { return V(v).MaxSteeringAngle; }
    public static double MiteroVehicle_length(MiteroVehicle* v, bool forComposition) { return V(v).Length(forComposition); }
    public static ulong MiteroVehicle_id(MiteroVehicle* v) { return V(v).Id; }
    public static EVehicleType MiteroVehicle_type(MiteroVehicle* v) { return (EVehicleType)V(v).Type; }
    public static ESteeringType MiteroVehicle_steeringType(MiteroVehicle* v) { return V(v).SteeringType; }
    public static EDrawFlags MiteroVehicle_drawFlags(MiteroVehicle* v) { return V(v).DrawFlags; }
    public static EVehicleError MiteroVehicle_validate(MiteroVehicle* v) { return V(v).Validate(); }
    public static bool MiteroVehicle_isReverseDriveApplicable(MiteroVehicle* v) { return V(v).IsReverseDriveApplicable; }

    public static bool MiteroVehicle_setWheelbase(MiteroVehicle* v, double value) { V(v).Wheelbase = value; return true; }
    public static bool MiteroVehicle_setWidth(MiteroVehicle* v, double value) { V(v).Width = value; return true; }
    public static bool MiteroVehicle_setFrontOverhang(MiteroVehicle* v, double value) { V(v).FrontOverhang = value; return true; }
    public static bool MiteroVehicle_setRearOverhang(MiteroVehicle* v, double value) { V(v).RearOverhang = value; return true; }
    public static bool MiteroVehicle_setBodyMaxHeight(MiteroVehicle* v, double value) { V(v).BodyMaxHeight = value; return true; }
    public static bool MiteroVehicle_setBodyMinGroundOffset(MiteroVehicle* v, double value) { V(v).BodyMinGroundOffset = value; return true; }
    public static bool MiteroVehicle_setBodyCabinLength(MiteroVehicle* v, double value) { V(v).BodyCabinLength = value; return true; }
    public static bool MiteroVehicle_setBodyChassisWidth(MiteroVehicle* v, double value) { V(v).BodyChassisWidth = value; return true; }
    public static bool MiteroVehicle_setLockToLockTime(MiteroVehicle* v, double value) { V(v).LockToLockTime = value; return true; }
    public static bool MiteroVehicle_setId(MiteroVehicle* v, ulong value) { V(v).Id = value; return true; }
    public static bool MiteroVehicle_setType(MiteroVehicle* v, EVehicleType value) { V(v).Type = (int)value; return true; }
    public static bool MiteroVehicle_setSteeringType(MiteroVehicle* v, ESteeringType value) { V(v).SteeringType = value; return true; }
    public static bool MiteroVehicle_setDrawFlags(MiteroVehicle* v, EDrawFlags value) { V(v).DrawFlags = value; return true; }

    /// <summary>Hitches child behind v (a unit already towed by another is refused).</summary>
    public static bool MiteroVehicle_setChildVehicle(MiteroVehicle* v, MiteroVehicle* child)
    {
        VehicleData p = V(v), c = V(child);
        if (c == null || c == p || c.Parent != null || p.Composition().Contains(c))
        {
            return false;
        }
        if (p.Child != null)
        {
            MiteroVehicle_removeChildVehicle(v);
        }
        p.Child = c;
        c.Parent = p;
        if (c.Owner == null)
        {
            c.Owner = p;
        }
        return true;
    }

    /// <summary>Unhitches the child; the unit it towed is hitched to v instead (A-B-C becomes A-C).</summary>
    public static bool MiteroVehicle_removeChildVehicle(MiteroVehicle* v)
    {
        VehicleData p = V(v), old = p.Child;
        if (old == null)
        {
            return false;
        }
        p.Child = old.Child;
        if (old.Child != null)
        {
            old.Child.Parent = p;
            if (old.Child.Owner == old)
            {
                old.Child.Owner = p;
            }
        }
        old.Child = null;
        old.Parent = null;
        if (old.Owner == p)
        {
            old.Owner = null;
        }
        return true;
    }

    /// <summary>Overrides the maximum steering angle with the one for a radius of the given kind; 0 restores the steering limit's.</summary>
    public static bool MiteroVehicle_overrideMaxSteeringAngle(MiteroVehicle* v, double value, ECalculatedRadiusOrAngle kind)
    {
        V(v).MaxSteeringAngleOverride = value > 0 ? V(v).CalcMaxSteeringAngle(value, kind) : 0;
        return true;
    }

    public static double MiteroVehicle_calcMaxSteeringAngle(MiteroVehicle* v, double value, ECalculatedRadiusOrAngle kind)
    {
        return V(v).CalcMaxSteeringAngle(value, kind);
    }

    public static double MiteroVehicle_turningRadiusFromSteeringAngle(double wheelbase, double angle, bool frontAxis)
    {
        return Kinematics.TurningRadiusFromSteeringAngle(wheelbase, angle, frontAxis);
    }

    public static double MiteroVehicle_steeringAngleFromRadius(double wheelbase, double radius, bool frontAxis)
    {
        return Kinematics.SteeringAngleFromRadius(wheelbase, radius, frontAxis);
    }

    public static bool MiteroVehicle_couplingCopy(MiteroCoupling* destination, MiteroCoupling* source)
    {
        C(destination).CopyFrom(C(source));
        return true;
    }

    public static MiteroVehicle* MiteroVehicle_create() { return new VehicleData().As<MiteroVehicle>(); }
    public static string MiteroVehicle_name(MiteroVehicle* v) { return V(v).Name; }
    public static bool MiteroVehicle_setName(MiteroVehicle* v, string value) { V(v).Name = value ?? ""; return true; }
    public static string MiteroVehicle_description(MiteroVehicle* v) { return V(v).Description; }
    public static bool MiteroVehicle_setDescription(MiteroVehicle* v, string value) { V(v).Description = value ?? ""; return true; }
    public static string MiteroVehicle_compositionName(MiteroVehicle* v) { return V(v).CompositionName; }
    public static bool MiteroVehicle_setCompositionName(MiteroVehicle* v, string value) { V(v).CompositionName = value ?? ""; return true; }
    public static string MiteroVehicle_profileBlockName(MiteroVehicle* v) { return V(v).ProfileBlockName; }
    public static bool MiteroVehicle_setProfileBlockName(MiteroVehicle* v, string value) { V(v).ProfileBlockName = value ?? ""; return true; }
    public static double MiteroVehicle_steeringLimitValue(MiteroVehicle* v) { return V(v).SteeringLimitValue; }
    public static ESteeringLimit MiteroVehicle_steeringLimitType(MiteroVehicle* v) { return V(v).SteeringLimitType; }

    /// <summary>Sets the steering limit; the maximum steering angle follows from it.</summary>
    public static bool MiteroVehicle_setSteeringLimit(MiteroVehicle* v, double value, ESteeringLimit type)
    {
        V(v).SteeringLimitValue = value;
        V(v).SteeringLimitType = type;
        V(v).MaxSteeringAngleOverride = 0;
        return true;
    }

    public static List<AcGePoint3d> MiteroVehicle_userDefinedBody(MiteroVehicle* v, ESweptPathType type)
    {
        return new List<AcGePoint3d>(type == ESweptPathType.eVerticalSweptPath ? V(v).VerticalBody : V(v).HorizontalBody);
    }

    public static bool MiteroVehicle_setUserDefinedBody(MiteroVehicle* v, ESweptPathType type, List<AcGePoint3d> points)
    {
        var copy = new List<AcGePoint3d>(points ?? new List<AcGePoint3d>());
        if (type == ESweptPathType.eVerticalSweptPath)
        {
            V(v).VerticalBody = copy;
        }
        else
        {
            V(v).HorizontalBody = copy;
        }
        return true;
    }

    public static MiteroAxles* MiteroVehicle_frontAxles(MiteroVehicle* v) { return V(v).FrontAxles.As<MiteroAxles>(); }
    public static MiteroAxles* MiteroVehicle_rearAxles(MiteroVehicle* v) { return V(v).RearAxles.As<MiteroAxles>(); }
    public static MiteroCoupling* MiteroVehicle_frontCoupling(MiteroVehicle* v) { return V(v).FrontCoupling.As<MiteroCoupling>(); }
    public static MiteroCoupling* MiteroVehicle_rearCoupling(MiteroVehicle* v) { return V(v).RearCoupling.As<MiteroCoupling>(); }
    public static MiteroVehicle* MiteroVehicle_childVehicle(MiteroVehicle* v) { return V(v).Child == null ? null : V(v).Child.As<MiteroVehicle>(); }
    #endregion

    #region Coupling
    public static bool beb(MiteroCoupling* c) { return C(c).IsEnabled; }
    public static bool bea(MiteroCoupling* c, bool value) { C(c).IsEnabled = value; return true; }
    public static double bdz(MiteroCoupling* c) { return C(c).Offset; }
    public static bool bdy(MiteroCoupling* c, double value) { C(c).Offset = value; return true; }
    public static double bdx(MiteroCoupling* c) { return C(c).MaxVAngle; }
    public static bool bdw(MiteroCoupling* c, double value) { C(c).MaxVAngle = value; return true; }
    public static double bdv(MiteroCoupling* c) { return C(c).MaxHAngle; }
    public static bool bdu(MiteroCoupling* c, double value) { C(c).MaxHAngle = value; return true; }
    public static double bdt(MiteroCoupling* c) { return C(c).Radius; }
    public static bool bds(MiteroCoupling* c, double value) { C(c).Radius = value; return value >= 0; }
    public static double bdr(MiteroCoupling* c) { return C(c).GroundOffset; }
    public static bool bdq(MiteroCoupling* c, double value) { C(c).GroundOffset = value; return true; }
    public static ECouplingPosition bdp(MiteroCoupling* c) { return C(c).Position; }
    #endregion

    #region Clash operation
    public static EClashOp ZenvaNexClashOperation_clashOperation(ZenvaNexClashOperation* o) { return O(o).Operation; }
    public static EClashOpSource ZenvaNexClashOperation_clashSource(ZenvaNexClashOperation* o) { return O(o).Source; }
    public static ulong ZenvaNexClashOperation_operationId(ZenvaNexClashOperation* o) { return O(o).Id; }
    public static bool ZenvaNexClashOperation_isEnabled(ZenvaNexClashOperation* o) { return O(o).IsEnabled; }
    public static bool ZenvaNexClashOperation_setClashOperation(ZenvaNexClashOperation* o, EClashOp value) { O(o).Operation = value; return true; }

    public static ZenvaNexClashOperation* ZenvaNexClashOperation_createLayers(EClashOp operation, List<string> layers, IntPtr markerBlockId, bool isEnabled)
    {
        return new ClashOperationData
        {
            Operation = operation, Source = EClashOpSource.eClashSourceLayer, Layers = new List<string>(layers ?? new List<string>()),
            MarkerBlockId = markerBlockId, IsEnabled = isEnabled,
        }.As<ZenvaNexClashOperation>();
    }

    public static ZenvaNexClashOperation* ZenvaNexClashOperation_createObjects(EClashOp operation, List<IntPtr> objects, IntPtr markerBlockId, bool isEnabled)
    {
        return new ClashOperationData
        {
            Operation = operation, Source = EClashOpSource.eClashSourceObjectId, Objects = new List<IntPtr>(objects ?? new List<IntPtr>()),
            MarkerBlockId = markerBlockId, IsEnabled = isEnabled,
        }.As<ZenvaNexClashOperation>();
    }

    public static List<string> ZenvaNexClashOperation_layers(ZenvaNexClashOperation* o) { return new List<string>(O(o).Layers); }
    public static List<IntPtr> ZenvaNexClashOperation_objects(ZenvaNexClashOperation* o) { return new List<IntPtr>(O(o).Objects); }
    public static IntPtr ZenvaNexClashOperation_markerBlockId(ZenvaNexClashOperation* o) { return O(o).MarkerBlockId; }
    #endregion

    #region Entity
    public static bool azd(ZenvaNexEntity* e, AcDbEntity* routeCurve, double step, double speed, MiteroVehicle* vehicle, ESweptPathType type,
        ELibraryUnits libraryUnits, EDrawingUnits drawingUnits)
    {
        return E(e).Initialize(HostBridge.RoutePoints(routeCurve), step, speed, V(vehicle), type, libraryUnits, drawingUnits);
    }

    /// <summary>The native vehicle of a vehicle handed to the entity.</summary>
    public static MiteroVehicle* aze(MiteroVehicle* vehicle) { return vehicle; }
    public static ulong azc(ZenvaNexEntity* e) { return (ulong)E(e).Generators.Generators.Count; }
    public static ZenvaNexGenerator* aza(ZenvaNexEntity* e, ulong index) { return ayo(ayn(e), (uint)index); }
    public static MiteroVehicle* azb(ZenvaNexGenerator* g) { return g->vehicle(); }
    public static bool ayv(ZenvaNexEntity* e, byte value) { E(e).DragFactor = value; return true; }
    public static uint ayu(ZenvaNexEntity* e) { return E(e).DragFactor; }
    public static bool ayt(ZenvaNexEntity* e, EAnalysisType value) { E(e).AnalysisType = value; return true; }
    public static EAnalysisType ays(ZenvaNexEntity* e) { return E(e).AnalysisType; }

    public static bool ayr(ZenvaNexEntity* e)
    {
        for (uint i = 0; i < E(e).StepsCount; i++)
        {
            E(e).DrawnVehicles.Add(i);
        }
        return E(e).StepsCount > 0;
    }

    public static bool ayq(ZenvaNexEntity* e, uint index)
    {
        if (index >= E(e).StepsCount)
        {
            return false;
        }
        E(e).DrawnVehicles.Add(index);
        return true;
    }

    public static bool ayp(ZenvaNexEntity* e)
    {
        E(e).DrawnVehicles.Clear();
        return true;
    }

    public static ulong ayl(ZenvaNexEntity* e) { return (ulong)E(e).StepsCount; }
    public static ZenvaNexMultipleGenerator* ayn(ZenvaNexEntity* e) { return E(e).Generators.As<ZenvaNexMultipleGenerator>(); }
    public static ZenvaNexGenerator* ayo(ZenvaNexMultipleGenerator* generators, uint index) { return generators->generatorAt(index); }
    public static ulong aym(ZenvaNexGenerator* g) { return g->dynamicVehiclesCount(); }
    public static bool aya(ZenvaNexEntity* e, EDrawFlags value) { E(e).VehicleGraphics = value; return true; }
    public static EDrawFlags axz(ZenvaNexEntity* e) { return E(e).VehicleGraphics; }
    public static bool axw(ZenvaNexEntity* e, ZenvaNexGenerator* g) { return ayn(e)->addGenerator(g); }

    public static bool axv(ZenvaNexEntity* e)
    {
        int count = E(e).Generators.Generators.Count;
        return count > 0 && ayn(e)->removeGeneratorAt((uint)count - 1);
    }

    public static ZenvaNexClashSettings* axt(ZenvaNexEntity* e) { return E(e).Clash.As<ZenvaNexClashSettings>(); }
    public static bool axu(ZenvaNexClashSettings* c) { return Native.Get<ClashSettingsData>(c).Enabled; }
    public static bool axs(ZenvaNexClashSettings* c, bool value) { Native.Get<ClashSettingsData>(c).Enabled = value; return true; }
    public static bool axo(ZenvaNexClashSettings* c) { return Native.Get<ClashSettingsData>(c).HasEnabledOperation; }

    private static bool SetColor(ZenvaNexEntity* e, EEntityStyle style, AcCmColor* color)
    {
        var c = HostBridge.ColorOf(color);
        if (c == null)
        {
            return false;
        }
        E(e).Colors[style] = c;
        return true;
    }

    public static bool awv(ZenvaNexEntity* e, AcCmColor* color) { return SetColor(e, EEntityStyle.Envelope, color); }
    public static bool awu(ZenvaNexEntity* e, AcCmColor* color) { return SetColor(e, EEntityStyle.AxlesTrails, color); }
    public static bool awt(ZenvaNexEntity* e, AcCmColor* color) { return SetColor(e, EEntityStyle.Vehicle, color); }
    public static bool aws(ZenvaNexEntity* e, AcCmColor* color) { return SetColor(e, EEntityStyle.Route, color); }
    public static bool awr(ZenvaNexEntity* e, AcCmColor* color) { return SetColor(e, EEntityStyle.Hatch, color); }
    public static bool awq(ZenvaNexEntity* e, AcCmColor* color) { return SetColor(e, EEntityStyle.EnvelopeBuffer, color); }
    public static double awk(ZenvaNexEntity* e) { return E(e).HatchTransparency; }
    public static bool awj(ZenvaNexEntity* e, double value) { E(e).HatchTransparency = value; return true; }
    public static double awg(ZenvaNexEntity* e) { return E(e).EnvelopeBufferOffset; }
    public static bool awf(ZenvaNexEntity* e, double value) { E(e).EnvelopeBufferOffset = value; return true; }
    public static bool awe(ZenvaNexEntity* e, EAnalysisType value) { E(e).ExtractType = value; return true; }
    public static EAnalysisType awd(ZenvaNexEntity* e) { return E(e).ExtractType; }
    public static double awa(ZenvaNexEntity* e) { return E(e).GuidedPathOffset; }
    public static bool avz(ZenvaNexEntity* e, double value) { E(e).GuidedPathOffset = value; return true; }
    public static bool avy(ZenvaNexEntity* e) { return E(e).IsGuidedPathReversed; }
    public static bool avx(ZenvaNexEntity* e, bool value) { E(e).IsGuidedPathReversed = value; return true; }

    public static ZenvaNexEntity* ZenvaNexEntity_create() { return new EntityData().As<ZenvaNexEntity>(); }
    public static string ZenvaNexEntity_name(ZenvaNexEntity* e) { return E(e).Name; }
    public static bool ZenvaNexEntity_setName(ZenvaNexEntity* e, string value) { E(e).Name = value ?? ""; return true; }
    public static string ZenvaNexEntity_description(ZenvaNexEntity* e) { return E(e).Description; }
    public static bool ZenvaNexEntity_setDescription(ZenvaNexEntity* e, string value) { E(e).Description = value ?? ""; return true; }
    public static string ZenvaNexEntity_hatchPattern(ZenvaNexEntity* e) { return E(e).HatchPattern; }
    public static bool ZenvaNexEntity_setHatchPattern(ZenvaNexEntity* e, string value) { E(e).HatchPattern = value ?? ""; return true; }

    /// <summary>Colour of a style slot: 0 envelope, 1 axle trails, 2 vehicle, 3 route, 4 hatch, 5 envelope buffer.</summary>
    public static AcCmColor* ZenvaNexEntity_color(ZenvaNexEntity* e, int style)
    {
        object c;
        return E(e).Colors.TryGetValue((EEntityStyle)style, out c) ? HostBridge.Pointer(c) : null;
    }

    /// <summary>Linetype id of a style slot (numbered as for the colours).</summary>
    public static IntPtr ZenvaNexEntity_linetype(ZenvaNexEntity* e, int style)
    {
        IntPtr id;
        return E(e).Linetypes.TryGetValue((EEntityStyle)style, out id) ? id : IntPtr.Zero;
    }

    public static bool ZenvaNexEntity_setLinetype(ZenvaNexEntity* e, int style, IntPtr linetypeId) { E(e).Linetypes[(EEntityStyle)style] = linetypeId; return true; }
    public static IntPtr ZenvaNexEntity_guidedPathId(ZenvaNexEntity* e) { return E(e).GuidedPathId; }
    public static bool ZenvaNexEntity_setGuidedPathId(ZenvaNexEntity* e, IntPtr id) { E(e).GuidedPathId = id; return true; }

    public static List<MiteroPointBulgeData> ZenvaNexEntity_routePoints(ZenvaNexEntity* e, int generatorIndex)
    {
        var g = ayo(ayn(e), (uint)generatorIndex);
        return g == null ? new List<MiteroPointBulgeData>() : g->segments();
    }

    public static MiteroDynamicVehicle* ZenvaNexEntity_dynamicVehicleAt(ZenvaNexEntity* e, uint generatorIndex, uint step)
    {
        var g = ayo(ayn(e), generatorIndex);
        return g == null ? null : g->dynamicVehicleAt(step);
    }

    /// <summary>Outline curves of the composition at a step counted through all generators.</summary>
    public static List<MiteroOutline> ZenvaNexEntity_drawVehicleAt(ZenvaNexEntity* e, uint step)
    {
        var d = E(e).StepAt(step);
        return d == null ? null : d.Draw(E(e).VehicleGraphics, true);
    }

    /// <summary>The entity's own display, in drawing units (see EntityData.Display).</summary>
    public static List<MiteroOutline> ZenvaNexEntity_worldDraw(ZenvaNexEntity* e) { return E(e).Display(); }

    public static uint ZenvaNexEntity_clashOperationsCount(ZenvaNexEntity* e) { return (uint)E(e).Clash.Operations.Count; }

    public static ZenvaNexClashOperation* ZenvaNexEntity_clashOperationAt(ZenvaNexEntity* e, uint index)
    {
        return index < E(e).Clash.Operations.Count ? E(e).Clash.Operations[(int)index].As<ZenvaNexClashOperation>() : null;
    }

    public static bool ZenvaNexEntity_addClashOperation(ZenvaNexEntity* e, ZenvaNexClashOperation* operation)
    {
        var o = O(operation);
        if (o == null || o.Owner != null)
        {
            return false;
        }
        o.Owner = E(e).Clash;
        E(e).Clash.Operations.Add(o);
        return true;
    }

    public static bool ZenvaNexEntity_removeClashOperationAt(ZenvaNexEntity* e, int index)
    {
        var ops = E(e).Clash.Operations;
        if (index < 0 || index >= ops.Count)
        {
            return false;
        }
        ops[index].Owner = null;
        ops.RemoveAt(index);
        return true;
    }
    #endregion

    #region Graph
    public static bool avu(ZenvaNexGraph* g) { G(g).Updates++; return true; }
    public static bool avq(ZenvaNexGraph* g, double value) { G(g).XScale = value; return value > 0; }
    public static double avp(ZenvaNexGraph* g) { return G(g).XScale; }
    public static bool avo(ZenvaNexGraph* g, double value) { G(g).YScale = value; return value > 0; }
    public static double avn(ZenvaNexGraph* g) { return G(g).YScale; }

    public static bool avm(ZenvaNexGraph* g, uint compositionIndex, AcCmColor* color)
    {
        var c = HostBridge.ColorOf(color);
        G(g).Colors[compositionIndex] = c;
        return c != null;
    }

    public static bool avj(ZenvaNexGraph* g, AcCmColor* color)
    {
        G(g).ViewColor = HostBridge.ColorOf(color);
        return G(g).ViewColor != null;
    }

    public static bool avh(ZenvaNexGraph* g, double value) { G(g).LabelsHeight = value; return true; }
    public static double avg(ZenvaNexGraph* g) { return G(g).LabelsHeight; }
    public static bool avf(ZenvaNexGraph* g, int value) { G(g).LabelFlags = value; return true; }
    public static int ave(ZenvaNexGraph* g) { return G(g).LabelFlags; }
    public static bool avd(ZenvaNexGraph* g, ESpeedUnits value) { G(g).SpeedUnits = value; return true; }
    public static ESpeedUnits avc(ZenvaNexGraph* g) { return G(g).SpeedUnits; }

    public static ZenvaNexGraph* ZenvaNexGraph_create() { return new GraphData().As<ZenvaNexGraph>(); }

    public static bool ZenvaNexGraph_initialize(ZenvaNexGraph* g, IntPtr sweptPathId, AcGePoint3d position, double xScale, double yScale)
    {
        if (sweptPathId == IntPtr.Zero || xScale <= 0 || yScale <= 0)
        {
            return false;
        }
        G(g).SweptPathId = sweptPathId;
        G(g).Position = position;
        G(g).XScale = xScale;
        G(g).YScale = yScale;
        return true;
    }

    public static IntPtr ZenvaNexGraph_sweptPathId(ZenvaNexGraph* g) { return G(g).SweptPathId; }
    public static AcCmColor* ZenvaNexGraph_viewColor(ZenvaNexGraph* g) { return HostBridge.Pointer(G(g).ViewColor); }
    public static AcGePoint3d ZenvaNexGraph_position(ZenvaNexGraph* g) { return G(g).Position; }
    public static bool ZenvaNexGraph_setPosition(ZenvaNexGraph* g, AcGePoint3d position) { G(g).Position = position; return true; }

    /// <summary>The graph of the analysis e as it is now, in drawing units (see GraphData.Draw); message translates the labels.</summary>
    public static List<MiteroGraphPrimitive> ZenvaNexGraph_worldDraw(ZenvaNexGraph* g, ZenvaNexEntity* e, Func<string, string> message)
    {
        return G(g).Draw(E(e), message);
    }
    #endregion

    #region Library
    public static MiteroVehicleLibraryCollection* device_createCollection() { return new LibraryCollectionData().As<MiteroVehicleLibraryCollection>(); }
    public static MiteroVehicleLibrary* device_create() { return new LibraryData().As<MiteroVehicleLibrary>(); }

    public static bool device_addVehicleLibrary(MiteroVehicleLibraryCollection* c, MiteroVehicleLibrary* l)
    {
        var lib = L(l);
        if (lib == null || lib.Owner != null)
        {
            return false;
        }
        lib.Owner = LC(c);
        LC(c).Libraries.Add(lib);
        return true;
    }

    public static bool device_removeVehicleLibraryAt(MiteroVehicleLibraryCollection* c, ulong index)
    {
        var libs = LC(c).Libraries;
        if (index >= (ulong)libs.Count)
        {
            return false;
        }
        libs[(int)index].Owner = null;
        libs.RemoveAt((int)index);
        return true;
    }

    public static MiteroVehicleLibrary* device_vehicleLibraryAt(MiteroVehicleLibraryCollection* c, ulong index)
    {
        return index < (ulong)LC(c).Libraries.Count ? LC(c).Libraries[(int)index].As<MiteroVehicleLibrary>() : null;
    }

    public static ulong device_vehicleLibrariesCount(MiteroVehicleLibraryCollection* c) { return (ulong)LC(c).Libraries.Count; }
    public static ulong device_id(MiteroVehicleLibrary* l) { return L(l).Id; }
    public static bool device_setId(MiteroVehicleLibrary* l, ulong id) { L(l).Id = id; return true; }

    /// <summary>Adds a vehicle; a unit towed by another stays owned by its towing vehicle.</summary>
    public static bool device_addVehicle(MiteroVehicleLibrary* l, MiteroVehicle* v)
    {
        var vehicle = V(v);
        if (vehicle == null || L(l).Vehicles.Contains(vehicle))
        {
            return false;
        }
        if (vehicle.Owner == null)
        {
            vehicle.Owner = L(l);
        }
        L(l).Vehicles.Add(vehicle);
        return true;
    }

    /// <summary>Takes a vehicle out of the library; isTopVehicle tells that no other unit tows it.</summary>
    public static bool device_removeVehicleAt(MiteroVehicleLibrary* l, ulong index, bool isTopVehicle)
    {
        var vehicles = L(l).Vehicles;
        if (index >= (ulong)vehicles.Count)
        {
            return false;
        }
        if (vehicles[(int)index].Owner == L(l))
        {
            vehicles[(int)index].Owner = null;
        }
        vehicles.RemoveAt((int)index);
        return true;
    }

    public static MiteroVehicle* device_vehicleAt(MiteroVehicleLibrary* l, ulong index)
    {
        return index < (ulong)L(l).Vehicles.Count ? L(l).Vehicles[(int)index].As<MiteroVehicle>() : null;
    }

    public static ulong device_vehiclesCount(MiteroVehicleLibrary* l) { return (ulong)L(l).Vehicles.Count; }
    public static bool device_isBuildInLibrary(MiteroVehicleLibrary* l) { return L(l).IsBuildIn; }
    public static bool device_setIsBuildInLibrary(MiteroVehicleLibrary* l, bool value) { L(l).IsBuildIn = value; return true; }
    public static bool device_isChecked(MiteroVehicleLibrary* l) { return L(l).IsChecked; }
    public static bool device_setIsChecked(MiteroVehicleLibrary* l, bool value) { L(l).IsChecked = value; return true; }
    public static ELibraryUnits device_units(MiteroVehicleLibrary* l) { return L(l).Units; }
    public static bool device_setUnits(MiteroVehicleLibrary* l, ELibraryUnits value) { L(l).Units = value; return true; }
    public static string device_name(MiteroVehicleLibrary* l) { return L(l).Name; }
    public static bool device_setName(MiteroVehicleLibrary* l, string value) { L(l).Name = value ?? ""; return true; }
    public static string device_description(MiteroVehicleLibrary* l) { return L(l).Description; }
    public static bool device_setDescription(MiteroVehicleLibrary* l, string value) { L(l).Description = value ?? ""; return true; }
    public static string device_country(MiteroVehicleLibrary* l) { return L(l).Country; }
    public static bool device_setCountry(MiteroVehicleLibrary* l, string value) { L(l).Country = value ?? ""; return true; }
    #endregion

    #region Utilities
    /// <summary>Deletes a native object of the engine, unless another native object owns it.</summary>
    public static bool ZenvaNex_delete(void* p) { return Native.Delete(p); }

    /// <summary>A new random, non-zero id.</summary>
    public static ulong bgn()
    {
        lock (s_random)
        {
            ulong id;
            do
            {
                id = ((ulong)(uint)s_random.Next() << 32) | (uint)s_random.Next();
            }
            while (id == 0);
            return id;
        }
    }

    /// <summary>Factor from library units (metres, or feet for imperial) to drawing units.</summary>
    public static double bgm(bool isMetric, EDrawingUnits toUnits)
    {
        double metres;
        switch (toUnits)
        {
            case EDrawingUnits.eMilimeters: metres = 0.001; break;
            case EDrawingUnits.eCentimeters: metres = 0.01; break;
            case EDrawingUnits.eDecimeters: metres = 0.1; break;
            case EDrawingUnits.eMeters: metres = 1; break;
            case EDrawingUnits.eInches: metres = 0.0254; break;
            case EDrawingUnits.eFeet: metres = 0.3048; break;
            default: return 1;
        }
        return (isMetric ? 1 : 0.3048) / metres;
    }
    #endregion
}
