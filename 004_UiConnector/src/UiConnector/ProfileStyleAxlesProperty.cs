/*
 * Exposes one flag of a vehicle profile, the value 2 in its ProfileStyle bits, as a yes/no entry
 * in the host's COM property grid. Each call maps the COM object to an ObjectId in the active
 * document and reads the profile from that entity's extension dictionary. Without a profile the
 * entry is disabled and reads false. Writing sets or clears only that bit, stores the profile back
 * in the extension dictionary and updates the profile block record. When that update reports a
 * change, the block reference's graphics are flagged. ProfileStyleSteeringProperty and
 * ProfileStyleCouplingsProperty handle the 4 and 8 bits the same way.
 */
using System;
using System.Runtime.InteropServices;
using Bricscad.ApplicationServices;
using MiteroOPMNetExt;
using Brimerix.OPM;
using Teigha.DatabaseServices;

namespace UiConnector
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("574D0A80-3B76-4458-8485-32815FFE182F")]
    [ProgId("OPMZenvaNex.CustomProperty.25")]
    public partial class ProfileStyleAxlesProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the notification sink from Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null; // User sink

        #region Member Function
        public ProfileStyleAxlesProperty()
        {
            // Files this entry under the profile category of the property grid.
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }
        #endregion
        #region IDynamicProperty, IDynamicProperty2

        public void GetGUID(out Guid propGUID)
        {
            // Must match the Guid attribute on the class.
            propGUID = new Guid("574D0A80-3B76-4458-8485-32815FFE182F");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileAxles;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Starts as disabled so that every early return leaves the entry greyed out.
            bEnabled = 0;

            Document document = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);
            // A null id means the COM object could not be mapped to an object in the active
            // database.
            if (objectId.IsNull)
                return;

            using (var transaction = document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    //open block reference for read
                    Entity entity = transaction.GetObject(objectId, OpenMode.ForRead) as Entity;

                    // check for vehicle profile mitero sweptpath
                    ObjectId profileBlockId;
                    // Null when the entity carries no vehicle profile.
                    var vehicleProfile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(transaction, entity, out profileBlockId);

                    if (vehicleProfile == null)
                        return;

                    bEnabled = 1;
                }
                finally
                {
                    // Committing in finally closes the transaction on every path, early returns
                    // included.
                    transaction.Commit();
                }
            }
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            // Always 0, so the entry can be edited whenever IsPropertyEnabled reports it enabled.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileAxles;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declares a boolean value, matching the bool read below and the bool cast in
            // SetCurrentValueData.
            varType = (ushort)VarEnum.VT_BOOL;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Reported for unmapped objects and for entities without a profile.
            pVarData = false; //default

            Document document = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);
            if (objectId.IsNull)
                return;

            using (var transaction = document.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    //open block reference for read
                    Entity entity = transaction.GetObject(objectId, OpenMode.ForRead) as Entity;

                    // check for vehicle profile mitero sweptpath
                    ObjectId profileBlockId;
                    var vehicleProfile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(transaction, entity, out profileBlockId);

                    if (vehicleProfile == null)
                        return;

                    // Tests only bit 2: ProfileStyle 10 (binary 1010) gives true, while 12 (1100)
                    // gives false.
                    pVarData = ((vehicleProfile.ProfileStyle & 2) != 0);
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            Document document = Bricscad.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, document.Database);

            if (objectId.IsNull)
                return;

            // The lock is held for the whole write transaction so the database can be modified
            // from outside a command.
            using (document.LockDocument())
            {
                using (var transaction = document.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        //open block reference for read
                        BlockReference blockReference = transaction.GetObject(objectId, OpenMode.ForRead) as BlockReference;
                    
                        // check for vehicle profile mitero sweptpath
                        ObjectId profileBlockId;
                        // The reference stays open for read here; it is upgraded only if the block
                        // record update reports a change.
                        var vehicleProfile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(transaction, blockReference, out profileBlockId);

                        if (vehicleProfile == null)
                            return;

                        // The cast throws for a value that is not a boxed bool. Example: with
                        // ProfileStyle 8, true gives 10; with 10, false gives 8. Other bits are
                        // left as they are.
                        if ((bool)varData)
                            vehicleProfile.ProfileStyle |= 2;
                        else
                            vehicleProfile.ProfileStyle &= ~2;

                        // The profile is written back to the extension dictionary before the block
                        // record is rebuilt from it.
                        MiteroProfileUtils.CreateProfileExtensionDictionary(transaction, profileBlockId, blockReference, vehicleProfile);

                        if (MiteroProfileUtils.UpdateProfileBlockTableRecord(transaction, profileBlockId, blockReference, vehicleProfile))
                        {
                            // RecordGraphicsModified needs the object open for write, hence the
                            // upgrade first.
                            blockReference.UpgradeOpen();
                            blockReference.RecordGraphicsModified(true);
                        }
                    }
                    finally
                    {
                        // Commit keeps the edits; disposing without it would abort them.
                        transaction.Commit();
                    }
                }
            }
        }

        public void Connect(object pSink)
        {
            // A null sink is stored as null; any other object must implement
            // IDynamicPropertyNotify2 or the cast throws.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }

        public void Disconnect()
        {
            m_pSink = null;
        }

        /// <summary>
        /// The explicit IDynamicProperty2 members forward to the public methods, so both call paths
        /// give the same results.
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

    } //class

} //namespace
