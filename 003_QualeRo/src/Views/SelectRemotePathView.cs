/*
 * Contract for the remote path selection window, whose only member is Exit.
 */
using System.Windows;

namespace QualeRo.Views
{
    internal interface SelectRemotePathView
    {
        /**
         * \brief Exit the SelectRemotePath view.
         */
        void Exit();
    }
}
