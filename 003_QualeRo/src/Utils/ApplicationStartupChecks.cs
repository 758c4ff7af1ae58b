/*
 * Probes the online services that the helper and its client applications depend on, and reports
 * which ones fail. Each check group starts its requests on one shared HttpClient through
 * RunInTryAndCatch, waits for all of them, then turns each response or captured exception into an
 * EndpointResult with its own pass rule and wraps them in CheckResults, logging a one-line
 * summary. A separate call posts a failed CheckResults as a JSON report and shows the failing
 * names in the tray, but only while signed in. The bearer header is set on the shared client's
 * default headers, so it applies to every request sent until it is cleared.
 */
using QualeRo.Presenters;
using QualeRo.Services;
using QualeRo.Settings;
using Ixritra.Service.Common.Config;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Net;

namespace QualeRo.Utils
{
    internal class ApplicationStartupChecks
    {
        /// <summary>
        /// Shared by every check and by the report post; default headers set on it apply to all of
        /// them.
        /// </summary>
        private static HttpClient _client = new HttpClient();

        readonly static ILog log = log4net.LogManager.GetLogger(typeof(EntitlementManager));

        #region Url and Keys

        /// <summary>
        /// Scheme name used for the Authorization header.
        /// </summary>
        private static readonly string AuthenticationKey = "Bearer";
        private static readonly string CheckRedirectUrl = $"{Entitlements.EntitlementsServiceUrl}/v1/redirects/viewer";
        private static readonly string OnlineHelpUrl = "https://help.mapviewer.example/Geo/4.1/en-GB/Content/intro.htm";
        private static readonly string LeapfrogActivationCodeUrl = $"{Entitlements.EntitlementsServiceUrl}/v1/licenses/soft/activate";
        /// <summary>
        /// Ends with the hmac query key; RunLeapfrogChecks appends the caller's HMAC value to form
        /// the full URL.
        /// </summary>
        private static readonly string LeapfrogReferenceCodeAndMetricsUrl = $"{Entitlements.EntitlementsServiceUrl}/v1/metrics/applications/leapfrog?hmac=";
        private static readonly string LeapfrogUpdateCheckUrl = $"{Entitlements.EntitlementsServiceUrl}/v1/leapfrog/product_information/GetCurrentVersion/Start";
        private static readonly string LeapfrogLookupCheckUrl = $"{Entitlements.EntitlementsServiceUrl}/v1/endpoints/lookup?client_version=Leapfrog%20Start%20v1.0.0";
        private static readonly string SalesforceReportUrl = $"{Entitlements.EntitlementsServiceUrl}/v1/start/reports/leapfrog";

        #endregion

        #region XID Check

        /// <summary>
        /// Builds a client from XIDClientFactory for a single availability call and disposes of it
        /// afterwards; the result is whatever IsAvailableAsync returns.
        /// </summary>
        internal async Task<bool> IsXIDAvailable()
        {
            using (var client = XIDClientFactory.MakeClient())
            {
                return await client.IsAvailableAsync(string.Empty, string.Empty);
            }
        }

        #endregion

        #region General Checks

