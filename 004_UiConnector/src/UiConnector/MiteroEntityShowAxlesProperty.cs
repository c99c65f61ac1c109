/*
 * Shows and sets whether a swept-path entity draws its axle traces, kept as the eWheelsAnalysis bit
 * of its analysisType flags. Reading opens the entity in a read-only transaction and tests that
 * bit. Writing takes the document lock, opens the entity for write, and flips just eWheelsAnalysis
 * in the current flags before setAnalysisType stores them. The envelope and route properties
 * change other bits of the same value, and the read-modify-write keeps their settings intact.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[Guid("7392c191-5447-4c59-8885-b268d85a0b71")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.8")]
[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityShowAxlesProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
{
    /// <summary>
    /// Assigned by Connect from the palette's sink and set to null by Disconnect.
    /// </summary>
    Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;        

    public MiteroEntityShowAxlesProperty()
    {
      // Groups the property under EPropertyGroup.eOpmCategoryNameAxleTraces through the inherited
      // GroupProperty.
      GroupProperty = EPropertyGroup.eOpmCategoryNameAxleTraces;
    }

    public void GetGUID(out Guid propGUID)
    {
      // Has to match the class's Guid attribute so both name the same property.
      propGUID = new Guid("7392c191-5447-4c59-8885-b268d85a0b71");
    }

    public void GetDisplayName(out string szName)
    {
      szName = MiteroUiStrings.Instance().SweptPathPropertyShowAxlesTraces;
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
      szName = MiteroUiStrings.Instance().SweptPathPropertyShowAxlesTraces;
    }

    public void GetCurrentValueName(out string szName)
    {
      throw new NotImplementedException();
    }

    public void GetCurrentValueType(out ushort varType)
    {
      // VT_BOOL lets the palette present a true/false field.
      varType = (ushort)VarEnum.VT_BOOL;
    }

    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
      // Stays false when the id is null or the object is of another type.
      pVarData = false;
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
            // Masking with eWheelsAnalysis and comparing with zero reports that single bit, whatever
            // the rest of the flags hold.
            pVarData = (pEntity.analysisType() & VelvoTix.EAnalysisType.eWheelsAnalysis) != 0;
          }
        }
        finally
        {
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
      // Writes from the palette need the document lock, taken before the transaction and released
      // after its commit.
      using (doc.LockDocument())
      {
        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
        {
          try
          {
            VelvoTix.ZenvaNexEntityMgd pEntity = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
            if (pEntity != null)
            {
              // Copying the current flags first means the envelope and route bits are written back
              // as they were.
              int analysisType = (int)pEntity.analysisType();
              // varData must be a boxed bool; any other type throws here, and the finally commit
              // leaves the entity unchanged.
              if ((bool)varData)
              {
                analysisType |= (int)VelvoTix.EAnalysisType.eWheelsAnalysis;
              }
              else
              {
                // Clearing affects eWheelsAnalysis alone: flags of eWheelsAnalysis and eAxisAnalysis become
                // eAxisAnalysis.
                analysisType &= ~(int)VelvoTix.EAnalysisType.eWheelsAnalysis;
              }
              pEntity.setAnalysisType((VelvoTix.EAnalysisType)analysisType);
            }
          }
          finally
          {
            // The finally commit closes the transaction whether or not the flag update ran.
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
