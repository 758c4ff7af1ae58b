/*
 * Runs an entitlement selection that takes place outside the process. SelectEntitlements opens a
 * licensing URL through the shell and marks the current entitlement as invalid. CompleteSelection
 * later fills the entitlement from a query string passed in. The base address depends on the
 * configured service stack, and the single Instance holds the entitlement that GetEntitlement
 * returns.
 */
using Ixritra.Services.Config;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace QualeRo.Utils
{
    internal class LeapfrogEntitlementManager
    {
        internal class Entitlement
        {
            public bool Valid { get; set; }
            public string EntitlementId { get; set; }
            public List<string> Features { get; set; }
            public int RefreshInterval { get; set; }
        }

        /// <summary>
        /// The only instance, created by the static field initializer; the constructor is private.
        /// </summary>
        internal static LeapfrogEntitlementManager Instance
        {
            get
            {
                return _instance;
            }
        }

        LeapfrogEntitlementManager() { }
        internal static string BuildUrl()
        {
            // Development and Staging each get their own address; any other choice falls through
            // to the production address.
            var stack = Ixritra.Services.Config.Settings.Instance.ServiceStackChoice;
            if (stack == ServiceStackChoice.Development)
                return Ixritra.Service.Common.Config.Entitlements.LocalAddress("https://pear-identity-licensing.test.vendor.example/entitlements/v3");
            else if (stack == ServiceStackChoice.Staging)
                return Ixritra.Service.Common.Config.Entitlements.LocalAddress("https://uat-identity-licensing.test.vendor.example/entitlements/v3");
            else
                return Ixritra.Service.Common.Config.Entitlements.LocalAddress("https://identity-licensing.vendor.example/entitlements/v3");
        }

        internal static string BuildUrl(List<string> features, string hardwareId, string appVersion)
        {
            string feats = String.Join(",", features);
            // Values are appended as given. For example, features ["a","b"], hardware id "H1" and
            // version "2.0" add "?hardwareId=H1&version=2.0&features=a,b".
            return BuildUrl() + "?hardwareId="
                + hardwareId + "&version="
                + appVersion + "&features=" + feats;
        }

        internal void SelectEntitlements(List<string> features, string hardwareId, string appVersion)
        {
            string url = BuildUrl(features, hardwareId, appVersion);
            // Reset before navigating, so GetEntitlement reports an invalid entitlement until
            // CompleteSelection runs.
            entitlement = new Entitlement() { Valid = false };
            try
            {
                OpenUri.Navigate(url);
            }
            catch (Exception ex)
            {
                // Any failure to launch the URL comes out as QualeRoError with reason "unexpected"
                // and the original message.
                throw new QualeRoError() { InvariantReason = "unexpected", ExtraInfo1 = "SelectEntitlements", ExtraInfo2 = ex.Message };
            }
        }

        internal void CompleteSelection(NameValueCollection queryString)
        {
            string entitlementId = queryString["entitlement"];
            string features = queryString["features"];
            string minutes = queryString["minutes"];
            // RefreshInterval is the minutes value times 60, so "15" gives 900. A missing or
            // non-numeric minutes value, or a missing features value, throws before the field is
            // assigned, which keeps the previous entitlement.
            entitlement = new Entitlement()
            {
                Valid = true,
                EntitlementId = entitlementId,
                RefreshInterval = Int32.Parse(minutes) * 60,
                Features = features.Split(new Char[] { ',' }).ToList()
            };
        }

        internal Entitlement GetEntitlement()
        {
            return entitlement;
        }

        static LeapfrogEntitlementManager _instance = new LeapfrogEntitlementManager();
        internal Entitlement entitlement = new Entitlement() { Valid = false };
    }
}
