using Mitero.Shared;

namespace Mitero.UIContext.IDialogs
{
    /// <summary>
    /// Clash settings of the vertical analysis.
    /// </summary>
    public interface IClashVerticalSettingsContext:
        IClashGroupContext
    {
    }
}
