/*
 * Declares a model contract that exposes a settable integer color identifier.
 */
using Mitero.Shared;

namespace Mitero.UIContext.IServices
{
    public interface IColorIndex : IModel
    {
        int ColorId { get; set; }
    }
}
