namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Declared by IMXDepositClient; nothing reads its members.
    /// </summary>
    public class MXDepositUserRoles
    {

    }
}
