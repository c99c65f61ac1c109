/*
 * Simulates the clash-type context shared by the envelope, envelope-safety and axle-traces
 * variants. It keeps a layer list and an entity list, both seeded with a random 0–4 leading layer
 * names from the settings service. The request methods show an OK/No alert in place of a
 * drawing-engine pick, and any answer but OK counts as cancel.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.WPF;
using Mitero.WPF.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.Dummies
{
    internal abstract class DummyBaseClashData : DummyContextBase, IClashTypeContext

    {
        /// <summary>
        /// Holds layer names cast to object, standing for picked drawing entities.
        /// </summary>
        private List<object> Entities = new List<object>();
        private List<string> Layers = new List<string>();


        public DummyBaseClashData()
        {

            // random.Next(5) yields 0 to 4, so a context may start with no layers; Take returns
            // fewer if the service has fewer.
            Layers = SweptPathUIGlobals.SweptSettingsService.GetLayers().Take(random.Next(5)).ToList();
            Entities = SweptPathUIGlobals.SweptSettingsService.GetLayers()
                .Take(random
                .Next(5)).Cast<object>().ToList(); ;
        }

        public bool IsActive { get; set; }

        public ulong ClashGroupContextId { get; set; }

        public event EventHandler<AddValueChangedArgs>? GetWindowHandle;

        public bool ClearSelectedEntities()
        {
            Entities.Clear();
            return true;
        }

        public List<object> GetSelectedEntities()
        {
            // Returns the stored list itself, so a caller's changes alter this context's entities.
            return Entities;
        }
        public List<string> GetSelectedLayers()
        {

            return Layers;
        }

        /// <summary>
        /// Returns true only when the user presses OK, so the view model re-reads the layers only
        /// then.
        /// </summary>
        public bool RequestLayerSelection()
        {
            if (MiteroStyleGlobals.Msgservice.AlertUser(Application.Current.MainWindow.Handle(), $"Request layers from {GetType().Name}", "this is a simulation that the user is using Cad Drawing engine, hitting No will simulate a cancel state, otherwise it is returns selected elements", [Statics.OK, Statics.NO]) != Statics.OK)
                return false;

            // A confirmed request draws a fresh random subset, replacing whatever
            // SetSelectedLayers stored.
            Layers = SweptPathUIGlobals.SweptSettingsService.GetLayers().Take(random.Next(5)).ToList();


            return true;
        }

        public bool RequestSelectEntities()
        {

            // Only reports the answer; the entity list is left unchanged.
            return MiteroStyleGlobals.Msgservice.AlertUser(Application.Current.MainWindow.Handle(), $"Request Entities from {GetType().Name}", "this is a simulation that the user is using Cad Drawing engine, hitting No will simulate a cancel state, otherwise it is returns selected elements", [Statics.OK, Statics.NO]) == Statics.OK;
        }
        public void SetSelectedLayers(List<string> layers)
        {
            // Keeps the caller's list reference, so later edits to that list show up here.
            Layers = layers;
        }
    }
}
