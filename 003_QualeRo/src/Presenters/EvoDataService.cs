/*
 * Loads the Evo workspaces of one organization and caches each workspace's folder tree, plus a map
 * from each object ID to its workspace. The host comes from two lookups on the discovery data: the
 * organization ID picks a hub code from service_access, and that code picks a hub URL.
 * PerformQueryWorkspacesAsync resets the caches, then lists and filters the workspaces.
 * PopulateAllWorkspaceDetailsAsync then fetches each structure in turn and finally raises
 * OnWorkspaceDataReady. ShowBusyIndicator is set and cleared around every remote call.
 */
using System;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

using Garsavia.Evo.Client.API;
using QualeRo.Models;

namespace QualeRo.Presenters
{
    internal class EvoDataService<TView> : PresenterBase<TView>
    {
        private readonly EvoTransaction _transaction;
        private GooseInfo _gooseInfo;
        /// <summary>
        /// Null when no hub has the selected code, including when the organization has no
        /// service_access entry.
        /// </summary>
        private string _selectedHost
        {
            get => _gooseInfo.discovery.hubs
                             .Where(x => x.code == _selectedHubCode).FirstOrDefault()?.url;
        }
        private string _selectedHubCode
        {
            get => _gooseInfo.discovery.service_access
                                .Where(x => x.org_id == _selectedOrgID).FirstOrDefault()?.hub_code;
        }

        /// <summary>
        /// Keyed by workspace ID. A present key marks the workspace as loaded, even when its value
        /// is null. The value is null when the workspace was fetched with restoreTree false.
        /// </summary>
        protected ConcurrentDictionary<string, IEnumerable<EvoClientObjectTreeItem>> _workspaceFolderTree;
        /// <summary>
        /// Maps each object ID to its workspace ID and listing entry. If two workspaces report the
        /// same object ID, the later fetch wins.
        /// </summary>
        protected ConcurrentDictionary<string, Tuple<string, EvoClientListObjectContent>> _objectWorkspaceDictionary;
        protected ObservableCollection<WorkspaceInfo> WorkspaceInfos;
        /// <summary>
        /// Set by derived presenters. It is not raised when the query yields no workspaces.
        /// </summary>
        protected Action OnWorkspaceDataReady;

        private string _selectedOrgID;
        private bool _showBusyIndicator = false;
        public bool ShowBusyIndicator
        {
            get => _showBusyIndicator;
            set { _showBusyIndicator = value; OnPropertyChanged("ShowBusyIndicator"); }
        }
        public EvoDataService(TView view, GooseInfo gooseInfo, string organizationID, EvoTransaction transaction)
            : base(view)
        {
            _transaction = transaction;
            _gooseInfo = gooseInfo;
            _selectedOrgID = organizationID;
        }

        /// <summary>
        /// Being async void, this method cannot be awaited, so callers learn it has finished only
        /// through OnWorkspaceDataReady. A null filter keeps every workspace.
        /// </summary>
        protected async void PerformQueryWorkspacesAsync(bool restoreTree, Predicate<EvoClientWorkspaceResult> filter = null)
        {
            ShowBusyIndicator = true;
            // Fresh collections on each call drop earlier results, so every workspace is fetched
            // again.
            WorkspaceInfos = new ObservableCollection<WorkspaceInfo>();
            _workspaceFolderTree = new ConcurrentDictionary<string, IEnumerable<EvoClientObjectTreeItem>>();
            _objectWorkspaceDictionary = new ConcurrentDictionary<string, Tuple<string, EvoClientListObjectContent>>();
            EvoClientListWorkspaceResult workspaceResult = await _transaction.QueryWorkspaces(_selectedHost, _selectedOrgID);
            ShowBusyIndicator = false;
            // Null when the query returned null. The check below tests workspaceResult first, so
            // Count is never called on null.
            IEnumerable<EvoClientWorkspaceResult> workspaces = workspaceResult?.results.Where(w => filter?.Invoke(w) ?? true);
            if (workspaceResult == null || workspaces.Count() == 0)
            {
                MessageBox.Show(_("There is no workspace available."));
            }
            else
            {
                foreach (var workspace in workspaces)
                    WorkspaceInfos.Add(new WorkspaceInfo()
                    {
                        ID = workspace.id,
                        Name = workspace.name
                    });
                // Not awaited, so this method returns while the details are still loading.
                PopulateAllWorkspaceDetailsAsync(restoreTree);
            }
        }
        protected async void PopulateAllWorkspaceDetailsAsync(bool restoreTree)
        {
            ShowBusyIndicator = true;
            foreach (var wknInfo in WorkspaceInfos)
            {
                await GetWorkspaceStructureAsync(wknInfo.ID, restoreTree);
            }
            ShowBusyIndicator = false;
            OnWorkspaceDataReady?.Invoke();
        }

        /// <summary>
        /// Requires PerformQueryWorkspacesAsync to have created the dictionaries. It fetches only
        /// on the first request for a workspace. Later calls return the cached value whatever
        /// restoreTree they pass, so a workspace first loaded without its tree keeps returning
        /// null.
        /// </summary>
        public async Task<IEnumerable<EvoClientObjectTreeItem>> GetWorkspaceStructureAsync(string workspaceID, bool restoreTree)
        {
            if (!_workspaceFolderTree.ContainsKey(workspaceID))
            {
                ShowBusyIndicator = true;
                EvoClientWorkspaceStructure result = await _transaction.PopulateGeoscienceObjectsFromPath(_selectedHost, _selectedOrgID, workspaceID, string.Empty, restoreTree);
                ShowBusyIndicator = false;
                _workspaceFolderTree[workspaceID] = restoreTree ? result.ObjectTree : null;
                foreach (EvoClientListObjectContent evoObject in result.ObjectList)
                {
                    _objectWorkspaceDictionary[evoObject.object_id] = Tuple.Create(workspaceID, evoObject);
                }
            }
            return _workspaceFolderTree[workspaceID];
        }

        /// <summary> For gettext extraction tool. </summary>
        protected static string _n(string text) => text;
        /// <summary> For single text translation </summary>
        protected static string _(string text) => Translate.TranslateString(text, Translate.GetCurrentLanguage());
        /// <summary> For localizing format strings. </summary>
        protected static string _f(System.FormattableString text) => Translate.TranslateFormattableString(text, Translate.GetCurrentLanguage());
    }
}
