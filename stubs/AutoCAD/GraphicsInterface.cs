// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.GraphicsInterface: no renderer; a WorldDraw
// records what is drawn into it (Geometry.Recorded) and the transient manager keeps the list of transients.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.GraphicsInterface
{
    public abstract partial class Drawable : RXObject
    {
        protected Drawable() { }
        protected internal Drawable(IntPtr unmanagedObject, bool autoDelete) : base(unmanagedObject, autoDelete) { }

        /// <summary>Draws the object into wd; returns true when nothing view-dependent is left to draw.</summary>
        public bool WorldDraw(WorldDraw wd)
        {
            var previous = wd.Geometry.Current;
            wd.Geometry.Current = this;
            try { return SubWorldDraw(wd); }
            finally { wd.Geometry.Current = previous; }
        }

        protected virtual bool SubWorldDraw(WorldDraw wd) => true;
    }

    /// <summary>One drawing call: its kind (Polyline or Text), its points, the colour then set and the object that drew it.</summary>
    public partial class DrawnPrimitive
    {
        public string Kind { get; internal set; }
        public Point3d[] Points { get; internal set; }
        public double Radius { get; internal set; }
        public string Text { get; internal set; }
        public EntityColor Color { get; internal set; }
        public Drawable Source { get; internal set; }
    }

    public partial class SubEntityTraits
    {
        public EntityColor TrueColor { get; set; } = new EntityColor(ColorMethod.ByLayer, 0);
    }

    public partial class WorldGeometry
    {
        private readonly WorldDraw owner;
        private Extents3d extents;

        internal WorldGeometry(WorldDraw owner) { this.owner = owner; }

        public List<DrawnPrimitive> Recorded { get; } = new List<DrawnPrimitive>();
        internal bool HasPoints { get; private set; }
        internal Extents3d Extents => extents;

        /// <summary>The object currently drawing (set while a Drawable draws itself).</summary>
        internal Drawable Current { get; set; }

        internal void Record(string kind, IEnumerable<Point3d> points, double radius = 0, string text = null)
        {
            var pts = points.ToArray();
            foreach (var p in pts) { extents.AddPoint(p); HasPoints = true; }
            Recorded.Add(new DrawnPrimitive { Kind = kind, Points = pts, Radius = radius, Text = text, Color = owner.SubEntityTraits.TrueColor, Source = Current });
        }

        public bool Polyline(Point3dCollection points, Vector3d normal, IntPtr subEntityMarker) { Record("Polyline", points.Cast<Point3d>()); return false; }
        public bool WorldLine(Point3d startPoint, Point3d endPoint) { Record("Polyline", new[] { startPoint, endPoint }); return false; }

        public bool Text(Point3d position, Vector3d normal, Vector3d direction, double height, double width, double oblique, string message)
        {
            Record("Text", new[] { position }, height, message);
            return false;
        }
    }

    /// <summary>A drawing context; the host makes one for each regeneration or jig drag and reads Geometry.Recorded afterwards.</summary>
    public partial class WorldDraw
    {
        public WorldDraw() { Geometry = new WorldGeometry(this); }
        public WorldGeometry Geometry { get; }
        public SubEntityTraits SubEntityTraits { get; } = new SubEntityTraits();
        public bool RegenAbort { get; set; }
    }

    public enum TransientDrawingMode
    {
        Main = 3,
    }

    /// <summary>Keeps the transients added to the view (nothing is displayed).</summary>
    public partial class TransientManager
    {
        public static TransientManager CurrentTransientManager { get; } = new TransientManager();
        public List<Drawable> Transients { get; } = new List<Drawable>();

        public bool AddTransient(Drawable drawable, TransientDrawingMode mode, int subDrawingMode, IntegerCollection viewportNumbers)
        {
            if (Transients.Contains(drawable)) return false;
            Transients.Add(drawable);
            return true;
        }

        public bool EraseTransient(Drawable drawable, IntegerCollection viewportNumbers) => Transients.Remove(drawable);
    }
}
