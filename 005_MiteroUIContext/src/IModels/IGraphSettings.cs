/*
 * Cloneable settings for the graph view: a label height, separate X and Y scale factors and a view
 * color index.
 */
using Mitero.Shared;
using Mitero.UIContext.IServices;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Graph area settings model.
    /// </summary>
    public interface IGraphSettings:
        IamCloned,
        IModel
    {
        double LabelHeight { get; set; }

        double ScaleX { get; set; }

        double ScaleY { get; set; }

        IColorIndex ViewColor { get; set; }
    }
}
