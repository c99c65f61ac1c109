// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.DatabaseServices: DBObject and Entity,
// which keep their properties, extension dictionaries and XData in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract partial class DBObject : Drawable
    {
        // identity and open state; everything else is the object's data (snapshot/restore for Abort)
        private ObjectId objectId, ownerId;
        private Database database;
        private bool isErased, isWriteEnabled;
        private static readonly HashSet<string> identityFields = new HashSet<string> { nameof(objectId), nameof(ownerId), nameof(database), nameof(isErased), nameof(isWriteEnabled) };

        private List<KeyValuePair<string, List<TypedValue>>> xdata = new List<KeyValuePair<string, List<TypedValue>>>();

        protected DBObject() { }
        protected internal DBObject(IntPtr unmanagedObject, bool autoDelete) : base(unmanagedObject, autoDelete) { }

        public ObjectId ObjectId { get => objectId; internal set => objectId = value; }
        public ObjectId Id => objectId;
        public ObjectId OwnerId { get => ownerId; internal set => ownerId = value; }
        public Database Database { get => database; internal set => database = value; }
        public bool IsErased { get => isErased; internal set => isErased = value; }
        public bool IsWriteEnabled { get => isWriteEnabled; internal set => isWriteEnabled = value; }
        /// <summary>
        /// Fixed at false in this stub; in AutoCAD it is true while the object is being changed by
        /// an undo.
        /// </summary>
        public bool IsUndoing => false;
        /// <summary>
        /// Fixed at false in this stub; in AutoCAD it is true for proxy objects that stand in for
        /// custom objects whose defining application is not loaded.
        /// </summary>
        public bool IsAProxy => false;
        public ObjectId ExtensionDictionary { get; private set; }

        internal void OpenForWrite()
        {
            IsWriteEnabled = true;
            Database?.TransactionManager.TopTransaction?.Opened(this);
        }

        public void UpgradeOpen() => OpenForWrite();
        public void DowngradeOpen() { IsWriteEnabled = false; }

        public void Erase() => Erase(true);

        public void Erase(bool erasing)
        {
            if (IsErased == erasing) return;
            Database?.TransactionManager.TopTransaction?.ErasedChanged(this, IsErased);
            IsErased = erasing;
            Database?.RaiseErased(this, erasing);
        }

        /// <summary>Creates the extension dictionary (owned by this object) when it has none.</summary>
        public void CreateExtensionDictionary()
        {
            if (!ExtensionDictionary.IsNull) return;
            var db = Database ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "eNoDatabase");
            ExtensionDictionary = db.AddObject(new DBDictionary(), ObjectId);
        }

        /// <summary>All XData, each application's part starting with its 1001 name. Setting replaces the data of the applications named in the buffer.</summary>
        public ResultBuffer XData
        {
            get
            {
                if (xdata.Count == 0) return null;
                var rb = new ResultBuffer();
                foreach (var app in xdata)
                {
                    rb.Add(new TypedValue((int)DxfCode.ExtendedDataRegAppName, app.Key));
                    foreach (var tv in app.Value) rb.Add(tv);
                }
                return rb;
            }
            set
            {
                // Application names are not checked here, so XData for an unregistered name is
                // stored; AutoCAD rejects XData whose application is not in the drawing's
                // registered application table.
                if (value == null) return;
                string app = null; List<TypedValue> values = null;
                void flush()
                {
                    if (app == null) return;
                    int i = xdata.FindIndex(kv => string.Equals(kv.Key, app, StringComparison.OrdinalIgnoreCase));
                    if (i >= 0) xdata.RemoveAt(i);
                    if (values.Count > 0) xdata.Add(new KeyValuePair<string, List<TypedValue>>(app, values));
                }
                foreach (TypedValue tv in value)
                {
                    if (tv.TypeCode == (short)DxfCode.ExtendedDataRegAppName) { flush(); app = tv.Value as string; values = new List<TypedValue>(); }
                    else values?.Add(tv);
                }
                flush();
            }
        }

        public ResultBuffer GetXDataForApplication(string applicationName)
        {
            foreach (var app in xdata)
            {
                if (!string.Equals(app.Key, applicationName, StringComparison.OrdinalIgnoreCase)) continue;
                var rb = new ResultBuffer(new TypedValue((int)DxfCode.ExtendedDataRegAppName, app.Key));
                foreach (var tv in app.Value) rb.Add(tv);
                return rb;
            }
            return null;
        }

        internal bool HasXDataFor(string applicationName) => xdata.Any(kv => string.Equals(kv.Key, applicationName, StringComparison.OrdinalIgnoreCase));

        /// <summary>A copy that is not in any drawing (no id, owner or extension dictionary).</summary>
        public virtual object Clone()
        {
            var c = (DBObject)MemberwiseClone();
            c.objectId = ObjectId.Null; c.ownerId = ObjectId.Null; c.database = null;
            c.isErased = false; c.isWriteEnabled = true;
            c.ExtensionDictionary = ObjectId.Null;
            c.ResetWrapper();
            c.xdata = xdata.Select(kv => new KeyValuePair<string, List<TypedValue>>(kv.Key, new List<TypedValue>(kv.Value))).ToList();
            c.CopyDeepState();
            return c;
        }

        /// <summary>Gives a clone its own copies of list-valued state.</summary>
        protected virtual void CopyDeepState() { }

        internal object Snapshot()
        {
            var c = (DBObject)MemberwiseClone();
            c.xdata = xdata.Select(kv => new KeyValuePair<string, List<TypedValue>>(kv.Key, new List<TypedValue>(kv.Value))).ToList();
            c.CopyDeepState();
            return c;
        }

        internal void Restore(object snapshot)
        {
            for (var t = GetType(); t != null && t != typeof(DisposableWrapper); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!(t == typeof(DBObject) && identityFields.Contains(f.Name)) && !f.IsInitOnly)
                        f.SetValue(this, f.GetValue(snapshot));
        }

        protected override void Dispose(bool disposing)
        {
            // A drawing-resident object stays in the drawing; disposing only closes the wrapper.
            if (ObjectId.IsNull) base.Dispose(disposing);
        }
    }

    public partial struct Transparency
    {
    }

    public enum LineWeight
    {
        ByLineWeightDefault = -3,
        ByLayer = -1,
        LineWeight000 = 0,
    }

    public enum Intersect
    {
        OnBothOperands = 0,
        ExtendThis = 1,
        ExtendArgument = 2,
        ExtendBoth = 3,
    }

    public partial struct Extents3d
    {
        private bool hasPoints;

        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; hasPoints = true; }
        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void AddPoint(Point3d p)
        {
            if (!hasPoints) { MinPoint = MaxPoint = p; hasPoints = true; return; }
            MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
        }

        public void AddExtents(Extents3d other) { AddPoint(other.MinPoint); AddPoint(other.MaxPoint); }
        public override string ToString() => $"({MinPoint},{MaxPoint})";
    }

    public abstract partial class Entity : DBObject
    {
        private Color color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
        private string layer = "0";
        private string linetype = "ByLayer";

        protected Entity() { }
        protected internal Entity(IntPtr unmanagedObject, bool autoDelete) : base(unmanagedObject, autoDelete) { }

        public Color Color { get => color; set => color = value ?? color; }
        public int ColorIndex { get => color.ColorIndex; set => color = Color.FromColorIndex(value == 256 ? ColorMethod.ByLayer : value == 0 ? ColorMethod.ByBlock : ColorMethod.ByAci, (short)value); }
        public string Layer { get => layer; set => layer = value; }
        public ObjectId LinetypeId
        {
            get { var db = Database ?? HostApplicationServices.WorkingDatabase; var lt = db?.LinetypeTableId.Target as LinetypeTable; return lt != null && lt.Has(linetype) ? lt[linetype] : ObjectId.Null; }
            set { if (value.Target is LinetypeTableRecord r) linetype = r.Name; }
        }
        public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
        public bool Visible { get; set; } = true;

        public void SetDatabaseDefaults(Database db)
        {
            if (db == null) return;
            if (db.Clayer.Target is LayerTableRecord l) layer = l.Name;
            if (db.Celtype.Target is LinetypeTableRecord t) linetype = t.Name;
            // Only layer, linetype and colour are copied in this stub, and LineWeight keeps its
            // current value; AutoCAD also applies the drawing's current lineweight and its other
            // current entity settings.
            color = db.Cecolor;
        }

        /// <summary>Tells the display the entity changed; nothing is displayed here.</summary>
        public void RecordGraphicsModified(bool setModifiedFlag) { }

        /// <summary>Moves, rotates or scales the entity. Entities without own geometry report eNotApplicable.</summary>
        public virtual void TransformBy(Matrix3d transform) => throw new Runtime.Exception(ErrorStatus.NotApplicable);

        public virtual Entity GetTransformedCopy(Matrix3d transform) { var c = (Entity)Clone(); c.TransformBy(transform); return c; }

        /// <summary>Extents of what the entity draws (see WorldDraw).</summary>
        public virtual Extents3d GeometricExtents
        {
            get
            {
                var wd = new WorldDraw();
                WorldDraw(wd);
                if (!wd.Geometry.HasPoints) throw new Runtime.Exception(ErrorStatus.InvalidInput, "eInvalidExtents");
                return wd.Geometry.Extents;
            }
        }

        public Extents3d? Bounds
        {
            get { try { return GeometricExtents; } catch (Runtime.Exception) { return null; } }
        }

        /// <summary>Intersections of the two entities' curve pieces in the XY plane (see Curve).</summary>
        public void IntersectWith(Entity entityPointer, Intersect intersectType, Point3dCollection points, IntPtr thisGraphicSystemMarker, IntPtr otherGraphicSystemMarker)
        {
            // The two graphic system marker arguments are ignored in this stub, so the whole of
            // both entities is always used; AutoCAD uses the markers to restrict the search to the
            // chosen subentities.
            var mine = Pieces(); var theirs = entityPointer.Pieces();
            bool extThis = intersectType == Intersect.ExtendThis || intersectType == Intersect.ExtendBoth;
            bool extOther = intersectType == Intersect.ExtendArgument || intersectType == Intersect.ExtendBoth;
            foreach (var a in mine)
                foreach (var b in theirs)
                    foreach (var p in Segment.Intersect(a, b, !(extThis && mine.Count == 1), !(extOther && theirs.Count == 1)))
                        if (!points.Any(q => q.DistanceTo(p) < 1e-9)) points.Add(p);
        }

        /// <summary>The entity's line and arc pieces (for intersections); none for entities without curve geometry.</summary>
        internal virtual List<Segment> Pieces() => new List<Segment>();

        protected override bool SubWorldDraw(WorldDraw wd)
        {
            wd.SubEntityTraits.TrueColor = color.EntityColor;
            return true;
        }
    }
}
