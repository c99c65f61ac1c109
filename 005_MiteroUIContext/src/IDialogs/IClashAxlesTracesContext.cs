using Mitero.Shared;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Clash sources checked against the axle traces.
    /// </summary>
    public interface IClashAxlesTracesContext:
        IClashTypeContext
    {
    }
}
