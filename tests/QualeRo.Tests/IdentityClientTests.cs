/*
 * Exercises the identity library's clients against the shared StandInServer: it signs in through
 * the sign-in page and then calls each service with the resulting session. The static constructor
 * sets the OAuth endpoints once for the class through the static SetOAuthParameters, which sign-in
 * URL generation, code exchange and refresh depend on. AuthorizeAsync does the browser step by
 * requesting the sign-in URL without following redirects and reading the code from the callback.
 * SignInAsync exchanges that code for a session. SendAsync sends raw JSON requests to seed or read
 * server data. Several tests use GUID-based names so data left on the shared server by other tests
 * or runs does not affect them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Ixritra.Id.Client.API;
using Newtonsoft.Json;
using Xunit;

namespace QualeRo.Tests
{
    /// <summary>
    /// The identity library's clients, built and called as XIDClient builds and calls them, against
    /// the stand-in identity service.
    /// </summary>
    public class IdentityClientTests
    {
        /// <summary>
        /// Creating and validating sign-in state both use this key, so a state created under any
        /// other key fails validation.
        /// </summary>
        private const string StateKey = "test-state-key";
        private static readonly string Base = StandInServer.Shared.Address;

        static IdentityClientTests()
        {
            // Token and refresh share one endpoint; the scope is already percent-encoded, with %20
            // between the four scopes.
            AuthenticationClient.SetOAuthParameters(new AuthenticationParameters
            {
                BaseUri = Base,
                SigninUri = Base + "/oauth2/authz",
                SignoutUri = Base + "/logout",
                TokenUri = Base + "/oauth2/access",
                RefreshUri = Base + "/oauth2/access",
                RedirectUri = "com.terra.connector://auth/login",
                ClientId = "YOUR_CLIENT_ID",
                ClientSecret = string.Empty,
                Scope = "openid%20profile%20email%20address"
            });
        }

        /// <summary> Follows the sign-in page to its callback and returns the code it carries </summary>
        private static async Task<string> AuthorizeAsync()
        {
            var state = SignInState.CreateState(StateKey);
            // Redirects are not followed so the Location header can be read; it points at the
            // custom-scheme redirect URI, which is not an HTTP address.
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var callback = (await browser.GetAsync(AuthenticationClient.GenerateSignInUrl(state))).Headers.Location;
                var query = HttpUtility.ParseQueryString(callback.Query);
                // The state echoed in the callback must validate against the key it was created
                // with before its code is used.
                Assert.True(SignInState.ValidateState(query["state"], StateKey));
                return query["code"];
            }
        }

        private static async Task<SessionToken> SignInAsync() => await AuthenticationClient.SingleSignOnAsync(await AuthorizeAsync());

        private static async Task<string> SendAsync(HttpMethod method, string path, string bearer, object body = null)
        {
            using (var http = new HttpClient())
            {
                // The body is sent as JSON only when one is given; the response text is returned
                // whatever the status code.
                var request = new HttpRequestMessage(method, Base + path) { Content = body == null ? null : new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearer);
                return await (await http.SendAsync(request)).Content.ReadAsStringAsync();
            }
        }

        [Fact]
        public async Task SignInByCodeGivesTheSeededUsersSession()
        {
            var code = await AuthorizeAsync();
            var session = await AuthenticationClient.SingleSignOnAsync(code);
            var client = new AuthenticationClient(Base);

            Assert.Equal("ana.lima@example.org", client.GetEmail(session));
            Assert.Equal("Ana Lima", client.GetName(session));
            // A fresh session expires about an hour from now; the 59 to 61 minute window leaves
            // room for the time the test takes.
            Assert.InRange(client.GetExpiryTime(session), DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddMinutes(61));
            Assert.True(await client.IsSignedInAsync(session));
            // An authorisation code is accepted once: exchanging it a second time yields null.
            Assert.Null(await AuthenticationClient.SingleSignOnAsync(code));
            Assert.False(SignInState.ValidateState(SignInState.CreateState("other-key"), StateKey));
        }

        [Fact]
        public async Task RefreshRaisesSessionUpdatedWithTheNewToken()
        {
            var session = await SignInAsync();
            var client = new AuthenticationClient(Base);
            var updates = new List<SessionToken>();
            // Collects every token announced through SessionUpdated, from this refresh and from
            // the compliance client's retry below.
            client.SessionUpdated += (s, e) => updates.Add(((SessionUpdatedEventArgs)e).UpdatedSessionToken);

            var refreshed = await client.RefreshSessionTokenAsync(session);

            Assert.True(refreshed.Item1);
            // The token passed to SessionUpdated is the same instance the refresh returns in
            // Item3.
            Assert.Same(refreshed.Item3, updates.Single());
            Assert.NotEqual(session.AccessToken, refreshed.Item3.AccessToken);
            // Refreshing from the original session a second time is refused with (false, true,
            // null); only the token from the first refresh carries on.
            Assert.Equal(Tuple.Create(false, true, (SessionToken)null), await client.RefreshSessionTokenAsync(session));

            // A call refused for its access token refreshes the session once and is sent again.
            var compliance = new ComplianceClient(Base);
            compliance.SessionUpdated += (s, e) => updates.Add(((SessionUpdatedEventArgs)e).UpdatedSessionToken);
            // An access token the server does not know is paired here with the live refresh token.
            // ClearAsync still succeeds, because the client refreshes on the refusal, raises
            // SessionUpdated and sends the request again.
            Assert.True(await compliance.ClearAsync(new SessionToken(session.IdToken, "unknown", refreshed.Item3.RefreshToken, 60), "machine-refresh"));
            // The last announced token is the one the compliance client obtained, and it is signed
            // in.
            Assert.True(await client.IsSignedInAsync(updates.Last()));
        }

        [Fact]
        public async Task UnknownAccessTokenIsNotSignedIn()
        {
            var session = await SignInAsync();
            var unknown = new SessionToken(session.IdToken, "unknown", null, 60);

            Assert.False(await new AuthenticationClient(Base).IsSignedInAsync(unknown));
            // CheckTokenValidAsync gives (false, true) for an unknown access token and (true,
            // false) for a live session.
            Assert.Equal(Tuple.Create(false, true), await new AuthenticationClient(Base).CheckTokenValidAsync(unknown));
            Assert.Equal(Tuple.Create(true, false), await new AuthenticationClient(Base).CheckTokenValidAsync(session));
            // Entitlements report the refusal as an error string instead of throwing.
            Assert.Equal("Not signed in", (await new EntitlementsClient(Base).GetServers(unknown)).Error);
        }

        [Fact]
        public async Task LicenceSideRefuses()
        {
            var session = await SignInAsync();
            var rights = new RightsClient(Base);

            // Each licence-side call is refused for this user; the clients show it as null, false
            // or IsAllowed false rather than throwing.
            Assert.Null(await rights.GetRightsAndExpiryAsync(session, "ODB"));
            Assert.Null(await rights.GetEntitlementAsync(session, "DesktopApplications", "2024.1", "machine"));
            Assert.Null(await rights.RegisterAsCurrentInstanceAsync(session, "ODB", "machine"));
            Assert.False(await rights.CheckIfStillCurrentAsync(session, "ODB", "machine", "key"));
            Assert.False(await new TicketClient(Base).CanIssueTicketAsync(session, "print", new Dictionary<string, string>()));
            Assert.Null(await new TicketClient(Base).GetTicketAsync(session, "print", new Dictionary<string, string>()));
            Assert.Null(await new SubscriptionClient(Base).GetLicensesAsync(session, new List<string> { "ODB" }));
            Assert.Null(await new MXDepositClient(Base).KeyAsync(session));
            Assert.False((await new LicenseMigrationClient(Base).SurrenderAsync(session, new List<string> { "key" })).Item1);
            Assert.False((await new AuthorizationClient(Base).IsExternalApplicationAllowedAsync(session, new ExternalAuthorizationRequest())).IsAllowed);
            var licenseToken = await new LicensesClient(Base).GetLicenseToken(session, Guid.NewGuid(), "CENTRAL_SERVER_INSTANCE_LOGIN_LI");
            Assert.Null(licenseToken.Token);
            // The licence token call reports a reason as well: no token, and an error starting
            // with Refused.
            Assert.StartsWith("Refused", licenseToken.Error);
        }

        [Fact]
        public async Task ActivityLogAndSystemInformationAreKept()
        {
            var session = await SignInAsync();
            var client = new ActivityLogClient(Base);
            // A unique name lets the test find its own entries among everything the shared server
            // has logged.
            var name = "activity-" + Guid.NewGuid();

            Assert.True(await client.LogActivityAsync(session, new ActivityLogMessage("Usage", "Open", name, "tests", 2, DateTime.UtcNow, new Dictionary<string, string> { { "k", "v" } })));
            Assert.True(await client.LogSystemInformationAsync(session, new LogSystemInformationRequest { ComputerId = name, Is64Bit = true }));

            // The stored entries are read back through raw GET requests with the session's access
            // token.
            Assert.Contains(name, await SendAsync(HttpMethod.Get, "/activity-log", session.AccessToken));
            Assert.Contains(name, await SendAsync(HttpMethod.Get, "/activity-log/system-information", session.AccessToken));
        }

        [Fact]
        public async Task NotificationsCountListMarkReadAndDelete()
        {
            var session = await SignInAsync();
            // Notification calls use a separate token obtained from the session, together with the
            // user's identifier.
            var jwt = await AuthenticationClient.GetNotificationTokenAsync(session);
            var user = session.GetIdentifier();
            var client = new NotificationsClient(Base);
            // A first poll with no cursor only fixes the current position, so the later poll
            // returns just the notifications added after it.
            var cursor = (await client.GetPollNotificationsAsync(jwt, user, null)).cursor;
            var ids = new[] { Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            foreach (var id in ids)
            {
                // Each notification is created through the raw endpoint with the notification
                // token, carrying its id as the message.
                await SendAsync(HttpMethod.Post, "/notifications/" + user, jwt, new { uuid = id, topic = "tests", content = new { title = "t", message = id } });
            }
            // The unread count is read after posting, so the later counts are checked relative to
            // it.
            var unread = await client.GetNewNotificationCountAsync(jwt, user);

            var polled = await client.GetPollNotificationsAsync(jwt, user, cursor);
            // The poll returns exactly the two new notifications in posting order, and a poll from
            // its returned cursor gives nothing more.
            Assert.Equal(ids, polled.notifications.Select(x => x.uuid));
            Assert.Empty((await client.GetPollNotificationsAsync(jwt, user, polled.cursor)).notifications);
            // With a limit of one, the full listing gives the later notification, ids[1], so the
            // newest comes first.
            Assert.Equal(ids[1], (await client.GetAllNotificationsAsync(jwt, user, 1, null)).notifications.Single().content.message);

            Assert.True(await client.SetNotificationAsReadAsync(jwt, user, ids[0], true));
            Assert.Equal(unread - 1, await client.GetNewNotificationCountAsync(jwt, user));
            Assert.True(await client.BulkSetNotificationsAsReadAsync(jwt, user, ids.ToList()));
            // Bulk marking both lowers the count by only one more, since ids[0] was already read:
            // unread - 2 in total.
            Assert.Equal(unread - 2, await client.GetNewNotificationCountAsync(jwt, user));
            Assert.True(await client.DeleteNotificationAsync(jwt, user, ids[0]));
            Assert.DoesNotContain((await client.GetAllNotificationsAsync(jwt, user, 100, null)).notifications, x => x.uuid == ids[0]);
            // Another user's notifications cannot be read with this token, and the client returns
            // null.
            Assert.Null(await client.GetAllNotificationsAsync(jwt, "someone-else", 100, null));
        }

        [Fact]
        public async Task ComplianceOpenCheckDefaultCloseAndClear()
        {
            var session = await SignInAsync();
            var client = new ComplianceClient(Base);
            // A unique application name keeps usage from other runs out of the in-use lists.
            var app = "app-" + Guid.NewGuid();
            var apps = new List<string> { app };

            // Records use of the application on machine-a under the name Alpha; 11 is the value
            // the close below passes back.
            Assert.True(await client.OpenAsync(session, "machine-a", "Alpha", new List<ComplianceApplicationOpen> { new ComplianceApplicationOpen(app, "1.0", 11, "lic") }, new Dictionary<string, string>()));
            var check = await client.CheckAsync(session, "machine-b", "Beta", apps);
            // A second machine checking an application that is in use elsewhere gets SetAsDefault,
            // with Alpha listed as the machine using it.
            Assert.Equal(ComplianceStatus.SetAsDefault, check.Status);
            Assert.Equal(new[] { "Alpha" }, check.ProductInUseMachineNames[app]);

            Assert.True(await client.SetAsDefaultAsync(session, "machine-b", "Beta", apps));
            // Once machine-b has set itself as default, its own check succeeds.
            Assert.Equal(ComplianceStatus.Successful, (await client.CheckAsync(session, "machine-b", "Beta", apps)).Status);

            Assert.True(await client.CloseAsync(session, "machine-a", "Alpha", new List<ComplianceApplicationClose> { new ComplianceApplicationClose(app, 11, true) }));
            // Closing with the same 11 removes Alpha's use, so a third machine sees an empty list.
            Assert.Empty((await client.CheckAsync(session, "machine-c", "Gamma", apps)).ProductInUseMachineNames[app]);

            await client.OpenAsync(session, "machine-a", "Alpha", new List<ComplianceApplicationOpen> { new ComplianceApplicationOpen(app, "1.0", 12, "lic") }, new Dictionary<string, string>());
            // Clear drops machine-a's open use without a close for the open made with 12.
            Assert.True(await client.ClearAsync(session, "machine-a"));
            Assert.Empty((await client.CheckAsync(session, "machine-c", "Gamma", apps)).ProductInUseMachineNames[app]);
        }

        [Fact]
        public async Task UpdateChecksForTheProgramAndAProduct()
        {
            var session = await SignInAsync();
            // 5000 bytes counting 0 to 255 and wrapping round, since the byte cast keeps the low
            // eight bits: index 256 becomes 0.
            var content = Enumerable.Range(0, 5000).Select(x => (byte)x).ToArray();
            var product = "product-" + Guid.NewGuid();
            // The program update is posted with no token, the product update with the session's
            // access token.
            await SendAsync(HttpMethod.Post, "/qualero-updates", null, new { Version = "9.1", Content = content });
            await SendAsync(HttpMethod.Post, "/software-updates/" + product, session.AccessToken, new { Version = "2.0", ReleaseNotesName = "Notes", ReleaseNotesUrl = "https://notes.example/2.0", Content = content });

            var qualeRo = new QualeRoClient(Base);
            // An older version is offered the posted update, whose Length matches the 5000 bytes.
            var update = await qualeRo.IsQualeRoUpdateAvailable("1.0", "Linux");
            Assert.Equal(content.Length, update.Length);
            var blocks = new List<byte>();
            // Blocks are fetched by index with the download key and appended in order; together
            // they must equal the posted content.
            for (int block = 0; block < update.NumberOfBlocks; block++)
            {
                blocks.AddRange(await qualeRo.DownloadQualeRoBlock(update.DownloadKey, block));
            }
            Assert.Equal(content, blocks);
            // The version equal to the posted update gets null: no update is offered.
            Assert.Null(await qualeRo.IsQualeRoUpdateAvailable("9.1", "Linux"));

            var software = new SoftwareUpdateClient(Base);
            Assert.Equal("https://notes.example/2.0", (await software.IsUpdateAvailableAsync(session, product, "1.5", "Linux")).ReleaseNotesUrl);
            Assert.Equal(content, await software.DownloadAsync(session, product, "1.5", "Linux"));
            Assert.Null(await software.IsUpdateAvailableAsync(session, product, "2.0", "Linux"));
        }

        [Fact]
        public async Task CentralServersListTheSeededServer()
        {
            var session = await SignInAsync();

            var server = (await new EntitlementsClient(Base).GetServers(session)).Servers.Single();

            // The seeded server is reported on the loopback address at the server's HTTPS port,
            // with no licences.
            Assert.Equal(StandInServer.Shared.HttpsPort, server.port);
            Assert.Equal("127.0.0.1", server.host);
            Assert.Empty(server.licenses);
        }
    }
}
