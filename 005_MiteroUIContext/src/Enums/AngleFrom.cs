/*
 * Copies three string values from the shared statics into static fields, each naming a source for
 * the steering angle.
 */
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    public static class AngleFrom
    {
        public static string CURBTOCURBRADIUS = CURBTOCURB;

        public static string MAXIMUMWHEELANGLE = Mitero.Shared.Statics.MAXIMUMWHEELANGLE;

        public static string WALLTOWALLRADIUS = Mitero.Shared.Statics.WALLTOWALLRADIUS;
    }
}
