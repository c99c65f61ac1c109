/*
 * Exposes one flag of a vehicle profile, the value 4 in its ProfileStyle bits, as a yes/no entry
 * in the host's COM property grid. Each call maps the COM object to an ObjectId in the active
 * document and reads the profile from that entity's extension dictionary. Without a profile the
 * entry is disabled and reads false. Writing sets or clears only bit 4, saves the profile to the
 * extension dictionary and then updates the profile block record. When that update reports a
 * change, the block reference's graphics are flagged. The axles and couplings entries follow the
 * same path with bits 2 and 8.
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
    [Guid("EB27ECBA-AFA5-45FD-8CF3-51F9A748E447")]
    [ProgId("OPMZenvaNex.CustomProperty.26")]
    public partial class ProfileStyleSteeringProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the notification sink from Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null; // User sink

        #region Member Function
        public ProfileStyleSteeringProperty()
        {
            // Files this entry under the profile category of the property grid.
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }
        #endregion
        #region IDynamicProperty, IDynamicProperty2

        public void GetGUID(out Guid propGUID)
        {
            // Must match the Guid attribute on the class.
            propGUID = new Guid("EB27ECBA-AFA5-45FD-8CF3-51F9A748E447");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileSteering;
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
            // Always 0, so the entry can be edited whenever it is enabled.
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileSteering;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // Declares a boolean value, matching the bool read below and the bool cast when
            // writing.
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

                    // Tests only bit 4: ProfileStyle 6 (binary 0110) gives true, while 10 (1010)
                    // gives false.
                    pVarData = ((vehicleProfile.ProfileStyle & 4) != 0);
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
                        // ProfileStyle 10, true gives 14; with 14, false gives 10. Other bits are
                        // left as they are.
                        if ((bool)varData)
                            vehicleProfile.ProfileStyle |= 4;
                        else
                            vehicleProfile.ProfileStyle &= ~4;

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
