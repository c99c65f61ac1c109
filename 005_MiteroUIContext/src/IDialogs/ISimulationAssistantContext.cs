using Mitero.Shared;
using Mitero.UIContext.Events;
using Mitero.UIContext.IModels;
using System;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Vehicle simulation assitant interface.
    /// </summary>
    public interface ISimulationAssistantContext:
        IModel,
        IDialog
    {
        /// <summary>
        /// View changed event. Ui actions relate to model.
        /// </summary>
        event EventHandler<BoolValueChangedArgs> EnableFunctionsChanged;

        /// <summary>
        /// Various event handlers for dialog open state.
        /// </summary>
        event EventHandler<BoolValueChangedArgs> EnableShowLibraryChanged;
        /// <summary>
        /// Raised when the clash detection checkbox changes.
        /// </summary>
        event EventHandler<BoolValueChangedArgs> ReadClashDetectionCheckChanged;

        /// <summary>
        /// Various event handlers for Speed Panel.
        /// </summary>
        event EventHandler<BoolValueChangedArgs> ReadDirectionChanged;
        /// <summary>
        /// Raised when forward and reverse prediction, radius, turn speed and wheel settings
        /// change.
        /// </summary>
        event EventHandler<BoolValueChangedArgs> ReadForwardPredictionChanged;
        event EventHandler<DoubleValueChangedArgs> ReadRadiusChanged;
        event EventHandler<BoolValueChangedArgs> ReadReversePredictionChanged;
        event EventHandler<DoubleValueChangedArgs> ReadTurnSpeedChanged;
        event EventHandler<BoolValueChangedArgs> ReadTurnWheelChanged;

        /// <summary>
        /// 当前选择的组合信息.
        /// </summary>
        ICombinationUnit SelectedCombination { get; set; }

        /// <summary>
        /// 获取转弯半径限制值, 按相应的类型单位显示.
        /// </summary>
        /// <returns></returns>
        double GetLimitRadiusValue();

        /// <summary>
        /// Returns the current radius reference, one of the RadiusType values.
        /// </summary>
        string GetRadiusType();

        /// <summary>
        /// 获取转弯半径数据.
        /// </summary>
        /// <returns></returns>
        double GetRadiusValue();

        /// <summary>
        /// 获取车速数据, 按照相应的类型单位显示.
        /// </summary>
        /// <returns></returns>
        double GetSpeedValue();

        /// <summary>
        /// To show or hide library drow down selection.
        /// </summary>
        void LockMinimumState(bool value);

        /// <summary>
        /// To open Clash settings dialog.
        /// </summary>
        void OpenClashSettings();

        /// <summary>
        /// To set clash detection checkbox state.
        /// </summary>
        /// <param name="value"></param>
        void SetClashDetectionChecked(bool value);

        /// <summary>
        /// 设置发行预测的显示或者隐藏值.
        /// </summary>
        /// <param name="value"></param>
        void SetForwardPreviewPath(bool value);

        /// <summary>
        /// 设置最小半径.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        double SetMinimumRadius(double value);

        /// <summary>
        /// 设置半径类型.
        /// </summary>
        /// <param name="value"></param>
        void SetRadiusType(string value);

        /// <summary>
        /// 设置后退行驶.
        /// </summary>
        /// <param name="value"></param>
        void SetReversed(bool value);

        /// <summary>
        /// 设置发行预测的显示或者隐藏值.
        /// </summary>
        /// <param name="value"></param>
        void SetReversePreviewPath(bool value);

        /// <summary>
        /// 设置当前对话框的选择的当前框下拉值.
        /// </summary>
        /// <param name="selectedCombination"></param>
        void SetSelectedCombination(ICombinationUnit selectedCombination);

        /// <summary>
        /// 设置行驶速度.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        void SetTurnSpeed(double value);

        /// <summary>
        /// 设置左右转向的轮.
        /// </summary>
        /// <param name="value"></param>
        void SetTurnWheel(bool value);

        /// <summary>
        /// 撤消上一个操作.
        /// </summary>
        void Undo();

        /// <summary>
        /// 获取当前的牵引.
        /// </summary>
        /// <returns></returns>
        IVehicleLibraryContext GetLibraryContext();
    }
}
