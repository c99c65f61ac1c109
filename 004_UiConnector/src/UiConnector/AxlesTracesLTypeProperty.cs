/*
 * Exposes the axle-traces linetype of a swept-path entity as a drop-down entry in AutoCAD's
 * property palette over COM. The entry is enabled only when the entity's analysis flags include
 * axle traces, and it shows the name of the linetype record the entity points to.
 * GetNumPropertyValues caches the drawing's linetype names, and the index-based getters hand them
 * to the palette. A chosen name is resolved through the linetype table, and its id is stored with
 * setAxlesTrailsLinetype under a document lock, each call inside its own committed transaction.
 */
namespace UiConnector
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.DatabaseServices;

    using Brimerix.OPM;

    using VelvoTix;

    [ComVisible(true)]
    [ProgId("OPMZenvaNex.CustomProperty.33")]
    [Guid("082b12a2-0910-4393-8bca-90abb9df3756")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class AxlesTracesLTypeProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
    {
        /// <summary>
        /// Cache refilled by GetNumPropertyValues and cleared by Disconnect; GetPropValueName and
        /// GetPropValueData index straight into it.
        /// </summary>
        private List<string> m_linetypes = new List<string>();
        IDynamicPropertyNotify2 m_pSink;

        public AxlesTracesLTypeProperty()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameAxleTraces;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("082b12a2-0910-4393-8bca-90abb9df3756");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesLType;
        }

        public void IsPropertyEnabled(
            object pUnk,
            out int bEnabled)
        {
            // Starts disabled, so a null id or an object that is not a swept-path entity leaves
            // the entry greyed out.
            bEnabled = 0;

            Document doc = Application.DocumentManager.MdiActiveDocument;

            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objectId.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd pVelvoTix = trans.GetObject(objectId, OpenMode.ForRead)
                        as ZenvaNexEntityMgd;
                    // Only the axle-traces bit of the analysis flags matters: an entity with just
                    // envelope and route analysis set gives 0 here, while adding axle traces gives
                    // 1.
                    if (pVelvoTix != null)
                        bEnabled = ((pVelvoTix.analysisType() & VelvoTix.EAnalysisType.eWheelsAnalysis) != 0) ? 1 : 0;
                }
                finally
                {
                    // The finally block ends the read-only transaction on every path, including a
                    // throwing GetObject; committing it writes nothing.
                    trans.Commit();
                }
            }
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesLType;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BSTR;
        }

        public void GetCurrentValueData(
            object pUnk,
            ref object pVarData)
        {
            // This name is returned whenever the object or its linetype cannot be resolved: null
            // id, another entity type, an invalid linetype id, or an id that is not a linetype
            // record.
            pVarData = "Continuous";

            Document doc = Application.DocumentManager.MdiActiveDocument;

            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objectId.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd pVelvoTix = trans.GetObject(objectId, OpenMode.ForRead)
                        as ZenvaNexEntityMgd;
                    if (pVelvoTix != null)
                    {
                        if (pVelvoTix.axlesTrailsLinetype().IsValid)
                        {
                            LinetypeTableRecord pLinetype = trans.GetObject(pVelvoTix.axlesTrailsLinetype(),
                                OpenMode.ForRead) as LinetypeTableRecord;

                            if (pLinetype != null)
                                pVarData = pLinetype.Name;
                        }
                    }
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        public void SetCurrentValueData(
            object pUnk,
            object varData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;

            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);

            if (objectId.IsNull)
                return;

            // The lock lets the palette modify the database; it wraps the transaction so the write
            // and the commit both happen while locked.
            using (doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Opened for write before the name is checked; the early returns below
                        // leave it unchanged, and the finally block still commits.
                        ZenvaNexEntityMgd pVelvoTix = trans.GetObject(objectId, OpenMode.ForWrite)
                            as ZenvaNexEntityMgd;
                        if (pVelvoTix != null)
                        {
                            SymbolTable? pLinetypeTable = trans.GetObject(doc.Database.LinetypeTableId, OpenMode.ForRead)
                                as SymbolTable;
                            if (pLinetypeTable == null)
                                return;

                            // Unknown names change nothing: a name no longer in the table keeps
                            // the entity's existing axle-traces linetype.
                            if (!pLinetypeTable.Has((string)varData))
                                return;

                            ObjectId id = pLinetypeTable[(string)varData];

                            pVelvoTix.setAxlesTrailsLinetype(id);
                        }
                    }
                    finally
                    {
                        trans.Commit();
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            // Clearing the cache makes out-of-range lookups return empty strings until the list is
            // rebuilt.
            m_linetypes.Clear();
            m_pSink = null;
        }

        public void GetNumPropertyValues(out long numValues)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;

            // Rebuilding on each call keeps the count and the indexed names in step with the
            // drawing's current linetype table.
            m_linetypes.Clear();
            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    MiteroUtils.Linetypes(trans, doc.Database, out m_linetypes);
                }
                finally
                {
                    trans.Commit();
                }
            }

            numValues = m_linetypes.Count;
        }

        public void GetPropValueName(
            long index,
            out string valueName)
        {
            valueName = string.Empty;
            // Indices at or beyond the count return an empty string: with five names cached,
            // indices 0 to 4 give names and 5 gives empty.
            if (index >= m_linetypes.Count)
                return;

            valueName = m_linetypes[(int)index];
        }

        public void GetPropValueData(
            long index,
            ref object varData)
        {
            // Mirrors GetPropValueName, so the data handed to SetCurrentValueData is the same
            // linetype name the user saw.
            varData = string.Empty;
            if (index >= m_linetypes.Count)
                return;

            varData = m_linetypes[(int)index];
        }

        #region IDynamicEnumProperty
        /// <summary>
        /// These forwarders route both COM interfaces to the public methods above, so there is one
        /// implementation for each call.
        /// </summary>
        void IDynamicEnumProperty.GetPropValueName(
            long index,
            out string valueName)
        {
            this.GetPropValueName(index, out valueName);
        }

        void IDynamicEnumProperty.GetPropValueData(
            long index,
            ref object varData)
        {
            this.GetPropValueData(index, ref varData);
        }
        #endregion

        #region IDynamicProperty2
        void IDynamicProperty2.GetDisplayName(
            out string name)
        {
            this.GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(
            out string description)
        {
            this.GetDescription(out description);
        }

        void IDynamicProperty2.GetCurrentValueName(
            out string name)
        {
            this.GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(
            object pUnk,
            ref object varData)
        {
            this.GetCurrentValueData(pUnk, ref varData);
        }
        #endregion
    }
}
