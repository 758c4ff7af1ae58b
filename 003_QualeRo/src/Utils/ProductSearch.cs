/*
 * Finds installed products in the Windows uninstall registry by their bundle upgrade codes, and
 * looks up a display name for a code. GetInstalledProductsWithVersions scans the 32-bit uninstall
 * key of the local machine, then that of the current user. It keeps only upgrade codes that also
 * appear as an INSTALLCODE under a product's Environment key beneath the vendor key, and records
 * the highest version seen for each code. GetProductName searches the same uninstall keys for an
 * entry listing the code and otherwise returns the code itself. Registry keys are opened read-only
 * and disposed by using blocks.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualeRo.Utils
{
    /// <summary>
    /// Searches for upgrade codes in the registry.
    /// </summary>
    internal static class ProductSearch
    {
        /// <summary>
        /// Path of the vendor key below the hive root; it is checked in both the 64-bit and 32-bit
        /// views.
        /// </summary>
        private static string IxritraKey = @"SOFTWARE\Ixritra";

        // Compare two versions to works out which one is greater
        private static string GetMostCurrentVersion(string first, string second)
        {
            Version firstVersion;
            Version secondVersion;
            // When both strings parse, Version comparison applies, so "10.2" beats "9.5".
            if (!Version.TryParse(first, out firstVersion) || !Version.TryParse(second, out secondVersion))
                return string.CompareOrdinal(first, second) > 0 ? first : second;
            if (firstVersion > secondVersion)
                return first;
            // Equal versions return second, so the caller sees a match and replaces the stored
            // entry with the one scanned later.
            return second;
        }

        public static Dictionary<string, Tuple<string, string>> GetInstalledProductsWithVersions()
        {
            // Upgrade code key, name of product value
            var dict_UpgradeCode_IsInstalled_Version = new Dictionary<string, Tuple<string, string>>();

            // Check for installation under SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall in the 32bit registry
            string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            // checkWow6432Node - x86 app running on x64 OS 
            using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                // Machine-wide entries are scanned first. Per-user entries then merge into the
                // same dictionary and replace a code only at an equal or higher version.
                GetInstalledProductsWithVersions(dict_UpgradeCode_IsInstalled_Version, keyPath, hive, false);
            }

            // Check for installation under SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall in the 32bit registiry hive under the current user
            using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
            {
                GetInstalledProductsWithVersions(dict_UpgradeCode_IsInstalled_Version, keyPath, hive, true);
            }

            return dict_UpgradeCode_IsInstalled_Version;
        }

        private static void GetInstalledProductsWithVersions(Dictionary<string, Tuple<string, string>> result, string keyPath, RegistryKey hiveRootKey, bool perUserInstall)
        {
            // A missing uninstall key leaves the result unchanged.
            using (RegistryKey key = hiveRootKey.OpenSubKey(keyPath))
            {
                if (key != null)
                {
                    // Recurse into the subkeys looking for Upgrade codes
                    foreach (string subkeyName in key.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = key.OpenSubKey(subkeyName))
                        {
                            if (subkey != null)
                            {
                                var upgradeCodeProperty = subkey.GetValue("BundleUpgradeCode", null);
                                if (upgradeCodeProperty != null)
                                {
                                    // If it is not an array of strings then we're done
                                    var upgradeCodeCollection = upgradeCodeProperty as string[];
                                    if (upgradeCodeCollection != null)
                                    {
                                        var version = subkey.GetValue("DisplayVersion", null);
                                        var displayName = subkey.GetValue("DisplayName", null);

                                        // Entries that lack either a version or a display name are
                                        // ignored.
                                        if ((version != null) && (displayName != null))
                                        {
                                            string versionString = version.ToString();
                                            foreach (string subKeyGuid in upgradeCodeCollection)
                                            {
                                                // Upper-casing stops the same code from being stored
                                                // twice with different letter case.
                                                string subKeyStr = subKeyGuid.ToUpper();
                                                if (CheckIxritraInstalledKey(subKeyStr, perUserInstall))
                                                {
                                                    // Keeps the higher version: with "1.2.0" stored and
                                                    // "1.10.0" found, the Version comparison picks
                                                    // "1.10.0" and the entry is replaced.
                                                    if (result.Keys.Contains(subKeyStr))
                                                    {
                                                        if (GetMostCurrentVersion(result[subKeyStr].Item2, versionString) == versionString)
                                                            result[subKeyStr] = Tuple.Create(displayName.ToString(), versionString);
                                                    }
                                                    else
                                                        result.Add(subKeyStr, Tuple.Create(displayName.ToString(), versionString));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private static bool CheckIxritraInstalledKey(string upgradeCodeString, bool perUserInstall)
        {
            // The 64-bit view is tried first, and a match in either view counts. The hive follows
            // perUserInstall, so machine-wide entries are matched only against machine-wide vendor
            // keys.
            return CheckIxritraInstalledKey(upgradeCodeString, true, perUserInstall) || CheckIxritraInstalledKey(upgradeCodeString, false, perUserInstall);
        }
        /// it is possible for a product to install in the 64- or 32-bit section of the registry
        private static bool CheckIxritraInstalledKey(string upgradeCodeString, bool x64, bool perUserInstall)
        {
            using (RegistryKey hive = RegistryKey.OpenBaseKey(perUserInstall ? RegistryHive.CurrentUser : RegistryHive.LocalMachine, x64 ? RegistryView.Registry64 : RegistryView.Registry32))
            {
                using (RegistryKey key = hive.OpenSubKey(IxritraKey))
                {
                    // No vendor key in this view means no match here.
                    if (key == null)
                        return false;

                    foreach (var subkeyName in key.GetSubKeyNames())
                    {
                        // Try to find the upgrade code under Product\Environment
                        var subkey = $@"{subkeyName}\Environment";

                        using (RegistryKey regSubkey = key.OpenSubKey(subkey))
                        {
                            if (regSubkey == null)
                                continue;

                            var product = regSubkey.GetValue("INSTALLCODE", null);
                            if (product == null)
                                continue;

                            // Normalizes the code to a single pair of braces and upper case, so
                            // "abc" and "{abc}" both become "{ABC}".
                            string productString = product.ToString().Trim(new char[] { '{', '}' });
                            productString = string.Format("{{{0}}}", productString).ToUpper();
                            // The comparison ignores case; the first product that matches ends the
                            // search.
                            if (string.Compare(productString, upgradeCodeString, true) == 0)
                                return true;
                        }
                    }
                }
            }

            return false;
        }

        public static string GetProductName(string productCode)
        {
            string result = null;
            string keyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            // Normalizes the input to one pair of braces, so "abc" and "{abc}" both become
            // "{abc}".
            productCode = productCode.Trim(new char[] { '{', '}' });
            productCode = string.Format("{{{0}}}", productCode);

            // Check for installation under SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall in the 32bit registry
            // checkWow6432Node - x86 app running on x64 OS 
            using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            {
                result = TryGetProductNameFromCode(productCode, keyPath, hive);
            }

            // The current user's key is searched only when the machine-wide key found nothing.
            if (result == null)
            {
                // Check for installation under SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall in the 32bit registiry hive under the current user
                using (RegistryKey hive = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                {
                    result = TryGetProductNameFromCode(productCode, keyPath, hive);
                }
            }

            // With no match, the braced code itself is returned in place of a name.
            if (result == null)
                return productCode;

            return result;
        }

        private static string TryGetProductNameFromCode(string productCode, string keyPath, RegistryKey hive)
        {
            string result = null;

            using (RegistryKey key = hive.OpenSubKey(keyPath))
            {
                if (key != null)
                {
                    // Recurse into the subkeys looking for Upgrade codes
                    foreach (string subkeyName in key.GetSubKeyNames())
                    {
                        using (RegistryKey subkey = key.OpenSubKey(subkeyName))
                        {
                            if (subkey != null)
                            {
                                var upgradeCodeProperty = subkey.GetValue("BundleUpgradeCode", null);
                                if (upgradeCodeProperty != null)
                                {
                                    var upgradeCodeCollection = upgradeCodeProperty as string[];
                                    if (upgradeCodeCollection != null)
                                    {
                                        // Matches the code against each listed upgrade code,
                                        // ignoring case.
                                        if (upgradeCodeCollection.Contains(productCode, StringComparer.InvariantCultureIgnoreCase))
                                        {
                                            var displayName = subkey.GetValue("DisplayName", null);

                                            if (displayName != null)
                                            {
                                                result = displayName.ToString();
                                                // The first matching entry with a DisplayName wins;
                                                // matching entries without one are passed over and
                                                // the search continues.
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
