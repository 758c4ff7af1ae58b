/*
 * Wraps a set of service clients from the identity library behind one connector-facing class. Most
 * calls take a settings SessionToken, turn it into the library's token with CreateToken, and pass
 * it to a lazily created client for authentication, rights, tickets, notifications, compliance,
 * licences, subscriptions or updates. The constructor sets the process-wide user agent and OAuth
 * parameters. It then subscribes OnSessionUpdated to each cached client's SessionUpdated event, so
 * a token refreshed inside any of them is converted back and saved into Settings.Store under a
 * static lock. Notification calls first pass through VerifyNotificationJwt, which keeps one static
 * notification JWT and fetches a new one when it is missing or close to expiry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Settings;
using QualeRo.Utils;
using log4net;
using Newtonsoft.Json.Linq;
using XID = Ixritra.Id.Client.API;
using SessionToken = QualeRo.Settings.SessionToken;

namespace QualeRo.Services
{
    using CentralServers = Ixritra.Id.Client.API.DataContracts.CentralServers;
    /// <summary>
    /// An instance owns the cached clients it creates. The notification JWT, its semaphore and the
    /// store lock are static, so every instance shares them.
    /// </summary>
    internal class XIDClient : IXIDClient, IDisposable
    {
        /// <summary>
        /// Written to only when a refreshed session token is stored in OnSessionUpdated.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(XIDClient));

        /// <summary>
        /// Base address for most cached clients; the notifications client, IdpClient and the
        /// per-call entitlements and licences clients use the other URLs.
        /// </summary>
        private string ServiceUrl { get; set; }
        /// <summary>
        /// Read only by GetCentralServersAsync, which builds a fresh EntitlementsClient from it on
        /// each call.
        /// </summary>
        private string EntitlementsServiceURL { get; set; }
        /// <summary>
        /// Used by IdpClient and by the per-call LicensesClient in GetLicenseToken.
        /// </summary>
        private string IdentityProviderBaseURL { get; set; }
        /// <summary>
        /// Only the notifications client is built on this address.
        /// </summary>
        private string NotificationsUrl { get; set; }

        /// <summary>
        /// Backing field for AuthClient; it stays null until the property is first read.
        /// </summary>
        private IAuthenticationClient authClient;
        /// <summary>
        /// Every client property below follows the same pattern. The first read creates the client
        /// with ??= and later reads return that same instance, so subscriptions made in the
        /// constructor stay attached to the object that later calls use.
        /// </summary>
        private IAuthenticationClient AuthClient
        {
            get
            {
                authClient ??= new XID.AuthenticationClient(ServiceUrl);
                return authClient;
            }
        }

        private IAuthorizationClient authorizationClient;
        private IAuthorizationClient AuthorizationClient
        {
            get
            {
                authorizationClient ??= new XID.AuthorizationClient(ServiceUrl);
                return authorizationClient;
            }
        }

        private IActivityLogClient logClient;
        private IActivityLogClient LogClient
        {
            get
            {
                logClient ??= new ActivityLogClient(ServiceUrl);
                return logClient;
            }
        }

        private ITicketClient ticketClient;
        private ITicketClient TicketClient
        {
            get
            {
                ticketClient ??= new TicketClient(ServiceUrl);
                return ticketClient;
            }
        }

        /// <summary>
        /// The constructor never reads this property, so the client is first created by
        /// GetTokenAsync. It is not subscribed to OnSessionUpdated and Dispose neither unsubscribes
        /// nor disposes it.
        /// </summary>
        private ITokenClient tokenClient;
        private ITokenClient TokenClient
        {
            get
            {
                tokenClient ??= new TokenClient(ServiceUrl);
                return tokenClient;
            }
        }

        private IRightsClient rightsClient;
        private IRightsClient RightsClient
        {
            get
            {
                rightsClient ??= new RightsClient(ServiceUrl);
                return rightsClient;
            }
        }

        private INotificationsClient notificationsClient;
        private INotificationsClient NotificationsClient
        {
            get
            {
                // Built on NotificationsUrl rather than ServiceUrl; every call to it also needs
                // the separate notification JWT.
                notificationsClient ??= new NotificationsClient(NotificationsUrl);
                return notificationsClient;
            }
        }

        private IQualeRoClient qualeRoClient;
        private IQualeRoClient QualeRoClient
        {
            get
            {
                qualeRoClient ??= new QualeRoClient(ServiceUrl);
                return qualeRoClient;
            }
        }

        /// <summary>
        /// Created on the first update check or block download; like TokenClient, it is outside the
        /// constructor's subscriptions and outside Dispose.
        /// </summary>
        private ISoftwareUpdateClient softwareUpdateClient;
        private ISoftwareUpdateClient SoftwareUpdateClient
        {
            get
            {
                softwareUpdateClient ??= new SoftwareUpdateClient(ServiceUrl);
                return softwareUpdateClient;
            }
        }

        private ICompromisedKeyClient compromisedKeyClient;
        private ICompromisedKeyClient CompromisedKeyClient
        {
            get
            {
                compromisedKeyClient ??= new CompromisedKeyClient(ServiceUrl);
                return compromisedKeyClient;
            }
        }

        private IComplianceClient complianceClient;
        private IComplianceClient ComplianceClient
        {
            get
            {
                complianceClient ??= new ComplianceClient(ServiceUrl);
                return complianceClient;
            }
        }

        private ILicenseMigrationClient licenseMigrationClient;
        private ILicenseMigrationClient LicenseMigrationClient
        {
            get
            {
                licenseMigrationClient ??= new LicenseMigrationClient(ServiceUrl);
                return licenseMigrationClient;
            }
        }

        private IMXDepositClient mxDepositClient;

        private IMXDepositClient MXDepositClient
        {
            get
            {
                mxDepositClient ??= new MXDepositClient(ServiceUrl);

                return mxDepositClient;
            }
        }

        /// <summary>
        /// A second AuthenticationClient, separate from AuthClient. It is aimed at the identity
        /// provider base URL, and CheckAccessTokenValidAsync is its only user.
        /// </summary>
        private IAuthenticationClient idpClient;
        private IAuthenticationClient IdpClient
        {
            get
            {
                idpClient ??= new XID.AuthenticationClient(IdentityProviderBaseURL);
                return idpClient;
            }
        }

        private ISubscriptionClient subscriptionClient;
        private ISubscriptionClient SubscriptionClient
        {
            get
            {
                subscriptionClient ??= new SubscriptionClient(ServiceUrl);
                return subscriptionClient;
            }
        }


        /// <summary>
        /// Stores the four base URLs, then sets static, process-wide state before any client is
        /// built. Finally it reads twelve client properties, which creates them, to subscribe
        /// OnSessionUpdated.
        /// </summary>
        internal XIDClient(string serviceUrl, string entitlementsServiceUrl, string identityProviderBaseURL, string notificationsUrl)
        {
            ServiceUrl = serviceUrl;
            EntitlementsServiceURL = entitlementsServiceUrl;
            IdentityProviderBaseURL = identityProviderBaseURL;
            NotificationsUrl = notificationsUrl;

            // The user agent carries the executing assembly's file version. BaseClient.UserAgent
            // is static, so the last instance constructed sets it for every client in the process.
            var assemblyFileVersion = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            BaseClient.UserAgent = $"SampleAgent/{assemblyFileVersion}";

            // Business applications must set the OAuth parameters on Application start up.
            // For our purposes better to be explicit, rather then just use defaults, which could be updated and break connector on old versions of Central.
            AuthenticationClient.SetOAuthParameters(new AuthenticationParameters()
            {
                BaseUri = Ixritra.Service.Common.Config.Entitlements.IdentityProviderBaseUrl,
                SigninUri = XIDClientFactory.IdentityProviderSignin,
                SignoutUri = XIDClientFactory.IdentityProviderSignout,
                TokenUri = XIDClientFactory.IdentityProviderTokenUri,
                RefreshUri = XIDClientFactory.IdentityProviderRefreshUri,
                RedirectUri = XIDClientFactory.IdentityProviderRedirectUri,
                ClientId = XIDClientFactory.ClientId,
                ClientSecret = XIDClientFactory.ClientSecret,
                Scope = XIDClientFactory.Scope
            });

            // Reading each property here creates the client, so these twelve exist from
            // construction on. Every SessionUpdated they raise lands in OnSessionUpdated and is
            // persisted to the store.
            AuthClient.SessionUpdated += OnSessionUpdated;
            AuthorizationClient.SessionUpdated += OnSessionUpdated;
            LogClient.SessionUpdated += OnSessionUpdated;
            TicketClient.SessionUpdated += OnSessionUpdated;
            RightsClient.SessionUpdated += OnSessionUpdated;
            NotificationsClient.SessionUpdated += OnSessionUpdated;
            QualeRoClient.SessionUpdated += OnSessionUpdated;
            CompromisedKeyClient.SessionUpdated += OnSessionUpdated;
            ComplianceClient.SessionUpdated += OnSessionUpdated;
            LicenseMigrationClient.SessionUpdated += OnSessionUpdated;
            MXDepositClient.SessionUpdated += OnSessionUpdated;
            SubscriptionClient.SessionUpdated += OnSessionUpdated;
        }

        /// <summary>
        /// The sign-in URL carries a state value built from stateKey. SingleSignOnAsync later
        /// validates the returned state against the same key.
        /// </summary>
        public string GenerateSignOnUrl()
        {
            return AuthenticationClient.GenerateSignInUrl(SignInState.CreateState(stateKey));
        }

        /// <summary>
        /// Calls the static AuthenticationClient method directly, so the result depends on the
        /// OAuth parameters set in the constructor rather than on any cached client.
        /// </summary>
        public string GenerateSignOutUrl()
        {
            return AuthenticationClient.GenerateSignOutUrl();
        }

        /// <summary>
        /// Completes sign-in from the redirect. A state that fails validation returns null without
        /// contacting the service, and a null session from the code exchange also yields null, so
        /// callers must treat null as failure.
        /// </summary>
        public async Task<SessionToken> SingleSignOnAsync(string code, string state)
        {
            bool validState = SignInState.ValidateState(state, stateKey);
            if (!validState)
            {
                return null;
            }

            // Uses the static AuthenticationClient rather than AuthClient, so this exchange never
            // reaches OnSessionUpdated and the new token is not saved to the store by this method.
            var sessionId = await AuthenticationClient.SingleSignOnAsync(code).ConfigureAwait(false);
            if (sessionId != null)
            {
                return CreateSettingsSessionToken(sessionId);
            }

            return null;
        }

        /// <summary>
        /// Copies the id, access and refresh tokens and the expiry into the settings type;
        /// SessionToken.CreateToken goes the other way before every service call.
        /// </summary>
        private static SessionToken CreateSettingsSessionToken(XID.SessionToken sessionId)
        {
            return new SessionToken(sessionId.IdToken, sessionId.AccessToken, sessionId.RefreshToken, sessionId.Expiry);
        }

        /// <summary>
        /// A null sessionToken throws NullReferenceException at CreateToken before any request is
        /// made, as in every method here that converts the token.
        /// </summary>
        public async Task<bool> IsSignedInAsync(SessionToken sessionToken)
        {            
            var result = await AuthClient.IsSignedInAsync(sessionToken.CreateToken()).ConfigureAwait(false);            
            return result;
        }

        /// <summary>
        /// Item1 reports success, and Item2 is passed through from the library unchanged in both
        /// branches. On success the new token is saved and also returned converted; on failure
        /// Item3 is null.
        /// </summary>
        public async Task<Tuple<bool, bool, SessionToken>> RefreshSessionTokenAsync(SessionToken sessionToken)
        {
            var refreshResult = await AuthClient.RefreshSessionTokenAsync(sessionToken.CreateToken()).ConfigureAwait(false);

            if (refreshResult.Item1)
            {
                // Persists the refreshed token to Settings.Store before returning, so the store is
                // updated whether or not the caller keeps the result.
                OnSessionUpdated(this, new SessionUpdatedEventArgs(refreshResult.Item3));
                return Tuple.Create(refreshResult.Item1, refreshResult.Item2, CreateSettingsSessionToken(refreshResult.Item3));
            }

            return Tuple.Create(false, refreshResult.Item2, default(SessionToken));
        }

        /// <summary>
        /// Synchronous; AuthClient works the value out from the converted token, as do
        /// GetIdentifier, GetEmail and GetName below.
        /// </summary>
        public DateTime GetExpiryTime(SessionToken sessionToken)
        {
            return AuthClient.GetExpiryTime(sessionToken.CreateToken());
        }

        public string GetIdentifier(SessionToken sessionToken)
        {
            return AuthClient.GetIdentifier(sessionToken.CreateToken());
        }

        public string GetEmail(SessionToken sessionToken)
        {
            return AuthClient.GetEmail(sessionToken.CreateToken());
        }

        public string GetName(SessionToken sessionToken)
        {
            return AuthClient.GetName(sessionToken.CreateToken());
        }

        public async Task<TicketMessage> GetTicketAsync(SessionToken sessionToken, string serviceName, Dictionary<string, string> listOfParameters)
        {
            return await TicketClient.GetTicketAsync(sessionToken.CreateToken(), serviceName, listOfParameters).ConfigureAwait(false);
        }

        public async Task<bool> CanIssueTicketAsync(SessionToken sessionToken, string serviceName, Dictionary<string, string> listOfParameters)
        {
            return await TicketClient.CanIssueTicketAsync(sessionToken.CreateToken(), serviceName, listOfParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Ensures notificationJwt holds a usable token, fetched with the caller's session. The
        /// semaphore makes check and fetch one step, so concurrent notification calls, even from
        /// different instances, cause at most one fetch per expiry. A blank result is kept but
        /// retried on the next call, because IsExpired treats anything not in three parts as
        /// expired.
        /// </summary>
        private async Task VerifyNotificationJwt(SessionToken sessionToken)
        {
            await semaphoreSlim.WaitAsync().ConfigureAwait(false);
            try
            {
                if (notificationJwt == null || IsExpired(notificationJwt))
                {
                    notificationJwt = await AuthenticationClient.GetNotificationTokenAsync(sessionToken.CreateToken()).ConfigureAwait(false);
                }
            }
            finally
            {
                // Released in finally, so an exception from the fetch or from IsExpired cannot
                // leave the semaphore held and block every later notification call.
                semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// When no notification token could be obtained, the count is 0 rather than an error. The
        /// user identifier always comes from the session token, not from the notification JWT.
        /// </summary>
        public async Task<int> GetNewNotificationCountAsync(SessionToken sessionToken)
        {
            await VerifyNotificationJwt(sessionToken);

            // notificationJwt is read again after the semaphore is released, so another caller may
            // have replaced it in between; any replacement has just been fetched.
            if (!string.IsNullOrWhiteSpace(notificationJwt))
            {
                return await NotificationsClient.GetNewNotificationCountAsync(notificationJwt, sessionToken.CreateToken().GetIdentifier()).ConfigureAwait(false);
            }

            return 0;
        }

        /// <summary>
        /// Returns null, not an empty collection, when no notification token is available; limit
        /// and orderBy are passed through unchanged.
        /// </summary>
        public async Task<NotificationMessages> GetAllNotificationsAsync(SessionToken sessionToken, int limit, string orderBy = null)
        {
            await VerifyNotificationJwt(sessionToken);

            if (!string.IsNullOrWhiteSpace(notificationJwt))
            {
                return await NotificationsClient.GetAllNotificationsAsync(notificationJwt, sessionToken.CreateToken().GetIdentifier(), limit, orderBy).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// cursor is passed through as given. The method returns null when no notification token is
        /// available.
        /// </summary>
        public async Task<NotificationMessages> GetPollNotificationsAsync(SessionToken sessionToken, string cursor = null)
        {
            await VerifyNotificationJwt(sessionToken);

            if (!string.IsNullOrWhiteSpace(notificationJwt))
            {
                return await NotificationsClient.GetPollNotificationsAsync(notificationJwt, sessionToken.CreateToken().GetIdentifier(), cursor).ConfigureAwait(false);
            }

            return null;
        }

        /// <summary>
        /// Without a notification token this returns without sending anything, as do
        /// DeleteNotificationAsync and SetAllNotificationsAsReadAsync, so the caller gets no sign
        /// that nothing was sent.
        /// </summary>
        public async Task SetNotificationsAsReadAsync(SessionToken sessionToken, string messageId, bool read)
        {
            await VerifyNotificationJwt(sessionToken);

            if (!string.IsNullOrWhiteSpace(notificationJwt))
            {
                await NotificationsClient.SetNotificationAsReadAsync(notificationJwt, sessionToken.CreateToken().GetIdentifier(), messageId, read).ConfigureAwait(false);
            }
        }

        public async Task DeleteNotificationAsync(SessionToken sessionToken, string messageId)
        {
            await VerifyNotificationJwt(sessionToken);

            if (!string.IsNullOrWhiteSpace(notificationJwt))
            {
                await NotificationsClient.DeleteNotificationAsync(notificationJwt, sessionToken.CreateToken().GetIdentifier(), messageId).ConfigureAwait(false);
            }
        }

        public async Task SetAllNotificationsAsReadAsync(SessionToken sessionToken, IEnumerable<string> messageIds)
        {
            await VerifyNotificationJwt(sessionToken);

            if (!string.IsNullOrWhiteSpace(notificationJwt))
            {
                // messageIds is materialised with ToList here, so a lazy sequence is enumerated
                // once. A null messageIds throws ArgumentNullException only when a notification
                // token exists.
                await NotificationsClient.BulkSetNotificationsAsReadAsync(notificationJwt, sessionToken.CreateToken().GetIdentifier(), messageIds.ToList()).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Decides from the token's payload alone whether a new notification JWT must be fetched;
        /// the signature plays no part.
        /// </summary>
        private bool IsExpired(string jwt)
        {
            // A JWT is header.payload.signature. Any other count of dot-separated parts is
            // reported as expired, which forces a new fetch.
            var jwtParts = jwt.Split('.');

            if (jwtParts.Length != 3)
            {
                return true;
            }

            // Token to String
            // Base64 decoding
            var unBase64 = Convert.FromBase64String(Base64Utils.AddPadding(jwtParts[1]));
            var base64Text = Encoding.UTF8.GetString(unBase64);

            // Base64 results to JSON, and
            //      get the value of the Expiry
            JObject jwtJson = JObject.Parse(base64Text);
            // exp is read as a long. It is compared with GetEpochTime of a moment five minutes
            // ahead, so a token counts as expired five minutes early. In seconds, exp 10000
            // checked at 9800 gives 9800 + 300 = 10100 > 10000, so the token is refetched.
            var jwtExp = jwtJson.Value<long>("exp");

            // Added a bit of a buffer to account for clock drift
            var currentEpochTime = TokenValidation.GetEpochTime(DateTime.UtcNow.AddMinutes(5));

            // Strictly greater: a token whose exp equals the shifted time is still treated as
            // valid.
            return currentEpochTime > jwtExp;
        }

        public async Task<bool> CheckIfStillCurrentAsync(SessionToken sessionToken, string productCode, string computerId, string entitlementSession)
        {
            return await RightsClient.CheckIfStillCurrentAsync(sessionToken.CreateToken(), productCode, computerId, entitlementSession).ConfigureAwait(false);
        }

        public async Task<string> RegisterAsCurrentInstanceAsync(SessionToken sessionToken, string productCode, string computerId)
        {
            return await RightsClient.RegisterAsCurrentInstanceAsync(sessionToken.CreateToken(), productCode, computerId).ConfigureAwait(false);
        }

        public async Task<RightsMessage> GetRightsAndExpiryAsync(SessionToken sessionToken, string productName)
        {
            return await RightsClient.GetRightsAndExpiryAsync(sessionToken.CreateToken(), productName).ConfigureAwait(false);
        }

        public async Task<EntitlementMessage> GetEntitlementAsync(SessionToken sessionToken, string productName, string version, string machineId)
        {
            return await RightsClient.GetEntitlementAsync(sessionToken.CreateToken(), productName, version, machineId).ConfigureAwait(false);
        }

        /// <summary>
        /// This call and DownloadQualeRoBlockAsync take no session token. The caller's version is
        /// sent with the OS version from SystemID, and the task is returned unawaited, so
        /// exceptions surface at the caller's await.
        /// </summary>
        public Task<QualeRoUpdateMessage> IsQualeRoUpdateAvailableAsync(string version)
        {
            return QualeRoClient.IsQualeRoUpdateAvailable(version, SystemID.GetOperatingSystemVersion());
        }

        /// <summary>
        /// Returns the bytes of one block for downloadKey; callers fetch blocks one call at a time
        /// by number.
        /// </summary>
        public Task<byte[]> DownloadQualeRoBlockAsync(string downloadKey, int block)
        {
            return QualeRoClient.DownloadQualeRoBlock(downloadKey, block);
        }

        /// <summary>
        /// Same kind of check as IsQualeRoUpdateAvailableAsync, but for a named product and
        /// through the session-authenticated SoftwareUpdateClient.
        /// </summary>
        public async Task<SoftwareUpdateMessage> IsSoftwareUpdateAvailableAsync(SessionToken sessionToken, string product, string version)
        {
            return await SoftwareUpdateClient.IsUpdateAvailableAsync(sessionToken.CreateToken(), product, version, SystemID.GetOperatingSystemVersion()).ConfigureAwait(false);
        }

        public async Task<byte[]> DownloadBlockAsync(SessionToken sessionToken, string product, string downloadKey, int block)
        {
            return await SoftwareUpdateClient.DownloadBlockAsync(sessionToken.CreateToken(), product, downloadKey, block).ConfigureAwait(false);
        }

        /// <summary>
        /// Takes no session token; the two proxy caption strings are handed to AuthClient
        /// unchanged.
        /// </summary>
        public async Task<bool> IsAvailableAsync(string proxyCaptionText, string proxyCaptionMessage)
        {
            return await AuthClient.IsAvailableAsync(proxyCaptionText, proxyCaptionMessage).ConfigureAwait(false);
        }

        /// <summary>
        /// Two overloads, one for a batch list and one for a single message; both return the
        /// service's bool.
        /// </summary>
        public async Task<bool> LogActivityAsync(SessionToken sessionToken, List<ActivityLogMessage> message)
        {
            return await LogClient.LogActivityAsync(sessionToken.CreateToken(), message).ConfigureAwait(false);
        }

        public async Task<bool> LogActivityAsync(SessionToken sessionToken, ActivityLogMessage message)
        {
            return await LogClient.LogActivityAsync(sessionToken.CreateToken(), message).ConfigureAwait(false);
        }

        public async Task LogSystemInformationAsync(SessionToken sessionToken, LogSystemInformationRequest logEntry)
        {
            await LogClient.LogSystemInformationAsync(sessionToken.CreateToken(), logEntry).ConfigureAwait(false);
        }

        public async Task<List<string>> GetCompromisedKeysAsync(SessionToken sessionToken)
        {
            return await CompromisedKeyClient.GetAsync(sessionToken.CreateToken()).ConfigureAwait(false);
        }

        /// <summary>
        /// Flattens the three info objects into the request's string dictionaries before the
        /// authorization call. The key names pass through _n, which returns them unchanged.
        /// </summary>
        public async Task<AuthorizationResponse> IsExternalApplicationAllowedAsync(SessionToken sessionToken, CreateGEOProgIDInfo geoProgIDInfo, PEBinaryTrustInformation applicationExe, PEBinaryTrustInformation geoDistDll)
        {
            var request = new ExternalAuthorizationRequest();
            AddCreateGEOProgIDInfoToDictionary(request.CreateGEOProgIDParameters, geoProgIDInfo);
            AddPETrustInformationToDictionary(request.ApplicationExeParameters, applicationExe);
            AddPETrustInformationToDictionary(request.GeoDistParameters, geoDistDll);

            return await AuthorizationClient.IsExternalApplicationAllowedAsync(sessionToken.CreateToken(), request).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses Dictionary.Add, so a key already present in parameters throws ArgumentException;
        /// null values are stored as they are.
        /// </summary>
        private void AddCreateGEOProgIDInfoToDictionary(Dictionary<string, string> parameters, CreateGEOProgIDInfo geoProgIDInfo)
        {
            parameters.Add(_n("CompanyID"), geoProgIDInfo.CompanyID);
            parameters.Add(_n("CompanyKey"), geoProgIDInfo.CompanyKey);
            parameters.Add(_n("Version"), geoProgIDInfo.Version);
            parameters.Add(_n("Application"), geoProgIDInfo.Application);
        }

        /// <summary>
        /// Same Add rule as above; one call fills ApplicationExeParameters and another
        /// GeoDistParameters with the same three fields.
        /// </summary>
        private void AddPETrustInformationToDictionary(Dictionary<string, string> parameters, PEBinaryTrustInformation trustInfo)
        {
            parameters.Add(_n("FileName"), trustInfo.FileName);
            parameters.Add(_n("FileVersion"), trustInfo.FileVersion);
            parameters.Add(_n("CompanyName"), trustInfo.CompanyName);
        }

        /// <summary>
        /// Each tuple is mapped by position into ComplianceApplicationOpen, Item1 to Item4 in
        /// order, so callers must keep that field order. A null applications list throws from
        /// Select.
        /// </summary>
        public async Task ComplianceOpenAsync(SessionToken sessionToken, string machineId, string machineName, List<Tuple<string, string, int, string>> applications, Dictionary<string, string> sessionParameters)
        {
            await ComplianceClient.OpenAsync(sessionToken.CreateToken(), machineId, machineName, applications.Select(x => new ComplianceApplicationOpen(x.Item1, x.Item2, x.Item3, x.Item4)).ToList(), sessionParameters).ConfigureAwait(false);
        }

        /// <summary>
        /// Same positional mapping, from three-item tuples into ComplianceApplicationClose.
        /// </summary>
        public async Task ComplianceCloseAsync(SessionToken sessionToken, string machineId, string machineName, List<Tuple<string, int, bool>> applications)
        {
            await ComplianceClient.CloseAsync(sessionToken.CreateToken(), machineId, machineName, applications.Select(x => new ComplianceApplicationClose(x.Item1, x.Item2, x.Item3)).ToList()).ConfigureAwait(false);
        }

        public async Task<ComplianceMessage> ComplianceCheckAsync(SessionToken sessionToken, string machineId, string machineName, List<string> applicationNames)
        {
            return await ComplianceClient.CheckAsync(sessionToken.CreateToken(), machineId, machineName, applicationNames).ConfigureAwait(false);
        }

        public async Task ComplianceSetAsDefaultAsync(SessionToken sessionToken, string machineId, string machineName, List<string> applicationNames)
        {
            await ComplianceClient.SetAsDefaultAsync(sessionToken.CreateToken(), machineId, machineName, applicationNames).ConfigureAwait(false);
        }

        public async Task ComplianceClearAsync(SessionToken sessionToken, string machineId)
        {
            await ComplianceClient.ClearAsync(sessionToken.CreateToken(), machineId).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the tuple from SurrenderAsync unchanged.
        /// </summary>
        public async Task<Tuple<bool, string>> SurrenderLicenseAsync(SessionToken sessionToken, IList<string> listOfLicenseKeys)
        {
            return await LicenseMigrationClient.SurrenderAsync(sessionToken.CreateToken(), listOfLicenseKeys).ConfigureAwait(false);
        }

        public async Task<MXDepositUserKey> GetMXDepositUserKeyAsync(SessionToken sessionToken)
        {
            return await MXDepositClient.KeyAsync(sessionToken.CreateToken()).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds a new EntitlementsClient on EntitlementsServiceURL for each call. That client is
        /// not cached, not subscribed to OnSessionUpdated and not disposed here.
        /// </summary>
        public async Task<CentralServers> GetCentralServersAsync(SessionToken sessionToken)
        {
            var xidEntitlementsClient = new EntitlementsClient(EntitlementsServiceURL);
            return await xidEntitlementsClient.GetServers(sessionToken.CreateToken()).ConfigureAwait(false);
        }

        /// <summary>
        /// Same per-call pattern, with a LicensesClient on IdentityProviderBaseURL rather than
        /// ServiceUrl.
        /// </summary>
        public async Task<LicenseToken> GetLicenseToken(SessionToken sessionToken, Guid entitlement_id, string license_name)
        {
            var xidLicensesClient = new LicensesClient(IdentityProviderBaseURL);
            return await xidLicensesClient.GetLicenseToken(sessionToken.CreateToken(), entitlement_id, license_name).ConfigureAwait(false);
        }

        public async Task<TokenData> GetTokenAsync(SessionToken sessionToken, string service)
        {
            return await TokenClient.GetAsync(sessionToken.CreateToken(), service).ConfigureAwait(false);
        }

        public async Task<SubscriptionGetResponse> SubscriptionListAsync(SessionToken sessionToken, List<string> productNames)
        {
            return await SubscriptionClient.GetLicensesAsync(sessionToken.CreateToken(), productNames);
        }

        /// <summary>
        /// licenseCheckouts is copied to a list before the call, so a lazy sequence is enumerated
        /// once here.
        /// </summary>
        public async Task<SubscriptionCheckoutResponse> SubscriptionCheckoutAsync(SessionToken sessionToken, string machineId, DateTime expiry, string accountId, IEnumerable<Tuple<string, string, string, bool>> licenseCheckouts)
        {
            return await SubscriptionClient.CheckoutAsync(sessionToken.CreateToken(), machineId, expiry, accountId, licenseCheckouts.ToList());

        }

        public async Task<SubscriptionCheckinResponse> SubscrpitionCheckinAsync(SessionToken sessionToken, SubscriptionCheckinRequest items)
        {
            return await SubscriptionClient.CheckinAsync(sessionToken.CreateToken(), items);
        }

        /// <summary>
        /// Runs against the identity provider URL through IdpClient; the two bools come back
        /// exactly as the library returns them.
        /// </summary>
        public async Task<Tuple<bool, bool>> CheckAccessTokenValidAsync(SessionToken sessionToken)
        {
            return await IdpClient.CheckTokenValidAsync(sessionToken.CreateToken());
        }

        /// <summary>
        /// Handles every subscribed client's SessionUpdated and is also called by
        /// RefreshSessionTokenAsync; other EventArgs types are ignored. The static lock makes the
        /// assignment and Save one step, so two clients refreshing at once write the store in turn
        /// and the later token remains.
        /// </summary>
        private void OnSessionUpdated(object sender, EventArgs e)
        {
            if (!(e is SessionUpdatedEventArgs))
            {
                return;
            }

            var newSessionToken = CreateSettingsSessionToken((e as SessionUpdatedEventArgs).UpdatedSessionToken);

            lock (lockObj)
            {
                // Logs only the expiry, in local time, never the token itself.
                log.Info(_n($"Updating Session Token in Store. Expiry time: {newSessionToken.Expiry.ToLocalTime()}"));
                Settings.Store.Instance.Token = newSessionToken;
                Settings.Store.Save();
            }
        }

        /// <summary>
        /// Unsubscribes the twelve clients first, so no SessionUpdated raised afterwards reaches
        /// the store, then disposes each one that is a BaseClient. All twelve already exist from
        /// the constructor, so reading the properties here creates nothing new.
        /// </summary>
        public void Dispose()
        {
            AuthClient.SessionUpdated -= OnSessionUpdated;
            AuthorizationClient.SessionUpdated -= OnSessionUpdated;
            LogClient.SessionUpdated -= OnSessionUpdated;
            TicketClient.SessionUpdated -= OnSessionUpdated;
            RightsClient.SessionUpdated -= OnSessionUpdated;
            NotificationsClient.SessionUpdated -= OnSessionUpdated;
            QualeRoClient.SessionUpdated -= OnSessionUpdated;
            CompromisedKeyClient.SessionUpdated -= OnSessionUpdated;
            ComplianceClient.SessionUpdated -= OnSessionUpdated;
            LicenseMigrationClient.SessionUpdated -= OnSessionUpdated;
            MXDepositClient.SessionUpdated -= OnSessionUpdated;
            SubscriptionClient.SessionUpdated -= OnSessionUpdated;

            if (AuthClient is BaseClient) ((BaseClient)AuthClient).Dispose();
            if (AuthorizationClient is BaseClient) ((BaseClient)AuthorizationClient).Dispose();
            if (LogClient is BaseClient) ((BaseClient)LogClient).Dispose();
            if (TicketClient is BaseClient) ((BaseClient)TicketClient).Dispose();
            if (RightsClient is BaseClient) ((BaseClient)RightsClient).Dispose();
            if (NotificationsClient is BaseClient) ((BaseClient)NotificationsClient).Dispose();
            if (QualeRoClient is BaseClient) ((BaseClient)QualeRoClient).Dispose();
            if (CompromisedKeyClient is BaseClient) ((BaseClient)CompromisedKeyClient).Dispose();
            if (ComplianceClient is BaseClient) ((BaseClient)ComplianceClient).Dispose();
            if (LicenseMigrationClient is BaseClient) ((BaseClient)LicenseMigrationClient).Dispose();
            if (MXDepositClient is BaseClient) ((BaseClient)MXDepositClient).Dispose();
            if (SubscriptionClient is BaseClient) ((BaseClient)SubscriptionClient).Dispose();
        }

        /// <summary>
        /// GenerateSignOnUrl and SingleSignOnAsync must use this same key to create and validate
        /// sign-in state.
        /// </summary>
        private const string stateKey = "STATE_KEY_PLACEHOLDER";
        /// <summary>
        /// Static, so one notification JWT serves every instance and survives Dispose.
        /// semaphoreSlim guards the check and the fetch.
        /// </summary>
        private static string notificationJwt;

        /// <summary>
        /// An initial and maximum count of one makes this an async-capable mutex, since a plain
        /// lock cannot be held across the await in VerifyNotificationJwt.
        /// </summary>
        private static SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Guards only the assignment and save of Settings.Store in OnSessionUpdated.
        /// </summary>
        private static object lockObj = new object();

        /// <summary>
        /// Returns text unchanged; it wraps the dictionary keys and the log message.
        /// </summary>
        public static string _n(string text) => text;
    }
}
