using Mitero.Shared;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using System;
using System.Linq;
using System.Windows.Controls;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Interface View Model for the Element selection dialog.
    /// </summary>
    public interface IAnimationDialogContext:
        IModel,
        IDialog
    {
        /// <summary>
        /// View changed event. Ui actions relate to model.
        /// </summary>
        event EventHandler<BoolValueChangedArgs> EnableControlChanged;

        /// <summary>
        /// Slider Physical position change in PathPoints index scale.
        /// Width of path box is equal to the maximum index of PathPoints array.
        /// Dynamic block position is calculated by linear equation.
        /// </summary>
        event EventHandler<SliderValueChangedArgs> ReadSliderChanged;

        /// <summary>
        /// Physical position that shown on the control.
        /// </summary>
        double SliderPosition { get; set; }

        /// <summary>
        /// Maximum index of PathPoints array. Maximum position that shown on the control.
        /// </summary>
        double SliderMax { get; set; }

        /// <summary>
        /// Vehicle current Speed. Shown in label beside slider control
        /// </summary>
        double Speed { get; set; }

        /// <summary>
        /// Start playing the animation from beginning.
        /// Calls By play push button command.
        /// </summary>
        void PlayCommand();

        /// <summary>
        /// Stop playing the animation.
        /// Retrun animation to start position.
        /// </summary>
        void PauseCommand();

        /// <summary>
        ///  To select one dynamic block assigned to a single tractor.
        /// </summary>
        void AddFileCommand();

        /// <summary>
        /// To clear list of dynamic blocks from control.
        /// </summary>
        IServiceReport Delete();

        /// <summary>
        /// To set Slider Position
        /// </summary>
        void SetSliderPosition(double value);

        /// <summary>
        ///  To set Speed value.
        /// </summary>
        void SetSpeed(double value);

        /// <summary>
        /// To show only vehicle during the animation.
        /// </summary>
        void ShowOnlyVehicle(bool value);

        /// <summary>
        /// Place a stamp in every quarter of the path, excluding the start and end predictions.
        /// </summary>
        void PlaceStampCommand();

        /// <summary>
        /// Get the combination settings of the animated vehicle.
        /// </summary>
        ILibraryService GetCombinationSettings();
    }
}
