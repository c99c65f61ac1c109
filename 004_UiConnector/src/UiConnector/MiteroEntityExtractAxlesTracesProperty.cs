/*
 * Adds a Boolean palette entry that switches extraction of axle traces on or off for a swept-path
 * entity. The entry is offered only when eWheelsAnalysis is part of the entity's analysis type, and its
 * value is the eWheelsAnalysis bit of extractType. Reading uses a plain transaction. Writing locks the
 * document, updates just that bit on top of the stored flags, and commits so the change is kept.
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
    /// A custom property that configure the axles traces extraction.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.39")]
    [Guid("00c7eeee-52c0-4e35-8b76-894352d808d1")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class MiteroEntityExtractAxlesTracesProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// The notification sink.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Initializes a new instance of the <see cref="MiteroEntityExtractAxlesTracesProperty"/> class.
        /// </summary>
        public MiteroEntityExtractAxlesTracesProperty()
            : base()
        {
            // Puts the entry in the axle traces category of the palette.
            this.GroupProperty = EPropertyGroup.eOpmCategoryNameAxleTraces;
        }

        /// <summary>
        /// Return the property GUID. Must implement in sub classes.
        /// </summary>
        /// <param name="propGUID">The output GUID.</param>
        public void GetGUID(out Guid propGUID)
        {
            // Keep this equal to the Guid attribute that registers the class.
            propGUID = new Guid("00c7eeee-52c0-4e35-8b76-894352d808d1");
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetDisplayName(out string szName)
        {
            // The label and the description share this UI string.
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesExtract;
        }

        /// <summary>
        /// Checks if this property should be enabled. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="bEnabled">true if this property is enabled, false otherwise.</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Remains 0 for a null id or for an object that is not a swept path.
            bEnabled = 0;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // The entity is only read here, so no lock is needed.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // Depends only on the eWheelsAnalysis bit of the analysis type.
                        bEnabled = (swept.analysisType()).HasFlag(EAnalysisType.eWheelsAnalysis) ? 1 : 0;
                    }
                }
                finally
                {
                    // The read transaction is committed on every exit.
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
            // Always editable; being enabled is the only gate on this entry.
            bReadonly = 0;
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="szName">The description.</param>
        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesExtract;
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetCurrentValueName(out string szName)
        {
            // Asking for a text form of the value always fails with a COMException carrying this
            // HResult.
            throw new COMException("The current value name is not supported.", unchecked((int)0x80004001));
        }

        /// <summary>
        /// Gets the property variant type. Must implement in sub classes.
        /// </summary>
        /// <param name="varType">The returned variant type.</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // Reports a Boolean, which the getter supplies and the setter expects.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="pVarData">The returned current value.</param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // false is the value when lookup or the type check fails.
            pVarData = false;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // A short read transaction is used to fetch the flags.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // Shows the stored extraction choice, not the analysis flag that governs
                        // enabling.
                        pVarData = swept.extractType().HasFlag(EAnalysisType.eWheelsAnalysis);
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

            // Document lock required before the palette callback changes the database.
            using (var dl = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Must be ForWrite because setExtractType modifies the entity.
                        var swept = tr.GetObject(objId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (swept != null)
                        {
                            // Reads the current flags so that envelope, buffer and path extraction
                            // settings are kept.
                            int flag = (int)swept.extractType();
                            // Unboxes a bool, as declared by VT_BOOL.
                            if ((bool)varData)
                            {
                                // Setting the bit with OR changes nothing if axle trace extraction
                                // is already on.
                                flag |= (int)EAnalysisType.eWheelsAnalysis;
                            }
                            else
                            {
                                // Removes only eWheelsAnalysis. For example, eEnvelopeAnalysis | eWheelsAnalysis
                                // becomes eEnvelopeAnalysis.
                                flag &= ~(int)EAnalysisType.eWheelsAnalysis;
                            }

                            // Writes the updated flags back to the entity as one EAnalysisType
                            // value.
                            swept.setExtractType((EAnalysisType)flag);
                        }
                    }
                    finally
                    {
                        // This commit runs while the lock is held and makes the change persist; an
                        // uncommitted transaction would be aborted.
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
            // Saves the sink until Disconnect is called.
            this.m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Disconnect the property notification sink. Must implement in sub classes.
        /// </summary>
        public void Disconnect()
        {
            // Clears the stored sink.
            this.m_pSink = null;
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            // Delegates to the public method.
            this.GetDisplayName(out name);
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="description">The description.</param>
        void IDynamicProperty2.GetDescription(out string description)
        {
            // Delegates to the public method.
            this.GetDescription(out description);
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            // Delegates to the public method, which throws.
            this.GetCurrentValueName(out name);
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="varData">The returned current value.</param>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // Delegates to the public getter.
            this.GetCurrentValueData(pUnk, ref varData);
        }
    }
}
