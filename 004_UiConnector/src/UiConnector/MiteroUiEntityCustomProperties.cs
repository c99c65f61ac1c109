/*
 * Exposes seven properties of swept-path entities and their graph objects to the host's property
 * pane through COM, one class per property, each implementing IDynamicProperty2 on top of
 * BasicProperty. The caller passes the selected object as pUnk. Each class turns it into an
 * ObjectId in the active document's database, opens it as ZenvaNexEntityMgd or ZenvaNexGraphMgd
 * inside a transaction, and reads or writes one field. Three boolean properties toggle bits of the
 * entity's analysis-type mask, one maps the axle-trace color to and from a color index, one shows
 * the name of the swept path a graph belongs to, and two edit the graph's axis scales. Writes lock
 * the document before starting their transaction, and every transaction is committed in a finally
 * block.
 */
using System.Runtime.InteropServices;
using System;
using System.Windows.Forms;
using Brimerix.OPM;
using Brimerix.Framework.Runtime.Shared;
using VelvoTix;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Brimerix.ImportTable;
using Bricscad.DatabaseServices;
using Bricscad.ApplicationServices;
using Teigha;
using Teigha.Colors;

namespace UiConnector
{
    // show envelope
    [
        ClassInterface(ClassInterfaceType.None),
        Guid("089062fc-1451-4084-9e91-7253dbf0fc91"),
        ProgId("OPMZenvaNex.CustomProperty.6"),
        ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2)),
            ComVisible(true)
    ]
    public partial class MiteroEntityShowEnvelopeProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
    {
        /// <summary>
        /// The sink handed over by Connect is kept here until Disconnect clears it.
        /// </summary>
        private Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Boolean property in the envelope category, backed by the EAT_ShowMove bit of the
        /// entity's analysis-type mask.
        /// </summary>
        public MiteroEntityShowEnvelopeProperty()
        {
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameEnvelope;
        }

        /// <summary>
        /// Returns the same GUID literal as the class's Guid attribute, so the two values have to
        /// be changed together.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("089062fc-1451-4084-9e91-7253dbf0fc91");
        }

        public void GetDisplayName(out string szName)
        {

            // The display name and the description both come from SweptPathPropertyShowEnvelope,
            // so they always read the same.
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowEnvelope;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
             // Reports enabled for any pUnk, without opening the entity.
             bEnabled = 1;        
        }

        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowEnvelope;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Type code for the value; it has to stay in step with the bool that
            // GetCurrentValueData stores in pVarData.
            varType = 11;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // false is set first, so the caller gets a defined value when the id is null or the
            // object is not a ZenvaNexEntityMgd.
            pVarData = false;
            Bricscad.ApplicationServices.Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            // pUnk is resolved only against the active document's database; when the resulting id
            // is null, the method returns with false.
            ObjectId  id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The object is opened for read and cast with as, so an object of another type
                    // leaves pVarData at false instead of throwing.
                    ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // The flag is read as a single bit: the mask is ANDed with EAT_ShowMove and
                    // compared with EAT_None, so other bits in the mask do not affect the result.
                    if (entity != null)
                        pVarData = (((int)entity.analysisType() & (int)EAnalysisType.EAT_ShowMove) != (int)EAnalysisType.EAT_None);
                }
                finally
                {
                    // Commit sits in finally, so the transaction ends committed even if GetObject
                    // throws; the exception still propagates after the using block disposes the
                    // transaction.
                    transaction.Commit();
                }
            }
        }




        /// <summary>
        /// Applies varData to the EAT_ShowMove bit of the entity's analysis type; varData must be a
        /// boxed bool, because the unboxing cast throws for anything else.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            Bricscad.ApplicationServices.Document curDoc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, curDoc.Database);
            if (id.IsNull)
                return ;
            // The lock is taken before the transaction starts and released only after the
            // transaction is committed and disposed, so the whole write runs under it.
            using (curDoc.LockDocument())
            {
                using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (entity != null)
                        {
                            // The whole mask is read, one or two bits are changed, and the mask is
                            // written back, so bits belonging to the other show properties are
                            // kept.
                            int anal = (int)entity.analysisType();
                            // Turning the flag on sets only EAT_ShowMove;
                            // EAT_ShowConditionsAndMovements is not restored.
                            if ((bool)varData == true)
                                anal = anal | (int)EAnalysisType.EAT_ShowMove;
                            else
                            {
                                // Turning it off clears EAT_ShowMove and
                                // EAT_ShowConditionsAndMovements together. For example, a mask
                                // with ShowMove, ShowConditionsAndMovements and ShowPath keeps
                                // only ShowPath, and setting true afterwards gives ShowMove plus
                                // ShowPath.
                                anal = anal & ~(int)EAnalysisType.EAT_ShowMove;
                                anal = anal & ~(int)EAnalysisType.EAT_ShowConditionsAndMovements;
                            }


                            // The int is cast back to EAnalysisType and written in one call while
                            // the entity is open for write.
                            entity.setAnalysisType((EAnalysisType)anal);
                        }
                    }
                    finally
                    {
                        // Commit runs even when the bool cast or the write throws; whatever
                        // changed before the throw is kept, and the exception then propagates.
                        transaction.Commit();
                    }
                }
            }
        }




        /// <summary>
        /// Casts the sink to IDynamicPropertyNotify2 and stores it; an object without that
        /// interface makes the cast throw.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Drops the stored sink; calling this without a prior Connect just leaves the field null.
        /// </summary>
        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// The explicit interface members forward to the public methods of the same name, so
        /// interface callers and direct callers get identical results.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion
    }

    // show path
    [
        ClassInterface(ClassInterfaceType.None),
        Guid("62ee9c3e-7fa4-4ecd-9c7e-f23b2a7b3ae8"),
        ProgId("OPMZenvaNex.CustomProperty.7"),
        ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2)),
            ComVisible(true)
    ]
    public partial class MiteroEntityShowRouteProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
    {
        /// <summary>
        /// Sink stored by Connect and cleared by Disconnect, as in the other properties.
        /// </summary>
        private Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Boolean property in the path category, backed by the EAT_ShowPath bit of the
        /// analysis-type mask.
        /// </summary>
        public MiteroEntityShowRouteProperty()
        {
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNamePath;
        }

        public void GetGUID(out Guid propGUID)
        {
            // Must match the Guid attribute on this class.
            propGUID = new Guid("62ee9c3e-7fa4-4ecd-9c7e-f23b2a7b3ae8");
        }

        public void GetDisplayName(out string szName)
        {

            // SweptPathPropertyShowPath serves as both the display name and the description.
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowPath;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
            bEnabled = 1;        
        }

        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowPath;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Same type code as the other show flags, since the value is again a bool.
            varType = 11;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Defaults to false for a null id or an object that is not a ZenvaNexEntityMgd.
            pVarData = false;
            Bricscad.ApplicationServices.Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // Tests only EAT_ShowPath; a mask holding just ShowMove reads false here while
                    // the envelope property reads true.
                    if (entity != null)
                        pVarData = (((int)entity.analysisType() & (int)EAnalysisType.EAT_ShowPath) != (int)EAnalysisType.EAT_None);
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }




        /// <summary>
        /// Unlike the envelope setter, turning this flag off clears only EAT_ShowPath and leaves
        /// every other bit alone.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            Bricscad.ApplicationServices.Document curDoc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, curDoc.Database);
            if (id.IsNull)
                return;
            using (curDoc.LockDocument())
            {
                using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (entity != null)
                        {
                            // Read-modify-write of the mask: with only ShowAxles set, true gives
                            // ShowAxles plus ShowPath, and false returns to ShowAxles alone.
                            int anal = (int)entity.analysisType();
                            if ((bool)varData == true)
                                anal = anal | (int)VelvoTix.EAnalysisType.EAT_ShowPath;
                            else
                                anal = anal & ~(int)VelvoTix.EAnalysisType.EAT_ShowPath;

                            // The enum is written with its namespace here, but it resolves to the
                            // same EAnalysisType used unqualified elsewhere in the file.
                            entity.setAnalysisType((VelvoTix.EAnalysisType)anal);
                        }
                    }
                    finally
                    {
                        // Committed in finally, so the transaction ends committed even if the cast
                        // or the write throws.
                        transaction.Commit();
                    }
                }
            }
        }




        /// <summary>
        /// An object that does not implement IDynamicPropertyNotify2 makes this cast throw.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Clears the sink held since Connect.
        /// </summary>
        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            // Forwards to this class's GetCurrentValueName.
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion
    }

    // show axles traces
    [
        ClassInterface(ClassInterfaceType.None),
        Guid("7392c191-5447-4c59-8885-b268d85a0b71"),
        ProgId("OPMZenvaNex.CustomProperty.8"),
        ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2)),
            ComVisible(true)
    ]
    public partial class MiteroEntityShowAxlesProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
    {
        /// <summary>
        /// Sink kept between Connect and Disconnect.
        /// </summary>
        private Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Boolean property in the axle-traces category, backed by EAT_ShowAxles;
        /// AxlesTracesColorProperty tests the same bit to decide whether the color can be edited.
        /// </summary>
        public MiteroEntityShowAxlesProperty()
        {
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameAxleTraces;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("7392c191-5447-4c59-8885-b268d85a0b71");
        }

        public void GetDisplayName(out string szName)
        {

            // SweptPathPropertyShowAxlesTraces serves as both the display name and the
            // description.
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowAxlesTraces;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
            bEnabled = 1;        
        }

        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowAxlesTraces;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = 11;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // false is the result for a null id or an object of another type.
            pVarData = false;
            Bricscad.ApplicationServices.Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // Same single-bit test as the other show properties, applied to EAT_ShowAxles.
                    if (entity != null)
                        pVarData = (((int)entity.analysisType() & (int)EAnalysisType.EAT_ShowAxles) != (int)EAnalysisType.EAT_None);
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }




        /// <summary>
        /// Setting or clearing EAT_ShowAxles also changes what
        /// AxlesTracesColorProperty.IsPropertyEnabled reports for the same entity.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            Bricscad.ApplicationServices.Document curDoc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, curDoc.Database);
            if (id.IsNull)
                return;
            using (curDoc.LockDocument())
            {
                using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (entity != null)
                        {
                            // Only the EAT_ShowAxles bit changes; the rest of the mask is written
                            // back as read.
                            int anal = (int)entity.analysisType();
                            if ((bool)varData == true)
                                anal = anal | (int)EAnalysisType.EAT_ShowAxles;
                            else
                                anal = anal & ~(int)EAnalysisType.EAT_ShowAxles;

                            entity.setAnalysisType((EAnalysisType)anal);
                        }
                    }
                    finally
                    {
                        // The commit in finally ends the transaction committed on both the normal
                        // and the exception path.
                        transaction.Commit();
                    }
                }
            }
        }




        /// <summary>
        /// Stores the sink; the cast throws for an object without IDynamicPropertyNotify2.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion
    }


    // axles traces color
    [ClassInterface(ClassInterfaceType.None),
        Guid("ea6d0edc-7975-4d49-be2d-f3a6b0301bd2"),
        ProgId("OPMZenvaNex.CustomProperty.9"),
        ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2)),
            ComVisible(true)]
    public class AxlesTracesColorProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
    {
        /// <summary>
        /// Sink stored by Connect and cleared by Disconnect.
        /// </summary>
        private Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;

        /// <summary>
        /// Color of the axle traces, in the same category as the show-axles flag; the entity stores
        /// an RGB color, while this property exchanges a color index with the caller.
        /// </summary>
        public AxlesTracesColorProperty()
        {
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameAxleTraces;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("ea6d0edc-7975-4d49-be2d-f3a6b0301bd2");
        }

        public void GetDisplayName(out string szName)
        {

            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesColor;
        }

        /// <summary>
        /// Enabled only while the entity's EAT_ShowAxles bit is set; bEnabled starts at 0, so a
        /// null id or an object that is not a ZenvaNexEntityMgd leaves the property disabled.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
             bEnabled = 0;
             bool enabled = false;
            var db = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, db);
            if (id.IsNull)
                return;
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (entity != null)
                    {
                        // A mask with only ShowPath gives false and bEnabled 0, while ShowPath
                        // plus ShowAxles gives true and bEnabled 1.
                        enabled = (((int)entity.analysisType() & (int)EAnalysisType.EAT_ShowAxles) == (int)EAnalysisType.EAT_None) ? false : true;
                        bEnabled = enabled ? 1 : 0;
                    }

                }
                finally
                {
                    transaction.Commit();
                }
            }
            
        }

        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            // Never reported read-only; whether the value can be edited depends on
            // IsPropertyEnabled.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesColor;
        }

        public void GetCurrentValueName(out string szName)
        {
            // The same fixed value name is returned for every entity, and the explicit
            // IDynamicProperty2 member forwards here.
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Type code for the color value; unlike the boolean and double properties, the data
            // passed with it is an int color index.
            varType = 29;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // 256 is reported for a null id or an object of another type; SetCurrentValueData
            // never writes an index above 255.
            pVarData = 256;
            var db = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, db);
            if (id.IsNull)
                return;
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // The stored RGB is turned into an index by LookUpAci, calling
                    // axlesTrailsColor() once per channel; the int cast makes pVarData an int
                    // instead of the lookup's own return type.
                    if (entity != null)
                        pVarData = (int)Teigha.Colors.EntityColor.LookUpAci(entity.axlesTrailsColor().Red, entity.axlesTrailsColor().Green, entity.axlesTrailsColor().Blue);
                }
                finally
                {
                    transaction.Commit();
                }
            }
          
        }




        /// <summary>
        /// varData must be a boxed int; the index is converted to RGB before it is stored, so the
        /// entity keeps an RGB color, not the index.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // The unboxing cast runs before the id check, so a varData that is not an int throws
            // even when pUnk maps to no object.
            int clrIndex = (int)varData;
            var curDoc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, curDoc.Database);
            if (id.IsNull)
                return;
            using (curDoc.LockDocument())
            {
                using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The lookup runs on the byte-truncated index before the range check; for
                        // 256 it looks up index 0, but that result is discarded because 256 fails
                        // the test below.
                        var res = Teigha.Colors.EntityColor.LookUpRgb((byte)clrIndex);
                        ZenvaNexEntityMgd entity = transaction.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        // Only indexes up to 255 are written. For index 1, LookUpRgb(1) supplies
                        // the RGB, ColorFromTrueColor converts it to the type setAxlesTrailsColor
                        // takes, and a later read maps it back through LookUpAci.
                        if (entity != null && clrIndex <= 255)
                            entity.setAxlesTrailsColor(MiteroUtils.ColorFromTrueColor(res));
                    }
                    finally
                    {
                        // Committed in finally, as in every other property here.
                        transaction.Commit();
                    }
                }
            }
        }




        /// <summary>
        /// Keeps the sink until Disconnect; an incompatible object makes the cast throw.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Clears the stored sink.
        /// </summary>
        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// The explicit members forward to the public methods; here GetCurrentValueName is the one
        /// defined above.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion
    }

    // graph owner
    [
        ClassInterface(ClassInterfaceType.None),
        Guid("cf6d1fcd-f038-44c9-b261-fef3a3661493"),
        ProgId("OPMZenvaNex.CustomProperty.10"),
        ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2)),
            ComVisible(true)
    ]
    public partial class GraphOwnerNameProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
    {
        /// <summary>
        /// Sink stored by Connect and cleared by Disconnect.
        /// </summary>
        private Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Read-only text property that shows the name of the swept path a graph refers to.
        /// </summary>
        public GraphOwnerNameProperty()
        {
            // Applies to graph objects, not swept paths. The id from pUnk is cast to
            // ZenvaNexGraphMgd.
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameGraph;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("cf6d1fcd-f038-44c9-b261-fef3a3661493");
        }

        public void GetDisplayName(out string szName)
        {

            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphOwnerName;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
             // Reported enabled for any pUnk, with no lookup.
             bEnabled = 1;        
        }

        /// <summary>
        /// Reported read-only, and SetCurrentValueData below does nothing, so the name cannot be
        /// changed through this property.
        /// </summary>
        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            bReadonly = 1;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphOwnerName;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Type code paired with the string that GetCurrentValueData stores.
            varType = 8;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // An empty string is the result for a null id, an object that is not a graph, a graph
            // whose swept-path id is null or erased, or a target that is not a ZenvaNexEntityMgd.
            pVarData = string.Empty;
            Bricscad.ApplicationServices.Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexGraphMgd entity = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexGraphMgd;
                    if (entity != null)
                    {
                        // The graph holds only the id of its swept path; that id is followed in
                        // the same transaction to read the entity's name.
                        ObjectId swId = entity.sweptPathId();
                        // A null or erased swept-path id is skipped without calling GetObject,
                        // which leaves the empty string in place.
                        ZenvaNexEntityMgd sw = (swId.IsNull || swId.IsErased) ? null : transaction.GetObject(swId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (sw != null)
                            pVarData = sw.name();
                    }
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }




        /// <summary>
        /// Writes nothing; any value passed in is discarded.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
        }




        /// <summary>
        /// Casts and keeps the sink, as in the other properties.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion
    }


    // graph X scale
    [
        ClassInterface(ClassInterfaceType.None),
        Guid("f782e01b-61e1-4dd8-8aee-0f3a68a58497"),
        ProgId("OPMZenvaNex.CustomProperty.11"),
        ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2)),
            ComVisible(true)
    ]
    public partial class GraphXScaleProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
    {
        /// <summary>
        /// Sink kept between Connect and Disconnect.
        /// </summary>
        private Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Double-valued property in the graph category, read through xScale() and written through
        /// setXScale() on a ZenvaNexGraphMgd.
        /// </summary>
        public GraphXScaleProperty()
        {
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameGraph;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("f782e01b-61e1-4dd8-8aee-0f3a68a58497");
        }

        public void GetDisplayName(out string szName)
        {

            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphXScale;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
             bEnabled = 1;        
        }

        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphXScale;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Type code paired with the double stored in pVarData.
            varType = 5;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // 0.0 is returned for a null id or an object that is not a graph, which looks the same
            // as a stored scale of 0.0.
            pVarData = 0.0;
            Bricscad.ApplicationServices.Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexGraphMgd graph = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexGraphMgd;
                    if (graph != null)
                    {
                        // The double from xScale() is boxed into pVarData unchanged.
                        pVarData = graph.xScale();
                    }
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }




        /// <summary>
        /// varData must be a boxed double, because a boxed int or float fails the unboxing cast;
        /// the value reaches setXScale as given, with no range check in this method.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            Bricscad.ApplicationServices.Document curDoc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, curDoc.Database);
            if (id.IsNull)
                return;
            // The lock is held across the whole write transaction, including its commit.
            using (curDoc.LockDocument())
            {
                using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexGraphMgd graph = transaction.GetObject(id, OpenMode.ForWrite) as ZenvaNexGraphMgd;
                        if (graph != null)
                        {
                            graph.setXScale((double)varData);
                        }
                    }
                    finally
                    {
                        // Committed in finally, so the transaction ends committed even when the
                        // cast throws.
                        transaction.Commit();
                    }
                }
            }
        }




        /// <summary>
        /// Stores the sink; the cast throws for an object without IDynamicPropertyNotify2.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion
    }


    // graph Y scale
    [
        ClassInterface(ClassInterfaceType.None),
        Guid("8a5ca69c-2e37-461c-b7ea-8ee5b40bdb74"),
        ProgId("OPMZenvaNex.CustomProperty.12"),
        ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2)),
            ComVisible(true)
    ]
    public partial class GraphYScaleProperty : BasicProperty, Brimerix.OPM.IDynamicProperty2
    {
        /// <summary>
        /// Sink stored by Connect and cleared by Disconnect.
        /// </summary>
        private Brimerix.OPM.IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Works like GraphXScaleProperty but through yScale() and setYScale(), as a separate
        /// property with its own GUID.
        /// </summary>
        public GraphYScaleProperty()
        {
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameGraph;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("8a5ca69c-2e37-461c-b7ea-8ee5b40bdb74");
        }

        public void GetDisplayName(out string szName)
        {

            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphYScale;
        }

        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
             bEnabled = 1;        
        }

        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphYScale;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Same type code as the X scale, since both exchange a double.
            varType = 5;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // 0.0 stands for a null id or an object that is not a graph.
            pVarData = 0.0;
            Bricscad.ApplicationServices.Document doc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;
            using (Transaction transaction = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexGraphMgd graph = transaction.GetObject(id, OpenMode.ForRead) as ZenvaNexGraphMgd;
                    if (graph != null)
                    {
                        pVarData = graph.yScale();
                    }
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }




        /// <summary>
        /// Writes setYScale under the document lock; an object that is not a graph is skipped, and
        /// the transaction is still committed.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            Bricscad.ApplicationServices.Document curDoc = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, curDoc.Database);
            if (id.IsNull)
                return;
            using (curDoc.LockDocument())
            {
                using (Transaction transaction = curDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexGraphMgd graph = transaction.GetObject(id, OpenMode.ForWrite) as ZenvaNexGraphMgd;
                        if (graph != null)
                        {
                            // The unboxing cast requires varData to hold a double exactly.
                            graph.setYScale((double)varData);
                        }
                    }
                    finally
                    {
                        // Commit sits in finally, like every other transaction in this file.
                        transaction.Commit();
                    }
                }
            }

        }




        /// <summary>
        /// Keeps the sink until Disconnect clears it.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        /// <summary>
        /// Forwards to the public GetCurrentValueData, so both entry points return the same default
        /// and value.
        /// </summary>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }

        #endregion
    }
}
