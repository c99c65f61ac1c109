/*
 * Copies two shared string values into static fields that name the fixed and turning axle kinds.
 */
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    public static class AxleKind
    {
        public static string Fixed = FIXED;

        public static string Turning = TURNING;
    }
}
