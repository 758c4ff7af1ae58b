using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace QualeRo.Models
{
    /// <summary>
    /// Writes an installer to a file block by block and starts it; used by both update
    /// transactions.
    /// </summary>
    internal static class InstallerDownload
    {
        /// <summary>
        /// Fetches blocks 0 to numberOfBlocks - 1 in order and appends each to path, replacing any
        /// older file. Returns false, leaving no file, when a block does not come.
        /// </summary>
        /// <param name="progress">Called with the bytes written so far after each block</param>
        internal static async Task<bool> DownloadAsync(string path, int numberOfBlocks, Func<int, Task<byte[]>> getBlock, Action<long> progress)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            long position = 0;
            using (var stream = File.Create(path))
            {
                for (int block = 0; block < numberOfBlocks; block++)
                {
                    var data = await getBlock(block);
                    if (data == null)
                    {
                        stream.Close();
                        File.Delete(path);
                        return false;
                    }

                    stream.Write(data, 0, data.Length);
                    position += data.Length;
                    progress(position);
                }
            }

            return true;
        }

        internal static void Start(string path)
        {
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
