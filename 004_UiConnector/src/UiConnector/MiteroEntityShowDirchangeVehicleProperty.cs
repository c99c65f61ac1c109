/*
 * Exposes a checkbox that shows or hides the vehicle at each change of direction along a swept
 * path, stored as the ePathVehicleTracesDirchangeAnalysis bit of the entity's analysis type. Unlike the start
 * and end entries, the bit is fixed and does not depend on generator orientation. Reading and
 * writing still require at least one generator. Each call resolves the COM object to an ObjectId
 * in the active drawing and works in its own transaction.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.DatabaseServices;

using Brimerix.OPM;

using VelvoTix;

namespace UiConnector;

/// <summary>
/// Custom property for setting ZenvaNexEntity direction changing vehicle showing
/// </summary>
[Guid("790bea15-f042-493d-b002-988bba6e554a")]
[ProgId("OPMZenvaNex.CustomProperty.43")]
[ClassInterface(ClassInterfaceType.None)]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityShowDirchangeVehicleProperty : BasicProperty, IDynamicProperty2
{
    #region Fields

    /// <summary>
    /// Only non-null between Connect and Disconnect.
    /// </summary>
    private IDynamicPropertyNotify2 m_pSink;

    #endregion

    #region Constructor

    public MiteroEntityShowDirchangeVehicleProperty()
        => GroupProperty = EPropertyGroup.eOpmCategoryNameVehicle;

    #endregion

    #region IDynamicProperty2 Members

    public void GetGUID(out Guid propGUID)
        => propGUID = new Guid("790bea15-f042-493d-b002-988bba6e554a");

    public void GetDisplayName(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyShowVehicleAtDirchange;

    public void IsPropertyEnabled(object pUnk, out int bEnabled)
        => bEnabled = 1; // always enabled

    public void IsPropertyReadOnly(out int bReadonly)
        => bReadonly = 0;

    public void GetDescription(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyShowVehicleAtDirchange;

    public void GetCurrentValueName(out string szName)
        => throw new COMException(null, unchecked((int)0x80004001)); // E_NOTIMPL

    public void GetCurrentValueType(out ushort varType)
        => varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BOOL;

    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
        // The box reads unchecked for an unresolved object, another entity type or a path without
        // generators.
        pVarData = (bool)false;

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        using var t = doc.Database.TransactionManager.StartTransaction();
        try
        {
            var entity = t.GetObject(objectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
            // The generator count is checked even though no generator is read, so the read agrees
            // with the write, which also skips entities without generators.
            if ((entity != null) && (entity.generatorsCount() > 0))
                pVarData = (entity.analysisType() & EAnalysisType.ePathVehicleTracesDirchangeAnalysis) != 0; // istina ako je ukljucen atribut za prikaz vozila pri promeni smera
        }
        finally
        {
            // The commit in finally ends the read-only transaction on every path and alters
            // nothing.
            t.Commit();
        }
    }

    public void SetCurrentValueData(object pUnk, object varData)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        // Locking is needed because the palette writes outside a command; the transaction is
        // disposed first, then the lock.
        using (doc.LockDocument())
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var entity = t.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                    if ((entity != null) && (entity.generatorsCount() > 0))
                    {
                        // Fixed flag, so the same bit is toggled whatever the orientation of the
                        // first generator.
                        var showVehicle = EAnalysisType.ePathVehicleTracesDirchangeAnalysis;

                        // Objasnio bi zasto je ovo tesko radjeno. Problem je sto hocu da ovo property rade kao da su int vrednosti,
                        // odnosno da se ovde manipulise bit flag-om svojstva entity-ja a ne da se prave dodatna svojstva.
                        // Ovo je nedostatak OPM-a sto moram ovo ovako da radim. Bilo je mnogo jednostavnije
                        // da sam mogao da vezem ovo property za int svojstvo entity-ja (sto je klasican nacin rada OPM-a
                        var analysisType = (int)entity.analysisType();
                        // Only the direction-change bit changes: with 0b1100 stored and a flag of
                        // 0b0100, clearing gives 0b1000 and setting gives 0b1100. The start and
                        // end vehicle bits stay as they were.
                        if ((bool)varData)
                            analysisType |= (int)showVehicle;
                        else
                            analysisType &= ~((int)showVehicle);
                        entity.setAnalysisType((EAnalysisType)analysisType);
                    }
                }
                finally
                {
                    // The commit saves the change; dropping it would let dispose roll the edit
                    // back.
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
