using System;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Time helpers for token expiry checks.
    /// </summary>
    public static class TokenValidation
    {
        /// <summary>
        /// Seconds from the Unix epoch to time, which is taken as UTC.
        /// </summary>
        public static long GetEpochTime(DateTime time)
        {
            return (long)(time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
