/*
 * The objects of a workspace path, as a flat list and as a folder tree.
 */
using System.Collections.Generic;
namespace Garsavia.Evo.Client.API
{
    public class EvoClientWorkspaceStructure
    {
        public List<EvoClientObjectTreeItem> ObjectTree { get; set; }
        public List<EvoClientListObjectContent> ObjectList { get; set; }
    }
}
