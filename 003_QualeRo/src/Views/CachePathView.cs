/*
 * Contract for a cache path window that callers fill with the stored publish and download cache
 * paths and later close with Exit.
 */
using System.Windows;


namespace QualeRo.Views
{
    internal interface CachePathView
    {
        /**
         * \brief Exits the view.
         */
        void Exit();

        /**
         * \brief Initializes the view to its initial state.
         *
         * \param[in] cachePublishPath Previously setup publish cache path.
         * \param[in] cacheDownloadPath Previously setup download cache path.
         */
        void ShowInitialState(string cachePublishPath, string cacheDownloadPath);
    }
}
