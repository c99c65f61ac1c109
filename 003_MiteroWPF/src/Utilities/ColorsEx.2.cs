/*
 * Converts WPF colors to and from packed 0xRRGGBB integers and lists every KnownColor value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using Color = System.Windows.Media.Color;

namespace Mitero.WPF.Utilities;

public static class ColorsEx
{
    public static List<KnownColor> AllKnownColors => Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>().ToList();

    public static Color FromRgb(this int colorInt)
    {
        // For 0x336699 this gives R 0x33, G 0x66 and B 0x99; bits above the low 24 are ignored,
        // and alpha is always 255.
        return Color.FromRgb((byte)((colorInt >> 16) & 0x0000FF), (byte)((colorInt >> 8) & 0x0000FF), (byte)(colorInt & 0x0000FF));
    }

    public static int ToInt(this Color color)
    {
        // Alpha is dropped, so a round trip through FromRgb loses transparency.
        return (color.R << 16) | (color.G << 8) | color.B;
    }
}
