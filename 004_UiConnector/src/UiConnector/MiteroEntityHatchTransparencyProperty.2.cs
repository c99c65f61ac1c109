/*
 * Exposes a swept path entity's hatch transparency as a 16-bit integer that can be edited only
 * while the entity's area clearance bit is set. IsPropertyEnabled, the getter and the setter each
 * resolve the palette's COM object to an ObjectId in the active document and open it as a
 * ZenvaNexEntityMgd inside a transaction. The entity holds the value as a double. It is rounded to
 * an Int16 on read and converted back to double on write, and writes outside 0 to 100 are dropped.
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
    [ComVisible(true)]
    [Guid("6e3b98af-5315-4206-b3ac-d19e9492205b")]
    [ProgId("OPMZenvaNex.CustomProperty.16")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class MiteroEntityHatchTransparencyProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// The HRESULT carried by the COMException that GetCurrentValueName throws.
        /// </summary>
        private const int E_NOTIMPL = unchecked((int)0x80004001);

        private IDynamicPropertyNotify2 m_pSink = null;

        public MiteroEntityHatchTransparencyProperty() : base()
        {
            // Uses the hatch category, the same one the other hatch properties use.
            GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
        }

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("6e3b98af-5315-4206-b3ac-d19e9492205b");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyTransparencyHatch;
        }

        /// <summary>
        /// Disabled unless the object resolves to a swept path entity with the
        /// AnalysisAreaClearance bit set. This is the same bit that MiteroEntityShowHatchProperty
        /// toggles.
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyTransparencyHatch;
        }

        public void GetCurrentValueName(out string szName)
        {
            // The COM caller receives E_NOTIMPL instead of a value name.
            throw new COMException("Not implemented", E_NOTIMPL);
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_I2 matches the Int16 that GetCurrentValueData boxes.
            varType = (ushort)tagVARENUM.VT_I2;
        }

        /// <summary>
        /// Returns 0 when nothing resolves. Convert.ToInt16 rounds the stored double to the nearest
        /// integer and sends halves to the even neighbour, so 12.5 reads as 12 and 13.5 as 14. A
        /// stored value outside the Int16 range throws OverflowException.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Default Value
            pVarData = 0;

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
                        pVarData = Convert.ToInt16(pathMgd.hatchTransparency());
                }
                finally
                {
                    //Save changes to the database
                    trans.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (objectId.IsNull)
                return;

            // The conversion runs before the lock and the transaction, so a value Convert.ToInt16
            // cannot handle throws without touching the database; for example, 40000 overflows.
            short transparency = Convert.ToInt16(varData);
            // Values outside 0 to 100 are ignored silently: 101 or -1 leave the stored
            // transparency unchanged, and no error reaches the palette.
            if(transparency > 100 || transparency < 0)
                return;

            // Writing from the palette, outside any command, requires the document lock.
            using (currentDocument.LockDocument())
            {
                using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd pathMgd = trans.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        // The validated short is widened to double, so 50 is stored as 50.0.
                        if (pathMgd != null)
                            pathMgd.setHatchTransparency(Convert.ToDouble(transparency));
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
        /// The sink is stored here and cleared in Disconnect; nothing in this class reads it.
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
