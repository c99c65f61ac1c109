using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Analysis settings of the vertical (section) clearance.
    /// </summary>
    public interface IVerticalanalysisSettings:
        IAnalysisSettings
    {
    }
}
