// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.Runtime: the real attributes, wrappers and runtime classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Autodesk.AutoCAD.Runtime
{
    [Flags]
    public enum CommandFlags
    {
        UsePickSet = 2,
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public CommandMethodAttribute(string globalName, CommandFlags flags) { GlobalName = globalName; Flags = flags; }
        public string GlobalName { get; }
        /// <summary>
        /// No constructor sets GroupName, so it is always null in this stub, unlike AutoCAD, whose
        /// CommandMethodAttribute has constructors that take a group name.
        /// </summary>
        public string GroupName { get; }
        public CommandFlags Flags { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public partial class LispFunctionAttribute : Attribute
    {
        public LispFunctionAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public partial class ExtensionApplicationAttribute : Attribute
    {
        public ExtensionApplicationAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public partial class CommandClassAttribute : Attribute
    {
        public CommandClassAttribute(Type type) { Type = type; }
        public Type Type { get; }
    }

    /// <summary>Names the runtime class that a managed wrapper type stands for.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public partial class WrapperAttribute : Attribute
    {
        public WrapperAttribute(string wrappedClass) { WrappedClass = wrappedClass; }
        public string WrappedClass { get; }
    }

    public partial interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    public enum LispDataType
    {
        Double = 5001,
        Int16 = 5003,
        Text = 5005,
    }

    public enum ErrorStatus
    {
        NotImplementedYet = 3,
        NotApplicable = 4,
        InvalidInput = 5,
        KeyNotFound = 54,
        DuplicateKey = 58,
        WasErased = 70,
        NullObjectId = 72,
        WrongDatabase = 94,
        FileNotFound = 110,
        InvalidOffset = 216,
    }

    public partial class Exception : System.Exception
    {
        public Exception(ErrorStatus errorStatus) : base("e" + errorStatus) { }
        public Exception(ErrorStatus errorStatus, string message) : base(message) { }
    }

    /// <summary>
    /// A managed object that stands for a native one. In this stand-in the native side is the
    /// engine replacement: UnmanagedObject is whatever handle it gave the constructor, and for
    /// objects made on the managed side (new Polyline(), new Color ...) it is a GCHandle to the
    /// wrapper itself, so GCHandle.FromIntPtr(ptr).Target gives the wrapper back.
    /// </summary>
    public abstract partial class DisposableWrapper : MarshalByRefObject, IDisposable
    {
        private IntPtr unmanagedObject;
        private GCHandle selfHandle;

        protected DisposableWrapper() { }

        protected DisposableWrapper(IntPtr unmanagedObject, bool autoDelete)
        {
            this.unmanagedObject = unmanagedObject;
            AutoDelete = autoDelete;
        }

        public IntPtr UnmanagedObject
        {
            get
            {
                if (unmanagedObject == IntPtr.Zero && !IsDisposed)
                {
                    selfHandle = GCHandle.Alloc(this);
                    unmanagedObject = GCHandle.ToIntPtr(selfHandle);
                }
                return unmanagedObject;
            }
        }

        public bool AutoDelete { get; protected set; }
        public bool IsDisposed { get; private set; }

        /// <summary>The wrapper a handle from UnmanagedObject stands for (managed-side objects only).</summary>
        public static DisposableWrapper FromUnmanagedObject(IntPtr unmanagedObject) =>
            GCHandle.FromIntPtr(unmanagedObject).Target as DisposableWrapper;

        /// <summary>After a MemberwiseClone: a managed-side copy gets its own handle (an engine handle stays shared).</summary>
        internal void ResetWrapper()
        {
            if (selfHandle.IsAllocated || unmanagedObject == IntPtr.Zero) { selfHandle = default(GCHandle); unmanagedObject = IntPtr.Zero; }
            IsDisposed = false;
        }

        protected virtual void DeleteUnmanagedObject() { }

        public void Dispose()
        {
            if (IsDisposed) return;
            Dispose(true);
            IsDisposed = true;
            if (selfHandle.IsAllocated) { selfHandle.Free(); unmanagedObject = IntPtr.Zero; }
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (AutoDelete && !selfHandle.IsAllocated) DeleteUnmanagedObject();
        }
    }

    public partial class RXObject : DisposableWrapper
    {
        protected RXObject() { }
        protected internal RXObject(IntPtr unmanagedObject, bool autoDelete) : base(unmanagedObject, autoDelete) { }

        public static RXClass GetClass(Type type) => RXClass.For(type);
    }

    /// <summary>Runtime class of a managed type: stand-in types are named AcDb + type name, wrapped types by their [Wrapper] name.</summary>
    public sealed partial class RXClass : RXObject
    {
        private static readonly Dictionary<Type, RXClass> classes = new Dictionary<Type, RXClass>();
        private static readonly Dictionary<Type, string> dxfNames = new Dictionary<Type, string>
        {
            { typeof(DatabaseServices.Polyline), "LWPOLYLINE" },
            { typeof(DatabaseServices.Polyline2d), "POLYLINE" },
            { typeof(DatabaseServices.Polyline3d), "POLYLINE" },
            { typeof(DatabaseServices.Line), "LINE" },
            { typeof(DatabaseServices.Arc), "ARC" },
            { typeof(DatabaseServices.Circle), "CIRCLE" },
            { typeof(DatabaseServices.BlockReference), "INSERT" },
            { typeof(DatabaseServices.MText), "MTEXT" },
            { typeof(DatabaseServices.DBText), "TEXT" },
            { typeof(DatabaseServices.Dimension), "DIMENSION" },
            { typeof(DatabaseServices.Xrecord), "XRECORD" },
            { typeof(DatabaseServices.DBDictionary), "DICTIONARY" },
        };

        private RXClass(Type type)
        {
            Type = type;
            var wrapper = type.GetCustomAttribute<WrapperAttribute>(false);
            // Names made as "AcDb" plus the type name differ from the host's for some types.
            // DBText gives AcDbDBText where AutoCAD has AcDbText, Polyline2d gives AcDbPolyline2d
            // instead of AcDb2dPolyline, Polyline3d gives AcDbPolyline3d instead of
            // AcDb3dPolyline, and DBDictionary gives AcDbDBDictionary instead of AcDbDictionary.
            Name = wrapper != null ? wrapper.WrappedClass : (type.Assembly == typeof(RXClass).Assembly ? "AcDb" + type.Name : type.Name);
            DxfName = dxfNames.TryGetValue(type, out var dxf) ? dxf : Name.ToUpperInvariant();
        }

        internal Type Type { get; }
        public string Name { get; }
        public string DxfName { get; }
        public bool IsDerivedFrom(RXClass other) => other != null && other.Type.IsAssignableFrom(Type);

        internal static RXClass For(Type type)
        {
            lock (classes)
            {
                if (!classes.TryGetValue(type, out var c)) classes[type] = c = new RXClass(type);
                return c;
            }
        }

        /// <summary>The class with that name among the stand-in types and the loaded assemblies' [Wrapper] types, or null.</summary>
        internal static RXClass ByName(string name)
        {
            var found = Search(name, AppDomain.CurrentDomain.GetAssemblies());
            if (found != null) return found;
            // the plug-in's own references may not be loaded yet
            var more = new List<Assembly>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.GlobalAssemblyCache))
                foreach (var r in asm.GetReferencedAssemblies())
                    try { more.Add(Assembly.Load(r)); } catch { }
            return Search(name, more.Where(a => !a.GlobalAssemblyCache));
        }

        private static RXClass Search(string name, IEnumerable<Assembly> assemblies)
        {
            foreach (var asm in assemblies)
            {
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                catch { continue; }
                foreach (var t in types)
                {
                    if (asm == typeof(RXClass).Assembly ? typeof(RXObject).IsAssignableFrom(t) && "AcDb" + t.Name == name
                                                        : t.GetCustomAttribute<WrapperAttribute>(false)?.WrappedClass == name)
                        return For(t);
                }
            }
            return null;
        }

        public override string ToString() => Name;
    }

    public partial class Dictionary
    {
        public object At(string name) => RXClass.ByName(name);
    }

    public static partial class SystemObjects
    {
        public static Dictionary ClassDictionary { get; } = new Dictionary();
    }
}
