/*
 * Converts WPF media colours to and from hex strings and packed integers, and lists
 * System.Drawing's known colours.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using KnownColor = System.Drawing.KnownColor;

namespace Mitero.WPF.Utilities
{
    /// <summary>
    /// Colors Extension Class
    /// </summary>
    public static class ColorsEx
    {
        #region Methods

        public static List<KnownColor> AllKnownColors
        {
            get
            {
                // Builds a new list from the enum on every read.
                return ((System.Enum.GetValues(typeof(KnownColor))).Cast<KnownColor>().ToList());
            }
        }


        /// <summary>
        /// Converts hex to media color
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static Color FromHexMedia(this string c)
        {
            // Accepts what WPF's ColorConverter accepts, such as "#FF336699", "#336699" or a
            // colour name; other strings throw.
            return (Color)ColorConverter.ConvertFromString(c);
        }

        /// <summary>
        /// Converts media color to hex
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static string ToHexMedia(this Color c)
        {
            // Always eight hex digits with alpha first: opaque red gives "#FFFF0000".
            return "#" + c.A.ToString("X2") + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        /// <summary>
        /// Converts int to RGB color
        /// </summary>
        /// <param name="colorInt"></param>
        /// <returns></returns>
        public static Color FromRgb(this int colorInt)
        {
            // 0x336699 gives R 0x33, G 0x66 and B 0x99; bits above 23 are ignored, and alpha is
            // 255.
            return Color.FromRgb(
                (byte)((colorInt >> 0x10) & 0xff),
                (byte)((colorInt >> 8) & 0xff),
                (byte)(colorInt & 0xff));
        }

        /// <summary>
        /// Converts Color to int
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static int ToInt(this Color color)
        {
            // Alpha is dropped, so passing the result back through FromRgb yields an opaque
            // colour.
            return ((int)color.R << 16) | ((int)color.G << 8) | color.B;
        }

        #endregion Methods
    }
}
