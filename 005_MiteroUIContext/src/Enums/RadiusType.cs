using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Reference lines a turning radius can be measured from.
    /// </summary>
    public static  class RadiusType
    {
        /// <summary>
        /// Radius type Mid Track
        /// </summary>
        public static string Centerline = CENTERLINE;

        /// <summary>
        /// Radius type Curb To Curb
        /// </summary>
        public static string CurbToCurb = CURBTOCURB;

        /// <summary>
        /// Radius type Inner Turn
        /// </summary>
        public static string InnerTurn = INNERTURN;

        /// <summary>
        /// Radius type Wall To Wall
        /// </summary>
        public static string WallToWall = WALLTOWALL;
    }
}
