/*
 * Drives the vehicle information dialog in two modes. In edit mode the libraries come from the
 * combination being edited and vlib is looked up only on confirm. In create mode the libraries
 * come from a library view, where the user can add libraries and copy a template combination into
 * the chosen library. Libraries created and template copies made while the dialog is open are
 * tracked, so that CloseDialog can undo them on cancel. ConfirmDialog checks title uniqueness
 * against the library service, saves the combination into SelectedLibrary, and replaces every view
 * model in vlib that has the same id with a freshly built one.
 */
using Mitero.SweptPathUI.VehicleLibraryControl.ViewModels;
using Mitero.Shared;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.WPF.Helpers.Commons;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.SweptPathUI;
using System;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Mitero.WPF;
using Mitero.WPF.Services;

namespace Mitero.SweptPathUI.Dialogs.VehicleInformationControl
{
    internal class VehicleInformationViewModel : ModelViewBase
    {
        #region Variables

        /// <summary>
        /// Set only by the create-mode constructor; in edit mode it stays null until ConfirmDialog
        /// resolves it from the combination's parent view model.
        /// </summary>
        private VehicleLibraryViewModel vlib;
        /// <summary>
        /// Libraries added through CreateNewLibrary, which are removed again if the dialog is
        /// cancelled.
        /// </summary>
        List<LibraryModelView> createdLibs = new List<LibraryModelView>();
        /// <summary>
        /// Template copies made by SelectVehicleTemplate; it holds at most one, because each new
        /// copy first clears the previous one.
        /// </summary>
        List<CombinationUnitModelView> duplicatedCombs = new List<CombinationUnitModelView>();

        #endregion

        #region Properties

        public ObservableCollection<LibraryModelView> TemplateLibraries { get; set; } = new ObservableCollection<LibraryModelView>();

        #endregion

        #region Contructors

        /// <summary>
        /// Edit mode: the combination's own library list and selected library seed the dialog, and
        /// the lists used for undo stay empty.
        /// </summary>
        public VehicleInformationViewModel(CombinationUnitModelView combinationUnit)
        {
            this.Title = Statics.VEHICLEINFORMATION;
            EditMode = true;

            foreach (LibraryModelView libraryModel in combinationUnit.LibraryModels)
            {
                this.TemplateLibraries.Add(libraryModel);
            }

            SelectedLibrary = combinationUnit.SelectedLibrary;
            SelectedCombination = combinationUnit;
            Init();

        }
        /// <summary>
        /// Create mode: the template libraries are the library view's libraries that are not built
        /// in, with commands for adding a library and picking a template.
        /// </summary>
        public VehicleInformationViewModel(VehicleLibraryViewModel vlib)
        {
            this.Title = Statics.CREATENEWVEHICLE;
            this.vlib = vlib;
            CreateNewLibraryCommand = new MiteroCommand(CreateNewLibrary, ToolTip: "Add new Library", Glyph: Glyphs.AddLibraryInLibrary, Validate: (x) => true);
            SelectVehicleTemplateCommand = new MiteroCommand(SelectVehicleTemplate, ToolTip: "Select Vehicle template", Glyph: Glyphs.AddLibraryInLibrary, Validate: (x) => true);

            LibraryModelView LastSelected = null;
            foreach (var item in vlib.Children.Where(x => !x.IsBuiltInLibrary))
            {
                // Each library's children are rebuilt from vlib.CombinationModels by matching
                // LibraryId, so every listed library shows exactly the combinations vlib holds for
                // it.
                item.Children.Clear();
                foreach (var y in vlib.CombinationModels.Where(x=>x.LibraryId == item.Id))
                {
                    item.Children.Add(y);
                }
                this.TemplateLibraries.Add(item);
                // While nothing is selected, SelectedLibrary follows LastSelected, which stays
                // null until a checked library is met. Example: with libraries unchecked A,
                // checked B and checked C, B is selected and the check is skipped for C.
                if (this.SelectedLibrary == null)
                {
                    LastSelected = item.IsChecked ? item : LastSelected;
                    SelectedLibrary = LastSelected;
                }
            }

            // With no checked library the first template library is used, or null when there are
            // none.
            if (this.SelectedLibrary == null)
            {
                this.SelectedLibrary = LastSelected = TemplateLibraries.FirstOrDefault();
            }

            Init();

        }

        #endregion

        #region Commands


        /// <summary>
        /// Both constructors call this to turn the inherited close command into a Cancel button.
        /// </summary>
        private void Init()
        {
            this.CloseDialogCommand.IsCancel = true;
            this.CloseDialogCommand.Title = Statics.CANCEL;
        }

        #endregion

        #region Bindable Properties

        public MiteroCommand CreateNewLibraryCommand { get; set; }

        public bool EditMode
        {
            get { return GetValue<bool>(); }
            set { SetValue(value); }
        }

        public CombinationUnitModelView SelectedCombination
        {
            get { return GetValue<CombinationUnitModelView>(); }
            set
            {
                // Every non-null combination is prepared for editing before it is stored.
                value?.PrepareForEdit(false);
                SetValue(value);
            }
        }

