/*
 * Keeps a persisted map from product name to the process ids that acquired a licence for it, and
 * uses it to check licences back in once no holding process is left. Acquire calls add a pid under
 * each product, release calls remove one pid, and the cleanup pass drops every pid whose process
 * can no longer be found. When a product's list empties, its entry is removed and, if the in-use
 * licence for it is marked ReleaseOnAppClose, the product is checked in through EntitlementManager
 * while signed in. Every change is written back through StoreHelpers to the activeState store,
 * which the static constructor reads before any member runs.
 */
using QualeRo.Presenters;
using QualeRo.Properties;
using QualeRo.Settings;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace QualeRo.Utils
{
    internal class ActiveApplicationsManager
    {
        readonly static log4net.ILog log = log4net.LogManager.GetLogger(typeof(EntitlementManager));

        /// <summary>
        /// Product name to the pids holding it. Lists are never edited in place: every change
        /// builds a new list and swaps it in against the old instance, so a concurrent replacement
        /// makes the swap fail instead of mixing writes; an acquire's AddOrUpdate then retries
        /// with the current list.
        /// </summary>
        private static ConcurrentDictionary<string, List<int>> _activeApplications = new ConcurrentDictionary<string, List<int>>();

        private static string FileName = "activeState";

        /// <summary>
        /// Number of attempts each dictionary helper makes before it reports failure.
        /// </summary>
        private static int DictionaryOperationTries = 5;

        /// <summary>
        /// Set once the cleanup pass has loaded licences from disk for the products in the map, so
        /// that load runs at most once per process.
        /// </summary>
        static private bool _prevLicensesLoaded = false;

        static ActiveApplicationsManager()
        {
            // A static constructor runs before the first use of any member, so the map already
            // holds the persisted state when any acquire, release or cleanup reads it.
            LoadActiveApplications();
        }

        //save pid and product to activeApplications and update activeState
        internal static void RegisterLicenseAcquire(Dictionary<string, string> products, int pid)
        {
            // Every product in the request gets the pid; the dictionary's values are not used
            // here.
            foreach (var productName in products.Keys)
            {
                _activeApplications.AddOrUpdate(productName, new List<int> { pid }, (key, instances) =>
                {
                    // Example: stored [100, 200] and pid 200 gives [100, 200, 200], which
                    // Distinct reduces back to [100, 200], so a repeated acquire leaves one
                    // entry per pid.
                    var newInstances = new List<int>(instances);
                    newInstances.Add(pid);
                    return newInstances.Distinct().ToList();
                });
            }
            // Saved once after the loop, covering all products in the call.
            SaveActiveApplications();
        }

        //check for matching pid and product in activeApplications and release licenses based on peristed info
        //update activeState
        internal static async Task<bool> ReleaseLicensesWithPidAsync(Dictionary<string, string> products, int pid)
        {
            // Fetched up front so the ReleaseOnAppClose flag of a product can be checked when its
            // last pid goes.
            var licensesInUse = await EntitlementManager.Instance.GetLicensesInUse();
            List<string> productsToCheckin = new List<string>();
            foreach (var productName in products.Keys)
            {
                List<int> instances;
                // Products with no stored entry, or whose entry lacks this pid, are left alone and
                // never checked in.
                if (GetPids(productName, out instances))
                {
                    if (instances.Contains(pid))
                    {
                        var newInstances = new List<int>(instances);
                        newInstances.Remove(pid);
                        // Example: releasing 200 from [100, 200] leaves [100], so the entry is
                        // updated and the licence stays out; releasing 200 from [200] leaves
                        // nothing, so the entry is removed and the product becomes a check-in
                        // candidate.
                        if (newInstances.Any())
                        {
                            if (UpdatePids(productName, newInstances, instances))
                            {
                                log.Info($"releaseLicensesWithPidAsync - pid: {pid} removed from list. Remaining instances open: {string.Join(", ", newInstances)}");
                            }
                        }
                        else
                        {
                            if (RemovePids(productName))
                            {
                                log.Info($"releaseLicensesWithPidAsync - no open instances of: {productName}. Attempting to remove license.");
                            }
                            // Queued whether or not RemovePids succeeded, but only when the in-use
                            // licence for the product is flagged ReleaseOnAppClose.
                            if (licensesInUse.ContainsKey(productName) && licensesInUse[productName].ReleaseOnAppClose)
                            {
                                productsToCheckin.Add(productName);
                            }
                        }
                    }
                }
            }
            SaveActiveApplications();
            // Keeps the request's original name-to-value pairs for the chosen products, which
            // CheckinLicenses passes to GetLicenseIds.
            var productsToCheckinDict = products.Where(x => productsToCheckin.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
            // Having nothing to check in counts as success; otherwise the result is the
            // check-in's, which is false when signed out or on error.
            return !productsToCheckinDict.Any() || await CheckinLicenses(productsToCheckinDict);
        }

        //update activeState based on closed applications
        internal static async Task<bool> CleanupLicensesFromClosedPidsAsync()
        {
            // On the first call with entries in the map, licences for those products are loaded
            // from disk before any of them are checked against licences in use.
            if (!_prevLicensesLoaded && _activeApplications.Any())
            {
                var products = EntitlementManager.Instance.GetProducts(_activeApplications.Keys.Select(x => new ComplianceApplication { ApplicationName = x }).ToList());
                await EntitlementManager.Instance.LoadLicensesFromDisk(products.Keys);
                _prevLicensesLoaded = true;
            }
            List<ComplianceApplication> licensesToCheckin = new List<ComplianceApplication>();
            // Iterates a snapshot of the keys, taken before entries are removed inside the loop.
            foreach (var productName in new List<string>(_activeApplications.Keys))
            {
                List<int> instances;
                if (GetPids(productName, out instances))
                {
                    // An empty list means no process holds the product, so the entry is removed
                    // and queued for check-in straight away.
                    if (!instances.Any())
                    {
                        if (RemovePids(productName))
                        {
                            licensesToCheckin.Add(new ComplianceApplication { ApplicationName = productName });
                            log.Info($"releaseLicensesFromClosedApplicationAsync - application: {productName} is closed. Attempting to remove on app close license(s).");
                        }
                    }
                    else
                    {
                        var pidsToRemove = new List<int>();
                        foreach (var pid in instances)
                        {
                            bool appOpen = true;
                            // A pid counts as closed when looking up its process throws, which
                            // GetProcessById does when no process with that id is running.
                            try
                            {
                                using (var process = Process.GetProcessById(pid))
                                {
                                    if (process == null)
                                    {
                                        appOpen = false;
                                    }
                                }
                            }
                            catch
                            {
                                appOpen = false;
                            }

                            if (!appOpen)
                            {
                                pidsToRemove.Add(pid);
                            }
                        }

                        // Example: stored [100, 200, 300] with only 200 gone becomes [100, 300];
                        // if all three are gone the entry is removed and the product is queued for
                        // check-in.
                        if (pidsToRemove.Any())
                        {
                            var newInstances = new List<int>(instances);
                            newInstances.RemoveAll(x => pidsToRemove.Contains(x));
                            if (newInstances.Any())
                            {
                                if (UpdatePids(productName, newInstances, instances))
                                {
                                    log.Info($"releaseLicensesFromClosedApplicationAsync - application: {productName} has following instances open: {string.Join(", ", newInstances)}");
                                }
                            }
                            else
                            {
                                if (RemovePids(productName))
                                {
                                    licensesToCheckin.Add(new ComplianceApplication { ApplicationName = productName });
                                    log.Info($"releaseLicensesFromClosedApplicationAsync - application: {productName} last instance is closed. Attempting to remove on app close license(s).");
                                }

                            }
                        }
                    }
                }
            }
            // Saved on every pass, even when nothing changed.
            SaveActiveApplications();

            if (licensesToCheckin.Any())
            {
                //compare with licenses in use.
                var licensesInUse = await EntitlementManager.Instance.GetLicensesInUse();
                //for those apps that we want to release check in all licenses associated with that application that have 'release on app close'
                var productsToCheckin = EntitlementManager.Instance.GetProducts(licensesToCheckin).Where(kvp => licensesInUse.ContainsKey(kvp.Key) && licensesInUse[kvp.Key].ReleaseOnAppClose)
                    .ToDictionary(x=>x.Key, x=>x.Value);
                
                // Returns true when no candidate holds a ReleaseOnAppClose licence, so only a
                // failed check-in makes the pass report false.
                if (productsToCheckin.Any())
                {
                    log.Info($"releaseLicensesFromClosedApplicationAsync - releasing licenses for: {string.Join(", ", productsToCheckin.Keys)}");
                    return await CheckinLicenses(productsToCheckin);
                }
            }
            return true;
        }

        //Gets the license ids of the given Products and calls Entitlements ReleaseLicensesInUse when signed in
        internal static async Task<bool> CheckinLicenses(Dictionary<string, string> products)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                // Licences are released only while the tray presenter reports a connection; a
                // missing presenter counts as signed out.
                if (presenter != null && presenter.IsConnected)
                {
                    var licenseIds = await EntitlementManager.Instance.GetLicenseIds(products);
                    return await EntitlementManager.Instance.ReleaseLicensesInUse(licenseIds);
                }
                else
                {
                    log.Info("ActiveApplicationManager - CheckinLicenses - not signed in");
                }
            }
            catch (Exception ex)
            {
                log.Error($"ActiveApplicationManager - CheckinLicenses - Error: {ex.Message}");
            }

            // Reached when signed out or when any call throws; exceptions are logged, not
            // rethrown, so callers see only false.
            return false;
        }


        private static void LoadActiveApplications()
        {
            // The first callback deserializes the JSON map from the stream StoreHelpers hands it;
            // the second, its fallback, starts from an empty map.
            StoreHelpers.Load(FileName,
                Resources.aes,
                cs =>
                {
                    using (var streamReader = new StreamReader(cs))
                    using (var jsonTextReader = new JsonTextReader(streamReader))
                    {
                        _activeApplications = new JsonSerializer().Deserialize<ConcurrentDictionary<string, List<int>>>(jsonTextReader);
                    }
                },
                () =>
                {
                    _activeApplications = new ConcurrentDictionary<string, List<int>>();
                });
        }

        private static void SaveActiveApplications()
        {
            // Serializes the whole map as JSON into the stream StoreHelpers provides, under the
            // same file name and key that LoadActiveApplications reads.
            StoreHelpers.Save(
                FileName,
                Resources.aes,
                cs =>
                {
                    using (var streamWriter = new StreamWriter(cs))
                    using (var jsonTextWriter = new JsonTextWriter(streamWriter))
                    {
                        new JsonSerializer().Serialize(jsonTextWriter, _activeApplications);
                    }
                });
        }

        /// <summary>
        /// TryUpdate swaps in newValue only while the stored list is still the same instance as
        /// oldValue, which callers get from GetPids; if another list has replaced it, each attempt
        /// fails and the method returns false.
        /// </summary>
        private static bool UpdatePids(string key, List<int> newValue, List<int> oldValue)
        {

            for (int i = 0; i < DictionaryOperationTries; i++)
            {
                if (_activeApplications.TryUpdate(key, newValue, oldValue))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the key is absent on every attempt; callers use the result to decide
        /// whether to log and, in the cleanup pass, whether to queue a check-in.
        /// </summary>
        private static bool RemovePids(string key)
        {
            for (int i = 0; i < DictionaryOperationTries; i++)
            {
                if (_activeApplications.TryRemove(key, out _))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// On a miss, pids is set to a new empty list rather than null, so callers can read it
        /// without a null check; the return value tells whether the product was found.
        /// </summary>
        private static bool GetPids(string key, out List<int> pids)
        {
            if (_activeApplications.ContainsKey(key))
            {
                for (int i = 0; i < DictionaryOperationTries; i++)
                {
                    if (_activeApplications.TryGetValue(key, out pids))
                    {
                        return true;
                    }
                }
            }

            pids = new List<int>();
            return false;
        }
    }
}
