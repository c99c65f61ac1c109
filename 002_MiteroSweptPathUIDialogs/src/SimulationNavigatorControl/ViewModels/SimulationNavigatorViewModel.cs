/*
 * Drives the simulation navigator tree from an ISimulationNavigatorContext. The root's children
 * are SweptPathGroupModel groups, and each group holds SweptPathModel rows. The constructor sets
 * the global library service, calls Init to fill the tree, then subscribes to five context events;
 * Dispose unsubscribes the same five. Menu commands receive a FrameworkElement whose DataContext
 * is the SweptPathModel to act on, and most of them forward to that path's ISweptPath. Context
 * events find the row by GroupId, then Id, and update, add, remove, hide or select it; Refresh
 * rebuilds the whole tree.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.Events;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using Mitero.WPF;
using Mitero.WPF.Assets.Fonts;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers.Commons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.ViewModels
{
    internal class SimulationNavigatorViewModel : ModelViewBase<ISimulationNavigatorContext, SweptPathGroupModel>
    {
        public override void Save() { }

        public List<MiteroCommand> SimulationCommands { get; set; } = new();

        public SimulationNavigatorViewModel(ISimulationNavigatorContext simulationContext, ILibraryService libService) : base()
        {
            // Set before Init, so it is in place while the tree is built; Delete calls it, and
            // OpenVehicleInfo swaps it for a while.
            SweptPathUIGlobals.LibService = libService;
            // Title and Id are read from ContextData on the next lines, so Init has to run before
            // them.
            Init(simulationContext);
            this.Title = ContextData.Title;
            this.Id = ContextData.Id;
            // Subscribed only after the first fill; Dispose removes each of these handlers again.
            simulationContext.ReadDeletedChanged += SimulationContext_ReadDeletedChanged;
            simulationContext.ReadHideChanged += SimulationContext_ReadHideChanged;
            simulationContext.ReadSelectedChanged += SimulationContext_ReadSelectedChanged;
            simulationContext.AddSweptPathChanged += SimulationContext_AddSweptPathChanged;
            simulationContext.RefreshChanged += SimulationContext_RefreshChanged;
        }


        #region ViewModel Section
        /// <summary>
        /// For WPF Designer use only
        /// </summary>
        internal SimulationNavigatorViewModel() : this(new Dummies.DummySimulationContext(), SweptPathUIGlobals.LibService)
        {
        }
        #endregion
        public override void Dispose()
        {
            this.ContextData.ReadDeletedChanged -= SimulationContext_ReadDeletedChanged;
            this.ContextData.ReadHideChanged -= SimulationContext_ReadHideChanged;
            this.ContextData.ReadSelectedChanged -= SimulationContext_ReadSelectedChanged;
            this.ContextData.AddSweptPathChanged -= SimulationContext_AddSweptPathChanged;
            this.ContextData.RefreshChanged -= SimulationContext_RefreshChanged;
            base.Dispose();
        }
        public override void Init(ISimulationNavigatorContext dataModel)
        {
            // Each Init clears Children and rebuilds them, so the tree always matches the context
            // just given.
            base.Init(dataModel);
            FillSweptPaths();
        }

        public void ShowClashDetection(object x)
        {
            // Any exception, including one from a DataContext that is not a SweptPathModel, is
            // caught and dropped; the row's own method does the toggling.
            try
            {
                if (x is FrameworkElement element)
                {
                    (element.DataContext as SweptPathModel).ShowClashDetection(x);
                }
            }
            catch (Exception ex)
            {
            }
        }

        protected override void CloseDialog(object x)
        {
            // The context is told first; if that throws, the message is shown and base.CloseDialog
            // is not reached, so the dialog stays open.
            try
            {
                ContextData.CloseDialogCommand();
                base.CloseDialog(x);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        protected override void FillContextCommands()
        {
            // This shared menu is copied by every SweptPathModel in SetParentViewModel, so order
            // matters: the entry titled HIDE is swapped for a per-row command, and the clash
            // command is inserted at index 6. Counting from 0, that puts it after Animation (5)
            // and before Continue simulation. The untitled no-op commands sit at 3 and 10.
            ContextCommands.Add(new MiteroCommand(x => ZoomToSimulation(x), Statics.ZOOM_SIMULATION, Glyphs.Zoom));
            ContextCommands.Add(new MiteroCommand(x => Select(x), Statics.SELECT, Glyphs.Visible));
            ContextCommands.Add(new MiteroCommand(x => Hide(x), Statics.HIDE, Glyphs.Hide));
            ContextCommands.Add(new MiteroCommand(x => { }));
            ContextCommands.Add(new MiteroCommand(x => OpenVehicleInfo(x), Statics.VEHICLEINFORMATIONSENTENCE, Glyphs.Car));
            ContextCommands.Add(new MiteroCommand(x => AnimationControl(x), Statics.ANIMATION, Glyphs.Animation));
            ContextCommands.Add(new MiteroCommand(x => ContinueSimulation(x), Statics.CONTINUE_SIMULATION, Glyphs.ArrowBoldLeftToRight));
            ContextCommands.Add(new MiteroCommand(x => CreateVehicleReport(x), Statics.VEHICLEREPORTS, BitmapImages.VerticalReport));
            ContextCommands.Add(new MiteroCommand(x => CreateGraph(x), Statics.CREATE_GRAPH, Glyphs.Chart));
            ContextCommands.Add(new MiteroCommand(x => ZoomToGraph(x), Statics.ZOOM_GRAPH, Glyphs.Zoom));

            ContextCommands.Add(new MiteroCommand(x => { }));
            ContextCommands.Add(new MiteroCommand(x => Rename(x), Statics.RENAME, Glyphs.Edit));
            ContextCommands.Add(new MiteroCommand(x => Delete(x), Statics.DELETE, Glyphs.Bin));
        }


        /// <summary>
        /// The global library service is swapped for the path's own combination settings while the
        /// dialog is open, then restored, also when an exception is thrown.
        /// </summary>
        public void OpenVehicleInfo(object x)
        {
            try
            {
                if (x is FrameworkElement element)
                {
                    var swpath = element.DataContext as SweptPathModel;
                    // A null result means no settings for this path, and nothing is shown.
                    var settings = swpath.ContextData.GetCombinationSettings();
                    if (settings != null)
                    {
                        var originalLibService = SweptPathUIGlobals.LibService;
                        SweptPathUIGlobals.LibService = settings;
                        try
                        {
                        // Uses the last combination of the last library in the path's settings; an
                        // empty list throws and is handled by the catch.
                        var cu = settings.GetCombinations(settings.GetLibraries().Last().Id).Last().ToModelView<Dialogs.VehicleLibraryControl.ModelViews.CombinationUnitModelView>(this);
                        // The unit is prepared and marked built-in before the dialog is built from
                        // it, while the swapped service is still active.
                        cu.PrepareForEdit(false);
                        cu.IsBuiltIn = true;
                        var vehicleInfo = new Dialogs.VehicleInformationControl.VehicleInformationDialog(cu);
                        MiteroStyleGlobals.Msgservice.ShowWindow(this, vehicleInfo);
                        }
                        finally
                        {
                        SweptPathUIGlobals.LibService = originalLibService;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void AnimationControl(object x)
        {
            if (x is FrameworkElement element)
            {
                // Unlike the other forwarding commands, the path is handed to the navigator
                // context instead of acting on itself.
                var swath = (element.DataContext as SweptPathModel).ContextData;
                ContextData.RunAnimationControl(swath);
            }
        }
        private void ContinueSimulation(object x)
        {
            if (x is FrameworkElement element)
            {
                (element.DataContext as SweptPathModel).ContextData.ContinueSimulation();
            }
        }
        private void CreateGraph(object x)
        {
            if (x is FrameworkElement element)
            {
                (element.DataContext as SweptPathModel).ContextData.CreateGraph();
            }
        }
        private void CreateVehicleReport(object x)
        {
            if (x is FrameworkElement element)
            {
                (element.DataContext as SweptPathModel).ContextData.CreateVehicleReport();
            }
        }
        private void Delete(object x)
        {
            if (x is FrameworkElement element)
            {
                // Removal runs in three steps in order: the path deletes itself, the library
                // service deletes its record by Id, then the row is removed from the group
                // matching its GroupId. First throws if no group has that Id. ReadDeletedChanged
                // checks for a missing row, so a row already removed here is not removed twice.
                var swpath = element.DataContext as SweptPathModel;
                var sweptPath = swpath.ContextData;
                sweptPath.Delete();
                SweptPathUIGlobals.LibService.DeleteSweptPath(sweptPath.Id);
                Children
                    .First(o => o.Id == sweptPath.GroupId)
                    .Children
                    .Remove(swpath);
            }
        }
        private void Hide(object x)
        {
            if (x is FrameworkElement element)
            {
                (element.DataContext as SweptPathModel).Hide();
            }
        }

        private void Rename(object x)
        {
            if (x is FrameworkElement element)
            {
                var swpath = element.DataContext as SweptPathModel;
                // The current title is offered as the default answer.
                var rslt = MiteroStyleGlobals.Msgservice.AskForInput(WindowHandle, Statics.RENAMEPATH, Statics.ENTERNEWNAME, swpath.Title, new[] { Statics.OK, Statics.CANCEL });
                // A failed result or empty text leaves the name as it was; otherwise both the row
                // Title and the stored path title are updated.
                if (!rslt.IsFailed)
                {
                    var shortCut = rslt.Model?.ToString();
                    if (!string.IsNullOrEmpty(shortCut))
                    {
                        swpath.Title = shortCut;
                        swpath.ContextData.UpdatePathTitle(shortCut);
                    }
                }
            }
        }
        private void Select(object x)
        {
            if (x is FrameworkElement element)
            {
                (element.DataContext as SweptPathModel).ContextData.Select();
            }
        }
        private void ZoomToGraph(object x)
        {
            if (x is FrameworkElement element)
            {
                (element.DataContext as SweptPathModel).ContextData.ZoomToGraph();
            }
        }
        private void ZoomToSimulation(object x)
        {
            if (x is FrameworkElement element)
            {
                (element.DataContext as SweptPathModel).ContextData.ZoomToSimulation();
            }
        }
        #region Events
        private void FillSweptPaths()
        {
            // Full rebuild: old group and row models are dropped, not reused.
            Children.Clear();
            // Groups are sorted by Title; rows inside a group keep the order the group returns.
            var swPaths = ContextData.GetSweptPaths()
            .OrderBy(o => o.Title)
            .Select(o => o.ToModelView<SweptPathGroupModel>(this)).ToList();
            foreach (var mvPath in swPaths)
            {
                mvPath.ContextCommands = null;
                // Rows are created with their group as parent, so each SweptPathModel builds its
                // menu from this navigator's commands.
                var items = mvPath.ContextData.GetSweptPaths().Select(o => o.ToModelView<SweptPathModel>(mvPath)).ToList();
                mvPath.AddItems(items, Token);
                // Any is false for an empty group, so a group without paths starts hidden;
                // otherwise it is visible if at least one row is.
                mvPath.IsVisible = mvPath.Children.Any(o => o.IsVisible);
            }
            // Groups are attached to the root only after their own rows are filled.
            AddItems(swPaths, Token);


        }


        private void SimulationContext_AddSweptPathChanged(object sender, AddValueChangedArgs e)
        {
            var sweptPath = e.NewValue as ISweptPath;
            // Only existing groups are searched; a GroupId that matches no group makes First
            // throw. The lookups run on the raising thread, and only the tree change is marshalled
            // through Dispatcher.Invoke.
            var group = Children.First(o => o.Id == sweptPath.GroupId);
            var existing = group.Children.FirstOrDefault(o => o.Id == sweptPath.Id);
            Dispatcher.Invoke(() =>
            {
                if (existing != null)
                {
                    // A row with the same Id is re-initialised and re-parented in place, not added
                    // a second time.
                    existing.Init(sweptPath);
                    existing.SetParentViewModel(group);
                }
                else
                {
                    var swPath = sweptPath.ToModelView<SweptPathModel>(group);
                    group.Children.Add(swPath);
                }
            });

        }

        private void SimulationContext_ReadDeletedChanged(object sender, BoolValueChangedArgs e)
        {
            // ElementId carries the ISweptPath itself, not an id.
            var sweptPath = e.ElementId as ISweptPath;
            var group = Children.First(o => o.Id == sweptPath.GroupId);
            var mvswept = group.Children.FirstOrDefault(o => o.Id == sweptPath.Id);
            if (mvswept != null)
            {
                Dispatcher.Invoke(() =>
                {
                    // Returning Remove's bool makes the lambda a Func, which selects the generic
                    // Invoke overload.
                    return group.Children.Remove(mvswept);
                });
            }
        }

        private void SimulationContext_ReadHideChanged(object sender, BoolValueChangedArgs e)
        {
            var sweptPath = e.ElementId as ISweptPath;
            var current = Children.First(o => o.Id == sweptPath.GroupId).Children.FirstOrDefault(o => o.Id == sweptPath.Id);
            // Only the row flag is set; SetVisibility is not called, because the change comes from
            // the context and is only mirrored here.
            if (current != null) current.IsVisible = e.NewValue;
        }

        private void SimulationContext_ReadSelectedChanged(object sender, BoolValueChangedArgs e)
        {

            var sweptPath = e.ElementId as ISweptPath;
            var current = Children.First(o => o.Id == sweptPath.GroupId).Children.FirstOrDefault(o => o.Id == sweptPath.Id);
            // Mirrors the context's selection into the row without calling Select back on the
            // path.
            if (current != null) current.IsSelected = e.NewValue;
        }

        private void SimulationContext_RefreshChanged(object sender, EventArgs e)
        {
            // Every row model is replaced, so row state held only in the view models, such as a
            // renamed hide command title, starts over.
            FillSweptPaths();
        }
        #endregion
    }
}
