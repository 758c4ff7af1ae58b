/*
 * Runs offline sign-in in two steps. SendEmail creates a request identifier and has a transaction
 * send a sign-in email for the product details stored earlier by the three-argument UpdateView.
 * ProcessEmailAsync then passes the pasted email content, with the same identifier, to a fresh
 * transaction. On success it connects the system tray presenter, if one is set, and closes the
 * view; on failure it shows the transaction's error. Both steps lock the view while working and
 * unlock it afterwards.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QualeRo.Views;
using QualeRo.Models;
using System;

namespace QualeRo.Presenters
{
    class OfflineSignInPresenter
    {
        private OfflineSignInView view;
        private string emailContent;

        private string productName;
        private string productVersion;
        private List<string> listOfLicenseKeysToSurrender;
        /// <summary>
        /// Set by SendEmail and read by ProcessEmailAsync, which sends null if SendEmail never ran
        /// on this presenter.
        /// </summary>
        private string requestIdentifier;

        internal OfflineSignInPresenter(OfflineSignInView view)
        {
            this.view = view;

            IsSignedIn = false;
        }

        internal bool IsSignedIn { get; private set; }

        internal SystemTrayPresenter SystemTrayPresenter { get; set; }

        internal string EmailContent
        {
            get
            {
                return emailContent;
            }
            set
            {
                emailContent = value;
                // Each edit re-evaluates the OK button and clears any shown error.
                UpdateView(string.Empty);
            }
        }

        internal Boolean IsEmailContentFormatValid
        {
            get
            {
                // Checks only that some text is present; the content itself is not inspected.
                return string.IsNullOrEmpty(EmailContent) ? false : true;
            }
        }

        private void UpdateViewForWaiting()
        {
            view.EmailContentEnabled = false;
            view.OKEnabled = false;
            view.ContinueEnabled = false;
            view.Processing = true;

            view.ErrorMessageVisibility = false;
            view.ErrorMessage = string.Empty;
        }

        internal void UpdateView(string errorMessage)
        {
            view.EmailContentEnabled = true;
            view.OKEnabled = IsEmailContentFormatValid;
            view.ContinueEnabled = true;
            view.Processing = false;

            view.ErrorMessageVisibility = string.IsNullOrWhiteSpace(errorMessage) ? false : true;
            view.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Only stores the product details that both steps send; the view is not touched.
        /// </summary>
        internal void UpdateView(string productName, string productVersion, List<string> listOfLicenseKeysToSurrender)
        {
            this.productName = productName;
            this.productVersion = productVersion;
            this.listOfLicenseKeysToSurrender = listOfLicenseKeysToSurrender;
        }

        internal void SendEmail()
        {
            UpdateViewForWaiting();

            requestIdentifier = Guid.NewGuid().ToString();
            OfflineSignInTransaction transaction = TransactionFactory.Instance.MakeOfflineSignInTransaction();
            transaction.SendEmailSignIn(productName, productVersion, listOfLicenseKeysToSurrender, requestIdentifier);

            UpdateView(string.Empty);
        }

        internal async Task ProcessEmailAsync()
        {
            UpdateViewForWaiting();

            OfflineSignInTransaction transaction = TransactionFactory.Instance.MakeOfflineSignInTransaction();
            if (await transaction.SignInFromEmail(productName, productVersion, requestIdentifier, EmailContent))
            {
                IsSignedIn = true;
                if (SystemTrayPresenter != null)
                {
                    SystemTrayPresenter.Connect(transaction.Email, transaction.CurrentSessionToken);
                }
                view.Exit();
            }
            else
            {
                UpdateView(transaction.CurrentError);
            }
        }
    }
}
