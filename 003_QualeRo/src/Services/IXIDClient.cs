/*
 * Declares the calls the program makes to the identity service: sign-on and session upkeep,
 * tickets, entitlements, subscriptions and licenses, compliance sessions, activity logging,
 * notifications, and update downloads. It extends IDisposable, so a caller makes a client, uses it
 * inside a using block and lets it go, as the software update transaction does for both its check
 * and its download. That transaction also shows the order of calls: IsSoftwareUpdateAvailableAsync
 * comes first, then DownloadBlockAsync with the Version that the check returned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixritra.Id.Client.API;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Utils;
using SessionToken = QualeRo.Settings.SessionToken;

namespace QualeRo.Services
{
    using CentralServers = Ixritra.Id.Client.API.DataContracts.CentralServers;
    /// <summary>
    /// The identity service as the program uses it; XIDClientFactory.MakeClient makes one. Calls
    /// take the settings session token.
    /// </summary>
    internal interface IXIDClient : IDisposable
    {
        /// <summary>
        /// The two URL builders take no session token, so they can be called before anyone is
        /// signed in.
        /// </summary>
        string GenerateSignOnUrl();
        string GenerateSignOutUrl();
        /// <summary>
        /// Turns a code and state into a new SessionToken, and it is the only member here that
        /// yields a token without being given one.
        /// </summary>
        Task<SessionToken> SingleSignOnAsync(string code, string state);
        Task<bool> IsSignedInAsync(SessionToken sessionToken);
        /// <summary>
        /// The token that may have been replaced comes back as the tuple's third item, beside two
        /// flags, so a caller that keeps the token must take it from there rather than reuse the
        /// one it passed in.
        /// </summary>
        Task<Tuple<bool, bool, SessionToken>> RefreshSessionTokenAsync(SessionToken sessionToken);
        Task<Tuple<bool, bool>> CheckAccessTokenValidAsync(SessionToken sessionToken);
        /// <summary>
        /// These four read from the token they are given and return directly, not as tasks, unlike
        /// the calls around them.
        /// </summary>
        DateTime GetExpiryTime(SessionToken sessionToken);
        string GetIdentifier(SessionToken sessionToken);
        string GetEmail(SessionToken sessionToken);
        string GetName(SessionToken sessionToken);
        /// <summary>
        /// Takes only the proxy caption text and message and no session token.
        /// </summary>
        Task<bool> IsAvailableAsync(string proxyCaptionText, string proxyCaptionMessage);

        /// <summary>
        /// Both ticket calls take the same service name and parameter map; CanIssueTicketAsync
        /// answers only yes or no, while GetTicketAsync returns the TicketMessage itself.
        /// </summary>
        Task<TicketMessage> GetTicketAsync(SessionToken sessionToken, string serviceName, Dictionary<string, string> listOfParameters);
        Task<bool> CanIssueTicketAsync(SessionToken sessionToken, string serviceName, Dictionary<string, string> listOfParameters);
        Task<bool> CheckIfStillCurrentAsync(SessionToken sessionToken, string productCode, string computerId, string entitlementSession);
        Task<string> RegisterAsCurrentInstanceAsync(SessionToken sessionToken, string productCode, string computerId);
        Task<RightsMessage> GetRightsAndExpiryAsync(SessionToken sessionToken, string productName);
        Task<EntitlementMessage> GetEntitlementAsync(SessionToken sessionToken, string productName, string version, string machineId);
        Task<SubscriptionGetResponse> SubscriptionListAsync(SessionToken sessionToken, List<string> productNames);
        /// <summary>
        /// Each checkout is a tuple of three strings and a flag, and all of them go in one call
        /// under a single machine, expiry and account.
        /// </summary>
        Task<SubscriptionCheckoutResponse> SubscriptionCheckoutAsync(SessionToken sessionToken, string machineId, DateTime expiry, string accountId, IEnumerable<Tuple<string, string, string, bool>> licenseCheckouts);
        Task<SubscriptionCheckinResponse> SubscrpitionCheckinAsync(SessionToken sessionToken, SubscriptionCheckinRequest items);
        Task<LicenseToken> GetLicenseToken(SessionToken sessionToken, Guid entitlement_id, string license_name);
        Task<CentralServers> GetCentralServersAsync(SessionToken sessionToken);
        Task<TokenData> GetTokenAsync(SessionToken sessionToken, string service);
        Task<MXDepositUserKey> GetMXDepositUserKeyAsync(SessionToken sessionToken);
        Task<List<string>> GetCompromisedKeysAsync(SessionToken sessionToken);
        Task<AuthorizationResponse> IsExternalApplicationAllowedAsync(SessionToken sessionToken, CreateGEOProgIDInfo geoProgIDInfo, PEBinaryTrustInformation applicationExe, PEBinaryTrustInformation geoDistDll);

        /// <summary>
        /// Open takes four-part application tuples plus session parameters, and Close takes
        /// three-part ones; every compliance call is keyed by machine id, and all but Clear also
        /// take the machine name.
        /// </summary>
        Task ComplianceOpenAsync(SessionToken sessionToken, string machineId, string machineName, List<Tuple<string, string, int, string>> applications, Dictionary<string, string> sessionParameters);
        Task ComplianceCloseAsync(SessionToken sessionToken, string machineId, string machineName, List<Tuple<string, int, bool>> applications);
        Task<ComplianceMessage> ComplianceCheckAsync(SessionToken sessionToken, string machineId, string machineName, List<string> applicationNames);
        Task ComplianceSetAsDefaultAsync(SessionToken sessionToken, string machineId, string machineName, List<string> applicationNames);
        Task ComplianceClearAsync(SessionToken sessionToken, string machineId);

        Task<bool> LogActivityAsync(SessionToken sessionToken, List<ActivityLogMessage> message);
        Task LogSystemInformationAsync(SessionToken sessionToken, LogSystemInformationRequest logEntry);

        /// <summary>
        /// orderBy and cursor default to null, so a caller may omit them; polling takes a cursor,
        /// while the full listing takes a limit.
        /// </summary>
        Task<NotificationMessages> GetAllNotificationsAsync(SessionToken sessionToken, int limit, string orderBy = null);
        Task<NotificationMessages> GetPollNotificationsAsync(SessionToken sessionToken, string cursor = null);
        Task SetNotificationsAsReadAsync(SessionToken sessionToken, string messageId, bool read);
        Task DeleteNotificationAsync(SessionToken sessionToken, string messageId);
        Task SetAllNotificationsAsReadAsync(SessionToken sessionToken, IEnumerable<string> messageIds);

        /// <summary>
        /// The program's own update check and block download take no session token, unlike the
        /// product update pair below, and its blocks are fetched by a download key alone rather
        /// than by product.
        /// </summary>
        Task<QualeRoUpdateMessage> IsQualeRoUpdateAvailableAsync(string version);
        Task<byte[]> DownloadQualeRoBlockAsync(string downloadKey, int block);
        /// <summary>
        /// A null result means no update: the software update transaction returns false from its
        /// check on null, and on null it fails its download with a message.
        /// </summary>
        Task<SoftwareUpdateMessage> IsSoftwareUpdateAvailableAsync(SessionToken sessionToken, string product, string version);
        /// <summary>
        /// The download transaction passes the update's Version as downloadKey and hands this call
        /// to DownloadInstallerAsync as the per-block fetcher, together with the update's Length
        /// and NumberOfBlocks.
        /// </summary>
        Task<byte[]> DownloadBlockAsync(SessionToken sessionToken, string product, string downloadKey, int block);
    }
}
