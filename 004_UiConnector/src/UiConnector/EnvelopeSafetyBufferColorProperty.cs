/*
 * Shows the envelope safety buffer colour of a ZenvaNexEntityMgd as a colour row in the properties
 * palette, under the envelope-buffer category. Each palette call turns the COM object it passes
 * into an ObjectId in the active document's database, opens the entity in a short transaction,
 * then reads or writes the colour. Reading turns the stored RGB into the nearest colour index, and
 * writing turns an index back into RGB, so a colour that is not in the index palette comes back as
 * its closest index. The row is enabled only while the entity's analysis type has both the
 * safety-buffer flag and the in-basic flag, and ShowEnvelopeSafetyBufferProperty switches the
 * safety-buffer flag.
 */
using Bricscad.ApplicationServices;
using Brimerix.Drawing.UI.Properties;
using Brimerix.OPM;
using VelvoTix;
using System;
using System.Runtime.InteropServices;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Geometry;


namespace UiConnector
{
    /// <summary>
    /// This Guid must match the one that GetGUID returns, and the Guid and ProgId must differ from
    /// those of the other property classes so each row is registered and identified on its own.
    /// </summary>
    [Guid("ed4b62eb-531d-4f0f-b3dd-d73e51e57aae")]
    [ProgId("OPMZenvaNex.CustomProperty.22")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public class EnvelopeSafetyBufferColorProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the notification sink that the palette passes to Connect until Disconnect clears
        /// it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;


        public EnvelopeSafetyBufferColorProperty() : base()
        {
            // The category decides where the row appears in the palette, here next to the other
            // envelope-buffer rows.
            GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelopeBuffer;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("ed4b62eb-531d-4f0f-b3dd-d73e51e57aae");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeBufferColor;
        }

        /// <summary>
        /// The row stays disabled (0) when the object does not resolve, is not a ZenvaNexEntityMgd
        /// or has no generators. Otherwise both flags must be set: with only eInBasic set, the
        /// result is 0.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (entity != null && entity.generatorsCount() > 0)
                    {
                        bEnabled = (((entity.analysisType() & EAnalysisType.eEnvelopeSafetyBuffer) != 0) &&
                                    ((entity.analysisType() & EAnalysisType.eInBasic) != 0)) ? 1 : 0;
                    }
                }
                finally
                {
                    // The commit sits in finally so the transaction is ended on every exit,
                    // including an exception thrown by GetObject.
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeBufferColor;
        }

        public void GetCurrentValueName(out string szName)
        {
            // Together with VT_USERDEFINED, this name marks the value as a colour, so the palette
            // exchanges integer colour indices with GetCurrentValueData and SetCurrentValueData.
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // This value is left in place when the object does not resolve or is not a
            // ZenvaNexEntityMgd.
            pVarData = 256;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // LookUpAci picks the nearest index for the stored RGB: for example, a stored
                    // (255, 0, 0) is returned as 1.
                    if (entity != null)
                        pVarData = (int)EntityColor.LookUpAci(entity.envelopeBufferColor().Red, entity.envelopeBufferColor().Green, entity.envelopeBufferColor().Blue);
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // The palette must pass a boxed int, because this cast runs before any check.
            int nData = (int)varData;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            // The document lock is taken because the palette calls in from outside a command, and
            // opening the entity ForWrite needs it.
            using (var lckDoc = doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Only the values 0 to 255 are looked up; other indices, such as by-layer,
                        // leave the stored colour as it is.
                        if (nData < 0 || nData > 255)
                            return;
                        // An index such as 1 becomes a packed RGB int here, and ColorFromTrueColor
                        // turns that int into the colour the entity stores.
                        int rgb = EntityColor.LookUpRgb((byte)nData);
                        ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (entity != null)
                            entity.setEnvelopeBufferColor(MiteroUtils.ColorFromTrueColor(rgb));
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
            m_pSink = null;
        }

        /// <summary>
        /// These explicit implementations send calls made through IDynamicProperty2 to the public
        /// methods of the same name.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);
    }
}
