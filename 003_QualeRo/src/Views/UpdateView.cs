/*
 * Callbacks reporting update states: checking, up to date, error, download percentage, and a ready
 * version with its action.
 */
using System;

namespace QualeRo.Views
{
    internal interface UpdateView
    {
        void ShowCheckingForUpdates();

        void ShowUpToDate();

        void ShowError(string error);

        void ShowDownloadingUpdate(int percentComplete);

        void UpdateIsReady(Version newVersion, Action updateAction);
    }
}
