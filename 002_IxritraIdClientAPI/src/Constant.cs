/*
 * Holds the namespace URI that ViewErrorResponse's data contract is serialized under.
 */
namespace Ixritra.Id.Client.API
{

    public static class Constant
    {
        public const string NS = "http://schemas.ixritra.example/ixritra/id/api";
    }
}
