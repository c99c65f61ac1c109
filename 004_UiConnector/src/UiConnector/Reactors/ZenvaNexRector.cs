/*
 * Keeps vehicle swept-path entities in step with the curves they follow and the obstacle objects
 * or layers they check for clashes, and mirrors them into the navigator panel. Database callbacks
 * only record work in a shared static queue, and document and command-end callbacks drain it
 * through Update. Three static maps, each keyed by database, link a guide curve, a clash object or
 * a layer name to the swept paths that depend on it. The maps are filled on document activation,
 * on appends and on edits to swept paths, and are dropped when the document is destroyed. While
 * Update runs, a static flag makes the object callbacks ignore the events that its own writes
 * raise.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Mitero.UIContext.IModels;
using UiConnector.MileZa;
using UiConnector.NorbeLio;
using VelvoTix;

#pragma warning disable CS0168 //Declared but never used

namespace UiConnector.Reactors
{
   /// <summary>
   /// Each instance subscribes event handlers, but all queue and map state is static, so every
   /// instance and every open document shares one queue and one set of maps.
   /// </summary>
   class ZenvaNexRector
   {
      /// <summary>
      /// Kinds of queued work. Update picks its branch from the kind, and for the two
      /// navigator-wide kinds also from a null object id.
      /// </summary>
      internal enum ETypeOfUpdate
      {
         /// <summary>
         /// Queued on document activation with a null id: rebuild every navigator entry from the
         /// database.
         /// </summary>
         eNavigatorAddAllEntities,
         /// <summary>
         /// Queued on deactivation or destruction with a null id: clear the navigator.
         /// </summary>
         eNavigatorEraseAllEntities,
         eCurveModified,
         eCurveErased,
         /// <summary>
         /// The clash kinds only flag dependent paths for redraw. The layer kinds look their paths
         /// up by the layer name carried in the record.
         /// </summary>
         eCurveClashModified,
         eCurveClashLayerModified,
         eClashCurveErased,
         eClashCurveErasedOnLayer,
         /// <summary>
         /// Queued when a swept path itself is edited. The navigator entry is refreshed once per id
         /// in each pass.
         /// </summary>
         eNavigatorContextUpdate
      };
      /// <summary>
      /// Set for the whole of Update, so the object callbacks return at once and do not queue
      /// records for writes Update makes itself.
      /// </summary>
      internal static bool m_bIsLocked = false; //thread lock - i hope AutoCAD is single-threaded
      /// <summary>
      /// Pending work: Item1 is the object id (null for navigator-wide work), Item2 its database,
      /// Item3 the kind, and Item4 a layer name that only the layer kinds use. Update always
      /// empties it when it finishes.
      /// </summary>
      internal static List<Tuple<ObjectId, Database, ZenvaNexRector.ETypeOfUpdate, String>> m_updateList = new List<Tuple<ObjectId, Database, ZenvaNexRector.ETypeOfUpdate, String>>();
      /// <summary>
      /// Per database, maps a guide curve id to the ids of the swept paths that follow it.
      /// </summary>
      internal static Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>> m_guidedMap = new Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>>();
      /// <summary>
      /// Per database, maps an obstacle object id to the swept paths whose clash operations name
      /// that object.
      /// </summary>
      internal static Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>> m_clashObjectsMap = new Dictionary<Database, Dictionary<ObjectId, HashSet<ObjectId>>>();
      /// <summary>
      /// Per database, maps a layer name to the swept paths whose clash operations name that layer.
      /// </summary>
      internal static Dictionary<Database, Dictionary<String, HashSet<ObjectId>>> m_clashLayersMap = new Dictionary<Database, Dictionary<string, HashSet<ObjectId>>>();



      #region Updation
      //==================================================================================================

      //==================================================================================================
      internal static void Update()
      {
         // The previous flag value is restored in finally rather than set to false, so a nested
         // call leaves the flag as its caller had it.
         bool bWasLocked = m_bIsLocked;
         try
         {
               m_bIsLocked = true;

            // With nothing queued, the finally block still runs, so the flag is restored.
            if (m_updateList.Count == 0)
            {
               return;
            }

            // outer sets for guideds to track general modifications
            HashSet<ObjectId> guidedsModifiedSet = new HashSet<ObjectId>();
            // Holds ids already pushed to the navigator in this pass, so several
            // eNavigatorContextUpdate records for one id add it only once.
            HashSet<ObjectId> guidedEntitiesSet = new HashSet<ObjectId>();

            // Records run in queue order, and each takes the first branch whose condition matches.
            // The ids added to guidedsModifiedSet by earlier records change what later clash
            // records do.
            foreach (var eRecord in m_updateList)
            {
               // The null id together with the kind marks navigator-wide work that is not tied to
               // one object.
               if (eRecord.Item1.IsNull && eRecord.Item3 == ETypeOfUpdate.eNavigatorAddAllEntities)
               {
                  // new document from autocad - get all entities and send them flying in our direction :)
                  List<ISweptPath> sweptPaths = MiteroUiLibraryService.BuildSweptPaths(eRecord.Item2);
                  // Each path built from the database is handed to the navigator context one at a
                  // time.
                  foreach (var path in sweptPaths)
                  {
                     MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(path);
                  }
               }
               else if (eRecord.Item1.IsNull && eRecord.Item3 == ETypeOfUpdate.eNavigatorEraseAllEntities)
               {
                  // document is going away - erase all navigator entities
                  MiteroStaticWindowsAndVaribles.NavigatorContext.DeleteAllSweptPaths();
               }
               else if (eRecord.Item3 == ETypeOfUpdate.eNavigatorContextUpdate)   // property update reaches navigator model
               {
                  // we have atomized the point updates to a single  eNavigatorContextUpdate item per object id per update cycle, so here it is one item per new id :D
                  if (!guidedEntitiesSet.Contains(eRecord.Item1))   // this id did not happen last cycle
                  {
                     // A stale or erased id is skipped without opening a transaction.
                     if (eRecord.Item1.IsValid && !eRecord.Item1.IsErased)    // there is something we need to check alive
                     {
                        // The transaction is only read from. The commit in finally ends it whether
                        // or not reading fails, and the empty catch hides the failure.
                        using (Transaction tr = eRecord.Item2.TransactionManager.StartTransaction())
                        {
                           try
                           {
                              ZenvaNexEntityMgd miteroSwPathEntity = tr.GetObject(eRecord.Item1, OpenMode.ForRead) as ZenvaNexEntityMgd;
                              // The continue still runs the finally commit and the dispose before
                              // moving to the next record. Paths with no generators are not shown.
                              if (miteroSwPathEntity == null || miteroSwPathEntity.generatorsCount() == 0)
                                 continue;
                              MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(miteroSwPathEntity);
                              // The id is recorded only after a successful add, so a record that
                              // failed to read can be retried by a later duplicate in the same
                              // pass.
                              guidedEntitiesSet.Add(eRecord.Item1);
                           }
                           catch { }
                           finally
                           {
                              tr.Commit();
                           }
                        }
                     }
                  }
               }
               else if (eRecord.Item1.IsValid && eRecord.Item3 == ETypeOfUpdate.eCurveModified)
               {
                  // The indexer throws if the database or curve entry is missing. The exception
                  // passes through to the outer catch, which ends the whole pass.
                  HashSet<ObjectId> guidedSet = m_guidedMap[eRecord.Item2][eRecord.Item1];
                  using (Transaction tr = eRecord.Item2.TransactionManager.StartTransaction())
                  {
                     try
                     {
                        Entity baseEntity = null;
                        // The guide curve is converted once into baseEntity. That one object is
                        // shared by every follower in guidedSet, so it must not be changed in
                        // place.
                        using (Entity curve = tr.GetObject(eRecord.Item1, OpenMode.ForRead) as Entity)
                        {
                           // The conversion is given the world origin as its base point.
                           Point3d origin = new Point3d(0, 0, 0);
                           baseEntity = StaticCrossPlatform._sCrossPlatform.EntityToBase(curve, origin);
                        }
                        // Each follower is checked and rebuilt on its own from the same shared
                        // base curve.
                        foreach (var id in guidedSet)
                        {
                           if (id.IsValid && !id.IsErased)
                           {
                              // The entity is opened for read first. It is upgraded to write only
                              // after a change is found, which avoids a needless modify and
                              // redraw.
                              ZenvaNexEntityMgd miteroSwPathEntity = tr.GetObject(id, OpenMode.ForRead) as ZenvaNexEntityMgd;
                              if (miteroSwPathEntity == null || miteroSwPathEntity.generatorsCount() == 0)
                                 continue;
                              // Only generator 0 is consulted, both for the units and for the
                              // route points compared below.
                              MiteroGeneratorInfo generatorInfo = miteroSwPathEntity.generatorInfo(0);
                              // The factor comes from whether the library uses metric units and
                              // from the drawing units. A factor of 1 means no rescale.
                              double scaleFactor = VelvoTix.MiteroUtils.ScaleFactor(generatorInfo.LibraryUnits == ELibraryUnits.eMetric, generatorInfo.DrawingUnits);

                              Entity newPath = baseEntity;

                              bool reversePath = miteroSwPathEntity.isGuidedPathReversed();
                              List<MiteroPointBulge> scaledSegs, existingSegs;

                              // Cloning before any reverse or scale keeps baseEntity unchanged for
                              // the next follower in the loop.
                              if (!scaleFactor.AlmostEqualTo(1, MiteroStaticWindowsAndVaribles.Epsilon) || reversePath)
                              {
                                 newPath = (newPath.Clone()) as Entity;
                              }

                              if (miteroSwPathEntity.isGuidedPathReversed())
                              {
                                 ((Curve)newPath).ReverseCurve();
                              }

                              // The offset follows the reverse, as the command builds the path, so
                              // the rebuilt path keeps its side. It is applied only when its
                              // magnitude exceeds Epsilon.
                              // GetOffsetCurves may return several pieces; the offset is used only
                              // when there is exactly one, and otherwise the un-offset curve is
                              // kept.
                              if (Math.Abs(miteroSwPathEntity.guidedPathOffset()) > MiteroStaticWindowsAndVaribles.Epsilon)
                              {
                                 var offsetCurves = ((Curve)newPath).GetOffsetCurves(miteroSwPathEntity.guidedPathOffset());
                                 if (offsetCurves.Count == 1)
                                 {
                                    newPath = offsetCurves[0] as Entity;
                                 }
                              }

                              if (!scaleFactor.AlmostEqualTo(1, MiteroStaticWindowsAndVaribles.Epsilon))
                              {
                                 // The scaling is about the curve's start point, so the start
                                 // stays fixed. With a factor of 2, a line from (0,0) to (10,0)
                                 // becomes (0,0) to (5,0).
                                 newPath.TransformBy(Matrix3d.Scaling(1.0 / scaleFactor, ((Curve)newPath).StartPoint));
                              }

                              // The prepared curve is turned into points with bulges for generator
                              // 0, and compared with the route the entity already stores.
                              scaledSegs = ZenvaNexGeneratorMgd.CurveToSegmentPoints(newPath, 0);
                              existingSegs = miteroSwPathEntity.routePoints(0);
                              // check if there is change
                              int i = 0;
                              if (scaledSegs.Count != existingSegs.Count)
                              {
                                 i = -1; // a vertex was added or removed, so the route is rebuilt below
                              }

                              // The loop stops at the first point whose X, Y or bulge differs by
                              // more than Epsilon. Reaching the end means the two routes match.
                              for (; i >= 0 && i < scaledSegs.Count; ++i)
                              {
                                 if (!scaledSegs[i].Position.X.AlmostEqualTo(existingSegs[i].Position.X, MiteroStaticWindowsAndVaribles.Epsilon))
                                 {
                                    break;
                                 }
                                 if (!scaledSegs[i].Position.Y.AlmostEqualTo(existingSegs[i].Position.Y, MiteroStaticWindowsAndVaribles.Epsilon) ||
                                     !scaledSegs[i].Bulge.AlmostEqualTo(existingSegs[i].Bulge, MiteroStaticWindowsAndVaribles.Epsilon))
                                 {
                                    break;
                                 }
                              }

                              if (i == scaledSegs.Count) // no change, no need to change anything (don't want to set entity.Changed to true and draw twice!)
                              {
                                 continue;
                              }
                              // The entity is switched to write only now that a real difference
                              // has been found.
                              miteroSwPathEntity.UpgradeOpen();
                              // The path is rebuilt from the new curve, keeping the step, speed,
                              // vehicle, vertical or horizontal type and units that the entity
                              // already had.
                              miteroSwPathEntity.initialize(newPath, generatorInfo.Step, generatorInfo.Speed, miteroSwPathEntity.vehicle(),
                                                  generatorInfo.IsVertical ? ESweptPathType.eVerticalSweptPath : ESweptPathType.eHorizontalSweptPath,
                                                  generatorInfo.LibraryUnits, generatorInfo.DrawingUnits);
                              // Marking the id lets later clash records in this pass skip a path
                              // that has just been rebuilt.
                              guidedsModifiedSet.Add(id);
                           }
                        }
                     }
                     catch { }
                     finally
                     {
                        // The commit in finally keeps any rebuilds done before an exception was
                        // caught.
                        tr.Commit();
                     }
                  }
               }

               else if (eRecord.Item1.IsValid && eRecord.Item3 == ETypeOfUpdate.eCurveErased)   // guideds have one guided only - so we don't need to track adds and deletes
               {
                  // The lookup is the same as for a modified guide. A missing key ends the pass
                  // through the outer catch.
                  HashSet<ObjectId> guidedSet = m_guidedMap[eRecord.Item2][eRecord.Item1];
                  using (Transaction tr = eRecord.Item2.TransactionManager.StartTransaction())
                  {
                     try
                     {
                        // Each live follower has its guide id set to Null, which detaches it from
                        // the erased curve.
                        foreach (var id in guidedSet)
                        {
                           if (id.IsValid && !id.IsErased)
                           {
                              (tr.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd).setGuidedPathId(ObjectId.Null);
                              // A detached path is marked so a clash record later in the pass does
                              // not flag it again.
                              guidedsModifiedSet.Add(id);
                           }
                        }
                     }
                     catch { }
                     finally
                     {
                        tr.Commit();
                     }
                  }
               }

               else if (eRecord.Item1.IsValid && (eRecord.Item3 == ETypeOfUpdate.eCurveClashModified || eRecord.Item3 == ETypeOfUpdate.eCurveClashLayerModified || eRecord.Item3 == ETypeOfUpdate.eClashCurveErased || eRecord.Item3 == ETypeOfUpdate.eClashCurveErasedOnLayer))
               {
                  // Layer kinds look up their swept paths by the layer name in Item4. Object kinds
                  // look them up by the object id in Item1.
                  HashSet<ObjectId> clashIds = null;

                  if (eRecord.Item3 == ETypeOfUpdate.eCurveClashLayerModified || eRecord.Item3 == ETypeOfUpdate.eClashCurveErasedOnLayer)
                     clashIds = m_clashLayersMap[eRecord.Item2][eRecord.Item4];
                  else
                     clashIds = m_clashObjectsMap[eRecord.Item2][eRecord.Item1];
                  // An empty set opens no transaction.
                  if (clashIds != null && clashIds.Count > 0)
                  {
                     using (Transaction tr = eRecord.Item2.TransactionManager.StartTransaction())
                     {
                        try
                        {
                           foreach (var id in clashIds)
                           {
                              // Paths already rebuilt, detached or flagged earlier in this pass
                              // are skipped, so each path is flagged at most once per pass.
                              if (id.IsValid && !id.IsErased && !guidedsModifiedSet.Contains(id))
                              {
                                 ZenvaNexEntityMgd miteroSwPathEntity = tr.GetObject(id, OpenMode.ForWrite) as ZenvaNexEntityMgd;
                                 // Flagging the graphics as modified makes the path redraw,
                                 // without changing its route.
                                 miteroSwPathEntity.RecordGraphicsModified(true);
                                 // Adding the id here stops a second clash record in the same pass
                                 // from flagging the path again.
                                 guidedsModifiedSet.Add(id);
                              }
                           }
                        }
                        catch { }
                        finally
                        {
                           tr.Commit();
                        }
                     }
                  }
               }
            }
            // Reaching here means every record was processed.
            return;
         }
         catch
         {
            // Any exception that escapes a branch ends the pass with no report.
            return;
         }
         finally
         {
            // The flag is restored only after all writes in the pass are done, so their events
            // have already been ignored.
            m_bIsLocked = bWasLocked;
            // The queue is cleared even when the pass ended early, so records that were not
            // reached are dropped, not retried.
            m_updateList.Clear();
         }
      }
      #endregion



      #region Populating

      /// <summary>
      /// Adds this swept path's id under every object and layer its clash operations name, creating
      /// the database entries if needed. It only adds and never removes entries. The count goes up
      /// for every reference, even one already in a set, and errors are swallowed.
      /// </summary>
      private static int UpdateClashData(ZenvaNexEntityMgd zenvaNexEntityMgd)
      {
         int clashEntitiesCount = 0;
         try
         {
            Database db = zenvaNexEntityMgd.Database;
            if (!m_clashObjectsMap.ContainsKey(db))
            {
               m_clashObjectsMap.Add(db, new Dictionary<ObjectId, HashSet<ObjectId>>());
            }
            if (!m_clashLayersMap.ContainsKey(db))
            {
               m_clashLayersMap.Add(db, new Dictionary<String, HashSet<ObjectId>>());
            }
            // The operations are walked by an unsigned index, up to the count the entity reports.
            for (uint i = 0; i < zenvaNexEntityMgd.clashOperationsCount(); ++i)
            {
               var op = zenvaNexEntityMgd.clashOperationAt(i);
               if (op.clashSource() == EClashOpSource.eClashSourceObjectId)
               {
                  // An operation whose source is eClashSourceObjectId is cast to the objects type and
                  // yields object ids.
                  foreach (ObjectId objectId in (op as ZenvaNexClashOperationObjectsMgd).clashSource())
                  {
                     if (!m_clashObjectsMap[db].ContainsKey(objectId))
                     {
                        m_clashObjectsMap[db].Add(objectId, new HashSet<ObjectId>());
                     }
                     m_clashObjectsMap[db][objectId].Add(zenvaNexEntityMgd.ObjectId);
                     clashEntitiesCount++;
                  }
               }
               else if (op.clashSource() == EClashOpSource.eClashSourceLayer)
               {
                  // An operation whose source is eClashSourceLayer is cast to the layers type and yields
                  // layer names.
                  foreach (String layer in (op as ZenvaNexClashOperationLayersMgd).clashSource())
                  {
                     if (!m_clashLayersMap[db].ContainsKey(layer))
                     {
                        m_clashLayersMap[db].Add(layer, new HashSet<ObjectId>());
                     }
                     m_clashLayersMap[db][layer].Add(zenvaNexEntityMgd.ObjectId);
                     clashEntitiesCount++;
                  }
               }
            }
         }
         catch
         { }
         return clashEntitiesCount;
      }
      //==================================================================================================
      //==================================================================================================
      private static int LoadDependentSweptPathEntities(Database db)
      {

         // Scans the database's swept paths and fills only those of the three maps that are still
         // empty for db. It returns the number of links added, counting each reference, including
         // repeats.
         int sweptPathEntities = 0;
         int guidedEntities = 0;
         int clashEntities = 0;
         int clashLayers = 0;
         // The entries for db are created first, so the counts below read 0 for a database seen
         // for the first time.
         try
         {
            if (!m_guidedMap.ContainsKey(db))
            {
               m_guidedMap.Add(db, new Dictionary<ObjectId, HashSet<ObjectId>>());
            }
            if (!m_clashObjectsMap.ContainsKey(db))
            {
               m_clashObjectsMap.Add(db, new Dictionary<ObjectId, HashSet<ObjectId>>());
            }
            if (!m_clashLayersMap.ContainsKey(db))
            {
               m_clashLayersMap.Add(db, new Dictionary<String, HashSet<ObjectId>>());
            }
            // Each count is the number of keys, and a count of 0 means that map still needs
            // filling.
            guidedEntities = m_guidedMap[db].Count;
            clashEntities = m_clashObjectsMap[db].Count;
            clashLayers = m_clashLayersMap[db].Count;
         }
         catch
         {
         }

         // The scan is skipped only when all three maps are non-empty. For example, if the guided
         // map has 3 keys and the object map 2, but the layer map is empty, the scan runs and
         // fills only the layer map.
         if (guidedEntities != 0 && clashEntities != 0 && clashLayers != 0)
         {
            return sweptPathEntities;
         }

         using (Transaction tr = db.TransactionManager.StartTransaction())
         {
            try
            {
               List<Tuple<ObjectId, String, bool, bool, bool>> listObjIds = new List<Tuple<ObjectId, String, bool, bool, bool>>();
               List<Tuple<ObjectId, String, bool, bool, bool>> listGuidedPrimaryIds = new List<Tuple<ObjectId, String, bool, bool, bool>>();
               // Two lists are filled from the database, and the second is appended after the
               // first so both kinds are processed in one loop.
               MiteroUtils.GetSweptPathEntities(tr, db, listObjIds, listGuidedPrimaryIds);
               if (listGuidedPrimaryIds.Count > 0)
               {
                  // Inserting at the current count is an append.
                  listObjIds.InsertRange(listObjIds.Count, listGuidedPrimaryIds);
               }

               foreach (Tuple<ObjectId, String, bool, bool, bool> tuple in listObjIds)
               {
                  ZenvaNexEntityMgd miteroSwPathEntity = tr.GetObject(tuple.Item1, OpenMode.ForRead) as ZenvaNexEntityMgd;
                  if (miteroSwPathEntity == null) continue;

                  // Guide links are rebuilt only when the guided map started empty. This keeps
                  // existing links from being added twice.
                  if (guidedEntities == 0)
                  {
                     // A guide id that is invalid or erased is not recorded.
                     if (miteroSwPathEntity.guidedPathId().IsValid)
                     {
                        if (!miteroSwPathEntity.guidedPathId().IsErased)
                        {
                           if (!m_guidedMap[db].ContainsKey(miteroSwPathEntity.guidedPathId()))
                           {
                              m_guidedMap[db].Add(miteroSwPathEntity.guidedPathId(), new HashSet<ObjectId>());
                           }
                           m_guidedMap[db][miteroSwPathEntity.guidedPathId()].Add(tuple.Item1);
                           sweptPathEntities++;
                        }
                     }
                  }

                  for (uint i = 0; i < miteroSwPathEntity.clashOperationsCount(); ++i)
                  {
                     var op = miteroSwPathEntity.clashOperationAt(i);
                     // Each clash kind is filled only when its own map started empty, which
                     // matches the skip rule above.
                     if (clashEntities == 0 && op.clashSource() == EClashOpSource.eClashSourceObjectId)
                     {
                        foreach (ObjectId value in (op as ZenvaNexClashOperationObjectsMgd).clashSource())
                        {
                           if (!m_clashObjectsMap[db].ContainsKey(value))
                           {
                              m_clashObjectsMap[db].Add(value, new HashSet<ObjectId>());
                           }
                           m_clashObjectsMap[db][value].Add(tuple.Item1);
                           sweptPathEntities++;
                        }
                     }
                     else if (clashLayers == 0 && op.clashSource() == EClashOpSource.eClashSourceLayer)
                     {
                        foreach (String layer in (op as ZenvaNexClashOperationLayersMgd).clashSource())
                        {
                           if (!m_clashLayersMap[db].ContainsKey(layer))
                           {
                              m_clashLayersMap[db].Add(layer, new HashSet<ObjectId>());
                           }
                           m_clashLayersMap[db][layer].Add(tuple.Item1);
                           sweptPathEntities++;
                        }
                     }
                  }
               }
            }
            catch
            { }
            finally
            {
               // The commit runs even after an error, because the transaction was only used to
               // read.
               tr.Commit();
            }
         }

         return sweptPathEntities;
      }
      #endregion



      #region Event callbacks
      //==================================================================================================

      // The navigator's WPF window, asked in a method of its own so that the callbacks load where
      // WPF can't (Mono); they ask it only when a navigator context exists.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      private static bool IsNavigatorOpen() => MiteroStaticWindowsAndVaribles.NavigatorDialog != null;

      //==================================================================================================
      internal ZenvaNexRector()
      {
         // Only the document that is active at construction has its handlers attached here. Other
         // documents get them in callbac_DocActivated.
         if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager != null)
         {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc != null && doc.Window != null)
            {
               doc.CommandEnded += new CommandEventHandler(callback_CommandEnded);
               doc.ModelessOperationEnded += new ModelessOperationEventHandler(callback_ModelessEnded);
               if (doc.Database != null)
               {
                  LoadDependentSweptPathEntities(doc.Database);
                  doc.Database.ObjectAppended += new ObjectEventHandler(callback_ObjectAppended);
                  doc.Database.ObjectErased += new ObjectErasedEventHandler(callback_ObjectErased);
                  doc.Database.ObjectModified += new ObjectEventHandler(callback_ObjectModified);
               }
            }
            // The document-manager handlers are attached once per instance, whether or not a
            // document is open.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated += new DocumentCollectionEventHandler(callbac_DocActivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated += new DocumentCollectionEventHandler(callback_DocToBeDeactivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDestroyed += new DocumentCollectionEventHandler(callback_DocToBeDestroyed);
         }
      }
      //==================================================================================================
      //==================================================================================================
      ~ZenvaNexRector()
      {
         // Removing a handler with a new delegate works because delegates are equal when their
         // target and method match.
         if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager != null)
         {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc != null && doc.Window != null)
            {
               doc.CommandEnded -= new CommandEventHandler(callback_CommandEnded);
               doc.ModelessOperationEnded -= new ModelessOperationEventHandler(callback_ModelessEnded);
            }
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated -= new DocumentCollectionEventHandler(callbac_DocActivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated -= new DocumentCollectionEventHandler(callback_DocToBeDeactivated);
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDestroyed -= new DocumentCollectionEventHandler(callback_DocToBeDestroyed);
         }
      }
      //==================================================================================================

      //==================================================================================================
      private void callbac_DocActivated(Object senderObj, DocumentCollectionEventArgs e)
      {
         try
         {
            // A document without a window is ignored. Handlers are attached here on every
            // activation and removed again on deactivation, so each document has them only while
            // it is active.
            if (e.Document != null && e.Document.Window != null)
            {
               // The maps are filled before the database handlers are attached, so later events
               // find links already loaded.
               LoadDependentSweptPathEntities(e.Document.Database);
               e.Document.CommandEnded += new CommandEventHandler(callback_CommandEnded);
               e.Document.ModelessOperationEnded += new ModelessOperationEventHandler(callback_ModelessEnded);
               if (e.Document.Database != null)
               {
                  e.Document.Database.ObjectAppended += new ObjectEventHandler(callback_ObjectAppended);
                  e.Document.Database.ObjectErased += new ObjectErasedEventHandler(callback_ObjectErased);
                  e.Document.Database.ObjectModified += new ObjectEventHandler(callback_ObjectModified);
               }

               if (MiteroStaticWindowsAndVaribles.NavigatorContext != null && IsNavigatorOpen())
               {
                  // A null-id add-all record is queued and Update is run at once, rather than at
                  // the next command end, so the navigator shows the new document's paths straight
                  // away.
                  m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(ObjectId.Null, e.Document.Database, ETypeOfUpdate.eNavigatorAddAllEntities, string.Empty));
                  Update();
               }
            }
         }
         catch
         {
         }
      }
      //==================================================================================================

      //==================================================================================================
      private void callback_DocToBeDeactivated(object senderObj, DocumentCollectionEventArgs e)
      {
         try
         {
            if (e.Document != null && e.Document.Window != null)
            {
               // Detaching mirrors the attach in callbac_DocActivated, so a document that is not
               // active queues nothing.
               e.Document.CommandEnded -= new CommandEventHandler(callback_CommandEnded);
               e.Document.ModelessOperationEnded -= new ModelessOperationEventHandler(callback_ModelessEnded);
               if (e.Document.Database != null)
               {
                  e.Document.Database.ObjectAppended -= new ObjectEventHandler(callback_ObjectAppended);
                  e.Document.Database.ObjectErased -= new ObjectErasedEventHandler(callback_ObjectErased);
                  e.Document.Database.ObjectModified -= new ObjectEventHandler(callback_ObjectModified);
               }
            }

            // The navigator is cleared so it shows only the paths of the active document.
            if (MiteroStaticWindowsAndVaribles.NavigatorContext != null && IsNavigatorOpen())
            {
               m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(ObjectId.Null, e.Document.Database, ETypeOfUpdate.eNavigatorEraseAllEntities, string.Empty));
               Update();
            }
         }
         catch
         {
         }
      }
      //==================================================================================================

      //==================================================================================================
      private void callback_DocToBeDestroyed(object senderObj, DocumentCollectionEventArgs e)
      {
         // This first detaches the handlers and clears the navigator, as on deactivation.
         callback_DocToBeDeactivated(senderObj,e);
         try
         {
            // All three maps are then dropped for this database, so a destroyed database is no
            // longer a key.
            if (m_guidedMap.ContainsKey(e.Document.Database))
            {
               m_guidedMap.Remove(e.Document.Database);
            }
            if (m_clashObjectsMap.ContainsKey(e.Document.Database))
            {
               m_clashObjectsMap.Remove(e.Document.Database);
            }
            if (m_clashLayersMap.ContainsKey(e.Document.Database))
            {
               m_clashLayersMap.Remove(e.Document.Database);
            }
         }
         catch
         {
         }
      }
      //==================================================================================================

      //==================================================================================================
      private void callback_CommandEnded(Object sender, CommandEventArgs e)
      {
         // Queued records are applied once per command, so many edits within one command are
         // applied together.
         Update();
      }
      //==================================================================================================

      //==================================================================================================
      private void callback_ModelessEnded(Object sender, ModelessOperationEventArgs e)
      {
         // Only the one modeless context compared here triggers a pass. Every other modeless
         // operation is ignored.
         if (e.Context != "OPM_CHGPROP")
         {
            return;
         }
         callback_CommandEnded(null, new CommandEventArgs());
      }
      //==================================================================================================
      #endregion



      //==================================================================================================
      private void callback_ObjectErased(object sender, ObjectErasedEventArgs e)
      {

         // Events raised by Update's own writes are ignored while it runs.
         if (m_bIsLocked)
         {
            return;
         }
         // Only curves and swept paths can matter. Other objects and proxies return at once.
         if (e.DBObject.IsAProxy ||
             !((e.DBObject is Curve) || (e.DBObject is ZenvaNexEntityMgd)))
         {
            return;
         }

         try
         {
            // erased entity is not a swept path object - if it is a tracked curve, queue an update
            if (!(e.DBObject is ZenvaNexEntityMgd))
            {
               // undone operations handled differently
               if (!e.DBObject.IsUndoing &&
                   (m_guidedMap.ContainsKey(e.DBObject.Database) && m_guidedMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                  )
               {
                  // A guide curve that is erased, outside an undo, queues a detach for its
                  // followers.
                  m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveErased, string.Empty));
               }
               else if ((m_clashObjectsMap.ContainsKey(e.DBObject.Database) && m_clashObjectsMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                       )
               {
                  // The chain gives one record per event. An erased curve that is both a guide and
                  // an obstacle only queues the guide record, unless the erase comes from an undo.
                  m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eClashCurveErased, string.Empty));
               }
               else if ((m_clashLayersMap.ContainsKey(e.DBObject.Database) && m_clashLayersMap[e.DBObject.Database].ContainsKey((e.DBObject as Entity).Layer))
                       )
               {
                  // The layer name goes into Item4 so Update can find the paths that check that
                  // layer.
                  m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eClashCurveErasedOnLayer, (e.DBObject as Entity).Layer));
               }

               // A curve never reaches the swept-path handling below.
               return;
            }

            ZenvaNexEntityMgd zenvaNexEntityMgd = e.DBObject as ZenvaNexEntityMgd;
            if (MiteroStaticWindowsAndVaribles.NavigatorContext != null && IsNavigatorOpen())
            {
              // An unerase event re-adds the path to the navigator, as an append would. Otherwise
              // the path is removed.
              if (!e.Erased)
                {
                  // The navigator shows only paths owned by the current document's model space.
                  if (zenvaNexEntityMgd.OwnerId != SymbolUtilityServices.GetBlockModelSpaceId(Application.DocumentManager.CurrentDocument.Database))
                  {
                     return;
                  }

                  MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(zenvaNexEntityMgd);
                  // The navigator entry is looked up by the object's old id pointer, and its clash
                  // settings are copied from the entity.
                  MiteroUiSweptPath path = (MiteroStaticWindowsAndVaribles.NavigatorContext.LibService as MiteroUiLibraryService).GetSweptPath((ulong)zenvaNexEntityMgd.ObjectId.OldIdPtr) as MiteroUiSweptPath;
                  if (path != null)
                  {
                     path.EnableClashDetection(zenvaNexEntityMgd.hasEnabledOperation());
                     path.IsClashDetectionVisible = !zenvaNexEntityMgd.clashesEnabled();
                  }
               }
               else
               {
                  MiteroStaticWindowsAndVaribles.NavigatorContext.DeleteSweptPath(zenvaNexEntityMgd);
               }
            }
         }
         catch
         {
         }

      }
      //==================================================================================================

      //==================================================================================================
      private void callback_ObjectAppended(object sender, ObjectEventArgs e)
      {
         // Events raised by Update's own writes are ignored while it runs.
         if (m_bIsLocked)
         {
            return;
         }
         // Appends made by undo, proxies and objects other than swept paths are ignored.
         if (e.DBObject.IsUndoing ||
             e.DBObject.IsAProxy ||
             !(e.DBObject is ZenvaNexEntityMgd))
         {
            return;
         }

         ZenvaNexEntityMgd zenvaNexEntityMgd = e.DBObject as ZenvaNexEntityMgd;
         try
         {
            if (MiteroStaticWindowsAndVaribles.NavigatorContext != null && IsNavigatorOpen())
            {
               // This return also skips the map registration below, which otherwise runs even when
               // the navigator is closed.
               if (zenvaNexEntityMgd.OwnerId != SymbolUtilityServices.GetBlockModelSpaceId(Application.DocumentManager.CurrentDocument.Database))
               {
                  return;
               }

               // The entry is added before it is looked up, so the lookup below can find it.
               MiteroStaticWindowsAndVaribles.NavigatorContext.AddNewSweptPath(zenvaNexEntityMgd);
               MiteroUiSweptPath path = (MiteroStaticWindowsAndVaribles.NavigatorContext.LibService as MiteroUiLibraryService).GetSweptPath((ulong)zenvaNexEntityMgd.ObjectId.OldIdPtr) as MiteroUiSweptPath;
               if (path != null)
               {
                  path.EnableClashDetection(zenvaNexEntityMgd.hasEnabledOperation());
                  path.IsClashDetectionVisible = !zenvaNexEntityMgd.clashesEnabled();
               }
            }

            // A new path is linked to its guide only if the guide id is valid and not erased.
            if (zenvaNexEntityMgd.guidedPathId().IsValid)
            {
               if (!zenvaNexEntityMgd.guidedPathId().IsErased)
               {
                  if (!m_guidedMap.ContainsKey(zenvaNexEntityMgd.Database))
                  {
                     m_guidedMap.Add(zenvaNexEntityMgd.Database, new Dictionary<ObjectId, HashSet<ObjectId>>());
                  }
                  if (!m_guidedMap[zenvaNexEntityMgd.Database].ContainsKey(zenvaNexEntityMgd.guidedPathId()))
                  {
                     m_guidedMap[zenvaNexEntityMgd.Database].Add(zenvaNexEntityMgd.guidedPathId(), new HashSet<ObjectId>());
                  }
                  m_guidedMap[zenvaNexEntityMgd.Database][zenvaNexEntityMgd.guidedPathId()].Add(zenvaNexEntityMgd.ObjectId);
               }
            }

            // Clash links are recorded only for a path that is still live.
            if (!zenvaNexEntityMgd.IsErased)
            {
               UpdateClashData(zenvaNexEntityMgd);
            }
         }
         catch
         {}
      }
      //==================================================================================================

      //==================================================================================================
      private void callback_ObjectModified(object sender, ObjectEventArgs e)
      {
         // Events raised by Update's own writes are ignored while it runs.
         if (m_bIsLocked)
         {
            return;
         }

         // Undo edits, erased objects, proxies and objects that are not entities are ignored.
         if (e.DBObject.IsUndoing ||
             e.DBObject.IsErased ||
             e.DBObject.IsAProxy ||
             !(e.DBObject is Entity)
            )
         {
            return;
         }

         // An edit to a swept path refreshes its clash links at once. It also queues one navigator
         // refresh per event, and Update merges repeats for the same id.
         if (e.DBObject is ZenvaNexEntityMgd)
         {
            try
            {
               UpdateClashData(e.DBObject as ZenvaNexEntityMgd);
               if (MiteroStaticWindowsAndVaribles.NavigatorContext != null && IsNavigatorOpen() &&
                   e.DBObject.OwnerId == SymbolUtilityServices.GetBlockModelSpaceId(Application.DocumentManager.CurrentDocument.Database))
               {
                  m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eNavigatorContextUpdate, string.Empty));
               }
            }
            catch
            { }
            return;
         }
         
         // Among entities that are not swept paths, only curves can be guides or obstacles.
         if (!(e.DBObject is Curve))
         {
            return;
         }

         try
         {
            // At most one record is queued per event. Priority goes to the guide, then the clash
            // object, then the clash layer.
            bool bEnqueued = false;
            if (m_guidedMap.ContainsKey(e.DBObject.Database))
            {
               try
               {
                  if (m_guidedMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                  {
                     // One live follower is enough, because the queued record stands for the whole
                     // set. Hence the break.
                     foreach (ObjectId itr in m_guidedMap[e.DBObject.Database][e.DBObject.ObjectId])
                     {
                        if (itr.IsValid && !itr.IsErased)
                        {
                           // A record is queued for each modifying event, and Update later
                           // compares each follower's route to skip unchanged ones.
                           m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveModified, string.Empty));
                           bEnqueued = true;
                           break;
                        }
                     }
                  }
               }
               catch { }
            }
            if (!bEnqueued)
            {
               if (m_clashObjectsMap.ContainsKey(e.DBObject.Database))
               {
                  try
                  {
                  // Object clash links are checked only when the curve queued no guide record.
                  if (m_clashObjectsMap[e.DBObject.Database].ContainsKey(e.DBObject.ObjectId))
                  {
                     foreach (ObjectId itr in m_clashObjectsMap[e.DBObject.Database][e.DBObject.ObjectId])
                     {
                        if (itr.IsValid && !itr.IsErased)
                        {
                           m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveClashModified, string.Empty));
                           bEnqueued = true;
                           break;
                        }
                     }
                  }
                  }
                  catch { }
               }
            }
            if (!bEnqueued)
            {
               if (m_clashLayersMap.ContainsKey(e.DBObject.Database))
               {
                  try
                  {
                     // The lookup uses the layer the entity is on now, and that layer name travels
                     // in Item4 so Update uses the same key.
                     if (m_clashLayersMap[e.DBObject.Database].ContainsKey((e.DBObject as Entity).Layer))
                     {
                        foreach (ObjectId itr in m_clashLayersMap[e.DBObject.Database][(e.DBObject as Entity).Layer])
                        {
                           if (itr.IsValid && !itr.IsErased)
                           {
                              m_updateList.Add(new Tuple<ObjectId, Database, ETypeOfUpdate, string>(e.DBObject.ObjectId, e.DBObject.Database, ETypeOfUpdate.eCurveClashLayerModified, (e.DBObject as Entity).Layer));
                              bEnqueued = true;
                              break;
                           }
                        }
                     }
                  }
                  catch { }
               }
            }
           }
         catch
         {}
      }
      //==================================================================================================
   }
}
