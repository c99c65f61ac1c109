/*
 * Cloneable settings contract that gives each drawn item (axle traces, envelope, hatch, path,
 * wheels outline) an on/off flag, a color index and a line type string. The hatch takes a pattern
 * name and an integer transparency instead of a line type. A vehicle color and three flags, for
 * start, end and direction changes, complete it.
 */
using Mitero.Shared;
using Mitero.UIContext.IServices;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Vehicle analysis settings model.
    /// </summary>
    public interface IAnalysisSettings:
        IamCloned,
        IModel
    {
        IColorIndex AxleTracesColor { get; set; }

        string AxleTracesLineType { get; set; }

        bool DirectionChanges { get; set; }

        bool End { get; set; }

        IColorIndex EnvelopColor { get; set; }

        string EnvelopLineType { get; set; }

        IColorIndex HatchColor { get; set; }

        string HatchPattern { get; set; }

        int HatchTransparency { get; set; }

        bool IsAxlesTracesChecked { get; set; }

        bool IsEnvelopChecked { get; set; }

        bool IsHatchChecked { get; set; }

        bool IsPathChecked { get; set; }

        bool IsWheelsoutLineChecked { get; set; }

        IColorIndex PathColor { get; set; }

        string PathLineType { get; set; }

        bool Start { get; set; }

        IColorIndex VehicleColor { get; set; }

        IColorIndex WheelsoutLineColor { get; set; }

        string WheelsOutlineLineType { get; set; }
    }
}
