/*
 * Contract for a window that reports each stage of the self-update cycle: checking, up to date,
 * error text, download progress as an integer percentage, and ready.
 */
using System;
using System.Windows;

namespace QualeRo.Views
{
    /// <summary>
    /// QualeRoUpdateIsReady receives the update step as an Action instead of running it, so the
    /// update runs only when the view invokes that delegate.
    /// </summary>
    internal interface QualeRoUpdateView
    {
        /**
         * \brief Show message indicating QualeRo is checking for updates.
         */
        void ShowQualeRoCheckingForUpdates();

        /**
         * \brief Show message indicating QualeRo is up to date.
         */
        void ShowQualeRoUpToDate();

        /**
         * \brief Show message indicating QualeRo update error.
         */
        void ShowQualeRoUpdateError(string error);

        /**
         * \brief Show message indicating QualeRo is downloading an update.
         *
         * \param[in] percentComplete Percent completion of the update download.
         */
        void ShowQualeRoDownloadingUpdate(int percentComplete);

        /**
         * \brief Show message indicating QualeRo update is ready.
         *
         * \param[in] updateAction When clicked starts the update action.
         */
        void QualeRoUpdateIsReady(Action updateAction);
    }
}
