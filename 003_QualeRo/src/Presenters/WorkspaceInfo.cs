/*
 * Holds a workspace's name and identifier for binding.
 */
namespace QualeRo.Presenters
{
    internal class WorkspaceInfo : ViewModelBase
    {
        public string Name { get; set; }
        public string ID { get; set; }
    }
}
