/*
 * What a publish row asks of its presenter: a workspace's folder tree, and the listing of a known
 * object in a workspace.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Garsavia.Evo.Client.API;

namespace QualeRo.Presenters
{
    internal interface IEvoClientQuery
    {
        Task<IEnumerable<EvoClientObjectTreeItem>> GetWorkspaceStructureAsync(string workspaceID, bool restoreTree);

        EvoClientListObjectContent GetObjectContent(string objectName, string workspaceID);
    }
}
