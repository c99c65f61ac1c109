using Mitero.UIContext.Events;
using System;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// A delegate for getting the AutoCAD window handle when needed.
    /// </summary>
    public interface IWindowHandler
    {
        /// <summary>
        /// Event raised when the AutoCAD window handle is needed.
        /// </summary>
        event EventHandler<AddValueChangedArgs> GetWindowHandle;
    }
}
