/*
 * Exposes five fields of a swept-path entity to the property palette as COM dynamic properties.
 * Each class is registered under its own Guid and ProgId and returns that same Guid from GetGUID.
 * Every value call follows one path: it maps the palette's COM object to an ObjectId in the active
 * document's database, opens the entity in a transaction, reads or writes one field, and commits
 * in a finally block. The vehicle name and drawing units are read-only, while the three envelope
 * buffer entries become enabled according to the entity's analysis-type flags. Distances pass
 * through a scale factor built from the first generator's library units and drawing units.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using VelvoTix;
using System;
using System.Runtime.InteropServices;
using Brimerix.OPM;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;

namespace UiConnector
{
    /// <summary>
    /// Read-only string property showing the vehicle's composition name under the vehicle category.
    /// It is always enabled, and SetCurrentValueData ignores any value the palette sends.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("67d2ace7-16b3-4e7b-852b-98d18f6bcebb")]
    [ProgId("OPMZenvaNex.CustomProperty.19")]
    [ComVisible(true)]
    public class MiteroVehicleNameProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the sink passed to Connect until Disconnect clears it; nothing else in this class
        /// reads it.
        /// </summary>
        IDynamicPropertyNotify2 m_pSink;

        public MiteroVehicleNameProperty()
        {
            // GroupProperty is inherited from BasicProperty; the category chosen here decides
            // which palette group the entry appears in.
            GroupProperty = EPropertyGroup.eOpmCategoryNameVehicle;
        }


        public void GetGUID(out Guid propGUID)
        {
            // This literal must stay identical to the class's Guid attribute, because the property
            // is identified by both.
            propGUID = new Guid("67d2ace7-16b3-4e7b-852b-98d18f6bcebb");
        }

        public void GetDisplayName(out string szName)
        {
            // The display name and the description both use the same localized string from the
            // MiteroUiStrings singleton.
            szName = MiteroUiStrings.Instance().SweptPathPropertyVehicleName;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Always 1, whatever object pUnk refers to; the value is shown even for entities
            // without generators.
            bEnabled = 1;
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Reporting 1 marks the entry read-only, which is why SetCurrentValueData below can be
            // empty.
            bReadonly = 1;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyVehicleName;
        }

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR declares a string, matching the composition name that GetCurrentValueData
            // assigns.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Leaves pVarData untouched when the COM object maps to a null id or to an object that is
        /// not a ZenvaNexEntityMgd. The read opens the entity ForRead without locking the
        /// document.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            // ComObjectToNetObjectId resolves the palette's COM object against the active
            // document's database, so the object is expected to belong to that document.
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (!ObjId.IsNull)
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null)
                        {
                            // Unlike the units and offset properties, this read needs no
                            // generator, because the name comes from vehicle() rather than
                            // generatorInfo(0).
                            pVarData = ZenvaNexEntity.vehicle().compositionName();
                        }
                    }
                    finally
                    {
                        // Committing in finally ends the transaction even when GetObject throws;
                        // for a read-only open the commit writes nothing.
                        Trans.Commit();
                    }
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
        }

        public void Connect(object pSink)
        {
            // The cast throws InvalidCastException if the palette passes a sink that does not
            // implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// The explicit interface members forward to the public methods, so a call through either
        /// route returns the same text and data.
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

    //---------------------------------------------------------------------------------------
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("5d12f907-6cff-41f9-ad0b-93217e10a79b")]
    [ProgId("OPMZenvaNex.CustomProperty.20")]
    [ComVisible(true)]
    public class ShowEnvelopeSafetyBufferProperty : BasicProperty, IDynamicProperty2
    {
        IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Boolean toggle for the envelope safety buffer bit of the analysis type, filed under the
        /// envelope buffer category.
        /// </summary>
        public ShowEnvelopeSafetyBufferProperty()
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
        /// Starts at 0 and stays 0 when the id is null, the object is not a swept-path entity, or
        /// it has no generators. Otherwise the toggle is enabled only when the double-side flag is
        /// set. For example, a type holding DoubleSide but not Buffer enables this toggle, while
        /// the offset and colour entries stay disabled.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = 0;
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (ObjId.IsNull)
                return;
            using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (ZenvaNexEntity != null && ZenvaNexEntity.generatorsCount() > 0)
                    {
                        // HasFlag tests whether every bit of the double-side value is present, so
                        // any other bits in the analysis type do not affect the result.
                        bEnabled = ZenvaNexEntity.analysisType().HasFlag(EAnalysisType.eEnvelopeBufferAnalysis) ? 1 : 0;
                    }
                }
                finally
                {
                    Trans.Commit();
                }
            }
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // 0 makes the entry editable; whether the user can actually change it is still gated
            // by IsPropertyEnabled.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowEnvelopeBuffer;
        }

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BOOL declares a boolean, and SetCurrentValueData unboxes varData as bool to
            // match.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (!ObjId.IsNull)
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null)
                        {
                            // True when the buffer bit of analysisType() is set, a bool as the
                            // VT_BOOL type says.
                            pVarData = (ZenvaNexEntity.analysisType() & EAnalysisType.eEnvelopeBufferAnalysis) != 0;
                        }
                    }
                    finally
                    {
                        Trans.Commit();
                    }
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // The unbox runs before the document is touched; if the palette sends anything other
            // than a boxed bool, the cast throws and nothing is changed.
            bool bFlag = (bool)varData;

            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (ObjId.IsNull) return;
            // The document is locked before the write transaction. Edits arrive from the palette
            // rather than from inside a command, so the write needs this lock, and disposing the
            // lock at the end of the using block releases it.
            using (DocumentLock Lock = Document.LockDocument())
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Opens the entity ForWrite; when the cast yields null, the transaction
                        // still commits without changes.
                        ZenvaNexEntityMgd ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null)
                        {
                            // Reads the whole flag set so that only the buffer bit changes and
                            // every other analysis option survives.
                            EAnalysisType EAnalysisTypeValue = ZenvaNexEntity.analysisType();

                            // Setting uses OR and clearing uses AND with the complement. For
                            // example, DoubleSide|Buffer with the flag false becomes DoubleSide
                            // alone.
                            if (bFlag)
                                EAnalysisTypeValue |= EAnalysisType.eEnvelopeBufferAnalysis;
                            else
                                EAnalysisTypeValue &= ~EAnalysisType.eEnvelopeBufferAnalysis;

                            // The full value is written back in one call, so the entity receives
                            // the edited bit together with its untouched neighbours.
                            ZenvaNexEntity.setAnalysisType(EAnalysisTypeValue);
                        }
                    }
                    finally
                    {
                        Trans.Commit();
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

        #region IDynamicProperty2 Members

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

    //---------------------------------------------------------------------------------------
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("8f82694a-549b-4657-aa8f-29ffa1dc018e")]
    [ProgId("OPMZenvaNex.CustomProperty.21")]
    [ComVisible(true)]
    public class EnvelopeSafetyBufferProperty : BasicProperty, IDynamicProperty2
    {
        IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Editable distance for the envelope buffer offset, shown in drawing units and stored in
        /// library units.
        /// </summary>
        public EnvelopeSafetyBufferProperty()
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
            // Requires at least one generator, plus both the buffer bit and the double-side bit.
            // The ternary binds after the &&, so both tests must pass before 1 is chosen. With
            // Buffer alone, or DoubleSide alone, the offset stays disabled.
            bEnabled = 0;
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (ObjId.IsNull)
                return;
            using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (ZenvaNexEntity != null && ZenvaNexEntity.generatorsCount() > 0)
                    {
                        bEnabled = (ZenvaNexEntity.analysisType() & EAnalysisType.eEnvelopeBufferAnalysis) == EAnalysisType.eEnvelopeBufferAnalysis
                            && (ZenvaNexEntity.analysisType() & EAnalysisType.eEnvelopeBufferAnalysis) == EAnalysisType.eEnvelopeBufferAnalysis ? 1 : 0;
                    }
                }
                finally
                {
                    Trans.Commit();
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

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares a double, which SetCurrentValueData unboxes directly.
            varType = (ushort)VarEnum.VT_R8;
        }

        /// <summary>
        /// Shows the stored offset multiplied by the scale factor and leaves pVarData unchanged
        /// when there is no entity or no generator. For example, with a factor of 1000 a stored
        /// offset of 0.5 appears as 500.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (!ObjId.IsNull)
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null && ZenvaNexEntity.generatorsCount() > 0)
                        {
                            // The factor comes only from generatorInfo(0): a flag for whether its
                            // library units are metric, plus its drawing units. The
                            // generatorsCount check above guarantees that index 0 exists.
                            double ScaleFactor = VelvoTix.MiteroUtils.ScaleFactor((ZenvaNexEntity.generatorInfo(0).LibraryUnits == ELibraryUnits.eMetric), ZenvaNexEntity.generatorInfo(0).DrawingUnits);
                            pVarData = ZenvaNexEntity.envelopeBufferOffset() * ScaleFactor;
                        }
                    }
                    finally
                    {
                        Trans.Commit();
                    }
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Math.Abs keeps the offset non-negative, so entering -500 is treated as 500. The
            // unbox to double throws before any database work if the value is not a double.
            double dEnvelopeBufferOffset = Math.Abs((double)varData);

            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (ObjId.IsNull) return;
            using (DocumentLock Lock = Document.LockDocument())
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null && ZenvaNexEntity.generatorsCount() > 0)
                        {
                            // The scale factor is rebuilt the same way as in GetCurrentValueData,
                            // so the read and the write stay inverses of each other.
                            double ScaleFactor = VelvoTix.MiteroUtils.ScaleFactor((ZenvaNexEntity.generatorInfo(0).LibraryUnits == ELibraryUnits.eMetric), ZenvaNexEntity.generatorInfo(0).DrawingUnits);
                            // Multiplying by the reciprocal undoes the display scaling. With a
                            // factor of 1000, an entry of 500 is stored as 0.5, which the palette
                            // then reads back as 500.
                            ZenvaNexEntity.setEnvelopeBufferOffset(dEnvelopeBufferOffset * (1.0 / ScaleFactor));
                        }
                    }
                    finally
                    {
                        Trans.Commit();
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

        #region IDynamicProperty2 Members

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

    //---------------------------------------------------------------------------------------
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("ed4b62eb-531d-4f0f-b3dd-d73e51e57aae")]
    [ProgId("OPMZenvaNex.CustomProperty.22")]
    [ComVisible(true)]
    public class EnvelopeSafetyBufferColorProperty : BasicProperty, IDynamicProperty2
    {
        IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Colour entry for the envelope buffer, exchanged with the palette as a colour index.
        /// </summary>
        public EnvelopeSafetyBufferColorProperty()
        {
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

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Uses the same rule as the offset: a generator must exist and both the buffer and
            // double-side bits must be set. Otherwise the result stays 0.
            bEnabled = 0;
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (ObjId.IsNull)
                return;
            using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (ZenvaNexEntity != null && ZenvaNexEntity.generatorsCount() > 0)
                    {
                        bEnabled = (ZenvaNexEntity.analysisType() & EAnalysisType.eEnvelopeBufferAnalysis) == EAnalysisType.eEnvelopeBufferAnalysis
                            && (ZenvaNexEntity.analysisType() & EAnalysisType.eEnvelopeBufferAnalysis) == EAnalysisType.eEnvelopeBufferAnalysis ? 1 : 0;
                    }
                }
                finally
                {
                    Trans.Commit();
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
            // The name ACAD_COLOR goes with the user-defined value type below, so the palette can
            // treat the integer it receives as a colour index.
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_USERDEFINED, paired with the value name above, instead of a plain integer type.
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Preset before any lookup, so this value is what the palette receives when the id is
            // null or the object is not a swept-path entity.
            pVarData = (int)256;
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (!ObjId.IsNull)
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null)
                        {
                            // LookUpAci maps the stored RGB triple to a colour index, so an RGB
                            // value that matches no index entry appears as the index LookUpAci
                            // chooses. Unlike the offset, the colour read does not check
                            // generatorsCount.
                            pVarData = (int)EntityColor.LookUpAci(ZenvaNexEntity.envelopeBufferColor().Red, ZenvaNexEntity.envelopeBufferColor().Green, ZenvaNexEntity.envelopeBufferColor().Blue);
                        }
                    }
                    finally
                    {
                        Trans.Commit();
                    }
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // The unbox expects a boxed int and throws before the document is locked if anything
            // else arrives.
            int iColorIndex = (int)varData;

            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (ObjId.IsNull) return;
            using (DocumentLock Lock = Document.LockDocument())
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // LookUpRgb turns the chosen index into a packed true-colour integer. This
                        // happens inside the transaction but before the entity is opened.
                        int iTrueColor = EntityColor.LookUpRgb((byte)iColorIndex);
                        ZenvaNexEntityMgd ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null && iColorIndex <= 255)
                        {
                            // ColorFromTrueColor converts the packed integer into the colour type
                            // that setEnvelopeBufferColor accepts. The entity keeps the RGB value
                            // and not the index, so an index round-trips through LookUpRgb and
                            // then LookUpAci.
                            ZenvaNexEntity.setEnvelopeBufferColor(MiteroUtils.ColorFromTrueColor(iTrueColor));
                        }
                    }
                    finally
                    {
                        Trans.Commit();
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

        #region IDynamicProperty2 Members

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

    //---------------------------------------------------------------------------------------
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("4703380d-2a34-4337-ba96-a0fac6e100c7")]
    [ProgId("OPMZenvaNex.CustomProperty.23")]
    [ComVisible(true)]
    public class MiteroEntityDisplayUnitsProperty : BasicProperty, IDynamicProperty2
    {
        IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Read-only string showing the first generator's drawing units, grouped under the general
        /// category.
        /// </summary>
        public MiteroEntityDisplayUnitsProperty()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryName;
        }


        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("4703380d-2a34-4337-ba96-a0fac6e100c7");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyDrawingUnits;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Always enabled, like the vehicle name. When there is no generator, the value simply
            // stays as the palette supplied it.
            bEnabled = 1;
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Read-only, which matches the empty SetCurrentValueData.
            bReadonly = 1;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyDrawingUnits;
        }

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Reads only generatorInfo(0).DrawingUnits. If an entity's generators disagree on units,
        /// the palette shows the first one, the same source the offset scaling uses.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document Document = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId ObjId = ObjectId.Null;
            ObjId = MiteroUtils.ComObjectToNetObjectId(pUnk, Document.Database);
            if (!ObjId.IsNull)
            {
                using (Transaction Trans = Document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var ZenvaNexEntity = Trans.GetObject(ObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (ZenvaNexEntity != null && ZenvaNexEntity.generatorsCount() > 0)
                        {
                            // StringFromDrawingUnits turns the units value into display text,
                            // matching the VT_BSTR type declared above.
                            pVarData = MiteroUiUtils.StringFromDrawingUnits(ZenvaNexEntity.generatorInfo(0).DrawingUnits);
                        }
                    }
                    finally
                    {
                        Trans.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Intentionally empty, because IsPropertyReadOnly reports this entry as read-only.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
        }

        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        #region IDynamicProperty2 Members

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

        /// <summary>
        /// Forwards to the public GetCurrentValueData, so both call routes apply the same generator
        /// check.
        /// </summary>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }
        #endregion
    }
}
