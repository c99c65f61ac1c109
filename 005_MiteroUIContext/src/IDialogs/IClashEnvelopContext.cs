using Mitero.Shared;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Clash sources checked against the vehicle envelope.
    /// </summary>
    public interface IClashEnvelopContext:
        IClashTypeContext
    {
    }
}
