/*
 * Declares the asynchronous contract for reaching the local service, nested as IAsync inside the
 * partial LocalService class. The methods fall into groups: sign-in and identity, service URLs and
 * OAuth tokens, Central project publishing and download, token quotes and tickets, rights,
 * entitlements, licences and activity logging, compliance sessions, licence surrender and
 * deposits, entitlement selection, generic browser requests, geoscience object transfers and
 * workspaces. Long transfers are split into two calls. One call starts the transfer and returns a
 * receipt, revision or path, and a separate check method, called afterwards, reports completion.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace QualeRo
{
    partial class LocalService
    {
        /// <summary>
        /// Every member returns a Task and accepts an optional CancellationToken that defaults to
        /// none, so callers may omit it.
        /// </summary>
        public interface IAsync
        {
            Task<bool> isSiteOnlineAsync(CancellationToken cancellationToken = default);
            Task<bool> isSignedInAsync(CancellationToken cancellationToken = default);
            Task<bool> forceSignInAsync(CancellationToken cancellationToken = default);
            /// <summary>
            /// Returns the same bool as forceSignInAsync but is scoped to a product name and
            /// version string. The surrender variant below adds a list of licence keys and returns
            /// a ForceSignIn object instead of a bool.
            /// </summary>
            Task<bool> forceSignInForProductAndVersionAsync(string productName, string version, CancellationToken cancellationToken = default);

            Task<bool> signInAsAServiceAsync(string email, string pwd, CancellationToken cancellationToken = default);
            Task<ForceSignIn> forceSignInForProductAndVersionWithLicenseSurrenderAsync(string productName, string version, List<string> listOfLicenseKeysToSurrender, CancellationToken cancellationToken = default);
            /// <summary>
            /// signInAsync and signOutAsync return a plain Task, so their result reports no success
            /// flag; isSignedInAsync gives the resulting state.
            /// </summary>
            Task signInAsync(CancellationToken cancellationToken = default);
            Task signOutAsync(CancellationToken cancellationToken = default);

            Task<string> getExternalIdAsync(CancellationToken cancellationToken = default);
            Task<string> getEmailAsync(CancellationToken cancellationToken = default);
            Task<string> getNameAsync(CancellationToken cancellationToken = default);

            Task<string> getAPIKeyAsync(CancellationToken cancellationToken = default);
            Task<string> getViewUrlAsync(CancellationToken cancellationToken = default);
            Task<string> getViewServiceUrlAsync(CancellationToken cancellationToken = default);
            Task<OAuth2Token> getOAuth2TokenAsync(CancellationToken cancellationToken = default);

            Task<CentralServers> getCentralServersAsync(CancellationToken cancellationToken = default);
            Task<CentralAthorization> authorizeCentralInstanceAsync(string centralUrl, string entitlement_id, CancellationToken cancellationToken = default);
            /// <summary>
            /// Identifies the target by instance and project UUID strings and takes parentEventId
            /// as a string, whereas checkCentralUploadCompleteAsync identifies an upload by server
            /// UUID, project UUID and an integer event id.
            /// </summary>
            Task<CentralRevision> publishCentralProjectAsync(string instanceUUID, string projectUUID, string projectName, CentralProjectMetadata metadata, string parentEventId, CancellationToken cancellationToken = default);
            Task<string> getCentralPublishPathAsync(string projectUUID, CancellationToken cancellationToken = default);
            /// <summary>
            /// Returns a receipt. Completion is checked separately by passing a download path
            /// string to checkCentralDownloadCompletedAsync, which answers with a bool rather than
            /// a status object.
            /// </summary>
            Task<CentralDownloadReceipt> selectAndDownloadCentralProjectAsync(string instanceUUID, string projectUUID, CancellationToken cancellationToken = default);
            Task<CentralRevision> getCentralRevisionAsync(string instanceUUID, string projectUUID, int branchID, int revisionID, CancellationToken cancellationToken = default);
            Task<bool> checkCentralDownloadCompletedAsync(string downloadPath, CancellationToken cancellationToken = default);
            Task<CentralTransferStatus> checkCentralUploadCompleteAsync(string serverUUID, string projectUUID, int eventID, CancellationToken cancellationToken = default);

            Task<int> getAvailableTokensAsync(CancellationToken cancellationToken = default);
            /// <summary>
            /// The quote, accept and ticket calls share one request shape: a service name plus a
            /// dictionary in which each parameter name maps to a list of values, so one key can
            /// carry several values. acceptQuoteAndGetTicketIdAsync returns the ticket id as an
            /// int, while getTicketAsync returns a Ticket.
            /// </summary>
            Task<int> getQuoteCostAsync(string serviceName, Dictionary<string, List<string>> parameters, CancellationToken cancellationToken = default);
            Task<int> acceptQuoteAndGetTicketIdAsync(string serviceName, Dictionary<string, List<string>> parameters, CancellationToken cancellationToken = default);
            Task<Ticket> getTicketAsync(string serviceName, Dictionary<string, List<string>> parameters, CancellationToken cancellationToken = default);


            Task<Rights> getRightsAsync(string productName, CancellationToken cancellationToken = default);
            /// <summary>
            /// Returns a string. checkIfStillCurrentAsync takes the same product code and computer
            /// id plus a session id string, and answers with a bool.
            /// </summary>
            Task<string> registerAsCurrentAsync(string productCode, string computerId, CancellationToken cancellationToken = default);
            Task<bool> checkIfStillCurrentAsync(string productCode, string computerId, string sessionId, CancellationToken cancellationToken = default);
            Task<Entitlement> getEntitlementAsync(string productName, string version, bool alwaysShowPoolSelection, CancellationToken cancellationToken = default);
            Task<Entitlement> getEntitlementForScriptInstallAsync(string fileName, CancellationToken cancellationToken = default);
            Task<List<License>> getLicensesAsync(List<string> applications, CancellationToken cancellationToken = default);
            /// <summary>
            /// Acquire, release and check-in all take a dictionary keyed by application. Acquire
            /// returns a list of LicenseCheckout values, while release and check-in report one bool
            /// for the whole dictionary.
            /// </summary>
            Task<List<LicenseCheckout>> acquireLicensesAsync(Dictionary<string, string> applications, CancellationToken cancellationToken = default);
            Task<bool> releaseLicensesAsync(Dictionary<string, string> applications, CancellationToken cancellationToken = default);
            Task<bool> checkinLicensesAsync(Dictionary<string, string> applications, CancellationToken cancellationToken = default);
            /// <summary>
            /// Takes three event descriptors, a version, a string-to-string parameter map and a
            /// list of file names, and returns no result.
            /// </summary>
            Task logActivityAsync(string eventClass, string eventType, string eventName, string version, Dictionary<string, string> parameters, List<string> filenames, CancellationToken cancellationToken = default);
            Task logApplicationIsAliveAsync(string productCode, Dictionary<string, string> parameters, CancellationToken cancellationToken = default);
            Task<string> getProfileUrlAsync(CancellationToken cancellationToken = default);
            Task<string> getSubscriptionsUrlAsync(CancellationToken cancellationToken = default);
            Task<string> getPurchaseUrlAsync(string rights, CancellationToken cancellationToken = default);
            Task authenticateAndNavigateAsync(string url, CancellationToken cancellationToken = default);

            Task<RunPermission> getExternalAppRunPermissionAsync(string progID, string appExeFile, string geoDistDll, CancellationToken cancellationToken = default);
            /// <summary>
            /// Takes the extent as minx, miny, maxx, maxy doubles in the named coordinate system,
            /// plus the pixel width and height, and returns the image as raw bytes.
            /// </summary>
            Task<byte[]> renderServerImageAsync(string type, string url, string layerId, double minx, double miny, double maxx, double maxy, string coordSystem, string imageType, int width, int height, CancellationToken cancellationToken = default);
            Task checkForSoftwareUpdatesAsync(string installCode, string version, bool silent, CancellationToken cancellationToken = default);
            /// <summary>
            /// Compliance sessions are opened and closed by application name and process id. The Ex
            /// variants take a list of ComplianceApplication values, and only the open calls carry
            /// a metadata map.
            /// </summary>
            Task openComplianceAsync(string applicationName, string applicationVersion, int pid, Dictionary<string,string> metadata, CancellationToken cancellationToken = default);
            Task openComplianceExAsync(List<ComplianceApplication> applications, Dictionary<string,string> metadata, CancellationToken cancellationToken = default);
            Task closeComplianceAsync(string applicationName, int pid, CancellationToken cancellationToken = default);
            Task closeComplianceExAsync(List<ComplianceApplication> applications, CancellationToken cancellationToken = default);
            Task<bool> checkIsCompliantAsync(string applicationName, CancellationToken cancellationToken = default);
            /// <summary>
            /// Takes a list of names but still returns a single bool for all of them.
            /// </summary>
            Task<bool> checkIsCompliantExAsync(List<string> applicationName, CancellationToken cancellationToken = default);

            Task<LicenseMigration> surrenderLicenseKeysAsync(List<string> listOfLicenseKeys, CancellationToken cancellationToken = default);
            Task<MXDepositInfo> getMXDepositInfoAsync(string productName, string version, CancellationToken cancellationToken = default);
            Task navigateToMXDepositAsync(string productName, string version, string type, string id, CancellationToken cancellationToken = default);

            Task<bool> selectLeapfrogEntitlementAsync(List<string> features, string hardwareId, string appVersion, CancellationToken cancellationToken = default);
            Task<LeapfrogEntitlement> getSelectedLeapfrogEntitlementAsync(CancellationToken cancellationToken = default);

            Task sendGenericRequestToBrowserAsync(string request, string redirectUri, CancellationToken cancellationToken = default);
            /// <summary>
            /// Takes the same redirectUri as sendGenericRequestToBrowserAsync and returns a string;
            /// the send call itself returns no result.
            /// </summary>
            Task<string> getResponseForGenericRequestAsync(string redirectUri, CancellationToken cancellationToken = default);
            Task<bool> leapfrogStartupChecksAsync(string metricsBody, string metricsHMAC, CancellationToken cancellationToken = default);

            #region geoscience_service
            Task<GeoscienceObjectGetServiceResult> getGeoscienceObjectServiceAsync(CancellationToken cancellationToken = default);

            /// <summary>
            /// Health and authentication checks are scoped to an organisation UUID string, while
            /// getGeoscienceObjectServiceAsync takes no arguments.
            /// </summary>
            Task<GeoscienceObjectCheckHealthResult> checkGeoscienceObjectServiceHealthAsync(string organizationUUID, CancellationToken cancellationToken = default);
            Task<bool> isGeoscienceObjectServiceUserAuthenticatedAsync(string organizationUUID, CancellationToken cancellationToken = default);


            Task<string> getGeoscienceObjectPublishCachePathAsync(string projectUUID, CancellationToken cancellationToken = default);
            /// <summary>
            /// Uploads and downloads take metadata objects and return receipts. Completion is then
            /// polled with an upload or download path string, and both directions report a
            /// GeoscienceObjectTransferStatus.
            /// </summary>
            Task<GeoscienceObjectUploadReceipt> uploadGeoscienceObjectAsync(GeoscienceObjectUploadMetadata metadata, CancellationToken cancellationToken = default);
            Task<GeoscienceObjectTransferStatus> checkGeoscienceObjectUploadCompletedAsync(string uploadPath, CancellationToken cancellationToken = default);

            Task<GeoscienceObjectDownloadReceipt> selectAndDownloadGeoscienceObjectsAsync(GeoscienceObjectDownloadMetadata metadata, CancellationToken cancellationToken = default);
            Task<GeoscienceObjectTransferStatus> checkGeoscienceObjectDownloadCompletedAsync(string downloadPath, CancellationToken cancellationToken = default);
            #endregion

            #region workspace_service
            /// <summary>
            /// Workspaces are listed per organisation UUID string, the same kind of argument the
            /// geoscience health check takes.
            /// </summary>
            Task<List<EvoWorkspace>> getWorkspacesAsync(string organization_uuid, CancellationToken cancellationToken = default);
            #endregion
        }
    }
}
