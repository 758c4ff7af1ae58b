/*
 * Stores named records as files in a per-user settings folder, encrypting each one twice: first
 * with AES under a key the caller supplies, then wrapping the result with Windows DPAPI for the
 * current user. Load and Save build a name.store path from the record name. Each holds a named
 * mutex derived from that path for the whole read or write, so processes sharing the file take
 * turns, and releases it in a finally block. Callers pass delegates that do the actual serializing
 * or deserializing through the crypto stream. If DPAPI unwrapping fails, Load falls back to
 * reading the AES-only format. The folder properties check environment-variable overrides before
 * the fixed system locations.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;

namespace QualeRo.Settings
{
    /// <summary>
    /// Encapsulates information about the user session
    /// </summary>
    [DataContract]
    class SessionToken
    {
        [DataMember]
        internal string IdToken { get; set; }
        [DataMember]
        internal string AccesToken { get; set; }
        [DataMember]
        internal string RefreshToken { get; set; }
        [DataMember]
        internal DateTime Expiry { get; set; }

        /// <summary>
        /// Data contract deserialization does not run constructors, so records read back from a
        /// store get their values only from the serialized members.
        /// </summary>
        internal SessionToken(string idToken, string accessToken, string refreshToken, DateTime expiry)
        {
            this.IdToken = idToken;
            this.AccesToken = accessToken;
            this.RefreshToken = refreshToken;
            this.Expiry = expiry;
        }
    }

    /// <summary>
    /// Encapsulates the program company ID and company key sent to the service
    /// </summary>
    [DataContract]
    class ExternalAppInformation
    {
        [DataMember]
        public string ProgCompanyID { get; set; }
        [DataMember]
        public string ProgCompanyKey { get; set; }
        [DataMember]
        public string ProgApplication { get; set; }
        [DataMember]
        public string ProgVersion { get; set; }
        /// <summary>
        /// DataMember includes these members in the serialized contract even though they are
        /// internal.
        /// </summary>
        [DataMember]
        internal string ApplicationExeSHA256 { get; set; }
        [DataMember]
        internal string GeodistSHA256 { get; set; }
    }

    /// <summary>
    /// NOTE: do not use in a task based context. The shadow copy functionality that allows settings
    /// to be shared between different processes requires the use of a window mutex, which must only
    /// be released on the thread that aqcuired it, which isn't guaranteed in a task context.
    /// </summary>
    class StoreHelpers
    {
        /// <summary>
        /// Appended under the per-user, common application data or common documents folder by the
        /// directory properties below.
        /// </summary>
        private const string SETTIINGS_DIR = "QualeRo Settings";

        /// <summary>
        /// Returns true when no file exists, without calling defaultConstructor, and also after a
        /// successful read or a successful reset to defaults. It returns false only when the reset
        /// itself throws. keyArray must be 48 bytes: the first 32 form the key and the last 16 form
        /// the IV.
        /// </summary>
        internal static bool Load(string name, byte[] keyArray, Action<CryptoStream> deserialiationMethod, Action defaultConstructor)
        {
            var filename = MakeFilename(name);
            bool hasMutex;

            // The using block disposes the mutex handle only after the finally below has released
            // ownership.
            using (var mut = LockStoreMutex(filename, out hasMutex))
            {
                try
                {
                    if (File.Exists(filename))
                    {
                        using (var fromStream = File.OpenRead(filename))
                        {
                            using (var protectedStream = new MemoryStream())
                            {
                                // The whole file is buffered because DPAPI unprotects byte arrays,
                                // not streams.
                                fromStream.CopyTo(protectedStream);
                                var bytes = protectedStream.ToArray();
                                // On a CryptographicException, bytes keeps the raw file content,
                                // and the finally then decrypts it as AES-only data; the finally
                                // also runs after a successful unwrap.
                                try
                                {
                                    // New implementation is to store values in a file protected by the Windows DPAPI
                                    bytes = ProtectedData.Unprotect(bytes, null, DataProtectionScope.CurrentUser);
                                }
                                catch (CryptographicException)
                                {
                                    // If this fails we are reading an old pre-Windows 10 setting file for backwards
                                    // compatibility.
                                }
                                finally
                                {
                                    using (var ms = new MemoryStream(bytes))
                                    {
                                        using (var currentAlg = Aes.Create())
                                        {
                                            // Example: a 48-byte array gives bytes 0–31 as the
                                            // AES-256 key and bytes 32–47 as the IV. Any other IV
                                            // length makes the setter throw, which sends control
                                            // to the reset path.
                                            currentAlg.Key = keyArray.Take(32).ToArray();
                                            currentAlg.IV = keyArray.Skip(32).ToArray();
                                            var decryptor = currentAlg.CreateDecryptor(currentAlg.Key, currentAlg.IV);
                                            using (var cryptoStream = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                                            {
                                                // A wrong key or damaged data usually raises a
                                                // padding CryptographicException here, which reaches
                                                // the outer catch and triggers the reset.
                                                deserialiationMethod(cryptoStream);
                                            }
                                            fromStream.Close();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Deleting the unreadable file means the next Load finds no file, instead of
                    // failing on the same content again.
                    try
                    {
                        // If loading fails, create empty record and delete underlying file as
                        // it may be corrupt
                        if (File.Exists(filename))
                        {
                            File.Delete(filename);
                        }
                        // Called only on this failure path; a missing file leaves the caller's
                        // state untouched.
                        defaultConstructor();
                    }
                    catch
                    {
                        return false;
                    }
                }
                finally
                {
                    // ReleaseMutex throws if the thread does not own the mutex, and it must run on
                    // the thread that acquired it.
                    if (hasMutex)
                    {
                        mut.ReleaseMutex();
                    }
                }
            }

            return true;
        }

        private static Mutex LockStoreMutex(string filename, out bool hasHandle)
        {
            // Example: C:\S\a.store becomes Local\GCC__S_a.store; backslashes and colons are
            // replaced because a backslash in a mutex name is read as a namespace separator. Local
            // limits sharing to the current logon session.
            var mutexName = string.Format(@"Local\GC{0}", filename.Replace(Path.DirectorySeparatorChar, '_').Replace(':', '_'));

            hasHandle = false;
            bool created;

            var mutex = new Mutex(false, mutexName, out created);

            try
            {
                // Waits with no timeout until any other holder, in this process or another,
                // releases the mutex.
                hasHandle = mutex.WaitOne(Timeout.Infinite, false);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex still passes ownership to this thread, so it counts as
                // acquired and must be released later.
                hasHandle = true;
            }

            return mutex;
        }

        /// <summary>
        /// Exceptions are swallowed; the catch removes a partly written file, so a failed save
        /// leaves either the previous store or no store, which Load then treats as absent.
        /// </summary>
        internal static void Save(string name, byte[] keyArray, Action<CryptoStream> serializationMethod)
        {
            var filename = MakeFilename(name);
            bool hasMutex;

            using (var mut = LockStoreMutex(filename, out hasMutex))
            {
                var saved = false;
                var writing = false;
                try
                {
                    // File.Create fails if the folder is missing, so the folder is created first.
                    if (!Directory.Exists(SettingsDir))
                    {
                        Directory.CreateDirectory(SettingsDir);
                    }
                    using (var currentAlg = Aes.Create())
                    {
                        currentAlg.Key = keyArray.Take(32).ToArray();
                        currentAlg.IV = keyArray.Skip(32).ToArray();
                        var encryptor = currentAlg.CreateEncryptor(currentAlg.Key, currentAlg.IV);
                        using (var ms = new MemoryStream())
                        {
                            using (var cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                            {
                                serializationMethod(cs);
                                // FlushFinalBlock writes the last padded block into ms; without
                                // it, ms.ToArray would miss the final block and decryption would
                                // fail.
                                if (!cs.HasFlushedFinalBlock)
                                    cs.FlushFinalBlock();
                                // We have now protected the settings file with AES, however we also protect the encrypted contents with DPAPI
                                var protectedBytes = ProtectedData.Protect(ms.ToArray(), null, DataProtectionScope.CurrentUser);
                                // The file holds only the DPAPI output, which only the same
                                // Windows user can unwrap, and Load expects exactly that format
                                // first.
                                writing = true;
                                if (File.Exists(filename))
                                {
                                    File.Delete(filename);
                                }
                                using (var toStream = File.Create(filename))
                                {
                                    toStream.Write(protectedBytes, 0, protectedBytes.Length);
                                    toStream.Close();
                                }
                            }
                        }
                        // Set only after the file has been fully written and closed, so the catch
                        // removes only partial or stale files.
                        saved = true;
                    }
                }
                catch
                {
                    // A file that exists after a failure during the write is partly written, and
                    // removing it makes the next Load report no file.
                    if (writing && !saved && File.Exists(filename))
                    {
                        File.Delete(filename);
                    }
                }
                finally
                {
                    if (hasMutex)
                    {
                        mut.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Delete the contents and the parent folder which contains  the settings. If the settings directory is missing then do nothing.
        /// If the contents cannot be deleted, an Exception will be propagated.
        /// </summary>
        /// <exception cref="System.IO.IOException">Is thrown if an I/O error occurs</exception>
        internal static void DeleteSettingsDir()
        {
            // Removes every store file along with any other content in the folder.
            if (Directory.Exists(SettingsDir))
            {
                Directory.Delete(SettingsDir, true);
            }
        }

        /// <summary>
        /// The location where the store is saved.  Using it to save other settings is a bad idea, use
        /// AppDomain.CurrentDomain.SetData or similar functionality.  This is only used because the new
        /// data setting implementation requires setting files and we didn't want to change our install
        /// </summary>
        internal static string SettingsDir
        {
            get
            {
                // give test team a way to change store location.
                var overrideDir = System.Environment.GetEnvironmentVariable("QUALERO_DIRECTORY");
                // An override is used only when it names an existing folder; for example, a path
                // that does not exist falls back to the default below.
                if (!string.IsNullOrWhiteSpace(overrideDir) && Directory.Exists(overrideDir))
                {
                    return overrideDir;
                }

                // The local, non-roaming per-user application data folder keeps the stores on this
                // machine only.
                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixritra"), SETTIINGS_DIR);
            }
        }

        /// <summary>
        /// Shared by all users of the machine, with its own override variable, which is separate
        /// from the one used by SettingsDir.
        /// </summary>
        internal static string PublicSettingsDir
        {
            get
            {
                var overrideDir = System.Environment.GetEnvironmentVariable("IXRITRA_LICENSE_DIR");
                if (!string.IsNullOrWhiteSpace(overrideDir) && Directory.Exists(overrideDir))
                {
                    return overrideDir;
                }

                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ixritra"), SETTIINGS_DIR);
            }
        }

        /// <summary>
        /// Follows the same override-then-default rule, rooted in the common documents folder.
        /// </summary>
        internal static string PublicDocumentsDir
        {
            get
            {
                var overrideDir = System.Environment.GetEnvironmentVariable("QUALERO_SHARED_DIRECTORY");
                if (!string.IsNullOrWhiteSpace(overrideDir) && Directory.Exists(overrideDir))
                {
                    return overrideDir;
                }

                return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments), "Ixritra"), SETTIINGS_DIR);
            }
        }

        internal static string MakeFilename(string name)
        {
            // Example: the name "session" gives SettingsDir\session.store. SettingsDir is
            // evaluated again on each call, so a change to the override takes effect on the next
            // Load or Save.
            return Path.Combine(SettingsDir, string.Format("{0}.store", name));
        }

        internal static string CacheDefaultPublishPath
        {
            get
            {
                // GetTempPath ends with a separator, so plain concatenation forms a valid path;
                // the folder is created on first read if it is missing.
                var folder = Path.GetTempPath() + "garsavia\\publish";
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                return folder;
            }
        }

        internal static string CacheDefaultDownloadPath
        {
            get
            {
                // Follows the same rule as the publish path and sits under the same temp
                // subfolder.
                var folder = Path.GetTempPath() + "garsavia\\download";
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                return folder;
            }
        }
    }
}
