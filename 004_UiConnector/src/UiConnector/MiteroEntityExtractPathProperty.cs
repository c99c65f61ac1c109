/*
 * Adds a Boolean palette entry that switches path extraction on or off for a swept-path entity.
 * The eAxisAnalysis bit of analysisType decides whether the entry is enabled, and the eAxisAnalysis bit of
 * extractType is the value shown and edited. The setter reads the current extraction flags, sets
 * or clears eAxisAnalysis, and stores the result under a document lock so the other extraction choices
 * stay as they were.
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
    /// A custom property that configure the path extraction.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.38")]
    [Guid("7ae7251f-a525-4be6-9927-ccd85dd0df0b")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class MiteroEntityExtractPathProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// The notification sink.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Initializes a new instance of the <see cref="MiteroEntityExtractPathProperty"/> class.
        /// </summary>
        public MiteroEntityExtractPathProperty()
            : base()
        {
            // Places the entry in the palette's path category.
            this.GroupProperty = EPropertyGroup.eOpmCategoryNamePath;
        }

        /// <summary>
        /// Return the property GUID. Must implement in sub classes.
        /// </summary>
        /// <param name="propGUID">The output GUID.</param>
        public void GetGUID(out Guid propGUID)
        {
            // This Guid has to match the class attribute above.
            propGUID = new Guid("7ae7251f-a525-4be6-9927-ccd85dd0df0b");
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetDisplayName(out string szName)
        {
            // The display name and the description both come from this one string.
            szName = MiteroUiStrings.Instance().SweptPathPropertyPathExtract;
        }

        /// <summary>
        /// Checks if this property should be enabled. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="bEnabled">true if this property is enabled, false otherwise.</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Left at 0 when the id is null or the object is not a swept path.
            bEnabled = 0;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // This is a read-only transaction, so no document lock is taken.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // The entry is enabled only when eAxisAnalysis is part of the analysis type; no
                        // other bit affects it.
                        bEnabled = (swept.analysisType()).HasFlag(EAnalysisType.eAxisAnalysis) ? 1 : 0;
                    }
                }
                finally
                {
                    // Commit ends the read transaction normally on every path out.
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
            // Never grayed out; enabling is handled separately by IsPropertyEnabled.
            bReadonly = 0;
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="szName">The description.</param>
        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyPathExtract;
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetCurrentValueName(out string szName)
        {
            // No text form of the value is provided, so this reports the call as unsupported
            // through a COMException with this HResult.
            throw new COMException("The current value name is not supported.", unchecked((int)0x80004001));
        }

        /// <summary>
        /// Gets the property variant type. Must implement in sub classes.
        /// </summary>
        /// <param name="varType">The returned variant type.</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // Declares a Boolean value, which is what the getter returns and the setter unboxes.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="pVarData">The returned current value.</param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // The palette gets false if the entity cannot be found or opened as a swept path.
            pVarData = false;
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            // The flags are read inside a short transaction.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // The stored extraction choice is read here, separately from the analysis
                        // flags that enable the entry.
                        pVarData = swept.extractType().HasFlag(EAnalysisType.eAxisAnalysis);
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

            // The lock lets this palette callback write to the drawing database.
            using (var dl = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Opened ForWrite so that setExtractType can apply the change.
                        var swept = tr.GetObject(objId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (swept != null)
                        {
                            // The existing flags are read so that only eAxisAnalysis changes.
                            int flag = (int)swept.extractType();
                            // Expects a boxed bool, as promised by VT_BOOL.
                            if ((bool)varData)
                            {
                                // OR turns eAxisAnalysis on, and does nothing if it is already set.
                                flag |= (int)EAnalysisType.eAxisAnalysis;
                            }
                            else
                            {
                                // Clears eAxisAnalysis alone. For example, eAxisAnalysis | eWheelsAnalysis becomes
                                // eWheelsAnalysis.
                                flag &= ~(int)EAnalysisType.eAxisAnalysis;
                            }

                            // The whole updated flag set is written back in one call.
                            swept.setExtractType((EAnalysisType)flag);
                        }
                    }
                    finally
                    {
                        // Without this commit, disposing the transaction would abort it and the
                        // toggle would be lost.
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
            // Stores the sink given by the palette.
            this.m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Disconnect the property notification sink. Must implement in sub classes.
        /// </summary>
        public void Disconnect()
        {
            // Releases the sink; nothing else is cached.
            this.m_pSink = null;
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            // Forwards to the public method.
            this.GetDisplayName(out name);
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="description">The description.</param>
        void IDynamicProperty2.GetDescription(out string description)
        {
            // Forwards to the public method.
            this.GetDescription(out description);
        }

        /// <summary>
        /// Gets the property current value as string. Not supported by this property.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            // Forwards to the public method, which throws.
            this.GetCurrentValueName(out name);
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="varData">The returned current value.</param>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // Forwards to the public getter.
            this.GetCurrentValueData(pUnk, ref varData);
        }
    }
}
