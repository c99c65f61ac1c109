/*
 * Holds the settings shared by the clash settings dialogs: an envelope group that becomes add
 * operations and a safety buffer group that becomes subtract operations. ToZenvaNexClashOperations
 * turns the two groups' selected layers and entities into ZenvaNex clash operations.
 * FromZenvaNexClashOperations rebuilds the groups from the operations stored on the drawing entity
 * whose handle is this object's Id. Save replaces that entity's operations with a freshly built
 * list; it calls the virtual builder, so groups added by derived classes are written as well. Each
 * step opens its own transaction, and Save also locks the document because it writes.
 */
using Bricscad.ApplicationServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.DatabaseServices;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using VelvoTix;

namespace UiConnector.MileZa
{
    internal abstract class MiteroContextClashSettingsBase : MiteroUiContextBase, IClashGroupContext

    {


        #region Constructor
        public MiteroContextClashSettingsBase()
        {
            // Both contexts are created here, so the builder can use them without null checks;
            // FromZenvaNexClashOperations later casts them back to these concrete types.
            ClashEnvelopBufferContext = new MiteroClashEnvelopSafetyData();
            ClashEnvelopContext = new MiteroClashEnvelopData();
        }
        #endregion

        #region Data Members
        public IClashEnvelopSafetyContext ClashEnvelopBufferContext { get; set; }
        public IClashEnvelopContext ClashEnvelopContext { get; set; }

        public ulong ClashSettingsContextID { get; set; }

        /// <summary>
        /// This flag is separate from the per-group IsActive flags and from the clashes-enabled
        /// flag that Save works out.
        /// </summary>
        public bool IsActive { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// Builds up to four operations in a fixed order: envelope layers, then envelope objects,
        /// both as kClashAdd; then buffer layers and buffer objects as kClashSubtract. A group with
        /// neither layers nor entities adds nothing, and each operation carries its group's
        /// IsActive flag as its enabled state.
        /// </summary>
        public virtual List<ZenvaNexClashOperationMgd> ToZenvaNexClashOperations(ELibraryUnits units)
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            Tuple<ObjectId, ObjectId> clashGeneratorIds;
            // InitializeClashDetection runs in a transaction that the finally block commits, so
            // its changes are kept even when it throws. It returns a pair holding one generator id
            // per unit system.
            using (Transaction _t = doc.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    clashGeneratorIds =
                        MiteroInitialize.InitializeClashDetection(_t);
                }
                finally
                {
                    _t.Commit();
                }
            }
            List<ZenvaNexClashOperationMgd> clashOperations = new List<ZenvaNexClashOperationMgd>();
            // Example: kLibraryUnitMetric selects Item1, while any other unit value selects Item2;
            // every operation in the list uses that single generator.
            ObjectId clashGeneratorId = units == ELibraryUnits.kLibraryUnitMetric ? clashGeneratorIds.Item1 : clashGeneratorIds.Item2;

            if (ClashEnvelopContext.GetSelectedLayers().Count > 0)
            {

                clashOperations.Add(new ZenvaNexClashOperationLayersMgd(EClashOp.kClashAdd, ClashEnvelopContext.GetSelectedLayers(), clashGeneratorId, ClashEnvelopContext.IsActive));
            }
            // The cast expects a List<object> and throws otherwise. Entries that are not an
            // ObjectId, or that are invalid or erased, are dropped, which can leave an object
            // operation with an empty list.
            if (((List<object>)ClashEnvelopContext.GetSelectedEntities()).Count > 0)
            {
                List<ObjectId> selectedEntities = new List<ObjectId>();
                foreach (var obj in (List<object>)ClashEnvelopContext.GetSelectedEntities())
                {
                    if (obj is ObjectId id && id.IsValid && !id.IsErased)
                    {
                        selectedEntities.Add(id);
                    }
                }
                clashOperations.Add(new ZenvaNexClashOperationObjectsMgd(EClashOp.kClashAdd, selectedEntities, clashGeneratorId, ClashEnvelopContext.IsActive));
            }

