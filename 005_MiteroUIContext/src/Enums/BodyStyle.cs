/*
 * Copies two shared strings into static fields. GENERATEDDATA takes its value from
 * GENERATEDPARAMETERS, not from a constant of the same name.
 */
using Mitero.Shared;
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.Enums
{
    public static class BodyStyle
    {
        public static string GENERATEDDATA = Mitero.Shared.Statics.GENERATEDPARAMETERS;

        public static string USERDEFINED = Mitero.Shared.Statics.USERDEFINED;
    }
}
