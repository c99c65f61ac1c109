/*
 * Holds the layers and entities that a clash check tests against, filled either by picking curves
 * in the drawing or by setter calls. A picking method first raises GetWindowHandle to obtain a
 * window handle. It then runs the pick inside an editor user interaction on that handle and adds
 * the result to the stored lists without duplicates. The three derived classes add no state and
 * differ only in the clash interface they expose.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Mitero.Shared;
using Mitero.SweptPathUI.Dialogs.SettingsControls.Models;
using Mitero.UIContext.Enums;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF;
using Mitero.WPF.Controls;
using VelvoTix;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Point = System.Windows.Point;


namespace UiConnector.MileZa
{
    internal abstract class MiteroBaseClashData : MiteroUiContextBase, IClashTypeContext
    {


        /// <summary>
        /// Picking fills this with ObjectId values boxed as object, and the duplicate checks use
        /// Equals, which compares those values.
        /// </summary>
        private List<object> Entities = new List<object>();
        private List<string> Layers = new List<string>();
        public MiteroBaseClashData()
        {

        }


        public bool IsActive
        {
            get; set;
        }

        public ulong ClashGroupContextId
        {
            get; set;
        }

        /// <summary>
        /// A handler must be attached before either Request method runs, because Invoke on a null
        /// event throws. After the call, NewValue is read as the window handle and stays
        /// IntPtr.Zero if no handler sets it.
        /// </summary>
        public event EventHandler<AddValueChangedArgs> GetWindowHandle;
        public List<object> GetSelectedEntities()
        {
            // Returns the live list, which picking adds to; SetSelectedEntities replaces it, so a
            // list fetched earlier misses later changes.
            return Entities;
        }

        /// <summary>
        /// Returns the current list object. RequestLayerSelection and SetSelectedLayers both
        /// replace it, so a list fetched earlier does not see later changes.
        /// </summary>
        public List<string> GetSelectedLayers()
        {
            return Layers;
        }

        public bool RequestLayerSelection()
        {
            AddValueChangedArgs args = new AddValueChangedArgs(IntPtr.Zero);

            GetWindowHandle.Invoke(this, args);

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // StartUserInteraction on the window handle lets the user pick in the drawing while
            // that window steps aside, and disposing it at the end of the using block returns
            // control to the window.
            using (doc.Editor.StartUserInteraction((IntPtr)args.NewValue))
            {
                if (MiteroUtils.SelectMultipleCurves(doc, out List<ObjectId> ids))
                {
                    using (Transaction tr = doc.Database.TransactionManager.StartTransaction())
                    {
                        try
                        {
                            MiteroUtils.LayersFromEntities(tr, ids, out List<string> layers);
                            Layers.AddRange(layers);
                            // New layers are appended to the old ones and duplicates are dropped,
                            // so picking layers A and B and then B and C gives A, B and C.
                            Layers = Layers.Distinct().ToList();
                        }
                        finally
                        {
                            tr.Commit();
                        }
                    }


                }
            }
            // Returns true when any layer is stored, including layers from earlier calls, even
            // when this pick found nothing.
            return Layers.Count > 0;
        }

        public bool RequestSelectEntities()
        {
            AddValueChangedArgs args = new AddValueChangedArgs(IntPtr.Zero);

            GetWindowHandle.Invoke(this, args);

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            using (doc.Editor.StartUserInteraction((IntPtr)args.NewValue))
            {
                if (MiteroUtils.SelectMultipleCurves(doc, out List<ObjectId> ids))
                {
                    foreach (ObjectId id in ids)
                    {
                        if (!Entities.Contains(id))
                        {
                            Entities.Add(id);
                        }
                    }
                }
            }
            return Entities.Count > 0;
        }

        public void SetSelectedLayers(List<string> layers)
        {
            // Replaces the selection rather than adding to it, and because of the Distinct copy
            // the caller's list object is not kept.
            Layers = layers;
            Layers = Layers.Distinct().ToList();
        }

        public void SetSelectedEntities(List<object> entities)
        {
            // Unlike SetSelectedLayers, this adds to the current entities and then drops
            // duplicates.
            Entities.AddRange(entities);
            Entities = Entities.Distinct().ToList();
        }

        /// <summary>
        /// Clears only the entities, leaves the layers as they are, and always returns true.
        /// </summary>
        public bool ClearSelectedEntities()
        {
            Entities.Clear();
            return true;
        }
    }

    internal class MiteroClashAxlesTracesData : MiteroBaseClashData, IClashAxlesTracesContext
    {
        public MiteroClashAxlesTracesData()
        {

        }
    }

    internal class MiteroClashEnvelopData : MiteroBaseClashData, IClashEnvelopContext
    {
        public MiteroClashEnvelopData()
        {

        }
    }

    internal class MiteroClashEnvelopSafetyData : MiteroBaseClashData, IClashEnvelopSafetyContext
    {
        public MiteroClashEnvelopSafetyData()
        {

        }
    }


}
