/*
 * Contract for the geoscience object import window, exposing only Exit so callers can close it.
 */
using Ixritra.Id.Client.API.DataContracts;


namespace QualeRo.Views
{
    internal interface ImportGeoscienceObjectsView
    {
        /**
         * \brief Exit the ImportGeoscienceObjects view.
         */
        void Exit();
    }
}
