namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The versions of an item.
    /// </summary>
    public class CentralItemVersions
    {
    }
}
