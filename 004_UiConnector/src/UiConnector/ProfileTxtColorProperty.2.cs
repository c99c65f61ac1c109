/*
 * Exposes the text colour of a vehicle profile as an editable colour entry in the host's COM
 * property grid, on the same path as the dimension-text colour entry. Each call maps the COM
 * object to an ObjectId in the active document and reads the profile from that entity's extension
 * dictionary. Reading turns the stored TextColor into the nearest ACI index. Writing accepts an
 * ACI index, stores its RGB value and rewrites the extension dictionary. It then updates the
 * profile block record and flags the reference's graphics when that update reports a change. The
 * entry is enabled only where a profile exists.
 */
using System;
using System.Runtime.InteropServices;
using Bricscad.ApplicationServices;
using MiteroOPMNetExt;
using Brimerix.OPM;
using Teigha.Colors;
using Teigha.DatabaseServices;

namespace UiConnector
{
    /// <summary>
    /// GetGUID returns this same Guid, so the attribute and that method must be changed together.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [Guid("2F14F303-4AB6-40F8-BBAF-70B57909B491")]
    [ProgId("OPMZenvaNex.CustomProperty.29")]
    public class ProfileTxtColorProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the notification sink from Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null; // User sink

        #region Member Function
        public ProfileTxtColorProperty()
        {
            // Files this entry under the profile category of the property grid.
            GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
        }
        #endregion
        #region IDynamicProperty, IDynamicProperty2

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("2F14F303-4AB6-40F8-BBAF-70B57909B491");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtColor;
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
                    // Null when the entity carries no vehicle profile; profileBlockId matters only
                    // when writing.
                    var vehicleProfile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(transaction, entity, out profileBlockId);

                    if (vehicleProfile == null)
                        return;

                    bEnabled = 1;
                }
                finally
                {
                    // Committing in finally closes the transaction on every path, early returns
                    // included; nothing was changed here.
                    transaction.Commit();
                }
            }
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 0;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtColor;
        }

        public void GetCurrentValueName(out string szName)
        {
            // Names the value as a colour, paired with VT_USERDEFINED below; the data itself is an
            // int ACI index.
            szName = "ACAD_COLOR";
        }

        public void GetCurrentValueType(out ushort varType)
        {
            varType = (ushort)VarEnum.VT_USERDEFINED;
        }

        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // Reported when the object cannot be mapped or has no profile; in ACI numbering 256
            // stands for ByLayer.
            pVarData = 256;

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

                    var color = MiteroUtils.ColorFromTrueColor(vehicleProfile.TextColor);
                    // LookUpAci picks the nearest ACI index for the RGB triple; for example (0, 0,
                    // 255) gives 5.
                    pVarData = (int)EntityColor.LookUpAci(color.Red, color.Green, color.Blue);
                }
                finally
                {
                    transaction.Commit();
                }
            }
        }

        public void SetCurrentValueData(object pUnk, object varData)
        {
            // The cast runs before any document access, so a value that is not a boxed int throws
            // InvalidCastException and nothing is changed.
            int data = (int)varData;
           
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
                        // Only block references are edited; any other entity leaves the profile
                        // untouched.
                        if (blockReference == null)
                            return;

                        // check for vehicle profile mitero sweptpath
                        ObjectId profileBlockId;
                        var vehicleProfile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(transaction, blockReference, out profileBlockId);

                        // Indexes above 255, such as 256 for ByLayer or 257 for ByEntity, are
                        // ignored, because LookUpRgb takes a byte index.
                        if (vehicleProfile == null || data > 255)
                            return;

                        // Example: index 5 is looked up as the RGB value of ACI 5 and stored as
                        // the text colour.
                        vehicleProfile.TextColor = EntityColor.LookUpRgb((byte) data);

                        // The profile is written back to the extension dictionary first, and the
                        // block record is then rebuilt from the same changed profile.
                        MiteroProfileUtils.CreateProfileExtensionDictionary(transaction, profileBlockId, blockReference, vehicleProfile);

                        // Graphics are flagged only when the update reports a change; the
                        // reference was opened for read, so it must be upgraded before
                        // RecordGraphicsModified.
                        if (MiteroProfileUtils.UpdateProfileBlockTableRecord(transaction, profileBlockId, blockReference, vehicleProfile))
                        {
                            blockReference.UpgradeOpen();
                            blockReference.RecordGraphicsModified(true);
                        }
                    }
                    finally
                    {
                        // Commit keeps the edits; disposing the transaction without it would abort
                        // them.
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
