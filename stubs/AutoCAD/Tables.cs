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
    public enum DxfCode
    {
        Invalid = -9999,
        XDictionary = -6,
        PReactors = -5,
        Operator = -4,
        XDataStart = -3,
        FirstEntityId = -2,
        HeaderId = -2,
        End = -1,
        Start = 0,
        Text = 1,
        XRefPath = 1,
        ShapeName = 2,
        BlockName = 2,
        AttributeTag = 2,
        SymbolTableName = 2,
        MlineStyleName = 2,
        SymbolTableRecordName = 2,
        AttributePrompt = 3,
        DimStyleName = 3,
        LinetypeProse = 3,
        TextFontFile = 3,
        Description = 3,
        DimPostString = 3,
        TextBigFontFile = 4,
        DimensionAlternativePrefixSuffix = 4,
        CLShapeName = 4,
        SymbolTableRecordComments = 4,
        Handle = 5,
        DimensionBlock = 5,
        LinetypeName = 6,
        DimBlk1 = 6,
        TextStyleName = 7,
        DimBlk2 = 7,
        LayerName = 8,
        CLShapeText = 9,
        XCoordinate = 10,
        YCoordinate = 20,
        ZCoordinate = 30,
        Elevation = 38,
        Thickness = 39,
        Real = 40,
        TxtSize = 40,
        ViewportHeight = 40,
        TxtStyleXScale = 41,
        ViewWidth = 41,
        ViewportAspect = 41,
        TxtStylePSize = 42,
        ViewLensLength = 42,
        ViewFrontClip = 43,
        ViewBackClip = 44,
        ShapeXOffset = 44,
        ShapeYOffset = 45,
        ViewHeight = 45,
        ShapeScale = 46,
        PixelScale = 47,
        LinetypeScale = 48,
        DashLength = 49,
        MlineOffset = 49,
        LinetypeElement = 49,
        Angle = 50,
        ViewportSnapAngle = 50,
        ViewportTwist = 51,
        Visibility = 60,
        LayerLinetype = 61,
        Color = 62,
        HasSubentities = 66,
        ViewportVisibility = 67,
        ViewportActive = 68,
        ViewportNumber = 69,
        Int16 = 70,
        ViewMode = 71,
        TxtStyleFlags = 71,
        RegAppFlags = 71,
        CircleSides = 72,
        LinetypeAlign = 72,
        ViewportZoom = 73,
        LinetypePdc = 73,
        ViewportIcon = 74,
        ViewportSnap = 75,
        ViewportGrid = 76,
        ViewportSnapStyle = 77,
        ViewportSnapPair = 78,
        Int32 = 90,
        Subclass = 100,
        EmbeddedObjectStart = 101,
        ControlString = 102,
        DimVarHandle = 105,
        UcsOrg = 110,
        UcsOrientationX = 111,
        UcsOrientationY = 112,
        XReal = 140,
        ViewBrightness = 141,
        ViewContrast = 142,
        Int64 = 160,
        XInt16 = 170,
        NormalX = 210,
        NormalY = 220,
        NormalZ = 230,
        XXInt16 = 270,
        Int8 = 280,
        RenderMode = 281,
        Bool = 290,
        XTextString = 300,
        BinaryChunk = 310,
        ArbitraryHandle = 320,
        SoftPointerId = 330,
        HardPointerId = 340,
        SoftOwnershipId = 350,
        HardOwnershipId = 360,
        LineWeight = 370,
        PlotStyleNameType = 380,
        PlotStyleNameId = 390,
        ExtendedInt16 = 400,
        LayoutName = 410,
        ColorRgb = 420,
        ColorName = 430,
        Alpha = 440,
        GradientObjType = 450,
        GradientPatType = 451,
        GradientTintType = 452,
        GradientColCount = 453,
        GradientAngle = 460,
        GradientShift = 461,
        GradientTintVal = 462,
        GradientColVal = 463,
        GradientName = 470,
        Comment = 999,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003,
        ExtendedDataBinaryChunk = 1004,
        ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010,
        ExtendedDataWorldXCoordinate = 1011,
        ExtendedDataWorldXDisp = 1012,
        ExtendedDataWorldXDir = 1013,
        ExtendedDataYCoordinate = 1020,
        ExtendedDataWorldYCoordinate = 1021,
        ExtendedDataWorldYDisp = 1022,
        ExtendedDataWorldYDir = 1023,
        ExtendedDataZCoordinate = 1030,
        ExtendedDataWorldZCoordinate = 1031,
        ExtendedDataWorldZDisp = 1032,
        ExtendedDataWorldZDir = 1033,
        ExtendedDataReal = 1040,
        ExtendedDataDist = 1041,
        ExtendedDataScale = 1042,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071,
    }

    public partial struct TypedValue
    {
        public TypedValue(int typeCode, object value) { TypeCode = (short)typeCode; Value = value; }
        public TypedValue(int typeCode) : this(typeCode, null) { }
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
        public void Add(object value) => values.Add((TypedValue)value);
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
        public string Key => m_key;
        public ObjectId Value => m_value;
    }

    /// <summary>Named entries owning other objects; keys compare without case.</summary>
    public partial class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>, IOwnerOfIds
    {
        private List<DBDictionaryEntry> entries = new List<DBDictionaryEntry>();

        public DBDictionary() { }

        public int Count => entries.Count;
        public bool Contains(string searchKey) => IndexOf(searchKey) >= 0;
        public bool Contains(ObjectId id) => entries.Any(e => e.m_value == id);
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

        public ObjectId Remove(string key)
        {
            int i = IndexOf(key);
            if (i < 0) throw new Runtime.Exception(ErrorStatus.KeyNotFound);
            var id = entries[i].m_value;
            entries.RemoveAt(i);
            return id;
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
        public bool Has(ObjectId id) => ids.Contains(id) && !id.IsErased;

        private SymbolTableRecord Find(string key) =>
            ids.Select(i => i.Target as SymbolTableRecord).FirstOrDefault(r => r != null && !r.IsErased && string.Equals(r.Name, key, StringComparison.OrdinalIgnoreCase));

        public ObjectId this[string key] => Find(key)?.ObjectId ?? throw new Runtime.Exception(ErrorStatus.KeyNotFound);

        public ObjectId Add(SymbolTableRecord value)
        {
            if (Has(value.Name)) throw new Runtime.Exception(ErrorStatus.DuplicateKey, "eDuplicateRecordName");
            var db = Database ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "eNoDatabase");
            db.AddObject(value, ObjectId);
            ids.Add(value.ObjectId);
            return value.ObjectId;
        }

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
    public partial class DimStyleTable : SymbolTable { }
    public partial class ViewTable : SymbolTable { }

    /// <summary>A block definition: owns its entities (model space is the one named *Model_Space).</summary>
    public partial class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>, IOwnerOfIds
    {
        public const string ModelSpace = "*Model_Space";
        public const string PaperSpace = "*Paper_Space";
        private List<ObjectId> ids = new List<ObjectId>();

        public BlockTableRecord() { }

        public Point3d Origin { get; set; }
        public string Comments { get; set; } = "";
        public bool IsLayout => Name.StartsWith("*Model_Space", StringComparison.OrdinalIgnoreCase) || Name.StartsWith("*Paper_Space", StringComparison.OrdinalIgnoreCase);

        public ObjectId AppendEntity(Entity entity)
        {
            var db = Database ?? throw new Runtime.Exception(ErrorStatus.InvalidInput, "eNoDatabase");
            db.AddObject(entity, ObjectId);
            ids.Add(entity.ObjectId);
            return entity.ObjectId;
        }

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
        public string AsciiDescription { get; set; } = "";
        public string Comments { get => AsciiDescription; set => AsciiDescription = value; }
    }

    public partial class TextStyleTableRecord : SymbolTableRecord
    {
        public double TextSize { get; set; }
        public string FileName { get; set; } = "txt";
        public double XScale { get; set; } = 1;
    }

    public partial class RegAppTableRecord : SymbolTableRecord { }
    public partial class DimStyleTableRecord : SymbolTableRecord { }

    public partial class ViewTableRecord : SymbolTableRecord
    {
        public ViewTableRecord() { }
        public Point2d CenterPoint { get; set; }
        public double Height { get; set; }
        public double Width { get; set; }
        public Point3d Target { get; set; }
    }

    public partial class TableStyle : DBObject
    {
        public TableStyle() { }
        public string Name { get; set; } = "";
    }
}
