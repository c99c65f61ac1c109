/*
 * UI model for one swept-path entity in the drawing, found through SweptPathId. Almost every
 * action first checks that the id is valid and finds the document that owns its database,
 * returning quietly if either is missing. It then locks the document and, where it touches
 * objects, works in a transaction committed in a finally block, so changes made before an
 * exception are kept. Visibility changes apply to the entity and its graphs together. Clash
 * visibility is stored inverted in IsClashDetectionVisible. EnableClashDetection only raises an
 * event for listeners.
 */
using Bricscad.ApplicationServices;
using Bricscad.Internal;

using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;

using VelvoTix;

using System;
using System.Collections.Generic;

namespace UiConnector.MileZa
{
    internal class MiteroUiSweptPath : MiteroUiContextBase, ISweptPath
    {
        public MiteroUiSweptPath(string sweptType)
        {
            SweptType = sweptType;
        }

        public bool IsVisible { get; set; }
        public ulong GroupId { get; set; } //1, 2 as in ZenvaNexEntityMgd.MiteroGeneratorInfo

        /// <summary>
        /// Starts as ObjectId.Null, whose IsValid is false, so every drawing action returns at once
        /// until an id is assigned.
        /// </summary>
        public Teigha.DatabaseServices.ObjectId SweptPathId { get; set; } = Teigha.DatabaseServices.ObjectId.Null;

        public bool IsClashDetectionVisible { get; set; } = false;
        public bool IsClashDetectionCalculated { get; set; } = true;

        public string SweptType { get; }

        public event EventHandler<BoolValueChangedArgs> ClashDetectionCalculated;

        /// <summary>
        /// Builds a separate library service for this path alone; the success flag and collection
        /// are dropped, and the caller gets null if the helper does not set libService.
        /// </summary>
        public Mitero.UIContext.IServices.ILibraryService GetCombinationSettings()
        {
            Mitero.UIContext.IServices.ILibraryService libService = null;
            MiteroVehicleLibraryCollectionMgd collection = null;
            var ok = MiteroUiUtils.CreateSingleLibraryServiceAndCollection(this.SweptPathId, ref libService, ref collection);

            return libService;
        }

        /// <summary>
        /// Focuses the drawing window and, with the document locked, builds the profile report for
        /// this entity.
        /// </summary>
        public void CreateVehicleReport()
        {

            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            doc?.Window.Focus();
            using (var docLock = doc.LockDocument())
            {
                MiteroCommands.CreateProfile(SweptPathId);
            }
        }

        /// <summary>
        /// Unlike the other actions, this takes no document lock; it only focuses the window and
        /// opens the simulation dialog for the entity.
        /// </summary>
        public void ContinueSimulation()
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            doc?.Window.Focus();

            if (doc != null)
            {   
                var animControl = new SimulationWpfDialogController();
                animControl.doit(SweptPathId);
            }

       }

