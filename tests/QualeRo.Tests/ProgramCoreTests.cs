/*
 * Runs the program's sign-in, session renewal, sign-out, compliance, notification, update,
 * entitlement, activity-log and store-saving code against the in-process services, and reaches
 * private steps through reflection wherever the public path would need the tray. Each test that
 * needs a user first calls SignInAsync, which follows the sign-on redirect by hand and leaves the
 * session in the shared Store singleton. The server and the Store are shared by all tests, so
 * tests use Guid-based names and compare counts before and after instead of absolute counts.
 * SendAsync seeds server data and KeptAsync reads back what the server kept.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;
using QualeRo.Models;
using QualeRo.Services;
using QualeRo.Settings;
using QualeRo.Utils;
using Xunit;

namespace QualeRo.Tests
{
    /// <summary>
    /// The program's own transactions and session handling, as the program runs them, against the
    /// stand-in identity service. The store lives in memory here (DPAPI cannot run).
    /// </summary>
    public class ProgramCoreTests
    {
        /// <summary>
        /// Root address of the local HTTP endpoint. SendAsync and KeptAsync prefix every raw
        /// request path with it.
        /// </summary>
        private static readonly string Base;

        /// <summary> Starts the stand-in before any client reads the service addresses </summary>
        static ProgramCoreTests()
        {
            // Reading Shared is what starts the server. Its Lazy holder makes this happen once per
            // process, however many test classes touch it.
            Base = StandInServer.Shared.Address;
        }

        /// <summary> Signs in as the browser callback does: the sign-in page's code and state go to the transaction </summary>
        private static async Task<SignInTransaction> SignInAsync()
        {
            // The client is used only to build the sign-on address and is disposed before the
            // browser-like request is made.
            string signOnUrl;
            using (var client = XIDClientFactory.MakeClient())
            {
                signOnUrl = client.GenerateSignOnUrl();
            }
            // Redirects are not followed, so the response's Location header, which carries the
            // custom-scheme callback, can be read instead of requested.
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var callback = (await browser.GetAsync(signOnUrl)).Headers.Location;
                // The callback must use the program's own URI scheme, which is how the browser
                // hands the code back to the running program.
                Assert.Equal("com.garsavia.connector", callback.Scheme);
                // The code and state travel in the callback's query string, exactly as the
                // program's callback handler would receive them.
                var query = HttpUtility.ParseQueryString(callback.Query);
                var transaction = TransactionFactory.Instance.MakeSignInTransaction();
                // The transaction is returned whether or not the exchange worked, so callers check
                // IsSignedIn and CurrentError themselves.
                await transaction.SingleSignOnAsync(query["code"], query["state"]);
                return transaction;
            }
        }

        /// <summary>
        /// Sends the body as UTF-8 JSON through Newtonsoft. A null bearer sends no Authorization
        /// header, as the unauthenticated program-update upload does. EnsureSuccessStatusCode
        /// throws on any non-2xx status, so failed setup fails the test at once.
        /// </summary>
        private static async Task SendAsync(HttpMethod method, string path, string bearer, object body)
        {
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(method, Base + path) { Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
                request.Headers.Authorization = bearer == null ? null : new AuthenticationHeaderValue("Bearer", bearer);
                (await http.SendAsync(request)).EnsureSuccessStatusCode();
            }
        }

        /// <summary>
        /// GETs a path with the bearer token and parses the body as a JSON array. AsArray throws if
        /// the server returns anything other than an array.
        /// </summary>
        private static async Task<JsonArray> KeptAsync(string path, string bearer)
        {
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
                return JsonNode.Parse(await http.GetStringAsync(Base + path)).AsArray();
            }
        }

        [Fact]
        public async Task BrowserSignInByCodeStoresTheUserAndSession()
        {
            var transaction = await SignInAsync();

            Assert.True(transaction.IsSignedIn, transaction.CurrentError);
            Assert.Equal("ana.lima@example.org", transaction.Email);
            // Same, not Equal: the store keeps the very token object the transaction holds.
            Assert.Same(transaction.CurrentSessionToken, Store.Instance.Token);
            Assert.Equal("ana.lima@example.org", Store.Instance.Email);
            Assert.Equal("Ana Lima", Store.Instance.Name);
            Assert.False(string.IsNullOrEmpty(Store.Instance.ExternalId));

            // A code is good once: the second exchange fails and says so.
            var again = TransactionFactory.Instance.MakeSignInTransaction();
            // A made-up code and state cannot be exchanged. The failure shows up on the
            // transaction's flags rather than as an exception, which is why the test goes on to
            // the asserts.
            await again.SingleSignOnAsync("used-or-unknown", "bad-state");
            Assert.False(again.IsSignedIn);
            Assert.False(string.IsNullOrEmpty(again.CurrentError));
        }

        [Fact]
        public async Task SessionAndAccessTokenRenewalStoreTheNewSession()
        {
            var session = (await SignInAsync()).CurrentSessionToken;

            // The session expires within 17 hours, so it is renewed and the new one stored.
            Assert.True(await IxritraIDUtil.RenewSessionAsync(session));
            // A new refresh token in the store shows that the renewed session replaced the old
            // one.
            Assert.NotEqual(session.RefreshToken, Store.Instance.Token.RefreshToken);

            // A refused access token is renewed with the refresh token.
            var current = Store.Instance.Token;
            // A copy of the stored session whose access token the server rejects, with everything
            // else unchanged.
            var stale = new SessionToken(current.IdToken, "refused", current.RefreshToken, current.Expiry);
            // The pair reads as (renewed, must sign out): the refresh token still works, so
            // renewal succeeds and no sign-out is asked for.
            Assert.Equal(Tuple.Create(true, false), await IxritraIDUtil.RenewAccessTokenAsync(stale));
            // The renewed access token is written back to the store.
            Assert.NotEqual(current.AccesToken, Store.Instance.Token.AccesToken);
            using (var client = XIDClientFactory.MakeClient())
            {
                // The server accepts the newly stored token.
                Assert.True(await client.IsSignedInAsync(Store.Instance.Token));
            }

            // With the refresh token refused as well, the user must be signed out.
            var dead = new SessionToken(current.IdToken, "refused", "refused", current.Expiry);
            Assert.Equal(Tuple.Create(false, true), await IxritraIDUtil.RenewAccessTokenAsync(dead));
        }

        [Fact]
        public async Task SignOutClearsTheSession()
        {
            var session = (await SignInAsync()).CurrentSessionToken;

            // With a valid access token the tray opens the sign-out page, which ends the session and
            // calls back on /logout; that callback clears the stored session.
            using (var client = XIDClientFactory.MakeClient())
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                // Item1 true means the server still accepts the access token. The sign-out page is
                // opened only in that case.
                Assert.True((await client.CheckAccessTokenValidAsync(session)).Item1);
                // Redirects are not followed again, so the logout callback can be read from the
                // Location header.
                var callback = (await browser.GetAsync(client.GenerateSignOutUrl())).Headers.Location;
                Assert.Equal("com.garsavia.connector://auth/logout", callback?.ToString());
                // The same token is refused afterwards, so the server really ended the session.
                Assert.False((await client.CheckAccessTokenValidAsync(session)).Item1);
            }
            // This is what the logout callback does in the program. It is called directly because
            // no callback handler runs here.
            IxritraIDUtil.ClearSession();

            Assert.Null(Store.Instance.Token);
            // After clearing, ExternalId is an empty string, not null.
            Assert.Equal(string.Empty, Store.Instance.ExternalId);
            // (false, false): no valid session is left, and there is nothing left to sign out.
            Assert.Equal(Tuple.Create(false, false), await IxritraIDUtil.IsLastSessionStillValidAsync());
        }

        [Fact]
        public async Task ComplianceOfAProgramIsOpenedCheckedAndClosed()
        {
            await SignInAsync();
            // A unique name keeps records from other tests and earlier runs on the shared server
            // out of these checks.
            var name = "app-" + Guid.NewGuid();
            var apps = new List<ComplianceApplication> { new ComplianceApplication { ApplicationName = name, ApplicationVersion = "1.0", Pid = 4242 } };
            var machineId = MachineIdentification.SingleIdentifierAsBase64();
            using (var client = XIDClientFactory.MakeClient())
            {
                // Opens usage of the program on the server for this machine, with one tuple of
                // name, version, process id and licence per application.
                await client.ComplianceOpenAsync(Store.Instance.Token, machineId, Environment.MachineName, apps.Select(x => Tuple.Create(x.ApplicationName, x.ApplicationVersion, x.Pid, "licence")).ToList(), new Dictionary<string, string>());
                // Records the same applications locally, as the program does after a successful
                // open.
                ComplianceStore.Add(apps, new Dictionary<string, string>(), true);
                // Seen from another machine name, the server lists this machine as using the
                // product.
                Assert.Equal(new[] { Environment.MachineName }, (await client.ComplianceCheckAsync(Store.Instance.Token, "other-machine", "Other", new List<string> { name })).ProductInUseMachineNames[name]);

                // True when at most one local open entry carries this name, that is, only this
                // process's own entry. The close then tells the server this is the last instance.
                var isLast = ComplianceStore.OpenApplications.ListOfOpenApplications.Values.Count(y => y.Item2 == name) <= 1;
                await client.ComplianceCloseAsync(Store.Instance.Token, machineId, Environment.MachineName, apps.Select(x => Tuple.Create(x.ApplicationName, x.Pid, isLast)).ToList());
                ComplianceStore.Remove(apps);
                // After the close, the server lists no machine for the product.
                Assert.Empty((await client.ComplianceCheckAsync(Store.Instance.Token, "other-machine", "Other", new List<string> { name })).ProductInUseMachineNames[name]);
                Assert.DoesNotContain(ComplianceStore.OpenApplications.ListOfOpenApplications.Values, x => x.Item2 == name);
            }
        }

        [Fact]
        public async Task NotificationsArePolledWithACursorAndMarkedRead()
        {
            var session = (await SignInAsync()).CurrentSessionToken;
            var transaction = TransactionFactory.Instance.MakeNotificationTransaction();
            // The first poll, with no cursor, only establishes where the next poll starts.
            var (_, _, cursor) = await transaction.GetPollNotificationsAsync(null);
            var id = Guid.NewGuid().ToString();
            string jwt;
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", session.AccesToken);
                // Posting a notification needs a separate notification token, which is fetched
                // with the user's access token.
                jwt = await http.GetStringAsync(Base + "/oauth2/notification-token");
            }
            // Posts a notification addressed to the signed-in user's ExternalId, with the GUID as
            // its uuid so it can be found later.
            await SendAsync(HttpMethod.Post, "/notifications/" + Store.Instance.ExternalId, jwt, new { uuid = id, topic = "tests", content = new { title = "t", message = id } });

            // Polling from the saved cursor returns (new notifications found, unread present, next
            // cursor).
            var (got, unread, next) = await transaction.GetPollNotificationsAsync(cursor);
            Assert.True(got && unread);
            Assert.Equal(id, transaction.CurrentNotifications.Single().uuid);
            // Polling again from the new cursor finds nothing new.
            Assert.False((await transaction.GetPollNotificationsAsync(next)).Item1);

            await transaction.MarkNotificationAsRead(id);
            await transaction.GetAllNotificationsAsync();
            Assert.Empty(transaction.CurrentError);
            // After a full refetch, the server reports the marked notification as read.
            Assert.True(transaction.CurrentNotifications.Single(x => x.uuid == id).read);

            // Mark all as read, as the window does: the list is marked read locally at once while the
            // notification token is fetched again.
            await SendAsync(HttpMethod.Post, "/notifications/" + Store.Instance.ExternalId, jwt, new { uuid = Guid.NewGuid().ToString(), topic = "tests", content = new { title = "t", message = id } });
            await transaction.GetAllNotificationsAsync();
            // Clearing the cached notification token makes MarkAllNotificationsRead fetch it again
            // during the call.
            typeof(XIDClient).GetField("notificationJwt", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            var local = transaction.CurrentNotifications;
            // The marking call starts before the local flags change, and is awaited only
            // afterwards, in the same order the window uses.
            var marking = transaction.MarkAllNotificationsRead(local.Where(x => !x.read).Select(n => n.uuid));
            local.ForEach(n => n.read = true);
            await marking;
            await transaction.GetAllNotificationsAsync();
            // Every notification, including the one posted just before, is read on the server.
            Assert.All(transaction.CurrentNotifications, x => Assert.True(x.read));
        }

        [Fact]
        public async Task UpdateChecksFindAnUpdateOrNone()
        {
            var session = (await SignInAsync()).CurrentSessionToken;
            // 9000 bytes whose values wrap from 255 back to 0 through the byte cast, so the
            // download covers more than one buffer.
            var content = Enumerable.Range(0, 9000).Select(x => (byte)x).ToArray();
            // The program-update upload needs no bearer token. Version 999.0 is reported below as
            // newer.
            await SendAsync(HttpMethod.Post, "/qualero-updates", null, new { Version = "999.0", Content = content });
            var product = "product-" + Guid.NewGuid();
            // Per-product updates are stored under the product name and require the user's token.
            await SendAsync(HttpMethod.Post, "/software-updates/" + product, session.AccesToken, new { Version = "2.0", ReleaseNotesName = "Notes", ReleaseNotesUrl = "https://notes.example/2.0", Content = content });

            var program = TransactionFactory.Instance.MakeQualeRoUpdateTransaction();
            Assert.True(await program.CheckForUpdate());
            Assert.True(await program.DownloadUpdate(), program.CurrentError);
            // The progress counter ends at the full 9000 bytes.
            Assert.Equal(content.Length, program.DownloadProgressInBytes);
            // The download lands in a fixed installer file name in the temp folder, with the bytes
            // exactly as uploaded.
            Assert.Equal(content, System.IO.File.ReadAllBytes(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "IxritraConnInstaller.exe")));

            var software = TransactionFactory.Instance.MakeSoftwareUpdateTransaction();
            // An installed 1.5 is older than 2.0, so an update is reported together with its
            // release-notes name and URL.
            Assert.Equal(Tuple.Create(true, "Notes", "https://notes.example/2.0"), await software.CheckForUpdate(product, "1.5"));
            // An installed 2.0 equals the published version, so no update is reported and the note
            // fields are empty strings.
            Assert.Equal(Tuple.Create(false, string.Empty, string.Empty), await software.CheckForUpdate(product, "2.0"));
            Assert.Empty(software.CurrentError);
        }

        [Fact]
        public async Task GetEntitlementEndsInTheRefusal()
        {
            await SignInAsync();
            var product = "product-" + Guid.NewGuid();

            // Get and the service checkout name the tray (FileNotFoundException here); beneath them, a
            // licence file in the public folder comes first and is verified against the embedded key.
            Environment.SetEnvironmentVariable("IXRITRA_LICENSE_DIR", TestEnvironment.Root);
            // Entitlement data with a valid shape but a signature that fails verification against
            // the embedded key.
            var forged = new { Type = "Flexible", MachineData = "", Pools = new[] { new { Name = "Default", Entitlement = new { Name = product, CacheExpiryDate = DateTime.UtcNow.AddDays(30), Rights = new Dictionary<string, string>(), Items = new object[0], Versions = new[] { new { Version = "1.0", DigitalSignature = Convert.ToBase64String(new byte[256]), PublicCodes = new[] { "A" }, CodesByDate = new object[0] } } } } } };
            // The licence file is gzip-compressed JSON named after the product with a .key
            // extension.
            using (var gzip = new GZipStream(File.Create(Path.Combine(StoreHelpers.PublicSettingsDir, product + ".key")), CompressionLevel.Fastest))
            {
                gzip.Write(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(forged)));
            }
            // The private lookup is called through reflection because the public paths go through
            // the tray.
            var getEntitlementSet = typeof(EntitlementManager).GetMethod("GetEntitlementSet", BindingFlags.NonPublic | BindingFlags.Instance);
            var results = await (Task<List<Tuple<string, string, EntitlementPackages.VerifyStatus, EntitlementSet>>>)getEntitlementSet.Invoke(EntitlementManager.Instance, new object[] { new Dictionary<string, string> { { product, "1.0" } } });
            // There is one result per requested product and version. The failed signature gives
            // InvalidSignature and no entitlement set.
            Assert.Equal(Tuple.Create(product, "1.0", EntitlementPackages.VerifyStatus.InvalidSignature, (EntitlementSet)null), results.Single());

            // The service's answer, as the checkout adds it: refused, so no subscription.
            using (var client = XIDClientFactory.MakeClient())
            {
                // The service's refusal is fed through Add just as the checkout would do it, and
                // Add's first item is the status.
                var refused = await EntitlementManager.Instance.Add(EntitlementManager.DesktopApplicationsProductName, "1.0", await client.GetEntitlementAsync(Store.Instance.Token, EntitlementManager.DesktopApplicationsProductName, "1.0", MachineIdentification.SingleIdentifierAsBase64()));
                Assert.Equal("You have no subscription for this product.", EntitlementPackages.GetErrorMessage(refused.Item1));
            }
        }

        [Fact]
        public async Task ActivityRecordsAreQueuedWrittenToTheDayFileAndUploaded()
        {
            var session = (await SignInAsync()).CurrentSessionToken;
            var name = "activity-" + Guid.NewGuid();
            // Two records with the same name, the second with a count of 2.
            ActivityLogger.AddActivtyToQueue("Metric", "Use", name);
            ActivityLogger.AddActivtyToQueue("Metric", "Use", name, count: 2);

            // The append loop writes the queue to today's file every ten seconds.
            var file = Path.Combine(StoreHelpers.SettingsDir, $"activity-{Process.GetCurrentProcess().SessionId}-{DateTime.Now:yyyy-MM-dd}.dat");
            // Waits up to 30 × 500 ms, that is 15 seconds, which covers one ten-second append
            // cycle.
            for (var i = 0; i < 30 && !(File.Exists(file) && EfficientActivityLogFileFormat.ReadALMsFromFile(file).Any(x => x.Name == name)); i++)
            {
                await Task.Delay(500);
            }
            // The file holds both records separately; they are not merged on write.
            Assert.Equal(2, EfficientActivityLogFileFormat.ReadALMsFromFile(file).Count(x => x.Name == name));

            // The upload loop asks the tray whether it is connected, so its step is called directly:
            // the records go merged, and the file is deleted.
            await (Task)typeof(ActivityLogger).GetMethod("SendLogFileAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ActivityLogger.backgroundLogger, new object[] { file });
            Assert.False(File.Exists(file));
            // The server keeps one merged record whose count is 1 + 2 = 3.
            Assert.Equal(3, (int)(await KeptAsync("/activity-log", session.AccesToken)).Single(x => (string)x["Name"] == name)["Count"]);
        }

        [Fact]
        public void AFailedSaveKeepsThePreviousStore()
        {
            // A unique store name keeps this file apart from the real stores.
            var name = "store-" + Guid.NewGuid();
            Directory.CreateDirectory(StoreHelpers.SettingsDir);
            // A one-byte file that stands for the previous saved store.
            File.WriteAllBytes(StoreHelpers.MakeFilename(name), new byte[] { 1 });

            // DPAPI cannot run here, so the save fails after the store is serialised.
            StoreHelpers.Save(name, new byte[48], stream => stream.WriteByte(2));
            // Only the file's existence is checked: the failed save did not delete it.
            Assert.True(File.Exists(StoreHelpers.MakeFilename(name)));
        }

        [Fact]
        public async Task SystemInformationIsRecorded()
        {
            var session = (await SignInAsync()).CurrentSessionToken;
            // The server's list is shared across tests, so only the growth from this count is
            // checked.
            var before = (await KeptAsync("/activity-log/system-information", session.AccesToken)).Count;

            await TransactionFactory.Instance.MakeLogTransaction().RecordSystemInformationAsync();

            var kept = await KeptAsync("/activity-log/system-information", session.AccesToken);
            Assert.Equal(before + 1, kept.Count);
            // The recorded entry carries the same operating-system version the program reports
            // locally.
            Assert.Equal(SystemID.GetOperatingSystemVersion(), (string)kept.Last()["OperatingSystemVersion"]);
        }
    }
}
