using System;
using ZenvaNex;
using TellaVan;

namespace VelvoTix
{
    // MANAGED BASE OF MiteroAxle. Provides functionality for clone operator (copy constructor in C#)
    // and a json object for serialization.
    public abstract unsafe partial class AxleBase : IDisposable
    {
        /// <summary>
        /// Back-reference only. The parent collection owns the list that holds this axle.
        /// </summary>
        private MiteroAxlesMgd m_parent;
        /// <summary>
        /// Raw native pointer. Every use must be followed by GC.KeepAlive of the owner, or the
        /// finalizer may free the memory while a call is still running.
        /// </summary>
        private MiteroAxle* m_unmanagedObject;
        /// <summary>
        /// Copied into every child wrapper at construction, and used by clear when releasing the
        /// native object.
        /// </summary>
        private bool m_autoDelete;
        private bool m_isDisposed;
        
        // Non virtual public members
        public MiteroAxlesMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public MiteroAxle* UnmanagedObject
        {
            get { return m_unmanagedObject; }
        }

        public bool AutoDelete
        {
            get { return m_autoDelete; }
            set { m_autoDelete = value; }
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        // Virtual functions that requre overriding. Override is specified in implementation file
        public virtual JsonMiteroObject jsonObject() { return null; }
        public virtual bool fromJsonObject(JsonMiteroObject jsonObject) { return false; }

        // Pure virtual function (no implementation in C# code will force overriding)
        public abstract MiteroAxleMgd clone();

        #region IDisposable
        /// <summary>
        /// The finalizer is skipped when the object has already been disposed. Dispose also
        /// suppresses finalization.
        /// </summary>
        ~AxleBase()
        {
            if (!m_isDisposed)
            {
                clear();
            }
        }

        /// <summary>
        /// When called from code, clear runs at most once because it is guarded by m_isDisposed.
        /// The finalizer path calls clear without that guard.
        /// </summary>
        protected virtual void Dispose(bool manualRelease)
        {
            if (manualRelease)    // Release managed and unmanaged resources
            {
                if (!m_isDisposed)
                {
                    clear();
                }
            }
            else               // Release unmanaged resources only and finalize
            {
                clear();
            }
        }

        /// <summary>
        /// Finalization is suppressed only after Dispose(true) returns. KeepAlive stops collection
        /// from happening during Dispose.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }

    // MANAGED BASE OF MiteroWheel.
    public abstract unsafe partial class WheelBase : IDisposable
    {
        /// <summary>
        /// Set by the owning axle in addWheel and in its constructor. It is cleared on
        /// removeWheelAt.
        /// </summary>
        private MiteroAxleMgd m_parent;
        /// <summary>
        /// Raw native wheel pointer, guarded by the same KeepAlive rule as the axle pointer.
        /// </summary>
        private MiteroWheel* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        public MiteroAxleMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public MiteroWheel* UnmanagedObject
        {
            get { return m_unmanagedObject; }
        }

        public bool AutoDelete
        {
            get { return m_autoDelete; }
            set { m_autoDelete = value; }
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        // Virtual functions that requre overriding. Override is specified in implementation file
        public virtual JsonMiteroObject jsonObject() { return null; }
        public virtual bool fromJsonObject(JsonMiteroObject jsonObject) { return false; }

        // Pure virtual function (no implementation in C# code will force overriding)
        public abstract MiteroWheelMgd clone();

        #region IDisposable
        /// <summary>
        /// Runs clear only if the object has not already been disposed.
        /// </summary>
        ~WheelBase()
        {
            if (!m_isDisposed)
            {
                clear();
            }
        }

        /// <summary>
        /// The explicit path checks m_isDisposed first. The unmanaged-only path always calls clear.
        /// </summary>
        protected virtual void Dispose(bool manualRelease)
        {
            if (manualRelease)    // Release managed and unmanaged resources
            {
                if (!m_isDisposed)
                {
                    clear();
                }
            }
            else               // Release unmanaged resources only and finalize
            {
                clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }

    // MANAGED BASE OF MiteroCoupling.
    public abstract unsafe partial class CouplingBase : IDisposable
    {
        /// <summary>
        /// The back-reference to the owning vehicle wrapper is not owned by this object.
        /// </summary>
        private MiteroVehicleMgd m_parent;
        /// <summary>
        /// Raw native coupling pointer. It must stay valid while the wrapper is alive.
        /// </summary>
        private MiteroCoupling* m_unmanagedObject;
        private bool m_autoDelete;
        private bool m_isDisposed;

        public MiteroVehicleMgd Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        public MiteroCoupling* UnmanagedObject
        {
            get { return m_unmanagedObject; }
        }

        public bool AutoDelete
        {
            get { return m_autoDelete; }
            set { m_autoDelete = value; }
        }

        public bool IsDisposed
        {
            get { return m_isDisposed; }
        }

        // Virtual functions that requre overriding. Override is specified in implementation file
        public virtual JsonMiteroObject jsonObject() { return null; }
        public virtual bool fromJsonObject(JsonMiteroObject jsonObject) { return false; }

        // Pure virtual function (no implementation in C# code will force overriding)
        public abstract MiteroCouplingMgd clone();

        #region IDisposable
        /// <summary>
        /// Runs clear only if the object has not already been disposed.
        /// </summary>
        ~CouplingBase()
        {
            if (!m_isDisposed)
            {
                clear();
            }
        }

        /// <summary>
        /// The explicit path is guarded by m_isDisposed. The finalizer path calls clear without
        /// that guard.
        /// </summary>
        protected virtual void Dispose(bool manualRelease)
        {
            if (manualRelease)    // Release managed and unmanaged resources
            {
                if (!m_isDisposed)
                {
                    clear();
                }
            }
            else               // Release unmanaged resources only and finalize
            {
                clear();
            }
        }

        /// <summary>
        /// Disposes explicitly and then removes the object from the finalization queue.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        #endregion
    }
}
