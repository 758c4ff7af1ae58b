/*
 * Checks how SessionInfo reads claims from an ID token: the identifier, the email, a display name
 * with fallbacks, and an expiry that takes the earlier of the token's exp claim and the session's
 * own Expiry. IdToken builds an unsigned three-part token from a JSON payload, and a token that is
 * not in three parts yields null or empty values.
 */
using System;
using System.Text;
using Ixritra.Id.Client.API;
using Xunit;

namespace QualeRo.Tests
{
    public class SessionInfoTests
    {
        internal static string IdToken(string payloadJson)
        {
            // Base64url encoding: trailing padding is dropped, and + and / become - and _.
            static string Part(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            // Header with alg none, the payload, and a literal signature part, so only the
            // payload's claims matter.
            return Part("{\"alg\":\"none\"}") + "." + Part(payloadJson) + ".sig";
        }

        [Fact]
        public void ReadsClaimsWithNameFallbacksAndEarlierExpiry()
        {
            // exp 86400 is one day after the Unix epoch, far before the session's own expiry, so
            // the claim wins.
            var full = new SessionToken(IdToken("{\"sub\":\"u-1\",\"email\":\"ana@example.org\",\"given_name\":\"Ana\",\"family_name\":\"Lima\",\"exp\":86400}"), "a", "r", 3600);
            Assert.Equal("u-1", SessionInfo.GetIdentifier(full));
            Assert.Equal("ana@example.org", SessionInfo.GetEmail(full));
            Assert.Equal("Ana Lima", SessionInfo.GetName(full));
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc), SessionInfo.GetExpiryTime(full));

            // A whitespace family name is ignored, leaving the given name alone.
            Assert.Equal("Ana", SessionInfo.GetName(new SessionToken(IdToken("{\"given_name\":\"Ana\",\"family_name\":\" \"}"), "a", "r", 1)));
            Assert.Equal("Lima", SessionInfo.GetName(new SessionToken(IdToken("{\"family_name\":\"Lima\"}"), "a", "r", 1)));
            // With neither name claim present, the email is used as the name.
            Assert.Equal("ana@example.org", SessionInfo.GetName(new SessionToken(IdToken("{\"email\":\"ana@example.org\"}"), "a", "r", 1)));

            var later = new SessionToken(IdToken("{\"exp\":4102444800}"), "a", "r", 60);
            // The far-future exp loses to the session's short Expiry.
            Assert.Equal(later.Expiry, SessionInfo.GetExpiryTime(later));
        }

        [Fact]
        public void TokenThatIsNotThreePartsGivesNullOrEmpty()
        {
            var opaque = new SessionToken("opaque-token", "a", "r", 60);
            Assert.Null(SessionInfo.GetIdentifier(opaque));
            Assert.Null(SessionInfo.GetEmail(opaque));
            // The name falls back to an empty string rather than null.
            Assert.Equal(string.Empty, SessionInfo.GetName(opaque));
        }
    }
}
