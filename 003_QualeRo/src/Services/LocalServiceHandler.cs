/*
 * Serves the local-service requests that client applications send to the running tray application,
 * as an implementation of LocalService.IAsync. Most methods follow one path: read the shared
 * tray-icon presenter and main application, require presenter.IsConnected, then either call the
 * identity client with Store.Instance.Token or marshal sign-in and message-box work onto the WPF
 * dispatcher. State is shared through singletons rather than fields: Store.Instance holds the
 * session token, user details, allowed external apps and ping records, while EntitlementManager,
 * ActiveApplicationsManager and ComplianceStore track licences and open applications per process
 * id. Failures are mostly logged and rethrown as QualeRoError, carrying a reason, the method name
 * and the original message. The compliance and activity-logging methods log and swallow errors
 * instead, so a failing call there never reaches the client application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Ixritra.Id.Client.API;
using Ixritra.Id.Client.API.DataContracts;
using Ixritra.Services.Config;

using QualeRo.Presenters;
using QualeRo.Settings;
using QualeRo.Translation;
using QualeRo.Utils;
using QualeRo.Utils.Central;
using QualeRo.Utils.Evo;

using log4net;

using LogLevel = Ixritra.Id.Client.API.LogLevel;
using MachineIdentification = QualeRo.Utils.MachineIdentification;

using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;
using Garsavia.Evo.Client.API;

namespace QualeRo.Services
{
    internal class LocalServiceHandler : LocalService.IAsync
    {
        /// <summary>
        /// One logger for the class; every method logs its failures here, at Info for most errors
        /// and at Debug for Central downloads and the not-signed-in update check.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(LocalServiceHandler));
        /// <summary>
        /// Shared in-memory cache; its only use in this class is being handed to each BingService
        /// created in renderServerImageAsync.
        /// </summary>
        private MemoryCacher _memCacher;
        /// <summary>
        /// Identity-service client used for servers, tickets, rights, licence tokens and compliance
        /// calls; the constructor rejects null, so Client can be dereferenced without checks.
        /// </summary>
        private IXIDClient _client;
        /// <summary>
        /// Describes the calling application (its Application value, Pid and type checks). The
        /// constructor accepts null here, yet sign-in, licensing and Central methods dereference
        /// it.
        /// </summary>
        private ClientApplication _clientApplication;

        /// <summary>
        /// Read-only wrapper over the injected client; every identity-service call in the class
        /// goes through this property.
        /// </summary>
        private IXIDClient Client { get { return _client; } }

        /// <summary>
        /// memCacher and client are required and throw ArgumentNullException when null;
        /// clientApplication is stored as given.
        /// </summary>
        public LocalServiceHandler(MemoryCacher memCacher, IXIDClient client, ClientApplication clientApplication)
        {
            _memCacher = memCacher ?? throw new ArgumentNullException(nameof(memCacher));
            _client = client ?? throw new ArgumentNullException(nameof(client));
            _clientApplication = clientApplication;
        }

        /// <summary>
        /// Returns the utility's task directly, so this try/catch only sees exceptions thrown
        /// before that task is handed back; a fault inside the returned task reaches the caller
        /// unwrapped.
        /// </summary>
        public Task<bool> isSiteOnlineAsync(CancellationToken cancellationToken)
        {
            // The catch converts synchronous failures into QualeRoError with reason "unexpected"
            // and the method name, keeping the original message in ExtraInfo2.
            try
            {
                return IxritraIDUtil.IsSiteOnlineAsync();
            }
            catch (Exception e)
            {
                log.Info(_n("isSiteOnline"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("isSiteOnline"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Sign-in state is read from the tray presenter rather than from Store, so a missing
        /// presenter reports false even if Store holds a token.
        /// </summary>
        public Task<bool> isSignedInAsync(CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null)
                {
                    return Task.FromResult(presenter.IsConnected);
                }
                return Task.FromResult(false);
            }
            catch (Exception e)
            {
                log.Info(_n("isSignedIn"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("isSignedIn"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Returns the presenter's connection state after any sign-in attempt, not whether the
        /// dialog was completed, so a cancelled dialog still yields false. Already connected
        /// returns true without showing UI.
        /// </summary>
        public async Task<bool> forceSignInAsync(CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null)
                {
                    if (!presenter.IsConnected)
                    {
                        var application = QualeRoApplication.MainApplication.Value;
                        if (application != null)
                        {
                            // Dispatcher.Invoke runs the async lambda on the UI thread and returns
                            // its Task; awaiting that Task is what makes this method wait until
                            // the sign-in window has closed.
                            await application.Dispatcher.Invoke(async () =>
                            {
                                // Wait for window close, since the sign-in window moves the main window - the API caller may think it was rejected if we don't wait
                                await presenter.SignInAndWaitForCloseAsync(_clientApplication.Application);
                            });
                        }
                        else
                        {
                            // Without a main application there is no dispatcher to show the dialog
                            // on, so the request fails rather than attempting UI from a background
                            // thread.
                            return false;
                        }
                    }
                    return presenter.IsConnected;
                }
                return false;
            }
            catch (Exception e)
            {
                log.Info(_n("forceSignIn"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("forceSignIn"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Decision order: signed in by file returns true at once; online defers wholly to
        /// forceSignInAsync; offline tries an entitlement, then an offline sign-in dialog for two
        /// application types only. Exceptions from isSiteOnlineAsync are thrown before the try and
        /// so are not wrapped a second time.
        /// </summary>
        public async Task<bool> forceSignInForProductAndVersionAsync(string productName, string productVersion, CancellationToken cancellationToken)
        {
            // If signed in by XID file, then allow
            if (Store.IsSignedInByFile)
            {
                return true;
            }

            // Check to see if your authorized to run this product - No then offline sign-in
            if (await isSiteOnlineAsync(cancellationToken))
            {
                return await forceSignInAsync(cancellationToken);
            }

            try
            {
                // From here on the site is offline, so any entitlement must come from what
                // EntitlementManager can resolve without the web sign-in flow.
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null)
                {
                    Entitlement entitlement = null;

                    // Signed in, get Entitlement
                    if (presenter.IsConnected)
                    {
                        // getEntitlementAsync throws a QualeRoError rather than returning null
                        // when the lookup fails, so such a failure lands in the catch below and
                        // skips the offline dialog; only a null result reaches the dialog.
                        entitlement = await getEntitlementAsync(productName, productVersion, false, cancellationToken);
                    }

                    // Not signed in - or can't get entitlement, then offline sign-in
                    if (entitlement == null)
                    {
                        // Only do offline signing for Geoslope and Oasis montaj products
                        if (_clientApplication.IsApplication(ClientApplicationType.Geoslope) || _clientApplication.IsApplication(ClientApplicationType.Oasismontaj))
                        {
                            // The presenter method is wrapped as a typed Action so
                            // Dispatcher.Invoke can pass product name, version and a null
                            // surrender list as arguments; Invoke blocks until the dialog closes.
                            var offlineSignIn = new Action<string, string, List<string>>(presenter.OfflineSignInAndWaitForClose);
                            var application = QualeRoApplication.MainApplication.Value;
                            if (application != null)
                            {
                                application.Dispatcher.Invoke(offlineSignIn, productName, productVersion, null);
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    // Any application type other than the two listed simply falls through here and
                    // reports its current connection state.
                    return presenter.IsConnected;
                }
                return false;
            }
            catch (Exception e)
            {
                log.Info(_n("forceSignInForProductAndVersion"), e);
                // ExtraInfo1 is "forceSignIn" here, not this method's name, so logs and the error
                // payload differ only by the Info message above.
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("forceSignIn"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Same flow as forceSignInForProductAndVersionAsync with a surrender list added. Online,
        /// surrenderLicenseKeysAsync always returns ReturnCode false with an error message, so a
        /// completed sign-in with any keys still reports false with that message. Offline, the
        /// dialog opens for every application type.
        /// </summary>
        public async Task<ForceSignIn> forceSignInForProductAndVersionWithLicenseSurrenderAsync(string productName, string productVersion, List<string> listOfLicenseKeysToSurrender, CancellationToken cancellationToken)
        {
            // Check to see if your authorized to run this product - No then offline sign-in
            bool signInCompleted = false;
            if (await isSiteOnlineAsync(cancellationToken))
            {
                // Try regular sign in
                signInCompleted = await forceSignInAsync(cancellationToken);
                // If regular login completed and any license key activation needed, then return migrate license result for user
                if (signInCompleted && listOfLicenseKeysToSurrender != null && listOfLicenseKeysToSurrender.Count > 0)
                {
                    var migrationResult = await surrenderLicenseKeysAsync(listOfLicenseKeysToSurrender, cancellationToken);
                    // The surrender result replaces the sign-in result entirely, so a successful
                    // sign-in is not visible to the caller when keys were supplied.
                    return new ForceSignIn { ReturnCode = migrationResult.ReturnCode, ErrorMessage = migrationResult.ErrorMessage };
                }
                // Reached when sign-in failed or the key list is null or empty; ErrorMessage is
                // left unset.
                return new ForceSignIn { ReturnCode = signInCompleted };
            }

            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null)
                {
                    Entitlement entitlement = null;

                    // Signed in, get Entitlement
                    if (presenter.IsConnected)
                    {
                        entitlement = await getEntitlementAsync(productName, productVersion, false, cancellationToken);
                    }

                    // Not signed in or needing license surrender - perform offline sign-in
                    if (entitlement == null || (listOfLicenseKeysToSurrender != null && listOfLicenseKeysToSurrender.Count > 0))
                    {
                        var offlineSignIn = new Action<string, string, List<string>>(presenter.OfflineSignInAndWaitForClose);
                        var application = QualeRoApplication.MainApplication.Value;
                        if (application != null)
                        {
                            // The surrender list goes to the dialog as passed, and may be null.
                            application.Dispatcher.Invoke(offlineSignIn, productName, productVersion, listOfLicenseKeysToSurrender);
                        }
                        else
                        {
                            return new ForceSignIn { ReturnCode = false };
                        }
                    }

                    // The outcome is again the presenter's connection state after the dialog, not
                    // any result reported by the dialog itself.
                    return new ForceSignIn { ReturnCode = presenter.IsConnected };
                }
                return new ForceSignIn { ReturnCode = false };
            }
            catch (Exception e)
            {
                log.Info(_n("forceSignInForProductAndVersionWithLicenseSurrender"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("forceSignIn"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Service-style sign-in with credentials is not offered; every call returns false and
        /// ignores its arguments.
        /// </summary>
        public Task<bool> signInAsAServiceAsync(string email, string pwd, CancellationToken cancellationToken)
        {
            return Task.FromResult(false);
        }

        /// <summary>
        /// Opens sign-in only when a presenter exists and is not connected, and waits for
        /// SignInAsync rather than for the window to close, unlike forceSignInAsync. With no main
        /// application the call silently does nothing.
        /// </summary>
        public async Task signInAsync(CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && !presenter.IsConnected)
                {
                    var application = QualeRoApplication.MainApplication.Value;
                    if (application != null)
                    {
                        await application.Dispatcher.Invoke(async () =>
                        {
                            await presenter.SignInAsync(_clientApplication.Application);
                        });
                    }
                }
            }
            catch (Exception e)
            {
                log.Info(_n("signIn"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("signIn"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Mirror of signInAsync: signs out only when connected, on the UI thread, and is a silent
        /// no-op otherwise.
        /// </summary>
        public async Task signOutAsync(CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    var application = QualeRoApplication.MainApplication.Value;
                    if (application != null)
                    {
                        await application.Dispatcher.Invoke(async () =>
                        {
                            await presenter.SignOutAsync(_clientApplication.Application);
                        });
                    }
                }
            }
            catch (Exception e)
            {
                log.Info(_n("signOut"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("signOut"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Reads the value cached in Store; the try only converts failures in reaching
        /// Store.Instance into QualeRoError.
        /// </summary>
        public Task<string> getExternalIdAsync(CancellationToken cancellationToken)
        {
            try
            {
                return Task.FromResult(Store.Instance.ExternalId);
            }
            catch (Exception e)
            {
                log.Info(_n("getExternalId"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getExternalId"), ExtraInfo2 = e.Message };
            }
        }

        public Task<string> getEmailAsync(CancellationToken cancellationToken)
        {
            try
            {
                return Task.FromResult(Store.Instance.Email);
            }
            catch (Exception e)
            {
                log.Info(_n("getEmail"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getEmail"), ExtraInfo2 = e.Message };
            }
        }

        public Task<string> getNameAsync(CancellationToken cancellationToken)
        {
            try
            {
                return Task.FromResult(Store.Instance.Name);
            }
            catch (Exception e)
            {
                log.Info(_n("getName"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getName"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// View URLs are not provided; both view URL methods always return an empty string.
        /// </summary>
        public Task<string> getViewUrlAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(string.Empty);
        }

        public Task<string> getViewServiceUrlAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(string.Empty);
        }

        /// <summary>
        /// The current token is captured before renewal so that the session renewal below uses the
        /// pre-renewal value. A renewal failure that needs sign-in disconnects a still-connected
        /// presenter and clears the session first, so signInAsync, which acts only when
        /// disconnected, actually shows the dialog.
        /// </summary>
        public async Task<OAuth2Token> getOAuth2TokenAsync(CancellationToken cancellationToken)
        {
            var sessionId = Store.Instance.Token;

            (var renewed, var needsSignIn) = await IxritraIDUtil.RenewAccessTokenAsync(Store.Instance.Token);
            if (!renewed)
            {
                if (needsSignIn)
                {
                    var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                    if (presenter != null && presenter.IsConnected)
                    {
                        IxritraIDUtil.ClearSession();
                        presenter.Disconnect();
                    }
                    await signInAsync(cancellationToken);
                }
            }

            // This check sits outside the try, so its QualeRoError reaches the caller as is;
            // exceptions from the renewal calls above also propagate unwrapped.
            if (!await IxritraIDUtil.RenewSessionAsync(sessionId))
            {
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getOAuth2TokenAsync"), ExtraInfo2 = _n("RenewSessionAsync failed") };
            }

            try
            {
                // Built from Store.Instance.Token as it is now, after any renewal or re-sign-in,
                // not from the captured sessionId. Expiry is sent as DateTime ticks,
                // 100-nanosecond units counted from year 1.
                return new OAuth2Token
                {
                    AccessToken = Store.Instance.Token.AccesToken,
                    IdToken = Store.Instance.Token.IdToken,
                    Expiry = Store.Instance.Token.Expiry.Ticks,
                    ClientId = XIDClientFactory.ClientId
                };
            }
            catch (Exception e)
            {
                log.Info(_n("getOAuth2TokenAsync"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getOAuth2TokenAsync"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Not signed in yields an empty server list with an empty error rather than an exception;
        /// a reply with no servers yields a default CentralServers.
        /// </summary>
        public async Task<CentralServers> getCentralServersAsync(CancellationToken cancellationToken)
        {
            if (!await isSignedInAsync(cancellationToken))
            {
                return new CentralServers { Servers = new System.Collections.Generic.List<CentralServer>(), Error = "" };
            }
            try
            {
                var reply = await Client.GetCentralServersAsync(Store.Instance.Token);
                if (reply.Servers == null)
                {
                    return new CentralServers();
                }
                // Each server is mapped field by field: ids become Guid strings and valid_to
                // becomes UTC in the invariant sortable "s" pattern yyyy-MM-ddTHH:mm:ss. Features
                // and licences share the CentralFeature shape, with a null max_count mapped to 0.
                return new CentralServers
                {
                    Servers = reply.Servers?.Select(s => new CentralServer
                    {
                        Name = s.name,
                        Display_name = s.display_name,
                        Host = s.host,
                        Entitlement_id = s.entitlement_id.ToString(),
                        Instance_id = s.instance_id.ToString(),
                        Max_user_count = s.max_user_count,
                        Num_users = s.num_users,
                        Organization_name = s.organization_name,
                        Port = s.port,
                        Valid_to = s.valid_to.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture),
                        Licensed_features = s.licensed_features?.Select(f => new CentralFeature
                        {
                            Name = f.name,
                            Display_name = f.display_name,
                            Id = f.id.ToString(),
                            Max_count = f.max_count == null ? 0 : (int)f.max_count,
                        }).ToList(),
                        Licenses = s.licenses?.Select(f => new CentralFeature
                        {
                            Name = f.name,
                            Display_name = f.display_name,
                            Id = f.id.ToString(),
                            Max_count = f.max_count == null ? 0 : (int)f.max_count,
                        }).ToList(),
                    }).ToList(),
                    Error = reply.Error
                };
            }
            catch (Exception e)
            {
                log.Info(_n("getCentralServers"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getCentralServers"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Every string field starts empty and Terms_error false, so early returns hand back a
        /// complete object. Problems the user can act on come back in Client_error instead of as
        /// exceptions; only unexpected failures, including an entitlement id that is not a Guid,
        /// are thrown.
        /// </summary>
        public async Task<CentralAthorization> authorizeCentralInstanceAsync(string centralUrl, string entitlement_id, CancellationToken cancellationToken)
        {
            var auth = new CentralAthorization
            {
                Url = centralUrl,
                Base_path = "",
                Portal = "",
                Token = "",
                Client_error = "",
                Terms_error = false
            };

            if (!await isSignedInAsync(cancellationToken))
            {
                auth.Client_error = _("Cannot authorize Central instance if not signed in.");
                return auth;
            }

            try
            {
                // Attempt to negotiate authorization, including remedying or raising any client errors
                var result = await NegotiateCentralAuthorizationByUrl(centralUrl, entitlement_id);
                if (!string.IsNullOrEmpty(result.EntitlementError))
                {
                    // _f translates the interpolated message while keeping the URL and server
                    // error as inserted values.
                    auth.Client_error = _f($"Failed to authorize {centralUrl}.\n{result.EntitlementError}");
                    return auth;
                }

                // Set the authorization url
                auth.Url = result.Authorization.url;

                if (result.Authorization.features != null)
                {
                    // Check losing access to the server
                    if (result.Authorization.features.licence_token_enabled && string.IsNullOrEmpty(entitlement_id))
                    {
                        auth.Client_error = _("This client does not support this Central instance's version.");
                        return auth;
                    }

                    auth.Base_path = result.Authorization.features.base_path ?? "";
                    auth.Portal = result.Authorization.features.user_portal?.href ?? "";
                }

                // Copied even when a client error follows, so a caller may get both a token and an
                // error.
                auth.Token = result.Authorization.token;

                // Check for a client error now, and report for legacy clients
                if (result.Authorization.client_error != null)
                {
                    var message = result.Authorization.client_error.GetErrorMessage();
                    auth.Client_error = _f($"Failed to authorize {centralUrl}.\n{message}");
                    // Terms_error is found by a substring match on the server's message text, so
                    // it depends on that wording staying the same.
                    auth.Terms_error = message.Contains(_n("accept the Terms of Use before proceeding."));
                }
                return auth;
            }
            catch (Exception e)
            {
                log.Info(_n("authorizeCentralInstance"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("authorizeCentralInstance"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Pairs the server's authorization with the licence-token error text, which is empty when
        /// no token was requested or the request succeeded.
        /// </summary>
        private struct CentralAuthorizationNegotiatiationResult
        {
            public Garsavia.Central.Client.API.DataContracts.CentralAuthorization Authorization;
            public string EntitlementError;
        }

        /// <summary>
        /// Negotiates with the Central host using the id token, then, only when the server has
        /// licence tokens enabled and an entitlement id was given, swaps in a licence token from
        /// the identity service. An unparsable entitlement id throws ArgumentException; a token
        /// request error is returned in EntitlementError rather than thrown.
        /// </summary>
        private async Task<CentralAuthorizationNegotiatiationResult> NegotiateCentralAuthorizationByUrl(string centralUrl, string entitlement_id)
        {
            // Attempt to negotiate authorization, including remedying or raising any client errors
            var entitlement_error = "";
            // ConfigureAwait(false) lets the remaining steps run off the caller's synchronization
            // context; nothing below touches UI.
            var auth = await Garsavia.Central.Client.API.CentralAuthorizationUtils.NegotiateHostedAuthorization(centralUrl, Store.Instance.Token.IdToken).ConfigureAwait(false);
            if (auth.features != null && auth.features.licence_token_enabled && !string.IsNullOrEmpty(entitlement_id))
            {
                if (Guid.TryParse(entitlement_id, out var sid))
                {
                    var lireply = await Client.GetLicenseToken(Store.Instance.Token, sid, "CENTRAL_SERVER_INSTANCE_LOGIN_LI");
                    auth.token = lireply.Token;
                    entitlement_error = lireply.Error;
                }
                else
                {
                    throw new ArgumentException("Invalid Guid: " + entitlement_id, entitlement_id);
                }
            }
            return new CentralAuthorizationNegotiatiationResult { Authorization = auth, EntitlementError = entitlement_error };
        }

        /// <summary>
        /// Re-fetches the server list on every publish and hands it to CentralUtils to resolve the
        /// target instance. A null revision comes back as one with Id "-1"; errors are not wrapped
        /// here.
        /// </summary>
        public async Task<CentralRevision> publishCentralProjectAsync(string instanceUUID, string projectUUID, string projectName, CentralProjectMetadata metadata, string parentEventId, CancellationToken cancellationToken)
        {
            var reply = await Client.GetCentralServersAsync(Store.Instance.Token);
            var revision = await CentralUtils.CentralPublishEvent(_clientApplication, reply.Servers, instanceUUID, projectUUID, projectName, metadata, parentEventId, cancellationToken);
            if (revision == null)
            {
                revision = new CentralRevision();
                revision.Id = "-1";
            }
            return revision;
        }

        /// <summary>
        /// Errors are logged at Debug with message and stack, plus the inner exception if any, and
        /// then swallowed. Callers see a receipt with an empty revision and empty event id and path
        /// instead of an exception.
        /// </summary>
        public async Task<CentralDownloadReceipt> selectAndDownloadCentralProjectAsync(string instanceUUID, string projectUUID, CancellationToken cancellationToken)
        {
            try
            {
                var reply = await Client.GetCentralServersAsync(Store.Instance.Token);
                var result = CentralUtils.CentralDownload(_clientApplication, reply.Servers, instanceUUID, projectUUID);
                return new CentralDownloadReceipt
                {
                    Revision = result.revision ?? new CentralRevision(),
                    EventId = result.eventId,
                    Downloadpath = result.downloadPath
                };
            }
            catch (Exception e)
            {
                log.Debug("exception: " + e.Message);
                log.Debug("stack: " + e.StackTrace);
                if (e.InnerException != null)
                {
                    log.Debug("inner exception: " + e.InnerException.Message);
                    log.Debug("innex exception stack: " + e.InnerException.StackTrace);
                }
            }
            return new CentralDownloadReceipt
            {
                Revision = new CentralRevision(),
                EventId = "",
                Downloadpath = "",
            };
        }

        /// <summary>
        /// The server list is fetched before the Guid checks, so the network call is made even for
        /// invalid ids. Both ids must parse as Guids or ArgumentException is thrown; a null
        /// revision again becomes Id "-1".
        /// </summary>
        public async Task<CentralRevision> getCentralRevisionAsync(string instanceUUID, string projectUUID, int branchID, int revisionID, CancellationToken cancellationToken)
        {
            var reply = await Client.GetCentralServersAsync(Store.Instance.Token);

            // First check if instanceUUID is a valid Guid
            if (!Guid.TryParse(instanceUUID, out Guid validInstanceGuid))
            {
                throw new ArgumentException("Parameter 'instanceGuid' is not a valid Guid.", nameof(instanceUUID));
            }

            // Then check if projectUUID is a valid Guid
            if (!Guid.TryParse(projectUUID, out Guid validProjectGuid))
            {
                throw new ArgumentException("Parameter 'projectUUID' is not a valid Guid.", nameof(projectUUID));
            }

            // Convert to int? so revisionID can be a null value. <= 0 is equivalent to null value. 

            var revision = await CentralUtils.CentralGetRevisionEvent(_clientApplication, reply.Servers, validInstanceGuid, validProjectGuid, branchID, revisionID <= 0 ? (int?)null : revisionID);
            if (revision == null)
            {
                revision = new CentralRevision();
                revision.Id = "-1";
            }
            return revision;
        }

        /// <summary>
        /// Each call creates a fresh Guid-named folder under the project's publish cache, creates
        /// it if missing, and registers the folder name with CentralUtils before returning the
        /// path.
        /// </summary>
        public Task<string> getCentralPublishPathAsync(string projectUUID, CancellationToken cancellationToken)
        {
            var eventFolder = Guid.NewGuid().ToString();
            var downloadPath = GetPublishEventPath(projectUUID, eventFolder);
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }
            CentralUtils.SetPublishEventFolder(eventFolder);
            return Task.FromResult(downloadPath);
        }

        /// <summary>
        /// Combines the cache root, project id and event folder, then resolves both to full paths
        /// and requires the result to sit under the root, compared without regard to case. For
        /// example, root C:\cache and project id ..\other resolve to C:\other\&lt;guid&gt;, which
        /// fails the prefix C:\cache\ and throws; a rooted project id fails the same way because
        /// Path.Combine drops the root before it.
        /// </summary>
        private static string GetPublishEventPath(string projectUUID, string eventFolder)
        {
            var basePath = Store.Instance.PublishCachePath;
            var downloadPath = Path.Combine(basePath, projectUUID, eventFolder);
            // An empty root is treated as the current directory, and the trailing separator is
            // normalised to exactly one, so a sibling such as C:\cache2 cannot match the prefix
            // C:\cache\.
            var fullBase = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(downloadPath);
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Parameter 'projectUUID' is not a valid project folder name.", nameof(projectUUID));
            }
            // Returns the combined path rather than the resolved full path, so relative roots stay
            // relative.
            return downloadPath;
        }

        /// <summary>
        /// An empty or null path counts as not completed rather than as an error.
        /// </summary>
        public Task<bool> checkCentralDownloadCompletedAsync(string downloadPath, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(downloadPath)) return Task.FromResult(false);
            return Task.FromResult(CentralUtils.CheckDownloadCompleted(downloadPath));
        }

        /// <summary>
        /// Reports Unknown unless the stored upload for this server and event names the same
        /// project. Both ids are compared as parsed Guids, so a difference in case or braces still
        /// matches.
        /// </summary>
        public Task<CentralTransferStatus> checkCentralUploadCompleteAsync(string serverUUID, string projectUUID, int eventID, CancellationToken cancellationToken)
        {
            // An id that parses is rewritten in the Guid default form (lower case, hyphenated),
            // presumably matching how uploads are keyed; one that does not parse is used as given.
            if (Guid.TryParse(serverUUID, out var ServerGUID)) serverUUID = ServerGUID.ToString();
            var ProjectGUID = Guid.Empty;
            var TempGUID = Guid.Empty;
            var TransferStatus = new CentralTransferStatus { ServerUUID = serverUUID, EventId = eventID };

            var Result = CentralUtils.GetUploadStatus(serverUUID, eventID);
            // Any of an empty stored project id, an unparsable id on either side, or a mismatch
            // falls to Unknown; only a full match copies the stored status and error.
            if (string.IsNullOrEmpty(Result.Item1) || !Guid.TryParse(projectUUID, out ProjectGUID) || !Guid.TryParse(Result.Item1, out TempGUID) || ProjectGUID != TempGUID)
            {
                TransferStatus.Status = CentralTransferCompletionStatus.Unknown;
            }
            else
            {
                TransferStatus.Status = Result.Item2.Status;
                TransferStatus.Error = Result.Item2.Error;
            }
            return Task.FromResult(TransferStatus);
        }

        /// <summary>
        /// API keys are no longer issued: a signed-in caller triggers the presenter's unsupported
        /// message on the UI thread, and every successful path returns an empty string.
        /// </summary>
        public Task<string> getAPIKeyAsync(CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    var application = QualeRoApplication.MainApplication.Value;
                    if (application != null)
                    {
                        application.Dispatcher.Invoke(presenter.GarsaviaViewUnsupportedMessage);
                    }
                }
                return Task.FromResult(string.Empty);
            }
            catch (Exception e)
            {
                log.Info(_n("getAPIKey"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getAPIKey"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Returns 0 when connected. The not_signed_in error thrown otherwise is inside the try, so
        /// the catch below replaces it and callers receive reason "unexpected" with the inner
        /// message in ExtraInfo2.
        /// </summary>
        public Task<int> getAvailableTokensAsync(CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    return Task.FromResult(0);
                }
                else
                {
                    log.Info(_n("isSiteOnline - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("getAvailableTokens") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getAvailableTokens"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getAvailableTokens"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Checks in order: connected, non-empty service name, non-null parameters, valid parameter
        /// shape; then asks the identity service for a ticket. Each specific QualeRoError thrown
        /// inside is caught by the catch below and reissued as "unexpected", and ExtraInfo1 reads
        /// "getQuote" throughout.
        /// </summary>
        public async Task<Ticket> getTicketAsync(string serviceName, Dictionary<string, List<string>> dictionaryOfParameters, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    if (!string.IsNullOrEmpty(serviceName))
                    {
                        if (dictionaryOfParameters != null)
                        {
                            if (IsDictionaryOfParametersValid(dictionaryOfParameters))
                            {
                                var dictOfParams = ConvertDictionaryToXIDParameterValues(dictionaryOfParameters);
                                var ticket = await Client.GetTicketAsync(Store.Instance.Token, serviceName, dictOfParams);
                                if (ticket != null)
                                {
                                    // The service's Issued flag becomes Valid, so a ticket that
                                    // was refused still returns normally with its missing rights
                                    // filled in.
                                    return new Ticket { Valid = ticket.Issued, Identifier = ticket.Identifier, MissingRights = ticket.MissingRights, MissingRightsMessage = ticket.MissingRightsMessage };
                                }
                                else
                                {
                                    log.Info(_n("getTicket - failed"));
                                    throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("getTicket") };
                                }
                            }
                            else
                            {
                                log.Info(_n("getTicket - invalid dictionary of parmaeters"));
                                throw new QualeRoError { InvariantReason = _n("invalid_dictionary_of_parameters"), ExtraInfo1 = _n("getQuote") };
                            }
                        }
                        else
                        {
                            log.Info(_n("getTicket - null dictionary of parmaeters"));
                            throw new QualeRoError { InvariantReason = _n("null_dictionary_of_parameters"), ExtraInfo1 = _n("getQuote") };
                        }
                    }
                    else
                    {
                        log.Info(_n("getTicket - null service name"));
                        throw new QualeRoError { InvariantReason = _n("null_service_name"), ExtraInfo1 = _n("getQuote") };
                    }
                }
                else
                {
                    log.Info(_n("getTicket - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("getQuote") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getTicket"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getQuote"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Each right maps to the time until its expiry in years: total days divided by 365, so an
        /// expiry 730 days ahead gives 2.0 and a past expiry gives a negative number. A null reply
        /// gives an empty dictionary; a repeated right name would make Add throw, reported as
        /// "failed".
        /// </summary>
        public async Task<Rights> getRightsAsync(string productName, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    var rights = new Rights();
                    rights.ListOfRightsAndDaysLeft = new Dictionary<string, double>();
                    var rightsInfo = await Client.GetRightsAndExpiryAsync(Store.Instance.Token, productName);
                    if(rightsInfo == null)
                    {
                        return rights;
                    }
                    foreach(var right in rightsInfo.RightsAndExpiryDate)
                    {
                        rights.ListOfRightsAndDaysLeft.Add(right.Key, (right.Value - DateTime.UtcNow).TotalDays / 365);
                    }

                    return rights;
                }
                else
                {
                    log.Info(_n("getRights - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("getEntitlementPools") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getRights"), e);
                throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("getRights"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Delegates to EntitlementManager, which may show pool selection when
        /// alwaysShowPoolSelection is set. A non-null result records the product and version as
        /// acquired by this client's process id, so later releases by pid include it.
        /// </summary>
        public async Task<Entitlement> getEntitlementAsync(string productName, string version, bool alwaysShowPoolSelection, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    var entitlement = await EntitlementManager.Instance.Get(productName, version, alwaysShowPoolSelection);
                    if (entitlement != null)
                    {
                        ActiveApplicationsManager.RegisterLicenseAcquire(
                            new Dictionary<string, string>() { { productName, version } },
                            _clientApplication.Pid);
                    }

                    return entitlement;
                }
                else
                {
                    log.Info(_n("getEntitlement - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("getEntitlementPools") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getEntitlement"), e);
                throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("getEntitlement"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// No sign-in check: the entitlement is resolved from the file name alone.
        /// </summary>
        public Task<Entitlement> getEntitlementForScriptInstallAsync(string filename, CancellationToken cancellationToken)
        {
            try
            {
                var entitlement = EntitlementManager.Instance.Get(filename);
                return Task.FromResult(entitlement);
            }
            catch (Exception e)
            {
                log.Info(_n("getEntitlementForScriptInstall"), e);
                throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("getEntitlementForScriptInstall"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Uses a short-lived client from XIDClientFactory instead of the injected one, disposed
        /// after the call. A null subscription list would throw inside the try and surface as a
        /// "failed" QualeRoError.
        /// </summary>
        public async Task<List<License>> getLicensesAsync(List<string> productNames, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    using (var client = XIDClientFactory.MakeClient())
                    {
                        var subscriptionsGet = await client.SubscriptionListAsync(Store.Instance.Token, productNames);
                        // Support and upgrade dates use the maintenance expiry, falling back to
                        // the plain expiry. When both are null, IsSupported is false and
                        // UpgradeDate is null. Any subscription type other than Consumable maps to
                        // Permanent, and every licence reports NoPool.
                        return subscriptionsGet.Subscriptions.Select(x =>
                            new License
                            {
                                ExpiryDate = x.Expiry?.ToString("s"),
                                IsSupported = (x.MaintenanceExpiry ?? x.Expiry) > DateTime.UtcNow,
                                Name = x.Name,
                                Pool = PoolType.NoPool,
                                Type = x.Type == Ixritra.Id.Client.API.SubscriptionType.Consumable ? LicenseType.Consumable : LicenseType.Permanent,
                                ProductName = x.ProductName,
                                Rights = x.Rights,
                                Serial = x.Id,
                                UpgradeDate = (x.MaintenanceExpiry ?? x.Expiry)?.ToString("s")
                            }
                        ).ToList();
                    }
                }
                else
                {
                    log.Info(_n("getLicensesAsync - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("getLicensesAsync") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getLicensesAsync"), e);
                throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("getLicensesAsync"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Acquires through EntitlementManager and registers the whole request against this
        /// client's pid only when at least one licence came back; an empty result registers
        /// nothing.
        /// </summary>
        public async Task<List<LicenseCheckout>> acquireLicensesAsync(Dictionary<string, string> products, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    var licenses = await EntitlementManager.Instance.Get(products, true);
                    if (licenses.Any())
                    {
                        ActiveApplicationsManager.RegisterLicenseAcquire(products, _clientApplication.Pid);
                    }
                    return licenses;
                }
                else
                {
                    log.Info(_n("acquireLicensesAsync - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("acquireLicensesAsync") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("acquireLicensesAsync"), e);
                throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("acquireLicensesAsync"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Releases whatever was registered for these products under this client's process id; no
        /// sign-in check, since release is local bookkeeping in ActiveApplicationsManager.
        /// </summary>
        public async Task<bool> releaseLicensesAsync(Dictionary<string, string> products, CancellationToken cancellationToken)
        {
            try
            {
                return await ActiveApplicationsManager.ReleaseLicensesWithPidAsync(products, _clientApplication.Pid);
            }
            catch (Exception e)
            {
                log.Info(_n("releaseLicensesAsync"), e);
                throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("releaseLicensesAsync"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Groups applications by pid and releases each group's products under that pid. The
        /// non-short-circuit &amp; means every group is still released after one fails, and the
        /// result is true only if all succeeded. For example, pids 10, 10 and 20 make two release
        /// calls; an empty list returns true. Exceptions are not caught here.
        /// </summary>
        internal async Task<bool> releaseLicensesAsync(List<ComplianceApplication> applications, CancellationToken cancellationToken)
        {
            var grouped_applications = applications
                .GroupBy(x => x.Pid)
                .ToDictionary(x => x.Key, grp => grp.ToList());

            var ret = true;
            foreach (var item in grouped_applications)
            {
                var products = EntitlementManager.Instance.GetProducts(item.Value);
                ret = ret & await ActiveApplicationsManager.ReleaseLicensesWithPidAsync(products, item.Key);
            }

            return ret;
        }

        /// <summary>
        /// Looks up the licence ids held for the given products, then asks EntitlementManager to
        /// release those in-use licences.
        /// </summary>
        public async Task<bool> checkinLicensesAsync(Dictionary<string, string> products, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    var subscriptionIds = await EntitlementManager.Instance.GetLicenseIds(products);
                    return await EntitlementManager.Instance.ReleaseLicensesInUse(subscriptionIds);
                }
                else
                {
                    log.Info(_n("checkinLicensesAsync - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("checkinLicensesAsync") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("checkinLicensesAsync"), e);
                throw new QualeRoError { InvariantReason = _n("failed"), ExtraInfo1 = _n("checkinLicensesAsync"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Returns 0 when the service says a ticket can be issued for these parameters and 1 when
        /// it cannot. Validation matches getTicketAsync, and ExtraInfo1 reads
        /// "acceptQuoteAndGetTicketId" throughout.
        /// </summary>
        public async Task<int> getQuoteCostAsync(string serviceName, Dictionary<string, List<string>> dictionaryOfParameters, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    if (!string.IsNullOrEmpty(serviceName))
                    {
                        if (dictionaryOfParameters != null)
                        {
                            if (IsDictionaryOfParametersValid(dictionaryOfParameters))
                            {
                                var dictOfParams = ConvertDictionaryToXIDParameterValues(dictionaryOfParameters);
                                var quote = await Client.CanIssueTicketAsync(Store.Instance.Token, serviceName, dictOfParams);
                                if (quote)
                                {
                                    return 0;
                                }
                                else
                                {
                                    return 1;
                                }
                            }
                            else
                            {
                                log.Info(_n("getQuoteCost - invalid dictionary"));
                                throw new QualeRoError { InvariantReason = _n("invalid_dictionary_of_parameters"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                            }
                        }
                        else
                        {
                            log.Info(_n("getQuoteCost - null dictionary parameter"));
                            throw new QualeRoError { InvariantReason = _n("null_dictionary_of_parameters"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                        }
                    }
                    else
                    {
                        log.Info(_n("getQuoteCost - null service name"));
                        throw new QualeRoError { InvariantReason = _n("null_service_name"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                    }
                }
                else
                {
                    log.Info(_n("getQuoteCost - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getQuoteCost"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Same checks as getTicketAsync. An issued ticket is turned into an int by
        /// ConvertTicketToInt; a refused ticket and a null reply each throw their own reason, which
        /// the catch below then reissues as "unexpected".
        /// </summary>
        public async Task<int> acceptQuoteAndGetTicketIdAsync(string serviceName, Dictionary<string, List<string>> dictionaryOfParameters, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    if (!string.IsNullOrEmpty(serviceName))
                    {
                        if (dictionaryOfParameters != null)
                        {
                            if (IsDictionaryOfParametersValid(dictionaryOfParameters))
                            {
                                var dictOfParams = ConvertDictionaryToXIDParameterValues(dictionaryOfParameters);
                                var ticket = await Client.GetTicketAsync(Store.Instance.Token, serviceName, dictOfParams);
                                if (ticket != null)
                                {
                                    if (ticket.Issued)
                                    {
                                        return ConvertTicketToInt(ticket.Identifier);
                                    }
                                    else
                                    {
                                        log.Info(_n("acceptQuoteAndGetTicketId - quote was not expected"));
                                        throw new QualeRoError { InvariantReason = _n("quote_was_not_excepted"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                                    }
                                }
                                else
                                {
                                    log.Info(_n("acceptQuoteAndGetTicketId - more than 1 quote"));
                                    throw new QualeRoError { InvariantReason = _n("more_than_1_quote_found"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                                }
                            }
                            else
                            {
                                log.Info(_n("acceptQuoteAndGetTicketId - invalid dictionary parameters"));
                                throw new QualeRoError { InvariantReason = _n("invalid_dictionary_of_parameters"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                            }
                        }
                        else
                        {
                            log.Info(_n("acceptQuoteAndGetTicketId - null dictionary parameters"));
                            throw new QualeRoError { InvariantReason = _n("null_dictionary_of_parameters"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                        }
                    }
                    else
                    {
                        log.Info(_n("acceptQuoteAndGetTicketId - null service name"));
                        throw new QualeRoError { InvariantReason = _n("null_service_name"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                    }
                }
                else
                {
                    log.Info(_n("acceptQuoteAndGetTicketId - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("acceptQuoteAndGetTicketId"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("acceptQuoteAndGetTicketId"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Takes the part after the first ':' as hexadecimal and returns its bitwise complement.
        /// For example, "T:1A" parses to 26 and returns ~26 = -27. A second part that does not
        /// parse gives -1; a string with no ':' throws an index error, which the caller's catch
        /// reports as "unexpected".
        /// </summary>
        private int ConvertTicketToInt(string ticket)
        {
            if (!int.TryParse(ticket.Split(new char[] { ':' })[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var intTicket))
            {
                return -1;
            }
            intTicket = ~intTicket;
            return intTicket;
        }

        /// <summary>
        /// Each key must be non-empty and each value list must hold exactly two entries; an empty
        /// dictionary is valid. A null value list throws here, and the caller reports it as
        /// "unexpected".
        /// </summary>
        private bool IsDictionaryOfParametersValid(Dictionary<string, List<string>> dictionaryOfParameters)
        {
            foreach (var param in dictionaryOfParameters)
            {
                if (string.IsNullOrEmpty(param.Key) || param.Value.Count != 2)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the first entry of each two-entry list is sent to the identity service; the second
        /// entry is checked for but never used.
        /// </summary>
        private Dictionary<string, string> ConvertDictionaryToXIDParameterValues(Dictionary<string, List<string>> dictionaryOfParameters)
        {
            var dictOfParams = new Dictionary<string, string>();
            foreach (var param in dictionaryOfParameters)
            {
                dictOfParams.Add(param.Key, param.Value[0]);
            }
            return dictOfParams;
        }

        /// <summary>
        /// Clamps the larger side to 3200 pixels and scales the other side from the original size,
        /// rounding up. For example, 6400x3200 gives 3200x1600, and 1000x8000 gives 400x3200. When
        /// both sides exceed the limit the second step wins: 6400x12800 becomes 3200x6400 then
        /// 1600x3200.
        /// </summary>
        public async Task<byte[]> renderServerImageAsync(string type, string url, string layerId, double minx, double miny, double maxx, double maxy, string coordSystem, string imageType, int width, int height, CancellationToken cancellationToken)
        {
            var max = 3200;

            var outputWidth = width;
            var outputHeight = height;

            try
            {
                if (outputWidth > max)
                {
                    outputWidth = max;
                    outputHeight = (int)Math.Ceiling((double)height / (((double)width) / ((double)max)));
                };

                if (outputHeight > max)
                {
                    outputHeight = max;
                    outputWidth = (int)Math.Ceiling((double)width / (((double)height) / ((double)max)));
                };

                // Only the "bing" type is rendered, and only when signed in; any other type, or no
                // sign-in, falls through to an empty byte array rather than an error.
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    if (string.Equals(type, _n("bing"), StringComparison.InvariantCultureIgnoreCase))
                    {
                        // A new BingService is made per request for the given layer, sharing the
                        // memory cache and identity client.
                        var bing = new BingService(_memCacher, layerId, Client);
                        return await bing.RenderServerImage(minx, miny, maxx, maxy, imageType, outputWidth, outputHeight);
                    }
                }
                else
                {
                    log.Info(_n("renderServerImage - not signed in"));
                }
            }
            catch (Exception e)
            {
                log.Info(_n("renderServerImage"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("renderServerImage"), ExtraInfo2 = e.Message };
            }

            return new byte[] { };
        }

        /// <summary>
        /// Builds the profile link on the portal root; throws when not signed in.
        /// </summary>
        public Task<string> getProfileUrlAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(getUrlWithSignInRedirect(_n("profile"), _n("getProfileUrl"), cancellationToken));
        }

        /// <summary>
        /// Appends the redirect segment directly to MyIxritraUrl with no separator added, so the
        /// root is expected to end with '/'. The not_signed_in error is caught by its own catch and
        /// reissued as "unexpected", with method carried in ExtraInfo1 so callers can tell the two
        /// URL methods apart.
        /// </summary>
        private static string getUrlWithSignInRedirect(string redirectUrl, string method, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    return $"{XIDClientFactory.MyIxritraUrl}{redirectUrl}";
                }
                else
                {
                    log.Info(string.Format(_n("{0} - not signed in"), method));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = method };
                }
            }
            catch (Exception e)
            {
                log.Info(method, e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = method, ExtraInfo2 = e.Message };
            }
        }

        public Task<string> getSubscriptionsUrlAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(getUrlWithSignInRedirect(_n("subscriptions"), _n("getSubscriptionsUrl"), cancellationToken));
        }

        /// <summary>
        /// Opens the URL via Navigate, which may rewrite it onto the configured portal root;
        /// nothing here authenticates, and failures become QualeRoError.
        /// </summary>
        public Task authenticateAndNavigateAsync(string url, CancellationToken cancellationToken)
        {
            try
            {
                Navigate(url);
            }
            catch (Exception e)
            {
                log.Info(_n("authenticateAndNavigate"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("authenticateAndNavigate"), ExtraInfo2 = e.Message };
            }
            return Task.CompletedTask;
        }

        private static string CombineHostAndUriSegments(string host, Uri uri)
        {
            if (uri.AbsolutePath.StartsWith("/"))
            {
                return host.TrimEnd('/') + string.Join("", uri.Segments);
            }
            return host.EndsWith("/") ? host + string.Join("", uri.Segments) : host + "/" + string.Join("", uri.Segments);
        }

        /// <summary>
        /// The URL must be absolute or new Uri throws. A host equal to the fixed portal host name,
        /// compared without case, is moved onto MyGarsaviaUrl keeping only the path; other hosts
        /// open unchanged.
        /// </summary>
        internal static void Navigate(string url)
        {
            var uri = new Uri(url);
            if (uri.Host.Equals(_n("my.portal.example"), StringComparison.InvariantCultureIgnoreCase))
            {
                url = CombineHostAndUriSegments(XIDClientFactory.MyGarsaviaUrl, uri);
            }
            OpenUri.Navigate(url);
        }

        /// <summary>
        /// The rights value is appended to the query as given. Error payloads name
        /// "getAvailableTokens" rather than this method, and the not_signed_in error becomes
        /// "unexpected" through the catch.
        /// </summary>
        public Task<string> getPurchaseUrlAsync(string rights, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    return Task.FromResult(_n(XIDClientFactory.MyIxritraUrl + "/purchase?r=" + rights));
                }
                else
                {
                    log.Info(_n("getPurchaseUrl - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("getAvailableTokens") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getPurchaseUrl"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getAvailableTokens"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Returns the identity service's reply for registering this product and computer as the
        /// current instance; requires a connected presenter.
        /// </summary>
        public async Task<string> registerAsCurrentAsync(string productCode, string computerId, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    return await Client.RegisterAsCurrentInstanceAsync(Store.Instance.Token, productCode, computerId);
                }
                else
                {
                    log.Info(_n("registerAsCurrent - not signed in"));
                    throw new QualeRoError { InvariantReason = _n("not_signed_in"), ExtraInfo1 = _n("registerAsCurrent") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("registerAsCurrent"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("registerAsCurrent"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Unlike registerAsCurrentAsync, a caller that is not signed in gets false rather than an
        /// error.
        /// </summary>
        public async Task<bool> checkIfStillCurrentAsync(string productCode, string computerId, string sessionId, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (presenter != null && presenter.IsConnected)
                {
                    return await Client.CheckIfStillCurrentAsync(Store.Instance.Token, productCode, computerId, sessionId);
                }
            }
            catch (Exception e)
            {
                log.Info(_n("checkIfStillCurrent"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("checkIfStillCurrent"), ExtraInfo2 = e.Message };
            }
            return false;
        }

        /// <summary>
        /// Events missing a class or type are dropped silently. The "Location" entry, if present,
        /// is moved out of the parameters into the event location; this removal changes the
        /// caller's dictionary. Every failure is logged and swallowed, so logging never fails the
        /// caller.
        /// </summary>
        public Task logActivityAsync(string eventClass, string eventType, string eventName, string version, Dictionary<string, string> parameters, List<string> filenames, CancellationToken cancellationToken)
        {
            try
            {
                if (string.IsNullOrEmpty(eventClass)
                    || string.IsNullOrEmpty(eventType))
                {
                    return Task.CompletedTask;
                }

                if (parameters == null)
                {
                    parameters = new Dictionary<string, string>();
                }

                var eventLocation = string.Empty;
                if (parameters.ContainsKey(locationKey))
                {
                    eventLocation = parameters[locationKey];
                    parameters.Remove(locationKey);
                }

                // Queues one occurrence; sending is left to ActivityLogger.
                ActivityLogger.AddActivtyToQueue(eventClass, eventType, eventName, eventLocation, 1, parameters);
            }
            catch (Exception e)
            {
                log.Info(_n("logActivity"), e);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Key whose value becomes the event location rather than an ordinary parameter.
        /// </summary>
        private static string locationKey = _n("Location");

        /// <summary>
        /// Rate-limits application pings to one per product code per 24 hours. A ping less than a
        /// day after the last recorded one returns without logging. Failures are logged and
        /// swallowed.
        /// </summary>
        public Task logApplicationIsAliveAsync(string productCode, Dictionary<string, string> parameters, CancellationToken cancellationToken)
        {
            try
            {
                // Locking the record dictionary makes the check, the timestamp update, the save
                // and the queueing one step, so concurrent pings for the same product cannot both
                // pass the 24-hour test.
                lock (Store.Instance.ApplicationIsAliveRecord)
                {
                    if (Store.Instance.ApplicationIsAliveRecord.ContainsKey(productCode))
                    {
                        // Only allow 1 ping per day
                        if (Store.Instance.ApplicationIsAliveRecord[productCode] > DateTime.UtcNow.AddDays(-1))
                        {
                            return Task.CompletedTask;
                        }

                        // The timestamp is refreshed before Store.Save, so the new time is
                        // persisted and survives a restart.
                        Store.Instance.ApplicationIsAliveRecord[productCode] = DateTime.UtcNow;
                    }
                    else
                    {
                        Store.Instance.ApplicationIsAliveRecord.Add(productCode, DateTime.UtcNow);
                    }

                    Store.Save();

                    ActivityLogger.AddActivtyToQueue(_n("Metric"), _n("Application"), _n("Ping"), string.Empty, 1, parameters);
                }
            }
            catch (Exception e)
            {
                log.Info(_n("logApplicationIsAlive"), e);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Decides whether an external program may use the API. A trusted signed distribution DLL
        /// with a trusted host, or with a recognised MapInfo or ArcGIS plugin, is allowed without
        /// sign-in. Otherwise the user must be signed in, the startup is logged, and a cached hash
        /// match or an online check decides. Blank inputs throw null_parameters, which the catch
        /// reissues as "unexpected".
        /// </summary>
        public async Task<RunPermission> getExternalAppRunPermissionAsync(string progID, string appExeFile, string geoDistDll, CancellationToken cancellationToken)
        {
            try
            {
                // Parsed before the blank-input check, so its constructor sees the raw value even
                // when the request is then rejected.
                var geoProgIDInfo = new CreateGEOProgIDInfo(progID);

                if (!string.IsNullOrWhiteSpace(progID)
                    && !string.IsNullOrWhiteSpace(appExeFile)
                    && !string.IsNullOrWhiteSpace(geoDistDll))
                {
                    var geoDistDllTrustInfo = new PEBinaryTrustInformation(geoDistDll);
                    var appExeTrustInfo = new PEBinaryTrustInformation(appExeFile);

                    // Developer from Ixritra or Garsavia and trusted code signing
                    if (geoDistDllTrustInfo.IsIxritraOrGarsaviaSignedAndTrusted
                        && (appExeTrustInfo.IsIxritraOrGarsaviaSignedAndTrusted || IsFromMapInfoPlugin(geoProgIDInfo, appExeTrustInfo) || IsFromTFAOrArcPlugin(geoProgIDInfo, appExeTrustInfo)))
                    {
                        return new RunPermission { IsAllowed = true, RefusalReason = "" };
                    }

                    // Force applications to be Signed in and licensed eventually
                    if (!await forceSignInAsync(cancellationToken))
                    {
                        // The refusal is returned as data, not thrown, so the caller can show
                        // RefusalReason.
                        return new RunPermission { IsAllowed = false, RefusalReason = _("GX API initialization failed. Not signed in with Garsavia Connector.") };
                    }

                    // Log 3rd party running
                    LogExternalApplicationStartup(geoProgIDInfo, appExeTrustInfo, geoDistDllTrustInfo);

                    // Locally verify hashes match for exe and geodist
                    if (IsApplicationAlreadyAuthorized(geoProgIDInfo, appExeTrustInfo, geoDistDllTrustInfo))
                    {
                        // A cached match skips the network; RefusalReason is left unset here.
                        return new RunPermission { IsAllowed = true };
                    }

                    // Online - Verify exe valid, Ixritra or From Windows or owned by licenses and check CompanyID/CompanyKey
                    var response = await AuthorizeApplicationAsync(geoProgIDInfo, appExeTrustInfo, geoDistDllTrustInfo, cancellationToken);
                    return new RunPermission { IsAllowed = response.IsAllowed, RefusalReason = response.Message };
                }
                else
                {
                    log.Info(_n("getExternalAppRunPermission - null parameters"));
                    throw new QualeRoError { InvariantReason = _n("null_parameters"), ExtraInfo1 = _n("getExternalAppRunPermission") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("getExternalAppRunPermission"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getExternalAppRunPermission"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Accepts a host whose product name starts with "MapInfo" when the Application field
        /// equals "MapInfoDAP" followed by a key computed from the local date. Yesterday's key is
        /// accepted as well, so a value made just before midnight still matches for a day.
        /// </summary>
        private bool IsFromMapInfoPlugin(CreateGEOProgIDInfo geoProgIDInfo, PEBinaryTrustInformation appExeTrustInfo)
        {
            // Allow MapInfo Ixritra plugin DAP apps
            var today = DateTime.Now;
            var key = ((today.Day * 0x1000000) + 0x790000 + (today.Day / 2.0 * 0x100) + today.Day + today.Year).ToString()
                + ((today.Day * 0x1000000) + (today.Day * 2 * 0x10000) + 0xF500 + today.Month * (today.Day * 3)).ToString();

            // Derived with the same expression as the key above, applied to the previous calendar
            // day.
            today = today - TimeSpan.FromDays(1);
            var yesterdaykey = ((today.Day * 0x1000000) + 0x790000 + (today.Day / 2.0 * 0x100) + today.Day + today.Year).ToString()
                + ((today.Day * 0x1000000) + (today.Day * 2 * 0x10000) + 0xF500 + today.Month * (today.Day * 3)).ToString();

            return appExeTrustInfo.ProductName.StartsWith(_n("MapInfo"), StringComparison.InvariantCultureIgnoreCase)
                && (geoProgIDInfo.Application == "MapInfoDAP" + key || geoProgIDInfo.Application == "MapInfoDAP" + yesterdaykey);
        }

        /// <summary>
        /// Both named ArcGIS plugin applications are accepted only when the host executable is also
        /// ESRI-signed and trusted.
        /// </summary>
        private static bool IsFromTFAOrArcPlugin(CreateGEOProgIDInfo geoProgIDInfo, PEBinaryTrustInformation appExeTrustInfo)
        {
            // Allow the ArcGIS plugins when the host executable is signed by ESRI
            return (geoProgIDInfo.Application == _n("Ixritra Target for ArcGIS") || geoProgIDInfo.Application == _n("Ixritra Plugin for ArcGIS"))
                && appExeTrustInfo.IsESRISignedAndTrusted;
        }

        /// <summary>
        /// An empty hash for either binary always misses, which sends the request to the online
        /// check. Otherwise a cached entry must match all four program-id fields and both SHA-256
        /// hashes exactly; the stored timestamp is not consulted.
        /// </summary>
        private bool IsApplicationAlreadyAuthorized(CreateGEOProgIDInfo geoProgIDInfo, PEBinaryTrustInformation appExeTrustInfo, PEBinaryTrustInformation geoDistDllTrustInfo)
        {
            if (string.IsNullOrWhiteSpace(appExeTrustInfo.SHA256Hash) || string.IsNullOrWhiteSpace(geoDistDllTrustInfo.SHA256Hash))
            {
                return false;
            }

            foreach (var external in Store.Instance.AllowedExternalApps)
            {
                if (external.Key.ProgCompanyID == geoProgIDInfo.CompanyID
                    && external.Key.ProgCompanyKey == geoProgIDInfo.CompanyKey
                    && external.Key.ProgApplication == geoProgIDInfo.Application
                    && external.Key.ProgVersion == geoProgIDInfo.Version
                    && external.Key.ApplicationExeSHA256 == appExeTrustInfo.SHA256Hash
                    && external.Key.GeodistSHA256 == geoDistDllTrustInfo.SHA256Hash)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// While offline the application is allowed outright. Online, the service decides, and an
        /// allowed answer is cached with its program-id fields, both hashes and the UTC time, then
        /// persisted, so the next start with identical binaries matches locally.
        /// </summary>
        private async Task<AuthorizationResponse> AuthorizeApplicationAsync(CreateGEOProgIDInfo geoProgIDInfo, PEBinaryTrustInformation appExeTrustInfo, PEBinaryTrustInformation geoDistDllTrustInfo, CancellationToken cancellationToken)
        {
            // Allow offline signin for these apps
            if (!await isSiteOnlineAsync(cancellationToken))
            {
                return new AuthorizationResponse { IsAllowed = true, Message = string.Empty };
            }

            var result = await Client.IsExternalApplicationAllowedAsync(Store.Instance.Token, geoProgIDInfo, appExeTrustInfo, geoDistDllTrustInfo);

            // Store allowed ones
            if (result.IsAllowed)
            {
                Store.Instance.AllowedExternalApps.Add(
                    new KeyValuePair<ExternalAppInformation, DateTime>(
                        new ExternalAppInformation
                        {
                            ProgApplication = geoProgIDInfo.Application,
                            ProgCompanyID = geoProgIDInfo.CompanyID,
                            ProgCompanyKey = geoProgIDInfo.CompanyKey,
                            ProgVersion = geoProgIDInfo.Version,
                            ApplicationExeSHA256 = appExeTrustInfo.SHA256Hash,
                            GeodistSHA256 = geoDistDllTrustInfo.SHA256Hash
                        },
                        DateTime.UtcNow
                    )
                );

                Store.Save();
            }

            return result;
        }

        /// <summary>
        /// Records the four program-id fields plus file name, version and company of both binaries;
        /// the "App" and "Geodist" prefixes keep the six file keys distinct, so Dictionary.Add
        /// cannot collide.
        /// </summary>
        private void LogExternalApplicationStartup(CreateGEOProgIDInfo geoProgIDInfo, PEBinaryTrustInformation appExeTrustInfo, PEBinaryTrustInformation geoDistDllTrustInfo)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add(_n("CompanyID"), geoProgIDInfo.CompanyID);
            parameters.Add(_n("CompanyKey"), geoProgIDInfo.CompanyKey);
            parameters.Add(_n("Application"), geoProgIDInfo.Application);
            parameters.Add(_n("Version"), geoProgIDInfo.Version);

            AddPETrustInformationToDictionary(parameters, appExeTrustInfo, _n("App"));
            AddPETrustInformationToDictionary(parameters, geoDistDllTrustInfo, _n("Geodist"));

            ActivityLogger.AddActivtyToQueue(_n("External"), _n("Application"), _n("Startup"), _n("GXAPI"), 1, parameters);
        }

        private void AddPETrustInformationToDictionary(Dictionary<string, string> parameters, PEBinaryTrustInformation trustInfo, string prefix)
        {
            parameters.Add(string.Format(_n("{0}_FileName"), prefix), trustInfo.FileName);
            parameters.Add(string.Format(_n("{0}_FileVersion"), prefix), trustInfo.FileVersion);
            parameters.Add(string.Format(_n("{0}_CompanyName"), prefix), trustInfo.CompanyName);
        }

        /// <summary>
        /// Both install code and version are required or null_parameters is thrown, which the catch
        /// reissues as "unexpected". Not being signed in only logs at Debug and returns.
        /// </summary>
        public async Task checkForSoftwareUpdatesAsync(string installCode, string version, bool silent, CancellationToken cancellationToken)
        {
            try
            {
                if (!string.IsNullOrEmpty(installCode) && !string.IsNullOrEmpty(version))
                {
                    var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                    if (presenter != null && presenter.IsConnected)
                    {
                        var application = QualeRoApplication.MainApplication.Value;
                        if (application != null)
                        {
                            // The async lambda becomes an Action, so the awaited dispatcher
                            // operation finishes as soon as the lambda reaches its first pending
                            // await; the update check then carries on after this method has
                            // returned.
                            await application.Dispatcher.BeginInvoke(new Action(async () => await presenter.CheckForSoftwareUpdatesAsync(installCode, version, silent)));
                        }
                    }
                    else
                    {
                        log.Debug(_n("checkForSoftwareUpdates - not signed in"));
                    }
                }
                else
                {
                    log.Info(_n("checkForSoftwareUpdates - null parameters"));
                    throw new QualeRoError { InvariantReason = _n("null_parameters"), ExtraInfo1 = _n("checkForSoftwareUpdates") };
                }
            }
            catch (Exception e)
            {
                log.Info(_n("checkForSoftwareUpdates"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("checkForSoftwareUpdates"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Single-application form; wraps its arguments in a one-item list for
        /// openComplianceExAsync.
        /// </summary>
        public Task openComplianceAsync(string applicationName, string applicationVersion, int pid, Dictionary<string, string> parameters, CancellationToken cancellationToken)
        {
            return openComplianceExAsync(
                new List<ComplianceApplication>()
                {
                    new ComplianceApplication()
                    {
                        ApplicationName = applicationName,
                        ApplicationVersion = applicationVersion,
                        Pid = pid
                    }
                }, parameters, cancellationToken);
        }

        /// <summary>
        /// Runs only for a connected presenter and not when signed in by file. Online, it sends a
        /// compliance-open with the licence ids per application; any failure there is logged and
        /// leaves the sent flag false. The applications are then stored locally with that flag
        /// whether or not the send worked, so a later close can tell sent from unsent entries.
        /// </summary>
        public async Task openComplianceExAsync(List<ComplianceApplication> applications, Dictionary<string, string> parameters, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (!Store.IsSignedInByFile && presenter != null && presenter.IsConnected)
                {
                    // Opportunity to send compliance event now to xid service
                    bool bSentComplianceOpen = false;
                    if (await isSiteOnlineAsync(cancellationToken))
                    {
                        try
                        {
                            // ToDictionary keys by application name, so two applications with the
                            // same name throw here. The lookup below also throws for a name with
                            // no ids; both land in the inner catch, and the entry is stored as not
                            // sent.
                            var subscriptionIds = await EntitlementManager.Instance.GetLicenseIdsByApplicationName(applications.ToDictionary(x => x.ApplicationName, x => x.ApplicationVersion));

                            await Client.ComplianceOpenAsync(
                                Store.Instance.Token,
                                MachineIdentification.SingleIdentifierAsBase64(),
                                Environment.MachineName,
                                applications.Select(x => Tuple.Create(x.ApplicationName, x.ApplicationVersion, x.Pid, subscriptionIds[x.ApplicationName])).ToList(),
                                parameters);
                            bSentComplianceOpen = true;
                        }
                        catch (Exception exCO)
                        {
                            log.Info(_n("Failed to send compliance open to xid service"), exCO);
                        }
                    }

                    var count_string = applications.Select(x => string.Format("{0} {1} ({2})", x.Pid, x.ApplicationName, x.ApplicationVersion));
                    log.Info(string.Format("Add Compliance Entry - {0} {1}", Newtonsoft.Json.JsonConvert.SerializeObject(count_string), bSentComplianceOpen));
                    // Save the application pids for later check in
                    ComplianceStore.Add(
                        applications,
                        parameters,
                        bSentComplianceOpen);
                }
            }
            catch(Exception e)
            {
                log.Info(_n("openComplianceExAsync"), e);
            }
        }

        /// <summary>
        /// Single-application form; no version is supplied, so the logged entry shows an empty
        /// version.
        /// </summary>
        public Task closeComplianceAsync(string applicationName, int pid, CancellationToken cancellationToken)
        {
            return closeComplianceExAsync(
                new List<ComplianceApplication>() 
                { 
                    new ComplianceApplication()
                    {
                        ApplicationName = applicationName, 
                        Pid = pid 
                    }
                }, cancellationToken);
        }

        /// <summary>
        /// Online, licences are released before the compliance-close so the server sees them freed,
        /// and the local entries are removed only after both calls succeed; a failure keeps them.
        /// Offline, only entries never sent to the service are removed. Errors are logged and
        /// swallowed.
        /// </summary>
        public async Task closeComplianceExAsync(List<ComplianceApplication> applications, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                if (!Store.IsSignedInByFile && presenter != null && presenter.IsConnected)
                {
                    // Opportunity to send compliance event now to xid service
                    if (await isSiteOnlineAsync(cancellationToken))
                    {
                        try
                        {
                            // Release in xid service, await first to make sure complete
                            await releaseLicensesAsync(applications, cancellationToken);
                            // The third tuple value is true when at most one open entry has this
                            // application name. It is counted before ComplianceStore.Remove, so
                            // the closing instance is included: two open copies give false, a
                            // single copy gives true.
                            await Client.ComplianceCloseAsync(
                                Store.Instance.Token,
                                MachineIdentification.SingleIdentifierAsBase64(),
                                Environment.MachineName,
                                applications.Select(x => Tuple.Create(x.ApplicationName, x.Pid, ComplianceStore.OpenApplications.ListOfOpenApplications.Values.Count(y => y.Item2 == x.ApplicationName) <= 1)).ToList());

                            // Clean after all calls complete in try
                            ComplianceStore.Remove(applications);
                        }
                        catch (Exception exCC)
                        {
                            log.Info(_n("Failed to send compliance close to xid service"), exCC);
                        }
                    }
                    else
                    {
                        ComplianceStore.RemoveIfNotSent(applications);
                    }

                    var count_string = applications.Select(x => string.Format("{0} {1} ({2})", x.Pid, x.ApplicationName, x.ApplicationVersion));
                    log.Info($"Remove Compliance Entry - {Newtonsoft.Json.JsonConvert.SerializeObject(count_string)}");
                }
            }
            catch(Exception e)
            {
                log.Info(_n("closeCompliance"), e);
            }
        }

        /// <summary>
        /// Single-application form of checkIsCompliantExAsync.
        /// </summary>
        public Task<bool> checkIsCompliantAsync(string applicationName, CancellationToken cancellationToken)
        {
            return checkIsCompliantExAsync(new List<string>() { applicationName }, cancellationToken);
        }

        /// <summary>
        /// Returns false when the presenter or main application is missing or not connected. When
        /// connected but signed in by file or offline, no check is made and the result is true.
        /// Online, the service's status decides, with dialogs shown through the UI dispatcher; a
        /// failed service call is logged and returns true.
        /// </summary>
        public async Task<bool> checkIsCompliantExAsync(List<string> applications, CancellationToken cancellationToken)
        {
            try
            {
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
                var application = QualeRoApplication.MainApplication.Value;
                if (application != null && presenter != null && presenter.IsConnected)
                {
                    // Do Check only is allowed
                    if (!Store.IsSignedInByFile && await isSiteOnlineAsync(cancellationToken))
                    {
                        // Opportunity to call compliance check now, and shutdown on bad result
                        try
                        {
                            var messageText = string.Empty;
                            // Held as a typed Func so Dispatcher.Invoke can run the presenter's
                            // message box on the UI thread and return its button result.
                            Func<string, string, MessagePresenter.Buttons, MessagePresenter.ResultTypes> displayMessageBox = presenter.ShowMessageBox;

                            var result = await Client.ComplianceCheckAsync(
                                Store.Instance.Token,
                                MachineIdentification.SingleIdentifierAsBase64(),
                                Environment.MachineName,
                                applications);

                            switch (result.Status)
                            {
                                // On Compliance, set as default without asking the user
                                case ComplianceStatus.Compliance:
                                    // Compliance needs no prompt: the machine is set as default
                                    // and the method ends with true.
                                    await Client.ComplianceSetAsDefaultAsync(
                                        Store.Instance.Token,
                                        MachineIdentification.SingleIdentifierAsBase64(),
                                        Environment.MachineName,
                                        applications);
                                    break;

                                // On Set as Default
                                case ComplianceStatus.SetAsDefault:
                                    // For each product the other machines using it are listed; the
                                    // local machine's name is removed first, which also alters the
                                    // lists in the service result. One translated line is added
                                    // per product.
                                    foreach (KeyValuePair<string, List<string>> entry in result.ProductInUseMachineNames)
                                    {
                                        var machinesInUse = entry.Value;
                                        if (machinesInUse.Any())
                                        {
                                            machinesInUse.Remove(Environment.MachineName);
                                        }

                                        messageText += string.Format(TranslationManager.Instance.Translate(Properties.Resources.ComplianceValidate).ToString(), string.Join(", ", machinesInUse), entry.Key) + Environment.NewLine;
                                    }
                                    messageText += TranslationManager.Instance.Translate(Properties.Resources.ComplianceValidateEnding).ToString();

                                    // Any answer other than Yes stops here with false, and the
                                    // machine is not set as default.
                                    if ((MessagePresenter.ResultTypes)application.Dispatcher.Invoke(displayMessageBox, TranslationManager.Instance.Translate(Properties.Resources.ComplianceValidateTitle).ToString(), messageText, MessagePresenter.Buttons.SwitchNo) != MessagePresenter.ResultTypes.Yes)
                                    {
                                        log.Info(_n("Compliance - Do not set as Default"));
                                        return false; // If No, shutdown
                                    }

                                    await Client.ComplianceSetAsDefaultAsync(
                                        Store.Instance.Token,
                                        MachineIdentification.SingleIdentifierAsBase64(),
                                        Environment.MachineName,
                                        applications);

                                    log.Info(_n("Compliance - Set as Default"));
                                    break;

                                // On Restrict, notify user and shutdown
                                case ComplianceStatus.Restrict:
                                    // Restrict always returns false; the message starts with an
                                    // intro and then lists the other machines per product.
                                    messageText = TranslationManager.Instance.Translate(Properties.Resources.ComplianceRestrictIntro).ToString() + Environment.NewLine;
                                    foreach (KeyValuePair<string, List<string>> entry in result.ProductInUseMachineNames)
                                    {
                                        var machinesInUse = entry.Value;
                                        if (machinesInUse.Any())
                                        {
                                            machinesInUse.Remove(Environment.MachineName);
                                        }

                                        messageText += string.Format(TranslationManager.Instance.Translate(Properties.Resources.ComplianceRestrict).ToString(), string.Join(", ", machinesInUse), entry.Key) + Environment.NewLine;
                                    }
                                    messageText += TranslationManager.Instance.Translate(Properties.Resources.ComplianceRestrictEnding).ToString();

                                    // The button result is compared by its numeric value; when it
                                    // equals 0 the support article on the portal is opened before
                                    // returning.
                                    if ((int)(MessagePresenter.ResultTypes)application.Dispatcher.Invoke(displayMessageBox, TranslationManager.Instance.Translate(Properties.Resources.ComplianceValidateTitle).ToString(), messageText, MessagePresenter.Buttons.OKCancel) == 0)
                                    {
                                        Navigate(string.Format("{0}supportcentre#/kb/kA20c000000YOdZCAW", XIDClientFactory.MyIxritraUrl));
                                    }

                                    return false;

                                // On SeatUnavailable, notify
                                case ComplianceStatus.SeatUnavailable:
                                    // messageText is still empty at this point, so this message
                                    // holds only the per-product lines.
                                    foreach (KeyValuePair<string, List<string>> entry in result.ProductInUseMachineNames)
                                    {
                                        var machinesInUse = entry.Value;
                                        if (machinesInUse.Any())
                                        {
                                            machinesInUse.Remove(Environment.MachineName);
                                        }

                                        messageText += string.Format(TranslationManager.Instance.Translate(Properties.Resources.ComplianceSeatUnavailable).ToString(), string.Join(", ", machinesInUse), entry.Key) + Environment.NewLine;
                                    }

                                    application.Dispatcher.Invoke(displayMessageBox, TranslationManager.Instance.Translate(Properties.Resources.ComplianceValidateTitle).ToString(), messageText, MessagePresenter.Buttons.OK);
                                    return false;

                                // On unknown status, notify user and shutdown
                                default:
                                    // Any status not named in a case shows a generic message and
                                    // returns false.
                                    application.Dispatcher.Invoke(displayMessageBox, TranslationManager.Instance.Translate(Properties.Resources.ComplianceValidateTitle).ToString(), TranslationManager.Instance.Translate(Properties.Resources.ComplianceCall).ToString(), MessagePresenter.Buttons.OK);
                                    return false;

                                // On Successful, default ok and continue
                                case ComplianceStatus.Successful:
                                    break;
                            }
                        }
                        catch (Exception exCC)
                        {
                            log.Info(_n("Failed to send compliance check to xid service"), exCC);
                            return true;
                        }
                    }
                    return true;
                }
            }
            catch(Exception e)
            {
                log.Info(_n("checkCompliance"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("checkCompliance"), ExtraInfo2 = e.Message };
            }

            return false;
        }

        /// <summary>
        /// Surrender is no longer offered: every call shows an error box and returns ReturnCode
        /// false with a translated message. The online path of the surrender sign-in method relies
        /// on this result.
        /// </summary>
        public Task<LicenseMigration> surrenderLicenseKeysAsync(List<string> listOfLicenseKeys, CancellationToken cancellationToken)
        {
            log.Info(_n("surrenderLicenseKeys - action no longer supported"));
            MessageBox.Show(_("Please contact support for assistance."), _("Garsavia Connector"), MessageBoxButton.OK, MessageBoxImage.Error);
            return Task.FromResult(new LicenseMigration { ReturnCode = false, ErrorMessage = _("Action no longer supported.") });
        }

        /// <summary>
        /// The right is granted only when the reply has a non-blank key and database id, and only
        /// then is an API key filled in; when not signed in, both keys stay empty and the right
        /// false. The base URL is always set by the service-stack setting: Development, Staging, or
        /// the default for any other value.
        /// </summary>
        public async Task<MXDepositInfo> getMXDepositInfoAsync(string productName, string version, CancellationToken cancellationToken)
        {
            try
            {
                var baseUrl = _n("");
                var userKey = _n("");
                var databaseID = _n("");
                var apiKey = _n("");
                var hasMXDepositRight = false;
                var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;

                if (presenter != null && presenter.IsConnected)
                {
                    var mxdepositReply = await Client.GetMXDepositUserKeyAsync(Store.Instance.Token);
                    if (mxdepositReply != null && !string.IsNullOrWhiteSpace(mxdepositReply.key) && !string.IsNullOrWhiteSpace(mxdepositReply.databaseId))
                    {
                        userKey = mxdepositReply.key;
                        databaseID = mxdepositReply.databaseId;
                        hasMXDepositRight = true;
                    }
                }

                if (hasMXDepositRight)
                {
                    apiKey = _n("<API_KEY>");
                }

                var stackChoice = Ixritra.Services.Config.Settings.Instance.ServiceStackChoice;
                if (stackChoice == ServiceStackChoice.Development)
                {
                    baseUrl = _n("https://dev.records.example/");
                }
                else if (stackChoice == ServiceStackChoice.Staging)
                {
                    baseUrl = _n("https://apistaging.records.example/");
                }
                else
                {
                    baseUrl = _n("https://app.records.example/");
                }

                return new MXDepositInfo()
                {
                    BaseUrl = baseUrl,
                    ApiVersionPrefix = _n("api/v1/"),
                    UserKey = userKey,
                    ApiKey = apiKey,
                    DatabaseID = databaseID,
                    HasMXDepositRight = hasMXDepositRight
                };
            }
            catch (Exception e)
            {
                log.Info(_n("getMXDepositInfo"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("getMXDepositInfo"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Opens a record only for type "collar" and only with the right; the URL is the base URL,
        /// the drill-hole view path and the id joined with nothing between them.
        /// </summary>
        public async Task navigateToMXDepositAsync(string productName, string version, string type, string id, CancellationToken cancellationToken)
        {
            try
            {
                var mxdepositInfo = await getMXDepositInfoAsync(productName, version, cancellationToken);
                if (mxdepositInfo.HasMXDepositRight && type == _n("collar"))
                {
                    Navigate(string.Format(_n("{0}{1}{2}"), mxdepositInfo.BaseUrl, DRILLHOLE_VIEW_PATH, id));
                }
            }
            catch (Exception e)
            {
                log.Info(_n("navigateToMXDeposit"), e);
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("navigateToMXDeposit"), ExtraInfo2 = e.Message };
            }
        }

        /// <summary>
        /// Appended to the MXDeposit base URL, with the record id following it directly.
        /// </summary>
        private static string DRILLHOLE_VIEW_PATH = _n("#/drill-holes/view/");

        /// <summary>
        /// Entitlement selection needs a connected presenter; when not connected nothing is
        /// selected and false is returned.
        /// </summary>
        public async Task<bool> selectLeapfrogEntitlementAsync(List<string> features, string hardwareId, string appVersion, CancellationToken cancellationToken)
        {
            // Signed in, get Entitlement
            if (await isSignedInAsync(cancellationToken))
            {
                LeapfrogEntitlementManager.Instance.SelectEntitlements(features, hardwareId, appVersion);
                return true;
            }
            return false;
        }

        /// <summary>
        /// No sign-in check: returns whatever the Leapfrog entitlement manager last selected,
        /// mapped field by field.
        /// </summary>
        public Task<LeapfrogEntitlement> getSelectedLeapfrogEntitlementAsync(CancellationToken cancellationToken)
        {
            var entitlement = LeapfrogEntitlementManager.Instance.GetEntitlement();

            return Task.FromResult(new LeapfrogEntitlement
            {
                Valid = entitlement.Valid,
                Entitlement_id = entitlement.EntitlementId,
                Features = entitlement.Features,
                Refresh_interval = entitlement.RefreshInterval
            });
        }

        /// <summary>
        /// Generic and Leapfrog checks run at the same time. After WhenAll both tasks are complete,
        /// so the awaits that follow only collect their results. A connected user sees either the
        /// names of failed checks or a success note; results are then sent to the startup-check
        /// error logger. Returns true only when no check failed.
        /// </summary>
        public async Task<bool> leapfrogStartupChecksAsync(string metricsBody, string metricsHMAC, CancellationToken cancellationToken = default)
        {
            var genericChecks = ApplicationStartupChecks.RunGenericChecks();
            var lfChecks = ApplicationStartupChecks.RunLeapfrogChecks(metricsBody, metricsHMAC);

            await Task.WhenAll(genericChecks, lfChecks);

            var allChecks = await genericChecks;
            allChecks.AddResults(await lfChecks);

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter != null && presenter.IsConnected)
            {
                var messageText = allChecks.IsFailed ? _("Following checks failed") + ": " + string.Join(", ", allChecks.FailedChecks.Select(x => { return x.name; })) : _("All checks successful");
                presenter.ShowApplicationStartupCheckErrors(messageText);
            }

            // Log errors to Salesforce
            await ApplicationStartupChecks.LogErrorsToSalesforce(allChecks, _clientApplication);

            return !allChecks.IsFailed;
        }

        /// <summary>
        /// The redirect URI is registered before the browser opens, so a response for that URI can
        /// be collected by getResponseForGenericRequestAsync. The registration stays in place even
        /// if opening the browser throws.
        /// </summary>
        public Task sendGenericRequestToBrowserAsync(string request, string redirectUri, CancellationToken cancellationToken)
        {
            GenericBrowserRequests.Instance.RegisterRedirectUri(redirectUri);
            try
            {
                OpenUri.Navigate(request);
            }
            catch (Exception e)
            {
                throw new QualeRoError { InvariantReason = _n("unexpected"), ExtraInfo1 = _n("sendGenericRequestToBrowser"), ExtraInfo2 = e.Message };
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Looks up the response stored for this redirect URI; what is returned before a response
        /// arrives is decided by GenericBrowserRequests.
        /// </summary>
        public Task<string> getResponseForGenericRequestAsync(string redirectUri, CancellationToken cancellationToken)
        {
            return Task.FromResult(GenericBrowserRequests.Instance.GetResponse(redirectUri));
        }

        /// <summary>
        /// Thin pass-throughs to EvoClientUtils, with no sign-in check or error wrapping in this
        /// class.
        /// </summary>
        public async Task<GeoscienceObjectCheckHealthResult> checkGeoscienceObjectServiceHealthAsync(string organizationUUID, CancellationToken cancellationToken = default)
        {
            return await EvoClientUtils.GeoscienceObjectServiceCheckHealth(_clientApplication, organizationUUID, cancellationToken);
        }

        public async Task<GeoscienceObjectGetServiceResult> getGeoscienceObjectServiceAsync(CancellationToken cancellationToken = default)
        {
            return await EvoClientUtils.GeoscienceObjectGetService(_clientApplication, cancellationToken);
        }

        public async Task<bool> isGeoscienceObjectServiceUserAuthenticatedAsync(string organizationUUID, CancellationToken cancellationToken = default)
        {
            return await EvoClientUtils.GeoscienceObjectServiceAuthenticated(_clientApplication, organizationUUID, cancellationToken);
        }

        /// <summary>
        /// Same Guid-named folder scheme and containment check as getCentralPublishPathAsync, but
        /// the folder is not registered with CentralUtils.
        /// </summary>
        public Task<string> getGeoscienceObjectPublishCachePathAsync(string projectUUID, CancellationToken cancellationToken = default)
        {
            var eventFolder = Guid.NewGuid().ToString();
            var downloadPath = GetPublishEventPath(projectUUID, eventFolder);
            if (!Directory.Exists(downloadPath))
            {
                Directory.CreateDirectory(downloadPath);
            }
            return Task.FromResult(downloadPath);
        }

        public async Task<GeoscienceObjectUploadReceipt> uploadGeoscienceObjectAsync(GeoscienceObjectUploadMetadata metadata, CancellationToken cancellationToken = default)
        {
            return await EvoClientUtils.GeoscienceUploadEvent(_clientApplication, metadata, cancellationToken);
        }

        /// <summary>
        /// Upload and download status come from EvoTransferStatusInfo, keyed by the path the
        /// transfer used.
        /// </summary>
        public Task<GeoscienceObjectTransferStatus> checkGeoscienceObjectUploadCompletedAsync(string uploadPath, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(EvoTransferStatusInfo.QueryUploadStatus(uploadPath));
        }

        public async Task<GeoscienceObjectDownloadReceipt> selectAndDownloadGeoscienceObjectsAsync(GeoscienceObjectDownloadMetadata metadata, CancellationToken cancellationToken = default)
        {
            return await EvoClientUtils.GeoscienceDownloadEvent(_clientApplication, metadata, cancellationToken);
        }

        Task<GeoscienceObjectTransferStatus> LocalService.IAsync.checkGeoscienceObjectDownloadCompletedAsync(string downloadPath, CancellationToken cancellationToken)
        {
            return Task.FromResult(EvoTransferStatusInfo.QueryDownloadStatus(downloadPath));
        }

        /// <summary>
        /// Fetches the organisation's workspaces and converts each, passing along the organisation
        /// id the conversion needs.
        /// </summary>
        async Task<List<EvoWorkspace>> LocalService.IAsync.getWorkspacesAsync(string organization_uuid, CancellationToken cancellationToken)
        {
            // Get Evo workspaces
            var result =  await EvoClientUtils.GetWorkspaces(organization_uuid);
            
            // Convert
            return result.Select(w => Workspaces.ToEvoWorkspace(w, organization_uuid)).ToList();
        }

        /// <summary>
        /// Translates text into the current UI language; used for strings shown to users.
        /// </summary>
        private static string _(string text)
        {
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Translates an interpolated string as a whole, so the template is looked up and the
        /// inserted values, such as URLs and server errors, are kept.
        /// </summary>
        public static string _f(FormattableString text)
        {
            return Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
        }

        /// <summary>
        /// Returns text unchanged; strings wrapped in it, such as log messages, error reasons and
        /// keys, are used as-is and never translated.
        /// </summary>
        private static string _n(string text)
        {
            return text;
        }
    }
}
