using Mitero.Shared;
using Mitero.UIContext.IDialogs;
using static Mitero.Shared.Statics;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Trailer vehicles model.
    /// </summary>
    public interface ITrailer:
        IVehicleUnit,
        IModel,
        IDialog,
        IamCloned
    {
        /// <summary>
        /// Get setting container model.
        /// </summary>
        ITrailerSettings GetSettings();
    }
}
