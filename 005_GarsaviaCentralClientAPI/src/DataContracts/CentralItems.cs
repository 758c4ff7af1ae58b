namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The items under a datastore parent.
    /// </summary>
    public class CentralItems
    {
    }
}
