/*
 * Shows the envelope safety buffer offset of a ZenvaNexEntityMgd as an editable number in the
 * properties palette, under the envelope-buffer category. Each palette call turns the COM object
 * into an ObjectId in the active document's database, opens the entity in a transaction and uses
 * the first generator's library units and drawing units to get a scale factor. Reading multiplies
 * the stored offset by that factor and writing divides by it, so the two directions are inverses
 * of each other. The row is enabled only while the entity has generators and its analysis type has
 * both the safety-buffer flag and the in-basic flag.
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
    [Guid("8f82694a-549b-4657-aa8f-29ffa1dc018e")]
    [ProgId("OPMZenvaNex.CustomProperty.21")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class EnvelopeSafetyBufferProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the sink that the palette passes to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;


        public EnvelopeSafetyBufferProperty() : base()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelopeBuffer;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("8f82694a-549b-4657-aa8f-29ffa1dc018e");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeBuffer;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Disabled is the result for an unresolved object, a non-ZenvaNexEntityMgd or an
            // entity with no generators.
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
                        // With only eInBasic set, or only eEnvelopeSafetyBuffer set, the row stays
                        // disabled, so the offset can be edited only while the buffer is switched
                        // on by ShowEnvelopeSafetyBufferProperty.
                        bEnabled = (((entity.analysisType() & EAnalysisType.eEnvelopeSafetyBuffer) != 0) &&
                                    ((entity.analysisType() & EAnalysisType.eInBasic) != 0)) ? 1 : 0;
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeBuffer;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 makes the palette send and receive doubles, which SetCurrentValueData unboxes
            // directly.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // No default is assigned, so pVarData keeps whatever the caller passed when the object
            // does not resolve or the entity has no generators.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (entity != null &&
                        entity.generatorsCount() > 0)
                    {
                        // Only generator 0 sets the scale, which is why generatorsCount is checked
                        // first. With a factor of 1000, a stored offset of 0.5 is shown as 500.
                        double scale = VelvoTix.MiteroUtils.ScaleFactor(entity.generatorInfo(0).LibraryUnits == ELibraryUnits.eMetric, entity.generatorInfo(0).DrawingUnits);
                        pVarData = entity.envelopeBufferOffset() * scale ;
                    }
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // A negative entry is stored as its magnitude: entering -250 is treated as 250. The
            // value must arrive as a boxed double.
            double val = Math.Abs((double)varData);

            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            // The lock lets the entity be opened ForWrite while the palette calls in outside a
            // command.
            using (var lckDoc = doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (entity != null && entity.generatorsCount() > 0)
                        {
                            double scale = VelvoTix.MiteroUtils.ScaleFactor(entity.generatorInfo(0).LibraryUnits == ELibraryUnits.eMetric, entity.generatorInfo(0).DrawingUnits);
                            // This is the inverse of the read scaling: with a factor of 1000, an
                            // entry of 250 is stored as 0.25 and is shown again as 250.
                            entity.setEnvelopeBufferOffset(val * (1.0 / scale));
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
