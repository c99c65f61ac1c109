/*
 * Lets the properties palette show and edit a swept-path entity's vehicle colour as a colour
 * index, while the entity itself stores RGB. The palette identifies the property through GetGUID
 * and the name and type methods. It calls GetCurrentValueData to fill the field and
 * SetCurrentValueData after an edit. Both turn the palette's COM object into an ObjectId in the
 * active document and open the entity inside a transaction. Reads map RGB to an index with
 * EntityColor.LookUpAci, and writes map an index to RGB with EntityColor.LookUpRgb.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[Guid("13f42c84-feed-4a6e-ad6b-a12755b8e53c")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.3")]
[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
[ComVisible(true)]
public class VehicleColorProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
{
    /// <summary>
    /// Holds the sink that Connect receives; Disconnect sets it back to null.
    /// </summary>
    Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;        

    public VehicleColorProperty()
    {
      GroupProperty = EPropertyGroup.eOpmCategoryNameVehicle;
    }

    public void GetGUID(out Guid propGUID)
    {
      // Must equal the Guid attribute on the class, so the palette and the COM registration refer
      // to the same property.
      propGUID = new Guid("13f42c84-feed-4a6e-ad6b-a12755b8e53c");
    }

    public void GetDisplayName(out string szName)
    {
      szName = MiteroUiStrings.Instance().SweptPathPropertyVehicleColor;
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
      szName = MiteroUiStrings.Instance().SweptPathPropertyVehicleColor;
    }

    public void GetCurrentValueName(out string szName)
    {
      szName = "ACAD_COLOR";
    }

    public void GetCurrentValueType(out ushort varType)
    {
      varType = (ushort)VarEnum.VT_USERDEFINED;
    }
    
    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
      // Set before any lookup, so 256 is what the palette gets when the id is null or the object
      // is not a swept-path entity.
      pVarData = 256;
     
      Document doc = AcApp.DocumentManager.MdiActiveDocument;
      ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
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
            // An index written by SetCurrentValueData was stored as that index's own RGB, so
            // LookUpAci normally gives the same index back.
            pVarData = (int)EntityColor.LookUpAci(pEntity.vehicleColor().Red, pEntity.vehicleColor().Green, pEntity.vehicleColor().Blue);
          }
        }
        finally
        {
          // Committing in finally ends the read transaction on every path, including when
          // GetObject throws; nothing was opened for write, so the commit stores nothing.
          tr.Commit();
        }
      }
    }

    public void SetCurrentValueData(object pUnk, object varData)
    {
      // varData must hold a boxed int; any other type makes this cast throw before the document is
      // locked.
      int nColorIndex = (int)varData;
      Document doc = AcApp.DocumentManager.MdiActiveDocument;
      ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
      if (id.IsNull)
      {
        return;
      }
      // The palette edits the drawing from outside a command, so the document is locked before the
      // entity is opened for write.
      using (doc.LockDocument())
      {
        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
        {
          try
          {
            // The cast keeps only the low eight bits of the index, so 7 stays 7 while 300 becomes
            // 44.
            int rgbColor = EntityColor.LookUpRgb((byte)nColorIndex);
            VelvoTix.ZenvaNexEntityMgd pEntity = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
            if (pEntity != null && nColorIndex <= 255)
            {
              pEntity.setVehicleColor(MiteroUtils.ColorFromTrueColor(rgbColor));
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
