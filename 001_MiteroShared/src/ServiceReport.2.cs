/*
 * Collects status text and a failure flag for a service call, and each method returns the same
 * instance so calls can be chained. Error, success and warning entries all share the one
 * ErrorMessage string, one entry per line, each marked by its static prefix. Only the Failed
 * overloads set IsFailed to true.
 */
using System;

namespace Mitero.Shared
{
    public class ServiceReport : IServiceReport
    {
        public string ErrorMessage { get; private set; }
        public bool IsFailed { get; private set; }

        public Exception Ex { get; set; }

        public object Model { get; set; }
        public const string Info = "Info";
        public IServiceReport Failed(string message)
        {
            AddMessage(ErrorPrefix + message);
            IsFailed = true;
            return this;
        }

        public IServiceReport Failed(Exception ex)
        {
            Ex = ex;
            IsFailed = true;
            // Ex and IsFailed are assigned before ex.Message is read, so a null ex throws with
            // both already set.
            AddMessage(ErrorPrefix + ex.Message);
            return this;
        }

        public IServiceReport Reset()
        {
            ErrorMessage = string.Empty;
            IsFailed = false;
            Ex = null;
            // Reset leaves Model unchanged.
            return this;
        }

        public IServiceReport AddMessage(object message)
        {
            if (!string.IsNullOrEmpty(message?.ToString()))
            {
                // Join treats a null ErrorMessage as empty, so the first entry starts with a
                // newline that Trim removes, leaving just the message.
                ErrorMessage = string.Join(Environment.NewLine, ErrorMessage, message.ToString()).Trim();
            }

            return this;
        }

        public IServiceReport AddSuccess(object message)
        {
            if (!string.IsNullOrEmpty(message?.ToString()))
            {
                ErrorMessage = string.Join(Environment.NewLine, ErrorMessage, SuccessPrefix + message.ToString()).Trim();
            }

            return this;
        }

        public IServiceReport AddWarning(object message)
        {
            if (!string.IsNullOrEmpty(message?.ToString()))
            {
                ErrorMessage = string.Join(Environment.NewLine, ErrorMessage, WarningPrefix + message.ToString()).Trim();
            }

            return this;
        }

        /// <summary>
        /// These prefixes are static and writable, so changing one affects every report that adds
        /// text afterwards.
        /// </summary>
        public static string ErrorPrefix = "ERROR: ";
        public static string SuccessPrefix = "SUCCESS: ";
        public static string WarningPrefix = "WARNING: ";

    }
}
