using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// The OAuth state of a sign-in: a random nonce and its HMAC under the caller's key, so the
    /// callback can tell a state this application made from any other.
    /// </summary>
    public static class SignInState
    {
        public static string CreateState(string key)
        {
            var nonce = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(16));
            return nonce + "." + Sign(nonce, key);
        }

        /// <summary>
        /// True when state is a nonce followed by its HMAC under key.
        /// </summary>
        public static bool ValidateState(string state, string key)
        {
            var parts = state?.Split('.');
            if (parts == null || parts.Length != 2)
            {
                return false;
            }
            return CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Sign(parts[0], key)), Encoding.ASCII.GetBytes(parts[1]));
        }

        private static string Sign(string nonce, string key)
        {
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                return Base64UrlEncoder.Encode(hmac.ComputeHash(Encoding.UTF8.GetBytes(nonce)));
            }
        }
    }
}
