/*
 * Exposes a graph entity's view color as a color-picker property. The getter opens the selected
 * object read-only and converts its RGB view color to an ACI index. The setter converts a chosen
 * index back to RGB and writes it under a document lock. Both resolve the COM object handed in by
 * the palette to an ObjectId in the active document's database, and do nothing when that fails or
 * the object is not a graph. The ACAD_COLOR value name paired with VT_USERDEFINED describes the
 * value to the palette as a color index rather than a plain number.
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
    /// The Guid in this registration must stay equal to the one GetGUID returns, because both
    /// identify the same property.
    /// </summary>
    [ComVisible(true)]
    [Guid("d1a800f4-b8b6-4534-a402-7770dadaf145")]
    [ProgId("OPMZenvaNex.CustomProperty.18")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class GraphColorProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Connect stores this sink and Disconnect drops it; no other member of the class reads it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        public GraphColorProperty() : base()
        {
            // Places the property under the graph category in the palette.
            GroupProperty = EPropertyGroup.eOpmCategoryNameGraph;
        }

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("d1a800f4-b8b6-4534-a402-7770dadaf145");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphColor;
        }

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
            szName = MiteroUiStrings.Instance().SweptPathPropertyGraphColor;
        }

        public void GetCurrentValueName(out string szName)
        {
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)tagVARENUM.VT_USERDEFINED;
        }

        /// <summary>
        /// Returns 256 unless the object resolves to a graph entity. In that case the value is the
        /// ACI index that EntityColor.LookUpAci gives for the red, green and blue channels of the
        /// view color.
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

            // The transaction only reads. Committing in finally ends it even when GetObject
            // throws, and nothing in the database is changed.
            using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexGraphMgd graphMgd = trans.GetObject(objectId, OpenMode.ForRead) as ZenvaNexGraphMgd;
                    if (graphMgd != null)
                        pVarData = (int)EntityColor.LookUpAci(graphMgd.viewColor().Red, graphMgd.viewColor().Green, graphMgd.viewColor().Blue);
                }
                finally
                {
                    //Save changes to the database
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// The unboxing cast at the top throws InvalidCastException if the variant does not hold an
        /// int, before any database work starts.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            int index = (int)varData;

            // Access the current database
            Document currentDocument = Application.DocumentManager.MdiActiveDocument;

            // Get the ObjectId of the given object
            ObjectId objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, currentDocument.Database);
            if (objectId.IsNull)
                return;

            // The write comes from the palette rather than from inside a command, so the document
            // must be locked before the transaction opens the entity for write.
            using (currentDocument.LockDocument())
            {
                using (Transaction trans = currentDocument.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The byte cast wraps values above 255, so 256 becomes 0. The index <= 255
                        // guard below then skips the write, which means the 256 the getter returns
                        // is never stored and only indexes 0 to 255 change the color.
                        int rgb = EntityColor.LookUpRgb((byte)index);
                        ZenvaNexGraphMgd graphMgd = trans.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexGraphMgd;
                        if (graphMgd != null && index <= 255)
                            graphMgd.setViewColor(MiteroUtils.ColorFromTrueColor(rgb));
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
            m_pSink = null;
        }

        /// <summary>
        /// The explicit IDynamicProperty2 members forward to the public methods, so both call paths
        /// return the same values.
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
