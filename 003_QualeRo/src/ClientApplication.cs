/*
 * The local program on the other end of a service connection: its kind, its process id (-1 when
 * unknown) and the file version of its executable.
 */
using QualeRo.Utils;

namespace QualeRo
{
    internal class ClientApplication
    {
        public ClientApplication(ClientApplicationType application, int pid, string version = "")
        {
            Application = application;
            Pid = pid;
            Version = version;
        }

        public ClientApplicationType Application { get; }

        public int Pid { get; }

        public string Version { get; }

        public bool IsApplication(ClientApplicationType application)
        {
            return Application == application;
        }

        /// <summary>
        /// Product and version as a user agent, e.g. "Leapfrog/2024.1.0".
        /// </summary>
        public string UserAgent()
        {
            return string.IsNullOrEmpty(Version) ? Application.GetProductString() : $"{Application.GetProductString()}/{Version}";
        }
    }
}
