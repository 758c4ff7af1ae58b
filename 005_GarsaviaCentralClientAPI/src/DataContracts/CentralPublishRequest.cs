namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// The body that publishes a new event of a project.
    /// </summary>
    public class CentralPublishRequest
    {
        public string branch_name { get; set; }
        public int stage_id { get; set; }
        public string description { get; set; }
        public int? parent_id { get; set; }
        public string app_license_key { get; set; }
        public string app_version { get; set; }
        public string project_version { get; set; }
        public bool project_dehydrated { get; set; }
        public string thumbnail { get; set; }
    }
}
