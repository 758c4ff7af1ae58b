/*
 * Lets another process, such as the installer, close the running instance: while started, a pool
 * thread checks every 100 ms whether a named mutex is held elsewhere, and if it is, the WPF
 * application is shut down.
 */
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

        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);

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
