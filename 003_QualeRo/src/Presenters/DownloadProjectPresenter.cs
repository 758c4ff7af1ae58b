/*
 * Downloads a published project revision from a Central server. ConnectToServer matches the chosen
 * instance ID to a server, connects with the stored token, and caches that server's projects and
 * stages. The remaining calls delegate to the shared CentralTransaction in the order the types
 * impose: a slim publish event yields the full event, which yields its manifest and attached
 * documents. DownloadProjectDataFiles hands these, with a transfer description, to CentralUtils.
 * Branch names can also be turned into brushes for colouring the branch tree.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media;

using Garsavia.Central.Client;
using Ixritra.Id.Client.API.DataContracts;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;

using QualeRo.Utils;
using QualeRo.Utils.Central;
using QualeRo.Models;
using QualeRo.Views;

namespace QualeRo.Presenters
{
    using CentralServer = Ixritra.Id.Client.API.DataContracts.CentralServer;
    using CentralProject = Garsavia.Central.Client.API.DataContracts.CentralProject;
    using CentralBranch = Garsavia.Central.Client.API.DataContracts.CentralBranch;
    internal class DownloadProjectPresenter : PresenterBase<DownloadProjectView>
    {
        private DownloadProjectView view;
        private readonly CentralTransaction _centralTransaction;
        private readonly List<CentralServer> _servers;
        private readonly ClientApplication _clientApplication;

        internal DownloadProjectPresenter(DownloadProjectView view, CentralTransaction transaction, ClientApplication clientApp, List<CentralServer> servers) : base(view)
        {
            this.view = view;
            _centralTransaction = transaction;
            _servers = servers;
            _clientApplication = clientApp;
            view.ShowInitialState();
        }

        internal bool IsValid { get; set; }
        public string EventId { get; set; }
        internal List<CentralProject> Projects { get; set; }
        internal List<CentralProjectStage> Stages { get; set; }
        public CentralRevision DownloadedRevision { get; set; }
        public string DownloadPath { get; set; }

        internal async Task<(bool, CentralClientError)> ConnectToServer(string instanceId)
        {
            // Matches on the ToString text of instance_id, so the caller must pass the ID in that
            // same exact form.
            var server = _servers.FirstOrDefault(x => x.instance_id.ToString() == instanceId);
            if (server != null)
            {
                var (connected, error) = await _centralTransaction.Connect(server, Settings.Store.Instance.Token, _clientApplication);
                // On failure, Projects and Stages keep whatever they held before.
                if (!connected)
                {
                    return (connected, error);
                }

                // Null lists become empty lists, so callers can enumerate them without null
                // checks.
                Projects = _centralTransaction.Projects?.items ?? new List<CentralProject>();
                Stages = _centralTransaction.Stages?.items ?? new List<CentralProjectStage>();
                return (connected, error);
            }
            // With no matching server, no connection is attempted.
            return (false, new CentralClientError() { ErrorReason = "Unknown server instance" });
        }

        internal async Task<CentralPublishEventSlimList> GetPublishEvents(CentralProject project)
        {
            return await _centralTransaction.GetPublishEventsAsync(project);
        }

        internal async Task<Dictionary<string, Brush>> GetBranchBrushes(CentralProject project)
        {
            var branches = await _centralTransaction.GetProjectBranchesAsync(project);
            var brushes = BranchTreeColourPalette.CreateBranchBrushes((branches?.items ?? new List<CentralBranch>()).Select(x => x.branch_name).ToList());
            return brushes;
        }

        internal async Task<CentralPublishEvent> GetPublishEvent(CentralPublishEventSlim ev)
        {
            return await _centralTransaction.GetPublishEvent(ev);
        }

        internal async Task<(CentralProjectManifest, string)> GetProjectManifest(CentralPublishEvent ev)
        {
            return await _centralTransaction.GetProjectManifest(ev);
        }

        /// <summary>
        /// Get the generics (Attached documents) from the publish event, so we can download them.
        /// </summary>
        internal async Task<Dictionary<int, string>> GetProjectGenerics(CentralPublishEvent ev)
        {
            return await _centralTransaction.GetArtifacts(ev);
        }

        /// <summary>
        /// Builds the transfer description, including a portal link from the project ID. It then
        /// passes everything to CentralUtils, which writes into outputDir.
        /// </summary>
        internal void DownloadProjectDataFiles(
            CentralProjectManifest manifest,
            Dictionary<int, string> generics,
            string outputDir,
            CentralProject project,
            string serverName,
            string branchName)
        {
            var transferDetails = new CentralTransferDetails
            {
                TransferOperation = CentralOperationType.Download,
                ProjectName = project.name,
                ServerName = serverName,
                BranchName = branchName,
                PortalUrl = _centralTransaction.GetPortalProjectPageUrl(project.id),
                Directory = outputDir,
                ClientProductName = _clientApplication?.Application.GetProductString(),
                ClientProductVersion = _clientApplication?.Version
            };

            CentralUtils.DownloadProjectDataFiles(manifest, generics, outputDir, _centralTransaction, transferDetails);
        }

        internal async Task<ICollection<CentralBranch>> GetProjectBranchesAsync(CentralProject project)
        {
            var list = await _centralTransaction.GetProjectBranchesAsync(project);
            // A null branch list from the transaction becomes an empty list.
            return list == null ? new List<CentralBranch>() : list.items;
        }
    }
}
