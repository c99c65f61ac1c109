/*
 * Adds a Boolean palette entry that switches extraction of the envelope safety buffer on or off
 * for a swept-path entity. The entry is enabled only when the entity's analysis type holds both
 * eEnvelopeAnalysis and eEnvelopeBufferAnalysis. The getter reports the eEnvelopeBufferAnalysis bit of
 * extractType, and the setter reads extractType, changes only that bit and writes it back. The
 * write runs under a document lock and in its own transaction.
 */
namespace UiConnector
{
    using System;
    using System.Runtime.InteropServices;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using VelvoTix;
    using Brimerix.OPM;

    /// <summary>
    /// A custom property that configure the envelope buffer extraction.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.37")]
    [Guid("d75ab3ad-bf4a-42a0-a5dc-327cc8f66392")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class MiteroEntityExtractEnvelopeBufferProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// The notification sink.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Initializes a new instance of the <see cref="MiteroEntityExtractEnvelopeBufferProperty"/> class.
        /// </summary>
        public MiteroEntityExtractEnvelopeBufferProperty()
            : base()
        {
            // Shares the envelope buffer category with the buffer line type entry, so both appear
            // together.
            this.GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelopeBuffer;
        }

        /// <summary>
        /// Return the property GUID. Must implement in sub classes.
        /// </summary>
        /// <param name="propGUID">The output GUID.</param>
        public void GetGUID(out Guid propGUID)
        {
            // Keep this value equal to the class's Guid attribute.
            propGUID = new Guid("d75ab3ad-bf4a-42a0-a5dc-327cc8f66392");
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetDisplayName(out string szName)
        {
            // The same UI string serves as both label and description.
            szName = MiteroUiStrings.Instance().SweptPathPropertyBufferExtract;
        }

        /// <summary>
        /// Checks if this property should be enabled. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="bEnabled">true if this property is enabled, false otherwise.</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // The default of 0 covers a null id and any object that is not a swept path.
            bEnabled = 0;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // Only reads happen in this transaction, so no lock is taken.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // Gives 1 only if both flags are present. For example, analysisType
                        // eEnvelopeAnalysis alone makes the first test true and gives 0, and
                        // eEnvelopeBufferAnalysis alone makes the second test true and also gives 0.
                        bEnabled = !(swept.analysisType()).HasFlag(EAnalysisType.eEnvelopeBufferAnalysis) || !(swept.analysisType()).HasFlag(EAnalysisType.eEnvelopeAnalysis) ? 0 : 1;
                    }
                }
                finally
                {
                    // The read transaction is committed on every exit path.
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Checks if this property should be grayed out in the UI.
        /// </summary>
        /// <param name="bReadonly">true if this property is read only, false otherwise.</param>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always writable; only IsPropertyEnabled turns the entry off.
            bReadonly = 0;
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="szName">The description.</param>
        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyBufferExtract;
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetCurrentValueName(out string szName)
        {
            // There is no text form of the value, so this reports failure through a COMException
            // carrying this HResult.
            throw new COMException("The current value name is not supported.", unchecked((int)0x80004001));
        }

        /// <summary>
        /// Gets the property variant type. Must implement in sub classes.
        /// </summary>
        /// <param name="varType">The returned variant type.</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // Reports a Boolean, matching the getter's result and the setter's cast.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="pVarData">The returned current value.</param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // false is returned when the id or the entity lookup fails.
            pVarData = false;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // A short read transaction is enough to fetch the flags.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // Reads extractType, which is the user's choice, not analysisType, which
                        // controls whether the entry is available.
                        pVarData = swept.extractType().HasFlag(EAnalysisType.eEnvelopeBufferAnalysis);
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }
        }

        /// <summary>
        /// Sets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The the target object.</param>
        /// <param name="varData">The new value.</param>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // Changing the entity from palette code requires the document to be locked first.
            using (var dl = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // ForWrite is needed for setExtractType below.
                        var swept = tr.GetObject(objId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (swept != null)
                        {
                            // Starting from the stored flags keeps the envelope, path and axle
                            // trace extraction bits as they are.
                            int flag = (int)swept.extractType();
                            // The cast expects a boxed bool, consistent with VT_BOOL.
                            if ((bool)varData)
                            {
                                // OR sets the buffer bit and leaves it set if it was already on.
                                flag |= (int)EAnalysisType.eEnvelopeBufferAnalysis;
                            }
                            else
                            {
                                // AND with the complement clears only the buffer bit. For example,
                                // eEnvelopeAnalysis | eEnvelopeBufferAnalysis becomes eEnvelopeAnalysis.
                                flag &= ~(int)EAnalysisType.eEnvelopeBufferAnalysis;
                            }

                            // The updated set is stored back as an EAnalysisType.
                            swept.setExtractType((EAnalysisType)flag);
                        }
                    }
                    finally
                    {
                        // The change persists only through this commit, which runs while the lock
                        // is still held.
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Connects to the property notification sink. Must implement in sub classes.
        /// </summary>
        /// <param name="pSink">The notification sink.</param>
        public void Connect(object pSink)
        {
            // Holds the sink until the palette disconnects.
            this.m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Disconnect the property notification sink. Must implement in sub classes.
        /// </summary>
        public void Disconnect()
        {
            // Clearing the sink is all that disconnecting involves here.
            this.m_pSink = null;
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            // The interface call goes to the public method.
            this.GetDisplayName(out name);
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="description">The description.</param>
        void IDynamicProperty2.GetDescription(out string description)
        {
            // The interface call goes to the public method.
            this.GetDescription(out description);
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            // The interface call goes to the public method and so throws the same exception.
            this.GetCurrentValueName(out name);
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="varData">The returned current value.</param>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // The interface call goes to the public getter.
            this.GetCurrentValueData(pUnk, ref varData);
        }
    }
}
