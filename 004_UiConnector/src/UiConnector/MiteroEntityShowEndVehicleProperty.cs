/*
 * Exposes a checkbox that shows or hides the vehicle at the end of a swept path through one bit of
 * the entity's analysis type. A vertical first generator selects ePathVehicleTracesVEndAnalysis, and any other
 * selects ePathVehicleTracesHEndAnalysis. Reading and writing apply the same rule, so the box always reflects
 * the bit that a write would change. Every call maps the COM object to an ObjectId in the active
 * drawing and opens the entity in a transaction of its own.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.DatabaseServices;

using Brimerix.OPM;

using VelvoTix;

namespace UiConnector;

/// <summary>
/// Custom property for setting ZenvaNexEntity end vehicle showing
/// </summary>
[Guid("a6d814ff-4254-44ae-9c17-5bf13695d9ef")]
[ProgId("OPMZenvaNex.CustomProperty.42")]
[ClassInterface(ClassInterfaceType.None)]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityShowEndVehicleProperty : BasicProperty, IDynamicProperty2
{
    #region Fields

    /// <summary>
    /// Holds the sink from Connect until Disconnect sets it back to null.
    /// </summary>
    private IDynamicPropertyNotify2 m_pSink;

    #endregion

    #region Constructor

    public MiteroEntityShowEndVehicleProperty()
        => GroupProperty = EPropertyGroup.eOpmCategoryNameVehicle;

    #endregion

    #region IDynamicProperty2 Members

    public void GetGUID(out Guid propGUID)
        => propGUID = new Guid("a6d814ff-4254-44ae-9c17-5bf13695d9ef");

    public void GetDisplayName(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyShowEndVehicle;

    public void IsPropertyEnabled(object pUnk, out int bEnabled)
        => bEnabled = 1; // always enabled

    public void IsPropertyReadOnly(out int bReadonly)
        => bReadonly = 0;

    public void GetDescription(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyShowEndVehicle;

    public void GetCurrentValueName(out string szName)
        => throw new COMException(null, unchecked((int)0x80004001)); // E_NOTIMPL

    public void GetCurrentValueType(out ushort varType)
        => varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BOOL;

    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
        // Unchecked is returned when the object is not resolved, is not a swept-path entity, or
        // has no generators.
        pVarData = (bool)false;

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        using var t = doc.Database.TransactionManager.StartTransaction();
        try
        {
            var entity = t.GetObject(objectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
            if ((entity != null) && (entity.generatorsCount() > 0))
            {
                // The bit is chosen per entity: two paths whose first generators differ in
                // IsVertical are read through different flags.
                var showVehicle = entity.generatorInfo(0).IsVertical ? EAnalysisType.ePathVehicleTracesVEndAnalysis : EAnalysisType.ePathVehicleTracesHEndAnalysis;

                pVarData = (entity.analysisType() & showVehicle) != 0; // istina ako je ukljucen atribut za prikaz vozila na krajnjoj poziciji
            }
        }
        finally
        {
            // The read-only transaction is committed on every path, including after an exception.
            t.Commit();
        }
    }

    public void SetCurrentValueData(object pUnk, object varData)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        // The document lock is taken first because the palette edits the drawing outside a
        // command; it is released only after the transaction is disposed.
        using (doc.LockDocument())
            using (var t = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var entity = t.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                    if ((entity != null) && (entity.generatorsCount() > 0))
                    {
                        // Same selection as in GetCurrentValueData, so the write targets the bit
                        // the checkbox displayed.
                        var showVehicle = entity.generatorInfo(0).IsVertical ? EAnalysisType.ePathVehicleTracesVEndAnalysis : EAnalysisType.ePathVehicleTracesHEndAnalysis;

                        // Objasnio bi zasto je ovo tesko radjeno. Problem je sto hocu da ovo property rade kao da su int vrednosti,
                        // odnosno da se ovde manipulise bit flag-om svojstva entity-ja a ne da se prave dodatna svojstva.
                        // Ovo je nedostatak OPM-a sto moram ovo ovako da radim. Bilo je mnogo jednostavnije
                        // da sam mogao da vezem ovo property za int svojstvo entity-ja (sto je klasican nacin rada OPM-a
                        var analysisType = (int)entity.analysisType();
                        // Setting ORs the flag in and clearing ANDs with its complement. With
                        // 0b0110 stored and 0b0100 as the flag, clearing leaves 0b0010 and setting
                        // restores 0b0110, with the other bits unchanged.
                        if ((bool)varData)
                            analysisType |= (int)showVehicle;
                        else
                            analysisType &= ~((int)showVehicle);
                        entity.setAnalysisType((EAnalysisType)analysisType);
                    }
                }
                finally
                {
                    // Committing is what persists the edited analysis type; a disposed,
                    // uncommitted transaction would discard it.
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
