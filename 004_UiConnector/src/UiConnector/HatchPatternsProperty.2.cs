/*
 * Exposes a swept path entity's hatch pattern name as a drop-down property whose choices are the
 * hatch patterns found in the active database. GetNumPropertyValues rebuilds a cached list of
 * names. GetPropValueName and GetPropValueData then look up entries by index in that same list, so
 * the list is shared state between these calls, and Disconnect empties it. Reading and writing the
 * current pattern each resolve the palette's COM object to an ObjectId, open it as a
 * ZenvaNexEntityMgd in a transaction, and fall back to defaults or skip the write when that fails.
 * The property is enabled only while the entity's area clearance bit is set.
 */
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Brimerix.OPM;
using VelvoTix;
using Teigha.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Teigha.Runtime;

namespace UiConnector
{
    /// <summary>
    /// The Guid in this registration must remain identical to the value GetGUID returns.
    /// </summary>
    [ComVisible(true)]
    [Guid("8b7406be-47cb-45a4-a09a-cdd0ed30ca57")]
    [ProgId("OPMZenvaNex.CustomProperty.14")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class HatchPatternsProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
    {
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>
        /// Connect stores this sink and Disconnect clears it; no other member reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;
        /// <summary>
        /// Holds the pattern names from the last GetNumPropertyValues call. The index-based getters
        /// read from this list, so an index only means something after that call.
        /// </summary>
        private List<string> m_hatchPatterns = new List<string>();

        public HatchPatternsProperty() : base()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
        }

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("8b7406be-47cb-45a4-a09a-cdd0ed30ca57");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyPatternsHatch;
        }

        /// <summary>
        /// Disabled by default. It is enabled only when the object resolves to a swept path entity
        /// whose analysis type has the AnalysisAreaClearance bit.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;

            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (objectId.IsNull)
                return;

            using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd pathMgd = trans.GetObject(objectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (pathMgd != null)
                    {
                        // This bit test must match the one used by
                        // MiteroEntityShowHatchProperty, which is where the bit is toggled.
                        bEnabled = (pathMgd.analysisType() & EAnalysisType.AnalysisAreaClearance) != 0 ? 1 : 0;
                    }
                }
                finally
                {
                    //Save changes to the database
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyPatternsHatch;
        }

        public void GetCurrentValueName(out string szName)
        {
            // The COMException carries E_NOTIMPL back to the COM caller in place of a value name.
            throw new COMException("Not implemented", E_NOTIMPL);
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR: the value is the pattern name as a string.
            varType = (ushort)tagVARENUM.VT_BSTR;
        }

        /// <summary>
        /// Returns an empty string when the object is not found or is not a swept path entity.
        /// Otherwise it returns the name stored on the entity, whether or not that name is in the
        /// cached list.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Default Value
            pVarData = string.Empty;

            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (objectId.IsNull)
                return;

            using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd pathMgd = trans.GetObject(objectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (pathMgd != null)
                        pVarData = pathMgd.hatchPattern();
                }
                finally
                {
                    //Save changes to the database
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// The value is cast to string and stored as it is, without checking it against
        /// m_hatchPatterns. A variant that is not a string makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (objectId.IsNull)
                return;

            // Writing from the palette requires the document lock.
            using (currentDocument.LockDocument())
            {
                using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd pathMgd = trans.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (pathMgd != null)
                            pathMgd.setHatchPattern((string)varData);
                    }
                    finally
                    {
                        // Save changes to the database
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
            // Once the cached names are dropped, an enumeration must start again from
            // GetNumPropertyValues.
            m_hatchPatterns.Clear();
            m_pSink = null;
        }

        #endregion

        #region IDynamicEnumProperty Members

        /// <summary>
        /// Reloads the names on every call, so patterns added to the drawing since the previous
        /// call are included in the count and the lookups that follow.
        /// </summary>
        public void GetNumPropertyValues(out long numValues)
        {
            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            m_hatchPatterns.Clear();
            // HatchPatterns assigns the field through its out parameter, and numValues reports the
            // count of that new list.
            MiteroUtils.HatchPatterns(currentDocument.Database, out m_hatchPatterns);
            numValues = m_hatchPatterns.Count;
        }

        public void GetPropValueName(long index, out string valueName)
        {
            valueName = string.Empty;

            // An index at or past the end yields an empty name rather than an exception; for
            // example, with 3 patterns, index 3 returns "".
            if(index >= m_hatchPatterns.Count)
                return;

            valueName = m_hatchPatterns[(int)index];
        }

        /// <summary>
        /// Mirrors GetPropValueName with the same bound check. The data for each choice is the
        /// pattern name itself, identical to its display name.
        /// </summary>
        public void GetPropValueData(long index, ref object varData)
        {
            varData = string.Empty;

            if (index >= m_hatchPatterns.Count)
                return;

            varData = m_hatchPatterns[(int)index];
        }
        #endregion

        /// <summary>
        /// These explicit interface members forward to the public methods above.
        /// </summary>
        void IDynamicEnumProperty.GetPropValueData(long index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }

        void IDynamicEnumProperty.GetPropValueName(long index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }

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
    }
}
