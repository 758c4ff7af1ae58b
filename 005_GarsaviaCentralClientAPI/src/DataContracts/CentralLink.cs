namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A link the server sends; href is absolute and is followed as it is.
    /// </summary>
    public class CentralLink
    {
        public string href { get; set; }
    }
}
