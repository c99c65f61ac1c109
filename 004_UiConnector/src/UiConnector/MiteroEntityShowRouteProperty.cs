/*
 * Shows and sets whether a swept-path entity draws its route, held as the eAxisAnalysis bit of the
 * entity's analysisType flags. GetCurrentValueData opens the entity read-only and reports whether
 * that bit is set. SetCurrentValueData locks the document, opens the entity for write, and sets or
 * clears eAxisAnalysis in a copy of the current flags before storing them with setAnalysisType. Because
 * the whole flag set is read and written back, the envelope and axle-trace bits that sibling
 * properties manage survive each edit.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[Guid("62ee9c3e-7fa4-4ecd-9c7e-f23b2a7b3ae8")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.7")]
[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityShowRouteProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
{
    /// <summary>
    /// Stores the sink given to Connect; Disconnect clears it.
    /// </summary>
    Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;        

    public MiteroEntityShowRouteProperty()
    {
      // Places the property under EPropertyGroup.eOpmCategoryNamePath via the inherited
      // GroupProperty.
      GroupProperty = EPropertyGroup.eOpmCategoryNamePath;
    }

    public void GetGUID(out Guid propGUID)
    {
      // Kept identical to the Guid attribute on the class.
      propGUID = new Guid("62ee9c3e-7fa4-4ecd-9c7e-f23b2a7b3ae8");
    }

    public void GetDisplayName(out string szName)
    {
      szName = MiteroUiStrings.Instance().SweptPathPropertyShowPath;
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
      szName = MiteroUiStrings.Instance().SweptPathPropertyShowPath;
    }

    public void GetCurrentValueName(out string szName)
    {
      throw new NotImplementedException();
    }

    public void GetCurrentValueType(out ushort varType)
    {
      // VT_BOOL makes the palette show the value as true or false.
      varType = (ushort)VarEnum.VT_BOOL;
    }
    
    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
      // Gives false when the id is null or the object is not a swept-path entity.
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
            // The mask isolates eAxisAnalysis, so the result ignores every other flag.
            pVarData = (pEntity.analysisType() & VelvoTix.EAnalysisType.eAxisAnalysis) != 0;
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
      // The document is locked for the write because the palette changes the drawing outside a
      // command.
      using (doc.LockDocument())
      {
        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
        {
          try
          {
            VelvoTix.ZenvaNexEntityMgd pEntity = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
            if (pEntity != null)
            {
              // The current flags are the starting point, so bits other than eAxisAnalysis come back
              // unchanged.
              int analysisType = (int)pEntity.analysisType();
              // A value that is not a boxed bool makes this cast throw; the finally block then
              // commits without any change.
              if((bool)varData)
              {
                analysisType |= (int)VelvoTix.EAnalysisType.eAxisAnalysis;
              }
              else
              {
                // Only eAxisAnalysis is cleared: flags of eAxisAnalysis and eEnvelopeAnalysis become eEnvelopeAnalysis. No other
                // bit is touched, unlike the envelope property.
                analysisType &= ~(int)VelvoTix.EAnalysisType.eAxisAnalysis;
              }
              pEntity.setAnalysisType((VelvoTix.EAnalysisType)analysisType);
            }  
          }
          finally
          {
            // Committing in finally ends the transaction on every path while the lock is still
            // held.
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
