/*
 * Exposes one boolean COM dynamic property that switches the hatch bit of a ZenvaNexEntityMgd's
 * extract type. Each call maps the host's COM object to an ObjectId in the active document's
 * database. The reads open the entity ForRead in a short transaction, and the write opens it
 * ForWrite inside a document lock. The hatch bit of the analysis type decides whether the property
 * is enabled, while the hatch bit of the extract type is the value shown and edited. Anything that
 * is not a mappable ZenvaNexEntityMgd yields disabled and false.
 */
using System;
using System.Runtime.InteropServices;
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using VelvoTix;
using Brimerix.OPM;

namespace UiConnector
{
    /// <summary>
    /// The Guid attribute and the literal in GetGUID must stay identical.
    /// </summary>
    [
      ComVisible(true),
      Guid("ab06809e-f773-4f3f-8e66-6ea2864b8d91"),
      ProgId("OPMZenvaNex.CustomProperty.40"),
      ClassInterface(ClassInterfaceType.None),
      ComDefaultInterface(typeof(IDynamicProperty2))
    ]
    public class MiteroEntityExtractHatchProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Only Connect and Disconnect touch this sink.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        public MiteroEntityExtractHatchProperty()
        {
            // Groups the property under the hatch category through BasicProperty's GroupProperty.
            GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
        }

        // IDynamicProperty2
        public void GetGUID(out Guid propGUID)
        {
            // Same value as the class Guid attribute.
            propGUID = new Guid("ab06809e-f773-4f3f-8e66-6ea2864b8d91");
        }


        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyHatchExtract;
        }


        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
            // Disabled unless a ZenvaNexEntityMgd with the hatch analysis bit is found.
            bEnabled = 0;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            // A COM object from another database or of an unknown kind maps to a null id and stops
            // here.
            if (objId.IsNull) return;
            using (Teigha.DatabaseServices.Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd net_obj = tr.GetObject(objId, Teigha.DatabaseServices.OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (net_obj != null)
                    {
                        // For example, analysisType = Trace only, masked with Hatch, gives None,
                        // so the property is disabled.
                        bEnabled = ((net_obj.analysisType() & EAnalysisType.eAnalysisHatch) != EAnalysisType.eAnalysisNone) ? 1 : 0;
                    }
                }
                finally
                {
                    // Ends the read transaction on every path, including a failed GetObject.
                    tr.Commit();
                }
            }
        }


        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            // Editable whenever it is enabled.
            bReadonly = 0;
        }


        public void GetDescription(out string szName)
        {
            // Description and display name use the same string.
            szName = MiteroUiStrings.Instance().SweptPathPropertyHatchExtract;
        }


        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }


        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BOOL ties this property to the bool values produced and consumed below.
            varType = (ushort)VarEnum.VT_BOOL;
        }


        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Default for an unmapped id or another entity type.
            pVarData = false;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull) return;
            using (Teigha.DatabaseServices.Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd net_obj = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (net_obj != null)
                    {
                        // Reports the hatch bit of extractType, not of analysisType, which gates
                        // only availability.
                        pVarData = (net_obj.extractType() & EAnalysisType.eAnalysisHatch) != EAnalysisType.eAnalysisNone;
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
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull) return;
            // The document is locked before the transaction starts, so the entity can be opened
            // ForWrite.
            using (var dLock = doc.LockDocument())
            {
                using (Teigha.DatabaseServices.Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd net_obj = tr.GetObject(objId, Teigha.DatabaseServices.OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (net_obj != null)
                        {
                            EAnalysisType extract_type = net_obj.extractType();
                            // Requires a boxed bool, as VT_BOOL declares; another type makes the
                            // cast throw.
                            if ((bool)varData)
                            {
                                // Only the hatch bit is added, so a trace bit set by the sibling
                                // property stays as it was.
                                extract_type |= EAnalysisType.eAnalysisHatch;
                            }
                            else
                            {
                                // For example, Trace|Hatch with false becomes Trace.
                                extract_type &= ~EAnalysisType.eAnalysisHatch;
                            }
                            // One call stores the full updated flag set.
                            net_obj.setExtractType(extract_type);
                        }
                    }
                    finally
                    {
                        // Commits so the extract type change is kept.
                        tr.Commit();
                    }
                }
            }
        }


        public void Connect(object pSink)
        {
            // Throws if the sink does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }


        public void Disconnect()
        {
            m_pSink = null;
        }


        /// <summary>
        /// Explicit interface members delegate to the public methods.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);
    }
}
