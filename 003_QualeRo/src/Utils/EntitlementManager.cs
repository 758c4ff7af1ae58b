/*
 * Keeps one process-wide cache of verified entitlement sets, keyed by product name, and answers
 * licence queries for product and version pairs. A query checks four sources in order. First comes
 * a compressed key file in the public settings folder, then the in-memory list, then the per-user
 * disk cache. Only after that does it check subscriptions out from the identity service when
 * online, or run an offline sign-in when not. Every read or write of the in-memory list passes
 * through one non-reentrant semaphore, so methods that end up calling ClearAsync must release it
 * first. Refresh and ReleaseChangedLicenses compare cached licences with the service's current
 * subscriptions and check in any whose rights or dates differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using Ixritra.Id.Client.API;
using QualeRo.Presenters;
using QualeRo.Services;
using QualeRo.Settings;
using Ionic.Zlib;
using log4net;
using Newtonsoft.Json;

namespace QualeRo.Utils
{
	/// <summary>
	/// This class is taking a root EntitlementSet object from the ID service, validate, cache, and provide license information
	/// e.g. expiry date, pool name, user name, lic ID, serial...
	/// </summary>
	internal class EntitlementManager
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(EntitlementManager));
		/// <summary>
		/// Created eagerly on first use of the type; the private constructor keeps this the only
		/// instance, so every caller shares one cache.
		/// </summary>
		private static EntitlementManager _instance = new EntitlementManager();
		/// <summary>
		/// Guards _listOfEntitlements. With a count of one it admits one holder at a time and is
		/// not reentrant: awaiting it again while already holding it never completes.
		/// </summary>
		private static SemaphoreSlim _listOfEntitlementsLock = new SemaphoreSlim(1, 1);
		/// <summary>
		/// Keys compare case-sensitively here, unlike the case-insensitive product dictionaries
		/// built by Get and Refresh.
		/// </summary>
		private SortedList<string, EntitlementSet> _listOfEntitlements = new SortedList<string, EntitlementSet>();
		internal static string DesktopApplicationsProductName = "DesktopApplications";
		internal static string ArcGISProProductName = "ArcGISPro";
		/// <summary>
		/// Static flag raised elsewhere. Get clears it only after ReleaseChangedLicenses completes
		/// while online, so an offline or failed check is tried again on the next Get.
		/// </summary>
		private static bool _checkLicenseChange = false;

		private EntitlementManager()
		{
		}


		/// <summary>
		/// Singleton instance
		/// </summary>
		internal static EntitlementManager Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Is true if workflow should check for license changes
		/// </summary>
		internal static bool CheckLicenseChange
		{
			get
			{
				return _checkLicenseChange;
			}
			set
			{
				_checkLicenseChange = value;
			}
		}

		/// <summary>
		/// Load the license from a file.
		/// </summary>
		/// <param name="filename"></param>
		/// <param name="version"></param>
		/// <param name="entitlementSet"></param>
		/// <returns></returns>
		private EntitlementPackages.VerifyStatus ReadFromFile(string filename, string version, out EntitlementSet entitlementSet)
		{
			// Set first so the out parameter is null on every return that is not a success.
			entitlementSet = null;
			using (var fileStream = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
			{
				// The file holds gzip-compressed JSON of an EntitlementMessage, read as UTF-8 and
				// deserialized straight from the stream. Opening a missing file throws, which is
				// why GetEntitlementSet tests File.Exists first.
				using (var gzip = new GZipStream(fileStream, CompressionMode.Decompress))
				{
					using (var streamReader = new System.IO.StreamReader(gzip, Encoding.UTF8))
					{
						using (var jsonReader = new JsonTextReader(streamReader))
						{
							var s = new Newtonsoft.Json.JsonSerializer();
							EntitlementMessage entMsg = s.Deserialize<EntitlementMessage>(jsonReader);
							entitlementSet = new EntitlementSet(entMsg);
							// Verified against the requested version; Get(filename) passes an
							// empty version here.
							EntitlementPackages.VerifyStatus status = EntitlementPackages.Verify(entitlementSet, version);
							if (status == EntitlementPackages.VerifyStatus.Success)
							{
								log.Info("Subscription found, loaded and verified - " + filename + " [" + version + "]");
							}
							else
							{
								// A failed verification nulls the set but still returns the
								// failing status, so callers can report why.
								entitlementSet = null;
								log.Info("Failed validation on file based subscription");
							}

							return status;
						}
					}
				}
			}
		}

		/// <summary>
		/// Get all the entitlement sets to match the list of product / version pair
		/// </summary>
		/// <param name="products"></param>
		/// <returns></returns>
		private async Task<List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>>> GetEntitlementSet(Dictionary<string, string> products)
		{
			// Each result tuple is (product, version, status, set). Products settled locally are
			// added inside the loop. Products queued in productsToCheckout are settled after the
			// loop, either as one batch with the service or by one offline sign-in each.
			List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>> entitlementList = new List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>>();
			List<string> productsToCheckout = new List<string>();
			foreach (KeyValuePair<string, string> product in products)
			{
				EntitlementPackages.VerifyStatus status = EntitlementPackages.VerifyStatus.Success;
				EntitlementSet entitlementSet = null;

				// subscription file saved in C:/ProgramData/QualeRo location
				string filename = System.IO.Path.Combine(StoreHelpers.PublicSettingsDir, string.Format("{0}.key", product.Key));
				// A key file overrides every other source. Its result, success or not, is returned
				// as is and is never put in the in-memory cache.
				if (System.IO.File.Exists(filename))
				{
					status = ReadFromFile(filename, product.Value, out entitlementSet);
					entitlementList.Add(Tuple.Create(product.Key, product.Value, status, entitlementSet));
					continue;
				}

				// Subscription from server or in-memory cache
				await _listOfEntitlementsLock.WaitAsync();
				try
				{
					// Not found in the cache
					if (!_listOfEntitlements.ContainsKey(product.Key))
					{
						// Try to load from local file cache
						entitlementSet = EntitlementPackages.Load(product.Key, Store.Instance.ExternalId);
						// The disk cache is keyed by product and the signed-in user's ExternalId.
						// A set that loads but fails Verify leaves entitlementSet null and gets
						// queued at the null check below, not in the else branch here.
						if (entitlementSet != null)
						{
							status = EntitlementPackages.Verify(entitlementSet, product.Value);
							if (status == EntitlementPackages.VerifyStatus.Success)
							{
								_listOfEntitlements[product.Key] = entitlementSet;
							}
							else
							{
								log.Info(string.Format("The cached subscription is no longer valid. Status: {0}", status));
								entitlementSet = null;
							}
						}
						else
						{
							productsToCheckout.Add(product.Key);
						}
					}

					// Cached in memory
					else
					{
						// GetEntitlementFromInMemoryCache evicts an entry that no longer verifies,
						// so a stale cached licence also ends up queued for checkout.
						status = GetEntitlementFromInMemoryCache(product.Key, product.Value, out entitlementSet);
					}
				}
				finally
				{
					_listOfEntitlementsLock.Release();
				}

				// Failed disk sets and evicted cache entries both arrive here with a null set. The
				// Contains test stops a product already queued by the Load branch from being added
				// twice.
				if (entitlementSet == null)
				{
					// If we don't have a subscription, we'll
					// attempt to get subscriptions from the ID service instead
					if (!productsToCheckout.Contains(product.Key))
					{
						productsToCheckout.Add(product.Key);
					}
				}
				else
				{
					if (status != EntitlementPackages.VerifyStatus.Success)
					{
						entitlementSet = null;
					}

					entitlementList.Add(Tuple.Create(product.Key, product.Value, status, entitlementSet));
				}
			}

			if (productsToCheckout.Any())
			{
				// Online, all queued products go through CheckoutSubscriptions, which may prompt
				// the user. Offline, each product gets its own sign-in prompt.
				if (await IxritraIDUtil.IsSiteOnlineAsync())
				{
					var entitlementsFromCheckout = await CheckoutSubscriptions(products, productsToCheckout);
					entitlementList.AddRange(entitlementsFromCheckout);
				}
				else
				{
					// A product whose offline sign-in fails is left out of the list entirely, not
					// added with a failure status. For example, {"X": "1.0"} with no key file, no
					// cache and a failed sign-in yields an empty list, and Get(product, version,
					// …) then reports Valid = false.
					foreach (var product in productsToCheckout)
					{
						EntitlementSet entSetByName = null;
						var status = UpdateEntitlementOffline(product, products[product], out entSetByName);
						if (status == EntitlementPackages.VerifyStatus.Success && entSetByName != null)
						{
							entitlementList.Add(Tuple.Create(product, products[product], status, entSetByName));
						}
					}
				}
			}

			return entitlementList;
		}

		/// <summary>
		/// Runs the offline sign-in on the UI thread, then reads the in-memory cache for the
		/// product. Dispatcher.Invoke is synchronous, so this thread blocks until the sign-in
		/// delegate returns. A missing or disconnected tray presenter, or a null application, shows
		/// nothing and returns NoEntitlement; any exception is logged and also yields
		/// NoEntitlement.
		/// </summary>
		private EntitlementPackages.VerifyStatus UpdateEntitlementOffline(string product, string version, out EntitlementSet entitlementSet)
		{
			var status = EntitlementPackages.VerifyStatus.NoEntitlement;
			entitlementSet = null;

			try
			{
				var sysTrayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
				if (sysTrayPresenter != null && sysTrayPresenter.IsConnected)
				{
					var app = QualeRoApplication.MainApplication.Value;
					if (app != null)
					{
						var offlineSignInAction = new Action<string, string, List<string>>(sysTrayPresenter.OfflineSignInAndWaitForClose);
						app.Dispatcher.Invoke(offlineSignInAction, product, version, null);
						status = GetEntitlementFromInMemoryCache(product, version, out entitlementSet);
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("UpdateEntitlementOffline", ex);
				status = EntitlementPackages.VerifyStatus.NoEntitlement;
			}

			return status;
		}

		/// <summary>
		/// Used by Refresh to renew entitlements without prompting. It returns one (status, set)
		/// per product stored through Add, and an empty list for empty input. If anything throws,
		/// it returns a single NetworkError entry, which makes Refresh report failure.
		/// </summary>
		private async Task<List<Tuple<EntitlementPackages.VerifyStatus, EntitlementSet>>> UpdateNamedEntitlementFromService(Dictionary<string, string> products)
		{
			List<Tuple<EntitlementPackages.VerifyStatus, EntitlementSet>> sets = new List<Tuple<EntitlementPackages.VerifyStatus, EntitlementSet>>();
			try
			{
				if (products == null || !products.Any())
				{
					return sets;
				}

				log.Info(string.Format(_n("Retrieving subscription for - Products: {0}, Versions: {1}"), JsonConvert.SerializeObject(products.Keys), JsonConvert.SerializeObject(products.Values)));
				using (var client = XIDClientFactory.MakeClient())
				{
					var subscriptions = (await client.SubscriptionListAsync(Store.Instance.Token, products.Keys.ToList()))?.Subscriptions;

					// Check for subscriptions
					if (subscriptions == null || !subscriptions.Any())
					{
						// Make sure we have a license for Oasis montaj otherwise try Desktop Applications
						var machineIdentifier = MachineIdentification.SingleIdentifierAsBase64();
						// With no subscriptions listed, only the DesktopApplications and ArcGISPro
						// keys fall back to a direct GetEntitlementAsync bound to this machine's
						// identifier; other products get no entry.
						foreach (var product in products)
						{
							if (product.Key.Equals(DesktopApplicationsProductName, StringComparison.InvariantCultureIgnoreCase) ||
								product.Key.Equals(ArcGISProProductName))
							{
								var entitlementMsg = await client.GetEntitlementAsync(Store.Instance.Token, product.Key, product.Value, machineIdentifier);

								// Save the entitlement
								var result = await Add(product.Key, product.Value, entitlementMsg);
								sets.Add(Tuple.Create(result.Item1, result.Item2));
							}
						}

						// Otherwise they don't have Desktop Product, add an invalid entitlement set
						return sets;
					}

					// Check out any named subscriptions
					var licenseSubs = subscriptions.Where(x => x.Type == SubscriptionType.Named);
					if (licenseSubs.Any())
					{
						// Only Named subscriptions are checked out here, all under the first one's
						// organization and for 90 days from now in UTC. Each item is (subscription
						// Id, product, requested version, false). The version is looked up by
						// product name in the caller's dictionary, which Refresh builds to ignore
						// case.
						var licenseCheckouts = (await client.SubscriptionCheckoutAsync(Store.Instance.Token, MachineIdentification.SingleIdentifierAsBase64(), DateTime.UtcNow.AddDays(90), licenseSubs.FirstOrDefault().OrganizationId, licenseSubs.Select(x => Tuple.Create(x.Id, x.ProductName, products[x.ProductName], false)).ToList()))?.Checkouts;

						// Add the licenses
						foreach (var checkout in licenseCheckouts)
						{
							// Add verifies each checkout against the requested version and, on
							// success, replaces the cache entry and writes it to disk; a failure
							// still adds a tuple, with a null set.
							var result = await Add(checkout.ProductName, products[checkout.ProductName], checkout);

							// Save the entitlement
							sets.Add(Tuple.Create(result.Item1, result.Item2));
						}
					}
				}
			}
			catch (Exception ex)
			{
				log.Error("UpdateEntitlementFromService", ex);

				// Save the fact that we had an exception
				sets.Add(Tuple.Create(EntitlementPackages.VerifyStatus.NetworkError, (EntitlementSet)null));
			}

			return sets;
		}

		/// <summary>
		/// Settles the products that had no usable local licence by asking the service and, where
		/// needed, the user. Only successful (product, version, status, set) entries are returned;
		/// failed checkouts are reported through message boxes instead.
		/// </summary>
		private async Task<List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>>> CheckoutSubscriptions(Dictionary<string, string> products, List<string> productsToCheckout)
		{
			List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>> entitlementList = new List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>>();
			using (var client = XIDClientFactory.MakeClient())
			{
				// Try getting subscriptions from the ID service
				var subs = (await client.SubscriptionListAsync(Store.Instance.Token, productsToCheckout))?.Subscriptions;

				// If we don't have any subscriptions at all, then return blank subscriptions
				if (subs == null || !subs.Any())
				{
					// Make sure we have a license for Oasis montaj
					var machineIdentifier = MachineIdentification.SingleIdentifierAsBase64();
					foreach (var product in products)
					{
						if (product.Key.Equals(DesktopApplicationsProductName, StringComparison.InvariantCultureIgnoreCase) ||
							product.Key.Equals(ArcGISProProductName))
						{
							var entitlementMsg = await client.GetEntitlementAsync(Store.Instance.Token, product.Key, product.Value, machineIdentifier);

							// Save the entitlement
							var result = await Add(product.Key, product.Value, entitlementMsg);

							var status = result.Item1;
							var entitlementSet = result.Item2;
							if (status == EntitlementPackages.VerifyStatus.Success && entitlementSet != null)
							{
								entitlementList.Add(Tuple.Create(product.Key, product.Value, status, entitlementSet));
							}
						}
					}

					return entitlementList;
				}

				// These defaults stand when the dialog is cancelled: the checkout list stays
				// empty, no checkout request is made and an empty list is returned.
				var expiryDate = DateTime.MinValue;
				var organizationId = string.Empty;
				var licenseCheckouts = new List<Tuple<string, string, string, bool>>();
				var releaseLicenseOnAppClose = false;

				// If any subscriptions are license based, ask user if they would like to check out a license
				if (subs.Any(x => x.Type == SubscriptionType.License) || subs.Where(x => x.OrganizationName != null).Select(x => x.OrganizationName).Distinct().Where(x => !string.IsNullOrEmpty(x)).Count() > 1)
				{
					// DisplayCheckoutDialog repeats until any post-paid picks are confirmed; a
					// null result means the user cancelled.
					var result = DisplayCheckoutDialog(subs);

					var newLicenses = new List<Tuple<string, string, string, bool>>();

					// Check if the user cancelled the checkout task
					if (result != null)
					{
						// If they haven't cancelled, check out new licenses
						foreach (var sub in result.Item2)
						{
							var productVersion = products[sub.ProductName];
							var isLicenseType = sub.Type == SubscriptionType.License;
							// License-type subscriptions are requested by Id and the others by
							// Name. The fourth item records the type and is later passed to Add as
							// isSharable.
							newLicenses.Add(Tuple.Create(isLicenseType ? sub.Id : sub.Name, sub.ProductName, productVersion, isLicenseType));
						}

						// Item3 is the duration the user chose, added to the current UTC time.
						expiryDate = DateTime.UtcNow.Add(result.Item3);

						// If there are any license based subscriptions override the user selected date last to 90 days.
						// That shouldn't have any impact because the subscription will be returned via the checkin API call before retrying an expired license.
						if (result.Item2.Any(x => x.Type == SubscriptionType.License) && result.Item3 == TimeSpan.Zero)
						{
							expiryDate = DateTime.UtcNow.AddDays(90);

							// If we are doing a zero duration support verification of a license, we want to immediately release the license after the app is used.
							releaseLicenseOnAppClose = true;
						}

						organizationId = result.Item1;
					}

					licenseCheckouts = newLicenses;
				}
				else
				{
					// In the automatic branch, the largest duration returned by
					// GetAvaliableCheckoutDurations sets the expiry, with 90 days when it returns
					// none. For example, if it returns 7 and 30 days, the expiry becomes now plus
					// 30 days.
					var availableCheckoutDurations = CheckoutSubscriptionPresenter.GetAvaliableCheckoutDurations(subs.Select(x => x.AvailableCheckoutDurations));
					expiryDate = availableCheckoutDurations.Any() ? DateTime.UtcNow.Add(availableCheckoutDurations.Max()) : DateTime.UtcNow.AddDays(90);
					// The first non-empty organization Id serves the whole batch, with "-1" when
					// no subscription has one.
					organizationId = subs.FirstOrDefault(x => !string.IsNullOrEmpty(x.OrganizationId))?.OrganizationId ?? "-1";
					var postPaidLicenses = subs.Where(x => x.Billing == BillingType.PostPaid).Select(x => x.Name).ToList();
					// Declining the post-paid prompt abandons the whole checkout, and null is
					// returned instead of a list.
					if (!DisplayPostPaidConfirmation(postPaidLicenses))
					{
						return null;
					}

					// Every listed subscription is requested by Id, each with its License-type
					// flag.
					licenseCheckouts = subs.Select(x => Tuple.Create(x.Id, x.ProductName, products[x.ProductName], x.Type == SubscriptionType.License)).ToList();
				}

				if (licenseCheckouts.Any())
				{
					var machineIdentifier = MachineIdentification.SingleIdentifierAsBase64();
					// One request covers all products. Each returned checkout carries its own
					// error message, so some products can succeed while others fail.
					var newCheckouts = await client.SubscriptionCheckoutAsync(Store.Instance.Token, machineIdentifier, expiryDate, organizationId, licenseCheckouts);
					List<string> errors = new List<string>();
					foreach (var checkout in newCheckouts.Checkouts)
					{
						if (string.IsNullOrEmpty(checkout.ErrorMessage))
						{
							// The sharable flag comes from the first requested item with the same
							// product name.
							var result = await Add(checkout.ProductName, products[checkout.ProductName], checkout, licenseCheckouts.FirstOrDefault(x => x.Item2 == checkout.ProductName).Item4, releaseLicenseOnAppClose);
							var status = result.Item1;
							var entitlementSet = result.Item2;
							if (status == EntitlementPackages.VerifyStatus.Success && entitlementSet != null)
							{
								entitlementList.Add(Tuple.Create(checkout.ProductName, products[checkout.ProductName], status, entitlementSet));
							}
						}
						else
						{
							errors.Add(checkout.ErrorMessage);
						}
					}

					// Show an error if any exist
					if (errors.Any())
					{
						// Errors are shown one message box per failure on the UI thread. This
						// happens only when the tray presenter is connected and the application
						// exists; otherwise they are collected and not shown.
						var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
						if (presenter != null && presenter.IsConnected)
						{
							var showMessageBox = new Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes>(presenter.ShowMessageBox);
							var app = QualeRoApplication.MainApplication.Value;
							if (app != null)
							{
								foreach (var errorMessage in errors)
								{
									app.Dispatcher.Invoke(showMessageBox, _("Checkout Subscription(s) Failed"), errorMessage, MessagePresenter.Buttons.OK);
								}
							}
						}
					}
				}
			}

			return entitlementList;
		}

		/// <summary>
		/// Re-verifies a cached set against the requested version. A set that fails is removed from
		/// the cache and returned as null with its failing status; an absent product gives
		/// NoEntitlement. It takes no lock itself; GetEntitlementSet calls it while holding the
		/// lock.
		/// </summary>
		private EntitlementPackages.VerifyStatus GetEntitlementFromInMemoryCache(string product, string version, out EntitlementSet entitlementSet)
		{
			EntitlementPackages.VerifyStatus status = EntitlementPackages.VerifyStatus.NoEntitlement;
			entitlementSet = null;
			if (_listOfEntitlements.ContainsKey(product))
			{
				entitlementSet = _listOfEntitlements[product];
				status = EntitlementPackages.Verify(entitlementSet, version);
				if (status != EntitlementPackages.VerifyStatus.Success)
				{
					log.Info(string.Format(_n("The in-memory cache is no longer valid. Status: {0}"), status));
					entitlementSet = null;
					_listOfEntitlements.Remove(product);
				}
			}

			return status;
		}

		/// <summary>
		/// Add an EntitlementMessage to the Entitlements store
		/// </summary>
		/// <param name="product"></param>
		/// <param name="entitlementMsg"></param>
		/// <returns>
		/// Item1 is a EntitlementPackages.VerifyStatus
		/// Item2 is the EntitlementSet if it was successfully added to the Entitlements store, null if parameters are invalid or the entitlementMsg fails validation
		/// </returns>
		internal async Task<Tuple<EntitlementPackages.VerifyStatus, EntitlementSet>> Add(string product, string version, EntitlementMessage entitlementMsg, bool isSharable = false, bool releaseOnAppClose = false)
		{
			EntitlementSet es = null;
			// A null message returns NoEntitlement with a null set and leaves the cache untouched.
			if (entitlementMsg != null)
			{
				es = new EntitlementSet(entitlementMsg);
				es.Name = product;
				es.IsSharable = isSharable;
				es.ReleaseOnAppClose = releaseOnAppClose;

				// Is the entitlement valid
				EntitlementPackages.VerifyStatus status = EntitlementPackages.Verify(es, version);
				// Only a set that verifies for the requested version replaces the cache entry; a
				// failing one leaves any older entry in place.
				if (status == EntitlementPackages.VerifyStatus.Success)
				{
					// The lock is held only for the replacement; the disk write runs after it is
					// released.
					await _listOfEntitlementsLock.WaitAsync();

					try
					{
						// Replace the old entitlement
						_listOfEntitlements[product] = es;
					}
					finally
					{
						_listOfEntitlementsLock.Release();
					}

					// Save to file
					EntitlementPackages.Save(product, Store.Instance.ExternalId, es);
					log.Info(_n("Updating cached subscription"));
				}
				else
				{
					log.Info(_n("Failed validation on subscription"));
					es = null;
				}

				return Tuple.Create(status, es);
			}

			return Tuple.Create(EntitlementPackages.VerifyStatus.NoEntitlement, es);
		}

		/// <summary>
		/// Clear the given product from the Entitlements store and disk cache
		/// </summary>
		/// <param name="product"></param>
		/// <returns></returns>
		internal async Task ClearAsync(string product)
		{
			// The disk wipe runs inside the lock, so GetEntitlementSet, which loads from disk
			// under the same lock, cannot reload the old file between removal and wipe.
			await _listOfEntitlementsLock.WaitAsync();
			try
			{
				if (_listOfEntitlements.ContainsKey(product))
				{
					_listOfEntitlements.Remove(product);
				}

				// Save to file, saving null will wipe out the file
				EntitlementPackages.Save(product, Store.Instance.ExternalId, null);
			}
			finally
			{
				_listOfEntitlementsLock.Release();
			}
		}

		/// <summary>
		/// Clear all products from the Entitlements store and disk cache
		/// </summary>
		/// <returns></returns>
		internal async Task ClearAllAsync(string xid)
		{
			await _listOfEntitlementsLock.WaitAsync();
			try
			{
				// Keys are copied first, since removing from the SortedList while enumerating it
				// would break the enumeration. Only entries whose XIDIdentifier equals xid are
				// removed, and only from memory.
				var products = new List<string>(_listOfEntitlements.Keys);
				foreach (var product in products)
				{
					var currentXIDIdentifier = _listOfEntitlements[product].XIDIdentifier;
					if (currentXIDIdentifier == xid)
					{
						_listOfEntitlements.Remove(product);
					}
				}
			}
			finally
			{
				_listOfEntitlementsLock.Release();
			}
		}

		/// <summary>
		/// Get the license
		/// </summary>
		/// <param name="product"></param>
		/// <param name="version"></param>
		/// <param name="alwaysShowPoolSelection"></param>
		/// <returns></returns>
		internal async Task<QualeRo.Entitlement> Get(string product, string version, bool alwaysShowPoolSelection)
		{
			// Wraps the single product in a case-insensitive dictionary and takes the first
			// result. No result at all, as after a failed offline sign-in, gives Valid = false.
			var licenses = await Get(new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase) { { product, version } }, alwaysShowPoolSelection);
			var license = licenses.FirstOrDefault();

			if (license == null)
			{
				return new QualeRo.Entitlement() { Valid = false };
			}
			else
			{
				// The release-seats menu item is enabled whenever any result comes back, including
				// one with Valid false.
				var sysTrayPresenter = QualeRoApplication.SystemTrayIconPresenter.Value;
				if (sysTrayPresenter != null && sysTrayPresenter.IsConnected)
				{
					sysTrayPresenter.EnableReleaseSeatsMenuItem();
				}

				return await Task.FromResult(new QualeRo.Entitlement()
				{
					CodesByDate = license.CodesByDate,
					ExpiryDate = license.ExpiryDate,
					IsSupported = license.IsSupported,
					Name = license.Name,
					Pool = license.Pool,
					PublicCodes = license.PublicCodes,
					Rights = license.Rights,
					Serial = license.Serial,
					UpgradeDate = license.UpgradeDate,
					Valid = license.Valid
				});
			}
		}

		/// <summary>
		/// From a Dictionary, key is product, value is the version
		/// </summary>
		/// <param name="products"></param>
		/// <returns></returns>
		internal async Task<List<LicenseCheckout>> Get(Dictionary<string, string> products, bool alwaysShowPoolSelection)
		{
			List<LicenseCheckout> returnList = new List<LicenseCheckout>();

			// Check for changes to the license that might affect the checkout
			try
			{
				// If we don't have connectivity, we will treat as a local machine only change
				// License replacements will be healed by the periodic subscription refresh once connectivity is restored
				if (EntitlementManager.CheckLicenseChange && await IxritraIDUtil.IsSiteOnlineAsync())
				{
					// The flag is cleared only after ReleaseChangedLicenses returns. An exception
					// goes to the catch below and leaves the flag set for the next call.
					await ReleaseChangedLicenses(products);
					EntitlementManager.CheckLicenseChange = false;
				}
			}
			catch (Exception ex)
			{
				log.Info("Entitlement - Get - Check license changes for products " + JsonConvert.SerializeObject(products) + " failed because " + ex.Message);
			}

			// Each result becomes one LicenseCheckout. Every early exit below still adds it with
			// Valid false after showing an error, so the list keeps one entry per result.
			List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>> listOfResults = await GetEntitlementSet(products);

			foreach (var productStatusEntitlementTuple in listOfResults)
			{
				// log result
				LicenseCheckout license = new LicenseCheckout();
				license.ProductName = productStatusEntitlementTuple.Item1;
				license.Valid = false;

				var entitlementSet = productStatusEntitlementTuple.Item4;
				if (productStatusEntitlementTuple.Item3 != EntitlementPackages.VerifyStatus.Success)
				{
					log.Info(string.Format(_("Failed to retrieve licensing information for {0} - {1}. [{2}]"),
						productStatusEntitlementTuple.Item1,
						productStatusEntitlementTuple.Item2,
						EntitlementPackages.GetErrorMessage(productStatusEntitlementTuple.Item3)));

					EntitlementPackages.DisplayErrorMessage(productStatusEntitlementTuple.Item3);
					returnList.Add(license);
					continue;
				}

				EntitlementPool pool = null;
				// A single pool is taken as is. With several, the stored default is matched by
				// exact, case-sensitive name, and the user is asked if nothing matches or
				// alwaysShowPoolSelection is set. Example: with pools A and B and default B, a
				// false alwaysShowPoolSelection picks B silently; a true one opens the dialog, and
				// cancelling it keeps B.
				if (entitlementSet?.Pools != null && entitlementSet.Pools.Count == 1)
				{
					pool = entitlementSet.Pools.First();
				}
				else if (entitlementSet?.Pools != null && entitlementSet.Pools.Count > 1)
				{
					var defaultPoolSelection = Store.Instance.DefaultSubscriptionPoolSelection;
					if (!string.IsNullOrWhiteSpace(defaultPoolSelection))
					{
						pool = entitlementSet.Pools.FirstOrDefault(x => string.Equals(x.Name, defaultPoolSelection));
					}

					// If no pool selection was available to use, ask user to select one
					if (pool == null || alwaysShowPoolSelection)
					{
						var poolNames = entitlementSet.Pools.Select(x => x.Name).ToList();
						var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
						if (presenter != null && presenter.IsConnected)
						{
							var showMessageBox = new Func<List<string>, string>(presenter.SelectSubscription);
							var app = QualeRoApplication.MainApplication.Value;
							if (app != null)
							{
								var selectedPool = app.Dispatcher.Invoke(showMessageBox, poolNames) as string;
								if (!string.IsNullOrWhiteSpace(selectedPool))
								{
									// The user's choice is matched ignoring case.
									pool = entitlementSet.Pools.First(x => string.Equals(x.Name, selectedPool, StringComparison.InvariantCultureIgnoreCase));
								}
							}
						}
					}
				}

				if (pool == null)
				{
					log.Info(_n("No pool selected for subscription"));
					EntitlementPackages.DisplayErrorMessage(EntitlementPackages.VerifyStatus.NoPoolSelected);
					returnList.Add(license);
					continue;
				}

				// The requested version must equal a listed version string exactly; differently
				// formatted strings for the same release do not match.
				var version = pool?.Entitlement?.Versions?.FirstOrDefault(x => x.Version == productStatusEntitlementTuple.Item2);

				// The request version is not found in our entitlement
				if (version == null)
				{
					log.Info(string.Format(_n("The software version {0} is not found in the subscription"), productStatusEntitlementTuple.Item2));
					EntitlementPackages.DisplayErrorMessage(EntitlementPackages.VerifyStatus.NoVersion);
					returnList.Add(license);
					continue;
				}

				license.Valid = true;
				license.Name = pool?.Entitlement?.Name;
				license.Serial = pool?.Entitlement?.Serial;
				license.Rights = new Dictionary<string, string>();
				if (pool?.Entitlement?.Rights != null)
				{
					license.Rights = new Dictionary<string, string>(pool?.Entitlement?.Rights);
				}

				license.CodesByDate = new Dictionary<string, List<string>>();
				license.PublicCodes = version?.PublicCodes ?? new List<string>();

				// Support is judged by UpgradeDate when present, else by ExpiryDate. Only the
				// second case fills ExpiryDate. Dates use the sortable "s" pattern,
				// yyyy-MM-ddTHH:mm:ss.
				if (pool?.Entitlement != null && pool.Entitlement.UpgradeDate != null)
				{
					license.IsSupported = pool.Entitlement.UpgradeDate.Value > DateTime.UtcNow;
					license.UpgradeDate = pool.Entitlement.UpgradeDate.Value.ToString("s");
				}
				else if (pool?.Entitlement != null && pool.Entitlement.ExpiryDate != null)
				{
					license.IsSupported = pool.Entitlement.ExpiryDate.Value > DateTime.UtcNow;
					license.UpgradeDate = pool.Entitlement.ExpiryDate.Value.ToString("s");
					license.ExpiryDate = pool.Entitlement.ExpiryDate.Value.ToString("s");
				}
				else
				{
					license.IsSupported = false;
				}

				// Any entitlement set that is not FlexLM is reported as NoPool.
				license.Pool = PoolType.NoPool;
				if (entitlementSet != null && entitlementSet.Type == EntitlementSet.PoolType.FlexLM)
				{
					license.Pool = PoolType.FlexLM;
				}

				var current = DateTime.UtcNow;
				var codecount = 0;
				// Codes with no expiry go under an empty-string key, codes expiring after now go
				// under their sortable date, and codes already expired are dropped. Example:
				// groups expiring yesterday, next month and never give two keys, and codecount
				// sums only those two groups.
				foreach (var expiry in version?.CodesByDate ?? new List<EntitlementRightsCodesByDate>())
				{
					if (expiry.ExpiryDate == null)
					{
						license.CodesByDate.Add(string.Empty, expiry.Codes);
						codecount += expiry.Codes.Count;
					}
					else if (expiry.ExpiryDate > current)
					{
						string key = expiry.ExpiryDate.Value.ToString("s");
						license.CodesByDate.Add(key, expiry.Codes);
						codecount += expiry.Codes.Count;
					}
				}
				log.Info(_n(string.Format("License found: {0} {1} {2} {3} {4} {5} {6} {7}", productStatusEntitlementTuple.Item1, productStatusEntitlementTuple.Item2, license.Valid, license.ExpiryDate, license.IsSupported, license.PublicCodes.Count, codecount, pool?.Entitlement?.CacheExpiryDate)));
				returnList.Add(license);
			}

			return returnList;
		}

		/// <summary>
		/// Returns the cached serial only when the first pool's first version equals
		/// productVersion. Every other case, including a product not in the cache, gives an empty
		/// string; other pools and versions are not examined.
		/// </summary>
		internal async Task<string> GetLicenseId(string productName, string productVersion)
		{
			await _listOfEntitlementsLock.WaitAsync();

			string licenseId = string.Empty;
			try
			{
				EntitlementSet entitlementSet;
				if (_listOfEntitlements.TryGetValue(productName, out entitlementSet))
				{
					EntitlementPool pool = entitlementSet.Pools.FirstOrDefault();
					if (pool != null)
					{
						var verProd = pool.Entitlement.Versions.FirstOrDefault();
						if (verProd != null && verProd.Version == productVersion)
						{
							licenseId = pool.Entitlement.Serial;
						}
					}
				}
			}
			finally
			{
				_listOfEntitlementsLock.Release();
			}

			return licenseId;
		}

		/// <summary>
		/// Return a License associated with a given
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		internal QualeRo.Entitlement Get(string filename)
		{
			QualeRo.Entitlement ent = new QualeRo.Entitlement();
			ent.Valid = false;

			EntitlementSet es;
			// A standalone key file is verified with an empty version, then all its pools are
			// merged into one result.
			var result = ReadFromFile(filename, string.Empty, out es);

			if (result != EntitlementPackages.VerifyStatus.Success)
			{
				ent.ErrorMsg = string.Format(_("Failed to load subscription from {0}. [{1}]"), filename, EntitlementPackages.GetErrorMessage(result));
				log.Info(ent.ErrorMsg);
				return ent;
			}

			ent.Valid = true;
			ent.Name = es.Name;
			ent.Rights = new Dictionary<string, string>();
			ent.CodesByDate = new Dictionary<string, List<string>>();
			ent.PublicCodes = new List<string>();

			// With several pools, IsSupported and ExpiryDate end with the last pool's values,
			// while for Rights the first pool to name a key wins.
			foreach (var pool in es.Pools)
			{
				if (pool.Entitlement.UpgradeDate != null)
				{
					ent.IsSupported = pool.Entitlement.UpgradeDate > System.DateTime.UtcNow;
				}
				else
				{
					if (pool.Entitlement.ExpiryDate != null)
					{
						ent.IsSupported = pool.Entitlement.ExpiryDate > System.DateTime.UtcNow;
					}
					else
					{
						ent.IsSupported = false;
					}
				}

				if (pool.Entitlement.ExpiryDate != null)
				{
					ent.ExpiryDate = pool.Entitlement.ExpiryDate.Value.ToString("s");
				}

				foreach (var r in pool.Entitlement.Rights)
				{
					if (!ent.Rights.ContainsKey(r.Key))
					{
						ent.Rights.Add(r.Key, r.Value);
					}
				}
			}

			return ent;
		}


		/// <summary>
		/// Load licenses from disk only.
		/// </summary>
		/// <param name="products"></param>
		internal async Task LoadLicensesFromDisk(IEnumerable<string> products)
		{
			// Each disk set is verified against its own first version, taken by GetVersion, not
			// against any caller's version. Only sets that pass replace cache entries, and the
			// lock is held across all the disk reads.
			await _listOfEntitlementsLock.WaitAsync();

			try
			{
				foreach (var product in products)
				{
					var es = LoadFromDisk(product);
					if (es != null)
					{
						var version = GetVersion(es);
						var status = EntitlementPackages.Verify(es, version);
						if (status == EntitlementPackages.VerifyStatus.Success)
						{
							_listOfEntitlements[product] = es;
						}
					}
				}
			}
			finally
			{
				_listOfEntitlementsLock.Release();
			}
		}

		/// <summary>
		/// Refresh the licenses, returns true if all successful - should be called after signin and periodically for license updates.
		/// </summary>
		internal async Task<bool> Refresh()
		{
			bool haveDesktopApplicationsProduct = false;
			bool haveArcGISProProduct = false;
			var listOfProductsAndVersionsToUpdate = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

			// The lock covers only the collection phase. It is released before the online phase
			// because ReleaseLicensesInUse calls ClearAsync, which waits on the same lock.
			await _listOfEntitlementsLock.WaitAsync();

			try
			{
				// Collect the products and versions held in the in-memory cache
				foreach (var item in _listOfEntitlements)
				{
					// Each cached product is refreshed at its first pool's first version; entries
					// without a pool or a version are skipped.
					if (item.Value != null)
					{
						var pool = item.Value.Pools.FirstOrDefault();
						if (pool != null)
						{
							var version = pool.Entitlement.Versions.FirstOrDefault();
							if (version != null)
							{
								if (string.Equals(item.Key, DesktopApplicationsProductName, StringComparison.InvariantCultureIgnoreCase))
								{
									haveDesktopApplicationsProduct = true;
								}

								if (string.Equals(item.Key, ArcGISProProductName, StringComparison.InvariantCultureIgnoreCase))
								{
									haveArcGISProProduct = true;
								}

								listOfProductsAndVersionsToUpdate.Add(item.Key, version.Version);
							}
						}
					}
				}

				// If DesktopApplications wasn't in the in-memory cache, load it from disk
				if (!haveDesktopApplicationsProduct)
				{
					// When not cached, the two fallback products are read from disk. Their version
					// joins the refresh list even if verification fails, so the service is still
					// asked for them.
					var desktopApplicationsEntitlementSet = LoadFromDisk(DesktopApplicationsProductName);
					if (desktopApplicationsEntitlementSet != null)
					{
						var version = GetVersion(desktopApplicationsEntitlementSet);
						var status = EntitlementPackages.Verify(desktopApplicationsEntitlementSet, version);
						if (status == EntitlementPackages.VerifyStatus.Success)
						{
							_listOfEntitlements[DesktopApplicationsProductName] = desktopApplicationsEntitlementSet;
						}

						listOfProductsAndVersionsToUpdate.Add(DesktopApplicationsProductName, version);
					}
				}

				// If ArcGISPro wasn't in the in-memory cache, load it from disk
				if (!haveArcGISProProduct)
				{
					var arcGISProEntitlementSet = LoadFromDisk(ArcGISProProductName);
					if (arcGISProEntitlementSet != null)
					{
						var version = GetVersion(arcGISProEntitlementSet);
						var status = EntitlementPackages.Verify(arcGISProEntitlementSet, version);
						if (status == EntitlementPackages.VerifyStatus.Success)
						{
							_listOfEntitlements[ArcGISProProductName] = arcGISProEntitlementSet;
						}

						listOfProductsAndVersionsToUpdate.Add(ArcGISProProductName, version);
					}
				}
			}
			finally
			{
				_listOfEntitlementsLock.Release();
			}

			EntitlementPackages.VerifyStatus status1 = EntitlementPackages.VerifyStatus.Success;

			// Check if we have connectivity first
			if (await IxritraIDUtil.IsSiteOnlineAsync())
			{
				// get the newest subscription organization allocations
				using (var client = XIDClientFactory.MakeClient())
				{
					// Licences that still match the service leave the refresh list. Changed ones,
					// and ones no longer listed, are checked in and cleared but stay in the list,
					// so fresh copies are checked out below. Example: cache holds P and Q, P is
					// unchanged and Q gained a right, so only Q is released and renewed.
					var subs = await client.SubscriptionListAsync(Store.Instance.Token, listOfProductsAndVersionsToUpdate.Keys.ToList());
					var inUseLicenses = await GetLicensesInUse();
					var licensesToRelease = new Dictionary<string, string>();
					foreach (var license in inUseLicenses)
					{
						// A subscription matches a cached licence by product name, plus either its
						// Id equal to the cached serial or its Name equal to the cached
						// entitlement name.
						var newLic = subs.Subscriptions.Find(s => s.ProductName == license.Key && (s.Id == license.Value.Pools.FirstOrDefault().Entitlement.Serial || s.Name == license.Value.Pools.FirstOrDefault().Entitlement.Name));
						if (newLic != null && DidLicenseChange(license.Value, newLic) == false)
						{
							listOfProductsAndVersionsToUpdate.Remove(license.Key);
						}
						else
						{
							licensesToRelease.Add(license.Key, license.Value.Pools.FirstOrDefault().Entitlement.Serial);
						}
					}

					// Release any licenses using the older allocations
					if (licensesToRelease.Any())
					{
						await ReleaseLicensesInUse(licensesToRelease);
					}
				}

				// get the newest subscriptions
				var results = await UpdateNamedEntitlementFromService(listOfProductsAndVersionsToUpdate);
				log.Info(_n("Subscription Refreshed: " + JsonConvert.SerializeObject(listOfProductsAndVersionsToUpdate.Keys)));
				// All over an empty list is true, so a refresh where every licence was unchanged
				// and nothing was renewed reports success. Otherwise the first failing status
				// wins.
				if (results.All(x => x.Item1 == EntitlementPackages.VerifyStatus.Success))
				{
					status1 = EntitlementPackages.VerifyStatus.Success;
				}
				else
				{
					status1 = results.FirstOrDefault(x => x.Item1 != EntitlementPackages.VerifyStatus.Success).Item1;
				}
			}
			else
			{
				// Get the Desktop Applications rights from the signed on user
				foreach (var productVersion in listOfProductsAndVersionsToUpdate)
				{
					// Offline, only the two fallback products are renewed, each through its own
					// sign-in prompt; status1 keeps the first status that is not a success.
					if (string.Equals(DesktopApplicationsProductName, productVersion.Key, StringComparison.InvariantCultureIgnoreCase) || string.Equals(ArcGISProProductName, productVersion.Key, StringComparison.InvariantCultureIgnoreCase))
					{
						var statusTemp = UpdateEntitlementOffline(productVersion.Key, productVersion.Value, out EntitlementSet es);
						log.Info(_n(string.Format("Subscription Refreshed Offline: {0} {1} {2}", productVersion.Key, productVersion.Value, statusTemp)));

						if (status1 == EntitlementPackages.VerifyStatus.Success)
						{
							status1 = statusTemp;
						}
					}
				}
			}

			// Is the license valid ?
			return status1 == EntitlementPackages.VerifyStatus.Success;
		}

		/// <summary>
		/// Applies the same comparison as Refresh, limited to the given products and renewing
		/// nothing. Changed or vanished licences are checked in and cleared, so the
		/// GetEntitlementSet that follows in Get checks them out afresh.
		/// </summary>
		internal async Task ReleaseChangedLicenses(Dictionary<string, string> products)
		{
			using (var client = XIDClientFactory.MakeClient())
			{
				// get the newest subscription organization allocations
				var subs = await client.SubscriptionListAsync(Store.Instance.Token, products.Keys.ToList());
				var inUseLicenses = await GetLicensesInUse();
				var licensesToRelease = new Dictionary<string, string>();
				foreach (var license in inUseLicenses)
				{
					if (products.ContainsKey(license.Key))
					{
						var newLic = subs.Subscriptions.Find(s => s.ProductName == license.Key && (s.Id == license.Value.Pools.FirstOrDefault().Entitlement.Serial || s.Name == license.Value.Pools.FirstOrDefault().Entitlement.Name));
						if (newLic == null || DidLicenseChange(license.Value, newLic))
						{
							licensesToRelease.Add(license.Key, license.Value.Pools.FirstOrDefault().Entitlement.Serial);
						}
					}
				}

				// Release any licenses using the older allocations
				if (licensesToRelease.Any())
				{
					log.Info(_n("ReleaseChangedLicenses - Licenses changed - " + JsonConvert.SerializeObject(licensesToRelease)));
					await ReleaseLicensesInUse(licensesToRelease);
				}
			}
		}

		/// <summary>
		/// The licence counts as unchanged only when all three hold: every current item is still
		/// among the new rights, every new right is already a current right or item, and both dates
		/// are equal. Example: with items {a, b} and rights {c}, new rights {a, b, c} count as
		/// unchanged. New rights {a, c} drop b, and {a, b, c, d} add d, so both count as changed.
		/// Only the first pool is compared.
		/// </summary>
		private bool DidLicenseChange(EntitlementSet currentLicense, SubscriptionGet newLicense)
		{
			var currentEntitlement = currentLicense.Pools.FirstOrDefault().Entitlement;
			var currentLicentedItems = currentEntitlement.Items.Select(x => x.Item1);
			var currentLicenseRights = currentEntitlement.Rights.Select(x => x.Key);
			var newLicenseRights = newLicense.Rights.Select(x => x.Key);
			var missingRights = newLicenseRights.Except(currentLicenseRights).Except(currentLicentedItems);
			if (!currentLicentedItems.Except(newLicenseRights).Any() && !missingRights.Any() && currentEntitlement.ExpiryDate == newLicense.Expiry && currentEntitlement.UpgradeDate == newLicense.MaintenanceExpiry)
			{
				return false;
			}

			return true;
		}

		internal async Task<Dictionary<string, EntitlementSet>> GetLicensesInUse()
		{
			Dictionary<string, EntitlementSet> inUseLicenses = new Dictionary<string, EntitlementSet>();
			await _listOfEntitlementsLock.WaitAsync();
			try
			{
				// Returns a copy, so callers can iterate it and then call ClearAsync without
				// holding the lock or seeing later additions and removals.
				inUseLicenses = _listOfEntitlements.ToDictionary(x => x.Key, x => x.Value);
			}
			finally
			{
				_listOfEntitlementsLock.Release();
			}

			return inUseLicenses;
		}

		internal async Task<Dictionary<string, string>> GetLicenseIdsByApplicationName(Dictionary<string, string> applications)
		{
			Dictionary<string, string> ids = new Dictionary<string, string>();
			foreach (var app in applications)
			{
				// Application names are mapped to product keys, but the result stays keyed by
				// application name, so two applications sharing a product get the same id.
				var productName = GetProductFromApplicationName(app.Key);
				ids.Add(app.Key, await GetLicenseId(productName, app.Value));
			}

			return ids;
		}

		internal Dictionary<string, string> GetProducts(List<ComplianceApplication> applications)
		{
			// Each product's version is the first version of its disk-cached set, or an empty
			// string when none is cached. ToDictionary throws if two applications map to the same
			// product.
			return applications.Select(x => GetProductFromApplicationName(x.ApplicationName)).ToDictionary(x => x, x => GetVersion(LoadFromDisk(x)));
		}

		internal async Task<Dictionary<string, string>> GetLicenseIds(Dictionary<string, string> products)
		{
			Dictionary<string, string> ids = new Dictionary<string, string>();
			foreach (var prod in products)
			{
				ids.Add(prod.Key, await GetLicenseId(prod.Key, prod.Value));
			}

			return ids;
		}

		/// <summary>
		/// Checks in the given licences, keyed by product with serials as values, and on success
		/// clears each product from memory and disk. It must be called without holding the lock,
		/// since ClearAsync waits on it.
		/// </summary>
		internal async Task<bool> ReleaseLicensesInUse(Dictionary<string, string> subscriptionIds)
		{
			using (var client = XIDClientFactory.MakeClient())
			{
				var request = new SubscriptionCheckinRequest();
				request.MachineId = MachineIdentification.SingleIdentifierAsBase64();
				// Serials are sent as integers; one that does not parse is sent as -1.
				request.Items = subscriptionIds.Values.Select(x => new SubscriptionCheckinRequestItem() { SubscriptionId = Int32.TryParse(x, out int id) ? id : -1 }).ToList();
				// Any non-null response counts as success. A null response leaves the cache
				// untouched and returns false.
				if (await client.SubscrpitionCheckinAsync(Store.Instance.Token, request) != null)
				{
					//Remove the entitlement entries for the newly counted in subscriptions
					foreach (var subPair in subscriptionIds)
					{
						await ClearAsync(subPair.Key);
					}

					log.Info(_n("ReleaseLicensesInUse - Success - " + JsonConvert.SerializeObject(subscriptionIds)));
					return true;
				}
				else
				{
					log.Info(_n("ReleaseLicensesInUse - Error encountered for following licenses - " + JsonConvert.SerializeObject(subscriptionIds)));
					return false;
				}
			}
		}

		private static EntitlementSet LoadFromDisk(string productName)
		{
			return EntitlementPackages.Load(productName, Store.Instance.ExternalId);
		}

		/// <summary>
		/// Returns the first pool's first version string, or an empty string when the set, pool or
		/// version is missing. Callers pass that empty string on to Verify or use it as the
		/// version.
		/// </summary>
		private static string GetVersion(EntitlementSet entitlementSet)
		{
			if (entitlementSet != null)
			{
				var pool = entitlementSet.Pools.FirstOrDefault();
				if (pool != null)
				{
					var entitlementVersion = pool.Entitlement.Versions.FirstOrDefault();
					if (entitlementVersion != null)
					{
						return entitlementVersion.Version;
					}
				}
			}

			return string.Empty;
		}

		internal string GetProductDisplayName(string product)
		{
			// The table is rebuilt on every call and matched case-sensitively; an unknown key is
			// returned unchanged.
			Dictionary<string, string> _localizedProductNames = new Dictionary<string, string>()
			{
				{ "pkc_seepw", "SEEP/W" },
				{ "pkc_slopew", "SLOPE/W" },
				{ "pkc_seep3d", "SEEP3D" },
				{ "pkc_sigmaw", "SIGMA/W" },
				{ "pkc_geostudio", "GeoStudio" },
				{ "pkc_airw", "AIR/W" },
				{ "pkc_ctranw", "CTRAN/W" },
				{ "pkc_quakew", "QUAKE/W" },
				{ "pkc_tempw", "TEMP/W" },
				{ "pkc_air3d", "AIR3D" },
				{ "pkc_ctran3d", "CTRAN3D" },
				{ "pkc_quake3d", "QUAKE3D" },
				{ "pkc_sigma3d", "SIGMA3D" },
				{ "pkc_slope3d", "SLOPE3D" },
				{ "pkc_temp3d", "TEMP3D" },
				{ "pkc_basic", "GeoStudio Basic" },
				{ "pkc_modeler3d", "BUILD3D Modeller" },
				{ "DesktopApplications", "Desktop Applications" },
				{ "Res2DInv", "Res2DInv" },
				{ "Res3DInv", "Res3DInv" },
				{ "Workbench", "Workbench" },
				{ "AarhusInv", "AarhusInv" },
				{ "SPIA", "SPIA" }
			};

			string productDisplayName;
			if (!_localizedProductNames.TryGetValue(product, out productDisplayName))
			{
				return product;
			}
			else
			{
				return productDisplayName;
			}
		}

		private static string GetProductFromApplicationName(string applicationName)
		{
			// Matching ignores case and looks for substrings. The first branch needs both of its
			// substrings, so it must be tested before the second, which accepts one of them alone.
			// A name matching neither branch is returned unchanged as the product key.
			if (applicationName.IndexOf("target", StringComparison.InvariantCultureIgnoreCase) != -1 && applicationName.IndexOf("arcgis", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				return EntitlementManager.ArcGISProProductName;
			}
			else if (applicationName.IndexOf("oasis montaj", StringComparison.InvariantCultureIgnoreCase) != -1 ||
				applicationName.IndexOf("target", StringComparison.InvariantCultureIgnoreCase) != -1 ||
				applicationName.IndexOf("ixritra viewer", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				return EntitlementManager.DesktopApplicationsProductName;
			}

			return applicationName;
		}

		internal bool DisplayPostPaidConfirmation(List<string> postPaidLicenses)
		{
			// A null or empty list returns true with no prompt. Otherwise the result is true only
			// when the user answers Yes, and false when no connected presenter or application is
			// available.
			if (postPaidLicenses == null || !postPaidLicenses.Any())
			{
				return true;
			}

			var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
			if (presenter != null && presenter.IsConnected)
			{
				var showMessageBox = new Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes>(presenter.ShowMessageBox);
				var app = QualeRoApplication.MainApplication.Value;
				if (app != null)
				{
					return (MessagePresenter.ResultTypes)app.Dispatcher.Invoke(showMessageBox, _("Post-Paid License Checkout"), _("Please note that this checkout(s) will be an additional charge to your account\n " + string.Join(", ", postPaidLicenses)), MessagePresenter.Buttons.YesNo) == MessagePresenter.ResultTypes.Yes;
				}
			}

			return false;
		}

		/// <summary>
		/// Shows the checkout dialog on the UI thread and repeats it until the post-paid prompt is
		/// accepted. A cancel gives a null result, whose null post-paid list passes
		/// DisplayPostPaidConfirmation at once, so the loop ends and null is returned. Callers read
		/// Item1 as the organization Id, Item2 as the chosen subscriptions and Item3 as the
		/// checkout duration.
		/// </summary>
		internal Tuple<string, List<SubscriptionGet>, TimeSpan> DisplayCheckoutDialog(List<SubscriptionGet> subscriptions)
		{
			var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
			if (presenter != null && presenter.IsConnected)
			{
				var checkoutSubsctiption = new Func<List<SubscriptionGet>, Tuple<string, List<SubscriptionGet>, TimeSpan>>(presenter.CheckoutSubscriptions);
				var app = QualeRoApplication.MainApplication.Value;
				bool agreed = false;
				Tuple<string, List<SubscriptionGet>, TimeSpan> result = null;
				if (app != null)
				{
					while (!agreed)
					{
						result = app.Dispatcher.Invoke(checkoutSubsctiption, subscriptions) as Tuple<string, List<SubscriptionGet>, TimeSpan>;
						var selectedPostPaidLicenses = result != null ? result.Item2.Where(x => x.Billing == BillingType.PostPaid).Select(x => x.Name).ToList() : null;
						agreed = DisplayPostPaidConfirmation(selectedPostPaidLicenses);
					}

					return result;
				}
			}

			return null;
		}

		private string _(string text)
		{
			// Looks the text up in the current language through Translate on every call.
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		// String literal function for parsing, does nothing but return the given string
		private string _n(string text)
		{
			return text;
		}
	}
}
