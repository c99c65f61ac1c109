/*
 * Binds an IAnimationDialogContext to the animation dialog. Init subscribes to the context's
 * slider and enable events and copies its SliderMax and Speed. Context events then update the
 * bound properties, and setting SliderPosition, SpeedRate or ShowOnlyVehicle passes the value back
 * to the context. Each command runs a context call, is enabled only while IsBusy is false, and
 * most swallow exceptions. Closing runs the context's CloseDialogCommand, unsubscribes through
 * Dispose, then closes the base dialog.
 */
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.AnimationControl.Dummies;
using Mitero.SweptPathUI.Dialogs.VehicleInformationControl;
using Mitero.SweptPathUI.Dialogs.VehicleLibraryControl.ModelViews;
using Mitero.UIContext.IDialogs;
using Mitero.WPF;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Controls.UserControls;
using Mitero.WPF.Helpers.Commons;
using Mitero.WPF.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Mitero.Shared;

namespace Mitero.SweptPathUI.Dialogs.AnimationControl.ViewModels
{
    internal class AnimationDialogViewModel : ModelViewBase<IAnimationDialogContext>
    {
        public MiteroCommand DeleteCommand { get; set; }

        public MiteroCommand PauseCommand { get; set; }

        public MiteroCommand PickVehiclePositionCommand { get; set; }

        public MiteroCommand PlayCommand { get; set; }

        public MiteroCommand ShowSettingsCommand { get; set; }

        public MiteroCommand StampCommand { get; set; }

        /// <summary>
        /// Runs for PickVehiclePositionCommand; an asynchronous context method may return before
        /// its work ends, and busy state then comes back through EnableControlChanged.
        /// </summary>
        public void AddFile(object x)
        {
            try
            {
                ContextData.AddFileCommand();
              
            }
            catch (Exception)
            {
            }
        }

        public void Pause(object x)
        {
            try
            {
                ContextData.PauseCommand();
            }
            catch (Exception)
            {
            }
        }

        public void PlaceStamp(object x)
        {
            try
            {
                ContextData.PlaceStampCommand();
            }
            catch (Exception)
            {
            }
        }

        public void Play(object x)
        {
            try
            {
                ContextData.PlayCommand();
            }
            catch (Exception)
            {
            }
        }

        public override void Save()
        {
        }

        /// <summary>
        /// Puts the context's library service into the global slot while the combination view model
        /// and dialog are built, so code reading SweptPathUIGlobals.LibService meanwhile sees that
        /// service.
        /// </summary>
        public void ShowSettings(object x)
        {
            try
            {
                var service = ContextData.GetCombinationSettings();
                if (service is not null)
                {
                    var last = SweptPathUIGlobals.LibService;
                    SweptPathUIGlobals.LibService = service;
                    try
                    {
                    // Takes the last library and its last combination; an empty collection makes
                    // Last() throw, the outer catch absorbs it, and no dialog appears.
                    var combMV = service.GetCombinations(service.GetLibraries().Last().Id).Last().ToModelView<CombinationUnitModelView>(this);
                    combMV.PrepareForEdit(false);
                    combMV.IsBuiltIn = true;
                    var d = new VehicleInformationDialog(combMV);
                    MiteroStyleGlobals.Msgservice.ShowWindow(this, d);
                    }
                    finally
                    {
                    // Restored on every path; an exception above does not leave the
                    // swapped service in place.
                    SweptPathUIGlobals.LibService = last;
                    }
                }

            }
            catch (Exception)
            {
            }
        }

        public int Context_EnableControlsChanged { get; private set; }

        public bool ShowOnlyVehicle { get => GetValue<bool>(); set { SetValue(value); ContextData.ShowOnlyVehicle(value); } }

        public double SliderMax { get => GetValue<double>(); set { SetValue(value); } }

