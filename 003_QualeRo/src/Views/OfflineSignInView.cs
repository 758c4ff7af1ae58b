/*
 * Contract for an offline sign-in window driven by write-only properties that toggle inputs,
 * buttons, a busy state and an error message, plus Exit to close it.
 */
using System.Security.Cryptography;

namespace QualeRo.Views
{
    internal interface OfflineSignInView
    {
        bool EmailContentEnabled { set; }
        bool OKEnabled { set; }
        bool ContinueEnabled { set; }
        bool Processing { set; }
        bool ErrorMessageVisibility { set; }
        string ErrorMessage { set; }

        /*
         * \brief Exit the OfflineSignIn view.
         */
        void Exit();
    }
}
