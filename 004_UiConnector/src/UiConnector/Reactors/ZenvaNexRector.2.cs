/*
 * Keeps MITERO swept path entities and the navigator in step with edits made in a BricsCAD
 * drawing. Database event handlers track which curves guide each entity and which objects or
 * layers its clash operations name, and they queue orders in a shared static list whenever the
 * lock flag is clear. Update drains that list. It is called when a command ends, when an
 * OPM_CHGPROP modeless operation ends, and directly from the document activate and deactivate
 * handlers. For each order it rebuilds guided paths from their curves, detaches entities whose
 * guide was erased, flags clash-dependent entities for regeneration, or adds entities to the
 * navigator. Update raises the lock flag while it runs, so the objects it changes itself are not
 * queued again. The three per-database maps are filled by a drawing scan when the reactor is
 * created or a document becomes current, and they are dropped when the document is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bricscad.ApplicationServices;
using Mitero.UIContext.IModels;
using VelvoTix;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using Application = Bricscad.ApplicationServices.Application;

namespace UiConnector.Reactors
{
    /// <summary>
    /// Instances only attach and detach event handlers; all bookkeeping is static, so every
    /// instance and every open document share it, keyed by Database.
    /// </summary>
    class ZenvaNexRector
    {
        /// <summary>
        /// Order kinds stored in m_updateList, which Update dispatches on. The add-all and
        /// erase-all kinds are acted on only when the order's ObjectId is null, which is how the
        /// activate and deactivate handlers queue them.
        /// </summary>
        internal enum ETypeOfUpdate
        {
            eNavigatorAddAllEntities,   // This is triggered when the Navigator is loaded on a document activate event, so, upon this event, all MITERO entities are added to the Navigator context
            eNavigatorEraseAllEntities, // Erase all the entities in the NavigatorContext, used after a current document deactivate
            eCurveModified,             // If MITERO entity is guided, and the guiding curve is list as changed, it means MITERO entity segments must be updated
            eCurveErased,               // If MITERO entity is guided, and the guiding curve is erased, we disable the guiding in the MITERO entity
            eCurveClashModified,        // If MITERO entity has clash operation against object, we set it to be regenerated on the next update
            eCurveClashLayerModified,   // If MITERO entity has clash operation against layer, and the layer modified a curve, we set it to be regenerated on the next update
            eClashCurveErased,          // If MITERO entity has clash operation against object, and the object is erased, we set it to be regenerated on the next update
            eClashCurveErasedOnLayer,   // If MITERO entity has clash operation against layer, and the layer removed a curve, we set it to be regenerated on the next update
            eNavigatorContextUpdate     // If MITERO entity is not in the NavigatorContext, we add it.
        };

        /// <summary>
        /// Raised by Update for its whole run. Every database event handler returns at once while
        /// it is set, so the entities Update opens for write do not queue new orders. Update
        /// restores the previous value rather than clearing it, so a nested call leaves it raised.
        /// </summary>
        internal static bool m_bIsLocked = false;
        /// <summary>
        /// Pending orders, each holding an object id (null for navigator-wide orders), the database
        /// to open it in, the kind, and a layer name that only the two layer clash kinds use (empty
        /// otherwise). Duplicates are kept. For example, two edits of one guiding curve in a single
        /// command queue two eCurveModified orders; the second finds the route already matching and
        /// skips the rebuild.
        /// </summary>
        internal static List<Tuple<ObjectId, Database, ETypeOfUpdate, string>> m_updateList = new List<Tuple<ObjectId, Database, ETypeOfUpdate, string>>();
        /// <summary>
        /// Per database, maps a guiding curve id to the set of swept path entities that follow it.
        /// Readers skip ids that are no longer valid or that are erased.
        /// </summary>
        internal static Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>> m_guidedMap = new Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>>();
        /// <summary>
        /// Per database, maps an object id named as a clash source to the swept path entities whose
        /// clash operations use it.
        /// </summary>
        internal static Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>> m_clashObjectsMap = new Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>>();
        /// <summary>
        /// Per database, maps a layer name to the swept path entities whose clash operations use
        /// that layer.
        /// </summary>
        internal static Dictionary<Database, Dictionary<string, HashSet<ObjectId>>> m_clashLayersMap = new Dictionary<Database, Dictionary<string, HashSet<ObjectId>>>();

        /// <summary>
        /// Processes every queued order in queue order within a single pass. Each order opens its
        /// own transaction, and the transaction is committed in finally even after an exception, so
        /// changes made before a failure are kept. The queue is emptied at the end whatever
        /// happens.
        /// </summary>
        internal static void Update()
        {
            // Saved so that a call made while the flag is already raised puts it back to raised
            // instead of clearing it.
            bool wasLocked = m_bIsLocked;
            try
            {
                m_bIsLocked = true;

                // Returning here still runs the finally block, which restores the flag.
                if (m_updateList.Count == 0)
                    return;

                // Ids of entities rebuilt, detached or flagged during this pass. The clash branch
                // skips them, so an entity that both follows a changed curve and clashes with it
                // is handled only once.
                HashSet<ObjectId> modifiedSweptPathObjs = new HashSet<ObjectId>();
                // Ids already added to the navigator in this pass. Every modify event queues its
                // own eNavigatorContextUpdate, so this set lets the same entity be added only
                // once.
                HashSet<ObjectId> addToNavigatorContextObjs = new HashSet<ObjectId>();

                foreach (Tuple<ObjectId, Database, ETypeOfUpdate, string> order in m_updateList)
                {
                    if (order.Item1.IsNull && order.Item3 == ETypeOfUpdate.eNavigatorAddAllEntities)
                    {
                        // Has the library service build swept paths for every entity in the
                        // order's database, then adds each one to the navigator.
                        List<ISweptPath> sweptPaths = MiteroUiLibraryService.BuildSweptPaths(order.Item2);
                        foreach (ISweptPath sweptPath in sweptPaths)
                            MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(sweptPath);
                    }
                    else if (order.Item1.IsNull && order.Item3 == ETypeOfUpdate.eNavigatorEraseAllEntities)
                    {
                        MiteroStaticWindowsAndVaribles.NavigatorContext.DeleteAllSweptPaths();
                    }
                    else if (order.Item3 == ETypeOfUpdate.eNavigatorContextUpdate)
                    {
                        // A repeat order for an entity already added in this pass is skipped.
                        if (addToNavigatorContextObjs.Contains(order.Item1))
                        {
                            continue;
                        }

                        // The entity may have been erased after the order was queued.
                        if (!order.Item1.IsValid || order.Item1.IsErased)
                            continue;

                        // The entity is only read, yet a continue inside the try still runs
                        // finally, so the transaction is always committed and then disposed.
                        using (Transaction tr = order.Item2.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                ZenvaNexEntityMgd ent = tr.GetObject(order.Item1, OpenMode.ForRead) as ZenvaNexEntityMgd;
                                // Entities without any generator are not shown in the navigator.
                                if (ent == null || ent.generatorsCount() == 0)
                                    continue;

                                MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(ent);
                                addToNavigatorContextObjs.Add(order.Item1);
                            }
                            catch
                            {
                            }
                            finally { tr.Commit(); }
                        }
                    }
                    else if (order.Item1.IsValid && order.Item3 == ETypeOfUpdate.eCurveModified)
                    {
                        // The set of entities guided by this curve. callback_ObjectModified queues
                        // this kind only when the curve is a key in the map for its database.
                        HashSet<ObjectId> guidingModifiedEntities = m_guidedMap[order.Item2][order.Item1];

                        using (Transaction tr = order.Item2.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                // The converted curve is shared by every entity that follows it,
                                // so any change made in place must be made on a clone.
                                Entity curve = null;
                                using (Entity ent = tr.GetObject(order.Item1, OpenMode.ForRead) as Entity)
                                {
                                    Point3d origin = Point3d.Origin;
                                    // Converts the database entity through the cross-platform
                                    // helper, using the world origin as the base point.
                                    curve = StaticCrossPlatform._sCrossPlatform.EntityToBase(ent, origin);
                                }

                                foreach (ObjectId swpId in guidingModifiedEntities)
                                {
                                    if (!swpId.IsValid || swpId.IsErased)
                                        continue;

                                    ZenvaNexEntityMgd ent = tr.GetObject(swpId, OpenMode.ForRead) as ZenvaNexEntityMgd;
                                    if (ent == null || ent.generatorsCount() == 0)
                                        continue;

                                    MiteroGeneratorInfo info = ent.generatorInfo(0);
                                    // Factor between the generator's library units and the drawing
                                    // units. A value within Epsilon of 1 means no scaling is
                                    // needed.
                                    double scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(info.LibraryUnits == ELibraryUnits.Meter, info.DrawingUnits);

                                    // Stays the shared curve unless scaling or reversal will
                                    // change it in place. An offset alone needs no clone, because
                                    // GetOffsetCurves returns new curves.
                                    Entity clone = curve;

                                    // Both later in-place steps, reverse and scale, are covered
                                    // here, so the shared curve is never changed in place.
                                    if (!scaleFactor.AlmostEqualTo(1, MiteroStaticWindowsAndVaribles.Epsilon) || ent.isGuidedPathReversed())
                                        clone = clone.Clone() as Entity;

                                    if (ent.isGuidedPathReversed())
                                        (clone as Curve).ReverseCurve();

                                    // A non-zero offset swaps in a new offset curve. It follows
                                    // the reverse, as the command builds the path, so the path
                                    // keeps its side. If the offset does not give exactly one
                                    // curve, the unoffset curve is used.
                                    if (Math.Abs(ent.guidedPathOffset()) > MiteroStaticWindowsAndVaribles.Epsilon)
                                    {
                                        DBObjectCollection collection = (clone as Curve).GetOffsetCurves(ent.guidedPathOffset());
                                        if (collection.Count == 1)
                                            clone = collection[0] as Entity;
                                    }

                                    // Scales by 1/scaleFactor about the curve's start point, so
                                    // the start stays fixed. For example, with a factor of 1000 a
                                    // 5000-unit path becomes 5 units long.
                                    if (!scaleFactor.AlmostEqualTo(1, MiteroStaticWindowsAndVaribles.Epsilon))
                                        clone.TransformBy(Matrix3d.Scaling(1 / scaleFactor, (clone as Curve).StartPoint));

                                    // Check that entity is changed
                                    List<MiteroPointBulge> swpSegments = ZenvaNexGeneratorMgd.CurveToSegmentPoints(clone, 0);
                                    // Only generator 0's route is compared, and only X, Y and
                                    // bulge within Epsilon; Z is not checked.
                                    List<MiteroPointBulge> entSegments = ent.routePoints(0);
                                    // When the counts differ, the loop below never runs and the
                                    // entity is rebuilt.
                                    bool sameCount = swpSegments.Count == entSegments.Count;

                                    int i;
                                    // Stops at the first point that differs. If i reaches the
                                    // count, every point matched. For example, 4 points against 4
                                    // equal points gives i = 4 and the rebuild is skipped.
                                    for (i = 0; sameCount && i < swpSegments.Count;i++)
                                        if (!swpSegments[i].Position.X.AlmostEqualTo(entSegments[i].Position.X, MiteroStaticWindowsAndVaribles.Epsilon)
                                            || !swpSegments[i].Position.Y.AlmostEqualTo(entSegments[i].Position.Y, MiteroStaticWindowsAndVaribles.Epsilon)
                                            || !swpSegments[i].Bulge.AlmostEqualTo(entSegments[i].Bulge, MiteroStaticWindowsAndVaribles.Epsilon))
                                            break;
                                    if (sameCount && i == swpSegments.Count)
                                        continue;

                                    // Promoted to write only after a difference is found, so
                                    // unchanged entities stay open for read.
                                    ent.UpgradeOpen();
                                    // Rebuilds the path from the prepared curve. It reuses
                                    // generator 0's step, speed, orientation and units and keeps
                                    // the entity's current vehicle.
                                    bool initialized = ent.initialize(clone,
                                                            info.Step,
                                                            info.Speed,
                                                            ent.vehicle(),
                                                            info.IsVertical ? ESweptPathType.eVertical : ESweptPathType.eHorizontal,
                                                            info.LibraryUnits,
                                                            info.DrawingUnits);

                                    // Recorded so that clash orders later in the same pass leave
                                    // this entity alone.
                                    modifiedSweptPathObjs.Add(swpId);
                                }
                            }
                            catch
                            { /* ignore */ }
                            finally { tr.Commit(); }
                        }
                    }
                    else if (order.Item1.IsValid && order.Item3 == ETypeOfUpdate.eCurveErased)
                    {
                        // Same lookup as for eCurveModified; callback_ObjectErased queues this
                        // kind only when the curve is a key in the guided map.
                        HashSet<ObjectId> guidingModifiedEntities = m_guidedMap[order.Item2][order.Item1];

                        using (Transaction tr = order.Item2.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                foreach (ObjectId swpId in guidingModifiedEntities)
                                {
                                    if (!swpId.IsValid || swpId.IsErased)
                                        continue;

                                    // Clearing the guided path id detaches the entity from the
                                    // erased curve. The curve's entry in m_guidedMap is left in
                                    // place.
                                    ZenvaNexEntityMgd ent = tr.GetObject(swpId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                                    ent.setGuidedPathId(ObjectId.Null);

                                    modifiedSweptPathObjs.Add(swpId);
                                }
                            }
                            catch
                            { /* ignore */ }
                            finally { tr.Commit(); }
                        }
                    }
                    else if (order.Item1.IsValid && (order.Item3 == ETypeOfUpdate.eCurveClashModified
                                                        || order.Item3 == ETypeOfUpdate.eCurveClashLayerModified
                                                        || order.Item3 == ETypeOfUpdate.eClashCurveErased
                                                        || order.Item3 == ETypeOfUpdate.eClashCurveErasedOnLayer))
                    {
                        // Layer kinds find their dependents by the layer name in Item4. Object
                        // kinds find them by the id of the changed or erased object.
                        HashSet<ObjectId> clashObjectAttachedEntities = null;
                        if (order.Item3 == ETypeOfUpdate.eCurveClashLayerModified || order.Item3 == ETypeOfUpdate.eClashCurveErasedOnLayer)
                            clashObjectAttachedEntities = m_clashLayersMap[order.Item2][order.Item4];
                        else
                            clashObjectAttachedEntities = m_clashObjectsMap[order.Item2][order.Item1];

                        // No dependents means no transaction is needed.
                        if (clashObjectAttachedEntities == null || clashObjectAttachedEntities.Count == 0)
                            continue;

                        using (Transaction tr = order.Item2.TransactionManager.StartTransaction())
                        {
                            try
                            {
                                foreach (ObjectId swpId in clashObjectAttachedEntities)
                                {
                                    // Entities already rebuilt or detached in this pass are
                                    // skipped, because that work has already marked them.
                                    if (!swpId.IsValid || swpId.IsErased || modifiedSweptPathObjs.Contains(swpId))
                                        continue;

                                    ZenvaNexEntityMgd ent = tr.GetObject(swpId, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                                    // Marks the entity's graphics as modified so that it is
                                    // regenerated.
                                    ent.RecordGraphicsModified(true);
                                    modifiedSweptPathObjs.Add(swpId);
                                }
                            }
                            catch
                            { /* ignore */ }
                            finally { tr.Commit(); }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // Orders that failed are dropped along with the rest, not retried.
                m_bIsLocked = wasLocked;
                m_updateList.Clear();
            }
        }

        /// <summary>
        /// Adds the entity's id under every object id and layer named by its clash operations,
        /// creating the per-database and per-key entries as needed. It only adds and removes
        /// nothing. The return value counts every reference visited, including ones already present
        /// in a set. An exception ends the scan and returns the count so far.
        /// </summary>
        private static int UpdateClashData(ZenvaNexEntityMgd zenvaNexEntityMgd)
        {
            int numAdded = 0;
            try
            {
                Database db = zenvaNexEntityMgd.Database;

                if (!m_clashObjectsMap.ContainsKey(db))
                    m_clashObjectsMap.Add(db, new Dictionary<ObjectId, HashSet<ObjectId>>());

                if (!m_clashLayersMap.ContainsKey(db))
                    m_clashLayersMap.Add(db, new Dictionary<string, HashSet<ObjectId>>());

                // The kind reported by clashSource() decides which subclass the operation is cast
                // to. Operations of any other kind are ignored.
                for (uint i = 0; i < zenvaNexEntityMgd.clashOperationsCount(); i++)
                {
                    ZenvaNexClashOperationMgd clashOperation = zenvaNexEntityMgd.clashOperationAt(i);
                    if (clashOperation.clashSource() == EClashOpSource.eObjects)
                    {
                        ZenvaNexClashOperationObjectsMgd clashOperationObject = (ZenvaNexClashOperationObjectsMgd)clashOperation;
                        List<ObjectId> ids = clashOperationObject.clashSource();

                        foreach (ObjectId id in ids)
                        {
                            if (!m_clashObjectsMap[db].ContainsKey(id))
                                m_clashObjectsMap[db].Add(id, new HashSet<ObjectId>());

                            m_clashObjectsMap[db][id].Add(zenvaNexEntityMgd.ObjectId);

                            numAdded++;
                        }
                    }
                    else if (clashOperation.clashSource() == EClashOpSource.eLayers)
                    {
                        ZenvaNexClashOperationLayersMgd clashOperationLayer = (ZenvaNexClashOperationLayersMgd)clashOperation;
                        List<string> layers = clashOperationLayer.clashSource();

                        foreach (string layer in layers)
                        {
                            if (!m_clashLayersMap[db].ContainsKey(layer))
                                m_clashLayersMap[db].Add(layer, new HashSet<ObjectId>());

                            m_clashLayersMap[db][layer].Add(zenvaNexEntityMgd.ObjectId);

                            numAdded++;
                        }
                    }
                }
            }
            catch
            { /* ignore */ }
            return numAdded;
        }

        /// <summary>
        /// Makes sure all three maps have an entry for db. If any of them is empty, it scans the
        /// drawing's swept paths and fills only the maps that were empty. For example, a drawing
        /// with guided entities but no clash operations is rescanned on every activation, yet its
        /// guided map is not filled twice. Returns the number of references added, or 0 when the
        /// scan is skipped.
        /// </summary>
        private static int LoadDependentSweptPathEntities(Database db)
        {
            int numOfAdded = 0;
            int numGuidedOrig = 0;
            int numClashObjOrig = 0;
            int numClashLayerOrig = 0;
            try
            {
                if (!m_guidedMap.ContainsKey(db))
                    m_guidedMap.Add(db, new Dictionary<ObjectId, HashSet<ObjectId>>());

                if (!m_clashObjectsMap.ContainsKey(db))
                    m_clashObjectsMap.Add(db, new Dictionary<ObjectId, HashSet<ObjectId>>());

                if (!m_clashLayersMap.ContainsKey(db))
                    m_clashLayersMap.Add(db, new Dictionary<string, HashSet<ObjectId>>());

                // The sizes taken before the scan decide which maps the scan may fill.
                numGuidedOrig = m_guidedMap[db].Count;
                numClashObjOrig = m_clashObjectsMap[db].Count;
                numClashLayerOrig = m_clashLayersMap[db].Count;
            }
            catch
            { /* ignore */ }

            // All three maps already hold data, so no scan is needed.
            if (numGuidedOrig != 0 && numClashObjOrig != 0 && numClashLayerOrig != 0)
                return numOfAdded;

            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                try
                {
                    List<Tuple<ObjectId, string, bool, bool, bool>> zenvaNexEntities = new List<Tuple<ObjectId, string, bool, bool, bool>>();
                    List<Tuple<ObjectId, string, bool, bool, bool>> zenvaNexFrozenLayerEntities = new List<Tuple<ObjectId, string, bool, bool, bool>>();
                    // Fills two lists of swept path entity records. Both lists are merged below,
                    // so entities from both are scanned.
                    MiteroUtils.GetSweptPathEntities(tr, db, zenvaNexEntities, zenvaNexFrozenLayerEntities);

                    if (zenvaNexFrozenLayerEntities.Count > 0)
                        zenvaNexEntities.InsertRange(zenvaNexEntities.Count, zenvaNexFrozenLayerEntities);

                    foreach (var entityIdAndLayer in zenvaNexEntities)
                    {
                        ZenvaNexEntityMgd ent = tr.GetObject(entityIdAndLayer.Item1, OpenMode.ForRead) as ZenvaNexEntityMgd;
                        if (ent == null)
                            continue;

                        // Only guides that still exist are recorded.
                        if (numGuidedOrig == 0 && ent.guidedPathId().IsValid && !ent.guidedPathId().IsErased)
                        {
                            if (!m_guidedMap[db].ContainsKey(ent.guidedPathId()))
                                m_guidedMap[db].Add(ent.guidedPathId(), new HashSet<ObjectId>());

                            m_guidedMap[db][ent.guidedPathId()].Add(entityIdAndLayer.Item1);

                            numOfAdded++;
                        }

                        for (uint i = 0; i < ent.clashOperationsCount(); i++)
                        {
                            ZenvaNexClashOperationMgd clashOperation = ent.clashOperationAt(i);

                            // When the object map was already filled, an objects-based operation
                            // falls through to the layers test, fails it, and is skipped.
                            if (numClashObjOrig == 0 && clashOperation.clashSource() == EClashOpSource.eObjects)
                            {
                                ZenvaNexClashOperationObjectsMgd clashOperationObject = (ZenvaNexClashOperationObjectsMgd)clashOperation;
                                List<ObjectId> ids = clashOperationObject.clashSource();

                                foreach (ObjectId id in ids)
                                {
                                    if (!m_clashObjectsMap[db].ContainsKey(id))
                                        m_clashObjectsMap[db].Add(id, new HashSet<ObjectId>());

                                    m_clashObjectsMap[db][id].Add(entityIdAndLayer.Item1);

                                    numOfAdded++;
                                }
                            }
                            else if (numClashLayerOrig == 0 && clashOperation.clashSource() == EClashOpSource.eLayers)
                            {
                                ZenvaNexClashOperationLayersMgd clashOperationLayer = (ZenvaNexClashOperationLayersMgd)clashOperation;
                                List<string> layers = clashOperationLayer.clashSource();

                                foreach (string layer in layers)
                                {
                                    if (!m_clashLayersMap[db].ContainsKey(layer))
                                        m_clashLayersMap[db].Add(layer, new HashSet<ObjectId>());

                                    m_clashLayersMap[db][layer].Add(entityIdAndLayer.Item1);

                                    numOfAdded++;
                                }
                            }
                        }
                    }
                }
                catch { }
                finally { tr.Commit(); }
            }
            return numOfAdded;
        }

        /// <summary>
        /// Scans the active document's database, then hooks command end and modeless end on that
        /// document and the append, erase and modify events on its database. It then hooks the
        /// document-collection events so every document that later becomes current gets the same
        /// hooks. Nothing is hooked when DocumentManager is null.
        /// </summary>
        internal ZenvaNexRector()
        {
            if (Application.DocumentManager != null)
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc != null && doc.Window != null)
                {
                    doc.CommandEnded += callback_CommandEnded;
                    doc.ModelessOperationEnded += callback_ModelessEnded;

                    if (doc.Database != null)
                    {
                        LoadDependentSweptPathEntities(doc.Database);

                        doc.Database.ObjectAppended += callback_ObjectAppended;
                        doc.Database.ObjectErased += callback_ObjectErased;
                        doc.Database.ObjectModified += callback_ObjectModified;
                    }
                }

                Application.DocumentManager.DocumentBecameCurrent += callbac_DocActivated;
                Application.DocumentManager.DocumentToBeDeactivated += callback_DocToBeDeactivated;
                Application.DocumentManager.DocumentToBeDestroyed += callback_DocToBeDestroyed;
            }
        }
        /// <summary>
        /// Removes the command and collection hooks from whichever document is active when the
        /// finalizer runs.
        /// </summary>
        ~ZenvaNexRector()
        {
            if (Application.DocumentManager != null)
            {
                Document doc = Application.DocumentManager.MdiActiveDocument;
                if (doc != null && doc.Window != null)
                {
                    doc.CommandEnded -= callback_CommandEnded;
                    doc.ModelessOperationEnded -= callback_ModelessEnded;
                }

                Application.DocumentManager.DocumentBecameCurrent -= callbac_DocActivated;
                Application.DocumentManager.DocumentToBeDeactivated -= callback_DocToBeDeactivated;
                Application.DocumentManager.DocumentToBeDestroyed -= callback_DocToBeDestroyed;
            }
        }

        /// <summary>
        /// Rescans the newly current document's database and hooks its events. When both the
        /// navigator dialog and its context exist, it queues an add-all order and runs Update at
        /// once, so the navigator shows this drawing's swept paths.
        /// </summary>
        private void callbac_DocActivated(object senderObj, DocumentCollectionEventArgs e)
        {
            try
            {
                if (e.Document != null && e.Document.Window != null)
                {
                    LoadDependentSweptPathEntities(e.Document.Database);

                    e.Document.CommandEnded += callback_CommandEnded;
                    e.Document.ModelessOperationEnded += callback_ModelessEnded;

                    if (e.Document.Database != null)
                    {
                        e.Document.Database.ObjectAppended += callback_ObjectAppended;
                        e.Document.Database.ObjectErased += callback_ObjectErased;
                        e.Document.Database.ObjectModified += callback_ObjectModified;
                    }

                    if (MiteroStaticWindowsAndVaribles.NavigatorDialog != null && MiteroStaticWindowsAndVaribles.NavigatorContext != null)
                    {
                        m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(ObjectId.Null, e.Document.Database, ETypeOfUpdate.eNavigatorAddAllEntities, string.Empty));
                        ZenvaNexRector.Update();
                    }
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Detaches the document's handlers so that the next activation, which adds them again,
        /// does not make them fire twice. It then clears the navigator through an erase-all order
        /// when the navigator exists.
        /// </summary>
        private void callback_DocToBeDeactivated(object senderObj, DocumentCollectionEventArgs e)
        {
            try
            {
                if (e.Document != null && e.Document.Window != null)
                {
                    e.Document.CommandEnded -= callback_CommandEnded;
                    e.Document.ModelessOperationEnded -= callback_ModelessEnded;

                    if (e.Document.Database != null)
                    {
                        e.Document.Database.ObjectAppended -= callback_ObjectAppended;
                        e.Document.Database.ObjectErased -= callback_ObjectErased;
                        e.Document.Database.ObjectModified -= callback_ObjectModified;
                    }
                }

                if (MiteroStaticWindowsAndVaribles.NavigatorDialog != null && MiteroStaticWindowsAndVaribles.NavigatorContext != null)
                {
                    m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(ObjectId.Null, e.Document.Database, ETypeOfUpdate.eNavigatorEraseAllEntities, string.Empty));
                    ZenvaNexRector.Update();
                }
            }
            catch
            { }
        }
        /// <summary>
        /// Runs the deactivate steps first, then drops the database's entries from all three maps,
        /// so no state is kept for a closed drawing.
        /// </summary>
        private void callback_DocToBeDestroyed(object senderObj, DocumentCollectionEventArgs e)
        {
            callback_DocToBeDeactivated(senderObj, e);

            try
            {
                if (m_guidedMap.ContainsKey(e.Document.Database))
                    m_guidedMap.Remove(e.Document.Database);

                if (m_clashObjectsMap.ContainsKey(e.Document.Database))
                    m_clashObjectsMap.Remove(e.Document.Database);

                if (m_clashLayersMap.ContainsKey(e.Document.Database))
                    m_clashLayersMap.Remove(e.Document.Database);
            }
            catch
            { }
        }

        /// <summary>
        /// The end of every command drains the queue.
        /// </summary>
        private void callback_CommandEnded(object sender, CommandEventArgs e)
        {
            Update();
        }

        private void callback_ModelessEnded(object sender, ModelessOperationEventArgs e)
        {
            // Only property palette changes count. Other modeless operations leave their orders
            // queued until the next command ends.
            if (e.Context != "OPM_CHGPROP")
                return;

            callback_CommandEnded(null, new CommandEventArgs());
        }

        /// <summary>
        /// Handles erase and unerase of curves and swept path entities. For any other curve it
        /// queues at most one order, checking the guide map first, then clash objects, then clash
        /// layers. Guide erasure is ignored while undoing. A swept path entity is removed from the
        /// navigator when erased and added back when unerased.
        /// </summary>
        private void callback_ObjectErased(object sender, ObjectErasedEventArgs e)
        {
            if (m_bIsLocked)
                return;

            // && binds tighter than ||, so this returns for proxies and for anything that is
            // neither a Curve nor a swept path entity.
            if (e.DBObject.IsAProxy || e.DBObject is not Curve && e.DBObject is not ZenvaNexEntityMgd)
                return;

            try
            {
                if (e.DBObject is not ZenvaNexEntityMgd)
                {
                    if (!e.DBObject.IsUndoing && m_guidedMap.ContainsKey(e.DBObject.Database) && m_guidedMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                        m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveErased, string.Empty));
                    else if (m_clashObjectsMap.ContainsKey(e.DBObject.Database) && m_clashObjectsMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                        m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eClashCurveErased, string.Empty));
                    else if (m_clashLayersMap.ContainsKey(e.DBObject.Database) && m_clashLayersMap[e.DBObject.Database].ContainsKey((e.DBObject as Entity).Layer))
                        m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eClashCurveErasedOnLayer, (e.DBObject as Entity).Layer));

                    // Curves never reach the navigator code below.
                    return;
                }

                ZenvaNexEntityMgd ent = e.DBObject as ZenvaNexEntityMgd;
                if (MiteroStaticWindowsAndVaribles.NavigatorDialog != null && MiteroStaticWindowsAndVaribles.NavigatorContext != null)
                {
                    // An unerase event, such as one raised when undoing an erase, is taken as the
                    // swept path coming back. It is re-added to the navigator only when it is in
                    // the current document's model space.
                    if (!e.Erased)
                    {
                        // An unerased entity in another document's model space, or in any block,
                        // is not added.
                        if (ent.OwnerId != SymbolUtilityServices.GetBlockModelSpaceId(Application.DocumentManager.CurrentDocument.Database))
                            return;

                        MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(ent);

                        // Looks up the navigator entry by the id's OldIdPtr to match its clash
                        // settings. Detection is enabled when the entity has an enabled operation,
                        // and the visibility flag is set to the inverse of clashesEnabled().
                        ISweptPath navSwp = ((MiteroUiLibraryService)MiteroStaticWindowsAndVaribles.NavigatorContext.LibService).GetSweptPath((ulong)ent.ObjectId.OldIdPtr);
                        if (navSwp != null)
                        {
                            (navSwp as MiteroUiSweptPath).EnableClashDetection(ent.hasEnabledOperation());
                            (navSwp as MiteroUiSweptPath).IsClashDetectionVisible = !ent.clashesEnabled();
                        }

                        return;
                    }
                    // The erase case only removes the entity from the navigator; its map entries
                    // stay in place.
                    MiteroStaticWindowsAndVaribles.NavigatorContext.DeleteSweptPath(ent);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Handles a newly appended swept path entity, ignoring undo and proxies. It adds the
        /// entity to the navigator when it sits in the current model space, then registers its
        /// guide and clash sources. When the navigator is open and the entity is outside model
        /// space, the return also skips that registration.
        /// </summary>
        private void callback_ObjectAppended(object sender, ObjectEventArgs e)
        {
            if (m_bIsLocked)
                return;
            if (!e.DBObject.IsUndoing && !e.DBObject.IsAProxy && e.DBObject is ZenvaNexEntityMgd)
            {
                ZenvaNexEntityMgd ent = e.DBObject as ZenvaNexEntityMgd;
                try
                {
                    if (MiteroStaticWindowsAndVaribles.NavigatorDialog != null && MiteroStaticWindowsAndVaribles.NavigatorContext != null)
                    {
                        if (ent.OwnerId != SymbolUtilityServices.GetBlockModelSpaceId(Application.DocumentManager.CurrentDocument.Database))
                            return;

                        MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(ent);

                        ISweptPath navSwp = ((MiteroUiLibraryService)MiteroStaticWindowsAndVaribles.NavigatorContext.LibService).GetSweptPath((ulong)ent.ObjectId.OldIdPtr);
                        if (navSwp != null)
                        {
                            (navSwp as MiteroUiSweptPath).EnableClashDetection(ent.hasEnabledOperation());
                            (navSwp as MiteroUiSweptPath).IsClashDetectionVisible = !ent.clashesEnabled();
                        }
                    }

                    // Only a guide that is valid and not erased is recorded, keyed by the guide's
                    // curve id.
                    if (ent.guidedPathId().IsValid && !ent.guidedPathId().IsErased)
                    {
                        if (!m_guidedMap.ContainsKey(ent.Database))
                            m_guidedMap.Add(ent.Database, new Dictionary<ObjectId, HashSet<ObjectId>>());

                        if (!m_guidedMap[ent.Database].ContainsKey(ent.guidedPathId()))
                            m_guidedMap[ent.Database].Add(ent.guidedPathId(), new HashSet<ObjectId>());

                        m_guidedMap[ent.Database][ent.guidedPathId()].Add(ent.ObjectId);
                    }

                    // UpdateClashData is called only for entities that are not erased.
                    if (!ent.IsErased)
                        UpdateClashData(ent);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Only queues orders; the real work happens in Update at command end. For a swept path
        /// entity it refreshes the clash maps at once and queues a navigator update when the entity
        /// is in the current model space. For a curve it queues one order per event.
        /// </summary>
        private void callback_ObjectModified(object sender, ObjectEventArgs e)
        {
            if (m_bIsLocked)
                return;
            // Events raised by undo, by erased objects, by proxies and by non-entities are
            // ignored.
            if (e.DBObject.IsUndoing || e.DBObject.IsErased || e.DBObject.IsAProxy || e.DBObject is not Entity)
                return;

            if (e.DBObject is ZenvaNexEntityMgd)
            {
                try
                {
                    // Picks up clash sources newly added to the entity; sources it no longer names
                    // keep their old entries.
                    UpdateClashData(e.DBObject as ZenvaNexEntityMgd);
                    if (MiteroStaticWindowsAndVaribles.NavigatorDialog != null && MiteroStaticWindowsAndVaribles.NavigatorContext != null)
                    {
                        if (e.DBObject.OwnerId == SymbolUtilityServices.GetBlockModelSpaceId(Application.DocumentManager.CurrentDocument.Database))
                        {
                            m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eNavigatorContextUpdate, string.Empty));
                        }
                    }
                }
                catch
                { }
            }
            else if (e.DBObject is Curve)
            {
                try
                {
                    // The guide map is checked first, then clash objects, then clash layers. The
                    // first map holding a live dependent queues its order, and the others are not
                    // checked.
                    if (m_guidedMap.ContainsKey(e.DBObject.Database) && m_guidedMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                    {
                        HashSet<ObjectId> ids = m_guidedMap[e.DBObject.Database][e.DBObject.ObjectId];
                        // Finds a single live dependent and returns after one order, however many
                        // depend on the curve. For example, with three dependents where the first
                        // is erased, the second causes one order, and Update then walks the whole
                        // set.
                        foreach (ObjectId id in ids)
                        {
                            if (!id.IsValid || id.IsErased)
                                continue;

                            m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveModified, string.Empty));
                            return;
                        }
                    }

                    if (m_clashObjectsMap.ContainsKey(e.DBObject.Database) && m_clashObjectsMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                    {
                        HashSet<ObjectId> ids = m_clashObjectsMap[e.DBObject.Database][e.DBObject.ObjectId];
                        foreach (ObjectId id in ids)
                        {
                            if (!id.IsValid || id.IsErased)
                                continue;

                            m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveClashModified, string.Empty));
                            return;
                        }
                    }

                    if (m_clashLayersMap.ContainsKey(e.DBObject.Database) && m_clashLayersMap[e.DBObject.Database].ContainsKey((e.DBObject as Entity).Layer))
                    {
                        HashSet<ObjectId> ids = m_clashLayersMap[e.DBObject.Database][(e.DBObject as Entity).Layer];
                        foreach (ObjectId id in ids)
                        {
                            if (!id.IsValid || id.IsErased)
                                continue;

                            // Item4 carries the layer name so that Update can look up the layer
                            // map.
                            m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveClashLayerModified, (e.DBObject as Entity).Layer));
                            return;
                        }
                    }
                }
                catch
                { }
            }
        }
    }
}
