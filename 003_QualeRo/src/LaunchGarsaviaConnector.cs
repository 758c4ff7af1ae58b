/*
 * The tray's Launch at Startup check. The Run value that starts this program at sign-in is
 * rewritten on every start, so turning startup off cannot delete it; instead the Explorer's
 * StartupApproved flag for that value is set to disabled or enabled, as the Task Manager does.
 */
using Microsoft.Win32;

namespace QualeRo
{
    internal static class LaunchGarsaviaConnector
    {
        private const string StartupApprovedKey = @"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\StartupApproved\Run";

        /// <summary>
        /// The Run value name that QualeRoApplication.InitializeWindowsStartup writes.
        /// </summary>
        private const string RunValueName = "GarsaviaConnector";

        /// <summary>
        /// The flag's first byte is 2 when the value is enabled and 3 when it is disabled; the
        /// other 11 bytes hold the time it was disabled, left zero here.
        /// </summary>
        private const byte Enabled = 2;
        private const byte Disabled = 3;

        /// <summary>
        /// True unless the flag is present and says disabled; with no flag Windows runs the value.
        /// </summary>
        internal static bool GetStartupStatus()
        {
            var flag = Registry.GetValue(StartupApprovedKey, RunValueName, null) as byte[];
            return flag == null || flag.Length == 0 || (flag[0] & 1) == 0;
        }

        /// <summary>
        /// The startup state that clicking the item asks for: the opposite of its checkmark.
        /// </summary>
        internal static bool toggleStatusValue(bool isChecked)
        {
            return !isChecked;
        }

        internal static void ResetStartupStatusWithGarsaviaConnector(bool launchAtStartup)
        {
            var flag = new byte[12];
            flag[0] = launchAtStartup ? Enabled : Disabled;
            Registry.SetValue(StartupApprovedKey, RunValueName, flag, RegistryValueKind.Binary);
        }
    }
}
