/*
 * Contract for a project download window that is reset to its start state and then given the
 * servers holding the project, together with the instance and project UUID strings.
 */
using System;
using System.Collections.Generic;
using Ixritra.Id.Client.API.DataContracts;

namespace QualeRo.Views
{
    using CentralServer = Ixritra.Id.Client.API.DataContracts.CentralServer;
    internal interface DownloadProjectView
    {
        /*
         * \brief Initialize view the its initial state.
         */
        void ShowInitialState();

        /*
         * \brief Populate the server dropdown list.
         *
         * \param[in] servers List of available servers that the project is in.
         */
        void PopulateServerDropdown(List<CentralServer> servers, String instanceUUID, String projectUUID);
    }
}
