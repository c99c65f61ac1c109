/*
 * Extends the shared clash settings with a vehicle-axle group. It turns the axle selection into
 * kClashVehicleAxle operations, which are added after the base add and subtract operations. It
 * also reads those operations back from the stored entity into the axle context. The base Save
 * calls the ToZenvaNexClashOperations override, so the axle operations are written together with
 * the envelope ones. FromZenvaNexClashOperations first lets the base restore the envelope groups
 * and then scans the same entity, found through this object's Id, for axle operations.
 */
using Bricscad.ApplicationServices;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using VelvoTix;
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.DatabaseServices;

namespace UiConnector.MileZa
{
    internal class MiteroClashHorizontalSettingsData : MiteroContextClashSettingsBase, IClashHorizontalSettingsContext
    {
        public MiteroClashHorizontalSettingsData()
        {
            // The axle context is created here, so the conversion methods can use it at once; the
            // restore code later casts it back to this concrete type.
            ClashVehicleAxleContext = new MiteroClashAxlesTracesData();
        }

        public IClashAxlesTracesContext ClashVehicleAxleContext { get; set; }

        /// <summary>
        /// Starts from the base list and adds up to two axle operations, one for layers and one for
        /// objects, both pointing at the same clash generator as the base ones.
        /// </summary>
        public override List<ZenvaNexClashOperationMgd> ToZenvaNexClashOperations(ELibraryUnits units)
        {
            List<ZenvaNexClashOperationMgd> clashOperations = base.ToZenvaNexClashOperations(units);

            Document doc = Application.DocumentManager.MdiActiveDocument;
            Tuple<ObjectId, ObjectId> clashGeneratorIds;
            // The generator pair is fetched again in its own transaction. The finally block
            // commits that transaction even when initialization throws.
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
            // Metric units pick the first generator id; imperial or any other unit value picks the
            // second.
            ObjectId clashGeneratorId = units == ELibraryUnits.kLibraryUnitMetric? clashGeneratorIds.Item1:clashGeneratorIds.Item2;

            if (ClashVehicleAxleContext.GetSelectedLayers().Count > 0)
            {
                clashOperations.Add(new ZenvaNexClashOperationLayersMgd(EClashOp.kClashVehicleAxle, ClashVehicleAxleContext.GetSelectedLayers(), clashGeneratorId, ClashVehicleAxleContext.IsActive));
            }
            // The cast needs GetSelectedEntities to return a List<object> and throws otherwise.
            // Only valid, non-erased ObjectId entries are kept, so if every entry is filtered out,
            // an object operation with an empty list is still added.
            if (((List<object>)ClashVehicleAxleContext.GetSelectedEntities()).Count > 0)
            {
                List<ObjectId> selectedEntities = new List<ObjectId>();
                foreach (var obj in (List<object>)ClashVehicleAxleContext.GetSelectedEntities())
                {
                    if (obj is ObjectId id && id.IsValid && !id.IsErased)
                    {
                        selectedEntities.Add(id);
                    }
                }
                clashOperations.Add(new ZenvaNexClashOperationObjectsMgd(EClashOp.kClashVehicleAxle, selectedEntities, clashGeneratorId, ClashVehicleAxleContext.IsActive));
            }
            return clashOperations;
        }

        /// <summary>
        /// Returns false, and leaves the axle context unchanged, when the Id does not lead to a
        /// live ZenvaNexEntityMgd that has at least one clash operation.
        /// </summary>
        public override bool FromZenvaNexClashOperations()
        {
            // The base call restores the envelope and buffer groups; its result is not used,
            // because the same checks run again below.
            base.FromZenvaNexClashOperations();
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



                    HashSet<string> addSelectedLayers = new HashSet<string>();


                    HashSet<object> addSelectedEntities = new HashSet<object>();
                    bool active = false;
                    for (uint i = 0; i < clashOperationsCount; ++i)
                    {
                        ZenvaNexClashOperationMgd clashOperation = kSPObj.clashOperationAt(i);
                        // Several axle operations can be stored, one per source kind. The active
                        // flag ends up as isEnabled of the last one met, and the hash sets merge
                        // layers and entities and drop duplicates.
                        if (clashOperation.clashOperation() == EClashOp.kClashVehicleAxle)
                        {
                            active = clashOperation.isEnabled();

                            // Any source other than kClashLayers is treated as an objects
                            // operation, so a mismatched stored type makes the cast throw.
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

                    }
                    ((MiteroClashAxlesTracesData)ClashVehicleAxleContext).SetSelectedEntities(addSelectedEntities.ToList());
                    ((MiteroClashAxlesTracesData)ClashVehicleAxleContext).SetSelectedLayers(addSelectedLayers.ToList());

                    // The casts above need ClashVehicleAxleContext to still be a
                    // MiteroClashAxlesTracesData; assigning another implementation to the property
                    // makes restoring throw.
                    ClashVehicleAxleContext.IsActive = active;


                }
                finally
                {
                    _t.Commit();
                }
            }
            return true;
        }
    }
}
