// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.DatabaseServices: an in-memory drawing
// (database, object ids, handles, transactions, database events). No file format.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Imitates the host drawing database in memory, with no file format. A Database builds its
    /// tables and dictionaries as objects kept in a static registry by id, and ObjectIds look their
    /// objects up there. Transactions sit on a stack in the TransactionManager and record the
    /// objects created, opened or erased under them. Commit then raises ObjectModified, and Abort
    /// puts the recorded objects back.
    /// </summary>
    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
    }

    public enum FileOpenMode
    {
        OpenForReadAndAllShare = 3,
    }

    public enum FindFileHint
    {
        PatternFile = 6,
    }

    /// <summary>Handle of an object: in this stand-in the same number as its ObjectId, unique over all databases.</summary>
    public partial struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override bool Equals(object obj) => obj is Handle h && h.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
        public override string ToString() => Value.ToString("X");
    }

    public partial struct ObjectId : IComparable<ObjectId>
    {
        private readonly long id;

        public ObjectId(IntPtr oldId) { id = (long)oldId; }
        internal ObjectId(long id) { this.id = id; }

        public static ObjectId Null => default(ObjectId);
        public bool IsNull => id == 0;
        internal DBObject Target => Database.Find(id);
        public bool IsValid => Target != null;
        public bool IsErased => Target?.IsErased ?? false;
        public Database Database => Target?.Database;
        /// <summary>
        /// In this stub a handle is the id itself. In AutoCAD each drawing numbers its own handles
        /// and keeps them in the file, while an ObjectId lasts only for the session.
        /// </summary>
        public Handle Handle => new Handle(id);
        public RXClass ObjectClass => Target == null ? null : RXObject.GetClass(Target.GetType());
        public IntPtr OldIdPtr => (IntPtr)id;
        public long OldId => id;

        public DBObject GetObject(OpenMode mode) => GetObject(mode, false);
        public DBObject GetObject(OpenMode mode, bool openErased)
        {
            // This works with no transaction running in this stub. AutoCAD's ObjectId.GetObject
            // throws eNoActiveTransactions when no transaction is active.
            var db = Database ?? throw new Runtime.Exception(IsNull ? ErrorStatus.NullObjectId : ErrorStatus.WrongDatabase);
            return db.TransactionManager.GetObject(this, mode, openErased);
        }

        public int CompareTo(ObjectId other) => id.CompareTo(other.id);
        public static bool operator ==(ObjectId a, ObjectId b) => a.id == b.id;
        public static bool operator !=(ObjectId a, ObjectId b) => a.id != b.id;
        public override bool Equals(object obj) => obj is ObjectId o && o.id == id;
        public override int GetHashCode() => id.GetHashCode();
        public override string ToString() => "(" + id + ")";
    }

    public delegate void ObjectEventHandler(object sender, ObjectEventArgs e);
    public delegate void ObjectErasedEventHandler(object sender, ObjectErasedEventArgs e);

    public partial class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(DBObject dbObject) { DBObject = dbObject; }
        public DBObject DBObject { get; }
    }

    public partial class ObjectErasedEventArgs : EventArgs
    {
        public ObjectErasedEventArgs(DBObject dbObject, bool erased) { DBObject = dbObject; Erased = erased; }
        public DBObject DBObject { get; }
        public bool Erased { get; }
    }

    public sealed partial class Database : DisposableWrapper
    {
        private static readonly Dictionary<long, DBObject> registry = new Dictionary<long, DBObject>();
        private static long nextId = 0x20;
        private readonly Dictionary<long, DBObject> objects = new Dictionary<long, DBObject>();

        /// <summary>buildDefaultDrawing: tables with layer 0, the standard linetypes, text style, model and paper space.</summary>
        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            // noDocument is ignored in this stub. In AutoCAD it decides whether the new database
            // is tied to the current document.
            TransactionManager = new TransactionManager();
            var bt = new BlockTable(); BlockTableId = AddObject(bt, ObjectId.Null);
            var lt = new LayerTable(); LayerTableId = AddObject(lt, ObjectId.Null);
            var ltt = new LinetypeTable(); LinetypeTableId = AddObject(ltt, ObjectId.Null);
            var tst = new TextStyleTable(); TextStyleTableId = AddObject(tst, ObjectId.Null);
            var rat = new RegAppTable(); RegAppTableId = AddObject(rat, ObjectId.Null);
            var nod = new DBDictionary(); NamedObjectsDictionaryId = AddObject(nod, ObjectId.Null);
            var tsd = new DBDictionary(); TableStyleDictionaryId = nod.SetAt("ACAD_TABLESTYLE", tsd);
            if (!buildDefaultDrawing) return;
            bt.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
            bt.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
            Celtype = ltt.Add(new LinetypeTableRecord { Name = "ByLayer" });
            ltt.Add(new LinetypeTableRecord { Name = "ByBlock" });
            ContinuousLinetype = ltt.Add(new LinetypeTableRecord { Name = "Continuous" });
            Clayer = lt.Add(new LayerTableRecord { Name = "0", LinetypeObjectId = ContinuousLinetype });
            Textstyle = tst.Add(new TextStyleTableRecord { Name = "Standard" });
            rat.Add(new RegAppTableRecord { Name = "ACAD" });
            tsd.SetAt("Standard", new TableStyle { Name = "Standard" });
        }

        public TransactionManager TransactionManager { get; }
        public ObjectId BlockTableId { get; }
        public ObjectId LayerTableId { get; }
        public ObjectId LinetypeTableId { get; }
        public ObjectId TextStyleTableId { get; }
        public ObjectId RegAppTableId { get; }
        public ObjectId NamedObjectsDictionaryId { get; }
        public ObjectId TableStyleDictionaryId { get; }
        /// <summary>
        /// Always model space in this stub. AutoCAD gives the paper space block while a paper space
        /// layout is active.
        /// </summary>
        public ObjectId CurrentSpaceId => ((BlockTable)BlockTableId.Target)[BlockTableRecord.ModelSpace];
        internal ObjectId ContinuousLinetype { get; }
        public ObjectId Clayer { get; set; }
        public ObjectId Celtype { get; set; }
        public ObjectId Textstyle { get; set; }
        public Colors.Color Cecolor { get; set; } = Colors.Color.FromColorIndex(Colors.ColorMethod.ByLayer, 256);
        public int Saveproxygraphics { get; set; } = 1;

        public event ObjectEventHandler ObjectAppended;
        public event ObjectEventHandler ObjectModified;
        public event ObjectErasedEventHandler ObjectErased;

        internal static DBObject Find(long id) { lock (registry) return registry.TryGetValue(id, out var o) ? o : null; }

        /// <summary>Makes obj resident: gives it an id and handle, sets its owner and raises ObjectAppended.</summary>
        internal ObjectId AddObject(DBObject obj, ObjectId owner)
        {
            if (!obj.ObjectId.IsNull) throw new Runtime.Exception(ErrorStatus.InvalidInput, "eAlreadyInDb");
            long id;
            lock (registry) { id = nextId++; registry[id] = obj; }
            objects[id] = obj;
            obj.ObjectId = new ObjectId(id);
            obj.Database = this;
            obj.OwnerId = owner;
            TransactionManager.TopTransaction?.Created(obj);
            ObjectAppended?.Invoke(this, new ObjectEventArgs(obj));
            return obj.ObjectId;
        }

        /// <summary>Takes an object out of the drawing again (undo of an aborted transaction).</summary>
        internal void RemoveObject(DBObject obj)
        {
            long id = obj.ObjectId.OldId;
            lock (registry) registry.Remove(id);
            objects.Remove(id);
            if (Find(obj.OwnerId.OldId) is IOwnerOfIds owner) owner.RemoveId(obj.ObjectId);
            obj.ObjectId = ObjectId.Null;
            obj.Database = null;
        }

        internal void RaiseModified(DBObject obj) => ObjectModified?.Invoke(this, new ObjectEventArgs(obj));
        internal void RaiseErased(DBObject obj, bool erased) => ObjectErased?.Invoke(this, new ObjectErasedEventArgs(obj, erased));

        internal IEnumerable<DBObject> Objects => objects.Values;

        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            if (TryGetObjectId(objHandle, out var id)) return id;
            throw new Runtime.Exception(ErrorStatus.KeyNotFound, "eUnknownHandle");
        }

        public bool TryGetObjectId(Handle handle, out ObjectId id)
        {
            id = objects.ContainsKey(handle.Value) ? new ObjectId(handle.Value) : ObjectId.Null;
            return !id.IsNull;
        }

        /// <summary>No drawing file format here: a missing file gives eFileNotFound, an existing one eNotImplementedYet.</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            // Never loads a drawing, unlike AutoCAD, which reads the DWG file into this database.
            if (!System.IO.File.Exists(fileName)) throw new Runtime.Exception(ErrorStatus.FileNotFound);
            throw new Runtime.Exception(ErrorStatus.NotImplementedYet, "eNotImplementedYet: no drawing file format in the host stand-in");
        }

        /// <summary>Copies the model space of source into a new (or the named) block definition of this drawing.</summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            // Only non-erased model-space entities are cloned, and preserveSourceDatabase is
            // ignored. AutoCAD's Insert deep-clones the entities together with the layers,
            // linetypes, styles and blocks they refer to.
            var bt = (BlockTable)BlockTableId.Target;
            var btr = bt.Has(blockName) ? (BlockTableRecord)bt[blockName].Target : null;
            if (btr == null) bt.Add(btr = new BlockTableRecord { Name = blockName });
            var srcMs = (BlockTableRecord)dataBase.CurrentSpaceId.Target;
            foreach (ObjectId id in srcMs)
                if (id.Target is Entity e && !e.IsErased) btr.AppendEntity((Entity)e.Clone());
            return btr.ObjectId;
        }

        /// <summary>No linetype file format here: adds an empty record with that name when the drawing lacks it.</summary>
        public void LoadLineTypeFile(string linetypeName, string fileName)
        {
            var lt = (LinetypeTable)LinetypeTableId.Target;
            // No .lin file is read, so the record gets no dash pattern. AutoCAD loads the
            // linetype's definition from the named file.
            if (!lt.Has(linetypeName)) lt.Add(new LinetypeTableRecord { Name = linetypeName });
        }

        protected override void DeleteUnmanagedObject() { }
    }

    public partial class TransactionManager : RXObject
    {
        private readonly List<Transaction> stack = new List<Transaction>();

        internal TransactionManager() { }
        public Transaction TopTransaction => stack.Count == 0 ? null : stack[stack.Count - 1];

        public Transaction StartTransaction() { var t = new Transaction(this); stack.Add(t); return t; }
        public OpenCloseTransaction StartOpenCloseTransaction() { var t = new OpenCloseTransaction(this); stack.Add(t); return t; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);
        /// <summary>
        /// forceOpenOnLockedLayer is ignored and layers are never checked; AutoCAD throws
        /// eOnLockedLayer when an entity on a locked layer is opened for write without it. No
        /// active transaction is required here either.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (id.IsNull) throw new Runtime.Exception(ErrorStatus.NullObjectId);
            var obj = id.Target ?? throw new Runtime.Exception(ErrorStatus.WrongDatabase, "eUnknownHandle");
            if (obj.IsErased && !openErased) throw new Runtime.Exception(ErrorStatus.WasErased);
            if (mode == OpenMode.ForWrite) obj.OpenForWrite();
            return obj;
        }

        /// <summary>
        /// Removes t from anywhere in the stack, so transactions may end in any order here. AutoCAD
        /// requires the top transaction to end first.
        /// </summary>
        internal void End(Transaction t) { stack.Remove(t); }
    }

    /// <summary>Opens objects; Commit raises ObjectModified for what was opened for write, Abort (or Dispose without Commit) undoes the changes.</summary>
    public partial class Transaction : RXObject
    {
        private readonly List<DBObject> created = new List<DBObject>();
        private readonly Dictionary<DBObject, object> opened = new Dictionary<DBObject, object>();
        private readonly Dictionary<DBObject, bool> erasedBefore = new Dictionary<DBObject, bool>();
        private bool ended;

        internal Transaction(TransactionManager manager) { TransactionManager = manager; }

        public TransactionManager TransactionManager { get; }

        public DBObject GetObject(ObjectId id, OpenMode mode) => TransactionManager.GetObject(id, mode, false, false);
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => TransactionManager.GetObject(id, mode, openErased, false);

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (add) { if (!created.Contains(obj)) created.Add(obj); }
            else created.Remove(obj);
        }

        internal void Created(DBObject obj) { if (!created.Contains(obj)) created.Add(obj); }

        internal void Opened(DBObject obj)
        {
            if (!opened.ContainsKey(obj) && !created.Contains(obj)) opened[obj] = obj.Snapshot();
        }

        internal void ErasedChanged(DBObject obj, bool wasErased)
        {
            if (!erasedBefore.ContainsKey(obj)) erasedBefore[obj] = wasErased;
        }

        public void Commit()
        {
            if (ended) return;
            End();
            var parent = TransactionManager.TopTransaction;
            if (parent != null)
            {
                foreach (var o in created) parent.Created(o);
                foreach (var kv in opened) if (!parent.opened.ContainsKey(kv.Key)) parent.opened[kv.Key] = kv.Value;
                foreach (var kv in erasedBefore) parent.ErasedChanged(kv.Key, kv.Value);
                return;
            }
            foreach (var o in created) o.IsWriteEnabled = false;
            foreach (var o in opened.Keys)
            {
                o.IsWriteEnabled = false;
                if (!o.IsErased && o.Database != null) o.Database.RaiseModified(o);
            }
        }

        public void Abort()
        {
            if (ended) return;
            End();
            foreach (var kv in opened) { kv.Key.Restore(kv.Value); kv.Key.IsWriteEnabled = false; }
            foreach (var kv in erasedBefore) kv.Key.IsErased = kv.Value;
            for (int i = created.Count - 1; i >= 0; i--) created[i].Database?.RemoveObject(created[i]);
        }

        private void End() { ended = true; TransactionManager.End(this); }

        protected override void Dispose(bool disposing) { if (!ended) Abort(); }
    }

    public sealed partial class OpenCloseTransaction : Transaction
    {
        internal OpenCloseTransaction(TransactionManager manager) : base(manager) { }
    }

    /// <summary>Container objects (symbol tables, block definitions, dictionaries) that drop an id when the object leaves the drawing.</summary>
    internal interface IOwnerOfIds
    {
        void RemoveId(ObjectId id);
    }

    public partial class DBObjectCollection : DisposableWrapper, IEnumerable<DBObject>
    {
        private readonly List<DBObject> items = new List<DBObject>();
        public DBObjectCollection() { }
        public int Count => items.Count;
        public DBObject this[int index] { get => items[index]; set => items[index] = value; }
        public int Add(DBObject value) { items.Add(value); return items.Count - 1; }
        public void Clear() => items.Clear();
        public IEnumerator<DBObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class ObjectIdCollection : DisposableWrapper, IEnumerable<ObjectId>
    {
        private readonly List<ObjectId> items = new List<ObjectId>();
        public ObjectIdCollection() { }
        public ObjectIdCollection(ObjectId[] ids) { items.AddRange(ids); }
        public int Count => items.Count;
        public IEnumerator<ObjectId> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public static partial class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db) => db.CurrentSpaceId;

        /// <summary>Throws eInvalidInput for names with characters symbol names may not hold.</summary>
        public static void ValidateSymbolName(string name, bool allowVerticalBar)
        {
            if (string.IsNullOrEmpty(name) || name.IndexOfAny("<>/\\\":;?*=`".ToCharArray()) >= 0 || (!allowVerticalBar && name.Contains("|")))
                throw new Runtime.Exception(ErrorStatus.InvalidInput, "eInvalidInput");
        }

    }

    /// <summary>Host services: the working database and file search (in the current and the working directory).</summary>
    public partial class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();
        public static Database WorkingDatabase { get; set; }

        public string FindFile(string fileName, Database database, FindFileHint hint)
        {
            // The database and hint are ignored and only these three folders are tried. AutoCAD
            // searches its support file paths.
            foreach (var dir in new[] { "", Environment.CurrentDirectory, AppDomain.CurrentDomain.BaseDirectory })
            {
                var p = System.IO.Path.Combine(dir, fileName);
                if (System.IO.File.Exists(p)) return System.IO.Path.GetFullPath(p);
            }
            throw new Runtime.Exception(ErrorStatus.FileNotFound);
        }
    }
}
