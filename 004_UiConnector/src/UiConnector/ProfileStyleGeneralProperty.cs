/*
 * Shows bit 0 of a vehicle profile's ProfileStyle as a checkbox in the profile category of the
 * properties palette. Unlike the rows tied to ZenvaNexEntityMgd, this one works on any entity and
 * finds the profile through the entity's extension dictionary with MiteroProfileUtils. The row is
 * enabled only when that profile is found. Writing flips the bit, stores the profile back in the
 * extension dictionary, then updates the profile block table record. When that update reports a
 * change, the block reference is opened for write and marked so its graphics are redrawn.
 */
using Bricscad.ApplicationServices;
using Brimerix.OPM;
using System;
using System.Runtime.InteropServices;
using Teigha.DatabaseServices;
using UiConnector.Settings;


namespace UiConnector
{
    [Guid("b82ce341-25f0-48c9-a8b5-3984086f6e51")]
    [ProgId("OPMZenvaNex.CustomProperty.24")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class ProfileStyleGeneralProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the sink that the palette passes to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;


        public ProfileStyleGeneralProperty() : base()
        {
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("b82ce341-25f0-48c9-a8b5-3984086f6e51");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileGeneral;
        }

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
                    // The object is opened as a plain Entity, so any entity type can be checked
                    // for a profile.
                    Entity entity = trans.GetObject(id, OpenMode.ForRead) as Entity;
                    ObjectId profileId;
                    // The profileId out value is not needed here; only finding the profile decides
                    // the result.
                    if (MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(trans, entity, out profileId) == null)
                        return;
                    bEnabled = 1;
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
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileGeneral;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // False is the value when the object does not resolve or carries no profile.
            pVarData = false;

            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    Entity entity = trans.GetObject(id, OpenMode.ForRead) as Entity;
                    ObjectId profileId;
                    ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(trans, entity, out profileId);
                    if (profile == null)
                        return;
                    // Only bit 0 is read: a ProfileStyle of 6 (binary 110) shows as false, and 7
                    // shows as true.
                    pVarData = (profile.ProfileStyle & 1) != 0;
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// varData must be a boxed bool, because it is cast without a check once the profile is
        /// found.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            using (var lckDoc = doc.LockDocument())
            {
                using (var trans = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // The reference is opened ForRead and is upgraded further down only when
                        // the graphics need redrawing.
                        BlockReference entity = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
                        ObjectId profileId;
                        ZenvaNexVehicleProfile profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(trans, entity, out profileId);
                        if (profile == null)
                            return;
                        // The other bits are kept: setting true on 6 gives 7, and setting false on
                        // 7 gives 6.
                        if ((bool)varData)
                            profile.ProfileStyle |= 1;
                        else
                            profile.ProfileStyle &= ~1;
                        // The updated profile is written back to the entity's extension
                        // dictionary, and then the same profile is passed to the block table
                        // record update.
                        MiteroProfileUtils.CreateProfileExtensionDictionary(trans, profileId, entity, profile);
                        // The false argument is passed through to UpdateProfileBlockTableRecord
                        // unchanged. Only a true result leads to the redraw below.
                        if (MiteroProfileUtils.UpdateProfileBlockTableRecord(trans, profileId, entity, profile, false))
                        {
                            // UpgradeOpen is needed because the reference was opened ForRead, and
                            // RecordGraphicsModified needs write access.
                            entity.UpgradeOpen();
                            entity.RecordGraphicsModified(true);
                        }
                    }
                    finally
                    {
                        // The commit in finally keeps the dictionary and block record changes, and
                        // it also ends the transaction on the early return.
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
