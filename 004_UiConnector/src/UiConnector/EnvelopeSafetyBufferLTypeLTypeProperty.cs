/*
 * Shows the line type of a swept-path entity's envelope safety buffer as a drop-down entry in the
 * properties palette, and serves it to the palette through COM interfaces. The entry is enabled
 * only when the entity's analysis type includes the safety buffer flag. GetNumPropertyValues fills
 * m_linetypes with the active drawing's line type names, and GetPropValueName and GetPropValueData
 * then read that list by index, so the count call has to come first. Reads open the entity inside
 * a short transaction. The setter also locks the document, turns the chosen name back into an
 * ObjectId and stores it on the entity.
 */
namespace UiConnector
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.ApplicationServices.Core;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.EditorInput;
    using VelvoTix;
    using Brimerix.OPM;

    /// <summary>
    /// A custom property that configure a safety buffer line type.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.35")]
    [Guid("e8106e84-2431-4ec4-ac9a-4d0506156b1c")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public class EnvelopeSafetyBufferLTypeLTypeProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
    {
        /// <summary>
        /// The notification sink.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// A list of the current document line type names.
        /// </summary>
        private List<string> m_linetypes = new List<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvelopeSafetyBufferLTypeLTypeProperty"/> class.
        /// </summary>
        public EnvelopeSafetyBufferLTypeLTypeProperty()
            : base()
        {
            // Puts the entry in the envelope buffer category of the palette, which is also the
            // category of the buffer extraction property.
            this.GroupProperty = EPropertyGroup.eOpmCategoryNameEnvelopeBuffer;
        }

        /// <summary>
        /// Return the property GUID. Must implement in sub classes.
        /// </summary>
        /// <param name="propGUID">The output GUID.</param>
        public void GetGUID(out Guid propGUID)
        {
            // Returns the same value as the class's Guid attribute, so keep the two identical
            // whenever either one changes.
            propGUID = new Guid("e8106e84-2431-4ec4-ac9a-4d0506156b1c");
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetDisplayName(out string szName)
        {
            // The text comes from the shared UI string instance, and GetDescription returns the
            // same string, so the label and the description are identical.
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeSafetyBufferLType;
        }

        /// <summary>
        /// Checks if this property should be enabled. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="bEnabled">true if this property is enabled, false otherwise.</param>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts at 0, so a null id or an object that is not a swept path leaves the entry
            // disabled.
            bEnabled = 0;
            // pUnk is always resolved against the active document's database, never against any
            // other open drawing.
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            // If the conversion gives a null id, the method returns and the entry stays disabled.
            if (objId.IsNull)
            {
                return;
            }

            // Only a read transaction is opened here and no document lock is taken, because
            // nothing is modified.
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The as-cast yields null for any other object type, which leaves bEnabled at
                    // 0.
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // Only the eEnvelopeBufferAnalysis bit is tested, so any other flags in the
                        // analysis type do not matter. For example, eEnvelopeAnalysis |
                        // eEnvelopeBufferAnalysis gives 1, while eEnvelopeAnalysis alone gives 0.
                        bEnabled = (swept.analysisType()).HasFlag(EAnalysisType.eEnvelopeBufferAnalysis) ? 1 : 0;
                    }
                }
                finally
                {
                    // Committing on every exit ends the read transaction normally, whereas
                    // disposing it uncommitted would abort it.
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
            // Always 0, so the entry is never shown as read-only; whether it can be used is
            // decided by IsPropertyEnabled alone.
            bReadonly = 0;
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="szName">The description.</param>
        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeSafetyBufferLType;
        }

        /// <summary>
        /// Gets the property current linetype name. Not supported by this property.
        /// </summary>
        /// <param name="szName">The output name.</param>
        public void GetCurrentValueName(out string szName)
        {
            // Throws a COMException carrying that HResult instead of returning a name; the line
            // type name reaches the palette through GetCurrentValueData.
            throw new COMException("The current value name is not supported.", unchecked((int)0x80004001));
        }

        /// <summary>
        /// Gets the property variant type. Must implement in sub classes.
        /// </summary>
        /// <param name="varType">The returned variant type.</param>
        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR matches the string that GetCurrentValueData returns and the string that
            // SetCurrentValueData casts varData to.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="pVarData">The returned current value.</param>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // This default is returned when the id is null, the object is not a swept path, the
            // buffer line type id is invalid, or the id does not open as a line type record.
            pVarData = "Continuous";
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull)
            {
                return;
            }

            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var swept = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    if (swept != null)
                    {
                        // Skips GetObject for an invalid id, which leaves the default value in
                        // place.
                        if (swept.envelopeBufferLinetype().IsValid)
                        {
                            // The as-cast covers an id that points at something other than a line
                            // type table record.
                            var ltype = tr.GetObject(swept.envelopeBufferLinetype(), OpenMode.ForRead) as LinetypeTableRecord;
                            if (ltype != null)
                            {
                                // Returns the record's Name, which is the same kind of value
                                // m_linetypes holds, so the current value can match one of the
                                // list entries.
                                pVarData = ltype.Name;
                            }
                        }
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

            // Writing from a palette callback needs the document lock, and the lock is held until
            // the inner transaction has been committed and disposed.
            using (var dl = doc.LockDocument())
            {
                using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Opened ForWrite so that setEnvelopeBufferLinetype can change the entity
                        // inside this transaction.
                        var swept = tr.GetObject(objId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (swept != null)
                        {
                            // Resolves the chosen name to a line type id in the active database.
                            // The cast expects a string, which matches the VT_BSTR type reported
                            // for this property.
                            var id = MiteroUtils.LinetypeNameToId(tr, doc.Database, (string)varData);
                            if (!id.IsValid)
                            {
                                // An unknown name leaves the entity unchanged, and the finally
                                // block still commits a transaction that holds no change.
                                return;
                            }

                            swept.setEnvelopeBufferLinetype(id);
                        }
                    }
                    finally
                    {
                        // This commit is what stores the new line type id, because a disposed
                        // transaction that was never committed is aborted and the change would be
                        // lost.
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
            // Keeps the sink handed over by the palette until Disconnect clears it.
            this.m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Disconnect the property notification sink. Must implement in sub classes.
        /// </summary>
        public void Disconnect()
        {
            // Also empties the cached names, so index lookups return an empty string until
            // GetNumPropertyValues rebuilds the list.
            this.m_linetypes.Clear();
            this.m_pSink = null;
        }

        /// <summary>
        /// Gets the number of line type options.
        /// </summary>
        /// <param name="numValues">The number of options.</param>
        public void GetNumPropertyValues(out long numValues)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The list is rebuilt on every count request, so it reflects line types added or
            // removed since the last call.
            this.m_linetypes.Clear();
            using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Linetypes assigns its own list through the out parameter, which replaces the
                    // instance that was just cleared.
                    MiteroUtils.Linetypes(tr, doc.Database, out this.m_linetypes);
                }
                finally
                {
                    tr.Commit();
                }
            }

            // The count and both index methods read this same list, so indices 0 to Count - 1 stay
            // valid until the next refresh.
            numValues = this.m_linetypes.Count;
        }

        /// <summary>
        /// Gets a line type name.
        /// </summary>
        /// <param name="index">The line type index.</param>
        /// <param name="valueName">The line type name.</param>
        public void GetPropValueName(long index, out string valueName)
        {
            valueName = string.Empty;
            // An index at or past the end yields an empty string instead of throwing. For example,
            // with 3 names, index 3 returns "".
            if (index >= this.m_linetypes.Count)
            {
                return;
            }

            // The long index is cast to int for the List indexer; the check above has already
            // ensured it is below Count.
            valueName = this.m_linetypes[(int)index];
        }

        /// <summary>
        /// Gets a line type name.
        /// </summary>
        /// <param name="index">The line type index.</param>
        /// <param name="varData">The line type value.</param>
        public void GetPropValueData(long index, ref object varData)
        {
            // Starts empty, so an out-of-range index hands the palette an empty string rather than
            // leaving the reference unchanged.
            varData = string.Empty;
            if (index >= this.m_linetypes.Count)
            {
                return;
            }

            // The value of an entry is its name itself, and SetCurrentValueData later turns that
            // name back into an id.
            varData = this.m_linetypes[(int)index];
        }

        /// <summary>
        /// Gets a line type name.
        /// </summary>
        /// <param name="index">The line type index.</param>
        /// <param name="valueName">The line type name.</param>
        void IDynamicEnumProperty.GetPropValueName(long index, out string valueName)
        {
            // The explicit interface members forward to the public methods, so calls through
            // either interface or through the class behave the same.
            this.GetPropValueName(index, out valueName);
        }

        /// <summary>
        /// Gets a line type value.
        /// </summary>
        /// <param name="index">The line type index.</param>
        /// <param name="varData">The line type name.</param>
        void IDynamicEnumProperty.GetPropValueData(long index, ref object varData)
        {
            // Forwards to the public method, which applies the same range check.
            this.GetPropValueData(index, ref varData);
        }

        /// <summary>
        /// Return the property name to be displayed in the UI. Must implement in sub classes.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            // Forwards to the public GetDisplayName.
            this.GetDisplayName(out name);
        }

        /// <summary>
        /// Return the property description.
        /// </summary>
        /// <param name="description">The description.</param>
        void IDynamicProperty2.GetDescription(out string description)
        {
            // Forwards to the public GetDescription, which returns the display name string.
            this.GetDescription(out description);
        }

        /// <summary>
        /// Gets the property current linetype name. Not supported by this property.
        /// </summary>
        /// <param name="name">The output name.</param>
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            // Forwards to the public method, so this call also throws the same COMException.
            this.GetCurrentValueName(out name);
        }

        /// <summary>
        /// Gets the property current value. Must implement in sub classes.
        /// </summary>
        /// <param name="pUnk">The target object.</param>
        /// <param name="varData">The returned current value.</param>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // Forwards to the public getter, with its "Continuous" default.
            this.GetCurrentValueData(pUnk, ref varData);
        }
    }
}
