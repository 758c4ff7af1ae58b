/*
 * Keeps one process-wide settings object holding the chosen service stack and persists it as
 * DataContract XML under the user's local application data. Load replaces the instance from the
 * file if the file exists, and on a read failure it deletes the file and resets to defaults. Save
 * rewrites the file and then closes the client so the client picks up the change. The default is
 * Production unless an environment variable names another value.
 */
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Ixritra.Services.Config
{
    [DataContract]
    public class Settings
    {
        private Settings()
        {
            SetDefaults();
        }
        
        private static string SettingsDir => Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Ixritra"), @"ServiceStack" );
        private static string SettingsFile => Path.Combine(SettingsDir, @"settings.config");

        /// <summary>
        /// Load settings
        /// </summary>
        public static void Load()
        {
            try
            {
                // If there is no file, the current instance is left as it is.
                if (File.Exists(SettingsFile))
                {
                    using var fileStream = File.OpenRead(SettingsFile);
                    var serializer = new DataContractSerializer(typeof(Settings));
                    // DataContractSerializer does not run constructors, so SetDefaults is skipped
                    // for a loaded instance and the stored value is used as read.
                    instance = (Settings) serializer.ReadObject(fileStream);
                    fileStream.Close();
                }
            }
            catch
            {
                if (File.Exists(SettingsFile)) File.Delete(SettingsFile);
                instance = new Settings();
            }
        }

        /// <summary>
        /// Save the current settings.
        /// </summary>
        public static void Save()
        {
            try
            {
                //if setting File folder does not exist, create it first
                if (!Directory.Exists(SettingsDir)) Directory.CreateDirectory(SettingsDir);

                // The file is removed first so nothing from an earlier write is left in it.
                if (File.Exists(SettingsFile)) File.Delete(SettingsFile);

                using (var fileStream = File.Create(SettingsFile))
                {
                    var serializer = new DataContractSerializer(typeof(Settings));
                    serializer.WriteObject(fileStream, instance);
                    fileStream.Close();
                }

                // kill Ixritra Connect so the settings would take effect immediate
                ExitQualeRo();
            }
            catch
            {
                // Any half-written file is removed, so a later Load finds no file and keeps the
                // current instance.
                if (File.Exists(SettingsFile)) File.Delete(SettingsFile);
            }
        }

        /// <summary>
        /// Any exception from killing the client is swallowed here, so it cannot reach Save's catch
        /// and delete the file that was just saved.
        /// </summary>
        private static void ExitQualeRo()
        {
            try
            {
                global::QuadeNor.KillSwitch.KillQualeRo();
            }
            catch { }
        }

        private void SetDefaults()
        {
            // Production is assigned first, so a missing or invalid variable leaves it in place.
            ServiceStackChoice = ServiceStackChoice.Production;
            try
            {
                var envValue = System.Environment.GetEnvironmentVariable("QUALERO_STACK");
                // This TryParse overload is case-sensitive and also accepts numbers. For example,
                // "Staging" and "2" both give Staging, while "staging" fails and keeps Production.
                if (!string.IsNullOrWhiteSpace(envValue) && Enum.TryParse<ServiceStackChoice>(envValue, out var parsed))
                {
                    ServiceStackChoice = parsed;
                }
            }
            catch { }
        }

        /// <summary>
        /// Gets the Instance.
        /// </summary>
        public static Settings Instance => instance;

        /// <summary>
        /// The static initializer runs SetDefaults, so Instance has a value before any Load is
        /// called.
        /// </summary>
        private static Settings instance = new Settings();

        /// <summary>
        /// This is the only persisted member.
        /// </summary>
        [DataMember]
        public ServiceStackChoice ServiceStackChoice { get; set; }
    }
}
