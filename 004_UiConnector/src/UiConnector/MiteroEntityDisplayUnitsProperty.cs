/*
 * Shows the drawing units of a ZenvaNexEntityMgd as a read-only text row in the general category
 * of the properties palette. On each read, the COM object is turned into an ObjectId in the active
 * document's database and the entity is opened in a short transaction. The units of the first
 * generator are then turned into text. The row is always enabled and always read-only, so
 * SetCurrentValueData is never needed to store anything.
 */
using Bricscad.ApplicationServices;
using Brimerix.OPM;
using VelvoTix;
using System;
using System.Runtime.InteropServices;
using Teigha.DatabaseServices;
using Teigha.Geometry;


namespace UiConnector
{
    [Guid("4703380d-2a34-4337-ba96-a0fac6e100c7")]
    [ProgId("OPMZenvaNex.CustomProperty.23")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDynamicProperty2))]
    [ComVisible(true)]
    public partial class MiteroEntityDisplayUnitsProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Holds the sink that the palette passes to Connect until Disconnect clears it.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;


        public MiteroEntityDisplayUnitsProperty() : base()
        {
            // The general category places this row apart from the vehicle, envelope-buffer and
            // profile rows.
            GroupProperty = EPropertyGroup.eOpmCategoryName;
        }

        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("4703380d-2a34-4337-ba96-a0fac6e100c7");
        }

        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyDrawingUnits;
        }

        public void IsPropertyEnabled(object pUnk, out int bEnabled)
        {
            // The row is enabled whatever object is selected, and GetCurrentValueData handles an
            // entity it cannot read by leaving the value alone.
            bEnabled = 1;
        }

        public void IsPropertyReadOnly(out int bReadonly)
        {
            bReadonly = 1;
        }

        public void GetDescription(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyDrawingUnits;
        }

        public void GetCurrentValueType(out ushort varType)
        {
            // VT_BSTR matches the string that the drawing-units text gives back.
            varType = (ushort)VarEnum.VT_BSTR;
        }

        /// <summary>
        /// No default is set, so pVarData is left as passed for an unresolved object, a
        /// non-ZenvaNexEntityMgd or an entity with no generators.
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
                    ZenvaNexEntityMgd entity = trans.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // Only generator 0 is read, so the count must be above zero before
                    // generatorInfo(0) is called.
                    if (entity != null && entity.generatorsCount() > 0)
                    {
                        // The units enum is turned into display text by MiteroUiUtils.
                        pVarData = MiteroUiUtils.StringFromDrawingUnits(entity.generatorInfo(0).DrawingUnits);
                    }
                }
                finally
                {
                    // Committing in finally ends the read transaction on every exit.
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// This method is empty because IsPropertyReadOnly reports the row as read-only, so an edit
        /// sent here has no effect.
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
