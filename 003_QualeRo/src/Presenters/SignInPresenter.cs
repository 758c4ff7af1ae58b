/*
 * Runs a sign-in form through the SignInView interface. Each setter for email, password or the
 * keep-session flag stores the value, re-enables the inputs and clears any message. SignIn locks
 * the view, runs a sign-in transaction from TransactionFactory and copies its result into
 * IsSignedIn. On success it passes the email and session id to SystemTrayPresenter, if one is set,
 * and closes the view; on failure it restores the view with the transaction's error.
 */
using System;
using QualeRo.Models;
using QualeRo.Views;

namespace QualeRo.Presenters
{
    internal class SignInPresenter
    {
        private readonly SignInView view;
        private string email;
        private string password;
        private bool keepSession;

        internal SignInPresenter(SignInView view)
        {
            this.view = view;
            IsSignedIn = false;
        }

        /// <summary>
        /// Starts false and changes only in SignIn, which copies the transaction's result.
        /// </summary>
        internal bool IsSignedIn { get; private set; }

        /// <summary>
        /// Optional: when null, a successful sign-in still closes the view but tells no tray
        /// presenter.
        /// </summary>
        internal SystemTrayPresenter SystemTrayPresenter { get; set; }

        internal string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
                // Passing an empty message hides and clears any earlier error as soon as the user
                // edits a field.
                UpdateView(string.Empty);
            }
        }

        internal string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                UpdateView(string.Empty);
            }
        }

        internal bool KeepSession
        {
            get
            {
                return keepSession;
            }
            set
            {
                keepSession = value;
                UpdateView(string.Empty);
            }
        }

        internal bool IsIdFormatValid
        {
            get
            {
                // Only checks for a non-empty value, so "x" counts as a valid id.
                return !string.IsNullOrEmpty(email);
            }
        }

        internal bool IsPasswordFormatValid
        {
            get
            {
                return !string.IsNullOrEmpty(password);
            }
        }

        /// <summary>
        /// Disables every input and Submit while the transaction runs, so a second submit cannot
        /// start.
        /// </summary>
        private void UpdateViewForWaiting()
        {
            view.SubmitEnabled = false;
            view.IdEnabled = false;
            view.PasswordEnabled = false;
            view.Processing = true;
            view.SubmitMessageBoxVisibility = false;
            view.SubmitMessage = string.Empty;
        }

        private void UpdateView(string submitMessage)
        {
            // Submit needs both fields non-empty: email "a@b" with an empty password gives false.
            view.SubmitEnabled = IsIdFormatValid && IsPasswordFormatValid;
            view.IdEnabled = true;
            view.PasswordEnabled = true;
            view.Processing = false;
            // The message box shows only for a non-empty message, so UpdateView(string.Empty)
            // hides it.
            view.SubmitMessageBoxVisibility = !string.IsNullOrEmpty(submitMessage);
            view.SubmitMessage = submitMessage;
        }

        internal virtual void SignIn(object stateInfo)
        {
            UpdateViewForWaiting();

            var signInTransaction = TransactionFactory.Instance.MakeSignInTransaction();
            signInTransaction.SignIn(email, password, keepSession);
            // Set before branching so callers see the result even when the view has closed.
            IsSignedIn = signInTransaction.IsSignedIn;
            string message = signInTransaction.CurrentError;
            Guid sessionID = signInTransaction.CurrentSessionGuid;

            if (IsSignedIn)
            {
                if (this.SystemTrayPresenter != null)
                {
                    this.SystemTrayPresenter.Connect(email, sessionID);
                }
                // On success the view is closed and not restored.
                view.Exit();
            }
            else
            {
                // On failure the inputs come back and CurrentError is shown; an empty error leaves
                // the box hidden.
                UpdateView(message);
            }
        }
    }
}
