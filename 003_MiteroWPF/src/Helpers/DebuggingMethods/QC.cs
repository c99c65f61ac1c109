using System;

namespace Mitero.WPF.Helpers.DebuggingMethods
{
    public static class QC
    {
        /// <summary>
        /// Returns the message, so callers can discard it in an expression (_ = QC.DebugError(...)).
        /// </summary>
        public static string DebugError(string v)
        {
            return v;
        }

        public static Action<string> OnReportingMessage { get; set; }

        public static string Log(string message, string severity = "Info")
        {
            return message;
        }

        /// <summary>
        /// The messages of the exception and of its inner exceptions, one per line, handed to
        /// OnReportingMessage when someone listens, and returned.
        /// </summary>
        public static string ProcessMessage(Exception ex)
        {
            var lines = new System.Collections.Generic.List<string>();
            for (var e = ex; e != null; e = e.InnerException)
            {
                lines.Add(e.GetType().Name + ": " + e.Message);
            }

            var message = string.Join(Environment.NewLine, lines);
            OnReportingMessage?.Invoke(message);
            return message;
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
