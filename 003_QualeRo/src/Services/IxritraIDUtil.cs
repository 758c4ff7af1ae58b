using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QualeRo.Settings;
using QualeRo.Utils;
using QualeRo.Utils.Network;
using log4net;
using Newtonsoft.Json;

namespace QualeRo.Services
{
    class IxritraIDUtil
    {
        public static string OfflineErrorMessage => _(
            @"A connection to Garsavia online services could not be established.

This problem may occur if any of the following conditions are true:

1. Your computer is not connected to the internet
2. Your computer is protected by a firewall that is blocking access
3. Garsavia online services are down for maintenance

Verify your network connection and firewall, then try again.
If the issue persists please contact support@vendor.example for assistance.");

        private static readonly ILog log = LogManager.GetLogger(typeof(IxritraIDUtil));
        private static bool isSiteOnline = false;
        private static bool hasInternetConnection = true;
        private static DateTime lastSessionCheck = DateTime.MinValue;
        private static DateTime lastSiteOnlineCheck = DateTime.MinValue;
        private static SemaphoreSlim siteOnLineLock = new SemaphoreSlim(1,1);

        private static bool HasInternetConnection()
        {
            return new NetworkListManager().IsConnectedToInternet;
        }

        /// <summary>
        /// Checks if sign in using XID is possible.
        /// 
        /// Checks are done to see if we have forced offline mode or we don't have an internet connection, 
        /// before we see if we can reach XID - caching the result of the site check for an hour.
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> IsSiteOnlineAsync()
        {
            // manual override for work offline
            if (Store.Instance.WorkOfflineOverride)
            {
                return false;
            }

            // Test for an internet connection - but don't cache. We might get multiple calls 
            // - we don't want to send multiple 'Switching to offline' messages to the logs.
            if (!HasInternetConnection())
            {
                if (hasInternetConnection)
                {
                    log.Warn(@"No Internet connection detected - switching to offline.");
                    hasInternetConnection = false;
                }

                return false;
            }
            
            // an internet connection has been detected
            hasInternetConnection = true;

            // check the site if not recently checked
            var now = DateTime.UtcNow;
            if ((now -lastSiteOnlineCheck).TotalHours < 1)
            {
                return isSiteOnline;
            }

            await siteOnLineLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if ((now - lastSiteOnlineCheck).TotalHours < 1)
                {
                    return isSiteOnline;
                }

                var previousIsSiteOnline = isSiteOnline;

                using (var client = XIDClientFactory.MakeClient())
                {
                    isSiteOnline = await client.IsAvailableAsync(_(@"Setup Proxy Credentials"), _(@"The proxy server requires a username and password.")).ConfigureAwait(false);
                }

                lastSiteOnlineCheck = DateTime.UtcNow;

                if (previousIsSiteOnline != isSiteOnline)
                {
                    log.Warn(_n($@"Site check switched from {previousIsSiteOnline} to {isSiteOnline}"));
                }
            }
            catch (Exception e)
            {
                isSiteOnline = false;
                log.Warn(@"Failed to see if id-service.example is available.", e);
            }
            finally
            {
                siteOnLineLock.Release();
            }

            return isSiteOnline;
        }

        /// <summary>
        /// update the session token
        /// </summary>
        /// <param name="sessionToken"></param>
        /// <returns></returns>

