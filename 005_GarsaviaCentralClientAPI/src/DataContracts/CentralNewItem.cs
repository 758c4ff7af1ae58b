namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The body that creates an item.
    /// </summary>
    public class CentralNewItem
    {
    }
}
