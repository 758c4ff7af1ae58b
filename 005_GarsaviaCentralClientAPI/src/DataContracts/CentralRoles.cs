namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The signed-in user's roles.
    /// </summary>
    public class CentralRoles
    {
    }
}
