/*
 * Managed base for a wrapper around a native dynamic vehicle pointer. It holds a parent generator
 * link, an auto-delete flag and a disposed flag. Disposal goes through Dispose(bool), which calls
 * release() to free the native side.
 */
using System;
using TellaVan;

namespace VelvoTix
{
    public abstract partial class DynamicVehicleBase : IDisposable
    {
        private ZenvaNexGeneratorMgd m_parent;
        private unsafe ZenvaNex.MiteroDynamicVehicle* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        public ZenvaNexGeneratorMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public unsafe ZenvaNex.MiteroDynamicVehicle* UnmanagedObject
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

        public abstract MiteroDynamicVehicleMgd clone();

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
        /// SuppressFinalize stops a later Dispose(false) call from the finalizer. KeepAlive keeps
        /// this wrapper reachable until disposal has finished.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
