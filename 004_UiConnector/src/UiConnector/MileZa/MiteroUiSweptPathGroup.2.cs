/*
 * Swept-path group whose Id is the key passed to LibService.GetSweptPaths. The enum values 1 and 2
 * are the GroupIds that the navigator context gives horizontal and vertical paths; group 3 is also
 * declared.
 */
using Mitero.UIContext.IModels;

using VelvoTix;

using System.Collections.Generic;

namespace UiConnector.MileZa
{
    internal class MiteroUiSweptPathGroup: MiteroUiContextBase, ISweptPathGroup
    {
        /// <summary>
        /// ESweptPathGroups.eHorizornalGroup - 1
        /// ESweptPathGroups.eVerticalGroup - 2
        /// </summary>
        public enum ESweptPathGroups
        {
            eHorizornalGroup = 1, // as referenced in ZenvaNexEntityMgd.MiteroGeneratorInfo
            eVerticalGroup = 2,   // as referenced in ZenvaNexEntityMgd.MiteroGeneratorInfo
            e3DGroup = 3
        }
        public List<ISweptPath> GetSweptPaths()
        {
            var sweptPaths = LibService.GetSweptPaths(Id);
            return sweptPaths;
        }
    }
}
