/*
 * Fixed names of this program: its name in activity records, its version, and the installer that
 * sits beside the executable and is started for -uninstall and -silent_uninstall.
 */
namespace QualeRo
{
    internal static class Constant
    {
        /// <summary>
        /// The product name recorded with activity log entries.
        /// </summary>
        internal const string ApplicationName = "Garsavia Connector";

        /// <summary>
        /// The installer's file name in the executable's folder.
        /// </summary>
        internal const string InstallerExe = "IxritraConnInstaller.exe";

        /// <summary>
        /// The version of this build, for example "1.2.0.0".
        /// </summary>
        internal static readonly string Version = typeof(Constant).Assembly.GetName().Version.ToString();
    }
}
