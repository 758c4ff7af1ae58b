/*
 * Holds six strings about an external application: two company values, the application name, its
 * version and two SHA-256 values. They sit in a data contract, so DataContractSerializer reads and
 * writes them as one object. The backing fields carry no DataMember, so only the properties are
 * serialized.
 */
using System.Runtime.Serialization;

namespace QualeRo.Settings
{
    /// <summary>
    /// No DataMember sets a Name or Order, so the property names become the element names in
    /// alphabetical order. Renaming a property changes the stored format.
    /// </summary>
    [DataContract]
    internal class ExternalAppInformation
    {
        private string progCompanyId;
        private string progCompanyKey;
        private string progApplication;
        private string progVersion;
        private string applicationExeSha256;
        private string geodistSha256;

        [DataMember]
        public string ProgCompanyID
        {
            get
            {
                return this.progCompanyId;
            }
            set
            {
                progCompanyId = value;
            }
        }

        [DataMember]
        public string ProgCompanyKey
        {
            get
            {
                return this.progCompanyKey;
            }
            set
            {
                progCompanyKey = value;
            }
        }

        [DataMember]
        public string ProgApplication
        {
            get
            {
                return this.progApplication;
            }
            set
            {
                progApplication = value;
            }
        }

        [DataMember]
        public string ProgVersion
        {
            get
            {
                return this.progVersion;
            }
            set
            {
                progVersion = value;
            }
        }

        /// <summary>
        /// This is internal but still serialized, because DataContractSerializer honors DataMember
        /// on non-public members. It round-trips like the public properties above.
        /// </summary>
        [DataMember]
        internal string ApplicationExeSHA256
        {
            get
            {
                return this.applicationExeSha256;
            }
            set
            {
                applicationExeSha256 = value;
            }
        }

        [DataMember]
        internal string GeodistSHA256
        {
            get
            {
                return this.geodistSha256;
            }
            set
            {
                geodistSha256 = value;
            }
        }
    }
}
