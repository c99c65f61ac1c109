/*
 * A navigator group whose Id is one of the ESweptPathGroups values; GetSweptPaths asks the library
 * service for the paths filed under that id.
 */
using Mitero.UIContext.IModels;
using System.Collections.Generic;
using UiConnector.NorbeLio;

namespace UiConnector.MileZa
{
    internal class MiteroUiSweptPathGroup : MiteroUiContextBase, ISweptPathGroup
    {
        public enum ESweptPathGroups
        {
            eHorizornalGroup = 1,
            eVerticalGroup = 2,
            e3DGroup = 3,
        };

        public List<ISweptPath> GetSweptPaths()
        {
            return LibService.GetSweptPaths(Id);
        }

        public MiteroUiSweptPathGroup() : base()
        {
        }
    }
}
