/*
 * One entry of the reply to an upload-address request.
 */
namespace Garsavia.Evo.Client.API
{
    internal class UploadInfo
    {
        public string id { get; set; }
        public string upload_url { get; set; }
        public bool exists { get; set; }
    }
}
