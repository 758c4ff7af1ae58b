using System.Runtime.Serialization;

namespace QualeRo.Utils
{
    /// <summary>
    /// This is the main containier to transport encrypted data.
    /// </summary>
    [DataContract]
    class JSONEncryptedDataObject
    {
        /// <summary>
        /// Current session Id
        /// </summary>
        [DataMember]
        public string SessionId { get; set; }

        /// <summary>
        /// Unique identifier for this request
        /// </summary>
        [DataMember]
        public string RequestIdentifier { get; set; }

        /// <summary>
        /// Entitlement encrypted
        /// </summary>
        [DataMember]
        public Ixritra.Id.Client.API.EntitlementMessage Entitlement { get; set; }
    }

}
