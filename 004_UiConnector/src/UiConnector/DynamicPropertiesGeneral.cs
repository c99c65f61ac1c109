/*
 * Exposes four custom properties of swept-path objects to the host's Properties palette through
 * COM. Two are numeric text sizes held in a profile stored in an entity's extension dictionary.
 * The other two are linetype choices stored directly on ZenvaNexEntityMgd entities.
 * IsPropertyEnabled, GetCurrentValueData and SetCurrentValueData each map the COM object to an
 * ObjectId in the active document and work inside their own transaction. The linetype properties
 * also act as drop-down lists: GetNumPropertyValues reloads the drawing's linetype names into a
 * per-instance list, and GetPropValueName and GetPropValueData then index that list, so the count
 * call has to come first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Bricscad.ApplicationServices;
using Bricscad.EditorInput;
using Brimerix.OPM;
using Teigha.DatabaseServices;
using Teigha.Runtime;

namespace UiConnector
{
    /// <summary>
    /// ProfileDimTxtSize
    /// </summary>
    [ProgId("OPMZenvaNex.CustomProperty.30")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("2b8e5858-067f-43f3-a843-d98ce51b291a")]
    [ComVisible(true)]
    public class ProfileDimTxtSizeProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Notification sink stored by Connect and set back to null by Disconnect; each property
        /// instance keeps its own.
        /// </summary>
        private IDynamicPropertyNotify2? m_pSink = null;

        public ProfileDimTxtSizeProperty()
        {
            // Places the property under the profile category through the inherited GroupProperty.
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameProfile;
        }
        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // Must match the Guid attribute on this class, because both identify the same
            // property; change them together.
            propGUID = new Guid("2b8e5858-067f-43f3-a843-d98ce51b291a");
        }

        public void GetDisplayName(out string szName)
        {
            // The text comes from the string set returned by MiteroUiStrings.Instance();
            // GetDescription returns the same string.
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileDimTxtSize;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts at 0 so that every early return leaves the property disabled, whether the id
            // is null or the entity has no stored profile.
            bEnabled = 0;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            // pUnk is the COM object the palette is asking about; a null ObjectId means it could
            // not be mapped into the active document's database.
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    ObjectId dictId;
                    // The profile is read from the entity's extension dictionary. dictId is not
                    // used here, but the setter needs it to rewrite that dictionary.
                    var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, ent, out dictId);
                    if (profile == null)
                        return;

                    // The property is enabled only once a profile has actually been found.
                    bEnabled = 1;
                }
                finally
                {
                    // Because it sits in finally, the commit runs on the early return as well as
                    // on success, before the using block disposes the transaction.
                    tr.Commit();
                }
            }

        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always 0, so the property is never reported as read-only.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileDimTxtSize;
        }

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_R8 declares the value as a double, which is the type SetCurrentValueData unboxes.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Always reads from the host's active document, so only objects in that drawing can be
            // resolved.
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    // For non-entities, and for objects without a profile, the method returns and
                    // leaves pVarData as the caller passed it.
                    if (ent == null)
                        return;

                    ObjectId dictId;
                    var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, ent, out dictId);
                    if (profile == null)
                        return;

                    // Boxes the double stored in the profile, matching the VT_R8 type declared
                    // above.
                    pVarData = profile.DimTextSize;
                }
                finally
                {
                    tr.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Unboxing requires varData to hold exactly a double. Math.Abs then drops the sign, so
            // an entry of -2.5 is stored as 2.5.
            double value = Math.Abs((double)varData);

            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            // The write starts from the palette and not from inside a command, so the document
            // stays locked while the transaction modifies it.
            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Only block references are updated; for any other entity the cast yields
                        // null and the setter returns without writing anything.
                        BlockReference ent = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (ent == null)
                            return;

                        ObjectId dictId;
                        var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, ent, out dictId);
                        if (profile == null)
                            return;

                        // This changes only the in-memory profile; the two calls below persist it.
                        profile.DimTextSize = value;

                        // Writes the changed profile back into the extension dictionary located at
                        // dictId.
                        MiteroProfileUtils.CreateProfileExtensionDictionary(tr,
                            dictId,
                            ent,
                            profile);

                        // Passes the profile on to update the block table record. The final true
                        // is the only argument that differs from the TextSize setter, which passes
                        // false. Graphics are flagged only when this call returns true.
                        if (MiteroProfileUtils.UpdateProfileBlockTableRecord(tr,
                            dictId,
                            ent,
                            profile,
                            true))
                        {
                            // The reference was opened for read, so it has to be upgraded to write
                            // before RecordGraphicsModified can mark it for redraw.
                            ent.UpgradeOpen();
                            ent.RecordGraphicsModified(true);
                        }
                    }
                    finally
                    {
                        // Commits the dictionary and block changes. Every early return above
                        // happens before any write.
                        tr.Commit();
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            // The cast throws InvalidCastException if the sink does not implement
            // IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            // Drops the sink reference.
            m_pSink = null;
        }
        #endregion

        #region IDynamicProperty2 Interface
        /// <summary>
        /// The explicit IDynamicProperty2 members forward to the public methods, so both call paths
        /// give the same result.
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
    
    /// <summary>
    /// ProfileTxtSize
    /// </summary>
    [ProgId("OPMZenvaNex.CustomProperty.31")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("5451ee36-7c4d-4ac8-9fa5-ac8e5b63b973")]
    [ComVisible(true)]
    public class ProfileTxtSizeProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Sink stored by Connect and cleared by Disconnect, as in ProfileDimTxtSizeProperty.
        /// </summary>
        private IDynamicPropertyNotify2? m_pSink = null;

        public ProfileTxtSizeProperty()
        {
            // Shares the profile category with the dimension text size property.
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameProfile;
        }
        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // Must stay equal to this class's Guid attribute.
            propGUID = new Guid("5451ee36-7c4d-4ac8-9fa5-ac8e5b63b973");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtSize;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts disabled; only an entity whose extension dictionary yields a profile sets
            // this to 1.
            bEnabled = 0;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    ObjectId dictId;
                    var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, ent, out dictId);
                    // With no profile, the finally still commits before the method returns 0.
                    if (profile == null)
                        return;

                    bEnabled = 1;
                }
                finally
                {
                    tr.Commit();
                }
            }

        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always 0, so the property is never reported as read-only.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtSize;
        }

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declared as a double, which matches both the getter and the unboxing in the setter.
            varType = (ushort)VarEnum.VT_R8;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    // Leaves pVarData untouched for non-entities and for objects without a
                    // profile.
                    if (ent == null)
                        return;

                    ObjectId dictId;
                    var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, ent, out dictId);
                    if (profile == null)
                        return;

                    // Reports the profile's TextSize instead of DimTextSize; everything else
                    // mirrors the dimension text size getter.
                    pVarData = profile.TextSize;
                }
                finally
                {
                    tr.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Same rule as the dimension text size setter: varData must box a double, and the sign
            // is dropped, so -1 becomes 1.
            double value = Math.Abs((double)varData);

            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            // Locks the document for the whole read-modify-write sequence.
            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Non-block-reference entities make the cast return null, and the method
                        // exits without change.
                        BlockReference ent = tr.GetObject(id, OpenMode.ForRead) as BlockReference;
                        if (ent == null)
                            return;

                        ObjectId dictId;
                        var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, ent, out dictId);
                        if (profile == null)
                            return;

                        // Only the profile object changes here; the dictionary and the block are
                        // updated next.
                        profile.TextSize = value;

                        // Persists the updated profile under dictId in the extension dictionary.
                        MiteroProfileUtils.CreateProfileExtensionDictionary(tr,
                            dictId,
                            ent,
                            profile);

                        // Passes false where the dimension text size setter passes true; the other
                        // persistence steps are the same.
                        if (MiteroProfileUtils.UpdateProfileBlockTableRecord(tr,
                            dictId,
                            ent,
                            profile,
                            false))
                        {
                            // Upgrades the read-opened reference to write so that it can be
                            // flagged for redraw.
                            ent.UpgradeOpen();
                            ent.RecordGraphicsModified(true);
                        }
                    }
                    finally
                    {
                        // Commits after either the writes or an early return taken before any
                        // write.
                        tr.Commit();
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            // Throws InvalidCastException if pSink is not an IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }
        #endregion

        #region IDynamicProperty2 Interface
        /// <summary>
        /// Forwards to the public method, like the other explicit members below.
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

    /// <summary>
    /// EnvelopeLType
    /// </summary>
    [ProgId("OPMZenvaNex.CustomProperty.32")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("fc0dffea-58f1-4150-8e76-b02081af7f92")]
    [ComVisible(true)]
    public class EnvelopeLTypeProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
    {
        /// <summary>
        /// Sink set by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2? m_pSink = null;
        /// <summary>
        /// Linetype names offered in the drop-down. GetNumPropertyValues fills it, GetPropValueName
        /// and GetPropValueData index it, and Disconnect empties it.
        /// </summary>
        private List<string> m_linetypes = new();

        public EnvelopeLTypeProperty()
        {
            // Groups this property under the envelope category.
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameEnvelope;
        }
        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // Kept equal to the class's Guid attribute.
            propGUID = new Guid("fc0dffea-58f1-4150-8e76-b02081af7f92");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeLType;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts at 0, so a null id or an entity of another type leaves the property disabled.
            bEnabled = 0;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // This property applies to ZenvaNexEntityMgd objects themselves, not to a
                    // profile in an extension dictionary.
                    VelvoTix.ZenvaNexEntityMgd ent = 
                        tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
                    // analysisType() is tested as bit flags. The property is enabled whenever the
                    // envelope bit is set, whatever other bits are present.
                    if (ent != null)
                        bEnabled = (ent.analysisType() & VelvoTix.ZenvaNexEntityMgd.AnalysisType.kAnalysisTypeEnvelope) == 0 ? 0 : 1;
                    
                }
                finally
                {
                    tr.Commit();
                }
            }

        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always 0, so the property is never reported as read-only.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyEnvelopeLType;
        }

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR: values travel as linetype names, not as ObjectIds.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // This default is what gets reported when the id is null, the entity is of another
            // type, its envelope linetype id is not valid, or that id does not open as a linetype
            // record.
            pVarData = "Continuous";
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    VelvoTix.ZenvaNexEntityMgd ent =
                        tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
                    // IsValid is checked first, so an entity with no usable linetype id keeps the
                    // default name.
                    if (ent != null && ent.envelopeLinetype().IsValid)
                    {
                        // Calls envelopeLinetype() again to open the record; the palette receives
                        // the record's name, not its id.
                        LinetypeTableRecord ltr = tr.GetObject(ent.envelopeLinetype(), OpenMode.ForRead) as LinetypeTableRecord;
                        if (ltr != null)
                            pVarData = ltr.Name;
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Opened for write straight away, because setEnvelopeLinetype changes the
                        // entity itself.
                        VelvoTix.ZenvaNexEntityMgd ent =
                            tr.GetObject(id, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
                        if (ent != null)
                        {
                            // Opened read-only, because the table is only searched by name.
                            SymbolTable linetypeTable = tr.GetObject(acDoc.Database.LinetypeTableId, OpenMode.ForRead) as SymbolTable;
                            // A name not defined in the drawing is ignored, and the entity keeps
                            // its current linetype. The string cast expects the BSTR declared by
                            // GetCurrentValueType.
                            if (linetypeTable == null || !linetypeTable.Has((string)varData))
                                return;

                            // Indexing the table by name yields the record's ObjectId, which is
                            // what the entity stores.
                            ent.setEnvelopeLinetype(linetypeTable[(string)varData]);
                        }
                    }
                    finally
                    {
                        // Commits the linetype change, or nothing if an early return was taken.
                        tr.Commit();
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            // Throws InvalidCastException if the sink is of another type.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            // Also empties the cached names, so stale entries are not kept after the palette
            // disconnects.
            m_linetypes.Clear();
            m_pSink = null;
        }

        #endregion

        #region IDynamicEnumProperty interface
        public void GetNumPropertyValues(out long numValues)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            // Clears the old list before the reload below replaces it.
            m_linetypes.Clear();
            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // The out parameter replaces m_linetypes with the list built here, so the
                    // count and the later index calls reflect the drawing's current linetypes.
                    MiteroUtils.Linetypes(tr, acDoc.Database, out m_linetypes);
                }
                finally
                {
                    tr.Commit();
                }
            }
            // For example, with three linetypes loaded, numValues is 3 and the valid indices are 0
            // to 2.
            numValues = m_linetypes.Count;
        }

        public void GetPropValueName(long index, out string valueName)
        {
            valueName = String.Empty;
            // An index at or past the cached count yields an empty name. The cache is only as
            // current as the last GetNumPropertyValues call.
            if (index >= m_linetypes.Count)
                return;

            // The long index is narrowed to int for the List indexer.
            valueName = m_linetypes[(int)index];
        }

        public void GetPropValueData(long index, ref object varData)
        {
            // The data is the same string as the name, which is the form SetCurrentValueData looks
            // up in the linetype table.
            varData = String.Empty;
            if (index >= m_linetypes.Count)
                return;

            varData = m_linetypes[(int)index];
        }

        #endregion

        #region IDynamicProperty2 Interface
        /// <summary>
        /// The explicit IDynamicProperty2 members forward to the public methods.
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

        #region IDynamicEnumProperty Interface
        /// <summary>
        /// The explicit IDynamicEnumProperty members forward to the public methods, so the bounds
        /// check above applies to both paths.
        /// </summary>
        void IDynamicEnumProperty.GetPropValueData(long index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }

        void IDynamicEnumProperty.GetPropValueName(long index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }
        #endregion
    }

    /// <summary>
    /// AxlesTracesLType
    /// </summary>
    [ProgId("OPMZenvaNex.CustomProperty.33")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("082b12a2-0910-4393-8bca-90abb9df3756")]
    [ComVisible(true)]
    public class AxlesTracesLTypeProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
    {
        /// <summary>
        /// Sink set by Connect and cleared by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2? m_pSink = null;
        /// <summary>
        /// Cache of linetype names for the drop-down, with the same life cycle as in
        /// EnvelopeLTypeProperty.
        /// </summary>
        private List<string> m_linetypes = new();

        public AxlesTracesLTypeProperty()
        {
            // Groups this property under the axle traces category.
            GroupProperty = BasicProperty.EPropertyGroup.eOpmCategoryNameAxleTraces;
        }
        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // Must match the Guid attribute on this class.
            propGUID = new Guid("082b12a2-0910-4393-8bca-90abb9df3756");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesLType;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts at 0, so the property stays disabled unless a ZenvaNexEntityMgd is found.
            bEnabled = 0;
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    VelvoTix.ZenvaNexEntityMgd ent =
                        tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
                    // Tests the turn bit of analysisType(), where the envelope linetype property
                    // tests the envelope bit.
                    if (ent != null)
                        bEnabled = (ent.analysisType() & VelvoTix.ZenvaNexEntityMgd.AnalysisType.kAnalysisTypeTurn) == 0 ? 0 : 1;
                }
                finally
                {
                    tr.Commit();
                }
            }

        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always 0, so the property is never reported as read-only.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyAxlesTracesLType;
        }

        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // The value is passed as a linetype name string.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Returned unless a valid axles-trails linetype record is found below.
            pVarData = "Continuous";
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    VelvoTix.ZenvaNexEntityMgd ent =
                        tr.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
                    // Reads axlesTrailsLinetype(); the rest follows the envelope getter, including
                    // the Continuous default.
                    if (ent != null && ent.axlesTrailsLinetype().IsValid)
                    {
                        // Opens the record only to read its name for the palette.
                        LinetypeTableRecord ltr = tr.GetObject(ent.axlesTrailsLinetype(), OpenMode.ForRead) as LinetypeTableRecord;
                        if (ltr != null)
                            pVarData = ltr.Name;
                    }
                }
                finally
                {
                    tr.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, acDoc.Database);
            if (id.IsNull)
                return;

            using (acDoc.LockDocument())
            {
                using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Opened for write because setAxlesTrailsLinetype modifies the entity.
                        VelvoTix.ZenvaNexEntityMgd ent =
                            tr.GetObject(id, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;
                        if (ent != null)
                        {
                            SymbolTable linetypeTable = tr.GetObject(acDoc.Database.LinetypeTableId, OpenMode.ForRead) as SymbolTable;
                            // Rejects names that are missing from the drawing's linetype table,
                            // leaving the stored linetype unchanged.
                            if (linetypeTable == null || !linetypeTable.Has((string)varData))
                                return;

                            // Stores the ObjectId found by name in the linetype table.
                            ent.setAxlesTrailsLinetype(linetypeTable[(string)varData]);
                        }
                    }
                    finally
                    {
                        // Commits the change, or nothing if the name or entity was rejected.
                        tr.Commit();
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
            // Drops the cached names along with the sink.
            m_linetypes.Clear();
            m_pSink = null;
        }

        #endregion

        #region IDynamicEnumProperty interface
        public void GetNumPropertyValues(out long numValues)
        {
            Document acDoc = Application.DocumentManager.MdiActiveDocument;
            // Empties the previous list before reloading it.
            m_linetypes.Clear();
            using (Transaction tr = acDoc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // Replaces m_linetypes with the freshly built list from the active document.
                    MiteroUtils.Linetypes(tr, acDoc.Database, out m_linetypes);
                }
                finally
                {
                    tr.Commit();
                }
            }
            // This count bounds the indices that GetPropValueName and GetPropValueData accept.
            numValues = m_linetypes.Count;
        }

        public void GetPropValueName(long index, out string valueName)
        {
            valueName = String.Empty;
            // An index at or past the count returns an empty string instead of reading the list.
            if (index >= m_linetypes.Count)
                return;

            valueName = m_linetypes[(int)index];
        }

        public void GetPropValueData(long index, ref object varData)
        {
            // Defaults to an empty string so that an out-of-range index still returns a value.
            varData = String.Empty;
            if (index >= m_linetypes.Count)
                return;

            // Returns the name as the data, matching what SetCurrentValueData expects.
            varData = m_linetypes[(int)index];
        }

        #endregion

        #region IDynamicProperty2 Interface
        /// <summary>
        /// Forwards to the public method, as do the explicit members below.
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

        #region IDynamicEnumProperty Interface
        void IDynamicEnumProperty.GetPropValueData(long index, ref object varData)
        {
            GetPropValueData(index, ref varData);
        }

        void IDynamicEnumProperty.GetPropValueName(long index, out string valueName)
        {
            GetPropValueName(index, out valueName);
        }
        #endregion
    }

}
