/*
 * An object as an object listing describes it.
 */
namespace Garsavia.Evo.Client.API
{
    public class EvoClientListObjectContent
    {
        public string name { get; set; }
        /// <summary>
        /// The object's folder, "/a/b/", or "/" at the root
        /// </summary>
        public string path { get; set; }
        public string object_id { get; set; }
        public string schema { get; set; }
        public string created_at { get; set; }
        public EvoClientListObjectLinks links { get; set; }
    }
}
