/*
 * Shows and sets whether a swept-path entity draws its envelope, kept as the eEnvelopeAnalysis bit of the
 * entity's analysisType flags. Reading tests that bit in a read-only transaction. Writing locks
 * the document, reads the whole flag set, changes only the bits concerned and writes the set back
 * with setAnalysisType. The route and axle-trace properties edit other bits of the same value with
 * the same read-modify-write steps, so each edit keeps the others' settings.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

[Guid("089062fc-1451-4084-9e91-7253dbf0fc91")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.6")]
[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityShowEnvelopeProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
{
    /// <summary>
    /// Gets the sink handed to Connect and is reset to null by Disconnect.
    /// </summary>
    Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;        

public MiteroEntityShowEnvelopeProperty()
    {
      // Puts the property in the EPropertyGroup.eOpmCategoryNameEnvelope group through the
      // inherited GroupProperty.
      GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelope;
    }

    public void GetGUID(out Guid propGUID)
    {
      // Must stay equal to the class's Guid attribute.
      propGUID = new Guid("089062fc-1451-4084-9e91-7253dbf0fc91");
    }

    public void GetDisplayName(out string szName)
    {
      szName = MiteroUiStrings.Instance().SweptPathPropertyShowEnvelope;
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
      szName = MiteroUiStrings.Instance().SweptPathPropertyShowEnvelope;
    }

    public void GetCurrentValueName(out string szName)
    {
      throw new NotImplementedException();
    }

    public void GetCurrentValueType(out ushort varType)
    {
      // VT_BOOL makes the palette offer a true/false choice, and GetCurrentValueData hands back a
      // bool on every normal return.
      varType = (ushort)VarEnum.VT_BOOL;
    }
    
    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
      // false is the answer for a null id or for an object that is not a swept-path entity.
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
            // Masking with eEnvelopeAnalysis and comparing with zero gives true whenever that bit is set,
            // whatever the other bits hold.
            pVarData = (pEntity.analysisType() & VelvoTix.EAnalysisType.eEnvelopeAnalysis) != 0;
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
      using (doc.LockDocument())
      {
        using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
        {
          try
          {
            VelvoTix.ZenvaNexEntityMgd pEntity = tr.GetObject(id, Autodesk.AutoCAD.DatabaseServices.OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
            if (pEntity != null)
            {
              // Starting from the current flags keeps the route and axle-trace bits as they are;
              // only the bits named below change.
              int analysisType = (int)pEntity.analysisType();
              // varData must be a boxed bool; another type makes this cast throw, and the finally
              // block still commits with no flag changed.
              if((bool)varData)
              {
                analysisType |= (int)VelvoTix.EAnalysisType.eEnvelopeAnalysis;
              }
              else
              {
                // Turning the envelope off also clears eEnvelopeBufferAnalysis: flags of eEnvelopeAnalysis,
                // eEnvelopeBufferAnalysis and eAxisAnalysis become eAxisAnalysis alone. Turning it on sets eEnvelopeAnalysis only
                // and leaves eEnvelopeBufferAnalysis as it was.
                analysisType &= ~(int)VelvoTix.EAnalysisType.eEnvelopeAnalysis;
                analysisType &= ~(int)VelvoTix.EAnalysisType.eEnvelopeBufferAnalysis;
              }
              pEntity.setAnalysisType((VelvoTix.EAnalysisType)analysisType);
            }  
          }
          finally
          {
            // The commit runs on every exit from the try block, so the flag change is stored
            // before the document lock is released.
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
