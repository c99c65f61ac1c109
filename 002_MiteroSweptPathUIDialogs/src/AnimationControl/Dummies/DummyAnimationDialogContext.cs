/*
 * Simulates an animation-playback context: every command logs through QC.Log, and PlayCommand runs
 * a background loop that moves SliderPosition toward SliderMax in steps of 1000 and reports each
 * step through ReadSliderChanged. PauseCommand and PlayCommand share the isPaused and isPlaying
 * flags with that loop, and SetSpeed changes its tick delay while it runs. AddFileCommand raises
 * EnableControlChanged false, waits five seconds, then raises it true. CloseDialogCommand drops
 * every ReadSliderChanged subscriber.
 */
using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using Mitero.UIContext.IServices;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.DebuggingMethods;
using System;
using System.Threading.Tasks;

namespace Mitero.SweptPathUI.Dialogs.AnimationControl.Dummies
{
    internal class DummyAnimationDialogContext : Abstracts.DummyContextBase, IAnimationDialogContext
    {
        /// <summary>
        /// Set by PauseCommand and read by the loop once per tick, so a pause takes effect at the
        /// loop's next check rather than at once.
        /// </summary>
        bool isPaused;
        /// <summary>
        /// Guards against a second loop; only the loop itself clears it, when it exits.
        /// </summary>
        bool isPlaying;

        public DummyAnimationDialogContext()
        {
            // From position 0, steps of 1000 reach 30000 in 30 ticks, about 30 seconds at Speed 1.
            SliderMax = 30000;
            Speed = 1;
        }

        public event EventHandler<UIContext.Events.BoolValueChangedArgs>? EnableControlChanged;
        public event EventHandler<UIContext.Events.SliderValueChangedArgs>? ReadSliderChanged;

        public double SliderMax { get; set; }

        public double SliderPosition { get; set; }

        public double Speed { get; set; }

        /// <summary>
        /// Callers cannot await this method, so control returns to them at the first await while
        /// the controls are still disabled.
        /// </summary>
        public async void AddFileCommand()
        {
            // Example logic for AddFileCommand
            EnableControlChanged?.Invoke(this, new(false));

            await Task.Delay(5000);

            QC.Log("AddFileCommand called", "Info");

            EnableControlChanged?.Invoke(this, new(true));
        }

        public override bool CloseDialogCommand()
        {
            QC.Log("CloseDialogCommand called - Resetting ReadSliderChanged event", "Info");
            // Clearing the event removes all handlers, including the view model's, so a running
            // loop stops reporting positions.
            ReadSliderChanged = null;
            return true;
        }

        public IServiceReport Delete()
        {
            // Example logic for Delete
            QC.Log("Delete Animation called", "Info");
            // Delete always reports failure in this context.
            return new ServiceReport().Failed("Delete not approved");
        }

        public void PauseCommand()
        {
            // Example logic for PauseCommand
            QC.Log("PauseCommand called - Pausing playback", "Info");
            isPaused = true;
        }




        public void PlaceStampCommand()
        {
            // Example logic for PlaceStampCommand
            QC.Log("PlaceStamp called", "Info");
        }






        public void PlayCommand()
        {
            // Example logic for PlayCommand
            QC.Log("PlayCommand called - Attempting to start playback", "Info");
            // Pause is cleared before the running check, so Play pressed after Pause, while the
            // old loop has not yet reached its pause check, lets that loop carry on.
            isPaused = false;
            if (isPlaying)
            {
                QC.Log("PlayCommand - Playback already in progress, returning.", "Info");
                return;
            }

            isPlaying = true;
            Task.Run(async () =>
            {
                QC.Log("PlayCommand - Playback started", "Info");
                // If the position already equals or exceeds SliderMax, the loop body never runs
                // and isPlaying is reset straight away.
                while (SliderPosition < SliderMax)
                {
                    if (isPaused)
                    {
                        QC.Log("PlayCommand - Playback paused, breaking loop", "Info");
                        break;
                    }

                    // This check also keeps the delay below from dividing by zero or going
                    // negative.
                    if (Speed <= 0)
                    {
                        QC.Log("PlayCommand - Speed is not positive, breaking loop", "Info");
                        break;
                    }

                    QC.Log($"PlayCommand - Slider position: {SliderPosition}, SliderMax: {SliderMax}", "Info");

                    // The += stores the stepped value before Math.Min caps only the reported one:
                    // 29500 becomes 30500 internally while 30000 is reported, which ends the loop.
                    ReadSliderChanged?.Invoke(null, new(Math.Min(SliderPosition += 1000, SliderMax), SliderMax));



                    // 1000 / Speed gives the tick in milliseconds: Speed 1 is 1000 ms, 2 is 500
                    // ms, 0.5 is 2000 ms.
                    await Task.Delay((int)(1000 / Speed));
                }
                QC.Log("PlayCommand - Playback finished or paused", "Info");
                isPlaying = false;
            });
        }



        public void SetSliderPosition(double value)
        {
            QC.Log($"SetSliderPosition called with value: {value}", "Info");
            // Moving the position during playback makes the loop's next step start from the new
            // value.
            SliderPosition = value;
        }

        public void SetSpeed(double value)
        {
            QC.Log($"SetSpeed called with value: {value}", "Info");
            Speed = value;
        }

        public void ShowOnlyVehicle(bool value)
        {
            // Example logic for ShowOnlyVehicle
            QC.Log($"ShowOnlyVehicle called with value: {value}", "Info");
        }
        public ILibraryService GetCombinationSettings()
        {
            // ShowSettings in the view model receives this global service and swaps it back in
            // while its dialog is built.
            return SweptPathUIGlobals.LibService;
        }
    }
}
