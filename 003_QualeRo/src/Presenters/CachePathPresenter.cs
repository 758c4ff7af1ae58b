/*
 * Passes the current publish and download cache folders to the view on construction. It exposes
 * IsValid and CachePaths for the dialog's outcome; the presenter never assigns these itself.
 */
using System;
using System.Windows;

using QualeRo.Views;

namespace QualeRo.Presenters
{
    internal class CachePathPresenter : PresenterBase<CachePathView>
    {
        private CachePathView view;

        internal CachePathPresenter(CachePathView view, string cachePublishPath, string cacheDownloadPath) : base(view)
        {
            this.view = view;
            view.ShowInitialState(cachePublishPath, cacheDownloadPath);
        }

        internal bool IsValid { get; set; }
        internal Tuple<string, string> CachePaths { get; set; }
    }

}
