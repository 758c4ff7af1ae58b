/*
 * The links of an object listing entry.
 */
namespace Garsavia.Evo.Client.API
{
    public class EvoClientListObjectLinks
    {
        public string download { get; set; }
    }
}
