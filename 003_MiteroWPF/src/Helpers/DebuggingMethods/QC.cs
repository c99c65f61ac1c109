using System;

namespace Mitero.WPF.Helpers.DebuggingMethods
{
    public static class QC
    {
        public static void DebugError(string v)
        {
        }

        public static Action<string> OnReportingMessage { get; set; }

        public static void Log(string message, string severity = "Info")
        {
        }

        /// <summary>
        /// Returns false for null; message is not used.
        /// </summary>
        public static bool NotNull<T>(T obj, string message)
    where T : class // to avoid the comparison of non-sense (struct with null)
        {
            if (obj == null)
            {
                return false;
            }

            return true;
        }

        internal static void RunOnDeveloperMachine(Action value)
        {
        }
    }
}
