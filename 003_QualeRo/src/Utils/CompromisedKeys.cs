/*
 * Compares licence serial numbers with the compromised keys fetched from the account service plus
 * two built-in entries. On any match it writes a flag under a per-user registry key and queues a
 * Metric/Validate/System activity that lists the matched keys. IsSystemCompromised reads that flag
 * back. Service and registry errors are swallowed, so the check falls back to the built-in list
 * and a failed read reports false.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Security.Cryptography;

using log4net;

using QualeRo.Settings;
using QualeRo.Services;

namespace QualeRo.Utils
{
    internal class CompromisedKeys
    {
        /// <summary>
        /// Always appended to the service list, so matches are still found when the service call
        /// fails.
        /// </summary>
        private static List<string> InternalListOfKeys = new List<string>()
        {
            "ADZCL8XB",
            "BH5T6XXX",
        };

        /// <summary>
        /// Lives under HKEY_CURRENT_USER, so the flag is per user; the value "Setting" holds
        /// "True".
        /// </summary>
        private static string KEY = @"SOFTWARE\Classes\CLSID\{8362C1B5-4577-4DC9-B85B-F32844861B37}\Programmable";

        internal static bool IsSystemCompromised()
        {
            try
            {
                var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(KEY);
                if (key != null)
                {
                    // A missing or non-string value becomes null here, which compares unequal and
                    // gives false. The comparison ignores case.
                    return String.Equals(key.GetValue("Setting") as string, Boolean.TrueString, StringComparison.InvariantCultureIgnoreCase);
                }
            }
            catch
            {
                // do nothing
            }


            return false;
        }

        internal static void MarkSystemAsCompromised()
        {
            try
            {
                // CreateSubKey opens the key if it exists and creates it otherwise.
                var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(KEY);
                if (key != null)
                {
                    key.SetValue("Setting", Boolean.TrueString);
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Blank or whitespace serials are ignored; if both are blank, no service call is made.
        /// </summary>
        internal static async Task CheckAgainstUnknownProductLicenseKeysAsync(string serialNumber1, string serialNumber2)
        {
            var licenseKeys = new List<string>();

            // add the provided serial numbers to the keep list
            if (!String.IsNullOrWhiteSpace(serialNumber1))
            {
                licenseKeys.Add(serialNumber1);
            }

            if (!String.IsNullOrWhiteSpace(serialNumber2))
            {
                licenseKeys.Add(serialNumber2);
            }

            if (licenseKeys.Count > 0)
            {
                await CheckAgainstLicenseKeysAsync(licenseKeys);
            }
        }

        /// <summary>
        /// A null info throws while reading the serials, and the catch swallows it.
        /// </summary>
        internal static async Task CheckAgainstLicenseKeysAsync(SystemLicenseInformation.Information info)
        {
            try
            {
                List<string> licenseKeys = new List<string>();

                if (!String.IsNullOrWhiteSpace(info.OasisMontajEducationalSerialNumber))
                {
                    licenseKeys.Add(info.OasisMontajEducationalSerialNumber);
                }


                if (!String.IsNullOrWhiteSpace(info.OasisMontajSerialNumber))
                {
                    licenseKeys.Add(info.OasisMontajSerialNumber);
                }

                if (!String.IsNullOrWhiteSpace(info.TargetSerialNumber))
                {
                    licenseKeys.Add(info.TargetSerialNumber);
                }

                if (!String.IsNullOrWhiteSpace(info.ExtensionsForArcSerialNumber))
                {
                    licenseKeys.Add(info.ExtensionsForArcSerialNumber);
                }

                await CheckAgainstLicenseKeysAsync(licenseKeys);
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Intersect uses exact, case-sensitive string equality and yields distinct matches.
        /// Example: licence keys X and Y against a list containing Y flag the system and log
        /// Keys=Y. If the service fails, only the built-in entries are compared.
        /// </summary>
        private static async Task CheckAgainstLicenseKeysAsync(List<string> licenseKeys)
        {
            var listOfKeys = new List<string>();

            try
            {
                using (var client = XIDClientFactory.MakeClient())
                {
                    listOfKeys = await client.GetCompromisedKeysAsync(Store.Instance.Token) ?? listOfKeys;
                }
            }
            catch
            {
                // do nothing
            }

            // concatenate the internal list of keys
            listOfKeys.AddRange(InternalListOfKeys);
  
            // find any common entries
            var compromisedKeys = licenseKeys.Intersect(listOfKeys);

            if (compromisedKeys.Any())
            {
                // add registry entry
                CompromisedKeys.MarkSystemAsCompromised();

                // add log entry
                var parameters = new Dictionary<string, string>();
                parameters.Add("Keys", String.Join(",", compromisedKeys));
                // An empty location keeps AddActivtyToQueue from adding product parameters.
                ActivityLogger.AddActivtyToQueue("Metric", "Validate", "System", String.Empty, 1, parameters);
            }
        }
    }
}
