/*
 * Copies two shared string values, plan and vertical, into static fields used as body style type
 * names.
 */
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    /// <summary>
    /// Body Style types.
    /// </summary>
    public static class BodyStyleType
    {
        public static string PLAN = Mitero.Shared.Statics.PLAN;
        public static string VERTICAL = Mitero.Shared.Statics.VERTICAL;

    }
}
