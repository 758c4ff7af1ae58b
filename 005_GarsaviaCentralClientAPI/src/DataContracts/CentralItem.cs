namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A stored item with its links.
    /// </summary>
    public class CentralItem
    {
        public CentralLink links_self { get; set; }
        public CentralLink links_versions { get; set; }
    }
}
