/*
 * Write-only settings a sign-in presenter pushes to its form, plus a way to close it.
 */
namespace QualeRo.Views
{
    internal interface SignInView
    {
        bool SubmitEnabled { set; }

        bool IdEnabled { set; }

        bool PasswordEnabled { set; }

        bool Processing { set; }

        bool SubmitMessageBoxVisibility { set; }

        string SubmitMessage { set; }

        void Exit();
    }
}
