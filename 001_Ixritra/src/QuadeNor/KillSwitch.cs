/*
 * Closes the client process so a changed setting takes effect, trying a graceful shutdown before
 * forcing one. The graceful path polls for about five seconds, and if that window passes, every
 * process with the name except the current one is killed. A separate method kills every process
 * whose main executable sits in a given directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace QuadeNor
{
    internal static class KillSwitch
    {
        /// <summary>
        /// Kill QualeRo so the new settings would take effect
        /// </summary>
        public static void KillQualeRo()
        {
            // Kills only processes with this exact name, not every executable in the install
            // directory.
            KillProcessByName("QualeRo");
        }

        private static void KillProcessByName(string processName)
        {
            // do this gracefully first, so if a user is running a process, then it doesn't get abruptly interrupted
            // if not successful, kill the process directly to make sure the new settings take effect right away
            if (!TryGracefulClose(processName))
            {
                ForceKillProcesses(processName);
            }
        }

        private static bool TryGracefulClose(string processName)
        {
            // Polls 50 times with a 100 ms sleep, so it gives up after roughly five seconds.
            for (var i = 0; i < 50; i++)
            {
                var mutexExists = false;
                // Each pass creates or opens the named local mutex and asks for ownership. The out
                // flag is true only when this call created it. The using scope releases the mutex
                // at the end of every pass.
                using var mutex = new Mutex(true, "Local\\QualeRoExitInstance", out mutexExists);
                // Success needs both a newly created mutex and zero matching processes.
                if (mutexExists && Process.GetProcessesByName(processName).Length == 0)
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return false;
        }

        private static void ForceKillProcesses(string processName)
        {
            var thisProcess = Process.GetCurrentProcess();

            // Skips the current process by Id, so the caller never kills itself even if it shares
            // the name.
            foreach (var process in Process.GetProcessesByName(processName).Where(p => p.Id != thisProcess.Id))
            {
                process.Kill();
                // Waits at most three seconds per process before moving on to the next.
                process.WaitForExit(3000);
            }
        }

        /// <summary>
        /// Kill processes that are contained in the same folder specified in the input parameter
        /// </summary>
        /// <param name="directory">Directory containing the exe files that's to be killed </param>
        public static void KillAllProcessLaunchedFromInstallDirectory(string directory)
        {
            foreach (var process in Process.GetProcesses())
            {
                try
                {
                    // The match is an exact, case-insensitive directory match, so processes in
                    // subfolders are not included. Reading MainModule can throw for processes this
                    // caller cannot inspect, and the empty catch skips them.
                    if (string.Equals(directory, Path.GetDirectoryName(process.MainModule.FileName), StringComparison.InvariantCultureIgnoreCase))
                    {
                        process.Kill();
                        process.WaitForExit(3000);
                    }
                }
#pragma warning disable S2486 // Generic exceptions should not be ignored
                catch { }
#pragma warning restore S2486 // Generic exceptions should not be ignored
            }
        }
    }
}
