/*
 * Which hub serves an organisation, as discovery lists it.
 */
namespace Garsavia.Evo.Client.API
{
    public class GooseServiceAccess
    {
        public string org_id { get; set; }
        public string hub_code { get; set; }
    }
}
