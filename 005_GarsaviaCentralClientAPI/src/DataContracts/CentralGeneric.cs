namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A generic artifact of a publish event; self_link returns its JSON.
    /// </summary>
    public class CentralGeneric
    {
        public int id { get; set; }
        public CentralLink self_link { get; set; }
    }
}
