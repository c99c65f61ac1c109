/*
 * Scales all four sides of a Thickness by one factor into a new value; a 2, 4, 2, 4 margin times
 * 0.5 gives 1, 2, 1, 2.
 */
using System.Windows;

namespace Mitero.WPF.Helpers
{
    public static class ThicknessEx
    {
        public static Thickness Multiply(this Thickness value, double scale)
        {
            return new Thickness { Left = (value.Left * scale), Top = (value.Top * scale), Right = (value.Right * scale), Bottom = (value.Bottom * scale) };
        }
    }
}
