/*
 * Adds a Boolean palette entry that switches envelope extraction on or off for a swept-path
 * entity. Two flag sets on the entity are involved: analysisType decides whether the entry is
 * enabled, and extractType holds the user's choice. The getter reads the eEnvelopeAnalysis bit of
 * extractType, and the setter changes only that bit and writes the whole value back. Reads run in
 * a plain transaction, while the write also takes the document lock.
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
    /// A custom property that configure the envelope extraction.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.36")]
    [Guid("efde9222-37f8-47b7-8f9d-5d66e93719ae")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class MiteroEntityExtractEnvelopeProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// The notification sink.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Initializes a new instance of the <see cref="MiteroEntityExtractEnvelopeProperty"/> class.
        /// </summary>
        public MiteroEntityExtractEnvelopeProperty()
            : base()
        {
            // Groups the entry under the envelope category of the palette.
            this.GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelope;
        }

        /// <summary>
        /// Return the property GUID. Must implement in sub classes.
        /// </summary>
        /// <param name="propGUID">The output GUID.</param>
        public void GetGUID(out Guid propGUID)
        {
            // Must stay identical to the Guid attribute on this class.
            propGUID = new Guid("efde9222-37f8-47b7-8f9d-5d66e93719ae");
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetDisplayName(out string szName)
        {
            // The label and the description both use this one UI string.
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeExtract;
        }

        /// <summary>
        /// Checks if this property should be enabled. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="bEnabled">true if this property is enabled, false otherwise.</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Stays 0 when the object cannot be resolved or is not a swept path.
            bEnabled = 0;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The COM object is looked up in the active document's database only.
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // A read-only look at the entity is enough here, so no document lock is needed.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // The entry is enabled whenever the analysis type includes eEnvelopeAnalysis,
                        // whatever other bits are set.
                        bEnabled = (swept.analysisType()).HasFlag(EAnalysisType.eEnvelopeAnalysis) ? 1 : 0;
                    }
                }
                finally
                {
                    // Committing on every exit path ends the read transaction without an abort.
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
            // Never read-only; availability is controlled only through IsPropertyEnabled.
            bReadonly = 0;
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="szName">The description.</param>
        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeExtract;
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetCurrentValueName(out string szName)
        {
            // A text form of the value is not offered, and callers receive a COMException with
            // this HResult instead.
            throw new COMException("The current value name is not supported.", unchecked((int)0x80004001));
        }

        /// <summary>
        /// Gets the property variant type. Must implement in sub classes.
        /// </summary>
        /// <param name="varType">The returned variant type.</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BOOL matches the bool that the getter returns and the bool that the setter
            // unboxes.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="pVarData">The returned current value.</param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // false is what the palette gets when the id is null or the object is not a swept
            // path.
            pVarData = false;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // The value is read from the entity inside its own short transaction.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // Tests the user's extraction flags, not the analysis flags used for
                        // enabling, so the entry can be enabled while its value is false.
                        pVarData = swept.extractType().HasFlag(EAnalysisType.eEnvelopeAnalysis);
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

            // The document lock lets the palette modify the database from outside a command.
            using (var dl = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Opened ForWrite because setExtractType changes the entity.
                        var swept = tr.GetObject(objId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (swept != null)
                        {
                            // The current flags are read first so that only the eEnvelopeAnalysis bit
                            // changes and every other extraction choice is kept.
                            int flag = (int)swept.extractType();
                            // The unboxing cast expects a bool, in line with the VT_BOOL type
                            // reported for this property.
                            if ((bool)varData)
                            {
                                // Setting the bit with OR has no effect if it is already on, so
                                // repeating true changes nothing.
                                flag |= (int)EAnalysisType.eEnvelopeAnalysis;
                            }
                            else
                            {
                                // Clears just this bit. For example, eAxisAnalysis | eEnvelopeAnalysis becomes
                                // eAxisAnalysis, and the path extraction choice survives.
                                flag &= ~(int)EAnalysisType.eEnvelopeAnalysis;
                            }

                            // The int is cast back to the enum, and the whole set is written in
                            // one call.
                            swept.setExtractType((EAnalysisType)flag);
                        }
                    }
                    finally
                    {
                        // Committing inside the locked block makes the new flags persist; without
                        // it the change would be rolled back on dispose.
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
            // The sink passed in is kept until Disconnect.
            this.m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Disconnect the property notification sink. Must implement in sub classes.
        /// </summary>
        public void Disconnect()
        {
            // Drops the sink; this class keeps no other state.
            this.m_pSink = null;
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            // Routes the interface call to the public method.
            this.GetDisplayName(out name);
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="description">The description.</param>
        void IDynamicProperty2.GetDescription(out string description)
        {
            // Routes the interface call to the public method.
            this.GetDescription(out description);
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            // Routes the interface call to the public method, which throws.
            this.GetCurrentValueName(out name);
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="varData">The returned current value.</param>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // Routes the interface call to the public getter.
            this.GetCurrentValueData(pUnk, ref varData);
        }
    }
}
