/*
 * Lets another process, such as the installer, close the running instance: while started, a pool
 * thread checks every 100 ms whether a named mutex is held elsewhere, and if it is, the WPF
 * application is shut down. TryGracefulClose is the other process's side.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace QualeRo
{
    internal class ExitInstance
    {
        /// <summary>
        /// Whoever wants this instance to exit creates a mutex with this name and holds it.
        /// </summary>
        private const string ExitMutexName = "GarsaviaConnectorExitInstance";

        /// <summary>
        /// How long TryGracefulClose holds the mutex for the instances to end.
        /// </summary>
        private static readonly TimeSpan GracefulCloseTime = TimeSpan.FromSeconds(5);

        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

        /// <summary>
        /// Holds the exit mutex while the running instances of that name see it and shut down, and
        /// answers whether none of them is left.
        /// </summary>
        internal static bool TryGracefulClose(string processName)
        {
            using (var mutex = new Mutex(true, ExitMutexName, out bool createdNew))
            {
                var watch = Stopwatch.StartNew();
                while (Process.GetProcessesByName(processName).Length > 0 && watch.Elapsed < GracefulCloseTime)
                {
                    Thread.Sleep(100);
                }
                if (createdNew)
                {
                    mutex.ReleaseMutex();
                }
            }
            return Process.GetProcessesByName(processName).Length == 0;
        }

        internal void Start()
        {
            ThreadPool.QueueUserWorkItem(WatchForExit);
        }

        internal void Stop()
        {
            stopEvent.Set();
        }

        private void WatchForExit(object state)
        {
            do
            {
                // The mutex is made anew on each pass; it already exists only while another
                // process holds it.
                using (new Mutex(false, ExitMutexName, out bool createdNew))
                {
                    if (!createdNew)
                    {
                        Application.Current?.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Send);
                        break;
                    }
                }
            }
            while (!stopEvent.WaitOne(100));
        }
    }
}
