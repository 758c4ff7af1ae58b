/*
 * Represents a signed-out state: both constructors mark the transaction not signed in, with an
 * empty email and no session token, and the second also keeps the given error text.
 */
using System.Net.Mail;
using QualeRo.Models;

namespace QualeRo.Utils
{
    class NotSignedInTransactionImplementation : SignInTransaction
    {
        internal NotSignedInTransactionImplementation()
        {
            CurrentError = string.Empty;
            IsSignedIn = false;
            Email = string.Empty;
            CurrentSessionToken = null;
        }

        internal NotSignedInTransactionImplementation(string error)
        {
            CurrentError = error;
            IsSignedIn = false;
            Email = string.Empty;
            CurrentSessionToken = null;
        }
    }
}
