/*
 * Turns four palette entries into switches over one profile field, each owning a single bit of
 * ProfileStyle: general 1, axles 2, steering 4, couplings 8. Every call maps the palette's COM
 * object to an ObjectId in the active document. It then opens that object in a transaction and
 * reads the vehicle profile kept in its extension dictionary. Without a profile, the entry is
 * disabled and reads false. Reads only commit a transaction, while SetCurrentValueData also locks
 * the document, changes its bit, stores the profile, updates the block table record and marks the
 * reference's graphics modified when that update reports true. The four classes differ only in
 * GUID, ProgId, label string and bit, so a change to the read or write path has to be repeated in
 * each.
 */
using System;

using Brimerix.OPM;

using Autodesk.AutoCAD.DatabaseServices;

using System.Runtime.InteropServices;
using UiConnector.Settings;
using Autodesk.AutoCAD.ApplicationServices;

namespace UiConnector
{

    /// <summary>
    /// Custom property to indicate whether general profile should be displayed for this block
    /// </summary>
    [Guid("b82ce341-25f0-48c9-a8b5-3984086f6e51")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.24")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public partial class ProfileStyleGeneralProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the sink the palette passes to Connect; Disconnect sets it back to null, so it is
        /// non-null only between those two calls.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Puts this entry in the profile category, the same group the axle, steering and coupling
        /// entries set in their constructors, so the four appear together.
        /// </summary>
        public ProfileStyleGeneralProperty()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// Returns the same value as the class's Guid attribute; keep the literal and the attribute
        /// equal.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("b82ce341-25f0-48c9-a8b5-3984086f6e51");
        }

