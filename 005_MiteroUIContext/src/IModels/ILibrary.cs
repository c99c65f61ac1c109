using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Library model.
    /// </summary>
    public interface ILibrary:
        IModel,
        IamCloned
    {
        /// <summary>
        /// User country.
        /// </summary>
        string Country { get; set; }

        /// <summary>
        /// Library description displayed in library manager.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Built in library mode. 
        /// Checked Buit in library appears first in VMDialog.
        /// </summary>
        bool IsBuiltInLibrary { get; set; }

        /// <summary>
        /// Check if to show in selection dialog.
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// User language.
        /// </summary>
        bool IsMetric { get; set; }
    }
}
