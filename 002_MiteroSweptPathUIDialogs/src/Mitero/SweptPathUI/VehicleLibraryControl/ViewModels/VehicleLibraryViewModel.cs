/*
 * Backs a vehicle library dialog. Libraries from the shared library service become child library
 * views, and the combinations of every library are flattened into one list. That list's default
 * collection view is filtered by which libraries are checked and by the search text. Init must run
 * before the list, the filter and the row commands exist: it loads libraries, builds library
 * commands, gets the collection view, applies the filter and then adjusts commands for view-only
 * mode. Drive, guided drive and vertical clearance first reconcile template units, confirm the
 * dialog and then hand the combination to the context. Selecting a combination rebuilds a scaled
 * side-view preview, and duplication copies a combination with its vehicle, trailers and settings
 * into an editable library of matching units.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Xml.Serialization;
using Mitero.SweptPathUI.Dialogs.LibraryInfoControl;
using Mitero.SweptPathUI.Dialogs.SettingsControls.PathSettings.ModelViews;
using Mitero.SweptPathUI.Dialogs.VehicleInformationControl;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF;
using Mitero.WPF.Assets;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Services;
using Statics = Mitero.Shared.Statics;
using System.Linq.Expressions;
using System.Windows.Shapes;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.CustomMessageControl;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl;
using Mitero.UIContext.Enums;
using Mitero.Shared;

namespace Mitero.SweptPathUI.VehicleLibraryControl.ViewModels
{
    /// <summary>
    /// Library views live in the base Children collection while their combinations live in
    /// CombinationModels, so AddLibraryToModel and DeleteLibrary each update both.
    /// </summary>
    internal class VehicleLibraryViewModel : ModelViewBase<IVehicleLibraryContext, LibraryModelView>
    {
        /// <summary>
        /// Default view over CombinationModels, obtained in Init; while it is null,
        /// FilterCombinations does nothing.
        /// </summary>
        private ICollectionView _combinationColView;

        /// <summary>
        /// Unlike the other commands, this one goes through the base GetValue/SetValue store, and
        /// FillContextCommands assigns it.
        /// </summary>
        public MiteroCommand AddNewLibraryCommand
        {
            get => GetValue<MiteroCommand>(); 
            set => SetValue(value);

        }

        public MiteroCommand CreateVehicleCommand { get;set; }

        public MiteroCommand OpenClashSettingsCommand { get;set; }

        /// <summary>
        /// Holds the combinations of all loaded libraries, not only the checked ones; FilterVehicle
        /// decides through the collection view which rows show.
        /// </summary>
        public ObservableCollection<CombinationUnitModelView> CombinationModels { get; set; } = [];

        public ObservableCollection<string> CustomOrderedColumns { get; set; } = ["Length", "Width", "MSA", "Units"];

        public List<MiteroCommand> LibraryContextCommands { get; set; } = [];

        public ObservableCollection<MiteroCommand> RowContextCommands { get; set; } = [];

        /// <summary>
        /// Fixed preview size; LoadCombinationImages fits and positions the drawing within these
        /// 627 by 258 units.
        /// </summary>
        public double CanvasHeight { get => 258; }

        public double CanvasWidth { get => 627; }

        public DrawingBrush CombinedDrawing { get => GetValue<DrawingBrush>(); set => SetValue(value); }

        /// <summary>
        /// Every assignment reinstalls the filter on the combination view, which makes the list
        /// re-evaluate each row against the new text.
        /// </summary>
        public string SearchText
        {
            get => GetValue<string>();
            set
            {
                SetValue(value);
                FilterCombinations(value);
            }
        }

        public DrawingBrush SelectedCombinationImage { get => GetValue<DrawingBrush>(); set => SetValue(value); }

        public ObservableCollection<Rectangle> SelectedCombinationImages { get; set; } = [];

        /// <summary>
        /// Setting null only stores null; the context's selection and the preview images keep their
        /// previous values. A non-null value is pushed to the context and the preview is rebuilt.
        /// </summary>
        public CombinationUnitModelView SelectedCombinationUnit
        {
            get => GetValue<CombinationUnitModelView>();
            set
            {
                SetValue(value);
                if(value != null)
                {
                    ContextData.SelectedCombinationUnit = value?.ContextData;
                    LoadCombinationImages();
                }
                
            }
        }

        internal MiteroCommand DeleteCombinationCommand { get; set; }

        internal MiteroCommand DriveCommand { get; set; }

        internal MiteroCommand DuplicateCommand { get; set; }

        internal MiteroCommand GuidedDriveCommand { get; set; }

        internal MiteroCommand VerticalClearanceCommand { get; set; }

        #region Constructors
        /// <summary>
        /// Does nothing at runtime, so callers must supply the real context through Init; in the
        /// designer a dummy context is loaded instead.
        /// </summary>
        internal VehicleLibraryViewModel()
        {
            //to view the layout in design mode with data
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                ContextData = new DummyVehicleLibraryContext();
                Init(ContextData);

                // Checking the first dummy library lets its combinations pass the filter, so the
                // designer shows rows.
                Children.First().IsChecked = true;
                
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// On a confirmed info dialog the library is added to the service, its view and
        /// combinations are loaded, and the view is returned. On any other result (false or null)
        /// the library id is removed from the service and null is returned. isMetric picks the
        /// units of the blank library, and forceType is handed to the dialog.
        /// </summary>
        public LibraryModelView AddNewLibrary(bool isMetric, bool forceType)
        {
            ILibrary lib = SweptPathUIGlobals.LibService.GetNewLibrary(isMetric);
            LibraryInfoDialog lc = new(lib, forceType);

            if (MiteroStyleGlobals.Msgservice.ShowWindow(this, lc) ?? false)
            {
                SweptPathUIGlobals.LibService.AddLibrary(lib);
                return AddLibraryToModel(lib);
            }
            else
            {
                SweptPathUIGlobals.LibService.RemoveLibrary(lib.Id);
            }
            return null;
        }

        /// <summary>
        /// Row commands are built before the row is added, so a row never appears in the list
        /// without its menu.
        /// </summary>
        public void AddCombinationUnit(CombinationUnitModelView combv)
        {
            FillCombinationContextCommands(combv);
            CombinationModels.Add(combv);
        }

        public void CreateVehicle(object x)
        {
            try
            {
                // The handle is cleared while the vehicle information dialog is shown and put back
                // once ShowWindow returns.
                IntPtr ptr = WindowHandle;
                WindowHandle = IntPtr.Zero;
                var res = new VehicleInformationDialog(this);

                MiteroStyleGlobals.Msgservice.ShowWindow(this, res);
                WindowHandle = ptr;
            }
            catch (Exception e)
            {
               
            }
            
        }

        /// <summary>
        /// Returns the id of the copy, or 0 when the user declines to create a target library or
        /// cancels its creation. A combination in an editable library is copied into that same
        /// library. One in a built-in library goes to the first editable library with the same
        /// units: a metric built-in combination goes to the first custom metric library, and if
        /// none exists the user is asked to create one.
        /// </summary>
        public ulong DuplicateCombination(CombinationUnitModelView combUnitModel)
        {
            var libModel = SweptPathUIGlobals.LibService.GetLibrary(combUnitModel.LibraryId);
            var libv = Children.First(o => o.Id == combUnitModel.LibraryId);

            if (libModel.IsBuiltInLibrary)
            {
                //duplicate to custom library
                //look for custom libraries with the same units
                libv = Children.FirstOrDefault(o => !o.IsBuiltInLibrary && o.IsMetric == libModel.IsMetric);
                if (libv == null)
                {
                    // The custom library placeholder in the info text is replaced by the metric or
                    // imperial custom library name matching the source units.
                    string message = $"{Statics.INFO_Duplicate.Replace(Statics.CUSTOMLIBRARY, libModel.IsMetric ? Statics.CUSTOMMETRICLIBRARY : Statics.CUSTOMIMPERIALLIBRARY)}";
                    var res = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, 
                                                                    Statics.INFORMATION,
                                                                    message,
                                                                    [Statics.CREATE, Statics.CANCEL],
                                                                    MessageType.Warning);
                    // Any answer other than Cancel goes on to create the library.
                    if (res == Statics.CANCEL) return 0;

                    // forceType is false here while the toolbar command passes true; the units
                    // follow the source library.
                    libv = AddNewLibrary(libModel.IsMetric, false);
                    if (libv == null) return 0;
                }             
            }
           
            var comb = DuplicateCombination(combUnitModel, libv.Id);
            // The new row is built under the target library view, which may differ from the source
            // library.
            CombinationUnitModelView newcomb = comb.ToModelView<CombinationUnitModelView>(libv);

            // When the caller is the vehicle information view, only the data is created and its id
            // returned. Otherwise the target library is checked so the copy passes the filter, and
            // the row is added and opened for editing.
            if(combUnitModel.ParentModelView is not VehicleInformationViewModel)
            {
                libv.IsChecked = true;
                newcomb.SelectedLibrary = libv;
                AddCombinationUnit(newcomb);
                // Edit reads its row from a DataContext, so a bare FrameworkElement is made to
                // carry the new row.
                Edit(new FrameworkElement { DataContext = newcomb });
            }
            return comb.Id;
        }

        public override void Save()
        {
            ContextData.ConfirmDialogCommand();
        }

        /// <summary>
        /// Units are checked only in view-only mode, where the dialog selects a vehicle; in edit
        /// mode validation always passes.
        /// </summary>
        public override bool Validate()
        {
            if( ContextData.IsViewOnly && !VerifyTemplate() )
                return false;

            return true;
        }

        /// <summary>
        /// The context is told first, then the base closes the dialog.
        /// </summary>
        protected override void CloseDialog(object x)
        {
            ContextData.CloseDialogCommand();
            base.CloseDialog(x);
        }

        /// <summary>
        /// Nothing is saved or closed when validation fails; a passing check saves through the
        /// context before the base confirm runs.
        /// </summary>
        protected override void ConfirmDialog(object x)
        {
            if (Validate())
            {
                Save();
                base.ConfirmDialog(null);
            }
        }

        protected override void FillContextCommands()
        {
            // The toolbar command always creates an imperial library (isMetric false) with
            // forceType true.
            AddNewLibraryCommand = new MiteroCommand(x => AddNewLibrary(false, true), Statics.ADDNEWLIBRARY, Glyphs.New, x => true);
            CreateVehicleCommand = new MiteroCommand(CreateVehicle, Statics.CREATEVEHICLE, default(Glyphs), x => true);
        }

        private void DeleteCombination(object x)
        {
            // Acts only when the argument is an element whose DataContext is a combination row;
            // anything else is ignored.
            if (((x as FrameworkElement)?.DataContext is CombinationUnitModelView combUnitModel) )
            {
                var cm = SweptPathUIGlobals.LibService.GetLibrary(combUnitModel.ContextData.LibraryId);
                // Combinations of built-in libraries cannot be deleted; the user is told so and
                // nothing changes.
                if (cm.IsBuiltInLibrary)
                {
                    MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.INFORMATION, Statics.INFO_LIBRARYEDIT, MessageType.Warning);
                    return;
                }

                var res = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, Statics.CONFIRMREMOVECOMBINATION,[Statics.YES, Statics.NO], MessageType.QUESTION);
                if (res == Statics.YES)
                {
                    // Removes the combination of the row the command came from.
                    SweptPathUIGlobals.LibService.RemoveCombination(combUnitModel.ContextData.Id);
                    CombinationModels.Remove(combUnitModel);
                }
                
            }
        }

        /// <summary>
        /// The argument must be a FrameworkElement whose DataContext is a library view. On Yes,
        /// each of the library's rows is removed from the list, disposed and its data removed. The
        /// library is then removed from the service, its child views are cleared, its view is
        /// dropped and the filter is reapplied.
        /// </summary>
        private void DeleteLibrary(object obj)
        {
            var lim = ((FrameworkElement)obj).DataContext as LibraryModelView;
            var res = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.WARNING, Statics.CONFIRMREMOVELIBRARY, [Statics.YES, Statics.NO], MessageType.QUESTION);

            if (res == Statics.YES)
            {
                // ToList takes a snapshot, because removing from CombinationModels while
                // enumerating a Where query over it would throw.
                var unitsTobeDeleted = CombinationModels.Where(o => o.LibraryId == lim.Id).ToList();
                foreach (var m in unitsTobeDeleted)
                {
                    CombinationModels.Remove(m);
                    m.Dispose();
                    m.ContextData.Remove();
                }

                SweptPathUIGlobals.LibService.RemoveLibrary(lim.ContextData);           
                lim.Children.Clear();
                Children.Remove(lim);
                FilterCombinations(SearchText);
            }
        }

        /// <summary>
        /// The template check looks at SelectedCombinationUnit, not at the row passed in. After it
        /// passes, the dialog is confirmed, which validates and saves. The row's combination, or
        /// null if the argument carries none, then goes to the context.
        /// </summary>
        private void Drive(object x)
        {
            if (!VerifyTemplate()) return;
            ConfirmDialog(null);
            var comb = ((x as FrameworkElement)?.DataContext as CombinationUnitModelView)?.ContextData;
            ContextData.Drive(comb);
        }
        
        private void Duplicate(object x)
        {
            // Arguments that do not carry a combination row are ignored.
            if ((x as FrameworkElement)?.DataContext is not CombinationUnitModelView combUnitModel) return;
            DuplicateCombination(combUnitModel);
        }

        /// <summary>
        /// Clones the combination and prefixes its title with the selected template's duplicate
        /// prefix, so prefix P and title T give P followed by T. The clone is registered in the
        /// target library before its Id is copied into the new vehicle and trailers. Each unit's
        /// settings are duplicated and saved, the unit is cloned and linked to the combination and
        /// its new settings, and all new settings go to the final UpdateCombination call.
        /// </summary>
        private ICombinationUnit DuplicateCombination(CombinationUnitModelView combUnitModel, ulong libraryId)
        {
            var combUnit = combUnitModel.ContextData;
            var loco = combUnitModel.LocoMotiveModel.ContextData;
            // The first child is skipped as the locomotive; the remaining vehicle unit views
            // supply the trailers in their current order.
            var trails = combUnitModel.Children.Skip(1).OfType<VehicleUnitModelView>().Select(o => o.TrailerModel.ContextData).ToList();

            var newCombUnit = combUnit.Clone<ICombinationUnit>();
            newCombUnit.Title = SweptPathUIGlobals
                .SweptSettings
                .GetTemplate(SweptPathUIGlobals.SweptSettings.SelectedTemplateId)
                .DuplicateCombinationPrefix + newCombUnit.Title;

            SweptPathUIGlobals.LibService.AddCombination(newCombUnit, libraryId);

            var newSettings = new List<ISettingsContextModel>();

            //locomotive
            var lmSettings = new SettingsContextModel(loco.GetSettings());
            // Duplicate and Save run before Settings.Id is read for the new vehicle.
            lmSettings.Duplicate();
            lmSettings.Save();
            var newVehicle = loco.Clone<IVehicle>();

            lmSettings.VehicleUnit = newVehicle;
            newSettings.Add(lmSettings);
            // For the locomotive, links run both ways: the vehicle names its combination and the
            // combination names its locomotive. The trailers below only get the combination and
            // settings ids.
            newVehicle.CombinationUnitId = newCombUnit.Id;
            newCombUnit.LocoMotiveId = newVehicle.Id;
            newVehicle.SettingsId = lmSettings.Settings.Id;

            SweptPathUIGlobals.LibService.AddVehicle(newVehicle);

            foreach (var t in trails)
            {
                //trailer
                var trSettings = new SettingsContextModel(t.GetSettings());
                trSettings.Duplicate();
                trSettings.Save();
                newSettings.Add(trSettings);
                var newTrailer = t.Clone<ITrailer>();

                trSettings.VehicleUnit = newTrailer;

                newTrailer.CombinationUnitId = newCombUnit.Id;
                newTrailer.SettingsId = trSettings.Settings.Id;
                SweptPathUIGlobals.LibService.AddTrailer(newTrailer);
            }

            // The update uses the library id stored on the new combination rather than the
            // libraryId argument, together with every duplicated settings model.
            SweptPathUIGlobals.LibService.UpdateCombination(newCombUnit, newCombUnit.LibraryId, [.. newSettings]);

            return newCombUnit;
        }

        /// <summary>
        /// Opens the row's editor, then raises a change for SelectedCombinationUnit so bindings
        /// that read the selection refresh. The argument must carry a combination row in its
        /// DataContext.
        /// </summary>
        private void Edit(object x)
        {
            ((x as FrameworkElement)?.DataContext as CombinationUnitModelView).UIEdit();
            Notify(nameof(SelectedCombinationUnit));
        }

        /// <summary>
        /// The dialog edits a clone, so cancelling leaves the shown library and its data unchanged.
        /// </summary>
        private void EditLibrary(object obj)
        {
            var lib = ((FrameworkElement)obj).DataContext as LibraryModelView;
            var cloneData = lib.ContextData.Clone<ILibrary>();
            // The copy keeps the library's id, so the name check skips the library being edited.
            cloneData.Id = lib.ContextData.Id;
            var clone = cloneData.ToModelView<LibraryModelView>(this);

            EditLibraryModel(lib, clone);
        }

        /// <summary>
        /// On OK the edited data gets the original id back, is written to the service and is
        /// reloaded into the original view. Each combination row re-announces LibraryName and the
        /// library view re-announces every property. FillLibraries then rebuilds all library and
        /// combination views from the service.
        /// </summary>
        private void EditLibraryModel(LibraryModelView originalLibModel, LibraryModelView clonedLibModel)
        {
            var lc = new LibraryInfoDialog(clonedLibModel, false);

            if (MiteroStyleGlobals.Msgservice.ShowWindow(this, lc) ?? false)
            {
                clonedLibModel.ContextData.Id = originalLibModel.ContextData.Id;
                SweptPathUIGlobals.LibService.UpdateLibrary(clonedLibModel.ContextData);

                originalLibModel.Init(clonedLibModel.ContextData);
                foreach (var itm in CombinationModels)
                    itm.Notify(nameof(itm.LibraryName));
                originalLibModel.NotifyAllProperties();
                FillLibraries();
            }
            
        }

        /// <summary>
        /// In view-only mode the confirm and close buttons read Select and Cancel, and the
        /// add-library and create-vehicle commands are hidden. These commands must already exist,
        /// so Init calls this last.
        /// </summary>
        private void FillCombinationsContextCommands()
        {
            if (ContextData.IsViewOnly)
            {
                ConfirmDialogCommand.Title = Statics.SELECT;
                CloseDialogCommand.Title = Statics.CANCEL;
                AddNewLibraryCommand.IsVisible = false;
                CreateVehicleCommand.IsVisible = false;
            }
        }

        private void FillCombinationContextCommands(CombinationUnitModelView comb)
        {
            // Cleared first, so calling again for a row replaces its commands rather than adding
            // duplicates.
            comb.ContextCommands.Clear();

            // Edit and View run the same Edit handler; only the title differs, following
            // UpdateName.
            if (UpdateName(comb) == Statics.EDIT)
            {
                MiteroCommand editCommand = new(Edit, Statics.EDIT, Glyphs.Edit);
                comb.ContextCommands.Add(editCommand);
            }
            else
            {
                MiteroCommand editCommand = new(Edit, Statics.VIEW, Glyphs.Edit);
                comb.ContextCommands.Add(editCommand);
            }

            // In view-only mode a row gets only its Edit or View command. Otherwise five more
            // follow in the order duplicate, drive, vertical clearance, guided drive, delete.
            // Duplicate is enabled only while the context reports CanDuplicate.
            if (!ContextData.IsViewOnly)
            {
                MiteroCommand driveCommand = new(Drive, Statics.DRIVE, ResourceValues.BitmapImages.Drive, x => true);
                MiteroCommand duplicateCommand = new(Duplicate, Statics.DUPLICATE, Glyphs.Copy, x => ContextData.CanDuplicate);
                MiteroCommand verticalCommand = new(VerticalClearance, Statics.VERTICALCLEARANCE, ResourceValues.BitmapImages.VerticalAnalysis, x => true);
                MiteroCommand guidedDriveCommand = new(GuidedDrive, Statics.GUIDEDDRIVE, ResourceValues.BitmapImages.GuidedDrive, x => true);
                MiteroCommand deleteCommand = new(DeleteCombination, Statics.DELETE, Glyphs.Delete, x => true);

                comb.ContextCommands.Add(duplicateCommand);
                comb.ContextCommands.Add(driveCommand);
                comb.ContextCommands.Add(verticalCommand);
                comb.ContextCommands.Add(guidedDriveCommand);
                comb.ContextCommands.Add(deleteCommand);
            }
        }

        private void FillLibraryContextCommands()
        {
            // Rebuilt from scratch, so repeated calls do not stack entries.
            LibraryContextCommands.Clear();
            LibraryContextCommands.Add(new MiteroCommand(EditLibrary, Statics.EDIT, Glyphs.Edit));
            LibraryContextCommands.Add(new MiteroCommand(DeleteLibrary, Statics.DELETE, Glyphs.Delete));
        }

        /// <summary>
        /// Same sequence as Drive: the units check uses the current selection, the dialog is
        /// confirmed, then the row's combination goes to the context's guided drive.
        /// </summary>
        private void GuidedDrive(object x)
        {
            if (!VerifyTemplate()) return;
            ConfirmDialog(null);
            var comb = ((x as FrameworkElement)?.DataContext as CombinationUnitModelView)?.ContextData;
            ContextData.GuidedDrive(comb);
        }

        /// <summary>
        /// Returns View when the dialog is view-only, the combination is built in, or its parent
        /// library is built in. Otherwise it returns Edit, and an empty string for null. The parent
        /// is cast directly, so it must be a LibraryModelView.
        /// </summary>
        private string UpdateName(CombinationUnitModelView vehicle)
        {
            if (vehicle != null)
            {
                if (ContextData.IsViewOnly ||
                vehicle.IsBuiltIn ||
                ((LibraryModelView)vehicle.ParentModelView).IsBuiltInLibrary)
                    return Statics.VIEW;
                return (Statics.EDIT);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Ensures template units match library units
        /// </summary>
        /// <returns></returns>
        private bool VerifyTemplate()
        {
            // Compares the units of the selected combination's library with the current template.
            // With a metric library and an imperial template, the user is offered the metric
            // templates with the first one preselected.
            var template = SweptPathUIGlobals.SweptSettings.GetTemplate(SweptPathUIGlobals.SweptSettings.SelectedTemplateId);
            if (SelectedCombinationUnit.SelectedLibrary.ContextData.IsMetric != template.IsMetric)
            {
                SelectTemplateDialog st = new();
                foreach (var templ in SweptPathUIGlobals.SweptSettings.GetTemplates().Where(o => o.IsMetric == SelectedCombinationUnit.SelectedLibrary.IsMetric)
                                                                                     .Select(o => o.ToModelView<SweptTemplateModelView>(this)))
                    st.Templates.Add(templ);

                st.SelectedTemplate = st.Templates.First();

                var res = MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle,
                                                                Statics.WARNING,
                                                                Statics.VEHICLELIBRARYUNITSANDTEMPLATESETTINGSUNITSDONOTMATCH,
                                                                [Statics.OK, Statics.CANCEL],
                                                                 MessageType.QUESTION, st);
                // Cancel keeps the current template and stops the calling action.
                if (res == Statics.CANCEL) return false;

                if (st.SelectedTemplate == null)
                {
                    MiteroStyleGlobals.Msgservice.AlertUser(WindowHandle, Statics.SELECTATEMPLATE, Statics.PLEASESELECTATEMPLATETOPROCEED, MessageType.Warning);
                    return false;
                }

                // The chosen template becomes the selected one and the settings are saved at once,
                // so later actions use matching units.
                SweptPathUIGlobals.SweptSettings.SelectedTemplateId = st.SelectedTemplate.Id;
                SweptPathUIGlobals.SweptSettingsService.Save();
            }
            return true;
        }
        /// <summary>
        /// Same sequence as Drive, ending in the context's vertical clearance call.
        /// </summary>
        private void VerticalClearance(object x)
        {
            if (!VerifyTemplate()) return;

            ConfirmDialog(null);
            var comb = ((x as FrameworkElement)?.DataContext as CombinationUnitModelView)?.ContextData;
            ContextData.VerticalClearance(comb);
        }
        #endregion 

        #region Overrides
        /// <summary>
        /// Unhooks the handler from the libraries currently in Children before base cleanup.
        /// </summary>
        public override void Dispose()
        {
            foreach (var lib in Children)
                lib.PropertyChanged -= Lib_PropertyChanged;
            
            base.Dispose();
        }

        /// <summary>
        /// base.Init must come first, because FillLibraries sets SelectedCombinationUnit, whose
        /// setter writes to ContextData. The collection view is taken after the combinations are
        /// loaded, and the filter is installed on it. The view-only adjustments come last because
        /// they change existing commands.
        /// </summary>
        public override void Init(IVehicleLibraryContext context)
        {
            base.Init(context);
            FillLibraries();
            FillLibraryContextCommands();
            Title = context.IsViewOnly ? Statics.SELECTVEHICLE : Statics.VEHICLELIBRARY;
            _combinationColView = CollectionViewSource.GetDefaultView(CombinationModels);
            FilterCombinations(SearchText);
            FillCombinationsContextCommands();
        }
        #endregion

        #region Helpers
        internal void FilterCombinations(string text)
        {
            // Assigning Filter makes the view re-evaluate every row with FilterVehicle, which
            // reads SearchText. This is the refresh point after checks, search edits and
            // deletions.
            if (_combinationColView != null)
            {
                _combinationColView.Filter = new Predicate<object>(FilterVehicle);
            }
        }

        /// <summary>
        /// Converts library to librarymodelview and loads combinations inside
        /// </summary>
        /// <param name="lib"></param>
        /// <returns></returns>
        private LibraryModelView AddLibraryToModel(ILibrary lib)
        {
            var libv = ModelViewHelper.ToModelView<LibraryModelView>(lib, this);
            Children.Add(libv);
            var combs = SweptPathUIGlobals.LibService.GetCombinations(lib.Id);

            foreach (ICombinationUnit comb in combs)
            {
                CombinationUnitModelView combv = ModelViewHelper.ToModelView<CombinationUnitModelView>(comb, libv);
                AddCombinationUnit(combv);
            }
            // Toggling IsChecked on the library then reapplies the filter; Dispose removes this
            // handler.
            libv.PropertyChanged += Lib_PropertyChanged;
            return libv;
        }

        private void FillLibraries()
        {
            // Rebuilds both collections from the service. If no library view comes back checked,
            // the first built-in library is checked.
            var libraries = SweptPathUIGlobals.LibService.GetLibraries();
            var comb = SelectedCombinationUnit?.Id;
            Children.Clear();
            CombinationModels.Clear();

            //fill the combination libraries first then add the checked
            foreach (ILibrary lib in libraries)
            {
                AddLibraryToModel(lib);
            }

            var checkedlib = Children.FirstOrDefault(o => o.IsChecked);
            if (checkedlib == null)
            {
                checkedlib = Children.FirstOrDefault(o => o.ContextData.IsBuiltInLibrary);
                checkedlib.IsChecked = true;
            }

            // The selection becomes the combination whose locomotive is the default vehicle in the
            // settings. Failing that it is the first combination of the checked library, and
            // otherwise null.
            SelectedCombinationUnit = CombinationModels.FirstOrDefault(o => o.ContextData.LocoMotiveId == SweptPathUIGlobals.SweptSettings.DefaultVehicleId) ??
                                      CombinationModels.FirstOrDefault(o => o.LibraryId == checkedlib.Id);
        }

        /// <summary>
        /// A row passes only when some library is checked, its own library is loaded and checked,
        /// and either the search is empty or a filter key contains the trimmed search text,
        /// ignoring case. For example "  bus " becomes "bus" and matches a key such as "Double
        /// Decker Bus". Null keys count as empty, and keys are filled on first use.
        /// </summary>
        private bool FilterVehicle(object obj)
        {
            var iModel = (CombinationUnitModelView)obj;
            if ((iModel == null)) return false;

            if (!Children.Any(o => o.IsChecked))
                return false;

            if (Children.FirstOrDefault(o => o.Id == iModel.ContextData.LibraryId) == null)
                return false;

            if (!Children.FirstOrDefault(o => o.Id == iModel.ContextData.LibraryId).IsChecked)
                return false;

            if (string.IsNullOrEmpty(SearchText)) return true;
            if (!iModel.FilterKeys.Any()) iModel.FillFilter();
     
            return (iModel != null) && iModel.FilterKeys.Any(o => (o ?? "").IndexOf(SearchText.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>
        /// Returns the height used to scale a unit's side view, matching vehicle and trailer type
        /// names by string equality; unknown types give 0. LoadCombinationImages reads the value as
        /// millimetres, so Bus 381 becomes 381 × 96 / 25.4 = 1440 units.
        /// </summary>
        private double GetVehicleHeight(string vehicleType)
        {
            if (vehicleType == VehicleTypeName.ArticulatedBus)
                return 313;

            if (vehicleType == VehicleTypeName.Bus)
                return 381;

            if (vehicleType == VehicleTypeName.CamperVan)
                return 270;

            if (vehicleType == VehicleTypeName.Crossover)
                return 171;

            if (vehicleType == VehicleTypeName.DoubleDeckerBus)
                return 440;

            if (vehicleType == VehicleTypeName.FIRETRUCKLARGE)
                return 400;

            if (vehicleType == VehicleTypeName.FireTruckSmall)
                return 365;

            if (vehicleType == VehicleTypeName.Forklift)
                return 211;

            if (vehicleType == VehicleTypeName.GarbageTruckLarge)
                return 435;

            if (vehicleType == VehicleTypeName.GarbageTruckSmall)
                return 420;

            if (vehicleType == VehicleTypeName.Micro)
                return 156;

            if (vehicleType == VehicleTypeName.PassengerCar)
                return 145;

            if (vehicleType == VehicleTypeName.SemitrailerTruck)
                return 396;

            if (vehicleType == VehicleTypeName.Tractor)
                return 297;

            if (vehicleType == VehicleTypeName.TruckLarge)
                return 347;

            if (vehicleType == VehicleTypeName.TruckMedium)
                return 298;

            if (vehicleType == VehicleTypeName.TruckMini)
                return 200;

            if (vehicleType == VehicleTypeName.Van)
                return 252;

            if (vehicleType == VehicleTypeName.VanMini)
                return 178;

            if (vehicleType == TrailerTypeName.ArticulatedTrailer)
                return 343;

            if (vehicleType == TrailerTypeName.ArticulatedTrailerMiddle)
                return 315;

            if (vehicleType == TrailerTypeName.BasicTrailer)
                return 225;

            if (vehicleType == TrailerTypeName.DrawbarTrailer)
                return 113;

            if (vehicleType == TrailerTypeName.SemiTrailer)
                return 415;

            return 0;
        }

        private void Lib_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked changes matter; other library property changes leave the filter
            // alone.
            if (e.PropertyName == nameof(LibraryModelView.IsChecked))
                FilterCombinations(SearchText);
        }

        private void LoadCombinationImages()
        {
            // Rebuilds the single preview rectangle for the selected combination. Each unit's side
            // view is scaled to its height and laid out left to right with bottoms aligned, then
            // the group is fitted and placed in the canvas.
            SelectedCombinationImages.Clear();

            if (SelectedCombinationUnit != null)
            {
                // ensures at least 2 units are created
                if (SelectedCombinationUnit.Children.Count() < 2)
                {
                    SelectedCombinationUnit.PrepareForEdit();
                }
                DrawingBrush combineddrawing = new();
                // Create a DrawingGroup that contains the children
                DrawingGroup combinedBrushGroup = new();
                combineddrawing.Drawing = combinedBrushGroup;

                var units = SelectedCombinationUnit.Children.ToList();

                List<DrawingBrush> unitBrushes = [];
                for (int i = 0; i < units.Count; i++)
                {
                    var unit = units.ElementAt(i);
                    double height = 0;
                    height = GetVehicleHeight(unit.GetUnitType());
                    height *= 1;

                    // Cloned so the transforms set below do not alter the brush the helper
                    // returns; units without a side view are skipped.
                    DrawingBrush unitImage = VehicleUnitHelper.GetVehicleSideView(unit.GetUnitType())?.Clone();
                 
                    if (unitImage != null)
                    {
                        // For a Bus drawing 720 units tall, scale = 1440 / 720 = 2, so each unit
                        // is sized by its own height regardless of how it was drawn.
                        double scale = (height * 96/25.4) / unitImage.Drawing.Bounds.Height;
                        unitImage.Transform = new ScaleTransform(scale, scale);
                        unitBrushes.Add(unitImage);
                    }
                }

                //reverse the order of images so the locomotive appears on the right side of the canvas
                unitBrushes.Reverse();

                // After the reversal the first brush is the last unit of the combination; its
                // bottom is the baseline every other unit is aligned to.
                var first = unitBrushes[0];
                double x = 0;
                var initialBottom = first.Transform.TransformBounds(first.Drawing.Bounds).Bottom;

                //arrange the units from left to right
                foreach (DrawingBrush brush in unitBrushes)
                {
                    Rect bounds = brush.Transform.TransformBounds(brush.Drawing.Bounds);
                    // The bottom offset makes each unit's bottom meet the baseline, and OffsetX
                    // moves its left edge to the running x. With widths 300 and 500, the units
                    // start at 0 and 300 and the row spans 800.
                    var bottom = initialBottom - bounds.Bottom;

                    Matrix boundstrans = brush.Transform?.Value ?? new();
                    boundstrans.OffsetX = x - bounds.X;
                    boundstrans.OffsetY = bottom;

                    ((DrawingGroup)brush.Drawing).Transform = new MatrixTransform(boundstrans);
                    combinedBrushGroup.Children.Add(brush.Drawing);

                    x += bounds.Width;
                }

                double ho = 1;
                // ho is the smaller of two fits: the width into the canvas minus 40 (20 per side),
                // and the height into three quarters of the canvas. For a row 1174 by 300, (627 −
                // 40) / 1174 = 0.5 and 193.5 / 300 = 0.645, so ho = 0.5.
                ho = (CanvasWidth - 40) / combinedBrushGroup.Bounds.Width;
                ho = Math.Min(ho, CanvasHeight * 3 / 4 / combinedBrushGroup.Bounds.Height);

                Matrix translate = new();

                translate.Scale(ho, ho);
                // Center the drawing in the viewport.
                translate.OffsetX = CanvasWidth / 2.0 - combinedBrushGroup.Bounds.Width / 2 * ho;
                // Continuing that example, OffsetX = 313.5 − 587 × 0.5 = 20. The bottom lands at
                // 258 × 3.5 / 4 = 225.75, so OffsetY = 225.75 − 150 = 75.75.
                translate.OffsetY = CanvasHeight * 3.5 / 4 - combinedBrushGroup.Bounds.Height * ho;

                // The rectangle is sized to the combined drawing and moved by the scale and
                // offsets through its RenderTransform.
                SelectedCombinationImages.Add(new Rectangle
                {
                    Fill = combineddrawing,
                    Width = combineddrawing.Drawing.Bounds.Width,
                    Height = combineddrawing.Drawing.Bounds.Height,
                    RenderTransform = new MatrixTransform(translate)
                });

            }
        }
        #endregion
    }
}
