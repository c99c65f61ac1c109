/*
 * Abstract base for managed wrappers around a native ZenvaNex.MiteroVehicle pointer, holding the
 * owning library, the pointer, an auto-delete flag and a disposed flag; its JSON methods default
 * to null and false until a subclass overrides them.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using TellaVan;

namespace VelvoTix
{
  public abstract partial class MiteroVehicleBase : IDisposable
  {
    private MiteroVehicleLibraryMgd m_parent;
    private unsafe ZenvaNex.MiteroVehicle* m_unmanagedObject;
    private bool m_autoDelete;
    private bool m_isDisposed;

    public abstract MiteroVehicleMgd clone();

    public MiteroVehicleLibraryMgd Parent
    {
      get
      {
        return this.m_parent;
      }
      set
      {
        this.m_parent = value;
      }
    }

    public unsafe ZenvaNex.MiteroVehicle* UnmanagedObject
    {
      get
      {
        return this.m_unmanagedObject;
      }
    }

    public bool AutoDelete
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.m_autoDelete;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set
      {
        this.m_autoDelete = value;
      }
    }

    public bool IsDisposed
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.m_isDisposed;
      }
    }

    public virtual TellaVan.JsonMiteroObject jsonObject()
    {
      return null;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public virtual bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
    {
      return false;
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      // With true, cleanup through bjq runs only while m_isDisposed is false; with false, it runs
      // without that check.
      if (A_0)
      {
        if (!m_isDisposed)
          bjq();
      }
      else
      {
        bjq();
      }
    }

    public void Dispose()
    {
      // Disposing here, then suppressing finalization, keeps a later finalizer from running
      // cleanup a second time.
      Dispose(true);
      GC.SuppressFinalize((object)this);
      GC.KeepAlive(this);
    }
  }
}
