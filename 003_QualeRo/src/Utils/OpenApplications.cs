using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace QualeRo.Utils
{
    /// <summary>
    /// This is the class to contain the list of open applications.
    /// </summary>
    [DataContract]
    class OpenApplications
    {
        /// <summary>
        /// Creates the list when it is missing or when forced, and flags whether it has entries.
        /// </summary>
        /// <param name="force">Whether to always create a new list.</param>
        internal void SetDefaults(bool force)
        {
            // A deserialized object can arrive with a null list, so this guarantees a usable list;
            // force drops any existing entries.
            if (force || ListOfOpenApplications == null)
            {
                ListOfOpenApplications = new SortedList<int, Tuple<string, string, bool>>();
                HasOpenedApplication = false;
            }

            // This only ever sets the flag to true. The flag is not a data member, so it must be
            // recomputed here after deserialization.
            if (ListOfOpenApplications.Count > 0)
                HasOpenedApplication = true;
        }

        /// <summary>
        /// The open applications.
        /// </summary>
        [DataMember]
        internal SortedList<int, Tuple<string, string, bool>> ListOfOpenApplications { get; set; }

        /// <summary>
        /// Whether there is at least one open application.
        /// </summary>
        internal bool HasOpenedApplication { get; set; }
    }

}
