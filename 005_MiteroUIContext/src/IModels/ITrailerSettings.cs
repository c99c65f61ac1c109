using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// The settings of a trailer: general data, body, couplings and rear axles.
    /// </summary>
    public interface ITrailerSettings:
        ISettings,
        IModel,
        IamCloned,
        IDialogs.IDialog
    {
    }
}
