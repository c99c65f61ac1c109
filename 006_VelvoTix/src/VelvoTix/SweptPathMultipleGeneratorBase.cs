/*
 * Managed base for a wrapper around a native multiple-generator pointer, with a parent link, an
 * auto-delete flag and a disposed flag. Dispose(true) releases the native side only while the
 * object is not marked disposed. Dispose(false), from the finalizer, releases it in every case.
 */
using System;
using ZenvaNex;
using TellaVan;

namespace VelvoTix
{
    public abstract partial class SweptPathMultipleGeneratorBase : IDisposable
    {
        private ZenvaNexMultipleGeneratorMgd m_parent;
        private unsafe ZenvaNex.ZenvaNexMultipleGenerator* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        public ZenvaNexMultipleGeneratorMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public unsafe ZenvaNex.ZenvaNexMultipleGenerator* UnmanagedObject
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

        public abstract ZenvaNexMultipleGeneratorMgd clone();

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
        /// SuppressFinalize stops a second release through the finalizer, and KeepAlive holds the
        /// wrapper until disposal returns.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
