/*
 * Exposes one boolean COM dynamic property that switches the trace bit of a ZenvaNexEntityMgd's
 * extract type. For each call the host passes a COM object, which is mapped to an ObjectId in the
 * active document's database and opened in a short transaction. Reads open the entity ForRead, and
 * SetCurrentValueData opens it ForWrite under a document lock. Whether the property is enabled
 * depends on the entity's analysis type, but the value read and written is its extract type. An
 * unmapped or non-matching object leaves the defaults: disabled and false.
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
    /// The class Guid is repeated as a literal in GetGUID, so both must change together; the ProgId
    /// suffix differs between the sibling property classes.
    /// </summary>
    [
      ComVisible(true),
      Guid("00c7eeee-52c0-4e35-8b76-894352d808d1"),
      ProgId("OPMZenvaNex.CustomProperty.39"),
      ClassInterface(ClassInterfaceType.None),
      ComDefaultInterface(typeof(IDynamicProperty2))
    ]
    public class MiteroEntityExtractAxlesTracesProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect; no other member of this class reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        public MiteroEntityExtractAxlesTracesProperty()
        {
            // GroupProperty comes from BasicProperty and sets the category this property is
            // grouped under.
            GroupProperty = EPropertyGroup.eOpmCategoryNameAxleTraces;
        }

        // IDynamicProperty2
        public void GetGUID(out Guid propGUID)
        {
            // Must match the Guid attribute on the class.
            propGUID = new Guid("00c7eeee-52c0-4e35-8b76-894352d808d1");
        }


        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesExtract;
        }


        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
            // Starts as disabled, so a null id or an object that is not a ZenvaNexEntityMgd
            // reports 0.
            bEnabled = 0;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            // Returns before opening a transaction when the COM object does not map to an id in
            // this database.
            if (objId.IsNull) return;
            using (Teigha.DatabaseServices.Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd net_obj = tr.GetObject(objId, Teigha.DatabaseServices.OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (net_obj != null)
                    {
                        // Tests the analysis type, not the extract type. For example, analysisType
                        // = Trace|Hatch masked with Trace gives Trace, which is not None, so the
                        // result is 1.
                        bEnabled = ((net_obj.analysisType() & EAnalysisType.eAnalysisTrace) != EAnalysisType.eAnalysisNone) ? 1 : 0;
                    }
                }
                finally
                {
                    // The read-only transaction is committed on both the normal and the
                    // exceptional path.
                    tr.Commit();
                }
            }
        }


        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            // Never read-only; availability is decided only by IsPropertyEnabled.
            bReadonly = 0;
        }


        public void GetDescription(out string szName)
        {
            // Reuses the display-name string as the description.
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesExtract;
        }


        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }


        public void GetCurrentValueType(out ushort varType)
        {
            // Declares VT_BOOL, which is why GetCurrentValueData stores a bool and
            // SetCurrentValueData unboxes varData as bool.
            varType = (ushort)VarEnum.VT_BOOL;
        }


        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Returned unchanged when the id is null or the object is of another type.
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
                        // Reads extractType, while the enabled check reads analysisType: the
                        // analysis bit decides whether the property is available, and this bit is
                        // its stored value.
                        pVarData = (net_obj.extractType() & EAnalysisType.eAnalysisTrace) != EAnalysisType.eAnalysisNone;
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
            // The document lock wraps the whole write transaction, because changing the database
            // from outside a command needs it.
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
                            // A direct unbox: varData must be a boxed bool, matching the VT_BOOL
                            // type, or an InvalidCastException is thrown.
                            if ((bool)varData)
                            {
                                // Only the trace bit is ORed in, so other extract bits set by
                                // sibling properties, such as hatch, are kept.
                                extract_type |= EAnalysisType.eAnalysisTrace;
                            }
                            else
                            {
                                // Clearing masks out only the trace bit. For example, Trace|Hatch
                                // becomes Hatch.
                                extract_type &= ~EAnalysisType.eAnalysisTrace;
                            }
                            // Writes the whole updated flag set back in one call.
                            net_obj.setExtractType(extract_type);
                        }
                    }
                    finally
                    {
                        // Commits the ForWrite change made by setExtractType.
                        tr.Commit();
                    }
                }
            }
        }


        public void Connect(object pSink)
        {
            // The cast throws if the sink does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }


        public void Disconnect()
        {
            m_pSink = null;
        }


        /// <summary>
        /// These explicit interface members forward to the public methods, so COM callers and
        /// direct callers share one implementation.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);
    }
}
