/*
 * Copies five shared string values into static fields, one per trailer type name, each taken from
 * the shared constant with the matching upper-case name.
 */
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Trailer type name.
    /// </summary>
    public static class TrailerTypeName
    {
        public static string ArticulatedTrailer = ARTICULATEDTRAILER;

        public static string ArticulatedTrailerMiddle = ARTICULATEDTRAILERMIDDLE;

        public static string BasicTrailer = BASICTRAILER;

       public static string DrawbarTrailer = DRAWBARTRAILER;

        public static string SemiTrailer = SEMITRAILER;
    }
}
