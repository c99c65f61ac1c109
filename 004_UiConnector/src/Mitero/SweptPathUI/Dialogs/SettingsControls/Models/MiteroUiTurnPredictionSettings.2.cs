/*
 * Converts turn-prediction and safety-buffer settings between a pair of horizontal and vertical
 * analysis settings objects and an editable UI model. The constructor copies the values in, and
 * ToZenvaNex writes them back into objects the caller supplies. Colors are wrapped in
 * MiteroUiColorIndex on the way in and read back through ColorId on the way out. Within each
 * GraphicsStyle mask, one bit is exposed as a checkbox. The forward and reverse prediction flags
 * and colors exist only on the horizontal settings, while both sides carry a buffer color, offset
 * and line type.
 */
using Mitero.UIContext.IModels;
using Mitero.UIContext.IServices;
using UiConnector.MileZa;
using UiConnector.Settings;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.Models;

internal class MiteroUiTurnPredictionSettings : MiteroUiContextBase, ITurnPredictionSettings
{
    /// <summary>
    /// A single bit (1 &lt;&lt; 4) inside GraphicsStyle that marks the safety buffer as shown; the
    /// other bits of the mask belong to other styles.
    /// </summary>
    private const int SafetyBufferStyle = 16;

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
	public string PredictionHorizontalLineType {get;set;}
	public string PredictionVerticalLineType {get;set;}
	public MiteroUiTurnPredictionSettings(ZenvaNexHorizontalAnalysisSettings horizontalAnalysisSettings, ZenvaNexVerticalAnalysisSettings verticalAnalysisSettings)
    {
        IsForwardChecked = horizontalAnalysisSettings.TurnPredictionForward;
        IsBackwardChecked = horizontalAnalysisSettings.TurnPredictionReverse;
        ForwardColor = new MiteroUiColorIndex(horizontalAnalysisSettings.TurnPredictionForwardColor);
        BackwardColor = new MiteroUiColorIndex(horizontalAnalysisSettings.TurnPredictionReverseColor);

        // Only this bit is tested: GraphicsStyle 21 (16 + 5) gives 21 & 16 = 16, so the box is
        // checked, while 5 & 16 = 0 leaves it unchecked.
        IsHorizontalBufferChecked = (horizontalAnalysisSettings.GraphicsStyle & SafetyBufferStyle) ==
                         SafetyBufferStyle;
        HorizontalBufferColor = new MiteroUiColorIndex(horizontalAnalysisSettings.SafetyBufferColor);
        HorizontalBufferOffset = horizontalAnalysisSettings.SafetyBuffer;
	    PredictionHorizontalLineType = horizontalAnalysisSettings.SafetyBufferLineType;

		IsVerticalBufferChecked = (verticalAnalysisSettings.GraphicsStyle & SafetyBufferStyle) ==
							      SafetyBufferStyle;
		VerticalBufferColor = new MiteroUiColorIndex(verticalAnalysisSettings.SafetyBufferColor);
		VerticalBufferOffset = verticalAnalysisSettings.SafetyBuffer;
		PredictionVerticalLineType = verticalAnalysisSettings.SafetyBufferLineType;
	}

    /// <summary>
    /// Mutates both passed objects in place; every color property must be non-null because ColorId
    /// is read from each one.
    /// </summary>
    public void ToZenvaNex(ZenvaNexHorizontalAnalysisSettings horizontalsettings, ZenvaNexVerticalAnalysisSettings verticalAnalysisSettings)
    {
        horizontalsettings.TurnPredictionForward = IsForwardChecked;
        horizontalsettings.TurnPredictionReverse = IsBackwardChecked;
        horizontalsettings.TurnPredictionForwardColor = ForwardColor.ColorId;
        horizontalsettings.TurnPredictionReverseColor = BackwardColor.ColorId;
        horizontalsettings.SafetyBufferColor = HorizontalBufferColor.ColorId;
        horizontalsettings.SafetyBuffer = HorizontalBufferOffset;
		horizontalsettings.SafetyBufferLineType = PredictionHorizontalLineType;
        // The bit is cleared and then set only when checked, so other style bits survive: 21 with
        // the buffer unchecked becomes 5, and stays 21 when checked.
        horizontalsettings.GraphicsStyle &= ~SafetyBufferStyle;
        if (IsHorizontalBufferChecked)
            horizontalsettings.GraphicsStyle |= SafetyBufferStyle;

		// The vertical side has no forward or reverse prediction fields, so only its buffer values
		// and style bit are written.
		verticalAnalysisSettings.SafetyBufferColor = VerticalBufferColor.ColorId;
		verticalAnalysisSettings.SafetyBuffer = VerticalBufferOffset;
		verticalAnalysisSettings.SafetyBufferLineType = PredictionVerticalLineType;
		verticalAnalysisSettings.GraphicsStyle &= ~SafetyBufferStyle;
		if (IsVerticalBufferChecked)
			verticalAnalysisSettings.GraphicsStyle |= SafetyBufferStyle;
	}
}
