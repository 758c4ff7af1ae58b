using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace QualeRo.Settings
{
    /// <summary>
    /// The user's settings and session, kept in the "settings" record of StoreHelpers under the
    /// program's aes key. Data contract deserialization runs no constructor, so the defaults are
    /// set again after a record is read.
    /// NOTE: Load and Save hold the store mutex, so call them outside a task based context.
    /// </summary>
    [DataContract]
    internal class Store
    {
        private const string SettingsName = "settings";

        internal static Store Instance { get; private set; } = new Store();

        /// <summary>
        /// True while the user is signed in from the machine's sign-in file, which
        /// IxritraIDUtil.SignedInByFile reads.
        /// </summary>
        internal static bool IsSignedInByFile { get; set; }

        /// <summary>
        /// The file the settings are kept in.
        /// </summary>
        internal static string SettingsFile => StoreHelpers.MakeFilename(SettingsName);

        [DataMember]
        internal SessionToken Token { get; set; }
        [DataMember]
        internal string Email { get; set; }
        [DataMember]
        internal string ExternalId { get; set; }
        [DataMember]
        internal string Name { get; set; }
        [DataMember]
        internal string Language { get; set; }
        [DataMember]
        internal string PublishCachePath { get; set; }
        [DataMember]
        internal string DownloadCachePath { get; set; }
        [DataMember]
        internal int NumberOfDaysToPostponeSoftwareUpdateCheck { get; set; }
        [DataMember]
        internal DateTime LastUpdateCheck { get; set; }
        [DataMember]
        internal DateTime LastSoftwareUpdateCheck { get; set; }
        [DataMember]
        internal bool WorkOfflineOverride { get; set; }
        [DataMember]
        internal bool HasGeoFilesSharePermission { get; set; }
        [DataMember]
        internal string DefaultSubscriptionPoolSelection { get; set; }
        [DataMember]
        internal List<KeyValuePair<ExternalAppInformation, DateTime>> AllowedExternalApps { get; set; }
        /// <summary>
        /// Callers lock the dictionary itself while they read or change it.
        /// </summary>
        [DataMember]
        internal Dictionary<string, DateTime> ApplicationIsAliveRecord { get; set; }

        private Store()
        {
            SetDefaults();
        }

        /// <summary>
        /// Reads the settings; false only when an unreadable record could not be reset.
        /// </summary>
        internal static bool Load()
        {
            return StoreHelpers.Load(SettingsName, Properties.Resources.aes, (cs) =>
            {
                var serializer = new DataContractJsonSerializer(typeof(Store));
                var store = (Store)serializer.ReadObject(cs);
                store.SetDefaults();
                Instance = store;
            },
            () =>
            {
                Instance = new Store();
            });
        }

        internal static void Save()
        {
            StoreHelpers.Save(SettingsName, Properties.Resources.aes, (cs) =>
            {
                var serializer = new DataContractJsonSerializer(typeof(Store));
                serializer.WriteObject(cs, Instance);
            });
        }

        /// <summary>
        /// Deletes every store of the user and starts again from the defaults.
        /// </summary>
        /// <exception cref="IOException">Is thrown if the settings folder cannot be deleted</exception>
        internal static void DeleteSettings()
        {
            StoreHelpers.DeleteSettingsDir();
            Instance = new Store();
        }

        /// <summary>
        /// Fills the members a record read from an older settings file may lack.
        /// </summary>
        private void SetDefaults()
        {
            Language ??= string.Empty;
            PublishCachePath ??= StoreHelpers.CacheDefaultPublishPath;
            DownloadCachePath ??= StoreHelpers.CacheDefaultDownloadPath;
            AllowedExternalApps ??= new List<KeyValuePair<ExternalAppInformation, DateTime>>();
            ApplicationIsAliveRecord ??= new Dictionary<string, DateTime>();
        }
    }
}
