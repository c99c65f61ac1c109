/*
 * Keeps the turn-prediction and safety-buffer options for the settings dialog and copies them to
 * and from the engine's horizontal and vertical analysis settings. The forward and reverse
 * prediction flags and colours are read from and written to the horizontal object only. Each axis
 * has its own buffer colour, offset and line type, plus an on/off state stored as the
 * GraphicsStyle_SafetyBuffer bit of its GraphicsStyle. Colours are wrapped in MiteroUiColorIndex
 * on read and unwrapped through ColorId on write.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models
{
    class MiteroUiTurnPredictionSettings : MiteroUiContextBase, ITurnPredictionSettings
    {
        public MiteroUiTurnPredictionSettings(ZenvaNexHorizontalAnalysisSettings horizontalAnalysisSettings,
                                            ZenvaNexVerticalAnalysisSettings verticalAnalysisSettings)
        {
            IsForwardChecked = horizontalAnalysisSettings.TurnPredictionForward;
            IsBackwardChecked = horizontalAnalysisSettings.TurnPredictionReverse;
            this.ForwardColor = new MiteroUiColorIndex(horizontalAnalysisSettings.TurnPredictionForwardColor);
            this.BackwardColor = new MiteroUiColorIndex(horizontalAnalysisSettings.TurnPredictionReverseColor);

            // The checkbox reflects only the safety-buffer bit, and the other GraphicsStyle bits
            // are ignored here.
            IsHorizontalBufferChecked = (horizontalAnalysisSettings.GraphicsStyle & VelvoTix.GraphicsStyle.GraphicsStyle_SafetyBuffer) != 0;
            HorizontalBufferColor = new MiteroUiColorIndex(horizontalAnalysisSettings.SafetyBufferColor);
            HorizontalBufferOffset = horizontalAnalysisSettings.SafetyBuffer;
            PredictionHorizontalLineType = horizontalAnalysisSettings.SafetyBufferLineType;

            IsVerticalBufferChecked = (verticalAnalysisSettings.GraphicsStyle & VelvoTix.GraphicsStyle.GraphicsStyle_SafetyBuffer) != 0;
            VerticalBufferColor = new MiteroUiColorIndex(verticalAnalysisSettings.SafetyBufferColor);
            VerticalBufferOffset = verticalAnalysisSettings.SafetyBuffer;
            PredictionVerticalLineType = verticalAnalysisSettings.SafetyBufferLineType;
        }
        /// <summary>
        /// Writes back exactly the fields that the constructor read.
        /// </summary>
        public void ToZenvaNex(ZenvaNexHorizontalAnalysisSettings horizontalsettings,
                                    ZenvaNexVerticalAnalysisSettings verticalAnalysisSettings)
        {
            horizontalsettings.TurnPredictionForward = IsForwardChecked;
            horizontalsettings.TurnPredictionReverse = IsBackwardChecked;
            horizontalsettings.TurnPredictionForwardColor = this.ForwardColor.ColorId;
            horizontalsettings.TurnPredictionReverseColor = this.BackwardColor.ColorId;
            horizontalsettings.SafetyBufferColor = HorizontalBufferColor.ColorId;
            horizontalsettings.SafetyBuffer = HorizontalBufferOffset;
            horizontalsettings.SafetyBufferLineType = PredictionHorizontalLineType;

            // Clearing and then setting changes only the safety-buffer bit: with that bit and
            // others set and the box unchecked, only the buffer bit is removed; when checked it is
            // set again, and the other bits stay as they were.
            horizontalsettings.GraphicsStyle &= (~VelvoTix.GraphicsStyle.GraphicsStyle_SafetyBuffer);
            if (IsHorizontalBufferChecked)
                horizontalsettings.GraphicsStyle |= VelvoTix.GraphicsStyle.GraphicsStyle_SafetyBuffer;

            verticalAnalysisSettings.SafetyBufferColor = VerticalBufferColor.ColorId;
            verticalAnalysisSettings.SafetyBuffer = VerticalBufferOffset;
            verticalAnalysisSettings.SafetyBufferLineType = PredictionVerticalLineType;

            // The same single-bit update is applied to the vertical object.
            verticalAnalysisSettings.GraphicsStyle &= (~VelvoTix.GraphicsStyle.GraphicsStyle_SafetyBuffer);
            if (IsVerticalBufferChecked)
                verticalAnalysisSettings.GraphicsStyle |= VelvoTix.GraphicsStyle.GraphicsStyle_SafetyBuffer;
        }

        /// <summary>
        /// These are plain auto-properties, and their values reach the engine only through
        /// ToZenvaNex.
        /// </summary>
        public bool IsForwardChecked { get; set; }
        public bool IsBackwardChecked { get; set; }
        public IColorIndex ForwardColor { get; set; }
        public IColorIndex BackwardColor { get; set; }
        public IColorIndex HorizontalBufferColor { get; set; }
        public IColorIndex VerticalBufferColor { get; set; }
        public double HorizontalBufferOffset { get; set; }
        public bool IsHorizontalBufferChecked { get; set; }
        public double VerticalBufferOffset { get; set; }
        public bool IsVerticalBufferChecked { get; set; }
        public string PredictionHorizontalLineType { get; set; }
        public string PredictionVerticalLineType { get; set; }
    }
}
