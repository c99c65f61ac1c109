/*
 * Exposes whether a swept path entity shows its hatch as a true/false property, backed by the
 * AnalysisAreaClearance bit in the entity's analysis type flags. The getter reads that bit, and
 * the setter sets or clears it while keeping the other bits. Both first resolve the palette's COM
 * object to an ObjectId and open it in a transaction. The hatch color, pattern and transparency
 * properties test the same bit in IsPropertyEnabled, so changing this value decides whether they
 * can be edited.
 */
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Brimerix.OPM;
using VelvoTix;
using Teigha.Geometry;
using System;
using System.Runtime.InteropServices;
using Teigha.Runtime;

namespace UiConnector
{
    /// <summary>
    /// The Guid in this registration must stay equal to the value GetGUID returns.
    /// </summary>
    [ComVisible(true)]
    [Guid("7d6a0dbe-dd55-4a36-8f27-b6042fd64a54")]
    [ProgId("OPMZenvaNex.CustomProperty.15")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class MiteroEntityShowHatchProperty : BasicProperty, IDynamicProperty2
    {
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        private IDynamicPropertyNotify2 m_pSink = null;

        public MiteroEntityShowHatchProperty() : base()
        {
            // Uses the hatch category, alongside the properties this flag enables.
            GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
        }

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("7d6a0dbe-dd55-4a36-8f27-b6042fd64a54");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowHatch;
        }

        /// <summary>
        /// Always enabled, unlike the hatch properties whose enabled state depends on this value.
        /// </summary>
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowHatch;
        }

        public void GetCurrentValueName(out string szName)
        {
            // The COMException reports E_NOTIMPL to the COM caller in place of a value name.
            throw new COMException("Not implemented", E_NOTIMPL);
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BOOL matches the boxed bool that GetCurrentValueData returns.
            varType = (ushort)tagVARENUM.VT_BOOL;
        }

        /// <summary>
        /// Returns false when the object does not resolve to a swept path entity. Otherwise it
        /// returns true exactly when the AnalysisAreaClearance bit is set, whatever the other flags
        /// hold.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Default Value
            pVarData = false;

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
                        pVarData = (pathMgd.analysisType() & EAnalysisType.AnalysisAreaClearance) != 0;
                }
                finally
                {
                    //Save changes to the database
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// The variant must hold a boxed bool; the cast inside the transaction throws
        /// InvalidCastException otherwise.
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
                        {
                            // An int copy lets the bit be added with OR or removed by ANDing with
                            // its complement. Either way, every other bit in the flags keeps the
                            // value it was read with.
                            int analType = (int)pathMgd.analysisType();
                            if ((bool)varData == true)
                                analType = analType | (int)EAnalysisType.AnalysisAreaClearance;
                            else
                                analType = analType & (~((int)EAnalysisType.AnalysisAreaClearance));
                            // The whole flag set is written back, and only AnalysisAreaClearance
                            // can differ from what was read.
                            pathMgd.setAnalysisType((EAnalysisType)analType);
                        }
                    }
                    finally
                    {
                        // Save changes to the database
                        trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Connect stores this sink and Disconnect clears it; nothing in this class reads it.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// These explicit interface members forward to the public methods above.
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
}
