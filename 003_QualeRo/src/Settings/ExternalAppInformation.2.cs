/*
 * Plain string settings that a data-contract serializer reads and writes; the two internal members
 * still serialize because DataMember, not visibility, selects what is stored.
 */
using System.Runtime.Serialization;

namespace QualeRo.Settings
{
		[DataContract]
		internal class ExternalAppInformation
		{
				[DataMember]
				public string ProgCompanyID { get; set; }

				[DataMember]
				public string ProgCompanyKey { get; set; }

				[DataMember]
				public string ProgApplication { get; set; }

				[DataMember]
				public string ProgVersion { get; set; }

				[DataMember]
				internal string ApplicationExeSHA256 { get; set; }

				[DataMember]
				internal string GeodistSHA256 { get; set; }
		}
}
