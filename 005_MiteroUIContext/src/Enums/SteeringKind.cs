/*
 * Copies two shared string values into static fields that name steering kinds. REALAXLE takes its
 * value from REARAXLE.
 */
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Steering Kind.
    /// </summary>
    public static class SteeringKind
    {
        public static string FRONTAXLE = FRONTAXLES;

        public static string REALAXLE = REARAXLE;
    }
}
