/*
 * Contract for the geoscience object publish window, exposing only Exit so callers can close it.
 */
using Ixritra.Id.Client.API.DataContracts;

namespace QualeRo.Views
{
    internal interface PublishGeoscienceObjectsView
    {
        /**
         * \brief Exit the PublishGeoscienceObjects view.
         */
        void Exit();
    }
}
