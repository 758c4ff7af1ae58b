/*
 * A local blob file with its content hash and the upload address the service gave for it.
 */
namespace Garsavia.Evo.Client.API
{
    public class GooseBlobInfo
    {
        public string Hash { get; set; }
        public string Filename { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// True when the service already holds a blob with this hash.
        /// </summary>
        public bool Exists { get; set; }
    }
}
