using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixritra.Id.Client.API;

namespace QualeRo.Utils
{
    /// <summary>
    /// Stored copy of an entitlement message for one product: its pools, pool type, the machine
    /// it was issued for and the user it belongs to, plus the program's own flags for it. The
    /// entitlement store keeps these as JSON.
    /// </summary>
    [DataContract]
    class EntitlementSet
    {
        /// <summary>
        /// The pool type decides what the signature binds: Flexible and Shareable sets the user
        /// and the machine, LicenseFile sets the machine, FlexLM sets neither and skip the machine
        /// check. None is a type the message names that this program does not know.
        /// </summary>
        internal enum PoolType
        {
            None,
            FlexLM,
            Flexible,
            LicenseFile,
            Shareable
        }

        /// <summary>
        /// Product name the set was stored for.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public PoolType Type { get; set; }

        /// <summary>
        /// Base64 of the JSON MachineIdentification the set was issued for.
        /// </summary>
        [DataMember]
        public string MachineData { get; set; }

        [DataMember]
        public string XIDIdentifier { get; set; }

        [DataMember]
        public List<EntitlementPool> Pools { get; set; }

        /// <summary>
        /// Days of cache left when the user was last warned that the cache expires.
        /// </summary>
        [DataMember]
        public int LastCacheReminder { get; set; }

        [DataMember]
        public bool IsSharable { get; set; }

        [DataMember]
        public bool ReleaseOnAppClose { get; set; }

        public EntitlementSet()
        {
            Pools = new List<EntitlementPool>();
        }

        public EntitlementSet(EntitlementMessage message)
        {
            Type = Enum.TryParse(message.Type, true, out PoolType type) ? type : PoolType.None;
            MachineData = message.MachineData;
            XIDIdentifier = message.XIDIdentifier;
            Pools = new List<EntitlementPool>();
            foreach (var pool in message.Pools ?? new List<Ixritra.Id.Client.API.EntitlementPool>())
            {
                Pools.Add(new EntitlementPool(pool));
            }
        }
    }
}
