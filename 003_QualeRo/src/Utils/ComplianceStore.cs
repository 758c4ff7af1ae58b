/*
 * Keeps a saved record of the application processes that are open, each keyed by process id and
 * application name, along with whether its open message reached the server. The static constructor
 * loads the encrypted store once. After that, Add, Remove and RemoveIfNotSent change the shared
 * OpenApplications under a lock and write the whole list back through Save. Load and Save pass
 * JSON stream callbacks to StoreHelpers with the same file name and resource, so one writes what
 * the other reads. OpenApplications holds the sorted list and a flag that is not saved, which
 * SetDefaults rebuilds from the list's count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using Newtonsoft.Json;
using QualeRo.Settings;

namespace QualeRo.Utils
{
    /// <summary>
    /// ComplianceStore
    /// Saves and reads the state of products opened on this machine
    /// </summary>
    internal class ComplianceStore
    {
        private static readonly string FileName;
        /// <summary>
        /// Shared by every method here; each change to it is made under a lock on this instance and
        /// followed by Save.
        /// </summary>
        internal static OpenApplications OpenApplications;
        

        static ComplianceStore()
        {
            FileName = "sccState";
            OpenApplications = new OpenApplications();
            // Runs inside the static constructor, so the first use of any ComplianceStore member
            // reads the store before Add or Remove can touch the list.
            Load();
        }

        /// <summary>Add application to list of opened applications and persisting this list</summary>
        /// <param name="applications">List of applications</param>
        /// <param name="parameters">Parameters stored with each application</param>
        /// <param name="sentOpen">Indicates wheter the compliance open message has been successfully sent to the server</param>
        internal static void Add(List<ComplianceApplication> applications, Dictionary<string, string> parameters, bool sentOpen)
        {
            lock (OpenApplications)
            {
                foreach (ComplianceApplication a in applications)
                {
                    // The key joins pid and name with a hyphen, for example pid 1234 and name
                    // "Editor" give "1234-Editor".
                    string key = MakeKey(a.Pid, a.ApplicationName);
                    // Set once per application, so an empty list leaves the flag as it was, while
                    // Save below still runs.
                    OpenApplications.HasOpenedApplication = true;
                    // Adding the same pid and name again replaces the version, sentOpen and
                    // parameters in place instead of adding a second entry; every application in
                    // one call stores the same parameters dictionary.
                    if (!OpenApplications.ListOfOpenApplications.ContainsKey(key))
                    {
                        OpenApplications.ListOfOpenApplications.Add(key, Tuple.Create(a.Pid, a.ApplicationName, a.ApplicationVersion, sentOpen, parameters));
                    }
                    else
                    {
                        OpenApplications.ListOfOpenApplications[key] = Tuple.Create(a.Pid, a.ApplicationName, a.ApplicationVersion, sentOpen, parameters);
                    }
                }

                // Called inside the lock, so the file written matches the list as it stands after
                // this batch.
                Save();
            }
        }

        /// <summary>Removes application from list of opened applications and persisting this list</summary>
        /// <param name="applications">List of applications</param>
        internal static void Remove(List<ComplianceApplication> applications)
        {
            lock (OpenApplications)
            {
                // Tracks whether any key was removed, so applications that are not in the list
                // cause no write.
                bool hasChanged = false;
                foreach (ComplianceApplication a in applications)
                {
                    string key = MakeKey(a.Pid, a.ApplicationName);
                    if (OpenApplications.ListOfOpenApplications.ContainsKey(key))
                    {
                        OpenApplications.ListOfOpenApplications.Remove(key);
                        hasChanged = true;
                    }
                }

                if (hasChanged)
                {
                    Save();
                }
            }
        }

        /// <summary>Removes unsent application from list of opened applications and persisting this list</summary>
        /// <remarks>Will not remove sent applications</remarks>
        /// <param name="applications">List of applications</param>
        internal static void RemoveIfNotSent(List<ComplianceApplication> applications)
        {
            lock (OpenApplications)
            {
                bool hasChanged = false;
                foreach (ComplianceApplication a in applications)
                {
                    string key = MakeKey(a.Pid, a.ApplicationName);
                    // Item4 is the sentOpen flag stored by Add; entries whose open message was
                    // sent stay in the list.
                    if (OpenApplications.ListOfOpenApplications.ContainsKey(key) && !OpenApplications.ListOfOpenApplications[key].Item4)
                    {
                        OpenApplications.ListOfOpenApplications.Remove(key);
                        hasChanged = true;
                    }
                }

                if (hasChanged)
                {
                    Save();
                }
            }
        }       

        /// <summary>Read compliance state from the encrypted store</summary>
        private static void Load()
        {
            // The first callback parses the decrypted stream as JSON; the second, whenever
            // StoreHelpers invokes it, starts again from an empty list.
            StoreHelpers.Load(FileName, Properties.Resources.aes, (cs) =>
            {
                using (StreamReader reader = new StreamReader(cs))
                {
                    using (JsonReader jsonReader = new JsonTextReader(reader))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        OpenApplications = serializer.Deserialize<OpenApplications>(jsonReader);
                        // Supplies a list when the JSON held none, and derives
                        // HasOpenedApplication again, since that flag is never written.
                        OpenApplications.SetDefaults();
                    }
                }               
            },
            () =>
            {
                OpenApplications = new OpenApplications();
            });
        }

        /// <summary>Save compliance state</summary>
        private static void Save()
        {
            StoreHelpers.Save(FileName, Properties.Resources.aes, (cs) =>
            {
                using (StreamWriter writer = new StreamWriter(cs))
                {
                    using (JsonWriter jsonWriter = new JsonTextWriter(writer))
                    {
                        JsonSerializer serializer = new JsonSerializer();
                        // Because OpenApplications is a DataContract, Json.NET writes only its
                        // DataMember members, so only the list reaches the file.
                        serializer.Serialize(jsonWriter, OpenApplications);
                    }
                }               
            });
        }
       
        /// <summary>Creates the dictionary key from the process id and app name</summary>
        /// <param name="pid">Process id</param>
        /// <param name="applicationName">Application Name</param>
        /// <returns>The key to use for the dictiionary</returns>
        private static string MakeKey(int pid, string applicationName)
        {
            // For example, pid 42 and "Viewer" give "42-Viewer".
            return $"{pid}-{applicationName}";
        }
    }

    /// <summary>
    /// With DataContract, Json.NET switches to opt-in, so only members marked DataMember are
    /// serialized, even non-public ones.
    /// </summary>
    [DataContract]

    internal class OpenApplications
    {
        internal OpenApplications()
        {
            // Each tuple holds pid, application name, version, the sentOpen flag and the
            // parameters, in that order.
            ListOfOpenApplications = new SortedList<string, Tuple<int, string, string, bool, Dictionary<string,string>>>();
        }

        /// <summary>
        /// With force set to true, all entries are dropped; otherwise a new list is made only when
        /// deserialization left it null.
        /// </summary>
        internal void SetDefaults(bool force = false)
        {           
            if (force || ListOfOpenApplications == null)
            {
                ListOfOpenApplications = new SortedList<string, Tuple<int, string, string, bool, Dictionary<string, string>>>();
            }

            if (ListOfOpenApplications.Count > 0)
            {
                HasOpenedApplication = true;
            }
        }

        [DataMember]
        internal SortedList<string, Tuple<int, string, string, bool, Dictionary<string, string>>> ListOfOpenApplications { get; set; }

        /// <summary>
        /// Not persisted. It becomes true after any Add or after loading a non-empty list, and
        /// nothing here sets it back to false.
        /// </summary>
        internal bool HasOpenedApplication { get; set; }
    }
}
