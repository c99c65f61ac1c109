/*
 * Copies six shared string values into static fields: the imperial and metric system names, then
 * the length and speed unit strings for each system.
 */
using Mitero.Shared;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Drawing units.
    /// </summary>
    public static class DrawingUNit
    {
        public static string Imperial = Statics.IMPERIAL;
        public static string Metric = Statics.METRIC;
        public static string ImperialLength = Statics.FT;
        public static string MetricLength = Statics.M;
        public static string ImperialSpeedUnit = Statics.MILEH;
        public static string MetricSpeedUnit = Statics.KMH;
    }
}
