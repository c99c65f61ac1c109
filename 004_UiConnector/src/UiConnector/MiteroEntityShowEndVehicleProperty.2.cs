/*
 * Exposes one boolean COM dynamic property that switches the end-vehicle bit in a
 * ZenvaNexEntityMgd's analysis type. The bit used depends on the first generator: eAnalysisEndVlh
 * when it is vertical, otherwise eAnalysisEndTtr. The getter and the setter make the same choice,
 * so they agree. Each call maps the COM object to an ObjectId in the active document's database
 * and opens it in a short transaction, and writes run under a document lock. The property is
 * always enabled, but entities with no generators read as false and ignore writes.
 */
using System;
using System.Runtime.InteropServices;
using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using VelvoTix;
using Brimerix.OPM;

namespace UiConnector
{
    /// <summary>
    /// The Guid attribute and the GetGUID literal must be kept equal.
    /// </summary>
    [
      ComVisible(true),
      Guid("a6d814ff-4254-44ae-9c17-5bf13695d9ef"),
      ProgId("OPMZenvaNex.CustomProperty.42"),
      ClassInterface(ClassInterfaceType.None),
      ComDefaultInterface(typeof(IDynamicProperty2))
    ]
    public class MiteroEntityShowEndVehicleProperty : BasicProperty, IDynamicProperty2
    {
        /// <summary>
        /// Only Connect and Disconnect set this field.
        /// </summary>
        private IDynamicPropertyNotify2 m_pSink = null;

        public MiteroEntityShowEndVehicleProperty()
        {
            // Same vehicle category as the start and direction-change properties.
            GroupProperty = EPropertyGroup.eOpmCategoryNameVehicle;
        }

        // IDynamicProperty2
        public void GetGUID(out Guid propGUID)
        {
            propGUID = new Guid("a6d814ff-4254-44ae-9c17-5bf13695d9ef");
        }


        public void GetDisplayName(out string szName)
        {
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowEndVehicle;
        }


        public void IsPropertyEnabled(object pUnk, out Int32 bEnabled)
        {
            // Always enabled, without checking the object or its generators.
            bEnabled = 1;
        }


        public void IsPropertyReadOnly(out Int32 bReadonly)
        {
            // Always editable.
            bReadonly = 0;
        }


        public void GetDescription(out string szName)
        {
            // The description repeats the display-name string.
            szName = MiteroUiStrings.Instance().SweptPathPropertyShowEndVehicle;
        }


        public void GetCurrentValueName(out string szName)
        {
            throw new NotImplementedException();
        }


        public void GetCurrentValueType(out ushort varType)
        {
            // Declares a bool variant, so values are read and written as bool.
            varType = (ushort)VarEnum.VT_BOOL;
        }


        public void GetCurrentValueData(object pUnk, ref object pVarData)
        {
            // The value for a null id, another type, or an entity without generators.
            pVarData = false;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull) return;
            using (Teigha.DatabaseServices.Transaction tr = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd net_obj = tr.GetObject(objId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                    // generatorsCount() > 0 must be checked first, because generatorInfo(0) is
                    // indexed just below.
                    if (net_obj != null && net_obj.generatorsCount() > 0)
                    {
                        // Only generator 0 is looked at. For example, a vertical first generator
                        // selects EndVlh, and any EndTtr bit is then ignored.
                        EAnalysisType flag = net_obj.generatorInfo(0).IsVertical ? EAnalysisType.eAnalysisEndVlh : EAnalysisType.eAnalysisEndTtr;
                        // Returns a bool, matching the default.
                        pVarData = (net_obj.analysisType() & flag) != EAnalysisType.eAnalysisNone;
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
            Document doc = Application.DocumentManager.MdiActiveDocument;
            ObjectId objId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
            if (objId.IsNull) return;
            using (var dLock = doc.LockDocument())
            {
                using (Teigha.DatabaseServices.Transaction tr = doc.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd net_obj = tr.GetObject(objId, Teigha.DatabaseServices.OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        // The same guard as the getter keeps generatorInfo(0) in range.
                        if (net_obj != null && net_obj.generatorsCount() > 0)
                        {
                            // Must choose the bit exactly as the getter does, or the shown value
                            // and the stored bit would differ.
                            EAnalysisType flag = net_obj.generatorInfo(0).IsVertical ? EAnalysisType.eAnalysisEndVlh : EAnalysisType.eAnalysisEndTtr;
                            EAnalysisType vehicle_flags = net_obj.analysisType();
                            // varData must be a boxed bool; the direct cast throws otherwise.
                            if ((bool)varData)
                            {
                                // Adds only the chosen bit. For example, None with a horizontal
                                // first generator and true becomes EndTtr.
                                vehicle_flags |= flag;
                            }
                            else
                            {
                                // Removes only the chosen bit, so the other orientation's bit and
                                // all other flags stay unchanged.
                                vehicle_flags &= ~flag;
                            }
                            // The whole analysis type is written back at once.
                            net_obj.setAnalysisType(vehicle_flags);
                        }
                    }
                    finally
                    {
                        // Commits the change to the entity opened ForWrite.
                        tr.Commit();
                    }
                }
            }
        }


        public void Connect(object pSink)
        {
            // Throws if the sink does not implement IDynamicPropertyNotify2.
            m_pSink = (IDynamicPropertyNotify2)pSink;
        }


        public void Disconnect()
        {
            m_pSink = null;
        }


        /// <summary>
        /// Explicit interface members forward to the public methods.
        /// </summary>
        void IDynamicProperty2.GetDisplayName(out string name) => GetDisplayName(out name);
        void IDynamicProperty2.GetDescription(out string description) => GetDescription(out description);
        void IDynamicProperty2.GetCurrentValueName(out string name) => GetCurrentValueName(out name);
        void IDynamicProperty2.GetCurrentValueData(object pUnk, ref object varData) => GetCurrentValueData(pUnk, ref varData);
    }
}
