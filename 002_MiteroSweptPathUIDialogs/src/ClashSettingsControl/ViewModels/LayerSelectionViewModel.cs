/*
 * Lists every layer from the settings service as a LayerModelView child, checks those the
 * IClashTypeContext reports as selected, and keeps the three-state AllLayersChecked in step with
 * the children. Picking from the drawing hides all dialogs, asks the context, adds the layers it
 * returns to the selection and shows the dialogs again. Confirming writes the checked names back
 * to the context through Save.
 */
using Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ModelViews;
using Mitero.UIContext.IDialogs;
using Mitero.WPF;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Utilities;
using System;
using System.Linq;
using System.Windows;
using Mitero.Shared;

namespace Mitero.SweptPathUI.Dialogs.ClashSettingsControl.ViewModels
{
    internal class LayerSelectionViewModel : ModelViewBase<IClashTypeContext, LayerModelView>
    {
        /// <summary>
        /// True when every layer is checked, false when none is, null when mixed.
        /// </summary>
        public bool? AllLayersChecked
        {
            get => GetValue<bool?>();
            set => SetValue(value);
        }

        public MiteroCommand RequestSelectLayersCommand { get; set; }

        public MiteroCommand SetAllLayersSelectedCommand { get; set; }

        public override void Init(IClashTypeContext dataModel)
        {
            base.Init(dataModel);

            // ParentModelView is set in the initializer because the IsSelected assignment below
            // calls back into this view model.
            var LayerModelViews = SweptPathUIGlobals.SweptSettingsService.GetLayers()
                .Select(X => new LayerModelView { ContextData = X, ParentModelView = this }).ToList();

            var options = dataModel.GetSelectedLayers();

            foreach (var item in LayerModelViews)
            {
                // Matching is by exact name, so selected names missing from the service's list are
                // not shown and are dropped at the next Save.
                item.IsSelected = options.Contains(item.ContextData);
                Children.Add(item);
            }

            UpdateState();

            RequestSelectLayersCommand = new MiteroCommand(RequestSelectLayers, Statics.ADDFROMDRAWING, Glyphs.ClipboardTextMultiple, (x) => true);
            SetAllLayersSelectedCommand = new MiteroCommand(SetAllLayersSelected, "Is Selected", Glyphs.Chevron, (x) => true);

        }
        public void RequestSelectLayers(object x)
        {
            try
            {
                // Dialogs are hidden for the pick, and the finally block shows them again after a
                // cancel or an error too.
                MiteroStyleGlobals.Msgservice.HideAllDialogs();

                if (ContextData.RequestLayerSelection())
                {
                    var options = ContextData.GetSelectedLayers();
                    if (options != null && options.Count > 0)
                    {

                        // Returned layers are only added: layers checked earlier stay checked, and
                        // a null or empty result changes nothing.
                        foreach (var item in Children)
                        {
                            if (options.Contains(item.ContextData))
                            {
                                item.IsSelected = true;
                            }
                        }

                        UpdateState();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, string.Empty, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                MiteroStyleGlobals.Msgservice.ShowAllDialogs();
            }


        }

        public override void Save()
        {
            // Keeps the children's order, so the context receives the checked names in service
            // order.
            var selectedLayers = Children
           .Where(x => x.IsSelected == true)
           .Select(x => x.ContextData)
           .ToList();

            ContextData.SetSelectedLayers(selectedLayers);
        }
        public void SetAllLayersSelected(object x)
        {
            try
            {
                // A null parameter counts as false and unchecks every layer; any non-bool value
                // leaves the selection as it is.
                if ((x ?? false) is bool value)
                {
                    foreach (var item in Children)
                    {
                        item.IsSelected = value;
                    }
                }

                UpdateState();
            }
            catch (Exception)
            {
            }
        }
        public void UpdateState()
        {
            // With 3 layers and 2 checked the result is null; with no children both All calls
            // return true, so the result is true.
            AllLayersChecked = Children.All(X => X.IsSelected) ? true : Children.All(X => !X.IsSelected) ? false : (bool?)null;
        }
        /// <summary>
        /// Save runs only after base.ConfirmDialog returns; if that throws, the context keeps its
        /// earlier layers.
        /// </summary>
        protected override void ConfirmDialog(object x)
        {
            base.ConfirmDialog(x);
            Save();
        }
    }
}
