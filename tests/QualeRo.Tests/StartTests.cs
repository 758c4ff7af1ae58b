/*
 * Exercises start-up pieces through their public surface: command-line switch parsing, matching a
 * browser redirect to a registered callback, translation with fallback and UI culture selection,
 * and resource lookups. The tests share process-wide state (GenericBrowserRequests.Instance,
 * Store.Instance and the thread's UI culture), so the test that changes the store and culture puts
 * both back in a finally block.
 */
using System;
using System.Globalization;
using System.Threading;
using QualeRo.Properties;
using QualeRo.Settings;
using QualeRo.Translation;
using QualeRo.Utils;
using Xunit;

namespace QualeRo.Tests
{
    public class StartTests
    {
        [Fact]
        public void CommandLineReadsSwitchesAndSkipsPathAndCallbackUrl()
        {
            // The executable path and the callback URL both hold text that looks like switch
            // syntax (a colon, '=' and '-s'), and the asserts below check that neither becomes a
            // key.
            var args = new CommandLineArguments(new[]
            {
                @"C:\Program Files\Garsavia\QualeRo.exe",
                "-language=fr",
                "-hint_language=de",
                "-identifier",
                "com.garsavia.connector://login?code=a-1&state=-s",
            });

            Assert.Equal("fr", args["language"]);
            Assert.Equal("de", args["hint_language"]);
            // A switch given without '=' still yields a non-null value, so callers can test for
            // its presence with null.
            Assert.NotNull(args["identifier"]);
            Assert.Null(args["uninstall"]);
            Assert.Null(args["com.garsavia.connector://login?code"]);
            Assert.Null(args[@"C:\Program Files\Garsavia\QualeRo.exe"]);
        }

        [Fact]
        public void BrowserCallbackIsKeptForItsRedirectOnlyUntilCollected()
        {
            // Random suffixes keep these URIs apart from entries that other tests leave in the
            // shared singleton.
            string redirect = "http://127.0.0.1:5123/callback-" + Guid.NewGuid().ToString("N");
            string other = "http://127.0.0.1:5123/other-" + Guid.NewGuid().ToString("N");
            var requests = GenericBrowserRequests.Instance;
            requests.RegisterRedirectUri(redirect);
            requests.RegisterRedirectUri(other);
            Assert.Null(requests.GetResponse(redirect));

            // A response for an unregistered URI must not be recorded against either registered
            // redirect.
            requests.MatchResponse("http://127.0.0.1:5123/unregistered?code=9");
            requests.MatchResponse(redirect + "?code=42");

            Assert.Null(requests.GetResponse(other));
            Assert.Equal(redirect + "?code=42", requests.GetResponse(redirect));
            // Reading a response removes it, so a second read gives null.
            Assert.Null(requests.GetResponse(redirect));
        }

        [Fact]
        public void TranslatesIntoEachLanguageAndFallsBackToInput()
        {
            Translate.Init();
            // Writing entries directly keeps the assertions independent of the shipped dictionary
            // contents.
            Translate.RussianDictionary["Sign Out"] = "Выйти";
            Translate.ChineseDictionary["Sign Out"] = "登出";
            Translate.PiglatinDictionary["Sign Out"] = "Ignsay Outway";

            Assert.Equal("Выйти", Translate.TranslateString("Sign Out", Translate.GetLanguageCodeFromString("Russian")));
            // 'ZH_cn' must still select Chinese, so language codes are matched despite their case
            // and the underscore region.
            Assert.Equal("登出", Translate.TranslateString("Sign Out", "ZH_cn"));
            Assert.Equal("Ignsay Outway", Translate.TranslateString("Sign Out", Translate.GetLanguageCode(Language.Piglatin)));
            Assert.Equal("Sign Out", Translate.TranslateString("Sign Out", "en"));
            // A key missing from the Russian dictionary comes back unchanged.
            Assert.Equal("Exit", Translate.TranslateString("Exit", "ru"));

            var culture = Thread.CurrentThread.CurrentUICulture;
            string language = Store.Instance.Language;
            try
            {
                Store.Instance.Language = "ru";
                Translate.RefreshCurrentUIThreadCulture();
                Assert.Equal("ru", Thread.CurrentThread.CurrentUICulture.Name);

                // A first run: the store holds no language yet.
                Store.Instance.Language = string.Empty;
                Translate.RefreshCurrentUIThreadCulture();
                // With no stored language the UI culture falls back to English.
                Assert.Equal("en", Thread.CurrentThread.CurrentUICulture.Name);
            }
            finally
            {
                Store.Instance.Language = language;
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ResourcesGiveMessageTextAndStoreKeyButNoLicenceCacheKey()
        {
            Translate.Init();
            // The resource is a format string with the product at {1} and the machine at {0}, so
            // ("PC-2", "Oasis montaj") gives "Oasis montaj is already in use on PC-2."
            string text = TranslationManager.Instance.Translate(Resources.ComplianceValidate).ToString();
            Assert.Equal("Oasis montaj is already in use on PC-2.", string.Format(text, "PC-2", "Oasis montaj"));
            Assert.Equal(48, Resources.aes.Length);
            Assert.Null(Resources.entitlement_aes);
        }
    }
}
