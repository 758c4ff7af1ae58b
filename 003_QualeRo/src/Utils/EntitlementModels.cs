using Ixritra.Id.Client.API;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace QualeRo.Utils
{
    /// <summary>
    /// Serializable copy of an API entitlement. Only members marked DataMember are serialized, so
    /// these go through the properties rather than the fields.
    /// </summary>
    [DataContract]
    internal class Entitlement
    {
        private string name;
        private DateTime cacheExpiryDate;
        /// <summary>
        /// A null expiry or upgrade date means there is none. The cache expiry date is always set.
        /// </summary>
        private DateTime? expiryDate;
        private DateTime? upgradeDate;
        private Dictionary<string, string> rights;
        private List<Tuple<string, string,DateTime?>> items;
        private List<EntitlementVersion> versions;

        
		public Entitlement(Ixritra.Id.Client.API.Entitlement entitlement)
		{
            this.Name = entitlement.Name;                        
            this.CacheExpiryDate = entitlement.CacheExpiryDate;
            this.ExpiryDate = entitlement.ExpiryDate;
			this.UpgradeDate = entitlement.UpgradeDate;
			// Rights and Items are copied into new collections, so later changes to the API
			// object's collections do not show here. A null source collection throws.
			this.Rights = new Dictionary<string, string>(entitlement.Rights);
			this.Items = new List<Tuple<string, string, DateTime?>>(entitlement.Items);
			this.Versions = new List<EntitlementVersion>();
			// Each version is wrapped in the local EntitlementVersion type.
			foreach(Ixritra.Id.Client.API.EntitlementVersion v in entitlement.Versions)
			{
				this.Versions.Add(new EntitlementVersion(v));
			}
        }

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[DataMember]
		public string Name
        {
            get { return name; }
            set { name = value; }
        }

		/// <summary>
		/// Gets or sets the cache expiry date.
		/// </summary>
		/// <value>The cache expiry date.</value>
		[DataMember]
		public DateTime CacheExpiryDate
        {
            get { return cacheExpiryDate; }
            set { cacheExpiryDate = value; }
        }

        /// <summary>
        /// Gets or sets the expiry date.
        /// </summary>
        /// <value>The expiry date.</value>
        [DataMember]
        public DateTime? ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

		/// <summary>
		/// Gets or sets the upgrade date.
		/// </summary>
		/// <value>The upgrade date.</value>
		[DataMember]
        public DateTime? UpgradeDate
        {
            get { return upgradeDate; }
            set { upgradeDate = value; }
        }

		/// <summary>
		/// Gets or sets the rights.
		/// </summary>
		/// <value>The rights.</value>
		[DataMember]
        public Dictionary<string, string> Rights
        {
            get { return rights; }
            set { rights = value; }
        }

		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>The items.</value>
		[DataMember]
        public List<Tuple<string, string,DateTime?>> Items
        {
            get { return items; }
            set { items = value; }
        }

		/// <summary>
		/// Gets or sets the versions.
		/// </summary>
		/// <value>The versions.</value>
		[DataMember]
        public List<EntitlementVersion> Versions
        {
            get { return versions; }
            set { versions = value; }
        }
    }

    [DataContract]
    internal class EntitlementCollection
    {
        /// <summary>
        /// Keys are kept in sorted order and must be unique. A null or duplicate key throws when it
        /// is added.
        /// </summary>
        private SortedList<string, EntitlementSet> collection;

        [DataMember]
        internal SortedList<string, EntitlementSet> Collection
        {
            get { return collection; }
            set { collection = value; }
        }
    }

    [DataContract]
    internal class EntitlementPool
    {
        private string name;
        private Entitlement entitlement;
        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DataMember]
        public Entitlement Entitlement
        {
            get { return entitlement; }
            set { entitlement = value; }
        }
    }

    /// <summary>
    /// Groups rights codes that share one expiry date. A null date means they have no expiry.
    /// </summary>
    [DataContract]
    internal class EntitlementRightsCodesByDate
    {
        private DateTime? expiryDate;
        private List<string> codes;
        /// <summary>
        /// Gets or sets the expiry date.
        /// </summary>
        /// <value>The expiry date.</value>
        [DataMember]
        public DateTime? ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value; }
        }

        /// <summary>
        /// Gets or sets the codes.
        /// </summary>
        /// <value>The codes.</value>
        [DataMember]
        public List<string> Codes
        {
            get { return codes; }
            set { codes = value; }
        }
    }
}
