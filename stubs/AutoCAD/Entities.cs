// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.DatabaseServices: the non-curve entities
// (BlockReference, text, dimensions); they keep their properties and move with TransformBy.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public partial struct Scale3d
    {
        public Scale3d(double factor) : this(factor, factor, factor) { }
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>An insert of a block definition at a position, rotation (about Z) and scale.</summary>
    public partial class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord) { Position = position; BlockTableRecord = blockTableRecord; }

        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; set; }
        public double Rotation { get; set; }
        public Scale3d ScaleFactors { get; set; } = new Scale3d(1);

        /// <summary>Block coordinates to world coordinates (origin of the definition to Position).</summary>
        public Matrix3d BlockTransform
        {
            get
            {
                var origin = (BlockTableRecord.Target as BlockTableRecord)?.Origin ?? Point3d.Origin;
                var s = ScaleFactors;
                var scale = new Matrix3d(new double[] { s.X, 0, 0, 0, 0, s.Y, 0, 0, 0, 0, s.Z, 0, 0, 0, 0, 1 });
                return Matrix3d.Displacement(Position.GetAsVector()) * Matrix3d.Rotation(Rotation, Vector3d.ZAxis, Point3d.Origin) * scale * Matrix3d.Displacement(-origin.GetAsVector());
            }
        }

        /// <summary>
        /// The stub takes the new rotation and one uniform scale factor from the image of the X
        /// axis alone, so a change of the block's normal is lost, unlike AutoCAD, which also
        /// updates Normal.
        /// </summary>
        public override void TransformBy(Matrix3d transform)
        {
            var x = new Vector3d(1, 0, 0).TransformBy(transform);
            double k = x.Length;
            Position = Position.TransformBy(transform);
            Rotation += Math.Atan2(x.Y, x.X);
            ScaleFactors = new Scale3d(ScaleFactors.X * k, ScaleFactors.Y * k, ScaleFactors.Z * k);
        }

        private IEnumerable<Entity> Members() =>
            BlockTableRecord.Target is BlockTableRecord b ? b.Cast<ObjectId>().Select(i => i.Target).OfType<Entity>().Where(e => !e.IsErased) : Enumerable.Empty<Entity>();

        protected override bool SubWorldDraw(WorldDraw wd)
        {
            var m = BlockTransform;
            foreach (var e in Members()) e.GetTransformedCopy(m).WorldDraw(wd);
            return true;
        }

        internal override List<Segment> Pieces()
        {
            var res = new List<Segment>();
            var m = BlockTransform;
            foreach (var e in Members()) res.AddRange(e.GetTransformedCopy(m).Pieces());
            return res;
        }
    }

    public partial class MText : Entity
    {
        public MText() { }
        public string Contents { get; set; } = "";
        public double TextHeight { get; set; } = 2.5;
        public double Width { get; set; }
        public double Rotation { get; set; }
        public Point3d Location { get; set; }

        public override void TransformBy(Matrix3d transform)
        {
            var x = new Vector3d(1, 0, 0).TransformBy(transform);
            Location = Location.TransformBy(transform);
            TextHeight *= x.Length; Width *= x.Length;
            Rotation += Math.Atan2(x.Y, x.X);
        }

        protected override bool SubWorldDraw(WorldDraw wd)
        {
            wd.SubEntityTraits.TrueColor = Color.EntityColor;
            wd.Geometry.Text(Location, Vector3d.ZAxis, new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0), TextHeight, 1, 0, Contents);
            return true;
        }
    }

    public partial class DBText : Entity
    {
        public DBText() { }
        public string TextString { get; set; } = "";
        public double Height { get; set; } = 2.5;
        public double Rotation { get; set; }
        public Point3d Position { get; set; }

        public override void TransformBy(Matrix3d transform)
        {
            var x = new Vector3d(1, 0, 0).TransformBy(transform);
            Position = Position.TransformBy(transform);
            Height *= x.Length;
            Rotation += Math.Atan2(x.Y, x.X);
        }

        protected override bool SubWorldDraw(WorldDraw wd)
        {
            wd.SubEntityTraits.TrueColor = Color.EntityColor;
            wd.Geometry.Text(Position, Vector3d.ZAxis, new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0), Height, 1, 0, TextString);
            return true;
        }
    }

    /// <summary>A dimension: measured between two points, drawn as its line and text.</summary>
    public abstract partial class Dimension : Entity
    {
        public double Dimtxt { get; set; } = 2.5;
        public double Dimscale { get; set; } = 1;
        public string DimensionText { get; set; } = "";
        public Point3d TextPosition { get; set; }
        public abstract double Measurement { get; }
    }

    public partial class AlignedDimension : Dimension
    {
        /// <summary>
        /// The dimensionStyle argument is ignored in this stub, whereas AutoCAD's constructor
        /// applies that dimension style to the new dimension.
        /// </summary>
        public AlignedDimension(Point3d xLine1Point, Point3d xLine2Point, Point3d dimensionLinePoint, string dimensionText, ObjectId dimensionStyle)
        {
            XLine1Point = xLine1Point; XLine2Point = xLine2Point; DimLinePoint = dimensionLinePoint; DimensionText = dimensionText;
        }

        public Point3d XLine1Point { get; set; }
        public Point3d XLine2Point { get; set; }
        public Point3d DimLinePoint { get; set; }
        public override double Measurement => XLine1Point.DistanceTo(XLine2Point);

        public override void TransformBy(Matrix3d transform)
        {
            double k = new Vector3d(1, 0, 0).TransformBy(transform).Length;
            XLine1Point = XLine1Point.TransformBy(transform); XLine2Point = XLine2Point.TransformBy(transform);
            DimLinePoint = DimLinePoint.TransformBy(transform); TextPosition = TextPosition.TransformBy(transform);
            Dimscale *= k;
        }

        protected override bool SubWorldDraw(WorldDraw wd)
        {
            wd.SubEntityTraits.TrueColor = Color.EntityColor;
            wd.Geometry.WorldLine(XLine1Point, XLine2Point);
            // This stub draws only a line between the two extension-line points and the text at
            // DimLinePoint, where AutoCAD draws the dimension line, extension lines and
            // arrowheads; measured text here uses the fixed format "0.##" rather than the style's
            // precision.
            wd.Geometry.Text(DimLinePoint, Vector3d.ZAxis, XLine2Point - XLine1Point, Dimtxt * Dimscale, 1, 0, string.IsNullOrEmpty(DimensionText) ? Measurement.ToString("0.##") : DimensionText);
            return true;
        }
    }

    public partial class RotatedDimension : AlignedDimension
    {
        public RotatedDimension(double rotation, Point3d xLine1Point, Point3d xLine2Point, Point3d dimensionLinePoint, string dimensionText, ObjectId dimensionStyle)
            : base(xLine1Point, xLine2Point, dimensionLinePoint, dimensionText, dimensionStyle) { Rotation = rotation; }

        public double Rotation { get; set; }
        public override double Measurement => Math.Abs((XLine2Point - XLine1Point).DotProduct(new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0)));
    }
}
