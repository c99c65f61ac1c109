/*
 * Supports loading and unloading of a C++ module under .NET, with exception types for load
 * failures and a process-wide stack of cleanup handlers. ModuleLoadExceptionHandlerException adds
 * a second, nested exception raised while the first was being handled, and carries it through
 * serialization and ToString. ModuleUninitializer is a singleton Stack. AddHandler pushes handlers
 * under a shared lock, and when the AppDomain unloads or the process exits, the same lock guards
 * running them in reverse order of registration.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace b
{
    [Serializable]
    class ModuleLoadException : Exception
    {
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        /// <summary>
        /// [Serializable] needs this constructor so that a serialized instance can be rebuilt. It
        /// restores only the standard Exception fields.
        /// </summary>
        protected ModuleLoadException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ModuleLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public ModuleLoadException(string message)
            : base(message)
        {
        }
    }

    [Serializable]
    class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// The placeholders are, in order, the exception type, the message, the primary (inner)
        /// exception text and the nested exception text, as filled in by ToString.
        /// </summary>
        const string formatString = "\n{0}: {1}\n"
                                  + "--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n"
                                  + "--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private Exception _nestedException;

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Reads back the value GetObjectData writes under "NestedException", so the two key
            // strings must stay identical.
            _nestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        }

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
            : base(message, innerException)
        {
            NestedException = nestedException;
        }

        public Exception NestedException
        {
            get { return this._nestedException; }
            set { this._nestedException = value; }
        }

        /// <summary>
        /// Replaces Exception.ToString completely, so this exception's own stack trace is not
        /// printed; only the inner and nested texts carry theirs. A null inner or nested exception
        /// becomes an empty string, so both marker blocks still appear, just empty.
        /// </summary>
        public override string ToString()
        {
            string innerExceptionString = InnerException != null
                ? InnerException.ToString()
                : String.Empty;
            string nestedExceptionString = _nestedException != null
                ? NestedException.ToString()
                : String.Empty;

            return string.Format(ModuleLoadExceptionHandlerException.formatString,
                GetType(),
                Message ?? String.Empty,
                innerExceptionString ?? String.Empty,
                nestedExceptionString ?? String.Empty);
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base call runs first so the standard Exception fields are written before the
            // nested exception is added under its key.
            base.GetObjectData(info, context);

            info.AddValue("NestedException", NestedException, typeof(Exception));
        }
    }

    class ModuleUninitializer : Stack
    {
        /// <summary>
        /// This one lock is shared by AddHandler and SingletonDomainUnload, so a handler cannot be
        /// pushed while the stack is being run.
        /// </summary>
        static readonly object _sync = new object();
        internal static ModuleUninitializer _ModuleUninitializer;

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            // Monitor.Enter sets lockTaken through ref only once the lock is held, so the finally
            // block exits only a lock that was actually taken.
            bool lockTaken = false;

            // Marks the try/finally as a constrained execution region, so the CLR prepares the
            // finally code before the try body runs.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_sync, ref lockTaken);
                // Prepares the handler's code now, so that it does not need compiling when it runs
                // during unload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_sync);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            // The static constructor runs once per AppDomain, so the unload hooks below are
            // registered exactly once.
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            EventHandler Action = SingletonDomainUnload;
            // The same handler is attached to both events. The stack is only enumerated, never
            // popped, so registered handlers stay in place after a run.
            AppDomain.CurrentDomain.DomainUnload += Action;
            AppDomain.CurrentDomain.ProcessExit += Action;
        }

        [SecurityCritical, PrePrepareMethod]
        void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool lockTaken = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(_sync, ref lockTaken);
                // A Stack enumerator yields the most recently pushed item first. Handlers added as
                // A then B therefore run as B then A.
                IEnumerator enumerator = GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        ((EventHandler)enumerator.Current)(source, arguments);
                    }
                }
                finally
                {
                    // The non-generic IEnumerator need not be disposable, so it is disposed only
                    // when it implements IDisposable, as foreach would do.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }
            finally
            {
                if (lockTaken)
                    Monitor.Exit(_sync);
            }
        }
    }
}
