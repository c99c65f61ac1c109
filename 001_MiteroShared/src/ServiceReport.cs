/*
 * Gathers success, warning and error messages into three lists, each read back as one
 * newline-joined string. Failure is a flag that Failed and Merge can set and only Reset clears, so
 * a report stays failed after later successes. Merge folds another report in through a clone of
 * it, and the non-generic class fixes the model type to object.
 */
using System;
using System.Collections.Generic;

namespace Mitero.Shared
{
    public class ServiceReport : ServiceReport<object>
    {
    }

    public class ServiceReport<T> : IServiceReport<T>
    {
        object IServiceReport.Model { get => Model; set => Model = (T)value; }

        #region Fields

        public const string Info = "Info";
        public static string ErrorPrefix = "ERROR: ";

        private List<string> warnings = new List<string>();

        private List<string> errors = new List<string>();
        private List<string> infos = new List<string>();
        public static string SuccessPrefix = "SUCCESS: ";
        public static string WarningPrefix = "WARNING: ";

        #endregion Fields

        #region Constructors

        public ServiceReport() { }

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares these message lists with the original.
        /// </summary>
        public IServiceReport Clone()
        {
            return this.MemberwiseClone() as IServiceReport;
        }

        public ServiceReport(T model) : this()
        {
            this.Model = model;
        }

        #endregion Constructors

        #region Properties

        public string ErrorMessage => string.Join(Environment.NewLine, this.errors);
        public string WarningMessage => string.Join(Environment.NewLine, this.warnings);
        public string InfoMessage => string.Join(Environment.NewLine, this.infos);
        public bool IsFailed { get; private set; }

        public T Model { get; set; }

        public Exception Ex { get; set; }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Null or empty messages are skipped and the rest stored trimmed, so " done " is kept as
        /// "done".
        /// </summary>
        public IServiceReport AddSuccess(object message)
        {
            if (string.IsNullOrEmpty(message?.ToString()))
            {
                return this;
            }
            this.infos.Add(message.ToString().Trim());
            return this;
        }

        public IServiceReport AddMessage(object message) => AddSuccess(message);

        public IServiceReport AddWarning(object message)
        {
            if (string.IsNullOrEmpty(message?.ToString()))
            {
                return this;
            }

            this.warnings.Add(message.ToString().Trim());
            return this;
        }

        /// <summary>
        /// The flag is set even for a null or empty message, which adds no error line.
        /// </summary>
        public IServiceReport Failed(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                this.errors.Add(message.Trim());
            }

            this.IsFailed = true;
            return this;
        }

        /// <summary>
        /// Only the exception's message text is kept, untrimmed; Ex is left unchanged.
        /// </summary>
        public IServiceReport Failed(Exception ex)
        {
            IsFailed = true;
            this.errors.Add(ex.Message);
            return this;
        }

        public void Merge(IServiceReport report)
        {
            var newReport = report?.Clone();
            if (newReport == null)
            {
                return;
            }
            // Each joined string becomes one entry, even when empty: infos "a" and "b" arrive as
            // the single entry "a", newline, "b".
            this.infos.Add(newReport.InfoMessage);
            this.warnings.Add(newReport.WarningMessage);
            this.errors.Add(newReport.ErrorMessage);
            this.IsFailed |= report.IsFailed;
        }

        /// <summary>
        /// Model and Ex survive a reset.
        /// </summary>
        public IServiceReport Reset()
        {
            this.errors.Clear();
            this.infos.Clear();
            this.warnings.Clear();
            this.IsFailed = false;
            return this;
        }

        #endregion Methods
    }
}
