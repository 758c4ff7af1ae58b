namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One application closed on a machine. IsLast flags the last open application.
    /// </summary>
    public class ComplianceApplicationClose
    {
        public string Name { get; set; }
        public int Pid { get; set; }
        public bool IsLast { get; set; }

        public ComplianceApplicationClose(string name, int pid, bool isLast)
        {
            Name = name;
            Pid = pid;
            IsLast = isLast;
        }
    }
}
