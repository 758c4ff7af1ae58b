namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One application opened on a machine; pid is for information only.
    /// </summary>
    public class ComplianceApplicationOpen
    {
        public string Name { get; set; }
        public string Version { get; set; }
        public int Pid { get; set; }
        public string LicenseId { get; set; }

        public ComplianceApplicationOpen(string name, string version, int pid, string licenseId)
        {
            Name = name;
            Version = version;
            Pid = pid;
            LicenseId = licenseId;
        }
    }
}
