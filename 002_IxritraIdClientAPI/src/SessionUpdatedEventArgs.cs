using System;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// Carries the session token a client obtained by refreshing the session.
    /// </summary>
    public class SessionUpdatedEventArgs : EventArgs
    {
        public SessionUpdatedEventArgs(SessionToken updatedSessionToken)
        {
            UpdatedSessionToken = updatedSessionToken;
        }

        public SessionToken UpdatedSessionToken { get; }
    }
}
