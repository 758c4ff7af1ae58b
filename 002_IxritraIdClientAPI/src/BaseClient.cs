using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Shared HTTP plumbing of the service clients: each client talks JSON to the base address it
    /// is given, with the session's access token as Bearer. A call answered 401 is retried once
    /// after the session is refreshed with its refresh token, and SessionUpdated then carries the
    /// new token. Failure reads as the default of the result type (null, false, 0).
    /// </summary>
    public abstract class BaseClient : IBaseClient
    {
        /// <summary> User agent sent with every request; set once by the application </summary>
        public static string UserAgent { get; set; }

        public event EventHandler SessionUpdated;

        private readonly HttpClient httpClient;

        protected BaseClient(string baseUrl)
        {
            httpClient = new HttpClient { BaseAddress = new Uri(baseUrl.TrimEnd('/') + "/") };
        }

        public async Task<bool> IsAvailableAsync(string proxyCaptionText, string proxyCaptionMessage)
        {
            try
            {
                using (var response = await SendAsync(HttpMethod.Get, string.Empty, (string)null).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }

        public string GetEmail(SessionToken sessionToken)
        {
            return SessionInfo.GetEmail(sessionToken);
        }

        public string GetName(SessionToken sessionToken)
        {
            return SessionInfo.GetName(sessionToken);
        }

        public DateTime GetExpiryTime(SessionToken sessionToken)
        {
            return SessionInfo.GetExpiryTime(sessionToken);
        }

        public string GetIdentifier(SessionToken sessionToken)
        {
            return SessionInfo.GetIdentifier(sessionToken);
        }

        /// <summary>
        /// Raises SessionUpdated with the refreshed token.
        /// </summary>
        protected void OnSessionUpdated(SessionToken sessionToken)
        {
            SessionUpdated?.Invoke(this, new SessionUpdatedEventArgs(sessionToken));
        }

        /// <summary>
        /// Sends one request with bearer as its access token (none when null) and body as JSON
        /// (none when null).
        /// </summary>
        protected Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, string bearer, object body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (!string.IsNullOrEmpty(bearer))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
            }
            if (!string.IsNullOrEmpty(UserAgent))
            {
                request.Headers.TryAddWithoutValidation("User-Agent", UserAgent);
            }
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }
            return httpClient.SendAsync(request);
        }

        /// <summary>
        /// Sends with the session's access token; on 401 refreshes the session once, raises
        /// SessionUpdated and sends again with the new token.
        /// </summary>
        protected async Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, SessionToken sessionToken, object body = null)
        {
            var response = await SendAsync(method, path, sessionToken?.AccessToken, body).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.Unauthorized || string.IsNullOrEmpty(sessionToken?.RefreshToken))
            {
                return response;
            }

            var refreshed = await AuthenticationClient.RefreshAsync(sessionToken).ConfigureAwait(false);
            if (!refreshed.Item1)
            {
                return response;
            }

            response.Dispose();
            OnSessionUpdated(refreshed.Item3);
            return await SendAsync(method, path, refreshed.Item3.AccessToken, body).ConfigureAwait(false);
        }

        /// <summary>
        /// The JSON answer of a call made with the session, or the default of T when the call
        /// fails (or, unless anyStatus, is not answered with success).
        /// </summary>
        protected Task<T> ReadAsync<T>(HttpMethod method, string path, SessionToken sessionToken, object body = null, bool anyStatus = false)
        {
            return ReadAsync<T>(SendAsync(method, path, sessionToken, body), anyStatus);
        }

        /// <summary>
        /// As above, with a bearer token other than the session's (or none), and no refresh.
        /// </summary>
        protected Task<T> ReadAsync<T>(HttpMethod method, string path, string bearer, object body = null)
        {
            return ReadAsync<T>(SendAsync(method, path, bearer, body), false);
        }

        private static async Task<T> ReadAsync<T>(Task<HttpResponseMessage> send, bool anyStatus)
        {
            try
            {
                using (var response = await send.ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode && !anyStatus)
                    {
                        return default(T);
                    }
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return JsonConvert.DeserializeObject<T>(json);
                }
            }
            catch (Exception ex) when (ex is HttpRequestException || ex is JsonException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Escapes a value for use in a path or query.
        /// </summary>
        protected static string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        public void Dispose()
        {
            httpClient.Dispose();
        }
    }
}
