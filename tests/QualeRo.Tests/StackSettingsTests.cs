/*
 * Checks how the stack settings choose the service stack and its addresses. The choice comes from
 * QUALERO_STACK when the saved file cannot be read, and from the saved XML file otherwise. Each
 * helper writes the file under LocalApplicationData and restores the environment variables and
 * choice it changed, since these are process-wide and shared with the other tests.
 */
using System;
using System.IO;
using Ixritra.Service.Common.Config;
using Ixritra.Services.Config;
using StackSettings = Ixritra.Services.Config.Settings;
using Xunit;

namespace QualeRo.Tests
{
    public class StackSettingsTests
    {
        /// <summary>
        /// Fixed per-user path that Load reads and deletes when it cannot parse it.
        /// </summary>
        private static string SettingsFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ixritra", "ServiceStack", "settings.config");

        private static void WriteSettingsFile(string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));
            File.WriteAllText(SettingsFile, content);
        }

        /// <summary>An unreadable file makes Load start over from the defaults, which read QUALERO_STACK.</summary>
        private static ServiceStackChoice ChoiceFromEnvironment(string value)
        {
            var old = Environment.GetEnvironmentVariable("QUALERO_STACK");
            try
            {
                Environment.SetEnvironmentVariable("QUALERO_STACK", value);
                WriteSettingsFile("not a settings file");
                StackSettings.Load();
                // Load deleted the unreadable file.
                Assert.False(File.Exists(SettingsFile));
                return StackSettings.Instance.ServiceStackChoice;
            }
            finally
            {
                // Restored in finally so a failed assert does not leave the stack choice changed
                // for other tests.
                Environment.SetEnvironmentVariable("QUALERO_STACK", old);
            }
        }

        [Fact]
        public void EnvironmentChoosesTheStack()
        {
            Assert.Equal(ServiceStackChoice.Staging, ChoiceFromEnvironment("Staging"));
            // "1" selects Development.
            Assert.Equal(ServiceStackChoice.Development, ChoiceFromEnvironment("1"));
            // Lower-case "staging" does not match and falls back to Production, so the match is
            // case-sensitive.
            Assert.Equal(ServiceStackChoice.Production, ChoiceFromEnvironment("staging"));
            Assert.Equal(ServiceStackChoice.Production, ChoiceFromEnvironment(null));
        }

        [Theory]
        [InlineData("Production", "https://api.cloudvendor.example", "https://id.cloudvendor.example")]
        [InlineData("Development", "https://uat-api.test.cloudvendor.example", "https://uat-id.test.cloudvendor.example")]
        [InlineData("Staging", "https://uat-api.test.cloudvendor.example", "https://uat-id.test.cloudvendor.example")]
        [InlineData("Unknown", null, null)]
        public void SavedFileChoosesTheAddresses(string stack, string api, string identity)
        {
            var before = StackSettings.Instance.ServiceStackChoice;
            var local = Environment.GetEnvironmentVariable("QUALERO_SERVICE_ADDRESS");
            // The local server's address override is cleared so the addresses come from the stack
            // choice in the file.
            Environment.SetEnvironmentVariable("QUALERO_SERVICE_ADDRESS", null);
            // XML in the data-contract namespace that the settings serializer reads.
            WriteSettingsFile($"<Settings xmlns=\"http://schemas.datacontract.org/2004/07/Ixritra.Services.Config\"><ServiceStackChoice>{stack}</ServiceStackChoice></Settings>");
            try
            {
                if (api == null)
                {
                    // A value the enum does not name cannot be read: the file goes and the defaults come back.
                    Assert.Equal("https://id.cloudvendor.example", Entitlements.IdentityProviderBaseUrl);
                    Assert.False(File.Exists(SettingsFile));
                    return;
                }
                // Reading the addresses picks up the file just written. Development and Staging
                // resolve to the same pair.
                Assert.Equal(api, Entitlements.EntitlementsServiceUrl);
                Assert.Equal(identity, Entitlements.IdentityProviderBaseUrl);
            }
            finally
            {
                // Restores the file, the override and the earlier choice, so later tests again use
                // the local server.
                File.Delete(SettingsFile);
                Environment.SetEnvironmentVariable("QUALERO_SERVICE_ADDRESS", local);
                StackSettings.Instance.ServiceStackChoice = before;
            }
        }
    }
}
