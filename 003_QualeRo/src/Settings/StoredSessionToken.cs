/*
 * Data contract pairing a session id with a refresh token; both internal members still serialize.
 */
using System.Runtime.Serialization;

namespace QualeRo.Settings
{
		[DataContract]
		internal class StoredSessionToken
		{
				[DataMember]
				internal string SessionId { get; set; }

				[DataMember]
				internal string RefreshToken { get; set; }
		}
}