        /// <summary>
        /// The requests are started without being awaited, so they run concurrently; each call
        /// returns the started task plus any exception message raised while starting it.
        /// </summary>
        internal static async Task<CheckResults> RunGenericChecks()
        {
            (var redirectCheck, var redirectError) = RunInTryAndCatch(() => _client.GetAsync(CheckRedirectUrl), "Redirect");
            (var onlineHelpCheck, var onlineHelpError) = RunInTryAndCatch(() => _client.GetAsync(OnlineHelpUrl), "Online help");
            (var garsaviaIdActiveCheck, var garsaviaIdError) = RunInTryAndCatch(() => _client.GetAsync(Entitlements.IdentityProviderBaseUrl), "Garsavia ID");

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            //if user is logged in, check the identity provider again with the user's token
            if (presenter != null && presenter.IsConnected)
            {
                // The second identity request replaces the anonymous one's task and error, so only
                // the signed-in response is reported for that check.
                SetAuthenticationHeader(Store.Instance.Token.CreateToken());
                (garsaviaIdActiveCheck, garsaviaIdError) = RunInTryAndCatch(() => _client.GetAsync(Entitlements.IdentityProviderBaseUrl), "Garsavia ID");
                ClearAuthenticationHeader();
            }

            (var permissionsCheck, var permissionsError) = RunInTryAndCatch(() => _client.GetAsync(LeapfrogEntitlementManager.BuildUrl()), "Permissions");
            // Waits for all four before reading any; awaiting each finished task again below only
            // takes its result.
            await Task.WhenAll(new List<Task> { redirectCheck, onlineHelpCheck, garsaviaIdActiveCheck, permissionsCheck });

            var redirectResult = await redirectCheck;
            var onlineHelpResult = await onlineHelpCheck;
            var garsaviaIdResult = await garsaviaIdActiveCheck;
            var permissionsResult = await permissionsCheck;

            List<EndpointResult> endpointResults = new List<EndpointResult>();
            // Each entry pairs a name, URL and method with the response, a pass rule, and the text
            // from ReadResponse: the body, or the start error when there is no response.
            endpointResults.Add(new EndpointResult("Redirect", CheckRedirectUrl, "GET", redirectResult, msg=>msg.IsSuccessStatusCode, await ReadResponse(redirectResult, redirectError)));
            endpointResults.Add(new EndpointResult("Online help", OnlineHelpUrl, "GET", onlineHelpResult, msg => msg.IsSuccessStatusCode, await ReadResponse(onlineHelpResult, onlineHelpError)));
            endpointResults.Add(new EndpointResult("Garsavia ID", Entitlements.IdentityProviderBaseUrl, "GET", garsaviaIdResult, msg => msg.IsSuccessStatusCode, await ReadResponse(garsaviaIdResult, garsaviaIdError)));
            // Permissions also passes on status 308, so a permanent redirect from that endpoint is
            // not counted as a failure.
            endpointResults.Add(new EndpointResult("Permissions", LeapfrogEntitlementManager.BuildUrl(), "GET", permissionsResult, msg => msg.IsSuccessStatusCode || msg.StatusCode == HttpStatusCode.PermanentRedirect, await ReadResponse(permissionsResult, permissionsError)));
            var results = new CheckResults(endpointResults);
            // Example: with Redirect and Permissions failing, the log reads "Failed: Redirect -
            // Reason: <error>, Permissions - Reason: <error>"; with no failures it reads
            // "Success".
            var status = results.IsFailed ? "Failed: " + string.Join(", ", results.FailedChecks.Select(x => $"{x.name}" + " - Reason: " + $"{x.error}")) : "Success";
            log.Info($"{"Application Startup Check - Generic Checks - " + status}");
            return results;
        }

        #endregion

        #region Leapfrog Checks

        /// <summary>
        /// Same pattern as RunGenericChecks for the second set of services; the caller supplies the
        /// body and HMAC sent to the metrics endpoint, and the activation and update checks post
        /// with no content.
        /// </summary>
        internal static async Task<CheckResults> RunLeapfrogChecks(string metricsRequestBody, string metricsHMAC)
        {
            (var lfActivationCheck, var lfActivationError) = RunInTryAndCatch(() => _client.PostAsync(LeapfrogActivationCodeUrl, null), "Activation Code");
            (var lfMetricsCheck, var lfMEtricsError) = RunInTryAndCatch(() => _client.PostAsync(LeapfrogReferenceCodeAndMetricsUrl + metricsHMAC, new StringContent(metricsRequestBody)), "Reference codes and metrics");
            (var lfUpdateCheck, var lfUpdateError) = RunInTryAndCatch(() => _client.PostAsync(LeapfrogUpdateCheckUrl, null), "Update check");
            (var lfLookupCheck, var lfLookupError) = RunInTryAndCatch(() => _client.GetAsync(LeapfrogLookupCheckUrl), "LF View");

            await Task.WhenAll(new List<Task> { lfActivationCheck, lfMetricsCheck, lfUpdateCheck, lfLookupCheck });

            var lfActivationResult = await lfActivationCheck;
            var lfMetricsResult = await lfMetricsCheck;
            var lfUpdateResult = await lfUpdateCheck;
            var lfLookupResult = await lfLookupCheck;

            List<EndpointResult> endpointResults = new List<EndpointResult>();
            endpointResults.Add(new EndpointResult("Activation Code", LeapfrogActivationCodeUrl, "POST", lfActivationResult, msg => msg.IsSuccessStatusCode, await ReadResponse(lfActivationResult, lfActivationError)));
            // The URL recorded for metrics includes the HMAC, matching the request that was sent.
            endpointResults.Add(new EndpointResult("Reference codes and metrics", LeapfrogReferenceCodeAndMetricsUrl + metricsHMAC, "POST", lfMetricsResult, msg => msg.IsSuccessStatusCode, await ReadResponse(lfMetricsResult, lfMEtricsError)));
            endpointResults.Add(new EndpointResult("Update check", LeapfrogUpdateCheckUrl, "POST", lfUpdateResult, msg => msg.IsSuccessStatusCode, await ReadResponse(lfUpdateResult, lfUpdateError)));
            endpointResults.Add(new EndpointResult("LF View", LeapfrogLookupCheckUrl, "GET", lfLookupResult, msg => msg.IsSuccessStatusCode, await ReadResponse(lfLookupResult, lfLookupError)));
            var results = new CheckResults(endpointResults);
            var status = results.IsFailed ? "Failed: " + string.Join(", ", results.FailedChecks.Select(x => $"{x.name}" + " - Reason: " + $"{x.error}")) : "Success";
            log.Info($"{"Application Startup Check - Leapfrog - " + status}");
            return results;
        }

