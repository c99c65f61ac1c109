/*
 * Scales spacing values by a factor, either each side of a Thickness or each entry of a
 * DoubleCollection.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Mitero.WPF.Helpers
{
    public static class ThicknessEx
    {
        /// <summary>
        /// Each side is multiplied on its own; for example, (2,4,2,4) times 1.5 gives (3,6,3,6).
        /// </summary>
        public static Thickness Multiply(this Thickness value, double scale)
        {
            return new Thickness(value.Left * scale, value.Top * scale, value.Right * scale, value.Bottom * scale);
        }
    }

    public static class DoubleEx
    {
        public static DoubleCollection Multiply(this DoubleCollection value, double scale)
        {
            // Scales a clone, so the caller's collection is left unchanged.
            var clone = value.Clone();

            for (int i = 0; i < value.Count(); i++)
            {
                clone[i] *= scale;
            }

            return clone;
        }
    }
}
