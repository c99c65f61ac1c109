using Mitero.Shared;
using System;
using System.Linq;

namespace Mitero.UIContext.IModels
{
    /// <summary>
    /// Object Created from database; clone ability
    /// </summary>
    public interface IamCloned: IModel
    {
        /// <summary>
        /// To get a clone of characterisic object.
        /// </summary>
        T Clone<T>() where T : IamCloned;

        /// <summary>
        /// To remove the object from database.
        /// </summary>
        void Remove();
    }
}
