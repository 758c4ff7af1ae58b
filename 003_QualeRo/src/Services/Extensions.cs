/*
 * Builds the client API's SessionToken from a stored settings token, turning its absolute expiry
 * into a count of seconds remaining.
 */
using System;
using Ixritra.Id.Client.API;

namespace QualeRo.Services
{
    /// <summary>
    /// Class for extension methods
    /// </summary>
    internal static class Extensions
    {
        internal static SessionToken CreateToken(this Settings.SessionToken sessionToken)
        {
            // Convert.ToInt32 rounds the seconds (90.6 becomes 91), and an expiry already past
            // gives a negative count.
            return new SessionToken(sessionToken.IdToken, sessionToken.AccesToken, sessionToken.RefreshToken, Convert.ToInt32((sessionToken.Expiry - DateTime.UtcNow).TotalSeconds));
        }
    }
}
