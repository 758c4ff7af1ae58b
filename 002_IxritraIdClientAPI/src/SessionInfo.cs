using System;
using Ixritra.Id.Client.API.DataContracts;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Static helpers that read claims from the payload of SessionToken.IdToken. Every call decodes
    /// the token again, and nothing is cached.
    /// </summary>
    public class SessionInfo
    {
        /// <summary>
        /// Get the unique ID for the session
        /// </summary>
        /// <param name="sessionToken">SessionToken containing the unique ID</param>
        /// <returns>
        /// Unique ID
        /// </returns>
        public static string GetIdentifier(SessionToken sessionToken)
        {
            var userToken = ParseUserToken(sessionToken.IdToken);
            // This is null when the token does not split into three parts or its payload
            // deserializes to null.
            var identifier = userToken?.sub;
            return identifier;
        }

        /// <summary>
        /// Get the user email
        /// </summary>
        /// <param name="sessionToken">SessionToken containing the user email</param>
        /// <returns>
        /// User email
        /// </returns>
        public static string GetEmail(SessionToken sessionToken)
        {
            var userToken = ParseUserToken(sessionToken.IdToken);
            var email = userToken?.email;
            return email;
        }

        /// <summary>
        /// Get the user name
        /// </summary>
        /// <param name="sessionToken">SessionToken containing the user email</param>
        /// <returns>
        /// User name
        /// </returns>
        public static string GetName(SessionToken sessionToken)
        {
            var userToken = ParseUserToken(sessionToken.IdToken);
            // A token that cannot be parsed gives an empty string here, while GetIdentifier and
            // GetEmail give null in the same case.
            if (userToken == null)
                return string.Empty;
            var email = userToken.email;
            var given_name = userToken.given_name;
            var family_name = userToken.family_name;

            // Fallback order: "given family", then given alone, then family alone, then email.
            // Example: given "Ana" with a blank family name gives "Ana".
            if (!string.IsNullOrWhiteSpace(given_name) && !string.IsNullOrWhiteSpace(family_name))
                return $"{given_name} {family_name}";
            if (!string.IsNullOrWhiteSpace(given_name))
                return given_name;
            if (!string.IsNullOrWhiteSpace(family_name))
                return family_name;
            return email;
        }

        /// <summary>
        /// Get the expiry time
        /// </summary>
        /// <param name="sessionToken">SessionToken containing the user email</param>
        /// <returns>
        /// Expiry time (UTC)
        /// </returns>
        public static DateTime GetExpiryTime(SessionToken sessionToken)
        {
            var userToken = ParseUserToken(sessionToken.IdToken);
            // exp counts seconds from the Unix epoch in UTC. For example, exp 86400 gives
            // 1970-01-02 00:00 UTC.
            var unixStartDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var expiry = unixStartDate.AddSeconds(userToken.exp);

            // Returns the earlier of the stored expiry and the token's exp, so the reported expiry
            // never passes either limit.
            if (sessionToken.Expiry <= expiry)
                return sessionToken.Expiry;

            return expiry;
        }

        /// <summary>
        /// Treats the token as header.payload.signature and decodes only the payload as base64url
        /// JSON.
        /// </summary>
        private static OAuthUserToken ParseUserToken(string user_token)
        {
            var splits = user_token.Split('.');
            // Any other part count, such as an opaque token, gives null rather than an exception.
            if (splits.Length != 3)
                return null;
            // Base64UrlEncoder accepts the URL-safe alphabet and missing '=' padding.
            var json = Base64UrlEncoder.Decode(splits[1]);
            var userToken = JsonConvert.DeserializeObject<OAuthUserToken>(json);

            if (userToken == null)
                return null;

            return userToken;
        }
    }
}
