/*
 * Exposes a checkbox that shows or hides the vehicle at the start of a swept path by toggling one
 * bit of the entity's analysis type. The bit depends on the first generator: when it is vertical
 * the entry maps to ePathVehicleTracesVBeginAnalysis, otherwise to ePathVehicleTracesHBeginAnalysis. Both the read and
 * the write make that same choice. Each call resolves the COM object to an ObjectId in the active
 * drawing and works in its own transaction.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.DatabaseServices;

using Brimerix.OPM;

using VelvoTix;

namespace UiConnector;

/// <summary>
/// Custom property for setting ZenvaNexEntity start vehicle showing
/// </summary>
[Guid("a27d555b-406c-45c4-8819-5f0179afd5a6")]
[ProgId("OPMZenvaNex.CustomProperty.41")]
[ClassInterface(ClassInterfaceType.None)]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityShowStartVehicleProperty : BasicProperty, IDynamicProperty2
{
    #region Fields

    /// <summary>
    /// Non-null only between Connect and Disconnect.
    /// </summary>
    private IDynamicPropertyNotify2 m_pSink;

    #endregion

    #region Constructor

    public MiteroEntityShowStartVehicleProperty()
        => GroupProperty = EPropertyGroup.eOpmCategoryNameVehicle;

    #endregion

    #region IDynamicProperty2 Members

    public void GetGUID(out Guid propGUID)
        => propGUID = new Guid("a27d555b-406c-45c4-8819-5f0179afd5a6");

    public void GetDisplayName(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyShowStartVehicle;

    public void IsPropertyEnabled(object pUnk, out int bEnabled)
        => bEnabled = 1; // always enabled

    public void IsPropertyReadOnly(out int bReadonly)
        => bReadonly = 0;

    public void GetDescription(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyShowStartVehicle;

    public void GetCurrentValueName(out string szName)
        => throw new COMException(null, unchecked((int)0x80004001)); // E_NOTIMPL

    public void GetCurrentValueType(out ushort varType)
        => varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BOOL;

    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
        // Unchecked is the answer for an unresolved object, a different entity type or an entity
        // without generators.
        pVarData = (bool)false;

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        using var t = doc.Database.TransactionManager.StartTransaction();
        try
        {
            var entity = t.GetObject(objectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
            // Generator 0 must exist because it picks the bit; with no generators the value stays
            // false.
            if ((entity != null) && (entity.generatorsCount() > 0))
            {
                // Example: with a vertical generator 0, only ePathVehicleTracesVBeginAnalysis is tested, so a
                // set ePathVehicleTracesHBeginAnalysis bit on its own leaves the box unchecked.
                var showVehicle = entity.generatorInfo(0).IsVertical ? EAnalysisType.ePathVehicleTracesVBeginAnalysis : EAnalysisType.ePathVehicleTracesHBeginAnalysis;

                pVarData = (entity.analysisType() & showVehicle) != 0; // istina ako je ukljucen atribut za prikaz vozila na pocetnoj poziciji
            }
        }
        finally
        {
            // Committing ends the read-only transaction on every path without changing the entity.
            t.Commit();
        }
    }

    public void SetCurrentValueData(object pUnk, object varData)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        // Locked because the write comes from the palette, outside a command; the transaction is
        // disposed before the lock is released.
        using (doc.LockDocument())
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var entity = t.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                    // An entity without generators is left unchanged, since no start bit can be
                    // chosen for it.
                    if ((entity != null) && (entity.generatorsCount() > 0))
                    {
                        var showVehicle = entity.generatorInfo(0).IsVertical ? EAnalysisType.ePathVehicleTracesVBeginAnalysis : EAnalysisType.ePathVehicleTracesHBeginAnalysis;

                        // Objasnio bi zasto je ovo tesko radjeno. Problem je sto hocu da ovo property rade kao da su int vrednosti,
                        // odnosno da se ovde manipulise bit flag-om svojstva entity-ja a ne da se prave dodatna svojstva.
                        // Ovo je nedostatak OPM-a sto moram ovo ovako da radim. Bilo je mnogo jednostavnije
                        // da sam mogao da vezem ovo property za int svojstvo entity-ja (sto je klasican nacin rada OPM-a
                        var analysisType = (int)entity.analysisType();
                        // Only the chosen bit changes: a stored 0b1010 with a flag of 0b0010
                        // becomes 0b1000 when cleared and 0b1010 when set, so the end and
                        // direction-change bits kept in the same value are untouched.
                        if ((bool)varData)
                            analysisType |= (int)showVehicle;
                        else
                            analysisType &= ~((int)showVehicle);
                        entity.setAnalysisType((EAnalysisType)analysisType);
                    }
                }
                finally
                {
                    // The commit keeps the new analysis type; without it the transaction would be
                    // rolled back on dispose.
                    t.Commit();
                }
            }
    }

    public void Connect(object pSink)
        => m_pSink = (IDynamicPropertyNotify2)pSink;

    public void Disconnect()
        => m_pSink = null;

    #endregion
}
