namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The API root: links to the project list and the project stages.
    /// </summary>
    public class CentralApi
    {
        public CentralLink projects { get; set; }
        public CentralLink project_stages { get; set; }
    }
}
