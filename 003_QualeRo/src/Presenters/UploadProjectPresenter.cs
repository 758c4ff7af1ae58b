/*
 * Drives the dialog that prepares a project for publishing to a chosen server, holding the
 * caller's server list and one shared transaction object for all server calls. ConnectToServer
 * picks a server by instance id and connects. SetProject then decides whether the project UUID is
 * already known to that transaction, and CreateProject registers a new one. GetFieldsForStageTwo
 * reads IsNewProject and Project, so SetProject has to run first. The chosen server, project,
 * flags and request are handed back together through PublishReady once the caller treats the
 * dialog as valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixritra.Id.Client.API.DataContracts;
using QualeRo.Models;
using QualeRo.Settings;
using QualeRo.Utils;
using QualeRo.Views;
using Garsavia.Central.Client.API;
using Garsavia.Central.Client.API.DataContracts;

namespace QualeRo.Presenters
{
    using CentralServer = Ixritra.Id.Client.API.DataContracts.CentralServer;
    using CentralProject = Garsavia.Central.Client.API.DataContracts.CentralProject;
    internal class UploadProjectPresenter : PresenterBase<UploadProjectView>
    {
        private UploadProjectView view;
        private List<CentralServer> _servers;
        private readonly CentralTransaction _centralTransaction;
        private readonly string _parentEventId;
        private readonly ClientApplication _clientApplication;

        internal UploadProjectPresenter(UploadProjectView view, CentralTransaction centralTransaction, ClientApplication clientApp, string projectName, List<CentralServer> servers, string parentEventId)
            : base(view)
        {
            this.view = view;
            _servers = servers;
            _centralTransaction = centralTransaction;
            _clientApplication = clientApp;
            _parentEventId = parentEventId;
            ProjectNameFromOM = projectName;
            PublishRequest = new CentralPublishRequest();
        }

        /// <summary>
        /// Resets IsValid before loading, so a second stage that fails to load never leaves an
        /// earlier valid state behind. For a new project the branch list stays null and the current
        /// branch stays "Default", because nothing is fetched. For an existing project, Branches is
        /// null only when the branch call returns null.
        /// </summary>
        internal async Task<CentralProjectPublishDialogFields> GetFieldsForStageTwo()
        {
            IsValid = false;
            List<ComboboxObject> branchNames = null;
            var currentBranchName = "Default";

            if (!IsNewProject)
            {
                var branches = await _centralTransaction.GetProjectBranchesAsync(Project);
                if (branches != null)
                {
                    branchNames = branches.items.Select(x => new ComboboxObject(x.branch_name, x.branch_name)).ToList();
                }

                // The parent event could be on an already merged branch but we don't know that when we load the branches.
                // So we try and find the parent event and use its branch as the current branch.
                if (!string.IsNullOrEmpty(_parentEventId))
                {
                    var events = await _centralTransaction.GetPublishEventsAsync(Project);
                    // Event ids are compared as strings, so _parentEventId must be in the exact
                    // form that id.ToString() produces.
                    var parentEvent = events.items.FirstOrDefault(x => x.id.ToString() == _parentEventId);
                    if (parentEvent != null)
                    {
                        currentBranchName = parentEvent.branch_name;
                    }
                }
            }

            // Stages with null, empty or whitespace names are dropped; each remaining stage
            // becomes a combobox entry showing its name and carrying its id.
            return new CentralProjectPublishDialogFields
            {
                Stages = _centralTransaction.Stages.items.Where(x => !string.IsNullOrWhiteSpace(x.name)).Select(x => new ComboboxObject(x.name, x.id)).ToList(), 
                Branches = branchNames,
                IsNewProject = IsNewProject,
                CurrentBranchName = currentBranchName
            };
        }

        internal string ProjectNameFromOM { get; }

        internal bool IsValid { get; set; }
        internal bool IsNewProject { get; set; }
        internal bool UpdateProject { get; set; }

        internal CentralServer Server { get; set; }
        internal CentralProject Project { get; set; }
        internal CentralPublishRequest PublishRequest { get; set; }

        /// <summary>
        /// Starts from a failed result with an "Unknown server instance" reason, which is returned
        /// as-is when no server's instance_id string equals instanceId. Server is assigned before
        /// the connect attempt, so it stays set even if the connection then fails.
        /// </summary>
        internal async Task<(bool, CentralClientError)> ConnectToServer(string instanceId)
        {
            var result = (false, new CentralClientError() { ErrorReason = "Unknown server instance" });
            var server = _servers.FirstOrDefault(x => x.instance_id.ToString() == instanceId);
            if (server != null)
            {
                Server = server;
                result = await _centralTransaction.Connect(server, Store.Instance.Token, _clientApplication);
            }
            return result;
        }

        /// <summary>
        /// new Guid throws on a string that is not a valid GUID. When no listed project has the
        /// UUID, IsNewProject becomes true and Project becomes null; a match sets IsNewProject
        /// false and Project to that entry.
        /// </summary>
        internal void SetProject(string projectUUID)
        {
            var projectToCheck = new Guid(projectUUID);
            IsNewProject =
                _centralTransaction.Projects.items.FirstOrDefault(x => x.uuid == projectToCheck) == null;

            Project = _centralTransaction.Projects.items.FirstOrDefault(x => x.uuid == projectToCheck);
        }

        /// <summary>
        /// Guid.Parse throws on a malformed uuid before any server call is made; the registered
        /// project is whatever the transaction returns.
        /// </summary>
        internal async Task<CentralProject> CreateProject(string name, string uuid, string coordinateSystem)
        {
            var newEntry = new CentralRegisterProject
            {
                name = name,
                uuid = Guid.Parse(uuid),
                coordinate_reference_system = coordinateSystem
            };

            return await _centralTransaction.RegisterCentralProjectAsync(newEntry);
        }

        /// <summary>
        /// Tuple order is Server, Project, UpdateProject, IsNewProject, PublishRequest; callers
        /// read the two bools by position, so reordering them would swap their meaning silently.
        /// </summary>
        public Tuple<CentralServer, CentralProject, bool, bool, CentralPublishRequest> PublishReady
        {
            get { return Tuple.Create(Server, Project, UpdateProject, IsNewProject, PublishRequest); }
        }
    }
}
