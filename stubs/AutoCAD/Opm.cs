// Stand-in of the host's property-palette (OPM) interfaces and property manager, namespace Brimerix.OPM. The manager
// keeps the properties added for each runtime class; PropertyManager.GetValue/SetValue do what the palette does when
// it shows or edits one property of an entity (no COM: the palette's object is an OpmObject carrying the handle).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Brimerix.OPM
{
    public partial interface IDynamicProperty2
    {
        void GetGUID(out Guid propGUID);
        void GetDisplayName(out string szName);
        void IsPropertyEnabled(object pUnk, out int bEnabled);
        void IsPropertyReadOnly(out int bReadonly);
        void GetDescription(out string szName);
        void GetCurrentValueName(out string szName);
        void GetCurrentValueType(out ushort varType);
        void GetCurrentValueData(object pUnk, ref object pVarData);
        void SetCurrentValueData(object pUnk, object varData);
        void Connect(object pSink);
        void Disconnect();
    }

    public partial interface IDynamicPropertyNotify2
    {
    }

    public partial interface IDynamicEnumProperty
    {
        void GetNumPropertyValues(out long numValues);
        void GetPropValueName(long index, out string valueName);
        void GetPropValueData(long index, ref object varData);
    }

    public partial interface ICategorizeProperties
    {
        void MapPropertyToCategory(int DispId, out int CategoryId);
        void GetCategoryName(int CategoryId, uint lcid, out string name);
    }

    public partial interface IPropertyManager2
    {
        void AddProperty(object pDynamicProperty);
        void RemoveProperty(object pDynamicProperty);
    }

    /// <summary>What the palette hands a property as pUnk: the selected object, with its handle as hex text.</summary>
    public partial class OpmObject
    {
        public OpmObject(ObjectId id) { ObjectId = id; }
        public ObjectId ObjectId { get; }
        public string Handle => ObjectId.Handle.ToString();
    }

    /// <summary>The properties added for one runtime class.</summary>
    public partial class PropertyManager : IPropertyManager2
    {
        private static readonly Dictionary<RXClass, PropertyManager> managers = new Dictionary<RXClass, PropertyManager>();
        private readonly List<object> properties = new List<object>();

        private PropertyManager() { }
        public IReadOnlyList<object> Properties => properties;

        internal static PropertyManager For(RXClass rxClass)
        {
            lock (managers)
            {
                if (!managers.TryGetValue(rxClass, out var m)) managers[rxClass] = m = new PropertyManager();
                return m;
            }
        }

        public void AddProperty(object pDynamicProperty) { if (!properties.Contains(pDynamicProperty)) properties.Add(pDynamicProperty); }
        public void RemoveProperty(object pDynamicProperty) => properties.Remove(pDynamicProperty);

        /// <summary>The properties the palette lists for an object: those of its class and of its base classes.</summary>
        public static List<IDynamicProperty2> PropertiesOf(ObjectId id)
        {
            var res = new List<IDynamicProperty2>();
            var target = id.ObjectClass;
            lock (managers)
                foreach (var kv in managers)
                    if (target != null && target.IsDerivedFrom(kv.Key)) res.AddRange(kv.Value.properties.OfType<IDynamicProperty2>());
            return res;
        }

        /// <summary>The property of the object named by its class name or its display name.</summary>
        public static IDynamicProperty2 Find(ObjectId id, string name) =>
            PropertiesOf(id).FirstOrDefault(p => string.Equals(p.GetType().Name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(DisplayName(p), name, StringComparison.OrdinalIgnoreCase))
            ?? throw new ArgumentException("No property " + name + " for this object.", nameof(name));

        private static string DisplayName(IDynamicProperty2 p) { p.GetDisplayName(out string n); return n; }

        /// <summary>Reads a property as the palette does when it shows the object.</summary>
        public static object GetValue(ObjectId id, string name)
        {
            object value = null;
            Find(id, name).GetCurrentValueData(new OpmObject(id), ref value);
            return value;
        }

        /// <summary>Writes a property as the palette does after an edit, then ends the palette's operation (OPM_CHGPROP).</summary>
        public static void SetValue(ObjectId id, string name, object value)
        {
            var p = Find(id, name);
            p.SetCurrentValueData(new OpmObject(id), value);
            Application.DocumentManager.MdiActiveDocument?.OnModelessOperationEnded("OPM_CHGPROP");
        }
    }

    public static partial class xOPM
    {
        public static object xGET_OPMPROPERTY_MANAGER(RXClass pAcRxClass) => PropertyManager.For(pAcRxClass);
    }
}
