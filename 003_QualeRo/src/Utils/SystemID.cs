using System;

namespace QualeRo.Utils
{
    /// <summary>
    /// Describes the machine to the identity service.
    /// </summary>
    internal static class SystemID
    {
        /// <summary>
        /// The operating system's name and version, as sent with update checks and system
        /// information, e.g. "Microsoft Windows NT 10.0.19045.0".
        /// </summary>
        internal static string GetOperatingSystemVersion()
        {
            return Environment.OSVersion.VersionString;
        }
    }
}
