/*
 * Exposes the route linetype of a swept-path entity as a drop-down entry in AutoCAD's property
 * palette over COM. The entry is enabled from the route bit of the entity's analysis flags and
 * reports the name of the linetype the entity stores. When the list is opened,
 * GetNumPropertyValues re-reads the drawing's linetype names into a cache that the index-based
 * getters serve from. A pick is mapped back to a linetype id through the linetype table and stored
 * with setRouteLinetype under a document lock, each call running its own committed transaction.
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
    [ProgId("OPMZenvaNex.CustomProperty.34")]
    [Guid("62b229fc-ceaf-4fec-915c-c035f71e871d")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class PathLTypeProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
    {
        /// <summary>
        /// Names read by GetNumPropertyValues; the list position of each name is the index the
        /// palette uses to ask for it.
        /// </summary>
        private List<string> m_linetypes = new List<string>();
        IDynamicPropertyNotify2 m_pSink;

        public PathLTypeProperty()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNamePath;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("62b229fc-ceaf-4fec-915c-c035f71e871d");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyPathLType;
        }

        public void IsPropertyEnabled(
            object pUnk,
            out int bEnabled)
        {
            // Stays 0 when the COM object gives a null id or the object is not a swept-path
            // entity.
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
                    // Tests only the route flag: an entity whose analysis type has route and axle
                    // traces set gives 1 here and 0 in the envelope entry.
                    if (pVelvoTix != null)
                        bEnabled = ((pVelvoTix.analysisType() & VelvoTix.EAnalysisType.eAxisAnalysis) != 0) ? 1 : 0;
                }
                finally
                {
                    // Commit runs in finally so the transaction always ends, even if GetObject
                    // throws; nothing is opened for write, so nothing changes.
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyPathLType;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BSTR;
        }

        public void GetCurrentValueData(
            object pUnk,
            ref object pVarData)
        {
            // Fallback name for a null id, a non-swept-path object, an invalid route linetype id,
            // or an id that does not open as a linetype record.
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
                        if (pVelvoTix.routeLinetype().IsValid)
                        {
                            LinetypeTableRecord pLinetype = trans.GetObject(pVelvoTix.routeLinetype(),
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

            // Modifying the entity from the palette needs the document lock; it spans the whole
            // transaction, commit included.
            using (doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The entity is opened for write before the name is validated; an early
                        // return below leaves it as it was, and the commit still runs.
                        ZenvaNexEntityMgd pVelvoTix = trans.GetObject(objectId, OpenMode.ForWrite)
                            as ZenvaNexEntityMgd;
                        if (pVelvoTix != null)
                        {
                            SymbolTable? pLinetypeTable = trans.GetObject(doc.Database.LinetypeTableId, OpenMode.ForRead)
                                as SymbolTable;
                            if (pLinetypeTable == null)
                                return;

                            // A name not in the table, such as one purged after the list was read,
                            // is dropped and the route linetype stays as it was.
                            if (!pLinetypeTable.Has((string)varData))
                                return;

                            ObjectId id = pLinetypeTable[(string)varData];

                            pVelvoTix.setRouteLinetype(id);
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
            // After this, the getters return empty strings until GetNumPropertyValues fills the
            // cache again.
            m_linetypes.Clear();
            m_pSink = null;
        }

        public void GetNumPropertyValues(out long numValues)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;

            // Re-reading on every call means the count and the names served by index match the
            // drawing at the moment the list is opened.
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
            // Out-of-range indices yield an empty string rather than an exception: with two names
            // cached, index 2 returns empty.
            if (index >= m_linetypes.Count)
                return;

            valueName = m_linetypes[(int)index];
        }

        public void GetPropValueData(
            long index,
            ref object varData)
        {
            // Uses the same bounds rule as GetPropValueName; the value is the name itself, because
            // SetCurrentValueData resolves linetypes by name.
            varData = string.Empty;
            if (index >= m_linetypes.Count)
                return;

            varData = m_linetypes[(int)index];
        }

        #region IDynamicEnumProperty
        /// <summary>
        /// Explicit interface members delegate to the public methods, so both COM interfaces share
        /// the same behaviour.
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
