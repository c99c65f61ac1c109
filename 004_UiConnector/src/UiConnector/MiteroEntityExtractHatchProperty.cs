/*
 * Exposes a checkbox that reads and writes the eHatchAnalysis bit of a swept-path entity's
 * extract type. Each call hands over a COM object, which is mapped to an ObjectId in the active
 * drawing. The entity is then opened in a short transaction of its own, so no state is kept
 * between calls. Setting the value edits that one bit and leaves the other bits of the extract
 * type as they were. The entry is enabled only while the analysis type carries the same bit.
 */
using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.DatabaseServices;

using Brimerix.OPM;

using VelvoTix;

namespace UiConnector;

/// <summary>
/// Custom property for setting ZenvaNexEntity hatch extraction type (extract each hatch)
/// </summary>
[Guid("ab06809e-f773-4f3f-8e66-6ea2864b8d91")]
[ProgId("OPMZenvaNex.CustomProperty.40")]
[ClassInterface(ClassInterfaceType.None)]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public class MiteroEntityExtractHatchProperty : BasicProperty, IDynamicProperty2
{
    #region Fields

    /// <summary>
    /// Set by Connect and cleared by Disconnect, so it is non-null only between those two calls.
    /// </summary>
    private IDynamicPropertyNotify2 m_pSink;

    #endregion

    //
    // Constructor
    //
    // ///////////////////////////////////////////////////////////////////////////////////////////
    //

    #region Constructor

    public MiteroEntityExtractHatchProperty()
        => GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;

    #endregion

    #region IDynamicProperty2 Members

    /// <summary>
    /// Must return the same GUID as the class attribute; change both together.
    /// </summary>
    public void GetGUID(out Guid propGUID)
        => propGUID = new Guid("ab06809e-f773-4f3f-8e66-6ea2864b8d91");

    public void GetDisplayName(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyHatchExtract;

    public void IsPropertyEnabled(object pUnk, out System.Int32 bEnabled)
    {
        // Starts disabled, so a missing ObjectId or an object that is not a swept-path entity
        // leaves the entry greyed out.
        bEnabled = 0; // disabled

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        using var t = doc.Database.TransactionManager.StartTransaction();
        try
        {
            var entity = t.GetObject(objectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
            if (entity != null)
            {
                // Enablement tests the analysis type, not the extract type that the value itself
                // reads and writes.
                if ((entity.analysisType() & EAnalysisType.eHatchAnalysis) != 0)
                    bEnabled = 1; // enabled
            }
        }
        finally
        {
            // Committing in finally closes the read-only transaction on every path, including
            // after an exception, and changes nothing.
            t.Commit();
        }
    }

    public void IsPropertyReadOnly(out System.Int32 bReadonly)
        => bReadonly = 0;

    public void GetDescription(out string szName)
        => szName = MiteroUiStrings.Instance().SweptPathPropertyHatchExtract;

    public void GetCurrentValueName(out string szName)
        => throw new COMException(null, unchecked((int)0x80004001)); // E_NOTIMPL

    public void GetCurrentValueType(out ushort varType)
        => varType = (ushort)System.Runtime.InteropServices.VarEnum.VT_BOOL;

    public void GetCurrentValueData(object pUnk, ref object pVarData)
    {
        // False is the value shown whenever the object cannot be resolved or opened as a
        // swept-path entity.
        pVarData = (bool)false;

        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        using var t = doc.Database.TransactionManager.StartTransaction();
        try
        {
            var entity = t.GetObject(objectId, OpenMode.ForRead) as ZenvaNexEntityMgd;
            if (entity != null)
                pVarData = ((entity.extractType() & EAnalysisType.eHatchAnalysis) != 0); // istina ako je ukljucen atribut za extraction svakog hatch-a
        }
        finally
        {
            t.Commit();
        }
    }

    public void SetCurrentValueData(object pUnk, object varData)
    {
        var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

        var objectId = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
        if (objectId.IsNull)
            return;

        // The document is locked before the entity is opened for write because the change comes
        // from the palette rather than from a command; the inner using disposes the transaction
        // before the lock is released.
        using (doc.LockDocument())
            using (Transaction t = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var entity = t.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                    if (entity != null)
                    {
                        // Objasnio bi zasto je ovo tesko radjeno. Problem je sto hocu da ovo property rade kao da su int vrednosti,
                        // odnosno da se ovde manipulise bit flag-om svojstva entity-ja a ne da se prave dodatna svojstva.
                        // Ovo je nedostatak OPM-a sto moram ovo ovako da radim. Bilo je mnogo jednostavnije
                        // da sam mogao da vezem ovo property za int svojstvo entity-ja (sto je klasican nacin rada OPM-a
                        var extractType = (int)entity.extractType();
                        // Only the eHatchAnalysis bit moves: with a stored value of 0b0110 and a
                        // flag of 0b0010, clearing gives 0b0100 and setting gives 0b0110 again.
                        // The cast to bool expects the VT_BOOL value announced by
                        // GetCurrentValueType.
                        if ((bool)varData)
                            extractType |= (int)EAnalysisType.eHatchAnalysis;
                        else
                            extractType &= ~((int)EAnalysisType.eHatchAnalysis);
                        entity.setExtractType((EAnalysisType)extractType);
                    }
                }
                finally
                {
                    // This commit is what keeps the new extract type; disposing an uncommitted
                    // transaction would roll the change back.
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
