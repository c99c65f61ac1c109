/*
 * Represents one drawing swept path in the navigator and carries out the navigator's commands on
 * the entity behind SweptPathId. Each command first checks that the id is valid and that its
 * database belongs to an open document. It then locks that document and, when it reads or changes
 * the entity, works inside a transaction that commits in a finally block. Visibility, title and
 * clash flags go straight to the drawing, while reports, graphs and simulation hand the id to
 * MiteroCommands or a dialog controller.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using VelvoTix;
using System;
using System.Collections.Generic;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiSweptPath : MiteroUiContextBase, ISweptPath
    {
        public bool IsVisible { get; set; }

        /// <summary>
        /// Stays ObjectId.Null until it is set, and every command returns at once while the id is
        /// not valid.
        /// </summary>
        public ObjectId SweptPathId { get; set; } = ObjectId.Null;

        public ulong GroupId { get; set; }

        /// <summary>
        /// Set once by the constructor from the SweptPathKind value the navigator chooses.
        /// </summary>
        public string SweptType { get; }

        public bool IsClashDetectionVisible { get; set; }

        /// <summary>
        /// Starts true; the navigator sets it from hasEnabledOperation when it builds the record.
        /// </summary>
        public bool IsClashDetectionCalculated { get; set; } = true;

        public event EventHandler<BoolValueChangedArgs> ClashDetectionCalculated;

        public MiteroUiSweptPath(string sweptType) : base()
        {
            this.SweptType = sweptType;
        }

        /// <summary>
        /// Builds a library service and vehicle collection scoped to this swept path's id and
        /// returns only the service.
        /// </summary>
        public ILibraryService GetCombinationSettings()
        {
            ILibraryService libraryService = null;
            MiteroVehicleLibraryCollectionMgd libraryCollectionMgd = null;
            MiteroUiUtils.CreateSingleLibraryServiceAndCollection(SweptPathId, ref libraryService, ref libraryCollectionMgd);
            return libraryService;
        }

        /// <summary>
        /// Focuses the drawing window and runs CreateProfile under a document lock, which AutoCAD
        /// needs when the drawing is changed from outside a command.
        /// </summary>
        public void CreateVehicleReport()
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            document?.Window.Focus();
            using (DocumentLock documentLock = document.LockDocument())
            {
                MiteroCommands.CreateProfile(SweptPathId);
            }
        }

        /// <summary>
        /// Opens the simulation dialog for this path without taking a document lock here.
        /// </summary>
        public void ContinueSimulation()
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            document?.Window.Focus();
            if (document != null)
            {
                SimulationWpfDialogController doSimulation = new SimulationWpfDialogController();
                doSimulation.doit(SweptPathId);
            }
        }

        /// <summary>
        /// Uses the same focus-and-lock sequence as the report, but runs CreateGraph.
        /// </summary>
        public void CreateGraph()
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            document?.Window.Focus();
            using (DocumentLock documentLock = document.LockDocument())
            {
                MiteroCommands.CreateGraph(SweptPathId);
            }
        }

        /// <summary>
        /// Erases the entity inside a write transaction. The commit sits in finally, so it also
        /// runs when opening or erasing throws, and the exception still propagates afterwards.
        /// </summary>
        public void Delete()
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            document?.Window.Focus();
            using (DocumentLock documentLock = document.LockDocument())
            {
                using (Transaction transaction = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        Entity entity = transaction.GetObject(SweptPathId, OpenMode.ForWrite) as Entity;
                        entity?.Erase();
                    }
                    finally
                    {
                        transaction.Commit();
                    }
                }
            }

        }

        /// <summary>
        /// Selects only this path through AutoCAD's Utils.SelectObjects, which takes an id array.
        /// </summary>
        public void Select()
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            document?.Window.Focus();
            using (DocumentLock documentLock = document.LockDocument())
            {
                List<ObjectId> entries = new List<ObjectId> {SweptPathId };
                Utils.SelectObjects(entries.ToArray());
            }
        }

        /// <summary>
        /// Applies the flag to every graph entity linked to the path and to the path entity itself.
        /// </summary>
        public void SetVisibility(bool visibleValue)
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            document?.Window.Focus();

            using (DocumentLock documentLock = document.LockDocument())
            {
                using (Transaction transaction = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {                   
                        // Get sweep path graph entities.
                        MiteroUtils.GetSweptPathEntityGraphs(transaction, SweptPathId, out List<ObjectId> spGraphs);

                        // Add sweep path entity.
                        spGraphs.Add(SweptPathId);

                        // Each entity has its own try block, so an entity that cannot be opened or
                        // changed is skipped and the rest are still updated.
                        foreach (ObjectId id in spGraphs)
                        {
                            try
                            {
                                Entity procEntity = transaction.GetObject(id, OpenMode.ForWrite) as Entity;
                                if (procEntity != null)
                                {                              
                                    procEntity.Visible = visibleValue;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    finally
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Renames the drawing entity only, and does nothing when the id does not open as a swept
        /// path entity; unlike the commands above, it does not focus the window.
        /// </summary>
        public void UpdatePathTitle(string name)
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            using (DocumentLock documentLock = document.LockDocument())
            {
                using (Transaction transaction = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Update sp name.
                        if (transaction.GetObject(SweptPathId, OpenMode.ForWrite) is ZenvaNexEntityMgd sweptPath)
                        {
                            sweptPath.setName(name);
                        }
                    }
                    finally
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Zooms to the union of the path's graph extents. Nothing happens when no graphs are
        /// found. If any graph lacks bounds, the method returns before zooming, and finally still
        /// commits the transaction.
        /// </summary>
        public void ZoomToGraph()
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            using (DocumentLock documentLock = document.LockDocument())
            {
                using (Transaction transaction = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        // Get sweep path graphics entities.
                        if (MiteroUtils.GetSweptPathEntityGraphs(transaction, SweptPathId, out List<ObjectId> spEntities) > 0)
                        {

                            // Get sp extents.
                            Extents3d extents = new Extents3d();
                            bool hasExtents = false;
                            foreach (ObjectId entity in spEntities)
                            {
                                if (transaction.GetObject(entity, OpenMode.ForRead) is ZenvaNexGraphMgd spGraph)
                                {
                                    if (!spGraph.Bounds.HasValue)
                                    {
                                        return;
                                    }
                                    if (hasExtents)
                                    {
                                        extents.AddExtents(spGraph.GeometricExtents);
                                    }
                                    else
                                    {
                                        extents = spGraph.GeometricExtents;
                                        hasExtents = true;
                                    }
                                }
                            }

                            // Skips the zoom when no graph was added.
                            if (hasExtents)
                            {
                                MiteroUtils.ZoomWindow(document.Editor, extents.MinPoint, extents.MaxPoint);
                            }
                        }
                    }
                    finally
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Zooms to the extents of the swept path entity itself; an entity without bounds leaves
        /// the view unchanged.
        /// </summary>
        public void ZoomToSimulation()
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            using (DocumentLock documentLock = document.LockDocument())
            {
                using (Transaction transaction = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        if (transaction.GetObject(SweptPathId, OpenMode.ForRead) is ZenvaNexEntityMgd spEntity)
                        {
                            if (!spEntity.Bounds.HasValue)
                            {
                                return;
                            }

                            Extents3d extents = spEntity.GeometricExtents;

                            MiteroUtils.ZoomWindow(document.Editor, extents.MinPoint, extents.MaxPoint);
                        }
                    }
                    finally
                    {
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Turns the entity's clash display on or off and stores the inverse in
        /// IsClashDetectionVisible. For example, passing true enables clashes and leaves the
        /// property false, which matches how the navigator seeds it from clashesEnabled.
        /// </summary>
        public void SetClashDetectionVisibility(bool visibleValue)
        {
            if (!SweptPathId.IsValid)
            {
                return;
            }

            Document document = MiteroUtils.DocFromDb(SweptPathId.Database);
            if (document == null)
            {
                return;
            }

            using (DocumentLock documentLock = document.LockDocument())
            {
                using (Transaction transaction = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        if (transaction.GetObject(SweptPathId, OpenMode.ForRead) is ZenvaNexEntityMgd sweptPath)
                        {
                            // The entity is opened for read and upgraded to write only for the
                            // setter, then downgraded back.
                            sweptPath.UpgradeOpen();
                            sweptPath.setClashesEnabled(visibleValue);
                            sweptPath.DowngradeOpen();
                        }

                        // Set even when the id does not open as a swept path entity.
                        IsClashDetectionVisible = !visibleValue;
                    }
                    finally
                    {
                        transaction.Commit();
                    }
                }
            }

            // Runs after the transaction and lock are released, so the screen shows the committed
            // clash state.
            document.Editor.UpdateScreen();
        }

        /// <summary>
        /// Only notifies listeners with the flag; the drawing is not changed here.
        /// </summary>
        public void EnableClashDetection(bool enabled)
        {
            ClashDetectionCalculated?.Invoke(this, new BoolValueChangedArgs(enabled));
        }
    }
}
