/*
 * Carries the answer of a request that a client application sent to the browser through this
 * program. The local service registers the redirect address before the browser opens; when the
 * browser calls back with a URL that starts with that address, the URL is kept until the local
 * service asks for it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace QualeRo.Utils
{
    internal class GenericBrowserRequests
    {
        internal static GenericBrowserRequests Instance { get; } = new GenericBrowserRequests();

        /// <summary>
        /// Registered redirect addresses and the callback URL received for each, null until then.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> responses = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Registering an address again drops any answer not yet collected for it.
        /// </summary>
        internal void RegisterRedirectUri(string redirectUri)
        {
            responses[redirectUri] = null;
        }

        /// <summary>
        /// Keeps the URL under the registered redirect address that it starts with; a URL that
        /// matches none is ignored.
        /// </summary>
        internal void MatchResponse(string url)
        {
            var redirectUri = responses.Keys.FirstOrDefault(x => url.StartsWith(x, StringComparison.InvariantCultureIgnoreCase));
            if (redirectUri != null)
            {
                responses[redirectUri] = url;
            }
        }

        /// <summary>
        /// The callback URL for the redirect address, or null while none has arrived. Once
        /// handed out, the address and its answer are forgotten.
        /// </summary>
        internal string GetResponse(string redirectUri)
        {
            if (responses.TryGetValue(redirectUri, out string response) && response != null)
            {
                responses.TryRemove(redirectUri, out _);
            }
            return response;
        }
    }
}