        #endregion

        #region Authentication Header

        /// <summary>
        /// Puts the session's access token into the shared client's default headers as "Bearer
        /// &lt;token&gt;", so every request from _client carries it until ClearAuthenticationHeader
        /// runs.
        /// </summary>
        private static void SetAuthenticationHeader(Ixritra.Id.Client.API.SessionToken sessionToken)
        {
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                 AuthenticationKey,
                 sessionToken.AccessToken);
        }

        /// <summary>
        /// Removes the Authorization header, so later checks and the report post go out without a
        /// token.
        /// </summary>
        private static void ClearAuthenticationHeader()
        {
            _client.DefaultRequestHeaders.Authorization = null;
        }

        #endregion

        #region LF Remote logging

        internal static async Task LogErrorsToSalesforce(CheckResults results, ClientApplication clientApplication)
        {
            // Does nothing when every check passed; the report is also skipped when the tray
            // presenter is missing or not connected.
            if (!results.IsFailed)
                return;

            log.Info($"{"Application Startup Check - Leapfrog - " + "Logging failure to Salesforce"}");

            var presenter = QualeRoApplication.SystemTrayIconPresenter.Value;
            if (presenter != null && presenter.IsConnected)
            {
                presenter.ShowApplicationStartupCheckErrors("Logging errors to Salesforce");
                // The report carries every endpoint result, passed and failed, together with the
                // product string, the version and the signed-in email.
                var request = JsonConvert.SerializeObject(new LeapfrogStartupCheckReport 
                { 
                    app_name = clientApplication.Application.GetProductString(),
                    app_version = clientApplication.Version,
                    contact = Store.Instance.Email,
                    endpoints = results.Results
                });

                var content = new StringContent(request, Encoding.UTF8, "application/json");
                // The response to the post is not read; the failed names are shown once it
                // completes, and any exception from the post reaches the caller.
                await _client.PostAsync(SalesforceReportUrl, content);
                presenter.ShowApplicationStartupCheckErrors("Following checks failed: " + string.Join(", ", results.FailedChecks.Select(x=>x.name)));
            }
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Catches exceptions thrown while starting the request; a request that starts and fails
        /// later is logged and its task completes with a null response. On a caught exception it
        /// returns an already completed task with a null response, plus the exception message.
        /// </summary>
        private static Tuple<Task<HttpResponseMessage>, string> RunInTryAndCatch(Func<Task<HttpResponseMessage>> action, string name)
        {
            var error = string.Empty;
            try
            {
                return Tuple.Create(NullOnFailure(action(), name), error);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                log.Error($"{"Application Startup Check - " + name + " failed becasue: " + ex.Message}");
            }

            return Tuple.Create(Task.FromResult<HttpResponseMessage>(null), error);
        }

        private static async Task<HttpResponseMessage> NullOnFailure(Task<HttpResponseMessage> task, string name)
        {
            try
            {
                return await task;
            }
            catch (Exception ex)
            {
                log.Error($"{"Application Startup Check - " + name + " failed becasue: " + ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Picks the text stored with each result: the start error when there is no response but
        /// there is a message, "Exception occurred" when there is neither, and otherwise the
        /// response body read as a string.
        /// </summary>
        private static async Task<string> ReadResponse(HttpResponseMessage msg, string exceptionMsg)
        {
            if (msg == null && !string.IsNullOrEmpty(exceptionMsg))
            {
                return exceptionMsg;
            }
            else if (msg == null)
            {
                return "Exception occurred";
            }
            return await msg.Content.ReadAsStringAsync();
        }

            #endregion
        }
}
