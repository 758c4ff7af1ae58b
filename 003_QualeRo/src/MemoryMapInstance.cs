/*
 * Publishes this instance's named pipe name and port so that other processes can find them. Start
 * queues StartInstance on the thread pool, which writes the values into two named memory-mapped
 * files and into AES-encrypted port files in a per-session folder and in its parent. It then holds
 * a delete-on-close state file open and blocks in WaitForStop until Stop signals the shared static
 * event. After that it deletes the port files, then disposes the maps and the legacy lock.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using QualeRo.Settings;

namespace QualeRo
{
    class MemoryMapInstance
    {
        /// <summary>
        /// Static, so one Stop call releases the wait of every running instance; nothing resets it.
        /// </summary>
        private static ManualResetEvent evt = new ManualResetEvent(false);
        private string pipeName;
        private int port;

        /// <summary>
        /// Key and IV feed the Aes instance in WritePortInfoToFile, so a reader of the port files
        /// needs the same pair to decrypt them.
        /// </summary>
        private static byte[] Key = new byte[32];
        private static byte[] IV = new byte[16];

        /// <summary>
        /// The map names are global kernel object names opened by other processes; the file names
        /// are leaf names used both in the session folder and in its parent.
        /// </summary>
        private const string MAP_NAME = "GC_NP_uqb1idvly03";
        private const string MAP_SOCKET_NAME = "GC_IP_rewafdankjtw42";
        private const string FILE_GC_RUNNING_NAME = "GC_IP_rfdsatrwerew31";
        private const string FILE_SOCKET_NAME = "GC_IP_4532gdfafe5324";

        public MemoryMapInstance(string pipeName, int port)
        {
            this.pipeName = pipeName;
            this.port = port;
        }

        public void Start()
        {
            // With an empty pipe name or port zero, nothing is created and Stop has nothing to
            // release.
            if(String.IsNullOrEmpty(pipeName) || port == default(int))
            {
                return;
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(StartInstance));
        }

        public void Stop()
        {
            evt.Set();
        }

        /// <summary>
        /// CreateNew throws when the name already exists; then both results are null, and if only
        /// the second map failed the first is disposed so neither stays published.
        /// </summary>
        private Tuple<MemoryMappedFile, MemoryMappedFile> CreateFile()
        {
            MemoryMappedFile mmfSocket = null;
            MemoryMappedFile mmf;
            try
            {
                mmfSocket = MemoryMappedFile.CreateNew(MAP_SOCKET_NAME, 1024L);
                mmf = MemoryMappedFile.CreateNew(MAP_NAME, 1024L);
            }
            catch
            {
                if (mmfSocket != null)
                {
                    mmfSocket.Dispose();
                }
                mmfSocket = null;
                mmf = null;
            }

            return Tuple.Create<MemoryMappedFile, MemoryMappedFile>(mmfSocket, mmf);
        }

        /// <summary>
        /// Per-session folder name, so instances in different sessions write separate port and
        /// state files.
        /// </summary>
        private static string SESSION_ID = System.Diagnostics.Process.GetCurrentProcess().SessionId.ToString();

        private void StartInstance(object stateInfo)
        {
            // create the folder if it doesn't exist.
            if (!Directory.Exists(StoreHelpers.PublicDocumentsDir))
            {
                Directory.CreateDirectory(StoreHelpers.PublicDocumentsDir);
            }

            string sessionDir = Path.Combine(StoreHelpers.PublicDocumentsDir, SESSION_ID);
            if (!Directory.Exists(sessionDir))
            {
                Directory.CreateDirectory(sessionDir);
            }
            string fileState = Path.Combine(sessionDir, FILE_GC_RUNNING_NAME);
            string fileSocket = Path.Combine(sessionDir, FILE_SOCKET_NAME);

            string fileStateLegacy = Path.Combine(StoreHelpers.PublicDocumentsDir, FILE_GC_RUNNING_NAME);
            string fileSocketLegacy = Path.Combine(StoreHelpers.PublicDocumentsDir, FILE_SOCKET_NAME);

            FileStream fsLock = null;
            Tuple<MemoryMappedFile, MemoryMappedFile> mmfs = CreateFile();
            // Maps are written only when both names were created.
            if (mmfs.Item1 != null && mmfs.Item2 != null)
            {
                WritePortInfoToMemoryMappedFile(mmfs.Item1);
                WriteNamedPipeInfoToMemoryMappedFile(mmfs.Item2);
            }

            // FileMode.Create truncates any earlier file, and FileShare.None blocks readers during
            // the write.
            using (FileStream fs = new FileStream(fileSocket, FileMode.Create,
                FileAccess.ReadWrite, FileShare.None, 1024))
            {
                WritePortInfoToFile(fs);
            }

            // The copy in the parent folder is optional; any failure is ignored.
            try
            {
                using (FileStream fs = new FileStream(fileSocketLegacy, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.None, 1024))
                {
                    WritePortInfoToFile(fs);
                }
            }
            catch
            {

            }

            // Kept open for the whole run, so the state file exists only while this instance
            // waits, and the OS removes it when the handle closes.
            using (new FileStream(fileState, FileMode.Create,
                FileAccess.ReadWrite, FileShare.ReadWrite, 1024, FileOptions.DeleteOnClose))
            {
                try
                {
                    fsLock = new FileStream(fileStateLegacy, FileMode.Create,
                    FileAccess.ReadWrite, FileShare.ReadWrite, 1024, FileOptions.DeleteOnClose);
                }
                catch
                {
                    fsLock = null;
                }

                WaitForStop();

                try
                {
                    File.Delete(fileSocket);
                    // The legacy port file is deleted only if this instance obtained the legacy
                    // state file.
                    if (fsLock != null)
                    {
                        File.Delete(fileSocketLegacy);
                    }
                        
                }
                catch
                { }
            }

            // The maps stay alive until after the stop signal, because a named map disappears once
            // its last handle is closed.
            if (mmfs.Item1 != null)
            {
                mmfs.Item1.Dispose();
            }
            if (mmfs.Item2 != null)
            {
                mmfs.Item2.Dispose();
            }
            if (fsLock != null)
            {
                fsLock.Close();
            }
        }

        private static void WaitForStop()
        {
            // The loop body is empty, so this amounts to waiting until evt is set, polling every
            // 300 ms.
            do
            {
                // Check every 0.3 seconds
            }
            while (!evt.WaitOne(300));
        }

        private void WritePortInfoToMemoryMappedFile(MemoryMappedFile mmf)
        {
            using (MemoryMappedViewStream stream = mmf.CreateViewStream())
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                // Writes the port as a 4-byte little-endian int at offset 0 of the map.
                writer.Write(port);
            }            
        }

        private void WriteNamedPipeInfoToMemoryMappedFile(MemoryMappedFile mmf)
        {
            using (MemoryMappedViewStream stream = mmf.CreateViewStream())
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                // BinaryWriter stores the string with a 7-bit encoded length prefix, followed by
                // its UTF-8 bytes.
                writer.Write(pipeName);
            }
        }

        private void WritePortInfoToFile(FileStream fs)
        {
            using (Aes myAes = Aes.Create())
            {
                myAes.Key = Key;
                myAes.IV = IV;
                ICryptoTransform encryptor = myAes.CreateEncryptor(myAes.Key, myAes.IV);
                using (MemoryStream memoryStream = new MemoryStream())
                using (CryptoStream csEncrypt = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    // The 4 bytes from BitConverter follow machine byte order. With the default
                    // PKCS7 padding, 12 bytes of 0x0C are added, so the file holds one 16-byte
                    // block.
                    byte[] buffer = BitConverter.GetBytes(port);
                    csEncrypt.Write(buffer, 0, buffer.Length);
                    csEncrypt.FlushFinalBlock();
                    // Rewinds the stream, since writing left its position at the end and CopyTo
                    // would otherwise copy nothing.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    memoryStream.CopyTo(fs);
                    fs.Flush();
                }
            }
        }

    }
}
