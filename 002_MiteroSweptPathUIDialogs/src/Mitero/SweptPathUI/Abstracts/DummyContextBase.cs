/*
 * Base for the simulated contexts: each instance takes a sequential id from a process-wide
 * counter, subclasses share one Random, the dialog commands only log and return false, and Clone
 * makes a shallow copy under a fresh id.
 */
using Mitero.Shared;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using Mitero.WPF.Helpers.DebuggingMethods;
using System;
using System.Threading;

namespace Mitero.SweptPathUI.Abstracts
{
    // This class should be inherited by all Dummy contexts!
    internal abstract class DummyContextBase: IModel, IamCloned
    {
        /// <summary>
        /// One counter for all subclasses; Interlocked keeps ids distinct across threads, and the
        /// first id handed out is 1.
        /// </summary>
        private static int _counter = 0;
        /// <summary>
        /// Seeded with the current millisecond, so the seed takes one of 1000 values.
        /// </summary>
        protected static Random random { get; set; } = new Random(DateTime.Now.Millisecond);

        protected DummyContextBase()
        {
            Id = GetNewId();
            Title = "";
        }

        public Type DataType => GetType();

        public ulong Id { get; set; }

        public virtual string Title { get; set; }

        public int Version { get; set; }


        /// <summary>
        /// Returns false unless overridden; the animation context returns true.
        /// </summary>
        public virtual bool CloseDialogCommand()
        {
            QC.Log("CloseDialogCommand has been called.", "Info");
            return false;
        }

        public virtual bool ConfirmDialogCommand()
        {
            QC.Log("ConfirmCommand has been called.", "Info");

            return false;
        }

        /// <summary>
        /// A shallow copy of this context under a new id.
        /// </summary>
        public virtual T Clone<T>() where T : IamCloned
        {
            // MemberwiseClone copies references, so lists such as a clash context's layers are
            // shared between the copy and the original; a T not matching the runtime type throws
            // InvalidCastException.
            var copy = (DummyContextBase)MemberwiseClone();
            copy.Id = GetNewId();
            return (T)(object)copy;
        }

        public virtual void Remove()
        {
        }

        protected ulong GetNewId()
        {
            return (ulong)Interlocked.Increment(ref _counter);
        }

        protected virtual void Upgrade()
        {
        }
    }
}
