/*
 * Shows the composition name of the vehicle that belongs to a ZenvaNexEntityMgd as a read-only
 * text row in the vehicle category of the properties palette. Each read turns the COM object into
 * an ObjectId in the active document's database, opens the entity for reading in a transaction and
 * gets the name through vehicle(). The row is always enabled and read-only, and an edit sent to it
 * changes nothing.
 */
using Bricscad.ApplicationServices;
using Brimerix.OPM;
using System;
using System.Runtime.InteropServices;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Geometry;


namespace UiConnector
{
    [Guid("67d2ace7-16b3-4e7b-852b-98d18f6bcebb")]
    [ProgId("OPMZenvaNex.CustomProperty.19")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class MiteroVehicleNameProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the sink that the palette passes to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;


        public MiteroVehicleNameProperty() : base()
        {
            // The vehicle category keeps this row with the other vehicle details in the palette.
            GroupProperty = EPropertyGroup.eOpmCategoryNameVehicle;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("67d2ace7-16b3-4e7b-852b-98d18f6bcebb");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyVehicleName;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // Enabled and read-only are fixed, so the row is shown for every selection but cannot
            // be edited.
            bEnabled = 1;
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 1;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyVehicleName;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR matches the string that compositionName gives back.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// Unlike the generator-based rows, this read does not check generatorsCount, because the
        /// name comes from vehicle() and not from a generator.
        /// </summary>
        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (id.IsNull)
                return;

            using (var trans = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    VelvoTix.ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;
                    // When the object does not resolve or is not a ZenvaNexEntityMgd, pVarData
                    // keeps the value the caller passed.
                    if (entity != null)
                        pVarData = entity.vehicle().compositionName();
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Left empty because the row is read-only.
        /// </summary>
        public void SetCurrentValueData(object pUnk, object varData)
        {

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
