/*
 * Stores entitlement sets per identifier in an encrypted JSON store and decides whether a set lets
 * the product run. Load and Save share one lock and both read through LoadCollection, so Save
 * rewrites the whole collection after changing one entry. Verify checks the RSA signature of every
 * pool's versions against the text built by MakeCanonicalRepresentation. It then calls IsValid,
 * which removes failing pools from the set and may raise a cache-expiry warning, and finally
 * compares the stored machine fingerprint with this machine. GetErrorMessage and
 * DisplayErrorMessage turn a VerifyStatus into translated text, and the data-contract classes at
 * the end are the stored shape, copied from the client API types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using QualeRo.Models;
using QualeRo.Presenters;
using QualeRo.Properties;
using QualeRo.Settings;
using QualeRo.Translation;
using Ixritra.Id.Client.API;
using log4net;
using Newtonsoft.Json;

namespace QualeRo.Utils
{
    internal class EntitlementPackages
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(EntitlementPackages));

        /// <summary>
        /// Serializes Load and Save within this process, so one Save's read-modify-write of the
        /// whole collection cannot interleave with another Save and lose an entry.
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// Public key in RSA XML form, loaded by Verify to check each version's DigitalSignature
        /// with SHA256.
        /// </summary>
        private static string EntitlementPublicKey = "<RSAKeyValue><Modulus>6TxvCMenJBEipmmeZg9LiMmS5PQxw+Xa2KgOZ7lhaVjCSwBr3x8BpN1F6ItbtPgOusG8JA4DM5hPfw1VozbvmzvW9HdDaZ3TyOZrlr7K2a3OkVHyH5Q0+XZsvJeP2kkYoaKMU5BUmlycPOvMuKPdZtiTjAJp6w6Cu0BoS1akZl+iL/dGDm5n8Caaj3ZSTfDm4EMP2Is1/LY7chmLHOUP/m0IFGz9cpCaQ6cX7ucx27Rqkl1x7FxVjoLCthD671gty7a88WqtDn+LtjL3uwWcAgMUHaEoyGdfs/GawlBlunncXDpaaisqNn8YmHeahLuOECsVmwKOJKwkabr3oM3oaQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        private static readonly int CACHE_NUMBER_OF_DAYS_WARNING = 7; // The GUI may show a warning to the user if the cache expiry is in CACHE_NUMBER_OF_DAYS_WARNING days or less

        /// <summary>
        /// Private constructor, because every member is static.
        /// </summary>
        private EntitlementPackages() { }

        /// <summary>
        /// Returns the stored set for xidIdentifier, or null when the store yields no collection or
        /// has no such key. The set is returned as stored and is not verified here.
        /// </summary>
        internal static EntitlementSet Load(string name, string xidIdentifier)
        {
            lock (syncObject)
            {
                var storedPackages = LoadCollection(name);
                if (storedPackages != null && storedPackages.Collection.ContainsKey(xidIdentifier))
                {
                    return storedPackages.Collection[xidIdentifier];
                }
                else
                {
                    return null;
                }
            }
        }

        private static EntitlementCollection LoadCollection(string name)
        {
            EntitlementCollection packages = null;
            // The stream callback deserializes the whole collection with
            // Resources.entitlement_aes. The second callback leaves the result null, which Load
            // reports as not found and Save replaces with an empty collection.
            StoreHelpers.Load(name,
                              Resources.entitlement_aes,
                              (cs) => {
                                  using (var sr = new StreamReader(cs))
                                  {
                                      using (var jtr = new JsonTextReader(sr))
                                      {
                                          var serializer = new JsonSerializer();
                                          packages = serializer.Deserialize<EntitlementCollection>(jtr);
                                      }
                                  }
                              },
                              () => {
                                  packages = null;
                              });
            return packages;
        }

        /// <summary>
        /// Adds or replaces the entry for xidIdentifier, or removes it when entitlementSet is null,
        /// then writes back the entire collection. Passing null for an identifier that is absent
        /// still rewrites the store with no change.
        /// </summary>
        internal static void Save(string name, string xidIdentifier, EntitlementSet entitlementSet)
        {
            lock (syncObject)
            {
                var packages = LoadCollection(name);
                if (packages == null)
                {
                    packages = new EntitlementCollection();
                }

                if (packages.Collection.ContainsKey(xidIdentifier))
                {
                    if (entitlementSet == null)
                    {
                        packages.Collection.Remove(xidIdentifier);
                    }
                    else
                    {
                        packages.Collection[xidIdentifier] = entitlementSet;
                    }
                }
                else if (entitlementSet != null)
                {
                    packages.Collection.Add(xidIdentifier, entitlementSet);
                }

                // Serializes the full collection, including entries this call did not touch, so
                // the reload at the start of Save is what preserves the other identifiers.
                StoreHelpers.Save(name,
                                  Resources.entitlement_aes,
                                  (cs) => {
                                      using (var streamWriter = new StreamWriter(cs))
                                      {
                                          using (var jsonWriter = new JsonTextWriter(streamWriter))
                                          {
                                              var serializer = new JsonSerializer();
                                              serializer.Serialize(jsonWriter, packages);
                                          }
                                      }
                                  });
            }
        }

        internal enum VerifyStatus
        {
            Success,
            InvalidSignature,
            InvalidMachineId,
            NoPools,
            NoEntitlement,
            NoVersion,
            CacheExpired,
            EntitlementExpired,
            SupportDateEarlierThanBuildDate,
            NoPoolSelected,
            NetworkError,
        }

        /// <summary>
        /// Maps each status to its translated resource text. Success, and any value without a case,
        /// gives an empty string.
        /// </summary>
        internal static string GetErrorMessage(VerifyStatus status)
        {
            switch (status)
            {
                case VerifyStatus.CacheExpired:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_CacheExpired).ToString();

                case VerifyStatus.EntitlementExpired:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_EntitlementExpired).ToString();

                case VerifyStatus.InvalidMachineId:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_InvalidMachineId).ToString();

                case VerifyStatus.InvalidSignature:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_InvalidSignature).ToString();

                case VerifyStatus.NoEntitlement:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_NoEntitlement).ToString();

                case VerifyStatus.NoPools:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_NoPools).ToString();

                case VerifyStatus.NoVersion:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_NoVersion).ToString();

                case VerifyStatus.Success:
                    return string.Empty;

                case VerifyStatus.SupportDateEarlierThanBuildDate:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_SupportDateEarlierThanBuildDate).ToString();

                case VerifyStatus.NoPoolSelected:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_NoPoolSelected).ToString();

                case VerifyStatus.NetworkError:
                    return TranslationManager.Instance.Translate(Properties.Resources.Entitlement_NetworkError).ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Shows the status text in a message box only when the tray presenter exists and is
        /// connected, and only when the main application is set; otherwise nothing is shown.
        /// Dispatcher.Invoke runs the box on the UI thread and blocks the caller until it returns.
        /// </summary>
        internal static void DisplayErrorMessage(VerifyStatus status)
        {
            if (status == VerifyStatus.Success)
            {
                return;
            }

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter != null && presenter.IsConnected)
            {
                var messageBoxDelegate = new Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes>(presenter.ShowMessageBox);

                QualeRoApplication.MainApplication.Value?.Dispatcher.Invoke(messageBoxDelegate, TranslationManager.Instance.Translate(Properties.Resources.Entitlement_ErrorTitle), GetErrorMessage(status), MessagePresenter.Buttons.OK);
            }
        }

        /// <summary>
        /// Checks run in a fixed order: signatures first, over every pool before IsValid can remove
        /// any, then the pool rules, then the machine fingerprint. IsValid changes Pools and
        /// LastCacheReminder on the passed set, even when the result is not Success.
        /// </summary>
        internal static VerifyStatus Verify(EntitlementSet entitlement,
                                            string productVersion)
        {
            using (RSACryptoServiceProvider rsaCsp = new RSACryptoServiceProvider())
            {
                rsaCsp.FromXmlString(EntitlementPublicKey);

                // Pools without an entitlement have nothing signed; IsValid removes them later.
                foreach (var pool in entitlement.Pools)
                {
                    if (pool.Entitlement == null)
                    {
                        continue;
                    }

                    foreach (var entitlementVersion in pool.Entitlement.Versions)
                    {
                        // Each version has its own signature over the shared entitlement fields
                        // plus that version's codes, so one bad version fails the whole set.
                        var canonicalString = Encoding.UTF8.GetBytes(MakeCanonicalRepresentation(entitlement,
                                                                                                 pool.Entitlement,
                                                                                                 entitlementVersion));
                        // VerifyData hashes the canonical UTF-8 bytes with SHA256 and checks them
                        // against the decoded signature. A DigitalSignature that is not valid
                        // base64 makes Convert throw FormatException instead of returning a
                        // status.
                        if (!rsaCsp.VerifyData(canonicalString, "SHA256", Convert.FromBase64String(entitlementVersion.DigitalSignature)))
                        {
                            log.Warn("Signature of the entitlement did not match.");
                            return VerifyStatus.InvalidSignature;
                        }
                    }
                }
            }

            var status = IsValid(entitlement, productVersion);
            if (status != VerifyStatus.Success)
            {
                return status;
            }

            // Sets of this pool type succeed without the machine fingerprint check.
            if (entitlement.Type == EntitlementSet.PoolType.FlexLM)
            {
                return VerifyStatus.Success;
            }

            var machine = MachineIdentification.SingleIdentifier();

            // MachineData is base64 of UTF-8 JSON describing the machine the entitlement was
            // issued for. For some pool types it is also part of the signed text.
            var bytes = Convert.FromBase64String(entitlement.MachineData);
            var machineThumbprint = JsonConvert.DeserializeObject<Ixritra.Id.Client.API.MachineIdentification>(Encoding.UTF8.GetString(bytes));

            // Eight identifiers are compared case-insensitively, and each match adds one; two null
            // values also count as a match. Example: if UUID, BaseID, CPUID and MachineGuid match
            // and the other four differ, the count is 4 and the check passes; with three matches
            // it fails.
            int identifierMatchCount = 0;
            if (String.Equals(machine.UUID, machineThumbprint.UUID, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            if (String.Equals(machine.BaseID, machineThumbprint.BaseID, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            if (String.Equals(machine.BiosID, machineThumbprint.BiosID, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            if (String.Equals(machine.CPUID, machineThumbprint.CPUID, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            if (String.Equals(machine.DiskID, machineThumbprint.DiskID, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            if (String.Equals(machine.MachineGuid, machineThumbprint.MachineGuid, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            if (String.Equals(machine.MACID, machineThumbprint.MACID, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            if (String.Equals(machine.VideoID, machineThumbprint.VideoID, StringComparison.InvariantCultureIgnoreCase))
            {
                identifierMatchCount++;
            }

            int identifierMatchMinimum = 4; // Some of these identifiers can be unreliable, we only require a subset of the identifiers to match.
            if (identifierMatchCount >= identifierMatchMinimum)
            {
                return VerifyStatus.Success;
            }

            log.Warn("The machine thumbprint of this machine does not match the one that requested the entitlement.");
            return VerifyStatus.InvalidMachineId;
        }

        /// <summary>
        /// Builds the text whose signature Verify checks, so any change to order, separators, date
        /// format or line endings makes every stored signature fail. The lines are, in order:
        /// ExternalId or blank, then the name and three dates, then MachineData or blank, one line
        /// per item, the rights, a date line and a codes line for each CodesByDate entry, and the
        /// public codes if there are any.
        /// </summary>
        private static string MakeCanonicalRepresentation(EntitlementSet entitlementSet,
                                                          Entitlement entitlement,
                                                          EntitlementVersion version)
        {
            // Create the object that will be returned.
            StringBuilder canonicalString = new StringBuilder();

            // Only Flexible and Shareable sets bind the signature to Store.Instance.ExternalId.
            // Other types write an empty line so the later lines keep their positions.
            if (entitlementSet.Type == EntitlementSet.PoolType.Flexible || entitlementSet.Type == EntitlementSet.PoolType.Shareable)
            {
                canonicalString.AppendLine(Store.Instance.ExternalId);
            }
            else
            {
                canonicalString.AppendLine();
            }

            // Add all the enforced properties
            canonicalString.AppendFormat("{0} {1} {2} {3}",
                entitlement.Name,
                entitlement.ExpiryDate.HasValue ? entitlement.ExpiryDate.Value.ToString("s") : string.Empty,
                entitlement.UpgradeDate.HasValue ? entitlement.UpgradeDate.Value.ToString("s") : string.Empty,
                                   entitlement.CacheExpiryDate.ToString("s")
                );
            // The "s" sortable format gives culture-independent dates on the line just written. A
            // missing ExpiryDate or UpgradeDate leaves an empty field between spaces, so the line
            // always has four space-separated fields.
            canonicalString.AppendLine();
            // LicenseFile sets sign MachineData as well as Flexible and Shareable sets; every
            // other type gets a blank line.
            if (entitlementSet.Type == EntitlementSet.PoolType.Flexible || entitlementSet.Type == EntitlementSet.PoolType.LicenseFile || entitlementSet.Type == EntitlementSet.PoolType.Shareable)
            {
                canonicalString.AppendLine(entitlementSet.MachineData);
            }
            else
            {
                canonicalString.AppendLine();
            }

            // Add all the other properties
            foreach (var item in entitlement.Items)
            {
                // Items are signed in list order, so reordering them in storage breaks the
                // signature; an item without a date ends in a trailing space.
                canonicalString.AppendLine(String.Format("{0} {1} {2}", item.Item1, item.Item2, item.Item3.HasValue ? item.Item3.Value.ToString("s") : string.Empty));
            }

            // Add all the rights
            canonicalString.AppendLine(String.Join(" ", entitlement.Rights));

            // The rights line just written joins the dictionary entries with spaces, each rendered
            // by KeyValuePair.ToString as [key, value]. CodesByDate entries are signed in list
            // order, each as a date line, blank when open-ended, followed by its codes.
            foreach (var statement in version.CodesByDate)
            {
                if (statement.ExpiryDate.HasValue)
                {
                    canonicalString.AppendLine(statement.ExpiryDate.Value.ToString("s"));
                }
                else
                {
                    canonicalString.AppendLine();
                }

                // Sorting in place makes the order of codes irrelevant to the signature, but it
                // also reorders the stored list. Example: codes b, A give the line "A b".
                statement.Codes.Sort(StringComparer.InvariantCultureIgnoreCase);
                canonicalString.AppendLine(string.Join(" ", statement.Codes));
            }

            // Empty public codes write no line at all, unlike the blank lines used above for
            // missing values.
            if (version.PublicCodes.Count > 0)
            {
                version.PublicCodes.Sort(StringComparer.InvariantCultureIgnoreCase);
                canonicalString.AppendLine(string.Join(" ", version.PublicCodes));
            }

            // Return the canonical string.
            return canonicalString.ToString();
        }

        /// <summary>
        /// Applies the per-pool rules, collects the failing pools and removes them from
        /// entitlementSet.Pools only after the loop. Returns Success if any pool survives,
        /// otherwise the status of the last failing pool. Example: pool A with an expired cache and
        /// pool B with no matching version gives NoVersion.
        /// </summary>
        private static VerifyStatus IsValid(EntitlementSet entitlementSet, string version)
        {
            // An empty set fails before the version text is parsed.
            if (entitlementSet.Pools.Count == 0)
            {
                log.Warn("No pools in entitlementSet.");
                return VerifyStatus.NoPools;
            }

            // The build date comes from the first parenthesised "digits.digits" group in version.
            // Those digits must form an exact yyyyMMdd date, so "(123.4)" yields nothing and the
            // support-date rule is skipped.
            DateTime? gsVersion = null;
            if (!string.IsNullOrWhiteSpace(version))
            {
                const string pattern = @"\((\d+)\.\d+\)";
                var match = Regex.Match(version, pattern, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    if (DateTime.TryParseExact(match.Groups[1].Value, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var date))
                    {
                        gsVersion = date;
                    }
                }
            }

            var poolsToRemove = new List<EntitlementPool>();

            var status = VerifyStatus.Success;
            foreach (var pool in entitlementSet.Pools)
            {
                if (pool.Entitlement == null)
                {
                    log.Warn($"No entitlement in entitlementSet. {pool.Name}");
                    poolsToRemove.Add(pool);
                    status = VerifyStatus.NoEntitlement;
                    continue;
                }

                // The version must equal an entry's Version string exactly; an empty version skips
                // this rule.
                if (!string.IsNullOrEmpty(version))
                {
                    int entitlementVersionCount = pool.Entitlement.Versions.Count(x => x.Version == version);
                    if (entitlementVersionCount == 0)
                    {
                        log.Warn($"Version {version} not found for pool {pool.Name}");
                        poolsToRemove.Add(pool);
                        status = VerifyStatus.NoVersion;
                        continue;
                    }
                }

                // Each pool stops at its first failing rule, so it reports only one status,
                // checked in this order: entitlement, version, cache, expiry, support date.
                if (pool.Entitlement.CacheExpiryDate < DateTime.UtcNow)
                {
                    log.Warn($"Cache has expired for pool {pool.Name}");
                    poolsToRemove.Add(pool);
                    status = VerifyStatus.CacheExpired;
                    continue;
                }

                // A null ExpiryDate makes this lifted comparison false, so a pool without one
                // never expires. A null UpgradeDate below works the same way.
                if (pool.Entitlement.ExpiryDate < DateTime.UtcNow)
                {
                    log.Warn($"Subscription has expired for pool {pool.Name}");
                    poolsToRemove.Add(pool);
                    status = VerifyStatus.EntitlementExpired;
                    continue;
                }

                // An UpgradeDate earlier than the build date parsed from version means this build
                // is newer than the support period covers.
                if (gsVersion.HasValue && pool.Entitlement.UpgradeDate < gsVersion)
                {
                    log.Warn($"Build date is after support expiry date for pool {pool.Name}");
                    poolsToRemove.Add(pool);
                    status = VerifyStatus.SupportDateEarlierThanBuildDate;
                    continue;
                }

                // Check if subscription cache expiry date is close to expiry. If so, show a warning.
                int cacheDaysLeft = (pool.Entitlement.CacheExpiryDate - DateTime.UtcNow).Days;
                // TimeSpan.Days truncates, so 7 days 23 hours left counts as 7 and warns, while 8
                // days 1 hour counts as 8 and does not. LastCacheReminder is shared by all pools
                // of the set and suppresses a repeat warning while the day count stays the same.
                if(cacheDaysLeft <= CACHE_NUMBER_OF_DAYS_WARNING && entitlementSet.LastCacheReminder != cacheDaysLeft)
                {
                    // Inform the user that the cache almost expires
                    var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                    presenter?.ShowSubscriptionCacheExpiryWarning(pool.Entitlement.CacheExpiryDate);
                    // This is only set on the in-memory set, so it lasts only if the caller saves
                    // the set afterwards.
                    entitlementSet.LastCacheReminder = cacheDaysLeft;
                }
            }

            foreach (var pool in poolsToRemove)
            {
                entitlementSet.Pools.Remove(pool);
            }

            return entitlementSet.Pools.Count > 0 ? VerifyStatus.Success : status;
        }
    }

    /// <summary>
    /// Root of the stored JSON: entitlement sets keyed by identifier in a SortedList, so keys are
    /// unique and kept in sorted order. The constructor gives a new collection an empty list.
    /// </summary>
    [DataContract]
    class EntitlementCollection
    {
        [DataMember]
        internal SortedList<string, EntitlementSet> Collection { get; set; }

        internal EntitlementCollection()
        {
            Collection = new SortedList<string, EntitlementSet>();
        }
    }

    /// <summary>
    /// Stored copy of a client API pool. Entitlement stays null when the source has none, and
    /// IsValid treats that as NoEntitlement.
    /// </summary>
    [DataContract]
    class EntitlementPool
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Entitlement Entitlement { get; set; }

        public EntitlementPool()
        {
        }

        public EntitlementPool(Ixritra.Id.Client.API.EntitlementPool pool)
        {
            Name = pool.Name;
            if (pool.Entitlement != null)
            {
                Entitlement = new Entitlement(pool.Entitlement);
            }
        }
    }

    /// <summary>
    /// Stored copy of the fields that are signed and checked. CacheExpiryDate, which IsValid uses
    /// as the cache limit, is not nullable, unlike the other two dates.
    /// </summary>
    [DataContract]
    class Entitlement
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Serial { get; set; }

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

        /// <summary>
        /// Starts with empty collections so a new instance has no null lists.
        /// </summary>
        public Entitlement()
        {
            Versions = new List<EntitlementVersion>();
            Rights = new Dictionary<string, string>();
            Items = new List<Tuple<string, string, DateTime?>>();
        }

        /// <summary>
        /// Rights and Items are copied into new collections. The tuples inside Items are immutable
        /// and are shared with the source.
        /// </summary>
        public Entitlement(Ixritra.Id.Client.API.Entitlement entitlement)
        {
            Name = entitlement.Name;
            Serial = entitlement.Serial;
            CacheExpiryDate = entitlement.CacheExpiryDate;
            ExpiryDate = entitlement.ExpiryDate;
            UpgradeDate = entitlement.UpgradeDate;
            Rights = new Dictionary<string, string>(entitlement.Rights);
            Items = new List<Tuple<string, string, DateTime?>>(entitlement.Items);
            Versions = new List<EntitlementVersion>();
            foreach(var version in entitlement.Versions)
            {
                Versions.Add(new EntitlementVersion(version));
            }
        }
    }

    /// <summary>
    /// One signed version of an entitlement. IsValid matches Version exactly, and DigitalSignature
    /// covers this version's codes together with the entitlement's fields.
    /// </summary>
    [DataContract]
    class EntitlementVersion
    {
        [DataMember]
        public string Version { get; set; }

        [DataMember]
        public List<EntitlementRightsCodesByDate> CodesByDate { get; set; }

        [DataMember]
        public List<string> PublicCodes { get; set; }

        [DataMember]
        public string DigitalSignature { get; set; }

        public EntitlementVersion()
        {
            CodesByDate = new List<EntitlementRightsCodesByDate>();
            PublicCodes = new List<string>();
        }

        /// <summary>
        /// Because these are new lists, the in-place sorting in MakeCanonicalRepresentation
        /// reorders only these copies and not the client API object's lists.
        /// </summary>
        public EntitlementVersion(Ixritra.Id.Client.API.EntitlementVersion version)
        {
            Version = version.Version;
            DigitalSignature = version.DigitalSignature;
            CodesByDate = new List<EntitlementRightsCodesByDate>();
            PublicCodes = new List<string>(version.PublicCodes);
            foreach(var code in version.CodesByDate)
            {
                CodesByDate.Add(new EntitlementRightsCodesByDate(code));
            }
        }
    }

    /// <summary>
    /// Codes valid until ExpiryDate, or open-ended when it is null. In the signed text each
    /// instance becomes a date line followed by a sorted codes line.
    /// </summary>
    [DataContract]
    class EntitlementRightsCodesByDate
    {
        [DataMember]
        public DateTime? ExpiryDate { get; set; }

        [DataMember]
        public List<string> Codes { get; set; }

        public EntitlementRightsCodesByDate()
        {
            Codes = new List<string>();
        }

        public EntitlementRightsCodesByDate(Ixritra.Id.Client.API.RightsCodesByDate codes)
        {
            ExpiryDate = codes.ExpiryDate;
            Codes = new List<string>(codes.Codes);
        }
    }
}
