/*
 * The settings of a workspace to create.
 */
namespace Garsavia.Evo.Client.API
{
    public class WorkspaceInfo
    {
        public string name { get; set; }
        public string description { get; set; }
    }
}
