/*
 * Exposes the hatch color of a swept path entity as a color-picker property that can be edited
 * only while the entity's area clearance analysis bit is set. IsPropertyEnabled, the getter and
 * the setter each resolve the palette's COM object to an ObjectId in the active document and open
 * it as a ZenvaNexEntityMgd in a transaction. When that fails, they return defaults or skip the
 * write. Colors travel as ACI indexes: the stored RGB is mapped to an index on read, and a chosen
 * index is mapped back to RGB before it is stored.
 */
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Brimerix.OPM;
using VelvoTix;
using Teigha.Geometry;
using System;
using System.Runtime.InteropServices;
using Teigha.Runtime;
using Teigha.Colors;

namespace UiConnector
{
    /// <summary>
    /// The Guid in this registration must match the value GetGUID returns.
    /// </summary>
    [ComVisible(true)]
    [Guid("0120eedf-2ca1-4556-a0fc-0167e2bcd2b9")]
    [ProgId("OPMZenvaNex.CustomProperty.17")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class HatchColorProperty : BasicProperty, IDynamicProperty2
    {
        private IDynamicPropertyNotify2 m_pSink = null;

        public HatchColorProperty() : base()
        {
            // Uses the hatch category, the same one the other hatch properties use.
            GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
        }

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("0120eedf-2ca1-4556-a0fc-0167e2bcd2b9");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyHatchColor;
        }

        /// <summary>
        /// Starts disabled and stays disabled when the object cannot be resolved, is not a swept
        /// path entity, or lacks the AnalysisAreaClearance bit. MiteroEntityShowHatchProperty
        /// toggles that same bit.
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

            // This transaction only reads, so no document lock is taken. Committing in finally
            // closes the transaction whatever the outcome.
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyHatchColor;
        }

        /// <summary>
        /// Together with VT_USERDEFINED, this value name marks the value as a color index for the
        /// palette.
        /// </summary>
        public void GetCurrentValueName(out string szName)
        {
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)tagVARENUM.VT_USERDEFINED;
        }

        /// <summary>
        /// Returns 256 when no swept path entity is found. Otherwise the value is the ACI index
        /// that EntityColor.LookUpAci gives for the hatch color's red, green and blue channels.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Default Value
            pVarData = 256;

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
                        pVarData = (int)EntityColor.LookUpAci(pathMgd.hatchColor().Red, pathMgd.hatchColor().Green, pathMgd.hatchColor().Blue);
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
            // The variant must hold a boxed int; anything else throws here, before the database is
            // touched.
            int index = (int)varData;

            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (objectId.IsNull)
                return;

            // Writing from the palette, outside any command, requires the document lock.
            using (currentDocument.LockDocument())
            {
                using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The byte cast wraps values above 255, so 256 becomes 0. The index <= 255
                        // guard below then skips the write, so only indexes 0 to 255 change the
                        // hatch color.
                        int rgb = EntityColor.LookUpRgb((byte)index);
                        ZenvaNexEntityMgd pathMgd = trans.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        // The packed RGB from LookUpRgb is turned into the color object by
                        // MiteroUtils.ColorFromTrueColor before it is stored.
                        if (pathMgd != null && index <= 255)
                            pathMgd.setHatchColor(MiteroUtils.ColorFromTrueColor(rgb));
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
        /// The sink is kept only between Connect and Disconnect; nothing in this class reads it.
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
