namespace Garsavia.Central.Client.API.DataContracts
{
    /// <summary>
    /// A branch and the event at its head.
    /// </summary>
    public class CentralBranch
    {
        public int id { get; set; }
        public string branch_name { get; set; }
        public string head_description { get; set; }
        public int head_event_id { get; set; }
    }
}
