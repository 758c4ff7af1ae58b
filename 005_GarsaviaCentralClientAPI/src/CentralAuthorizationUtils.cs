/*
 * Finds a hosted data server's feature set, trying the URL with its port removed first and then
 * the URL as given. It then authorizes the identity token against the server's base path when
 * licence tokens are disabled.
 */
using Garsavia.Central.Client.API.DataContracts;
using System;
using System.Threading.Tasks;

namespace Garsavia.Central.Client.API
{
    public static class CentralAuthorizationUtils
    {
        public static async Task<CentralAuthorization> NegotiateHostedAuthorization(string url, string id_token)
        {
            // Rebuilds the URL from every component except the port, so host:port/path becomes
            // host/path.
            var port_free_uri = new Uri(url).GetComponents(UriComponents.Scheme | UriComponents.UserInfo | UriComponents.Host |
                            UriComponents.Path | UriComponents.Query | UriComponents.Fragment, UriFormat.UriEscaped);
            
            var client = CentralClientFactory.CreateClient(port_free_uri, "", "", "");
            client.LogExceptions = false;

            var features = await client.GetFeatures().ConfigureAwait(false);

            if (features != null)
                url = port_free_uri;
            else
            {
                client = CentralClientFactory.CreateClient(url, "", "", "");
                features = await client.GetFeatures().ConfigureAwait(false);
            }

            // When neither probe returns features, url stays as given, the token stays empty and
            // client_error comes from the fallback client.
            string token = "";
            if (features != null)
            {
                client = CentralClientFactory.CreateClient(url, features.base_path, "", "");
                if (features.licence_token_enabled == false)
                    token = await client.Authorize(id_token);
            }

            return new CentralAuthorization
            {
                url = url,
                features = features,
                token = token,
                client_error = client.GetLastError()
            };
        }

        /// <summary>
        /// A hosted server answers on the scheme's own port, which is why NegotiateHostedAuthorization
        /// tries the URL without its port first: https://central.example.org is hosted,
        /// https://central.example.org:8443 is not.
        /// </summary>
        public static bool IsInstanceHosted(string url)
        {
            var uri = new Uri(url);
            return uri.Scheme == Uri.UriSchemeHttps && uri.IsDefaultPort;
        }
    }
}
