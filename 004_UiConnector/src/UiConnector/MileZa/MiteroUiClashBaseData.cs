using Bricscad.ApplicationServices;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using Teigha.DatabaseServices;
using Exception = Teigha.Runtime.Exception;

namespace UiConnector.MileZa
{

    /// <summary>
    /// Base class for the Clash model data.
    /// </summary>
    abstract class MiteroBaseClashData : MiteroUiContextBase, IClashTypeContext
    {
        /// <summary>
        /// The entities.
        /// </summary>
        List<object> Entities = new List<object>();
        /// <summary>
        /// The selected layers for layer clash.
        /// </summary>
        List<string> Layers = new List<string>();
        

        public MiteroBaseClashData()
        {


        }

        #region IClashTypeContext Members
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the  clash group identifier.
        /// </summary>
        /// <value>
        ///   The  clash group identifier.
        /// </value>
        public ulong ClashGroupContextId { get; set; }


        #endregion
        /// <summary>
        /// Must have a subscriber before any selection request, because the handler is invoked
        /// without a null check.
        /// </summary>
        public event EventHandler<AddValueChangedArgs> GetWindowHandle;

        public List<object> GetSelectedEntities()
        {
            return Entities;
        }

        /// <summary>
        /// Gets the selected layers.
        /// </summary>
        /// <returns>The list of the selected layers.</returns>
        public List<string> GetSelectedLayers()
        {
            return Layers;
        }

        /// <summary>
        /// Requests the layer selection.
        /// </summary>
        /// <returns><c>true</c> if the layer selection is successful.</returns>
        public bool RequestLayerSelection()
        {
            // The handler is expected to write the dialog window handle into args; host
            // interaction is started against that handle.
            AddValueChangedArgs args=new AddValueChangedArgs((IntPtr)0);
            GetWindowHandle(this,args);
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // When no document is active, the selection is skipped and the current lists decide
            // the result.
            using (doc?.Editor.StartUserInteraction((IntPtr)args.NewValue))
            {
                if (MiteroUtils.SelectMultipleCurves(doc, out var selIds))
                {
                    using (Transaction ts = doc.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            MiteroUtils.LayersFromEntities(ts, selIds, out var tempLayers);
                            // New layers are merged with earlier picks and duplicates removed, so
                            // repeated selections add to the list and never replace it.
                            Layers.AddRange(tempLayers);
                            Layers = Layers.Distinct().ToList();
                        }
                        finally
                        {
                            ts.Commit();
                        }
                    }
                }
            }

            // Returns true whenever any layers are held, including ones from earlier selections,
            // even if this pick was cancelled.
            return Layers.Count >0;
        }


        /// <summary>
        /// Request entities selection.
        /// </summary>
        /// <returns>true if selection is successful.</returns>
        public bool RequestSelectEntities()
        {
           
            AddValueChangedArgs args=new AddValueChangedArgs((IntPtr)0);
            GetWindowHandle(this,args);
            Document doc = Application.DocumentManager.MdiActiveDocument;
            using (doc?.Editor.StartUserInteraction((IntPtr)args.NewValue))
            {
                if (MiteroUtils.SelectMultipleCurves(doc, out var selIds))
                {
                     // Only object ids not already held are added, so repeated picks keep each
                     // entity once.
                     foreach (ObjectId currId in selIds)
                     {
                         if (Entities.Contains(currId))
                             continue;

                         Entities.Add(currId);
                     }
                }
            }

            return Entities.Count > 0;
        }

        /// <summary>
        /// Sets the selected layers.
        /// </summary>
        public void SetSelectedLayers(List<string> layers)
        {
            // Replaces the layer list with a deduplicated copy, unlike SetSelectedEntities, which
            // adds to what is already held.
            Layers = layers;
            Layers = Layers.Distinct().ToList();
        }

        /// <summary>
        /// Sets the selected entities.
        /// </summary>
        /// <param name="entities">The entities.</param>
        public void SetSelectedEntities(List<object> entities)
        {
            Entities.AddRange(entities);
            // Distinct compares with object equality, so duplicate ObjectId values are removed
            // only through the ObjectId type's own equality.
            Entities = Entities.Distinct().ToList();
        }

        /// <summary>
        /// Clears the selected entities.
        /// </summary>
        /// <returns><c>true</c> if the list of entities is empty.</returns>
        public bool ClearSelectedEntities()
        {
            // Clears only the entities; the selected layers stay as they are.
            Entities.Clear();
            return true;
        }
    }

    class MiteroClashAxlesTracesData : MiteroBaseClashData, IClashAxlesTracesContext
    {
        public MiteroClashAxlesTracesData()
            : base()
        {
        }

    }

    class MiteroClashEnvelopData : MiteroBaseClashData, IClashEnvelopContext
    {

        public MiteroClashEnvelopData()
            : base()
        {
        }

     
    }

    class MiteroClashEnvelopSafetyData : MiteroBaseClashData, IClashEnvelopSafetyContext
    {
        public MiteroClashEnvelopSafetyData()
            : base()
        {
        }

    }
}
