/*
 * One swept path row in the navigator, wrapping an ISweptPath. Init copies title, visibility and
 * clash-detection state and re-subscribes to ClashDetectionCalculated, whose handler shows or
 * hides the clash menu entry; Dispose unsubscribes. SetParentViewModel builds the row's menu from
 * the navigator's shared commands, swapping in a per-row hide command and inserting the clash
 * command. Hide and ShowClashDetection toggle local state and push it to the path.
 */
using Mitero.Shared;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Fonts;
using static Mitero.WPF.Assets.ResourceValues;
using Mitero.WPF.Helpers.Abstracts.Interfaces;
using Mitero.WPF.Helpers.Commons;
using System;
using System.Linq;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.ViewModels
{
    internal class SweptPathModel : ModelViewBase<ISweptPath>
    {
        public override void Save() { }


        #region IsClashDetectionVisible
        public bool IsClashDetectionVisible
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        #endregion IsClashDetectionVisible

        #region IsSelected
        public bool IsSelected
        {
            get => GetValue<bool>();
            set => SetValue(value);
        }

        #endregion IsSelected

        #region HideCommand

        public MiteroCommand HideCommand { get; set; }

        #endregion HideCommand

        #region ShowClashDetectionCommand

        public MiteroCommand ShowClashDetectionCommand { get; set; }

        #endregion ShowClashDetectionCommand

        public override void Dispose()
        {
            base.Dispose();
            ContextData.ClashDetectionCalculated -= DataModel_ClashDetectionCalculated;
        }

        public void Hide()
        {
            // A row can only become visible while its group is visible: with the group hidden,
            // value is false whatever the row state was.
            var parentVisible = GetParentViewModel<SweptPathGroupModel>().IsVisible;
            var value = !IsVisible && parentVisible;
            // SetVisibility runs only on a real change, but the button title below is set every
            // time.
            if (value != IsVisible)
            {
                IsVisible = value;
                ContextData.SetVisibility(IsVisible);
            }
            //Set Dynamic Name for Hide/Show Button
            HideCommand.Title = value ? Statics.HIDE : Statics.SHOW;
        }
        public override void Init(ISweptPath dataModel)
        {
            base.Init(dataModel);
            Title = dataModel.Title;
            IsVisible = ContextData.IsVisible;
            IsClashDetectionVisible = dataModel.IsClashDetectionVisible;
            // Removing before adding keeps a single subscription when Init runs again on an
            // existing row, as happens when the navigator re-adds a path.
            dataModel.ClashDetectionCalculated -= DataModel_ClashDetectionCalculated;
            dataModel.ClashDetectionCalculated += DataModel_ClashDetectionCalculated;
        }

        public override void SetParentViewModel(IModelView parentView)
        {
            base.SetParentViewModel(parentView);

            var parentVm = GetParentViewModel<SimulationNavigatorViewModel>();
            // The navigator's menu must contain a command titled HIDE, or First throws; its index
            // is used to place this row's own hide command.
            var hideIndex = parentVm.ContextCommands.IndexOf(parentVm.ContextCommands.First(o => o.Title == Statics.HIDE));
            foreach (var child in parentVm.ContextCommands)
            {
                ContextCommands.Add(child);
            }
            // Each row gets its own hide command, so retitling it to SHOW leaves the other rows
            // as they are.
            ContextCommands[hideIndex] = HideCommand ??= new MiteroCommand(x => Hide(), Statics.HIDE, Glyphs.Hide);

            // ??= keeps the same command object across repeated SetParentViewModel calls.
            ShowClashDetectionCommand ??= new MiteroCommand(ShowClashDetection, Statics.SHOWCLASHDETECTION, BitmapImages.ConflictDetection);
            ShowClashDetectionCommand.IsVisible = ContextData.IsClashDetectionCalculated;
            // Index 6 counts the copied menu, placing the clash entry between Animation and
            // Continue simulation.
            ContextCommands.Insert(6, ShowClashDetectionCommand);
            if (ContextData.IsClashDetectionCalculated)
            {
                // When clash results already exist, the flag is flipped rather than read from the
                // path, and the title follows the flipped value.
                IsClashDetectionVisible = !IsClashDetectionVisible;
                ShowClashDetectionCommand.Title = IsClashDetectionVisible ? Statics.HIDECLASHDETECTION : Statics.SHOWCLASHDETECTION;
            }
        }
        public void ShowClashDetection(object x)
        {
            try
            {
                // Without calculated results nothing happens, and any exception is caught and
                // dropped.
                if (ContextData.IsClashDetectionCalculated)
                {
                    IsClashDetectionVisible = !IsClashDetectionVisible;
                    ContextData.SetClashDetectionVisibility(IsClashDetectionVisible);
                    ShowClashDetectionCommand.Title = IsClashDetectionVisible ? Statics.HIDECLASHDETECTION : Statics.SHOWCLASHDETECTION;
                }
            }
            catch (Exception ex)
            {
            }
        }
        private void DataModel_ClashDetectionCalculated(object sender, BoolValueChangedArgs e)
        {
            // Only the menu entry's visibility follows the event; IsClashDetectionVisible is left
            // unchanged.
            ShowClashDetectionCommand.IsVisible = e.NewValue;
        }
    }
}
