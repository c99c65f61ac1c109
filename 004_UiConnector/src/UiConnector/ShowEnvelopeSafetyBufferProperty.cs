/*
 * Shows the envelope safety buffer switch of a ZenvaNexEntityMgd as a checkbox in the
 * envelope-buffer category of the properties palette. The checkbox is the eEnvelopeSafetyBuffer
 * flag of the entity's analysis type. Writing sets or clears that flag alone, so the other flags
 * are kept. This same flag decides whether the buffer offset row and the buffer colour row are
 * enabled. Each call turns the COM object into an ObjectId in the active document's database and
 * opens the entity in its own transaction.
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
    [Guid("5d12f907-6cff-41f9-ad0b-93217e10a79b")]
    [ProgId("OPMZenvaNex.CustomProperty.20")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class ShowEnvelopeSafetyBufferProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the sink that the palette passes to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;


        public ShowEnvelopeSafetyBufferProperty() : base()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelopeBuffer;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("5d12f907-6cff-41f9-ad0b-93217e10a79b");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowEnvelopeBuffer;
        }

        /// <summary>
        /// The switch needs only eInBasic and at least one generator, and it does not need its own
        /// flag, so it can be turned on from the off state.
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
                        bEnabled = (entity.analysisType() & EAnalysisType.eInBasic) != 0 ? 1 : 0;
                    }
                }
                finally
                {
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowEnvelopeBuffer;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Unlike the enabled check, the read does not look at generators. When the object does
            // not resolve, pVarData is left as passed.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (entity != null)
                        pVarData = (entity.analysisType() & EAnalysisType.eEnvelopeSafetyBuffer) != 0;
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // The palette must pass a boxed bool, because it is cast before the object is
            // resolved.
            bool bData = (bool)varData;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            // The document lock allows the ForWrite open while the palette calls in outside a
            // command.
            using (var lckDoc = doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (entity != null)
                        {
                            // Only the safety-buffer flag changes: with eInBasic set and true
                            // entered, the result is eInBasic with eEnvelopeSafetyBuffer, which
                            // enables the buffer offset and colour rows.
                            EAnalysisType t = entity.analysisType();
                            if (bData)
                                t |= EAnalysisType.eEnvelopeSafetyBuffer;
                            else
                                t &= ~EAnalysisType.eEnvelopeSafetyBuffer;
                            // The whole flag value is written back, so all flags that were already
                            // set stay set.
                            entity.setAnalysisType(t);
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
            m_pSink = null;
        }

        /// <summary>
        /// Calls made through IDynamicProperty2 are sent to the public methods of the same name.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);
    }
}
