/*
 * Exposes a swept-path entity's description as an editable text property in the properties
 * palette. Reading opens the entity for read in a transaction and hands back description().
 * Writing takes the document lock, opens the entity for write and stores the new text through
 * setDescription. Both paths resolve the palette's COM object to an ObjectId in the active
 * document first and return at once when it is null. The interface-qualified members forward to
 * the public ones, so COM callers and direct callers share one implementation.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[Guid("2fba9fac-4dcc-44d4-9d71-9c6c64fe572d")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.5")]
[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityDescProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
{
    /// <summary>
    /// Set by Connect to the sink the palette provides; Disconnect drops it.
    /// </summary>
    Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;        

    public MiteroEntityDescProperty()
    {
      // Uses the same EPropertyGroup.eOpmCategoryName group as the name property, so the two sit
      // together.
      GroupProperty = EPropertyGroup.eOpmCategoryName;
    }

    public void GetGUID(out Guid propGUID)
    {
      // Has to match the Guid attribute above, since both identify this one property.
      propGUID = new Guid("2fba9fac-4dcc-44d4-9d71-9c6c64fe572d");
    }

    public void GetDisplayName(out string szName)
    {
      szName = MiteroUiStrings.Instance().SweptPathPropertyDescription;
    }

    public void IsPropertyEnabled(object pUnk, out int bEnabled)
    {
      bEnabled = 1;
    }

    public void IsPropertyReadOnly(out int bReadonly)
    {
      bReadonly = 0;
    }


    public void GetDescription(out string szName)
    {
      szName = MiteroUiStrings.Instance().SweptPathPropertyDescription;
    }

    public void GetCurrentValueName(out string szName)
    {
      throw new NotImplementedException();
    }

    public void GetCurrentValueType(out ushort varType)
    {
      // VT_BSTR tells the palette the value is a string.
      varType = (ushort)VarEnum.VT_BSTR;      
    }

    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
      Document doc = AcApp.DocumentManager.MdiActiveDocument;
      ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
      // pVarData is not given a default here, so a null id leaves the caller's value in place.
      if (id.IsNull)
      {
        return;
      }
      using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
      {
        try
        {
          VelvoTix.ZenvaNexEntityMgd pEntity = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
          if (pEntity != null)
          {
            // Skipped when the opened object is some other type, leaving pVarData as it came in.
            pVarData = pEntity.description();
          }
        }
        finally
        {
          // The commit in finally ends the read transaction even if GetObject throws.
          tr.Commit();
        }
      }
    }

    public void SetCurrentValueData(object pUnk, object varData)
    {
      Document doc = AcApp.DocumentManager.MdiActiveDocument;
      ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
      if (id.IsNull)
      {
        return;
      }
      // The lock is taken before the transaction starts and released after it commits, as writes
      // from palette code require.
      using (doc.LockDocument())
      {
        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
        {
          try
          {
            VelvoTix.ZenvaNexEntityMgd pEntity = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
            if (pEntity != null)
            {
              // The as cast turns any non-string value into null before it reaches setDescription.
              pEntity.setDescription(varData as string);
            }
          }
          finally
          {
            tr.Commit();
          }
        }
      }
    }

    public void Connect(object pSink)
    {
      m_pSink = (Brimerix.OPM.IDynamicPropertyNotify2)pSink;
    }

    public void Disconnect()
    {
      m_pSink = null;
    }

    void Brimerix.OPM.IDynamicProperty2.GetDisplayName(out string name)
    {
      GetDisplayName(out name);
    }

    void Brimerix.OPM.IDynamicProperty2.GetDescription(out string description)
    {
      GetDescription(out description);
    }

    void Brimerix.OPM.IDynamicProperty2.GetCurrentValueName(out string name)
    {
      GetCurrentValueName(out name);
    }

    void Brimerix.OPM.IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
    {
      GetCurrentValueData(pUnk, ref varData);
    }
}
