namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The identifiers of one machine. Any of them may be null where it cannot be read.
    /// </summary>
    public class MachineIdentification
    {
        public string MachineGuid { get; set; }
        public string UUID { get; set; }
        public string CPUID { get; set; }
        public string BiosID { get; set; }
        public string BaseID { get; set; }
        public string DiskID { get; set; }
        public string MACID { get; set; }
        public string VideoID { get; set; }
        public string SessionID { get; set; }
    }
}