        /// <summary>
        /// The setter writes back to the context, so a position arriving through ReadSliderChanged
        /// is also sent to SetSliderPosition; with the simulated context, this replaces an
        /// overshoot such as 30500 with the capped 30000.
        /// </summary>
        public double SliderPosition { get => GetValue<double>(); set { SetValue(value); ContextData.SetSliderPosition(value); } }

        /// <summary>
        /// Feeds SetSpeed, so a change alters the delay of a playback loop that is already running.
        /// </summary>
        public double SpeedRate { get => GetValue<double>(); set { SetValue(value); ContextData.SetSpeed(value); } }

        /// <summary>
        /// Handlers are removed before base.Dispose, so the context no longer raises events into
        /// this instance.
        /// </summary>
        public override void Dispose()
        {
            ContextData.ReadSliderChanged -= Context_ReadSliderChanged;
            ContextData.EnableControlChanged -= ContextData_EnableControlChanged;

            base.Dispose();
        }
        /// <summary>
        /// Only the designer gets a context here; at run time the context is supplied by a later
        /// Init call.
        /// </summary>
        public AnimationDialogViewModel()
        {
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                 
                    ContextData = new DummyAnimationDialogContext();
                    Init(ContextData);
               
            }
        }

        /// <summary>
        /// base.Init runs first so ContextData is set before subscribing; assigning SpeedRate also
        /// sends the same speed back through SetSpeed.
        /// </summary>
        public override void Init(IAnimationDialogContext dataModel)
        {
            base.Init(dataModel);
            ContextData.ReadSliderChanged += Context_ReadSliderChanged;
            ContextData.EnableControlChanged += ContextData_EnableControlChanged;
            SliderMax = ContextData.SliderMax;
            SpeedRate = ContextData.Speed;
        }

        private void Context_ReadSliderChanged(object? sender, UIContext.Events.SliderValueChangedArgs e)
        {
            SliderPosition = e.CurrentValue;
            SliderMax = e.MaxValue;

        }

        /// <summary>
        /// False means busy; since every command's CanExecute is !IsBusy, this disables all six
        /// commands until true arrives.
        /// </summary>
        private void ContextData_EnableControlChanged(object? sender, UIContext.Events.BoolValueChangedArgs e)
        {
            IsBusy = !e.NewValue;

        }

        /// <summary>
        /// The context is closed before Dispose unsubscribes, and its return value is ignored; with
        /// no context, nothing closes.
        /// </summary>
        protected override void CloseDialog(object x)
        {
            try
            {
                if (ContextData != null)
                {
                    ContextData.CloseDialogCommand();

                    Dispose();

                    base.CloseDialog(x);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// All six commands share one enable rule, !IsBusy; the vehicle-position command runs
        /// AddFile.
        /// </summary>
        protected override void FillContextCommands()
        {
            PickVehiclePositionCommand = new MiteroCommand(AddFile, Statics.PICKVEHICLEPOSITION, Glyphs.ClipboardTextMultiple, (x) => !IsBusy);
            DeleteCommand = new MiteroCommand(DeleteStamp, Statics.REMOVESTAMP, Glyphs.CloseThick, (x) => !IsBusy);
            StampCommand = new MiteroCommand(PlaceStamp, Statics.PLACESTAMP, Glyphs.FlagVariant, (x) => !IsBusy);
            PauseCommand = new MiteroCommand(Pause, Statics.PAUSE, Glyphs.PauseBox, (x) => !IsBusy);
            ShowSettingsCommand = new MiteroCommand(ShowSettings, Statics.VEHICLEINFORMATION, Glyphs.InformationBox, (x) => !IsBusy);
            PlayCommand = new MiteroCommand(Play, Statics.PLAY, Glyphs.PlayCircle, (x) => !IsBusy);

        }

        /// <summary>
        /// Unlike the other command handlers, exceptions from Delete or ValidateReport are not
        /// caught here.
        /// </summary>
        private void DeleteStamp(object? obj)
        {
            ValidateReport(ContextData.Delete());
        }
    }
}
