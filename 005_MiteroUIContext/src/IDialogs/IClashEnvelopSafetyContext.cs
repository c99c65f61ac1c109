using Mitero.Shared;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Clash sources checked against the envelope's safety buffer.
    /// </summary>
    public interface IClashEnvelopSafetyContext:
        IClashTypeContext
    {
    }
}