            if (ClashEnvelopBufferContext.GetSelectedLayers().Count > 0)
            {
                clashOperations.Add(new ZenvaNexClashOperationLayersMgd(EClashOp.kClashSubtract, ClashEnvelopBufferContext.GetSelectedLayers(), clashGeneratorId, ClashEnvelopBufferContext.IsActive));
            }
            if (((List<object>)ClashEnvelopBufferContext.GetSelectedEntities()).Count > 0)
            {
                List<ObjectId> selectedEntities = new List<ObjectId>();
                foreach (var obj in (List<object>)ClashEnvelopBufferContext.GetSelectedEntities())
                {
                    if (obj is ObjectId id && id.IsValid && !id.IsErased)
                    {
                        selectedEntities.Add(id);
                    }
                }
                clashOperations.Add(new ZenvaNexClashOperationObjectsMgd(EClashOp.kClashSubtract, selectedEntities, clashGeneratorId, ClashEnvelopBufferContext.IsActive));
            }
            return clashOperations;
        }

        /// <summary>
        /// Returns false, and leaves the contexts untouched, when the Id does not lead to a live
        /// ZenvaNexEntityMgd with at least one clash operation. Otherwise it replaces both groups'
        /// layers, entities and active flags with what is stored, and returns true.
        /// </summary>
        public virtual bool FromZenvaNexClashOperations()
        {
            // Id is reinterpreted as a native handle to rebuild the ObjectId of the stored entity.
            ObjectId kSPObjId = new ObjectId((nint)Id);
            if (!kSPObjId.IsValid || kSPObjId.IsErased)
                return false;


            using (Transaction _t = kSPObjId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    ZenvaNexEntityMgd kSPObj =
                    _t.GetObject(kSPObjId, OpenMode.ForRead) as ZenvaNexEntityMgd;

                    // A return inside the try still runs the finally block, so the read
                    // transaction is committed on every exit.
                    if (kSPObj == null || kSPObj.clashOperationsCount() == 0)
                        return false;
                    uint clashOperationsCount = kSPObj.clashOperationsCount();

                    bool addActive = false;
                    bool subtractActive = false;

                    HashSet<string> addSelectedLayers = new HashSet<string>();
                    HashSet<string> subtractSelectedLayers = new HashSet<string>();

                    HashSet<object> addSelectedEntities = new HashSet<object>();
                    HashSet<object> subtractSelectedEntities = new HashSet<object>();

                    // Operations of other kinds, such as kClashVehicleAxle, are skipped. Within
                    // one kind the active flag is overwritten for each operation, so when a layer
                    // operation and an object operation both exist, the later one's isEnabled
                    // wins. The hash sets drop repeated layer names and ids.
                    for (uint i = 0; i < clashOperationsCount; ++i)
                    {
                        ZenvaNexClashOperationMgd clashOperation = kSPObj.clashOperationAt(i);
                        if (clashOperation.clashOperation() == EClashOp.kClashAdd)
                        {
                            addActive = clashOperation.isEnabled();

                            // Any source other than kClashLayers is assumed to be an objects
                            // operation; a mismatched stored type makes the cast throw.
                            if (clashOperation.clashSource() == EClashOpSource.kClashLayers)
                            {
                                List<string> selectedLayers = ((ZenvaNexClashOperationLayersMgd)clashOperation).clashSource();
                                foreach (string layer in selectedLayers)
                                    addSelectedLayers.Add(layer);
                            }
                            else
                            {
                                List<ObjectId> selectedObjects = ((ZenvaNexClashOperationObjectsMgd)clashOperation).clashSource();
                                foreach (ObjectId objectId in selectedObjects)
                                    addSelectedEntities.Add(objectId);
                            }
                        }
                        else if (clashOperation.clashOperation() == EClashOp.kClashSubtract)
                        {
                            subtractActive = clashOperation.isEnabled();

                            if (clashOperation.clashSource() == EClashOpSource.kClashLayers)
                            {
                                List<string> selectedLayers = ((ZenvaNexClashOperationLayersMgd)clashOperation).clashSource();
                                foreach (string layer in selectedLayers)
                                    subtractSelectedLayers.Add(layer);
                            }
                            else
                            {
                                List<ObjectId> selectedObjects = ((ZenvaNexClashOperationObjectsMgd)clashOperation).clashSource();
                                foreach (ObjectId objectId in selectedObjects)
                                    subtractSelectedEntities.Add(objectId);
                            }
                        }
                    }
                    ((MiteroClashEnvelopData)ClashEnvelopContext).SetSelectedEntities(addSelectedEntities.ToList());
                    ((MiteroClashEnvelopSafetyData)ClashEnvelopBufferContext).SetSelectedEntities(subtractSelectedEntities.ToList());
                    ((MiteroClashEnvelopData)ClashEnvelopContext).SetSelectedLayers(addSelectedLayers.ToList());
                    ((MiteroClashEnvelopSafetyData)ClashEnvelopBufferContext).SetSelectedLayers(subtractSelectedLayers.ToList());

                    // The setters above run even with empty lists, so an entity holding only
                    // subtract operations clears the envelope selection. Their casts need the
                    // contexts to be the concrete types the constructor creates.
                    ClashEnvelopContext.IsActive = addActive;
                    ClashEnvelopBufferContext.IsActive = subtractActive;
                }
                finally
                {
                    _t.Commit();
                }
            }
            return true;
        }
        #endregion
        #region Events

        public event EventHandler<AddValueChangedArgs> GetWindowHandle;
        #endregion

        /// <summary>
        /// Writes the current settings back to the stored entity. It clears the entity's clash
        /// operations, adds the list from the possibly overridden builder, and enables clashes only
        /// if at least one operation is enabled. It does nothing when the Id no longer leads to a
        /// live ZenvaNexEntityMgd.
        /// </summary>
        public void Save()
        {
            ObjectId kSPObjId = new ObjectId((nint)Id);
            if (!kSPObjId.IsValid || kSPObjId.IsErased)
                return;

            Document doc = MiteroUtils.DocFromDb(kSPObjId.Database);
            // The document stays locked for the whole transaction because the entity is opened
            // ForWrite.
            using (DocumentLock docLock = doc.LockDocument())
            {
                using (Transaction _t = kSPObjId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        ZenvaNexEntityMgd kSPObjWrite =
                                  _t.GetObject(kSPObjId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                        if (kSPObjWrite == null)
                            return;

                        uint clashOperationsCount = kSPObjWrite.clashOperationsCount();
                        // Index 0 is removed count times because each removal shifts the rest
                        // down. Example: with 3 operations, removing at 0 three times empties the
                        // list, while removing at i would skip entries.
                        for (uint i = 0; i < clashOperationsCount; ++i)
                            kSPObjWrite.removeClashOperationAt(0);

                        // The units come from the first generator when the entity has one, or else
                        // from the current global template's settings; they decide which generator
                        // id the new operations use.
                        ELibraryUnits libraryUnits = (ELibraryUnits)(kSPObjWrite.generatorsCount() != 0 ? (int)kSPObjWrite.generatorInfo(0).LibraryUnits : MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate().Settings.LibraryUnits);

                        // The list is built after clearing, so the entity ends up holding only the
                        // freshly built operations.
                        List<ZenvaNexClashOperationMgd> clashOperations = ToZenvaNexClashOperations(libraryUnits);
                        bool active = false;
                        foreach (var clashOperation in clashOperations)
                        {
                            // Example: operations enabled false then true give
                            // setClashesEnabled(true); no enabled operation, or an empty list,
                            // gives false.
                            if (!active && clashOperation.isEnabled())
                                active = true;
                            kSPObjWrite.addClashOperation(clashOperation);

                        }
                        kSPObjWrite.setClashesEnabled(active);
                        _t.Commit();
                    }
                    catch
                    {
                        // On any failure the transaction is aborted, so the cleared operations are
                        // not committed, and the exception is rethrown to the caller.
                        _t.Abort();
                        throw;
                    }
                }
            }
        }
    }
}
