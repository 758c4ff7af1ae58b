/*
 * Holds a session's ID, access and refresh token strings and an expiry time as a data contract, so
 * DataContractSerializer saves and restores all four together.
 */
using System;
using System.Runtime.Serialization;

namespace QualeRo.Settings
{
    [DataContract]
    internal class SessionToken
    {
        private string idToken;
        private string accessToken;
        private string refreshToken;
        /// <summary>
        /// Holds DateTime.MinValue until assigned; any DateTimeKind that is set is kept through
        /// serialization.
        /// </summary>
        private DateTime expiry;

        [DataMember]
        internal string IdToken
        {
            get
            {
                return this.idToken;
            }
            set
            {
                idToken = value;
            }
        }

        /// <summary>
        /// Serialized under the property name exactly as written, so renaming it changes the stored
        /// element name.
        /// </summary>
        [DataMember]
        internal string AccesToken
        {
            get
            {
                return this.accessToken;
            }
            set
            {
                accessToken = value;
            }
        }

        [DataMember]
        internal string RefreshToken
        {
            get
            {
                return this.refreshToken;
            }
            set
            {
                refreshToken = value;
            }
        }

        [DataMember]
        internal DateTime Expiry
        {
            get
            {
                return this.expiry;
            }
            set
            {
                expiry = value;
            }
        }
    }
}
