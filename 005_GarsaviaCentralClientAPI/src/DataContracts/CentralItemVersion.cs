namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// One version of an item.
    /// </summary>
    public class CentralItemVersion
    {
        public CentralLink links_self { get; set; }
    }
}
