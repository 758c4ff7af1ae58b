/*
 * Data contracts for JSON messages. One carries a session id, a request identifier, a user token
 * and an entitlement message; the other wraps a single string payload.
 */
using System.Runtime.Serialization;

namespace QualeRo.Utils
{
    [DataContract]
    class JSONEncryptedDataObject
    {
        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public string RequestIdentifier { get; set; }

        [DataMember]
        public  Ixritra.Id.Client.API.DataContracts.OAuthUserToken UserToken { get; set; }

        [DataMember]
        public Ixritra.Id.Client.API.EntitlementMessage Entitlement { get; set; }
    }

    [DataContract]
    class JSONResponse
    {
        [DataMember]
        public string Data { get; set; }
    }
}
