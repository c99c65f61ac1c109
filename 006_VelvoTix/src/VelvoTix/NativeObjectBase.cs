using System;

namespace VelvoTix
{
    /// <summary>
    /// Base managed class that owns a pointer to an unmanaged clash operation object
    /// and releases it when disposed or finalized.
    /// </summary>
    public abstract unsafe partial class NativeObjectBase : IDisposable
    {
        private ZenvaNexClashOperationMgd m_parent;
        /// <summary>
        /// The object that Dispose and the finalizer release. Derived wrappers reach it through
        /// UnmanagedObject.
        /// </summary>
        private ZenvaNex.ZenvaNexClashOperation* m_unmanagedObject;
        /// <summary>
        /// When false, the unmanaged object is owned elsewhere, for example by a parent, and is
        /// expected to outlive this wrapper.
        /// </summary>
        private bool m_autoDelete;
        private bool m_isDisposed;

        /// <summary>
        /// Creates a deep copy of this object.
        /// </summary>
        /// <returns>Returns a deep copy of this object.</returns>
        public abstract ZenvaNexClashOperationMgd clone();

        /// <summary>
        /// The managed object that owns this object, if any.
        /// </summary>
        public ZenvaNexClashOperationMgd Parent
        {
            get
            {
                return m_parent;
            }
            set
            {
                m_parent = value;
            }
        }

        /// <summary>
        /// The pointer to the wrapped unmanaged object.
        /// </summary>
        public ZenvaNex.ZenvaNexClashOperation* UnmanagedObject
        {
            get
            {
                return m_unmanagedObject;
            }
        }

        /// <summary>
        /// Whether the unmanaged object is deleted together with this managed object.
        /// </summary>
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

        /// <summary>
        /// Whether this object has already been disposed.
        /// </summary>
        public bool IsDisposed
        {
            get
            {
                return m_isDisposed;
            }
        }

        /// <summary>
        /// Serializes this object to its JSON counterpart.
        /// </summary>
        /// <returns>Returns null, unless overridden.</returns>
        public virtual TellaVan.JsonMiteroObject jsonObject()
        {
            return null;
        }

        /// <summary>
        /// Loads this object from its JSON counterpart.
        /// </summary>
        /// <param name="jsonObject">The JSON object to read from.</param>
        /// <returns>Returns false, unless overridden.</returns>
        public virtual bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
        {
            return false;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The m_isDisposed check applies only to an explicit Dispose. A repeated Dispose call
            // does not release the object twice.
            if (disposing)
            {
                if (!m_isDisposed)
                {
                    releaseUnmanagedObject();
                }
            }
            else
            {
                // The finalizer path releases without checking m_isDisposed. It is reached only
                // when Dispose was never called, because Dispose suppresses finalization.
                releaseUnmanagedObject();
            }
        }

        ~NativeObjectBase()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after an explicit release, so the finalizer never runs a
            // second release.
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
