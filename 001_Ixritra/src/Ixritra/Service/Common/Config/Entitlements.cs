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
                return _n("https://api.cloudvendor.example");
            }
            else
            {
                return _n("https://uat-api.test.cloudvendor.example");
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
            return result;
        }
    }

    /// <summary>
    /// Returns its input unchanged.
    /// </summary>
    public static string _n(string text)
    {
        return text;
    }
}
