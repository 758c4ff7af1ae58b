/*
 * An object as the service returns it after an upload or with a download.
 */
namespace Garsavia.Evo.Client.API
{
    public class EvoClientObjectInfo
    {
        public string object_path { get; set; }
        public string object_id { get; set; }
        public string version_id { get; set; }
        public string created_at { get; set; }
        public EvoClientObjectCreatedByUser created_by { get; set; }
        public string etag { get; set; }
        /// <summary>
        /// The object's JSON; sent only with a download.
        /// </summary>
        public object target_object { get; set; }
        public EvoClientObjectLinks links { get; set; }
    }
}
