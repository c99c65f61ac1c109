using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Analysis settings of the horizontal (plan) swept path.
    /// </summary>
    public interface IHorizontalanalysisSettings:
        IAnalysisSettings
    {
    }
}
