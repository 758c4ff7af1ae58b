/*
 * Contract for a project upload window that is reset to its start state using dialog field values
 * supplied by the caller.
 */
using Ixritra.Id.Client.API.DataContracts;

namespace QualeRo.Views
{
    internal interface UploadProjectView
    {
        /*
         * \brief Initialize view the its initial state.
         *
         * \param[in] dialogFields Upload dialog field values.
         */
        void ShowInitialState(CentralProjectPublishDialogFields dialogFields);
    }
}
