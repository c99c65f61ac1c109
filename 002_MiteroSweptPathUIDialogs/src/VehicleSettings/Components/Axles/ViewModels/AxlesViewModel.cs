/*
 * Shared base for the front and rear axle lists. It keeps one child model view per axle in
 * Children, fills them from axle data, numbers their titles and saves them. Once Init has run,
 * Children_CollectionChanged wires each added axle to Axle_PropertyChanged, unwires removed ones,
 * renumbers the titles and invokes the OnAxleUpdated callback, which subclasses replace.
 * DeleteAxle removes an axle through the library service, then from Children and the context data,
 * and notifies the parent settings view.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleSettings.ViewModels;
using Mitero.UIContext.IModels;
using Mitero.WPF;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers.Attributes;
using Mitero.WPF.Helpers.Commons;

namespace Mitero.SweptPathUI.Dialogs.VehicleSettings.Components.Axles.ViewModels
{
    internal abstract class AxlesViewModel<X, T> : SetModelViewBase<X, T>
        where X : SettingsContextModel
        where T : ModelViewBase
    {
        /// <summary>
        /// A no-op by default so it can be invoked unconditionally after axle changes;
        /// RearAxlesViewModel replaces it in its Init.
        /// </summary>
        protected Action OnAxleUpdated = () => { };

        public T SelectedAxle
        {
            get => GetValue<T>(nameof(SelectedAxle));
            set => SetValue(value, nameof(SelectedAxle));
        }

        /// <summary>
        /// Update vehicle Image based on input string
        /// </summary>
        /// <param name="x">Input can be wheel track(WheelTrack)/tyre width(TyreWith)/tyre diameter(TyreDiameter), etc. of vehicle</param>
        public override void ChangeImage(object x)
        {
            try
            {
                // The dimension name is compared with the Statics constants; any other value, null
                // included, clears the image.
                var dimStr = x?.ToString();

                if (dimStr == Statics.WHEELTRACK)
                {
                    DrawImageOne = DrawingBrushs.db_VehicleRearAxle;
                }
                else if (dimStr == Statics.TYREWIDTH)
                {
                    DrawImageOne = DrawingBrushs.TYERWIDTH;
                }
                else if (dimStr == Statics.TYREDIAMETER)
                {
                    DrawImageOne = DrawingBrushs.TYERDIAMETER;
                }
                else if (dimStr == Statics.OFFSETFROMPREVIOUSAXLE)
                {
                    DrawImageOne = DrawingBrushs.OFFSETFROMPREVIOUSAXLE;
                }
                else
                {
                    DrawImageOne = null;
                }
            }
            catch (Exception)
            { 
                    
            }
        }

        public override void Dispose()
        {
            // Detaches each axle from both handlers so the disposed list no longer reacts to or
            // forwards axle changes.
            foreach (var item in Children)
            {
                item.PropertyChanged -= Axle_PropertyChanged;
                item.PropertyChanged -= ParentSettingsModelView.SettingsDataModelView_PropertyChanged; ;
            }

            Children.CollectionChanged -= Children_CollectionChanged;

            base.Dispose();
        }

        /// <summary>
        /// Used to fill the children options(Tab) of the Axles menu
        /// </summary>
        /// <param name="iChild">Axle interface</param>
        public virtual void FillChildren(IEnumerable<IAxleData> iChild)
        {
            // Reuses children by position: a data item whose index already has a child
            // re-initializes that child through Init, and one past the end is converted with
            // ToModelView and appended. For example, 3 data items and 2 children give two Init
            // calls and one Add. Children past the last data item are not touched.
            for (int ichildIndex = 0; ichildIndex < iChild.Count(); ichildIndex++)
            {
                IAxleData child = iChild.ElementAt(ichildIndex);

                // Child at index not available
                var modelChild = Children.ElementAtOrDefault(ichildIndex);
                // Only the first data item is flagged primary, so the flag follows list order.
                child.IsPrimary = ichildIndex == 0;

                if (modelChild is null)
                {
                    // Add new child
                    T item = child.ToModelView<T>(this);
                    Children.Add(item);
                }
                else if (this is FrontAxlesViewModel)
                {
                    (modelChild as FrontAxlesModelView).Init((IFrontAxlesData)child);
                }
                else
                {
                    (modelChild as RearAxlesModelView).Init((IRearAxlesData)child);
                }
            }

            // Selects the first axle only when none is selected yet, so a reload keeps the current
            // selection.
            SelectedAxle ??= Children.ElementAtOrDefault(0);
        }

        public override void Init(X dataModel)
        {
            base.Init(dataModel);
            // Subscribed after base.Init, so children that FillChildren adds later are wired to
            // Axle_PropertyChanged and titled.
            Children.CollectionChanged += Children_CollectionChanged;
        }

        public override void Save()
        {
            foreach (var axlesModelView in Children)
            {
                axlesModelView.Save();
            }
        }

        internal void DeleteAxle(T axleModelView)
        {
            var index = Children.IndexOf(axleModelView);

            // A deleted axle that was selected hands the selection to the axle just before it in
            // the list.
            if (axleModelView == SelectedAxle)
            {
                SelectedAxle = Children.ElementAt(index - 1);
            }

            // A rear list uses RemoveRearAxle; a front list uses RemoveFrontAxle.
            if (this is RearAxlesViewModel
                ? SweptPathUIGlobals.LibService.RemoveRearAxle(axleModelView.Id)
                : SweptPathUIGlobals.LibService.RemoveFrontAxle(axleModelView.Id))
            {
                // Local removal happens only when the library service reports success; the cast
                // yields null for the other axle kind, so only the matching context list is given
                // this axle's data.
                Children.Remove(axleModelView);

                // Context Data Removed
                ContextData.RearAxleData.Remove((axleModelView as RearAxlesModelView)?.ContextData);
                ContextData.FrontAxleData?.Remove((axleModelView as FrontAxlesModelView)?.ContextData);
            }

            // Titles, the parent notification and the callback run whether or not the service
            // removed the axle.
            UpdateAxleTitles();
            ParentSettingsModelView.SettingsDataModelView_PropertyChanged(axleModelView, new PropertyChangedEventArgs("NewAxle"));
            OnAxleUpdated();
        }

        /// <summary>
        /// Handle property changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Axle_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ;
        }

        private void Children_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove change subscriptions; other actions still renumber titles and
            // invoke the callback.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (T item in e.NewItems)
                {
                    item.PropertyChanged += Axle_PropertyChanged;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (T item in e.OldItems)
                {
                    item.PropertyChanged -= Axle_PropertyChanged;
                }
            }

            UpdateAxleTitles();
            OnAxleUpdated();
        }

        private void UpdateAxleTitles()
        {
            for (int i = 0; i < Children.Count; i++)
            {
                // Numbers from 1 with at least two digits: index 0 gives "01", and index 11 gives
                // "12".
                Children.ElementAt(i).Title = Statics.AXLE + " " + (i + 1).ToString("0#");
            }
        }
    }
}
