/*
 * Wraps a native ZenvaNex.MiteroCoupling pointer held by CouplingBase and exposes its settings as
 * getter and setter pairs, each a single call into a Module1 function followed by GC.KeepAlive.
 * jsonObject reads six of those values into a TellaVan.JsonMiteroCoupling, and fromJsonObject
 * writes them back through the matching setter functions, so the two stay symmetric field by
 * field. Disposal runs disposeChild before handing cleanup to the base class.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace VelvoTix
{
  public class MiteroCouplingMgd : CouplingBase
  {
    /// <summary>
    /// The pointer goes to the base constructor; if assigning AutoDelete throws, fail is still
    /// false, so the finally block disposes the base before the exception leaves the constructor.
    /// </summary>
    internal unsafe MiteroCouplingMgd(ZenvaNex.MiteroCoupling* unmanaged, [MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanaged)
    {
      bool fail = false;
      try
      {
        this.AutoDelete = autoDelete;
        fail = true;
      }
      finally
      {
        if (!fail)
          base.Dispose(true);
      }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool isEnabled()
    {
      // Each accessor reads the pointer from UnmanagedObject and calls one Module1 function; the
      // KeepAlive after it keeps this reachable until the native call has returned, so the wrapper
      // can't be collected while its pointer is in use.
      var pRet = Module1.beb((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      return pRet;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool setIsEnabled([MarshalAs(UnmanagedType.U1)] bool isEnabled)
    {
      // Setters return the native call's boolean unchanged; nothing is checked on the managed
      // side.
      var pRet = Module1.bea((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, isEnabled);
      GC.KeepAlive(this);
      return pRet;
    }

    public unsafe double offset()
    {
      var pRet = Module1.bdz((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      return pRet;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool setOffset(double offset)
    {
      var pRet = Module1.bdy((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, offset);
      GC.KeepAlive(this);
      return pRet;
    }

    public unsafe double maxVAngle()
    {
      var pRet = Module1.bdx((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      return pRet;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool setMaxVAngle(double maxAngle)
    {
      var pRet = Module1.bdw((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, maxAngle);
      GC.KeepAlive(this);
      return pRet;
    }

    public unsafe double maxHAngle()
    {
      var pRet = Module1.bdv((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      return pRet;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool setMaxHAngle(double maxAngle)
    {
      var pRet = Module1.bdu((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, maxAngle);
      GC.KeepAlive(this);
      return pRet;
    }

    public unsafe double radius()
    {
      var pRet = Module1.bdt((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      return pRet;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool setRadius(double size)
    {
      var pRet = Module1.bds((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, size);
      GC.KeepAlive(this);
      return pRet;
    }

    public unsafe double groundOffset()
    {
      var pRet = Module1.bdr((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      return pRet;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool setGroundOffset(double groundOffset)
    {
      var pRet = Module1.bdq((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, groundOffset);
      GC.KeepAlive(this);
      return pRet;
    }

    public unsafe ECouplingPosition couplingPosition() 
    {
      var pRet = Module1.bdp((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      // The native value is cast straight to ECouplingPosition, and C# does not check the cast, so
      // a value outside the enum's members still comes back as that number; there is no setter,
      // and jsonObject leaves this value out.
      return (ECouplingPosition)pRet;
    }

    public override MiteroCouplingMgd clone() { return null; }

    public override unsafe TellaVan.JsonMiteroObject jsonObject()
    {
      // Uses the same Module1 functions as the individual getters, one per field, so a JSON
      // snapshot matches what isEnabled, offset, maxVAngle, maxHAngle, radius and groundOffset
      // return at that moment.
      TellaVan.JsonMiteroCoupling c = new TellaVan.JsonMiteroCoupling();

      bool isEnabled = Module1.beb((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      c.Enabled = isEnabled;

      double offset = Module1.bdz((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      c.Offset = offset;

      double maxVAngle = Module1.bdx((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      c.MaxVAngle = maxVAngle;

      double maxHAngle = Module1.bdv((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      c.MaxHAngle = maxHAngle;

      double radius = Module1.bdt((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      c.Radius = radius;

      double groundOffset = Module1.bdr((ZenvaNex.MiteroCoupling*)this.UnmanagedObject);
      GC.KeepAlive(this);
      c.GroundOffset = groundOffset;

      GC.KeepAlive(this);

      return c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool fromJsonObject(TellaVan.JsonMiteroObject jsonObject)
    {
      // The exact-type comparison rejects subclasses of JsonMiteroCoupling as well as other JSON
      // types, and returns false before any native value is written; a null argument throws at
      // GetType.
      if (jsonObject.GetType() != typeof(TellaVan.JsonMiteroCoupling)) {
        GC.KeepAlive(this);
        return false;
      }

      var c = (TellaVan.JsonMiteroCoupling)jsonObject;

      bool isEnabled = c.Enabled;
      // Every setter is applied; this returns false when the native side rejects any value, and
      // fields applied around a rejection stay changed.
      bool ok = Module1.bea((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, isEnabled);
      GC.KeepAlive(this);

      double offset = c.Offset;
      ok &= Module1.bdy((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, offset);
      GC.KeepAlive(this);

      double maxVAngle = c.MaxVAngle;
      ok &= Module1.bdw((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, maxVAngle);
      GC.KeepAlive(this);

      double maxHAngle = c.MaxHAngle;
      ok &= Module1.bdu((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, maxHAngle);
      GC.KeepAlive(this);

      double radius = c.Radius;
      ok &= Module1.bds((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, radius);
      GC.KeepAlive(this);

      double groundOffset = c.GroundOffset;
      ok &= Module1.bdq((ZenvaNex.MiteroCoupling*)this.UnmanagedObject, groundOffset);
      GC.KeepAlive(this);

      GC.KeepAlive(this);

      return ok;
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
    {
      // On explicit disposal disposeChild runs first, and the finally block makes sure
      // base.Dispose(true) still runs if it throws; the finalizer path skips disposeChild.
      if (A_0)
      {
        try
        {
          disposeChild();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
    private void disposeChild()
    {
    }


  }
}