        public void CreateGraph()
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            doc?.Window.Focus();
            using (var docLock = doc.LockDocument())
            {
                MiteroCommands.CreateGraph(SweptPathId);
            }

        }

        /// <summary>
        /// Erases the entity if the id opens as an Entity; any other object type is left alone.
        /// Commit runs in finally, so it happens even if GetObject throws, and the exception still
        /// propagates.
        /// </summary>
        public void Delete()
        {
            if (!SweptPathId.IsValid) return;
            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            doc?.Window.Focus();
            using (var docLock = doc.LockDocument())
            {
                using (var tr = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var obj = tr.GetObject(SweptPathId, Teigha.DatabaseServices.OpenMode.ForWrite) as Teigha.DatabaseServices.Entity;

                        if (obj != null)
                            obj.Erase();

                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Focuses the drawing window and, with the document locked, selects this single entity by
        /// passing its id as a one-element array.
        /// </summary>
        public void Select()
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            doc?.Window.Focus();
            using (var docLock = doc.LockDocument())
            {
                var objIds = new List<Teigha.DatabaseServices.ObjectId>() { SweptPathId };
                Utils.SelectObjects(objIds.ToArray());
            }
        }

        /// <summary>
        /// Gathers the ids of the entity's graphs and the entity itself, then sets Visible on each
        /// one.
        /// </summary>
        public void SetVisibility(Boolean visibleValue)
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            doc?.Window.Focus();
            using (var docLock = doc.LockDocument())
                using (var tr = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        List<Teigha.DatabaseServices.ObjectId> graphsIds = new List<Teigha.DatabaseServices.ObjectId>();
                        MiteroUtils.GetSweptPathEntityGraphs(tr, SweptPathId, out graphsIds);

                        graphsIds.Add(SweptPathId); // main entity is also changed.
                        
                        foreach (var graphId in graphsIds)
                        {
                            // Each object has its own try/catch, so a failure on one graph still
                            // lets the rest, and the main entity, change.
                            try
                            {
                                var obj = tr.GetObject(graphId, Teigha.DatabaseServices.OpenMode.ForWrite) as Teigha.DatabaseServices.Entity;

                                if (obj != null)
                                    obj.Visible = visibleValue;
                            }catch
	                            { 
                                }
                        }
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
        }


        /// <summary>
        /// Renames the entity in the drawing only; this object's Title is not changed here, and no
        /// window is focused.
        /// </summary>
        public void UpdatePathTitle(string name)
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            using (var docLock = doc.LockDocument())
                using (var tr = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var obj = tr.GetObject(SweptPathId, Teigha.DatabaseServices.OpenMode.ForWrite) as ZenvaNexEntityMgd;

                        if (obj != null)
                            obj.setName(name);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }
        }

        /// <summary>
        /// Zooms to the combined extents of every graph of the entity and does nothing when it has
        /// none. Example: graphs spanning (0,0)-(10,5) and (8,-2)-(20,4) give a window of
        /// (0,-2)-(20,5).
        /// </summary>
        public void ZoomToGraph()
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            using (var docLock = doc.LockDocument())
                using (var tr = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        List<Teigha.DatabaseServices.ObjectId> graphsIds = new List<Teigha.DatabaseServices.ObjectId>();
                        var graphIdCount = MiteroUtils.GetSweptPathEntityGraphs(tr, SweptPathId, out graphsIds);

                        if (graphIdCount > 0)
                        {
                            Teigha.DatabaseServices.Extents3d ex = new Teigha.DatabaseServices.Extents3d();
                            bool hasExtents = false;

                            foreach (var graphId in graphsIds)
                            {
                                // The cast result is used without a null check, so every id
                                // returned must be a ZenvaNexGraphMgd.
                                var miteroGraphObject = tr.GetObject(graphId, Teigha.DatabaseServices.OpenMode.ForRead) as ZenvaNexGraphMgd;

                                // One graph without bounds ends the whole method with no zoom,
                                // even if other graphs have extents; the finally block still
                                // commits.
                                if (miteroGraphObject.Bounds == null) return;

                                if (hasExtents)
                                    ex.AddExtents(miteroGraphObject.GeometricExtents);
                                else
                                {
                                    ex = miteroGraphObject.GeometricExtents;
                                    hasExtents = true;
                                }
                            }

                            // The extents start from the first graph's extents, so this skips
                            // the zoom when nothing was added.
                            if (hasExtents)
                                MiteroUtils.ZoomWindow(doc.Editor, ex.MinPoint, ex.MaxPoint);
                        }


                    }
                    finally
                    {
                        tr.Commit();
                    }
                }

        }
        /// <summary>
        /// Zooms to the extents of the entity itself and returns without zooming when it has no
        /// bounds.
        /// </summary>
        public void ZoomToSimulation()
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            using (var docLock = doc.LockDocument())
                using (var tr = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var zenvaNexEntity = tr.GetObject(SweptPathId, Teigha.DatabaseServices.OpenMode.ForRead) as ZenvaNexEntityMgd;

                        if (zenvaNexEntity.Bounds == null) return;

                        var ex = zenvaNexEntity.GeometricExtents;

                        MiteroUtils.ZoomWindow(doc.Editor, ex.MinPoint, ex.MaxPoint);
                    }
                    finally
                    {
                        tr.Commit();
                    }
                }

        }
        /// <summary>
        /// Opens the entity for read and upgrades to write only to set the flag, then downgrades
        /// again. IsClashDetectionVisible is set to the inverse of the argument even when the
        /// object is not a ZenvaNexEntityMgd. The screen is refreshed after the transaction ends so
        /// the change is drawn.
        /// </summary>
        public void SetClashDetectionVisibility(bool visibleValue)
        {
            if (!SweptPathId.IsValid) return;

            var doc = MiteroUtils.DocFromDb(SweptPathId.Database);

            if (doc == null) return;

            using (var docLock = doc.LockDocument())
                using (var tr = SweptPathId.Database.TransactionManager.StartTransaction())
                {
                    try
                    {
                        var zenvaNexEntity = tr.GetObject(SweptPathId, Teigha.DatabaseServices.OpenMode.ForRead) as ZenvaNexEntityMgd;

                        if (zenvaNexEntity != null)
                        {
                            zenvaNexEntity.UpgradeOpen();

                            zenvaNexEntity.setClashesEnabled(visibleValue);

                            zenvaNexEntity.DowngradeOpen();
                        }

                        this.IsClashDetectionVisible = !visibleValue;
                    }

                    finally
                    {
                        tr.Commit();
                    }
                }

            doc.Editor.UpdateScreen();

        }

        /// <summary>
        /// Only notifies listeners; the null-conditional call means it does nothing when none are
        /// attached.
        /// </summary>
        public void EnableClashDetection(bool enabled)
        {
            ClashDetectionCalculated?.Invoke(this, new BoolValueChangedArgs(enabled));

        }
    }
}
