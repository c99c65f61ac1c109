/*
 * A model that exposes a list of swept paths through GetSweptPaths.
 */
using System.Collections.Generic;
using Mitero.Shared;

namespace Mitero.UIContext.IModels
{
    public interface ISweptPathGroup:
        IModel
    {
        List<ISweptPath> GetSweptPaths();
    }
}
