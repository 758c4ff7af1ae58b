/*
 * The user who created or updated a workspace or object.
 */
namespace Garsavia.Evo.Client.API
{
    public class EvoClientObjectCreatedByUser
    {
        public string id { get; set; }
        public string name { get; set; }
        public string email { get; set; }
    }
}
