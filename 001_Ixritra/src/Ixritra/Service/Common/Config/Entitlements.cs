/*
 * Maps the chosen stack to the API and sign-in base addresses. Every property read reloads the
 * settings file, so a saved change is seen without a restart.
 */
using Ixritra.Services.Config;
namespace Ixritra.Service.Common.Config;
public class Entitlements
{
    public static string EntitlementsServiceUrl
    {
        get
        {
            Settings.Load();
            // Only Production returns the live API. Development, Staging and any undefined value
            // all return the test address.
            if (Settings.Instance.ServiceStackChoice == ServiceStackChoice.Production)
            {
                return LocalAddress(_n("https://api.cloudvendor.example"));
            }
            else
            {
                return LocalAddress(_n("https://uat-api.test.cloudvendor.example"));
            }
        }
    }

    public static string IdentityProviderBaseUrl
    {
        get
        {
            string result = string.Empty;
            Settings.Load();
            // Development and Staging return the same test sign-in host. Any other value,
            // including Production, returns the live host.
            if (Settings.Instance.ServiceStackChoice == ServiceStackChoice.Development)
            {
                result = _n("https://uat-id.test.cloudvendor.example");
            }
            else if (Settings.Instance.ServiceStackChoice == ServiceStackChoice.Staging)
            {
                result = _n("https://uat-id.test.cloudvendor.example");
            }
            else
            {
                result = _n("https://id.cloudvendor.example");
            }
            return LocalAddress(result);
        }
    }

    /// <summary>
    /// With QUALERO_SERVICE_ADDRESS set (a base address such as http://127.0.0.1:5080), returns url
    /// with its scheme, host and port replaced by that address, so the services are reached on this
    /// machine; unset, returns url unchanged.
    /// </summary>
    public static string LocalAddress(string url)
    {
        var local = System.Environment.GetEnvironmentVariable("QUALERO_SERVICE_ADDRESS");
        var authority = url == null ? -1 : url.IndexOf("://", System.StringComparison.Ordinal);
        if (string.IsNullOrWhiteSpace(local) || authority < 0)
            return url;
        var rest = url.IndexOfAny(new[] { '/', '?' }, authority + 3);
        return local.TrimEnd('/') + (rest < 0 ? string.Empty : url.Substring(rest));
    }

    /// <summary>
    /// Returns its input unchanged.
    /// </summary>
    public static string _n(string text)
    {
        return text;
    }
}