        /// <summary>
        /// Label and description (GetDescription) read the same localized string from the shared
        /// MiteroUiStrings instance, so the description text equals the label.
        /// </summary>
        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileGeneral;
        }

        /// <summary>
        /// Answers per selected object: the result stays FALSE unless the object maps into this
        /// database and opens as an entity that carries a vehicle profile, so the entry is greyed
        /// out for other objects.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Set before any lookup so every early exit (null id, no profile, exception) leaves
            // the entry disabled.
            bEnabled = FALSE;

            Document document = Application.DocumentManager.MdiActiveDocument;

            // A null id means the COM object could not be mapped into the active document's
            // database; the entry then stays disabled without a transaction being started.
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                // Reading needs no document lock, unlike SetCurrentValueData, which changes the
                // database.
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The as cast gives null instead of throwing when the object is not an
                        // Entity.
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        // The dictionary id returned through out is not needed to decide whether
                        // the entry is enabled; only whether a profile came back matters.
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        // No profile means this is not a vehicle block; the return still passes
                        // through finally, so the transaction is committed.
                        if (profile == null)
                        {
                            return;
                        }
                        bEnabled = TRUE;
                    }
                    finally
                    {
                        // Commit sits in finally so the transaction is ended on every path,
                        // including the early return and an exception, before using disposes it.
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Always writable; IsPropertyEnabled is what keeps editing to objects that carry a
        /// profile.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = FALSE;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileGeneral;
        }

        /// <summary>
        /// VT_BOOL matches the bool boxed into pVarData below and the (bool) unboxing in
        /// SetCurrentValueData.
        /// </summary>
        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Reports bit 1 of ProfileStyle; for example a style of 5 (bits 1 and 4 set) gives 5 &amp;
        /// 1 = 1, so the general profile reads as on.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Default false, so an unmapped object or one without a profile reads as off instead
            // of keeping the caller's value.
            pVarData = false;

            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Same read path as IsPropertyEnabled: entity, then profile from its
                        // extension dictionary.
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        if (profile == null)
                        {
                            return;
                        }

                        // Bit 1 belongs to this entry; the axle, steering and coupling entries use
                        // 2, 4 and 8, so the four switches never touch each other's state.
                        pVarData = ((profile.ProfileStyle & 1) != 0);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the property as visible or hidden.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Writes the palette's new value: it sets or clears bit 1 of ProfileStyle, stores the
            // profile again, rebuilds the block table record and redraws the reference when that
            // rebuild reports true.
            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                // Changing the database from the palette, outside a command, needs the document
                // lock; the nested usings keep it held until the transaction has been committed
                // and disposed.
                using (var lockDoc = document.LockDocument())
                {
                    using (var tr = document.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // Opened for read and upgraded only if a redraw is needed; unlike the
                            // read methods, this casts to BlockReference.
                            var blockReference = tr.GetObject(objectId, OpenMode.ForRead) as BlockReference;
                            ObjectId profileExtensionDictionaryId;
                            ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, blockReference, out profileExtensionDictionaryId);
                            // Without a profile nothing is changed, and finally commits an empty
                            // transaction.
                            if (profile == null)
                            {
                                return;
                            }

                            // varData is unboxed straight to bool, matching the VT_BOOL type this
                            // property reports.
                            if ((bool)varData)
                            {
                                // OR keeps the other entries' bits: a style of 6 becomes 6 | 1 =
                                // 7.
                                profile.ProfileStyle |= 1;
                            }
                            else
                            {
                                // ~1 masks out only the lowest bit: 7 & ~1 = 6, leaving axles,
                                // steering and couplings as they were.
                                profile.ProfileStyle &= ~1;
                            }

                            // Passes the changed profile with the dictionary id found by the
                            // lookup, so the new style is stored with the block before the block
                            // table record is rebuilt from it.
                            MiteroProfileUtils.CreateProfileExtensionDictionary(tr, profileExtensionDictionaryId, blockReference, profile);

                            // The redraw below runs only when this call reports true; the trailing
                            // false is passed the same way by all four entries.
                            if (MiteroProfileUtils.UpdateProfileBlockTableRecord(tr, profileExtensionDictionaryId, blockReference,
                              profile, false))
                            {
                                // RecordGraphicsModified requires write access, hence the upgrade
                                // from the read open taken above.
                                blockReference.UpgradeOpen();
                                // Flags the reference's graphics as changed so the drawing shows
                                // the new profile set once the transaction commits.
                                blockReference.RecordGraphicsModified(true);
                            }

                        }
                        finally
                        {
                            // Committed on every path, so the stored profile and the block table
                            // record changes take effect when the method leaves.
                            tr.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hard cast: a sink that does not implement IDynamicPropertyNotify2 throws
        /// InvalidCastException here.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        /// <summary>
        /// Releases the reference taken in Connect.
        /// </summary>
        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit interface members forward to the public ones, so calls through
        /// IDynamicProperty2 and direct .NET calls give the same answers.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name)
        {
            GetDisplayName(out name);
        }

        void IDynamicProperty2.GetDescription(out string description)
        {
            GetDescription(out description);
        }

        /// <summary>
        /// Forwards to the class's GetCurrentValueName; the value text for this boolean comes from
        /// there.
        /// </summary>
        void IDynamicProperty2.GetCurrentValueName(out string name)
        {
            GetCurrentValueName(out name);
        }

        /// <summary>
        /// ref passes pVarData through unchanged, so the default false set by the public method
        /// reaches the COM caller.
        /// </summary>
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            GetCurrentValueData(pUnk, ref varData);
        }
        #endregion

    }

    /// <summary>
    /// Custom property to indicate whether rear axles profile should be displayed for this block
    /// </summary>
    [Guid("574d0a80-3b76-4458-8485-32815ffe182f")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.25")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public partial class ProfileStyleAxlesProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Same role as the general entry's sink: set in Connect, nulled in Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        /// <summary>
        /// Same profile category as the other three switches.
        /// </summary>
        public ProfileStyleAxlesProperty()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }

        #region IDynamicProperty2 Members

        /// <summary>
        /// Must stay equal to the Guid attribute on this class.
        /// </summary>
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("574d0a80-3b76-4458-8485-32815ffe182f");
        }

        /// <summary>
        /// GetDescription returns this same axle label.
        /// </summary>
        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileAxles;
        }

        /// <summary>
        /// Enabled only for an entity carrying a vehicle profile; the FALSE default covers an
        /// unmapped id and a missing profile.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = FALSE;

            Document document = Application.DocumentManager.MdiActiveDocument;

            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        // The return still commits through finally.
                        if (profile == null)
                        {
                            return;
                        }
                        bEnabled = TRUE;
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Never read-only; whether the entry can be edited depends on IsPropertyEnabled.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = FALSE;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileAxles;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Reports bit 2: a style of 6 gives 6 &amp; 2 = 2, which is nonzero, so true; a style of 5
        /// gives 0, so false.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Reads as off when the object cannot be mapped or has no profile.
            pVarData = false;

            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        if (profile == null)
                        {
                            return;
                        }

                        // Any nonzero masked value counts as on, whatever the other three bits
                        // hold.
                        pVarData = ((profile.ProfileStyle & 2) != 0);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the property as visible or hidden.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Same write path as the general entry, acting on bit 2.
            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                // The lock is needed because this path writes to the database.
                using (var lockDoc = document.LockDocument())
                {
                    using (var tr = document.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // Read open first; the upgrade to write happens only before the
                            // redraw.
                            var blockReference = tr.GetObject(objectId, OpenMode.ForRead) as BlockReference;
                            ObjectId profileExtensionDictionaryId;
                            ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, blockReference, out profileExtensionDictionaryId);
                            // Nothing changes when the block has no profile.
                            if (profile == null)
                            {
                                return;
                            }

                            // Unboxes the palette's VT_BOOL value.
                            if ((bool)varData)
                            {
                                // Keeps the other bits: 5 | 2 = 7.
                                profile.ProfileStyle |= 2;
                            }
                            else
                            {
                                // Clears only bit 2: 7 & ~2 = 5.
                                profile.ProfileStyle &= ~2;
                            }
                            // Stores the changed style with the block through the dictionary id
                            // returned by the lookup.
                            MiteroProfileUtils.CreateProfileExtensionDictionary(tr, profileExtensionDictionaryId, blockReference, profile);

                            // A redraw follows only when this reports true.
                            if (MiteroProfileUtils.UpdateProfileBlockTableRecord(tr, profileExtensionDictionaryId, blockReference,
                                profile, false))
                            {
                                // Write access is required before RecordGraphicsModified.
                                blockReference.UpgradeOpen();
                                blockReference.RecordGraphicsModified(true);
                            }
                        }
                        finally
                        {
                            // Commits on every path, so the stored style and the record change
                            // take effect.
                            tr.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws InvalidCastException if the sink lacks IDynamicPropertyNotify2.
        /// </summary>
        public void Connect(object pSink)
        {
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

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
            // Value text for this boolean comes from the class's GetCurrentValueName.
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // Passes the default false through to the COM caller when no profile is found.
            GetCurrentValueData(pUnk, ref varData);
        }
        #endregion

    }

    /// <summary>
    /// Custom property to indicate whether steering profile should be displayed for this block
    /// </summary>
    [Guid("eb27ecba-afa5-45fd-8cf3-51f9a748e447")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.26")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public partial class ProfileStyleSteeringProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Set by Connect and cleared by Disconnect, as in the other three entries.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public ProfileStyleSteeringProperty()
        {
            // Groups the steering switch with the other profile entries.
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // Keep equal to this class's Guid attribute.
            propGUID = new Guid("eb27ecba-afa5-45fd-8cf3-51f9a748e447");
        }

        public void GetDisplayName(out string szName)
        {
            // GetDescription reuses this steering label.
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileSteering;
        }

        /// <summary>
        /// The FALSE default holds unless the entity maps into this database and carries a vehicle
        /// profile.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = FALSE;

            Document document = Application.DocumentManager.MdiActiveDocument;

            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        if (profile == null)
                        {
                            // Exits through finally, which commits the transaction.
                            return;
                        }
                        bEnabled = TRUE;
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Editable whenever IsPropertyEnabled allows it.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = FALSE;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileSteering;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Reports bit 4: a style of 12 gives 12 &amp; 4 = 4, so true; a style of 3 gives 0, so
        /// false.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Off by default for unmapped objects and objects without a profile.
            pVarData = false;

            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        if (profile == null)
                        {
                            return;
                        }

                        // Only bit 4 is tested; the general, axle and coupling bits do not affect
                        // this result.
                        pVarData = ((profile.ProfileStyle & 4) != 0);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the property as visible or hidden.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Same write path as the other entries, acting on bit 4.
            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                // Held for the whole transaction because the profile and block record are written.
                using (var lockDoc = document.LockDocument())
                {
                    using (var tr = document.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // Read open; upgraded to write only if a redraw follows.
                            var blockReference = tr.GetObject(objectId, OpenMode.ForRead) as BlockReference;
                            ObjectId profileExtensionDictionaryId;
                            ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, blockReference, out profileExtensionDictionaryId);
                            if (profile == null)
                            {
                                return;
                            }

                            // Unboxes the VT_BOOL value from the palette.
                            if ((bool)varData)
                            {
                                // Adds the steering bit: 3 | 4 = 7.
                                profile.ProfileStyle |= 4;
                            }
                            else
                            {
                                // Removes only the steering bit: 7 & ~4 = 3.
                                profile.ProfileStyle &= ~4;
                            }
                            // Stores the profile with the new steering bit.
                            MiteroProfileUtils.CreateProfileExtensionDictionary(tr, profileExtensionDictionaryId, blockReference, profile);

                            // Rebuilds the block table record; a true result triggers the redraw.
                            if (MiteroProfileUtils.UpdateProfileBlockTableRecord(tr, profileExtensionDictionaryId, blockReference,
                              profile, false))
                            {
                                // Write access is required before the graphics can be flagged.
                                blockReference.UpgradeOpen();
                                blockReference.RecordGraphicsModified(true);
                            }
                        }
                        finally
                        {
                            // Commits on every path, including the early return.
                            tr.Commit();
                        }
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            // The hard cast throws InvalidCastException if the sink has the wrong type.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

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
            // Forwards to the class's GetCurrentValueName.
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // Passes pVarData through by ref, so the COM caller sees the default false when no
            // profile exists.
            GetCurrentValueData(pUnk, ref varData);
        }
        #endregion

    }


    /// <summary>
    /// Custom property to indicate whether couplings profile should be displayed for this block
    /// </summary>
    [Guid("702ca6da-706e-491e-96fb-69558c63e49d")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("OPMZenvaNex.CustomProperty.27")]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    public partial class ProfileStyleCouplingsProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Set by Connect and nulled by Disconnect.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink;

        public ProfileStyleCouplingsProperty()
        {
            // Files the coupling switch under the same profile category.
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }

        #region IDynamicProperty2 Members

        public void GetGUID(out Guid propGUID)
        {
            // Must match the Guid attribute on this class.
            propGUID = new Guid("702ca6da-706e-491e-96fb-69558c63e49d");
        }

        public void GetDisplayName(out string szName)
        {
            // GetDescription returns this coupling label too.
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileCouplings;
        }

        /// <summary>
        /// Enabled only when the entity holds a vehicle profile; otherwise the FALSE default
        /// stands.
        /// </summary>
        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            bEnabled = FALSE;

            Document document = Application.DocumentManager.MdiActiveDocument;

            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        if (profile == null)
                        {
                            // The return still runs finally, so the transaction is committed.
                            return;
                        }
                        bEnabled = TRUE;
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Always editable; IsPropertyEnabled gates which objects can be edited.
        /// </summary>
        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = FALSE;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileCouplings;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        /// <summary>
        /// Reports bit 8, the highest of the four: a style of 15 gives 15 &amp; 8 = 8, so true; a
        /// style of 7 gives 0, so false.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Off unless a profile is found.
            pVarData = false;

            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                using (var tr = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var simpleBlock = tr.GetObject(objectId, OpenMode.ForRead) as Entity;
                        ObjectId profileExtensionDictionaryId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, simpleBlock, out profileExtensionDictionaryId);
                        if (profile == null)
                        {
                            return;
                        }

                        // Only bit 8 is tested, so the other three switches leave this result
                        // alone.
                        pVarData = ((profile.ProfileStyle & 8) != 0);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the property as visible or hidden.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            // Same write path as the other three entries, acting on bit 8.
            Document document = Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (!objectId.IsNull)
            {
                // The lock spans the transaction so the writes below are allowed.
                using (var lockDoc = document.LockDocument())
                {
                    using (var tr = document.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            // Read open; upgraded only for the redraw.
                            var blockReference = tr.GetObject(objectId, OpenMode.ForRead) as BlockReference;
                            ObjectId profileExtensionDictionaryId;
                            ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(tr, blockReference, out profileExtensionDictionaryId);
                            if (profile == null)
                            {
                                return;
                            }

                            // Unboxes the palette's boolean.
                            if ((bool)varData)
                            {
                                // Adds bit 8: 7 | 8 = 15.
                                profile.ProfileStyle |= 8;
                            }
                            else
                            {
                                // Removes only bit 8: 15 & ~8 = 7.
                                profile.ProfileStyle &= ~8;
                            }

                            // Saves the profile carrying the new coupling bit with the block.
                            MiteroProfileUtils.CreateProfileExtensionDictionary(tr, profileExtensionDictionaryId, blockReference, profile);

                            // The reference is redrawn only when this returns true.
                            if (MiteroProfileUtils.UpdateProfileBlockTableRecord(tr, profileExtensionDictionaryId, blockReference,
                              profile, false))
                            {
                                // Needed because RecordGraphicsModified requires write access.
                                blockReference.UpgradeOpen();
                                blockReference.RecordGraphicsModified(true);
                            }
                        }
                        finally
                        {
                            // Commits on every path so the stored change takes effect.
                            tr.Commit();
                        }
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            // Throws InvalidCastException if the sink is not an IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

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
            // The value text comes from the class's GetCurrentValueName.
            GetCurrentValueName(out name);
        }

        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData)
        {
            // The by-ref forward returns false to COM callers when the block has no profile.
            GetCurrentValueData(pUnk, ref varData);
        }
        #endregion

    }
}
