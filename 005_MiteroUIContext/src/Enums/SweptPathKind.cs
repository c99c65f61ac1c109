using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Distinguishes horizontal and vertical swept paths, as exposed by ISweptPath.SweptType.
    /// </summary>
    public static class SweptPathKind
    {
        /// <summary>
        /// Horizontal swept path.
        /// </summary>
        public static string Horizontal = HORIZONTALSWEPTPATH;

        /// <summary>
        /// Vertical swept path.
        /// </summary>
        public static string Vertical = VERTICALSWEPTPATH;
    }
}
