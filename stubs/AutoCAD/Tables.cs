// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.DatabaseServices: symbol tables, block
// definitions, dictionaries, Xrecords and the ResultBuffer/TypedValue data they carry, all in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// Only some of the DXF group codes are defined here, with the same numbers as in AutoCAD's
    /// DxfCode. AutoCAD's enum defines many more, so a code outside this list has no named member
    /// in this stub.
    /// </summary>
    public enum DxfCode
    {
        Operator = -4,
        Start = 0,
        Text = 1,
        Handle = 5,
        LayerName = 8,
        Real = 40,
        Color = 62,
        Int32 = 90,
        Int64 = 160,
        LayoutName = 410,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataHandle = 1005,
        ExtendedDataReal = 1040,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071,
    }

    public partial struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public short TypeCode { get; }
        public object Value { get; }
        public static bool operator ==(TypedValue a, TypedValue b) => a.TypeCode == b.TypeCode && Equals(a.Value, b.Value);
        public static bool operator !=(TypedValue a, TypedValue b) => !(a == b);
        public override bool Equals(object obj) => obj is TypedValue t && t == this;
        public override int GetHashCode() => TypeCode ^ (Value?.GetHashCode() ?? 0);
        public override string ToString() => "(" + TypeCode + "," + Value + ")";
    }

    public partial class ResultBuffer : DisposableWrapper, IEnumerable
    {
        private readonly List<TypedValue> values = new List<TypedValue>();

        public ResultBuffer() { }
        public ResultBuffer(params TypedValue[] values) { this.values.AddRange(values); }

        public void Add(TypedValue value) => values.Add(value);
        public TypedValue[] AsArray() => values.ToArray();
        public ResultBufferEnumerator GetEnumerator() => new ResultBufferEnumerator(values);
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        public override bool Equals(object obj) => obj is ResultBuffer r && r.values.SequenceEqual(values);
        public override int GetHashCode() => values.Count;
        public override string ToString() => "(" + string.Join(" ", values) + ")";
    }

    public partial class ResultBufferEnumerator : IEnumerator
    {
        private readonly List<TypedValue> values;
        private int index = -1;
        internal ResultBufferEnumerator(List<TypedValue> values) { this.values = values; }
        public TypedValue Current => values[index];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++index < values.Count;
        public void Reset() => index = -1;
    }

    public partial class Xrecord : DBObject
    {
        private ResultBuffer data;
        public Xrecord() { }
        public ResultBuffer Data { get => data == null ? null : new ResultBuffer(data.AsArray()); set => data = value == null ? null : new ResultBuffer(value.AsArray()); }
    }

    public partial struct DBDictionaryEntry
    {
        public string m_key;
        public ObjectId m_value;
        public DBDictionaryEntry(string key, ObjectId value) { m_key = key; m_value = value; }
        public ObjectId Value => m_value;
    }

    /// <summary>Named entries owning other objects; keys compare without case.</summary>
    public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>, IOwnerOfIds
    {
        private List<DBDictionaryEntry> entries = new List<DBDictionaryEntry>();

        public DBDictionary() { }
        public bool Contains(string searchKey) => IndexOf(searchKey) >= 0;
        private int IndexOf(string key) => entries.FindIndex(e => string.Equals(e.m_key, key, StringComparison.OrdinalIgnoreCase));

        public ObjectId GetAt(string entryName)
        {
            int i = IndexOf(entryName);
            if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound);
            return entries[i].m_value;
        }

        /// <summary>Adds (or replaces) the entry; a new object joins this dictionary's drawing.</summary>
        public ObjectId SetAt(string searchKey, DBObject newValue)
        {
            if (newValue.ObjectId.IsNull)
            {
                var db = Database ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "eNoDatabase");
                db.AddObject(newValue, ObjectId);
            }
            var entry = new DBDictionaryEntry(searchKey, newValue.ObjectId);
            int i = IndexOf(searchKey);
            if (i >= 0)
            {
                var old = entries[i].m_value.Target;
                entries[i] = entry;
                if (old != null && old != newValue) old.Erase();
            }
            else entries.Add(entry);
            return newValue.ObjectId;
        }

        public void Remove(ObjectId objectId) => entries.RemoveAll(e => e.m_value == objectId);
        void IOwnerOfIds.RemoveId(ObjectId id) => Remove(id);

        public IEnumerator<DBDictionaryEntry> GetEnumerator() => entries.Where(e => !e.m_value.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        protected override void CopyDeepState() { entries = new List<DBDictionaryEntry>(entries); }
    }

    public abstract partial class SymbolTableRecord : DBObject
    {
        public string Name { get; set; } = "";
    }

    /// <summary>Records by name (without case); enumerates the ObjectIds of records not erased.</summary>
    public abstract partial class SymbolTable : DBObject, IEnumerable<ObjectId>, IOwnerOfIds
    {
        private List<ObjectId> ids = new List<ObjectId>();

        public bool Has(string key) => Find(key) != null;

        private SymbolTableRecord Find(string key) =>
            ids.Select(i => i.Target as SymbolTableRecord).FirstOrDefault(r => r != null && !r.IsErased && string.Equals(r.Name, key, StringComparison.OrdinalIgnoreCase));

        public ObjectId this[string key] => Find(key)?.ObjectId ?? throw new Runtime.Exception(ErrorStatus.KeyNotFound);

        public ObjectId Add(SymbolTableRecord value)
        {
            // A duplicate name fails here with ErrorStatus.DuplicateKey, carrying
            // "eDuplicateRecordName" only as the message text. AutoCAD's SymbolTable.Add reports
            // ErrorStatus.DuplicateRecordName instead, so a catch filtered on that status would
            // not match this stub.
            if (Has(value.Name)) throw new Runtime.Exception(ErrorStatus.DuplicateKey, "eDuplicateRecordName");
            var db = Database ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "eNoDatabase");
            db.AddObject(value, ObjectId);
            ids.Add(value.ObjectId);
            return value.ObjectId;
        }

        /// <summary>The references to this definition that are not erased (nested ones are not looked for).</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity) =>
            new ObjectIdCollection(Database.Objects.OfType<BlockReference>().Where(r => !r.IsErased && r.BlockTableRecord == ObjectId).Select(r => r.ObjectId).ToArray());

        void IOwnerOfIds.RemoveId(ObjectId id) => ids.Remove(id);
        public IEnumerator<ObjectId> GetEnumerator() => ids.Where(i => !i.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        protected override void CopyDeepState() { ids = new List<ObjectId>(ids); }
    }

    public partial class BlockTable : SymbolTable { }
    public partial class LayerTable : SymbolTable { }
    public partial class LinetypeTable : SymbolTable { }
    public partial class TextStyleTable : SymbolTable { }
    public partial class RegAppTable : SymbolTable { }

    /// <summary>A block definition: owns its entities (model space is the one named *Model_Space).</summary>
    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>, IOwnerOfIds
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        private List<ObjectId> ids = new List<ObjectId>();

        public BlockTableRecord() { }

        public Point3d Origin { get; set; }
        public bool IsLayout => Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);

        public ObjectId AppendEntity(Entity entity)
        {
            var db = Database ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "eNoDatabase");
            db.AddObject(entity, ObjectId);
            ids.Add(entity.ObjectId);
            return entity.ObjectId;
        }

        /// <summary>The references to this definition that are not erased (nested ones are not looked for).</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity) =>
            new ObjectIdCollection(Database.Objects.OfType<BlockReference>().Where(r => !r.IsErased && r.BlockTableRecord == ObjectId).Select(r => r.ObjectId).ToArray());

        void IOwnerOfIds.RemoveId(ObjectId id) => ids.Remove(id);
        public IEnumerator<ObjectId> GetEnumerator() => ids.Where(i => !i.IsErased).ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        protected override void CopyDeepState() { ids = new List<ObjectId>(ids); }
    }

    public partial class LayerTableRecord : SymbolTableRecord
    {
        public Color Color { get; set; } = Color.FromColorIndex(ColorMethod.ByAci, 7);
        public ObjectId LinetypeObjectId { get; set; }
        public LineWeight LineWeight { get; set; } = LineWeight.ByLineWeightDefault;
        public Transparency Transparency { get; set; }
        public bool IsFrozen { get; set; }
        public bool IsOff { get; set; }
        public bool IsLocked { get; set; }
        public bool IsHidden { get; set; }
        public bool IsPlottable { get; set; } = true;
        public string Description { get; set; } = "";
    }

    public partial class LinetypeTableRecord : SymbolTableRecord
    {
    }

    public partial class TextStyleTableRecord : SymbolTableRecord
    {
    }

    public partial class RegAppTableRecord : SymbolTableRecord { }

    public partial class ViewTableRecord : SymbolTableRecord
    {
        public ViewTableRecord() { }
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
    }

    public partial class TableStyle : DBObject
    {
        public TableStyle() { }
        public string Name { get; set; } = "";
    }
}
