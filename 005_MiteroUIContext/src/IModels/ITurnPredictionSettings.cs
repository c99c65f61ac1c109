/*
 * Cloneable settings for turn predictions. Forward and backward each pair an on/off flag with a
 * color index, and the horizontal and vertical buffers each add an offset to that pair. The two
 * line type strings are split by horizontal and vertical rather than by forward and backward.
 */
using Mitero.Shared;
using Mitero.UIContext.IServices;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Settings of Turn predict area.
    /// </summary>
    public interface ITurnPredictionSettings:
        IamCloned,
        IModel
    {
        IColorIndex BackwardColor { get; set; }

        IColorIndex ForwardColor { get; set; }

        IColorIndex HorizontalBufferColor { get; set; }

        IColorIndex VerticalBufferColor { get; set; }

        double HorizontalBufferOffset { get; set; }

        double VerticalBufferOffset { get; set; }

        bool IsBackwardChecked { get; set; }

        bool IsForwardChecked { get; set; }

        bool IsHorizontalBufferChecked { get; set; }

        bool IsVerticalBufferChecked { get; set; }

        string PredictionHorizontalLineType { get; set; }

        string PredictionVerticalLineType { get; set; }
    }
}
