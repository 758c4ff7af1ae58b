/*
 * Fills the updates window with the installed products and, separately, checks for an update to
 * the application itself. The product list is built in the constructor, and only when signed in.
 * The self-update check runs on a thread-pool thread and ends in one of four states: update in
 * progress, error, up to date, or a callback handed to the view. That callback downloads on
 * another pool thread and reports progress as a percentage through the transaction's event. On
 * success it runs the update and exits.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QualeRo.Views;
using QualeRo.Models;
using QualeRo.Utils;
using System.Threading;

namespace QualeRo.Presenters
{
    class UpdatePresenter
    {
        private SoftwareUpdatesWindow view;
        private QualeRoUpdateTransaction qualeRoUpdateTransaction;

        internal UpdatePresenter(SoftwareUpdatesWindow view, bool isSignedIn)
        {
            this.view = view;

            this.qualeRoUpdateTransaction = TransactionFactory.Instance.MakeQualeRoUpdateTransaction();

            StartShowUpdates(isSignedIn);

            ThreadPool.QueueUserWorkItem(this.StartQualeRoUpdateActions);
        }

        private void StartShowUpdates(bool isSignedIn)
        {
            var productsAndVersions = new List<UpdateViewModel>();
            if (isSignedIn)
            {
                var installedProducts = ProductSearch.GetInstalledProductsWithVersions();
                foreach (var installedProduct in installedProducts)
                {
                    // A product is skipped when its key or its version is empty; an empty display
                    // name is still listed.
                    if (!string.IsNullOrEmpty(installedProduct.Key) && !string.IsNullOrEmpty(installedProduct.Value.Item2))
                    {
                        var productName = installedProduct.Key;
                        var displayName = installedProduct.Value.Item1;
                        var productVersion = installedProduct.Value.Item2;
                        productsAndVersions.Add(new UpdateViewModel(displayName, productName, productVersion));
                    }
                }
            }

            view.CheckUpdates(productsAndVersions);
        }

        private async void StartQualeRoUpdateActions(Object stateInfo)
        {
            await CheckForQualeRoUpdateAsync();
        }

        private async Task CheckForQualeRoUpdateAsync()
        {
            // If an update is already running, the check is skipped and the view shows it in
            // progress.
            if (qualeRoUpdateTransaction.IsInUpdate())
            {
                view.ShowQualeRoUpdating();
            }
            else
            {
                view.ShowQualeRoCheckingForUpdates();
                bool isUpdateAvailable = await qualeRoUpdateTransaction.CheckForUpdate();

                // An error takes precedence over the availability result.
                if (!string.IsNullOrEmpty(qualeRoUpdateTransaction.CurrentError))
                {
                    view.ShowQualeRoUpdateError(qualeRoUpdateTransaction.CurrentError);
                }
                else if (!isUpdateAvailable)
                {
                    view.ShowQualeRoUpToDate();
                }
                else
                {
                    // The view receives QualeRoUpdate as a callback, so downloading starts only
                    // when the view invokes it.
                    view.QualeRoUpdateIsReady(this.QualeRoUpdate);
                }
            }
        }

        private void QualeRoUpdate()
        {
            ThreadPool.QueueUserWorkItem(this.DownloadAndRunQualeRoUpdate);
        }

        private async void DownloadAndRunQualeRoUpdate(Object stateInfo)
        {
            view.ShowQualeRoDownloadingUpdate(0);
            // Subscribed before the download starts, so progress is reported from the first bytes.
            qualeRoUpdateTransaction.DownloadProgressUpdated += qualeRoUpdateTransaction_DownloadProgressUpdated;

            if (await qualeRoUpdateTransaction.DownloadUpdate())
            {
                qualeRoUpdateTransaction.Update();

                // Exit QualeRo
                view.Exit();
            }
            else
            {
                view.ShowQualeRoUpdateError(qualeRoUpdateTransaction.CurrentError);
            }
        }

        private void qualeRoUpdateTransaction_DownloadProgressUpdated(object sender, EventArgs e)
        {
            // Percentage of bytes received, e.g. 25 MB of 100 MB gives 25. Multiplying by 100d
            // keeps the division in floating point, and Math.Round then rounds to the nearest
            // whole number.
            view.ShowQualeRoDownloadingUpdate((int)Math.Round(100d * qualeRoUpdateTransaction.DownloadProgressInBytes / qualeRoUpdateTransaction.UpdateSize));
        }
    }
}
