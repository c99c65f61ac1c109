using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace VelvoTix
{
    public partial class ZenvaNexEntityMgd
    {
        /// <summary>
        /// What the entity analyses: the envelope of the vehicle or its turn.
        /// </summary>
        public enum AnalysisType
        {
            kAnalysisTypeEnvelope,
            kAnalysisTypeTurn
        }

        public unsafe ZenvaNexEntityMgd() : this(new IntPtr(Module1.ZenvaNexEntity_create()), true)
        {
        }

        public unsafe string name()
        {
            return Module1.ZenvaNexEntity_name(GetImpObj());
        }

        public unsafe bool setName(string name)
        {
            return Module1.ZenvaNexEntity_setName(GetImpObj(), name);
        }

        public unsafe string description()
        {
            return Module1.ZenvaNexEntity_description(GetImpObj());
        }

        public unsafe bool setDescription(string description)
        {
            return Module1.ZenvaNexEntity_setDescription(GetImpObj(), description);
        }

        // Style slots of the colours and linetypes, in the order of the colour setters.
        private const int StyleEnvelope = 0, StyleAxlesTrails = 1, StyleVehicle = 2, StyleRoute = 3, StyleHatch = 4, StyleEnvelopeBuffer = 5;

        private unsafe Color color(int style)
        {
            return MiteroUtils.ToColor(Module1.ZenvaNexEntity_color(GetImpObj(), style));
        }

        public Color envelopeColor() { return color(StyleEnvelope); }
        public Color axlesTrailsColor() { return color(StyleAxlesTrails); }
        public Color vehicleColor() { return color(StyleVehicle); }
        public Color routeColor() { return color(StyleRoute); }
        public Color hatchColor() { return color(StyleHatch); }
        public Color envelopeBufferColor() { return color(StyleEnvelopeBuffer); }

        /// <summary>
        /// Draws the route, the analyses of the analysis type and the vehicles at the drawn steps,
        /// each in the colour of its style.
        /// </summary>
        protected override unsafe bool SubWorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd)
        {
            foreach (var outline in Module1.ZenvaNexEntity_worldDraw(GetImpObj()))
            {
                wd.SubEntityTraits.TrueColor = color(outline.Style).EntityColor;
                var points = new Point3dCollection();
                foreach (var point in outline.Tessellated())
                {
                    points.Add(MiteroUtils.ToAcPoint3d(point));
                }
                wd.Geometry.Polyline(points, Vector3d.ZAxis, IntPtr.Zero);
            }
            return true;
        }

        private unsafe ObjectId linetype(int style)
        {
            return new ObjectId(Module1.ZenvaNexEntity_linetype(GetImpObj(), style));
        }

        private unsafe bool setLinetype(int style, ObjectId linetypeId)
        {
            return Module1.ZenvaNexEntity_setLinetype(GetImpObj(), style, linetypeId.OldIdPtr);
        }

        public ObjectId envelopeLinetype() { return linetype(StyleEnvelope); }
        public bool setEnvelopeLinetype(ObjectId linetypeId) { return setLinetype(StyleEnvelope, linetypeId); }
        public ObjectId routeLinetype() { return linetype(StyleRoute); }
        public bool setRouteLinetype(ObjectId linetypeId) { return setLinetype(StyleRoute, linetypeId); }
        public ObjectId axlesTrailsLinetype() { return linetype(StyleAxlesTrails); }
        public bool setAxlesTrailsLinetype(ObjectId linetypeId) { return setLinetype(StyleAxlesTrails, linetypeId); }
        public ObjectId envelopeBufferLinetype() { return linetype(StyleEnvelopeBuffer); }
        public bool setEnvelopeBufferLinetype(ObjectId linetypeId) { return setLinetype(StyleEnvelopeBuffer, linetypeId); }

        public unsafe string hatchPattern()
        {
            return Module1.ZenvaNexEntity_hatchPattern(GetImpObj());
        }

        public unsafe bool setHatchPattern(string pattern)
        {
            return Module1.ZenvaNexEntity_setHatchPattern(GetImpObj(), pattern);
        }

        /// <summary>
        /// The curve the swept path was made along.
        /// </summary>
        public unsafe ObjectId guidedPathId()
        {
            return new ObjectId(Module1.ZenvaNexEntity_guidedPathId(GetImpObj()));
        }

        public unsafe bool setGuidedPathId(ObjectId id)
        {
            return Module1.ZenvaNexEntity_setGuidedPathId(GetImpObj(), id.OldIdPtr);
        }

        /// <summary>
        /// The route of a generator as points with bulges (empty past the last generator).
        /// </summary>
        public unsafe List<MiteroPointBulge> routePoints(int genIndex)
        {
            return MiteroUtils.ToPointBulges(Module1.ZenvaNexEntity_routePoints(GetImpObj(), genIndex));
        }

        /// <summary>
        /// The vehicle at a step of a generator; null when there is no such step.
        /// </summary>
        public unsafe MiteroDynamicVehicleMgd dynamicVehicleAt(uint genIndex, uint step)
        {
            ZenvaNex.MiteroDynamicVehicle* dynamicVehicle = Module1.ZenvaNexEntity_dynamicVehicleAt(GetImpObj(), genIndex, step);
            if (dynamicVehicle == null)
            {
                return null;
            }
            var vehicle = new MiteroVehicleMgd(Module1.azb(Module1.ayo(Module1.ayn(GetImpObj()), genIndex)), false, false);
            return new MiteroDynamicVehicleMgd(vehicle, dynamicVehicle, false);
        }

        /// <summary>
        /// The vehicle at the start of the swept path.
        /// </summary>
        public MiteroDynamicVehicleMgd dynamicVehicleAt()
        {
            return dynamicVehicleAt(0, 0);
        }

        /// <summary>
        /// The settings of the first generator.
        /// </summary>
        public MiteroGeneratorInfo generatorInfo()
        {
            return generatorInfo(0);
        }

        /// <summary>
        /// Adds the outline curves of the vehicle at a step (counted through all generators) to
        /// curves, with the entity's vehicle graphics.
        /// </summary>
        public unsafe bool drawVehicleAt(uint index, List<Curve> curves)
        {
            var outlines = Module1.ZenvaNexEntity_drawVehicleAt(GetImpObj(), index);
            return outlines != null && MiteroUtils.ToCurves(outlines, curves);
        }

        public unsafe uint clashOperationsCount()
        {
            return Module1.ZenvaNexEntity_clashOperationsCount(GetImpObj());
        }

        /// <summary>
        /// The clash operation at index, as a layers or an objects operation after its source.
        /// </summary>
        public unsafe ZenvaNexClashOperationMgd clashOperationAt(uint index)
        {
            ZenvaNex.ZenvaNexClashOperation* operation = Module1.ZenvaNexEntity_clashOperationAt(GetImpObj(), index);
            if (operation == null)
            {
                return null;
            }
            if (Module1.ZenvaNexClashOperation_clashSource(operation) == ZenvaNex.EClashOpSource.eClashSourceLayer)
            {
                return new ZenvaNexClashOperationLayersMgd(operation);
            }
            return new ZenvaNexClashOperationObjectsMgd(operation);
        }

        public unsafe bool addClashOperation(ZenvaNexClashOperationMgd operation)
        {
            bool ret = Module1.ZenvaNexEntity_addClashOperation(GetImpObj(), operation.UnmanagedObject);

            GC.KeepAlive(operation);
            return ret;
        }

        public unsafe bool removeClashOperationAt(int index)
        {
            return Module1.ZenvaNexEntity_removeClashOperationAt(GetImpObj(), index);
        }

        /// <summary>
        /// For each enabled clash operation, the kind and the objects it clashes with: its own
        /// objects, or the entities of model space on its layers.
        /// </summary>
        public List<Tuple<EClashOp, List<ObjectId>>> clashDependencies()
        {
            var dependencies = new List<Tuple<EClashOp, List<ObjectId>>>();
            for (uint i = 0; i < clashOperationsCount(); ++i)
            {
                var operation = clashOperationAt(i);
                if (!operation.isEnabled())
                {
                    continue;
                }
                if (operation is ZenvaNexClashOperationObjectsMgd objects)
                {
                    dependencies.Add(Tuple.Create(operation.clashOperation(), objects.clashSource()));
                }
                else if (operation is ZenvaNexClashOperationLayersMgd layers)
                {
                    dependencies.Add(Tuple.Create(operation.clashOperation(), entitiesOnLayers(layers.clashSource())));
                }
            }
            return dependencies;
        }

        private List<ObjectId> entitiesOnLayers(List<string> layers)
        {
            var ids = new List<ObjectId>();
            Database db = Database;
            if (db == null)
            {
                return ids;
            }
            using (var tr = db.TransactionManager.StartTransaction())
            {
                var blockTable = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                var modelSpace = (BlockTableRecord)tr.GetObject(blockTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in modelSpace)
                {
                    if (id != ObjectId && tr.GetObject(id, OpenMode.ForRead) is Entity entity
                        && layers.Contains(entity.Layer, StringComparer.OrdinalIgnoreCase))
                    {
                        ids.Add(id);
                    }
                }
                tr.Commit();
            }
            return ids;
        }
    }

    public partial class ZenvaNexGraphMgd
    {
        public unsafe ZenvaNexGraphMgd() : this(new IntPtr(Module1.ZenvaNexGraph_create()), true)
        {
        }

        /// <summary>
        /// Links the graph to a swept path and places it at position with the given scales.
        /// </summary>
        public unsafe bool initialize(ObjectId sweptPathId, Point3d position, double xScale, double yScale)
        {
            return Module1.ZenvaNexGraph_initialize(GetImpObj(), sweptPathId.OldIdPtr, MiteroUtils.ToAcGePoint3d(position), xScale, yScale);
        }

        public unsafe ObjectId sweptPathId()
        {
            return new ObjectId(Module1.ZenvaNexGraph_sweptPathId(GetImpObj()));
        }

        public unsafe Color viewColor()
        {
            return MiteroUtils.ToColor(Module1.ZenvaNexGraph_viewColor(GetImpObj()));
        }

        /// <summary>
        /// Moves the graph's position (its insertion point) with the transform.
        /// </summary>
        public override unsafe void TransformBy(Matrix3d transform)
        {
            Point3d position = MiteroUtils.ToAcPoint3d(Module1.ZenvaNexGraph_position(GetImpObj())).TransformBy(transform);
            Module1.ZenvaNexGraph_setPosition(GetImpObj(), MiteroUtils.ToAcGePoint3d(position));
        }

        /// <summary>
        /// Draws the graph of the linked analysis as it is now (nothing when it is gone): the axes, the angle curves and
        /// the labels that the label flags choose, each in its colour.
        /// </summary>
        protected override unsafe bool SubWorldDraw(Autodesk.AutoCAD.GraphicsInterface.WorldDraw wd)
        {
            ObjectId id = sweptPathId();
            if (!id.IsValid || id.IsErased)
            {
                return true;
            }
            using (var tr = id.Database.TransactionManager.StartOpenCloseTransaction())
            {
                if (tr.GetObject(id, OpenMode.ForRead) is ZenvaNexEntityMgd analysis)
                {
                    foreach (var item in Module1.ZenvaNexGraph_worldDraw(GetImpObj(), analysis.GetImpObj(), MiteroTranslatorMgd.Message))
                    {
                        wd.SubEntityTraits.TrueColor = MiteroUtils.ToColor((AcCmColor*)item.Color).EntityColor;
                        var points = new Point3dCollection(MiteroUtils.ToAcPoint3d(item.Points).ToArray());
                        if (item.Text != null)
                        {
                            wd.Geometry.Text(points[0], Vector3d.ZAxis, Vector3d.XAxis, item.Height, 1, 0, item.Text);
                        }
                        else
                        {
                            wd.Geometry.Polyline(points, Vector3d.ZAxis, IntPtr.Zero);
                        }
                    }
                }
                tr.Commit();
            }
            return true;
        }
    }

    /// <summary>
    /// A clash operation against the entities on some layers.
    /// </summary>
    public unsafe class ZenvaNexClashOperationLayersMgd : ZenvaNexClashOperationMgd
    {
        public ZenvaNexClashOperationLayersMgd(EClashOp operation, List<string> layers, ObjectId markerBlockId, bool isActive)
            : base(Module1.ZenvaNexClashOperation_createLayers((ZenvaNex.EClashOp)operation, layers, markerBlockId.OldIdPtr, isActive))
        {
            AutoDelete = true;
        }

        internal ZenvaNexClashOperationLayersMgd(ZenvaNex.ZenvaNexClashOperation* unmanagedObject) : base(unmanagedObject)
        {
        }

        public new List<string> clashSource()
        {
            List<string> ret = Module1.ZenvaNexClashOperation_layers(UnmanagedObject);
            GC.KeepAlive(this);
            return ret;
        }

        public override ZenvaNexClashOperationMgd clone()
        {
            return new ZenvaNexClashOperationLayersMgd(clashOperation(), clashSource(), new ObjectId(Module1.ZenvaNexClashOperation_markerBlockId(UnmanagedObject)), isEnabled());
        }
    }

    /// <summary>
    /// A clash operation against chosen objects.
    /// </summary>
    public unsafe class ZenvaNexClashOperationObjectsMgd : ZenvaNexClashOperationMgd
    {
        public ZenvaNexClashOperationObjectsMgd(EClashOp operation, List<ObjectId> objects, ObjectId markerBlockId, bool isActive)
            : base(Module1.ZenvaNexClashOperation_createObjects((ZenvaNex.EClashOp)operation, objects.Select(id => id.OldIdPtr).ToList(),
                markerBlockId.OldIdPtr, isActive))
        {
            AutoDelete = true;
        }

        internal ZenvaNexClashOperationObjectsMgd(ZenvaNex.ZenvaNexClashOperation* unmanagedObject) : base(unmanagedObject)
        {
        }

        public new List<ObjectId> clashSource()
        {
            var ret = Module1.ZenvaNexClashOperation_objects(UnmanagedObject).Select(id => new ObjectId(id)).ToList();
            GC.KeepAlive(this);
            return ret;
        }

        public override ZenvaNexClashOperationMgd clone()
        {
            return new ZenvaNexClashOperationObjectsMgd(clashOperation(), clashSource(), new ObjectId(Module1.ZenvaNexClashOperation_markerBlockId(UnmanagedObject)), isEnabled());
        }
    }

    public static partial class MiteroUtils
    {
        internal static Point3d ToAcPoint3d(AcGePoint3d point)
        {
            return new Point3d(point.x, point.y, point.z);
        }

        internal static AcGePoint3d ToAcGePoint3d(Point3d point)
        {
            return new AcGePoint3d(point.X, point.Y, point.Z);
        }

        internal static List<Point3d> ToAcPoint3d(List<AcGePoint3d> points)
        {
            return points.Select(ToAcPoint3d).ToList();
        }

        internal static List<AcGePoint3d> ToAcGePoint3d(List<Point3d> points)
        {
            return points == null ? new List<AcGePoint3d>() : points.Select(ToAcGePoint3d).ToList();
        }

        internal static List<List<Point3d>> ToAcPoint3d(List<List<AcGePoint3d>> lists)
        {
            return lists.Select(ToAcPoint3d).ToList();
        }

        internal static List<Vector3d> ToAcVector3d(List<AcGePoint3d> points)
        {
            return points.Select(p => new Vector3d(p.x, p.y, p.z)).ToList();
        }

        internal static List<MiteroPointBulge> ToPointBulges(List<ZenvaNex.MiteroPointBulgeData> points)
        {
            return points.Select(p => new MiteroPointBulge(ToAcPoint3d(p.Position), p.Bulge)).ToList();
        }

        /// <summary>
        /// Adds one polyline for each engine outline to curves; false when there is none.
        /// </summary>
        internal static bool ToCurves(List<ZenvaNex.MiteroOutline> outlines, List<Curve> curves)
        {
            foreach (var outline in outlines)
            {
                var polyline = new Polyline();
                for (int i = 0; i < outline.Points.Count; i++)
                {
                    polyline.AddVertexAt(i, new Point2d(outline.Points[i].x, outline.Points[i].y), outline.Bulges[i], 0, 0);
                }
                polyline.Closed = outline.Closed;
                curves.Add(polyline);
            }
            return outlines.Count > 0;
        }

        /// <summary>
        /// The colour behind a native colour pointer; ByLayer when none was set.
        /// </summary>
        internal static unsafe Color ToColor(AcCmColor* color)
        {
            if (color == null)
            {
                return Color.FromColorIndex(ColorMethod.ByLayer, 256);
            }
            return (Color)DisposableWrapper.FromUnmanagedObject(new IntPtr(color));
        }
    }

    public partial class MiteroTranslatorMgd
    {
        private static readonly Dictionary<string, string> s_messages = new Dictionary<string, string>();

        /// <summary>
        /// Sets the translation of one of the engine's texts (axle names, graph labels ...).
        /// </summary>
        public static void AddMessage(string key, string message)
        {
            s_messages[key] = message;
        }

        /// <summary>
        /// The translation of an engine text; the text itself when it has none.
        /// </summary>
        public static string Message(string key)
        {
            string message;
            return s_messages.TryGetValue(key, out message) ? message : key;
        }
    }

    public partial class MiteroAxleMgd
    {
        /// <summary>
        /// Display name of the axle: the translated "Axle" and its number in its group.
        /// </summary>
        public string name()
        {
            return MiteroTranslatorMgd.Message("Axle") + " " + (axleIndex() + 1);
        }
    }
}
