// Stand-in of the host's (AutoCAD's) .NET API, namespace Autodesk.AutoCAD.Colors: colours with the real 256-entry index palette.
using System;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.Colors
{
    /// <summary>
    /// Only four colour methods are defined in this stub, with the host's values; the host's enum
    /// has more, such as ByPen and None.
    /// </summary>
    public enum ColorMethod : byte
    {
        ByLayer = 0xC0,
        ByBlock = 0xC1,
        ByColor = 0xC2,
        ByAci = 0xC3,
    }

    public partial struct EntityColor
    {
        private static readonly int[] palette = BuildPalette();

        /// <summary>The raw value: colour method in the high byte, then red, green, blue (or the index in the low bytes); a value
        /// without a method (as LookUpRgb gives) is red, green, blue.</summary>
        public EntityColor(int value) { TrueColor = (value >> 24) == 0 ? ((int)ColorMethod.ByColor << 24) | value : value; }
        public EntityColor(ColorMethod method, short value) { TrueColor = ((int)method << 24) | (value & 0xFFFF); }
        public EntityColor(byte red, byte green, byte blue) { TrueColor = ((int)ColorMethod.ByColor << 24) | (red << 16) | (green << 8) | blue; }

        public int TrueColor { get; }
        public ColorMethod ColorMethod => (ColorMethod)((TrueColor >> 24) & 0xFF);
        public short ColorIndex => ColorMethod == ColorMethod.ByLayer ? (short)256 : ColorMethod == ColorMethod.ByBlock ? (short)0
                                 : ColorMethod == ColorMethod.ByColor ? LookUpAci(Red, Green, Blue) : (short)(TrueColor & 0xFFFF);
        public byte Red => ColorMethod == ColorMethod.ByColor ? (byte)(TrueColor >> 16) : (byte)(LookUpRgb((byte)ColorIndex) >> 16);
        public byte Green => ColorMethod == ColorMethod.ByColor ? (byte)(TrueColor >> 8) : (byte)(LookUpRgb((byte)ColorIndex) >> 8);
        public byte Blue => ColorMethod == ColorMethod.ByColor ? (byte)TrueColor : (byte)LookUpRgb((byte)ColorIndex);
        public bool IsByAci => ColorMethod == ColorMethod.ByAci;
        public bool IsByLayer => ColorMethod == ColorMethod.ByLayer;
        public bool IsByBlock => ColorMethod == ColorMethod.ByBlock;
        public bool IsByColor => ColorMethod == ColorMethod.ByColor;

        /// <summary>RGB of a colour index as 0x00RRGGBB.</summary>
        public static int LookUpRgb(byte colorIndex) => palette[colorIndex];

        /// <summary>The colour index (1..255) nearest to the RGB value.</summary>
        public static byte LookUpAci(byte red, byte green, byte blue)
        {
            int best = 1; long bestD = long.MaxValue;
            for (int i = 1; i < 256; i++)
            {
                int c = palette[i];
                long dr = ((c >> 16) & 0xFF) - red, dg = ((c >> 8) & 0xFF) - green, db = (c & 0xFF) - blue;
                long d = dr * dr + dg * dg + db * db;
                if (d < bestD) { bestD = d; best = i; }
            }
            return (byte)best;
        }

        private static int[] BuildPalette()
        {
            var p = new int[256];
            int[] fixedColors = { 0x000000, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x414141, 0x808080 };
            for (int i = 0; i < 10; i++) p[i] = fixedColors[i];
            double[] values = { 255, 165, 127, 76, 38 };
            for (int i = 10; i < 250; i++)
            {
                double hue = (i - 10) / 10 * 15.0;
                double x = 1 - Math.Abs(hue / 60 % 2 - 1);
                double r, g, b;
                switch ((int)(hue / 60))
                {
                    case 0: r = 1; g = x; b = 0; break;
                    case 1: r = x; g = 1; b = 0; break;
                    case 2: r = 0; g = 1; b = x; break;
                    case 3: r = 0; g = x; b = 1; break;
                    case 4: r = x; g = 0; b = 1; break;
                    default: r = 1; g = 0; b = x; break;
                }
                double v = values[(i % 10) / 2];
                bool pale = i % 2 == 1;
                int ch(double f) => (int)Math.Floor(v * (pale ? 0.5 + 0.5 * f : f));
                p[i] = (ch(r) << 16) | (ch(g) << 8) | ch(b);
            }
            int[] grays = { 51, 91, 132, 173, 214, 255 };
            for (int i = 250; i < 256; i++) p[i] = grays[i - 250] * 0x010101;
            return p;
        }
    }

    public sealed partial class Color : DisposableWrapper
    {
        public Color() : this(new EntityColor(ColorMethod.ByLayer, 0)) { }
        private Color(EntityColor entityColor) { EntityColor = entityColor; }

        public EntityColor EntityColor { get; }
        public short ColorIndex => EntityColor.ColorIndex;
        public byte Red => EntityColor.Red;
        public byte Green => EntityColor.Green;
        public byte Blue => EntityColor.Blue;
        public bool IsByAci => EntityColor.IsByAci;
        public bool IsByLayer => EntityColor.IsByLayer;
        public bool IsByBlock => EntityColor.IsByBlock;
        public bool IsByColor => EntityColor.IsByColor;

        public static Color FromColorIndex(ColorMethod colorMethod, short colorIndex) =>
            new Color(colorMethod == ColorMethod.ByLayer || colorMethod == ColorMethod.ByBlock ? new EntityColor(colorMethod, 0) : new EntityColor(colorMethod, colorIndex));
        public static Color FromRgb(byte red, byte green, byte blue) => new Color(new EntityColor(red, green, blue));
        public static Color FromEntityColor(EntityColor entityColor) => new Color(entityColor);

        public override bool Equals(object obj) => obj is Color c && c.EntityColor.TrueColor == EntityColor.TrueColor;
        public override int GetHashCode() => EntityColor.TrueColor;
        public override string ToString() => IsByLayer ? "BYLAYER" : IsByBlock ? "BYBLOCK" : IsByColor ? $"{Red},{Green},{Blue}" : ColorIndex.ToString();
    }
}
