using System;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The tokens of one signed-in session as the identity service issues them. Expiry is UTC,
    /// counted from the moment the token is made.
    /// </summary>
    public class SessionToken
    {
        public SessionToken(string idToken, string accessToken, string refreshToken, int expiresInSeconds)
        {
            IdToken = idToken;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
            Expiry = DateTime.UtcNow.AddSeconds(expiresInSeconds);
        }

        public string IdToken { get; }

        public string AccessToken { get; }

        public string RefreshToken { get; }

        public DateTime Expiry { get; }

        /// <summary> The user's identifier (the id token's sub claim) </summary>
        public string GetIdentifier()
        {
            return SessionInfo.GetIdentifier(this);
        }
    }
}