        public static async Task<bool> RenewSessionAsync(SessionToken sessionToken)
        {
            if (sessionToken == null)
            {
                return false;
            }

            // if this is a file signin, return
            if (SignedInByFile())
            {
                return true;
            }

            // if is site offline, consider the case both valid
            if (!await IsSiteOnlineAsync().ConfigureAwait(false))
            {
                return true;
            }

            var returnValue = true;

            using (var client = XIDClientFactory.MakeClient())
            {
                var expiryTime = client.GetExpiryTime(sessionToken);
                var now = DateTime.UtcNow;

                if (expiryTime < now)
                {
                    log.Info(_n($@"Session token has expired. Expiry time: {expiryTime.ToLocalTime()}"));
                    returnValue = false;
                }

                var checkIfExpiredThreshold = 17;
                var isSessionExpiring = (expiryTime - now).TotalHours < checkIfExpiredThreshold;

                if (isSessionExpiring)
                {
                    log.Info(_n(@"Attempting to renew session token"));

                    try
                    {
                        var result = await client.RefreshSessionTokenAsync(sessionToken).ConfigureAwait(false);

                        if (result.Item1)
                        {
                            log.Info("Session token renewed successfully");

                            expiryTime = client.GetExpiryTime(result.Item3);
                            if (expiryTime < now)
                            {
                                log.Info(_n($@"Session token has expired (after renewal). Expiry time: {expiryTime.ToLocalTime()}"));
                                returnValue = false;                                
                            }
                            else
                            {
                                log.Info(_n($@"New session token expiry time: {expiryTime.ToLocalTime()}"));
                                returnValue = true;
                            }
                        }
                        else
                        {
                            log.Info(_n(@"Session token renewal failed"));
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warn(_n(@"Failed to renew session token."), ex);
                    }
                }
            }


            return returnValue;
        }

        /// <summary>
        /// Checks if current token is valid, and attempts to renew it if it is expired.
        /// </summary>
        /// <returns>Returns if signout needs to happen also</returns>
        public static async Task<Tuple<bool, bool>> RenewAccessTokenAsync(SessionToken sessionToken)
        {
            if (sessionToken == null)
            {
                return Tuple.Create(false, false);
            }

            // if this is a file signin, return
            if (SignedInByFile())
            {
                return Tuple.Create(true, false);
            }

            // if is site offline, consider the case both valid
            if (!await IsSiteOnlineAsync().ConfigureAwait(false))
            {
                return Tuple.Create(true, false);
            }

            var returnValue = true;
            var signOut = false;

            using (var client = XIDClientFactory.MakeClient())
            {
                var (success, needsRenewal) = await client.CheckAccessTokenValidAsync(sessionToken).ConfigureAwait(false);

                if (!success)
                {
                    log.Info(_n(@"Encountered error while checking access token validity"));
                    returnValue = false;
                }

                if (needsRenewal)
                {
                    log.Info(_n(@"Attempting to renew token"));

                    try
                    {
                        var result = await client.RefreshSessionTokenAsync(sessionToken).ConfigureAwait(false);

                        if (result.Item1)
                        {
                            log.Info("Session token renewed successfully");

                            var expiryTime = client.GetExpiryTime(result.Item3);
                            if (expiryTime < DateTime.UtcNow)
                            {
                                log.Info(_n($@"Session token has expired (after renewal). Expiry time: {expiryTime.ToLocalTime()}"));
                                returnValue = false;
                            }
                            else
                            {
                                log.Info(_n($@"New session token expiry time: {expiryTime.ToLocalTime()}"));
                                returnValue = true;
                            }
                        }
                        else
                        {
                            log.Info(_n(@"Session token renewal failed"));
                            signOut = result.Item2;
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warn(_n(@"Failed to renew session token."), ex);
                    }
                }
            }

            return Tuple.Create(returnValue, signOut);
        }


        /// <summary>
        /// Check if the current session token is still valid. Requires the session not to have been checked in the last two hours, or assumes the session is still valid. If the user is
        /// using offline access, this method will return true.
        /// </summary>
        /// <returns>True if the current session is still valid or offline, false otherwise</returns>
        public static async Task<Tuple<bool, bool>> IsLastSessionStillValidAsync()
        {
            var emailChanged = false;

            if (SignedInByFile())
            {
                return Tuple.Create(true, emailChanged);
            }

            // NULL is returned when the user has not signed in
            if (Store.Instance.Token == null)
            {
                log.Debug(_n(@"User is currently not signed in."));
                return Tuple.Create(false, emailChanged);
            }

            // Validate xid with its server
            if (!await IsSiteOnlineAsync().ConfigureAwait(false))
            {
                log.Debug(_n(@"Unable to validate session token with xid service, assuming current session id is good"));
                return Tuple.Create(true, emailChanged);
            }
            if (string.IsNullOrWhiteSpace(Store.Instance.Token.IdToken))
            {
                log.Debug(_n(@"User is online however does not have an access token."));
                ClearSession();
                return Tuple.Create(false, emailChanged);
            }

            // Only prompt ID server once every two hours to check that session id is valid.
            var now = DateTime.UtcNow;
            if ((now - lastSessionCheck).TotalHours < 2)
            {
                return Tuple.Create(true, emailChanged);
            }

            try
            {
                // Create XID client and Connect to xid and check if user is signed in, therefore session id is still valid
                using (var client = XIDClientFactory.MakeClient())
                {
                    if (await client.IsSignedInAsync(Store.Instance.Token).ConfigureAwait(false))
                    {
                        var email = client.GetEmail(Store.Instance.Token);
                        var externalId = client.GetIdentifier(Store.Instance.Token);
                        var name = client.GetName(Store.Instance.Token);

                        // check to make sure the external id hasn't changed
                        if (externalId != Store.Instance.ExternalId)
                        {
                            ClearSession();
                            log.Info(_n(@"The external id is different in the session id."));
                            return Tuple.Create(false, emailChanged);
                        }

                        // XID reports that the user has signed in and id token is still valid, however user's email may have changed from last time they signed in
                        if (Store.Instance.Email != email)
                        {
                            emailChanged = true;
                            Store.Instance.Email = email;
                            Store.Save();
                            log.Info(_n(@"The email has changed for this session id."));
                        }

                        if (Store.Instance.Name != name)
                        {
                            Store.Instance.Name = name;
                            Store.Save();
                            log.Info(_n(@"The name has changed for this session id."));
                        }

                        lastSessionCheck = now;

                        return Tuple.Create(true, emailChanged);
                    }

                    // XID reports that user is not signed in on another app, so clear session id
                    ClearSession();
                    log.Info(_n(@"Unable to validate session id."));
                    return Tuple.Create(false, emailChanged);
                }
            }
            catch (Exception e)
            {
                log.Warn(_n(@"Failed to validate session id."), e);
                return Tuple.Create(true, emailChanged);
            }
        }

        /// <summary>
        /// Clears the user's login information.
        /// </summary>
        internal static void ClearSession()
        {
            if (Store.IsSignedInByFile)
            {
                return;
            }

            log.Debug(_n(@"Clearing session id."));
            Store.Instance.ExternalId = string.Empty;
            Store.Instance.Token = null;
            Store.Save();
        }

        /// <summary>
        /// Checks if is signed in using session file.
        /// </summary>
        /// <returns>True if possible and is signed in, false otherwise.</returns>

        internal static bool SignedInByFile()
        {
            try
            {
                var flexLMSigninFile = Path.Combine(StoreHelpers.PublicSettingsDir, "FlexLM.garsaviaid_flexlm");
                var signinFile = Path.Combine(StoreHelpers.PublicSettingsDir, "signin.garsaviaid");

                if (File.Exists(flexLMSigninFile))
                {
                    signinFile = flexLMSigninFile;
                }
                    
                if (File.Exists(signinFile))
                {
                    var json = FileSessionIdEncryption.Decrypt(File.ReadAllBytes(signinFile));
                    var token = JsonConvert.DeserializeObject<Ixritra.Id.Client.API.DataContracts.OAuthUserToken>(Encoding.UTF8.GetString(json));
                    var emptyToken = new SessionToken(null, null, null, DateTime.UtcNow);

                    using (XIDClientFactory.MakeClient())
                    {
                        Store.Instance.HasGeoFilesSharePermission = false;
                        Store.Instance.Token = emptyToken;
                        Store.Instance.Email = token.email;
                        Store.Instance.ExternalId = token.sub;
                        Store.Instance.Name = MakeName(token.email, token.given_name, token.family_name);
                        Store.IsSignedInByFile = true;
                        log.Info("Signed in from stored session key.");
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                log.Warn("Failed signin from stored session key.", e);
            }

            Store.IsSignedInByFile = false;
            return false;
        }

        internal static string MakeName(string email, string firstName, string lastName)
        {
            if (!string.IsNullOrWhiteSpace(firstName) && !string.IsNullOrWhiteSpace(lastName))
            {
                return string.Format("{0} {1}", firstName, lastName);
            }

            if (!string.IsNullOrWhiteSpace(firstName))
            {
                return firstName;
            }

            if (!string.IsNullOrWhiteSpace(lastName))
            {
                return lastName;
            }

            return email;
        }

        /// <summary>
        /// Adds logging for text to the object translation tool
        /// </summary>
        /// <param name="text">Text to log</param>
        /// <returns>Text passed in</returns>
        [ExcludeFromCodeCoverage]
        public static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        ///  Adds string to translation tool primarily for properties files but is not translated at run-time
        ///  i.e. locale settings, e.g. EN_CA from Windows default language
        /// </summary>
        /// <param name="text">Text to log</param>
        /// <returns>Text passed in</returns>
        [ExcludeFromCodeCoverage]
        static string _n(string text)
        {
            return text;
        }

        /// <summary>
        /// Get the encrypted key that can be used to login by the external application.
        /// </summary>
        /// <returns>The JSON key as a string.</returns>
        internal static string GetSingleUseKey()
        {
            return Store.Instance.Token.IdToken;
        }
    }
}
