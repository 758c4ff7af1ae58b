/*
 * An organisation named in discovery.
 */
namespace Garsavia.Evo.Client.API
{
    public class GooseOrganization
    {
        public string id { get; set; }
        public string display_name { get; set; }
    }
}
