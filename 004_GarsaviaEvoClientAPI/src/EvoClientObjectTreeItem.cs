/*
 * A folder or object in a workspace's folder tree.
 */
using System.Collections.Generic;
namespace Garsavia.Evo.Client.API
{
    public class EvoClientObjectTreeItem
    {
        public string Name { get; set; }
        /// <summary>
        /// "/a/b/" for a folder, "/a/b/name" for an object
        /// </summary>
        public string Path { get; set; }
        public bool IsFolder { get; set; }
        public List<EvoClientObjectTreeItem> SubItems { get; set; }
        public string DownloadLink { get; set; }
        /// <summary>
        /// The listing entry of an object; null for a folder.
        /// </summary>
        public EvoClientListObjectContent Details { get; set; }
    }
}
