/*
 * Passes a URI to the Windows shell, which opens it in its registered handler, and frees any
 * process handle returned.
 */
using System.Diagnostics;

namespace QualeRo.Utils
{
    class OpenUri
    {
        public static void Navigate(string uri)
        {
            Process p = Process.Start(new ProcessStartInfo(uri)
            {
                WorkingDirectory = System.IO.Path.GetTempPath(),
                UseShellExecute = true
            }
            );
            if (p != null) p.Dispose();
        }
    }
}
