using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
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
        private static readonly string Base;

        /// <summary> Starts the stand-in before any client reads the service addresses </summary>
        static ProgramCoreTests()
        {
            Base = StandInServer.Shared.Address;
        }

        /// <summary> Signs in as the browser callback does: the sign-in page's code and state go to the transaction </summary>
        private static async Task<SignInTransaction> SignInAsync()
        {
            string signOnUrl;
            using (var client = XIDClientFactory.MakeClient())
            {
                signOnUrl = client.GenerateSignOnUrl();
            }
            using (var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var callback = (await browser.GetAsync(signOnUrl)).Headers.Location;
                Assert.Equal("com.garsavia.connector", callback.Scheme);
                var query = HttpUtility.ParseQueryString(callback.Query);
                var transaction = TransactionFactory.Instance.MakeSignInTransaction();
                await transaction.SingleSignOnAsync(query["code"], query["state"]);
                return transaction;
            }
        }

        private static async Task SendAsync(HttpMethod method, string path, string bearer, object body)
        {
            using (var http = new HttpClient())
            {
                var request = new HttpRequestMessage(method, Base + path) { Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
                request.Headers.Authorization = bearer == null ? null : new AuthenticationHeaderValue("Bearer", bearer);
                (await http.SendAsync(request)).EnsureSuccessStatusCode();
            }
        }

        [Fact]
        public async Task BrowserSignInByCodeStoresTheUserAndSession()
        {
            var transaction = await SignInAsync();

            Assert.True(transaction.IsSignedIn, transaction.CurrentError);
            Assert.Equal("ana.lima@example.org", transaction.Email);
            Assert.Same(transaction.CurrentSessionToken, Store.Instance.Token);
            Assert.Equal("ana.lima@example.org", Store.Instance.Email);
            Assert.Equal("Ana Lima", Store.Instance.Name);
            Assert.False(string.IsNullOrEmpty(Store.Instance.ExternalId));

            // A code is good once: the second exchange fails and says so.
            var again = TransactionFactory.Instance.MakeSignInTransaction();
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
            Assert.NotEqual(session.RefreshToken, Store.Instance.Token.RefreshToken);

            // A refused access token is renewed with the refresh token.
            var current = Store.Instance.Token;
            var stale = new SessionToken(current.IdToken, "refused", current.RefreshToken, current.Expiry);
            Assert.Equal(Tuple.Create(true, false), await IxritraIDUtil.RenewAccessTokenAsync(stale));
            Assert.NotEqual(current.AccesToken, Store.Instance.Token.AccesToken);
            using (var client = XIDClientFactory.MakeClient())
            {
                Assert.True(await client.IsSignedInAsync(Store.Instance.Token));
            }

            // With the refresh token refused as well, the user must be signed out.
            var dead = new SessionToken(current.IdToken, "refused", "refused", current.Expiry);
            Assert.Equal(Tuple.Create(false, true), await IxritraIDUtil.RenewAccessTokenAsync(dead));
        }

        [Fact]
        public async Task SignOutClearsTheSession()
        {
            await SignInAsync();

            IxritraIDUtil.ClearSession();

            Assert.Null(Store.Instance.Token);
            Assert.Equal(string.Empty, Store.Instance.ExternalId);
            Assert.Equal(Tuple.Create(false, false), await IxritraIDUtil.IsLastSessionStillValidAsync());
        }

        [Fact]
        public async Task ComplianceOfAProgramIsOpenedCheckedAndClosed()
        {
            await SignInAsync();
            var name = "app-" + Guid.NewGuid();
            var apps = new List<ComplianceApplication> { new ComplianceApplication { ApplicationName = name, ApplicationVersion = "1.0", Pid = 4242 } };
            var machineId = MachineIdentification.SingleIdentifierAsBase64();
            using (var client = XIDClientFactory.MakeClient())
            {
                await client.ComplianceOpenAsync(Store.Instance.Token, machineId, Environment.MachineName, apps.Select(x => Tuple.Create(x.ApplicationName, x.ApplicationVersion, x.Pid, "licence")).ToList(), new Dictionary<string, string>());
                ComplianceStore.Add(apps, new Dictionary<string, string>(), true);
                Assert.Equal(new[] { Environment.MachineName }, (await client.ComplianceCheckAsync(Store.Instance.Token, "other-machine", "Other", new List<string> { name })).ProductInUseMachineNames[name]);

                var isLast = ComplianceStore.OpenApplications.ListOfOpenApplications.Values.Count(y => y.Item2 == name) <= 1;
                await client.ComplianceCloseAsync(Store.Instance.Token, machineId, Environment.MachineName, apps.Select(x => Tuple.Create(x.ApplicationName, x.Pid, isLast)).ToList());
                ComplianceStore.Remove(apps);
                Assert.Empty((await client.ComplianceCheckAsync(Store.Instance.Token, "other-machine", "Other", new List<string> { name })).ProductInUseMachineNames[name]);
                Assert.DoesNotContain(ComplianceStore.OpenApplications.ListOfOpenApplications.Values, x => x.Item2 == name);
            }
        }

        [Fact]
        public async Task NotificationsArePolledWithACursorAndMarkedRead()
        {
            var session = (await SignInAsync()).CurrentSessionToken;
            var transaction = TransactionFactory.Instance.MakeNotificationTransaction();
            var (_, _, cursor) = await transaction.GetPollNotificationsAsync(null);
            var id = Guid.NewGuid().ToString();
            string jwt;
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", session.AccesToken);
                jwt = await http.GetStringAsync(Base + "/oauth2/notification-token");
            }
            await SendAsync(HttpMethod.Post, "/notifications/" + Store.Instance.ExternalId, jwt, new { uuid = id, topic = "tests", content = new { title = "t", message = id } });

            var (got, unread, next) = await transaction.GetPollNotificationsAsync(cursor);
            Assert.True(got && unread);
            Assert.Equal(id, transaction.CurrentNotifications.Single().uuid);
            Assert.False((await transaction.GetPollNotificationsAsync(next)).Item1);

            await transaction.MarkNotificationAsRead(id);
            await transaction.GetAllNotificationsAsync();
            Assert.Empty(transaction.CurrentError);
            Assert.True(transaction.CurrentNotifications.Single(x => x.uuid == id).read);
        }

        [Fact]
        public async Task UpdateChecksFindAnUpdateOrNone()
        {
            var session = (await SignInAsync()).CurrentSessionToken;
            var content = Enumerable.Range(0, 9000).Select(x => (byte)x).ToArray();
            await SendAsync(HttpMethod.Post, "/qualero-updates", null, new { Version = "999.0", Content = content });
            var product = "product-" + Guid.NewGuid();
            await SendAsync(HttpMethod.Post, "/software-updates/" + product, session.AccesToken, new { Version = "2.0", ReleaseNotesName = "Notes", ReleaseNotesUrl = "https://notes.example/2.0", Content = content });

            var program = TransactionFactory.Instance.MakeQualeRoUpdateTransaction();
            Assert.True(await program.CheckForUpdate());
            Assert.True(await program.DownloadUpdate(), program.CurrentError);
            Assert.Equal(content.Length, program.DownloadProgressInBytes);
            Assert.Equal(content, System.IO.File.ReadAllBytes(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "IxritraConnInstaller.exe")));

            var software = TransactionFactory.Instance.MakeSoftwareUpdateTransaction();
            Assert.Equal(Tuple.Create(true, "Notes", "https://notes.example/2.0"), await software.CheckForUpdate(product, "1.5"));
            Assert.Equal(Tuple.Create(false, string.Empty, string.Empty), await software.CheckForUpdate(product, "2.0"));
            Assert.Empty(software.CurrentError);
        }
    }
}
