using Mitero.Shared;

namespace Mitero.SweptPathUI
{
    /// <summary>
    /// Unit labels of a vehicle library: metric libraries measure in metres and km/h, the others in
    /// feet and miles per hour.
    /// </summary>
    public static class SweptPathUnits
    {
        public static string GetLengthUnit(bool isMetric) => isMetric ? Statics.M : Statics.FT;

        public static string GetSpeedUnit(bool isMetric) => isMetric ? Statics.KMH : Statics.MILEH;
    }
}
