/*
 * Serializable snapshots of entitlement data. The Entitlement constructor copies every field out
 * of an Ixritra.Id.Client.API.Entitlement. The other classes hold such data under names or keys,
 * or pair codes with an optional expiry date.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace QualeRo.Utils
{
		[DataContract]
		internal class Entitlement
		{
				public Entitlement(Ixritra.Id.Client.API.Entitlement entitlement)
				{
						Name = entitlement.Name;
						CacheExpiryDate = entitlement.CacheExpiryDate;
						ExpiryDate = entitlement.ExpiryDate;
						UpgradeDate = entitlement.UpgradeDate;
						// Rights and Items go into new collections, so later adds or removes on
						// the source object do not change this copy. A null source collection
						// makes these constructors throw.
						Rights = new Dictionary<string, string>(entitlement.Rights);
						Items = new List<Tuple<string, string, DateTime?>>(entitlement.Items);
						// Versions is built up one element at a time, wrapping each source version
						// in a local EntitlementVersion so the whole graph stays serializable.
						Versions = new List<EntitlementVersion>();
						foreach (Ixritra.Id.Client.API.EntitlementVersion v in entitlement.Versions)
								Versions.Add(new EntitlementVersion(v));
				}

				[DataMember]
				public string Name { get; set; }

				[DataMember]
				public DateTime CacheExpiryDate { get; set; }

				[DataMember]
				public DateTime? ExpiryDate { get; set; }

				[DataMember]
				public DateTime? UpgradeDate { get; set; }

				[DataMember]
				public Dictionary<string, string> Rights { get; set; }

				[DataMember]
				public List<Tuple<string, string, DateTime?>> Items { get; set; }

				[DataMember]
				public List<EntitlementVersion> Versions { get; set; }
		}

		[DataContract]
		internal class EntitlementCollection
		{
				/// <summary>
				/// SortedList keeps its entries ordered by key and rejects a duplicate key on Add.
				/// </summary>
				[DataMember]
				internal SortedList<string, EntitlementSet> Collection { get; set; }
		}

		[DataContract]
		internal class EntitlementPool
		{
				[DataMember]
				public string Name { get; set; }

				[DataMember]
				public Entitlement Entitlement { get; set; }
		}

		[DataContract]
		internal class EntitlementRightsCodesByDate
		{
				[DataMember]
				public DateTime? ExpiryDate { get; set; }

				[DataMember]
				public List<string> Codes { get; set; }
		}
}
