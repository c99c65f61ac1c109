/*
 * Exposes the envelope linetype of a swept-path entity as a drop-down entry in AutoCAD's property
 * palette over COM. The entry is enabled from the entity's analysis flags and shows the current
 * linetype name. Its list is filled through GetNumPropertyValues, which caches the drawing's
 * linetype names for the index-based getters. A pick is written back by looking the name up in the
 * linetype table and storing its id on the entity under a document lock, and each call uses its
 * own committed transaction.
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
    [ProgId("OPMZenvaNex.CustomProperty.32")]
    [Guid("fc0dffea-58f1-4150-8e76-b02081af7f92")]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ClassInterface(ClassInterfaceType.None)]
    public partial class EnvelopeLTypeProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
    {
        /// <summary>
        /// Linetype names filled by GetNumPropertyValues; the index-based getters read from it, so
        /// its order decides which index maps to which name.
        /// </summary>
        private List<string> m_linetypes = new List<string>();
        IDynamicPropertyNotify2 m_pSink;

        public EnvelopeLTypeProperty()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelope;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("fc0dffea-58f1-4150-8e76-b02081af7f92");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeLType;
        }

        public void IsPropertyEnabled(
            object pUnk,
            out int bEnabled)
        {
            // Disabled is the default, and it stays when the COM object maps to a null id or the
            // opened object is not a swept-path entity.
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
                    // The analysis type is a flag set and only the envelope bit is tested, so an
                    // entity with envelope and route analysis set gives 1 here and 0 in the
                    // axle-traces entry.
                    if (pVelvoTix != null)
                        bEnabled = ((pVelvoTix.analysisType() & VelvoTix.EAnalysisType.eEnvelopeAnalysis) != 0) ? 1 : 0;
                }
                finally
                {
                    // Committing in finally ends the transaction on every path, including when
                    // GetObject throws; nothing was opened for write, so the commit changes
                    // nothing.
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeLType;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BSTR;
        }

        public void GetCurrentValueData(
            object pUnk,
            ref object pVarData)
        {
            // This fallback is kept when the id is null, the object is not a swept-path entity,
            // its linetype id is invalid, or that id opens as no linetype record.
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
                        if (pVelvoTix.envelopeLinetype().IsValid)
                        {
                            LinetypeTableRecord pLinetype = trans.GetObject(pVelvoTix.envelopeLinetype(),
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

            // Writes from the palette need the document lock; it is taken before the transaction
            // so it covers both the change and the commit.
            using (doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd pVelvoTix = trans.GetObject(objectId, OpenMode.ForWrite)
                            as ZenvaNexEntityMgd;
                        if (pVelvoTix != null)
                        {
                            SymbolTable? pLinetypeTable = trans.GetObject(doc.Database.LinetypeTableId, OpenMode.ForRead)
                                as SymbolTable;
                            if (pLinetypeTable == null)
                                return;

                            // A name missing from the table, for example one purged after the list
                            // was built, is ignored and the entity keeps its current linetype.
                            if (!pLinetypeTable.Has((string)varData))
                                return;

                            ObjectId id = pLinetypeTable[(string)varData];

                            pVelvoTix.setEnvelopeLinetype(id);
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
            // With the cache empty, GetPropValueName and GetPropValueData return empty strings
            // until GetNumPropertyValues runs again.
            m_linetypes.Clear();
            m_pSink = null;
        }

        public void GetNumPropertyValues(out long numValues)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;

            // The list is rebuilt from the drawing on every call, so linetypes loaded or purged
            // since the last call show up in the count and in the names read by index.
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
            // An index at or past the end gives an empty string instead of throwing: with three
            // names cached, index 3 returns empty.
            if (index >= m_linetypes.Count)
                return;

            valueName = m_linetypes[(int)index];
        }

        public void GetPropValueData(
            long index,
            ref object varData)
        {
            // Same bounds rule as GetPropValueName; data and name are the same string, since
            // SetCurrentValueData looks the linetype up by name.
            varData = string.Empty;
            if (index >= m_linetypes.Count)
                return;

            varData = m_linetypes[(int)index];
        }

        #region IDynamicEnumProperty
        /// <summary>
        /// The explicit interface members forward to the public methods, so calls through either
        /// COM interface and direct calls share one implementation.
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
