/*
 * Translates between the clash checks stored on a swept-path object and the dialog contexts that
 * edit them. ToZenvaNexClashOperations builds one operation for each non-empty layer or
 * object selection, and tags each with a default vertical profile chosen by unit system.
 * FromZenvaNexClashOperations reads the operations back from the object named by Id and
 * rebuilds the selections and active flags. Save clears the object's operations, rebuilds them
 * from the current selections and sets the object's overall clash flag. The horizontal variant
 * adds a third group, axle traces, stored as eClashWheeltrace operations, on top of the base envelope
 * and safety-buffer groups.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using VelvoTix;
using OpenMode = Autodesk.AutoCAD.DatabaseServices.OpenMode;

using ApplicationX = Autodesk.AutoCAD.ApplicationServices.Application;

namespace UiConnector.MileZa
{
    /// <summary>
    /// Holds the envelope and safety-buffer selections that both clash dialogs share. Subclasses
    /// extend the read and write passes by calling the base first, not by replacing them.
    /// </summary>
    internal abstract class MiteroContextClashSettingsBase : MiteroUiContextBase, IClashGroupContext
    {
        /// <summary>
        /// Both sub-contexts start as new data objects, so neither is null straight after
        /// construction.
        /// </summary>
        public MiteroContextClashSettingsBase()
        {
            ClashEnvelopBufferContext = new MiteroClashEnvelopSafetyData();
            ClashEnvelopContext = new MiteroClashEnvelopData();
        }

        public IClashEnvelopSafetyContext ClashEnvelopBufferContext { get; set; }
        public IClashEnvelopContext ClashEnvelopContext { get; set; }
        public ulong ClashSettingsContextID { get; set; }
        public bool IsActive { get; set; }

        public event EventHandler<AddValueChangedArgs> GetWindowHandle;

        /// <summary>
        /// Builds the list in a fixed order: envelope by layers, envelope by objects, buffer by
        /// layers, buffer by objects. A group with nothing selected adds no entry. Each entry
        /// carries its own context's IsActive flag and the default vertical profile. The defaults
        /// come from the active document's database, not from the database of the object named by
        /// Id.
        /// </summary>
        public virtual List<ZenvaNexClashOperationMgd> ToZenvaNexClashOperations(ELibraryUnits units)
        {
            Tuple<ObjectId, ObjectId> defaults;
            // Runs InitializeClashDetection in its own transaction on the active document to get
            // the pair of default profile ids.
            using (var tr = ApplicationX.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    defaults = MiteroInitialize.InitializeClashDetection(tr);
                }
                finally
                {
                    // Commit sits in finally, so it also runs when InitializeClashDetection
                    // throws; the exception still leaves the method before defaults is used.
                    tr.Commit();
                }
            }

            // We need defaults ...
            var tmp = new List<ZenvaNexClashOperationMgd>();

            // Metric units take Item1 and any other unit value takes Item2. Example: with units
            // Metric, every operation built below gets defaults.Item1.
            ObjectId defVertProfileObjectId = units == ELibraryUnits.eMetric ? defaults.Item1 : defaults.Item2;

            // ReSharper disable once ConvertIfStatementToSwitchStatement
            if (ClashEnvelopContext.GetSelectedLayers().Count > 0)
            {
                tmp.Add(new ZenvaNexClashOperationLayersMgd(EClashOp.eClashEnvelope, ClashEnvelopContext.GetSelectedLayers(), defVertProfileObjectId, ClashEnvelopContext.IsActive));
            }

            // The count check runs before the filtering. A selection holding only erased or
            // non-ObjectId items therefore still adds an operation, with an empty id list.
            if (ClashEnvelopContext.GetSelectedEntities().Count > 0)
            {
                var objectIdList = new List<ObjectId>();
                foreach (var item in ClashEnvelopContext.GetSelectedEntities())
                {
                    // Items that are not ObjectId values, and ids that are invalid or erased, are
                    // dropped without notice.
                    if (item is not ObjectId id) continue;
                    if (!id.IsValid || id.IsErased) continue;
                    objectIdList.Add(id);
                }

                tmp.Add(new ZenvaNexClashOperationObjectsMgd(EClashOp.eClashEnvelope, objectIdList, defVertProfileObjectId, ClashEnvelopContext.IsActive));
            }

            // Follows the envelope pattern but is tagged EClashOp.eClashEnvelopeBuffer and uses the buffer
            // context's own active flag.
            if (ClashEnvelopBufferContext.GetSelectedLayers().Count > 0)
            {
                tmp.Add(new ZenvaNexClashOperationLayersMgd(EClashOp.eClashEnvelopeBuffer, ClashEnvelopBufferContext.GetSelectedLayers(), defVertProfileObjectId,
                    ClashEnvelopBufferContext.IsActive));
            }

            if (ClashEnvelopBufferContext.GetSelectedEntities().Count > 0)
            {
                var objectIdList = new List<ObjectId>();
                foreach (var item in ClashEnvelopBufferContext.GetSelectedEntities())
                {
                    if (item is not ObjectId id) continue;
                    if (!id.IsValid || id.IsErased) continue;
                    objectIdList.Add(id);
                }

                tmp.Add(new ZenvaNexClashOperationObjectsMgd(EClashOp.eClashEnvelopeBuffer, objectIdList, defVertProfileObjectId, ClashEnvelopBufferContext.IsActive));
            }

            return tmp;
        }

        /// <summary>
        /// Returns false and leaves both contexts untouched when Id names no live object, the
        /// object is not a swept-path entity, or it holds no clash operations. Otherwise it
        /// replaces all four selections and both active flags, so unsaved picks in the dialog are
        /// overwritten.
        /// </summary>
        public virtual bool FromZenvaNexClashOperations()
        {
            // Id holds the raw object id of the swept-path object and is turned back into an
            // ObjectId here.
            var objectId = new ObjectId((IntPtr)Id);

            if (!objectId.IsValid || objectId.IsErased)
            {
                return false;
            }

            // Opens the object for reading only. The transaction is committed in finally on every
            // path, including the early return below.
            using (var tr = objectId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // ReSharper disable once UseNullPropagation
                    if (tr.GetObject(objectId, OpenMode.ForRead) is not ZenvaNexEntityMgd ent ||
                        ent.clashOperationsCount() == 0)
                    {
                        return false;
                    }

                    var jMax = ent.clashOperationsCount();
                    var clashEnabled = false;
                    var safetyEnabled = false;
                    // The sets merge the sources of several operations of the same kind and drop
                    // duplicates. Their order is not preserved when they are copied to lists.
                    var safetyLayerIds = new HashSet<string>();
                    var clashLayerIds = new HashSet<string>();
                    var clashEntitiesIds = new HashSet<object>();
                    var safetyEntitiesIds = new HashSet<object>();

                    // Operations of other kinds, such as eClashWheeltrace, fall through the switch
                    // and are left to subclasses.
                    for (uint j = 0; j < jMax; j++)
                    {
                        var clashOperation = ent.clashOperationAt(j);

                        switch (clashOperation.clashOperation())
                        {
                            case EClashOp.eClashEnvelope:
                            {
                                // Each matching operation overwrites the flag, so the last one
                                // wins. Example: a disabled layer-based Clash followed by an
                                // enabled object-based Clash leaves clashEnabled true; in the
                                // reverse order it ends false.
                                clashEnabled = clashOperation.isEnabled();
                                if (clashOperation.clashSource() == EClashOpSource.eClashSourceLayer)
                                {
                                    // The source kind decides the cast. Layers operations yield
                                    // layer-name strings; any other source is treated as an object
                                    // operation yielding ObjectIds.
                                    var hs = ((ZenvaNexClashOperationLayersMgd)clashOperation).clashSource();
                                    foreach (string temp in hs)
                                    {
                                        clashLayerIds.Add(temp);
                                    }
                                }
                                else
                                {
                                    var hs = ((ZenvaNexClashOperationObjectsMgd)clashOperation).clashSource();
                                    foreach (ObjectId temp in hs)
                                    {
                                        clashEntitiesIds.Add(temp);
                                    }
                                }
                                break;
                            }
                            case EClashOp.eClashEnvelopeBuffer:
                            {
                                safetyEnabled = clashOperation.isEnabled();
                                if (clashOperation.clashSource() == EClashOpSource.eClashSourceLayer)
                                {
                                    var hs = ((ZenvaNexClashOperationLayersMgd)clashOperation).clashSource();
                                    foreach (string temp in hs)
                                    {
                                        safetyLayerIds.Add(temp);
                                    }
                                }
                                else
                                {
                                    var hs = ((ZenvaNexClashOperationObjectsMgd)clashOperation).clashSource();
                                    foreach (ObjectId temp in hs)
                                    {
                                        safetyEntitiesIds.Add(temp);
                                    }
                                }
                                break;
                            }
                        }
                    }

                    ((MiteroClashEnvelopData)ClashEnvelopContext).SetSelectedEntities(new List<object>(clashEntitiesIds));
                    ((MiteroClashEnvelopSafetyData)ClashEnvelopBufferContext).SetSelectedEntities(new List<object>(safetyEntitiesIds));
                    ((MiteroClashEnvelopData)ClashEnvelopContext).SetSelectedLayers(new List<string>(clashLayerIds));
                    ((MiteroClashEnvelopSafetyData)ClashEnvelopBufferContext).SetSelectedLayers(new List<string>(safetyLayerIds));
                    // A group with no matching operation in the drawing ends with empty lists and
                    // IsActive false.
                    ClashEnvelopContext.IsActive = clashEnabled;
                    ClashEnvelopBufferContext.IsActive = safetyEnabled;
                }
                finally
                {
                    tr.Commit();
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the current selections back to the object named by Id. Does nothing when that id
        /// is invalid or erased.
        /// </summary>
        public void Save()
        {
            var objectId = new ObjectId((IntPtr)Id);

            if (!objectId.IsValid || objectId.IsErased)
            {
                return;
            }

            // The document that owns the object's database stays locked for the whole write,
            // because the drawing is changed from a dialog rather than from inside a command.
            using var docLock = MiteroUtils.DocFromDb(objectId.Database).LockDocument();
            using (var tr = objectId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    var ent = tr.GetObject(objectId, OpenMode.ForWrite) as ZenvaNexEntityMgd;

                    var ceMax = ent.clashOperationsCount();
                    for (uint ce = 0; ce < ceMax; ce++)
                    {
                        // Always removes index 0, because each removal shifts the remaining
                        // entries down. Example: with three operations, ceMax is 3, and three
                        // removals at the front empty the list.
                        ent.removeClashOperationAt(0);
                    }

                    // Units come from the object's first generator. When it has none, the current
                    // global template's library units are used instead. This choice drives which
                    // default profile ToZenvaNexClashOperations picks.
                    var unit = (ELibraryUnits)(ent.generatorsCount() != 0
                        ? (int)ent.generatorInfo(0).LibraryUnits
                        : MiteroStaticWindowsAndVaribles._sZenvaNexGlobalTemplates.currentTemplate().Settings.LibraryUnits);

                    // This is a virtual call, so the horizontal variant's axle-trace operations
                    // are included.
                    var tmp = ToZenvaNexClashOperations(unit);

                    // b becomes true as soon as any added operation is enabled. Example: disabled,
                    // enabled, disabled gives true. An empty list leaves b false, which turns
                    // clashes off on the object.
                    var b = false;
                    foreach (var item in tmp)
                    {
                        if (!b && item.isEnabled())
                        {
                            b = true;
                        }

                        ent.addClashOperation(item);
                    }

                    ent.setClashesEnabled(b);
                    tr.Commit();
                }
                catch
                {
                    tr.Abort();
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Context for the vertical dialog; it uses the base envelope and buffer groups unchanged.
    /// </summary>
    internal class MiteroClashVerticalSettingsData : MiteroContextClashSettingsBase, IClashVerticalSettingsContext
    {
        public MiteroClashVerticalSettingsData()
        {
        }
    }

    /// <summary>
    /// Context for the horizontal dialog; it adds an axle-trace group alongside the base groups.
    /// </summary>
    internal class MiteroClashHorizontalSettingsData : MiteroContextClashSettingsBase, IClashHorizontalSettingsContext
    {
        public IClashAxlesTracesContext ClashVehicleAxleContext { get; set; }

        public MiteroClashHorizontalSettingsData()
        {
            ClashVehicleAxleContext = new MiteroClashAxlesTracesData();
        }

        /// <summary>
        /// Appends the axle-trace entries after the base entries, tagged EClashOp.eClashWheeltrace,
        /// and filters objects the same way as the base. InitializeClashDetection runs a second
        /// time here in a new transaction, after the base call has already run it once.
        /// </summary>
        public override List<ZenvaNexClashOperationMgd> ToZenvaNexClashOperations(ELibraryUnits units)
        {
            var tmp = base.ToZenvaNexClashOperations(units);

            Tuple<ObjectId, ObjectId> defaults;
            using (var tr = ApplicationX.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    defaults = MiteroInitialize.InitializeClashDetection(tr);
                }
                finally
                {
                    tr.Commit();
                }
            }

            ObjectId defVerProfileObjectId = units == ELibraryUnits.eMetric ? defaults.Item1 : defaults.Item2;

            if (ClashVehicleAxleContext.GetSelectedLayers().Count > 0)
            {
                tmp.Add(new ZenvaNexClashOperationLayersMgd(EClashOp.eClashWheeltrace, ClashVehicleAxleContext.GetSelectedLayers(), defVerProfileObjectId,
                    ClashVehicleAxleContext.IsActive));
            }

            if (ClashVehicleAxleContext.GetSelectedEntities().Count > 0)
            {
                var objectIdList = new List<ObjectId>();
                foreach (var item in ClashVehicleAxleContext.GetSelectedEntities())
                {
                    if (item is not ObjectId id) continue;
                    if (!id.IsValid || id.IsErased) continue;
                    objectIdList.Add(id);
                }

                tmp.Add(new ZenvaNexClashOperationObjectsMgd(EClashOp.eClashWheeltrace, objectIdList, defVerProfileObjectId, ClashVehicleAxleContext.IsActive));
            }

            return tmp;
        }

        /// <summary>
        /// The base pass fills the envelope and buffer groups first. This pass then reads the same
        /// object again, looking only at eClashWheeltrace operations. The return value comes from this
        /// second read alone; the base result is not used.
        /// </summary>
        public override bool FromZenvaNexClashOperations()
        {
            base.FromZenvaNexClashOperations();

            var objectId = new ObjectId((IntPtr)Id);

            if (!objectId.IsValid || objectId.IsErased)
            {
                return false;
            }

            using (var tr = objectId.Database.TransactionManager.StartTransaction())
            {
                try
                {
                    // ReSharper disable once UseNullPropagation
                    if (tr.GetObject(objectId, OpenMode.ForRead) is not ZenvaNexEntityMgd ent ||
                        ent.clashOperationsCount() == 0)
                    {
                        return false;
                    }

                    var jMax = ent.clashOperationsCount();
                    var layerIds = new HashSet<string>();
                    var clashEnabled = false;
                    var entitiesIds = new HashSet<object>();

                    for (uint j = 0; j < jMax; j++)
                    {
                        var clashOperation = ent.clashOperationAt(j);

                        switch (clashOperation.clashOperation())
                        {
                            case EClashOp.eClashWheeltrace:
                            {
                                // As in the base pass, the enabled state of the last eClashWheeltrace
                                // operation wins.
                                clashEnabled = clashOperation.isEnabled();
                                if (clashOperation.clashSource() == EClashOpSource.eClashSourceLayer)
                                {
                                    var hs = ((ZenvaNexClashOperationLayersMgd)clashOperation).clashSource();
                                    foreach (string temp in hs)
                                    {
                                        layerIds.Add(temp);
                                    }
                                }
                                else
                                {
                                    var hs = ((ZenvaNexClashOperationObjectsMgd)clashOperation).clashSource();
                                    foreach (ObjectId temp in hs)
                                    {
                                        entitiesIds.Add(temp);
                                    }
                                }
                                break;
                            }
                        }
                    }

                    ((MiteroClashAxlesTracesData)ClashVehicleAxleContext).SetSelectedEntities(new List<object>(entitiesIds));
                    ((MiteroClashAxlesTracesData)ClashVehicleAxleContext).SetSelectedLayers(new List<string>(layerIds));
                    // An axle group with no eClashWheeltrace operation ends empty and inactive.
                    ClashVehicleAxleContext.IsActive = clashEnabled;
                }
                finally
                {
                    tr.Commit();
                }
            }

            return true;
        }
    }
}
