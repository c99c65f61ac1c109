/*
 * Scales every entry of a DoubleCollection on a clone, so the original stays unchanged; {2, 1}
 * scaled by 3 gives {6, 3}.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows;

namespace Mitero.WPF.Helpers
{
    public static class DoubleEx
    {
        public static DoubleCollection Multiply(this DoubleCollection value, double scale)
        {
            var copy = value.Clone();
            for (var i = 0; i < value.Count(); i++)
            {
                copy[i] *= scale;
            }
            return copy;
        }
    }
}
