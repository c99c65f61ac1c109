/*
 * Exposes a swept-path entity's name as an editable text field in the properties palette.
 * GetCurrentValueData opens the entity read-only in a transaction and returns name().
 * SetCurrentValueData locks the document, opens the entity for write and passes the new text to
 * setName. Both first turn the palette's COM object into an ObjectId of the active document and
 * stop when that id is null. The explicit IDynamicProperty2 members forward to the public methods,
 * so both routes give the same results.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[Guid("bfb5d0ef-1c13-41ee-8862-37d80dbcd0f6")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.4")]
[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityNameProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
{
    /// <summary>
    /// Receives the sink passed to Connect and is cleared by Disconnect.
    /// </summary>
    Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;        

    public MiteroEntityNameProperty()
    {
      // Files the property under EPropertyGroup.eOpmCategoryName through the inherited
      // GroupProperty, the same group the description property uses.
      GroupProperty = EPropertyGroup.eOpmCategoryName;
    }

    public void GetGUID(out Guid propGUID)
    {
      // Kept equal to the class's Guid attribute so the palette and the COM registration name the
      // same property.
      propGUID = new Guid("bfb5d0ef-1c13-41ee-8862-37d80dbcd0f6");
    }

    public void GetDisplayName(out string szName)
    {
      szName = MiteroUiStrings.Instance().SweptPathPropertyName;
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
      szName = MiteroUiStrings.Instance().SweptPathPropertyName;
    }

    public void GetCurrentValueName(out string szName)
    {
      throw new NotImplementedException();
    }

    public void GetCurrentValueType(out ushort varType)
    {
      // VT_BSTR asks the palette to edit the value as text.
      varType = (ushort)VarEnum.VT_BSTR;
    }
    
    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {     
      Document doc = AcApp.DocumentManager.MdiActiveDocument;
      ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
      // No default is written first, so on a null id pVarData keeps whatever the caller passed in.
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
            // Stays untouched when the object is not a swept-path entity.
            pVarData = pEntity.name();
          }
        }
        finally
        {
          // Committing in finally closes the read-only transaction however the block exits.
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
      // Modifying the drawing from palette code needs the document lock, which is held until the
      // write transaction has committed.
      using (doc.LockDocument())
      {
        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
        {
          try
          {
            VelvoTix.ZenvaNexEntityMgd pEntity = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
            if (pEntity != null)
            {
              // A value that is not a string becomes null through the as cast, and that null is
              // what setName receives.
              pEntity.setName(varData as string);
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
