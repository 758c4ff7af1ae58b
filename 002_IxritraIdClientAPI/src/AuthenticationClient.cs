using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Sign-in with the identity provider (OAuth authorization code) and session checks. The
    /// static members work on the parameters set by SetOAuthParameters; an instance checks a
    /// session against the service (or identity provider) address it is given.
    /// </summary>
    public class AuthenticationClient : BaseClient, IAuthenticationClient
    {
        private const string SessionPath = "session";
        private const string UserInfoPath = "userinfo";
        private const string NotificationTokenPath = "oauth2/notification-token";

        private static AuthenticationParameters parameters = new AuthenticationParameters();

        private static readonly HttpClient identityProvider = new HttpClient();

        public AuthenticationClient(string baseUrl) : base(baseUrl)
        {
        }

        public static void SetOAuthParameters(AuthenticationParameters oauthParameters)
        {
            parameters = oauthParameters;
        }

        /// <summary> The identity provider's sign-in page for an authorization code </summary>
        public static string GenerateSignInUrl(string state)
        {
            return $"{parameters.SigninUri}?response_type=code&client_id={Escape(parameters.ClientId)}&redirect_uri={Escape(parameters.RedirectUri)}&scope={parameters.Scope}&state={Escape(state)}";
        }

        public static string GenerateSignOutUrl()
        {
            return parameters.SignoutUri;
        }

        /// <summary> Exchanges an authorization code for a session; null when refused </summary>
        public static async Task<SessionToken> SingleSignOnAsync(string code)
        {
            var result = await RequestTokenAsync(parameters.TokenUri, "authorization_code", "code", code, null).ConfigureAwait(false);
            return result.Item3;
        }

        /// <summary>
        /// Refreshes a session with its refresh token: (true, false, token) when a new token is
        /// issued, (false, true, null) when the refresh token is refused, else (false, false, null).
        /// </summary>
        internal static Task<Tuple<bool, bool, SessionToken>> RefreshAsync(SessionToken sessionToken)
        {
            return RequestTokenAsync(parameters.RefreshUri, "refresh_token", "refresh_token", sessionToken.RefreshToken, sessionToken);
        }

        /// <summary> The notification service's JWT for the session; null when none is issued </summary>
        public static async Task<string> GetNotificationTokenAsync(SessionToken sessionToken)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, parameters.BaseUri.TrimEnd('/') + "/" + NotificationTokenPath);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", sessionToken.AccessToken);
            try
            {
                using (var response = await identityProvider.SendAsync(request).ConfigureAwait(false))
                {
                    return response.IsSuccessStatusCode ? await response.Content.ReadAsStringAsync().ConfigureAwait(false) : null;
                }
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }

        private static async Task<Tuple<bool, bool, SessionToken>> RequestTokenAsync(string uri, string grantType, string grantName, string grant, SessionToken previous)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", grantType },
                { grantName, grant },
                { "redirect_uri", parameters.RedirectUri },
                { "client_id", parameters.ClientId },
                { "client_secret", parameters.ClientSecret }
            });
            try
            {
                using (var response = await identityProvider.PostAsync(uri, form).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        var refused = response.StatusCode == HttpStatusCode.BadRequest || response.StatusCode == HttpStatusCode.Unauthorized;
                        return Tuple.Create(false, refused, default(SessionToken));
                    }
                    var json = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                    var token = new SessionToken((string)json["id_token"] ?? previous?.IdToken, (string)json["access_token"],
                        (string)json["refresh_token"] ?? previous?.RefreshToken, (int)json["expires_in"]);
                    return Tuple.Create(true, false, token);
                }
            }
            catch (HttpRequestException)
            {
                return Tuple.Create(false, false, default(SessionToken));
            }
        }

        /// <summary> True when the service accepts the session's access token as it is </summary>
        public Task<bool> IsSignedInAsync(SessionToken sessionToken)
        {
            return ReadAsync<bool>(HttpMethod.Get, SessionPath, sessionToken.AccessToken);
        }

        public async Task<Tuple<bool, bool, SessionToken>> RefreshSessionTokenAsync(SessionToken sessionToken)
        {
            var result = await RefreshAsync(sessionToken).ConfigureAwait(false);
            if (result.Item1)
            {
                OnSessionUpdated(result.Item3);
            }
            return result;
        }

        /// <summary>
        /// Asks the identity provider for the user's details: (true, false) when the access token
        /// is accepted, (false, true) when it is refused and needs renewal, (false, false) when the
        /// check itself failed.
        /// </summary>
        public async Task<Tuple<bool, bool>> CheckTokenValidAsync(SessionToken sessionToken)
        {
            try
            {
                using (var response = await SendAsync(HttpMethod.Get, UserInfoPath, sessionToken.AccessToken).ConfigureAwait(false))
                {
                    return Tuple.Create(response.IsSuccessStatusCode, response.StatusCode == HttpStatusCode.Unauthorized);
                }
            }
            catch (HttpRequestException)
            {
                return Tuple.Create(false, false);
            }
        }
    }
}
