using Mitero.SweptPathUI.Abstracts;
using Mitero.UIContext.IModels;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.Dummies
{
    /// <summary>
    /// Represents a dummy implementation of the swept path group context,
    /// used for testing or demonstration purposes.
    /// </summary>
    internal class DummySweptPathGroupContext : DummyContextBase, ISweptPathGroup
    {
        #region Implementation of ISweptPathGroup

        /// <summary>
        /// Retrieves the list of swept paths belonging to this group from the library service.
        /// </summary>
        /// <returns>A list of swept path contexts associated with this group.</returns>
        public List<ISweptPath> GetSweptPaths()
        {
            // Paths are looked up by this group's Id on every call, so the list reflects the
            // service's current contents.
            return SweptPathUIGlobals.LibService.GetSweptPaths(this.Id);
        }

        #endregion
    }
}