        public LibraryModelView SelectedLibrary
        {
            get { return GetValue<LibraryModelView>(); }
            set { SetValue(value); }
        }

        public CombinationUnitModelView SelectedTemplate
        {
            get { return GetValue<CombinationUnitModelView>(); }
            set { SetValue(value); }
        }

        public MiteroCommand SelectVehicleTemplateCommand { get; set; }

        public void CreateNewLibrary(object x)
        {
            try
            {
               
                // A null result adds nothing; any exception is shown as a warning instead of
                // propagating.
                LibraryModelView libraryModel = this.vlib.AddNewLibrary(false, true);
                if (libraryModel != null)
                {
                    this.TemplateLibraries.Add(libraryModel);
                    // Tracking the library here lets CloseDialog remove it from its context and
                    // from vlib on cancel.
                    createdLibs.Add(libraryModel);
                    SelectedLibrary = libraryModel;
                }
               
            }
            catch (Exception e)
            {
                MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, this.Title, e.Message, MessageType.Warning);
            }
        }

        public override void Save()
        {
        }

        public override bool Validate()
        {
            if (!base.Validate())
                return false;
            if (SelectedCombination == null)
            {
                MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, this.Title, "Please select a combination first", MessageType.Warning);
                return false;
            }
             

            // Checks every library in the service, not only the selected one. Within a single
            // library, a title that occurs twice, or once under a different id, fails. Example:
            // "Truck" with ids 4 and 9, where the selection has id 4, is rejected.
            foreach (var lib in SweptPathUIGlobals.LibService.GetLibraries())
            {
               var combs = SweptPathUIGlobals.LibService.GetCombinations(lib.Id);
                if(combs.Where(o=>o.Title.Equals(SelectedCombination.Title)).Count()>1 || combs.Any(o => o.Title.Equals(SelectedCombination.Title) && o.Id!= SelectedCombination.Id))
                {
                    MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.DUPLICATION, Statics.COMBINATIONWITHTHESAMENAMEALREADYEXISTS);

                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Overriden Events

        /// <summary>
        /// Removes the copies the template picker made from the library service, the library view
        /// and every template library.
        /// </summary>
        private void RemoveDuplicatedCombinations()
        {
            foreach (var combmv in duplicatedCombs)
            {
                combmv.ContextData.Remove();
                vlib.CombinationModels.Remove(vlib.CombinationModels.FirstOrDefault(o => o.Id == combmv.Id));
                foreach (var lib in TemplateLibraries)
                {
                    lib.Children.Remove(combmv);
                }
            }
            duplicatedCombs.Clear();
        }

        protected override void CloseDialog(object x)
        {
            // Only an explicit true skips the rollback; null, false or a non-bool parameter all
            // count as a cancel. With true nothing happens here, not even the base close.
            if (!(x as bool?).GetValueOrDefault())
            {
                // In edit mode both undo lists are empty, so the loops below never touch the null
                // vlib.
                SelectedCombination?.ContextData.CloseDialogCommand();

                RemoveDuplicatedCombinations();
                foreach (var item in createdLibs)
                {
                    item.ContextData.Remove();
                    item.IsChecked = false;
                    vlib.Children.Remove(item);
                }
                base.CloseDialog(x);
            }

        }

        protected override void ConfirmDialog(object x)
        {
            if (!Validate())
                return;

            foreach (VehicleUnitModelView vehicleUnit in SelectedCombination.Children)
            {
                vehicleUnit.Save();
            }

            // The old library is captured before being overwritten so that edit mode can detach
            // the combination from the library it was in.
            var previousLibrary = SelectedCombination.SelectedLibrary;
            SelectedCombination.SelectedLibrary = SelectedLibrary;
            SelectedCombination.Save();
            CombinationUnitModelView combinationToReplace = SelectedCombination;

   
            // Only edit mode reaches this with vlib null.
            if (vlib == null)
            { 
                this.vlib = combinationToReplace.GetParentViewModel<VehicleLibraryViewModel>(); 
            }
            // ToList takes a snapshot before removal, so removing from CombinationModels does not
            // disturb the enumeration. Every view model with the saved id is dropped.
            foreach (CombinationUnitModelView c in (from o in vlib.CombinationModels where o.Id == combinationToReplace.Id select o).ToList())
            {
                if (c != null)
                {
                    vlib.CombinationModels.Remove(c);
                }
                // Removal falls back to the current library when the combination had no previous
                // one.
                if (EditMode)
                {
                    (previousLibrary ?? SelectedLibrary).Children.Remove(c);
                }
            }
            // A new view model is built from the saved context data and replaces the removed ones
            // in vlib and, in edit mode, in the library's children.
            CombinationUnitModelView combinationModel = ModelViewHelper.ToModelView<CombinationUnitModelView>(combinationToReplace.ContextData, combinationToReplace.ParentModelView);
            combinationModel.SelectedLibrary = SelectedLibrary;
            SelectedCombination = combinationModel;
            if (EditMode)
            {
                SelectedLibrary.Children.Add(combinationModel);
            }

            vlib.AddCombinationUnit(combinationModel);

            this.vlib.SelectedCombinationUnit = combinationModel;
            base.ConfirmDialog(x);
            // The window handle is cleared after the base confirm has run.
            this.WindowHandle = IntPtr.Zero;
        }


        private void SelectVehicleTemplate(object obj)
        {
            if (SelectedLibrary == null)
            {
                MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, this.Title, "Please select a library first", MessageType.Warning);
                return;
            }
            // The picker runs on the library context this dialog came from, made view-only for the
            // pick and given back its own state, selection included, afterwards.
            var context = vlib.ContextData;
            var (isViewOnly, canDuplicate, selected) = (context.IsViewOnly, context.CanDuplicate, context.SelectedCombinationUnit);
            (context.IsViewOnly, context.CanDuplicate) = (true, false);
            VehicleLibraryDialog vlibkobi = new VehicleLibraryDialog(SweptPathUIGlobals.LibService, context);
            
            // Only libraries with the same metric setting as the target library stay in the
            // picker, so the template matches its unit system.
            foreach (var item in vlibkobi.ViewModel.Children.ToList())
            {
                if (item.IsMetric != SelectedLibrary.IsMetric)
                {
                    vlibkobi.ViewModel.Children.Remove(item);
                }

            }

            // The target library itself is hidden from the picker.
            vlibkobi.ViewModel.Children.Remove(vlibkobi.ViewModel.Children.First(x => x.Id == SelectedLibrary.Id));

            if (this.SelectedCombination != null)
            {
               // The current combination is preselected in the picker and its library is checked
               // so that it shows as open.
               vlibkobi.ViewModel.SelectedCombinationUnit = vlibkobi.ViewModel.CombinationModels.First(o => o.Id == SelectedCombination.Id);
            }
            if (vlibkobi.ViewModel.SelectedCombinationUnit != null)
            {
                vlibkobi.ViewModel.SelectedCombinationUnit.SelectedLibrary.IsChecked = true;
            }

            // The global template id is switched for the picker and restored afterwards, also
            // when an exception occurs.
            ulong initialSelectedTempId = SweptPathUIGlobals.SweptSettings.SelectedTemplateId;
            try
            {
            // The picker uses the first settings template whose metric setting matches the target
            // library.
            SweptPathUIGlobals.SweptSettings.SelectedTemplateId = SweptPathUIGlobals.SweptSettings.GetTemplates().First(x => x.IsMetric == SelectedLibrary.IsMetric).Id;
            if (MiteroStyleGlobals.Msgservice.ShowWindow(IntPtr.Zero, vlibkobi).GetValueOrDefault())
            {
                var selectedverTemp = (vlibkobi.DataContext as VehicleLibraryViewModel).SelectedCombinationUnit;
                // Picking the template that is already selected again does nothing.
                if (selectedverTemp.Id != SelectedTemplate?.Id)
                {
                    this.SelectedTemplate = selectedverTemp;
                    // The template is parented to this view model only for the
                    // DuplicateCombination call and then given back its original parent.
                    var bkTemParent = (this.SelectedTemplate as CombinationUnitModelView).ParentModelView;
                    (this.SelectedTemplate as CombinationUnitModelView).ParentModelView = this;
                    var list = SweptPathUIGlobals.LibService.GetLibrary(this.SelectedTemplate.LibraryId);

                    var duplicatedId = vlib.DuplicateCombination(this.SelectedTemplate);
                    (this.SelectedTemplate as CombinationUnitModelView).ParentModelView = bkTemParent;
                    // A zero id means no copy was made, and the earlier copy stays. Otherwise the
                    // earlier copy is discarded and the new one is moved into SelectedLibrary,
                    // tracked for cancel, and selected.
                    if (duplicatedId != 0)
                    {
                        RemoveDuplicatedCombinations();
                        var dupCombContext = SweptPathUIGlobals.LibService.GetCombination(duplicatedId);
                        dupCombContext.LibraryId = SelectedLibrary.Id;
                        var vlibViewModel = ModelViewHelper.ToModelView<CombinationUnitModelView>(dupCombContext, SelectedLibrary);
                        duplicatedCombs.Add(vlibViewModel);
                        SelectedLibrary.Children.Add(vlibViewModel);
                        SelectedCombination = SelectedLibrary.Children.First(x => x.Id == duplicatedId);
                    }

                }
            }
            }
            finally
            {
                // Runs whether or not the picker succeeds, so the global template id and the
                // context's view-only, duplicate and selection state are always restored.
                SweptPathUIGlobals.SweptSettings.SelectedTemplateId = initialSelectedTempId;
                (context.IsViewOnly, context.CanDuplicate, context.SelectedCombinationUnit) = (isViewOnly, canDuplicate, selected);
            }
        }
        #endregion
    }
}
