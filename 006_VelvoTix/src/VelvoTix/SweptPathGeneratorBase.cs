/*
 * Managed base for a wrapper around a native single generator pointer. It holds the
 * multiple-generator parent, an auto-delete flag and a disposed flag. Disposal uses the same
 * pattern as the other wrapper bases: explicit Dispose calls release only while the object is not
 * marked disposed, and the finalizer path calls it in every case.
 */
using System;
using ZenvaNex;
using TellaVan;

namespace VelvoTix
{
    public abstract partial class SweptPathGeneratorBase : IDisposable
    {
        private ZenvaNexMultipleGeneratorMgd m_parent;
        private unsafe ZenvaNex.ZenvaNexGenerator* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        /// <summary>
        /// ZenvaNexMultipleGeneratorMgd.addGenerator and insertGeneratorAt set this property, and
        /// both refuse a generator whose Parent is already non-null.
        /// </summary>
        public ZenvaNexMultipleGeneratorMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public unsafe ZenvaNex.ZenvaNexGenerator* UnmanagedObject
        {
            get
            {
                return m_unmanagedObject;
            }
        }

        public bool AutoDelete
        {
            get
            {
                return m_autoDelete;
            }
            set
            {
                m_autoDelete = value;
            }
        }

        public bool IsDisposed
        {
            get
            {
                return m_isDisposed;
            }
        }

        /// <summary>
        /// Derived classes may return null, as ZenvaNexGeneratorMgd does.
        /// </summary>
        public abstract ZenvaNexGeneratorMgd clone();

        public virtual JsonMiteroObject jsonObject()
        {
            return null;
        }
        public virtual bool fromJsonObject(JsonMiteroObject jsonObject)
        {
            return false;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool A_0)
        {
            if (A_0)
            {
                if (!m_isDisposed)
                {
                    release();
                }
            }
            else
            {
                release();
            }
        }

        /// <summary>
        /// Finalization is suppressed after the explicit release, and KeepAlive keeps the wrapper
        /// reachable until that is done.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
