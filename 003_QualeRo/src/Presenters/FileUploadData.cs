/*
 * Builds the publish dialog's table of local object files, works out how each one would be
 * uploaded, and turns the confirmed rows into transfer requests. For every dataset the presenter
 * makes a row, preselects a workspace and remote path, and awaits the row's strategy before adding
 * it. Each row asks the presenter, as its data service, for workspace trees and for known object
 * listings, and recomputes its strategy whenever its workspace or path changes. Pressing Publish
 * sets the status that lets TransferFiles emit requests for every non-conflicting row. Reading
 * TransferFiles also clears the stored uuid in the local file of any row that will be posted as a
 * new object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixritra.Service.Common;
using QualeRo.Properties;
using QualeRo.Utils.Evo;
using QualeRo.Views;
using Newtonsoft.Json;
using Garsavia.Evo.Client.API;

namespace QualeRo.Presenters
{
    /// <summary>
    /// One table row: a local object file with its chosen workspace, remote path, computed upload
    /// case, and the icon and tooltip shown for that case.
    /// </summary>
    internal class FileUploadDetail : DataGridObjectDetail
    {
        #region Data Members

        private RelayCommand _workspaceSelectionChangedCommand;

        private RelayCommand _selectRemotePathCommand;

        private string _displayedImagePath;

        private string _imageHoverText;

        #endregion

        #region Public Properties
        /// <summary>
        /// Setter raises change notification so the row's status icon redraws when the strategy is
        /// recomputed.
        /// </summary>
        public string DisplayedImagePath
        {
            get => _displayedImagePath;
            set
            {
                _displayedImagePath = value; 
                OnPropertyChanged(nameof(DisplayedImagePath));
            }
        }

        public string ImageHoverText
        {
            get => _imageHoverText;
            set
            {
                _imageHoverText = value;
                OnPropertyChanged(nameof(ImageHoverText));
            }
        }

        public ObservableCollection<WorkspaceInfo> WorkspaceInfos { get; set; }

        /// <summary>
        /// Supplies workspace trees and known object listings; the presenter assigns itself here
        /// when it builds the row.
        /// </summary>
        public IEvoClientQuery DataService { get; set; }

        /// <summary>
        /// Full local filename of the dataset behind this row.
        /// </summary>
        public string LocalFileName { get; set; }

        /// <summary>
        /// Set only by UpdateUploadStrategyAsync; TransferFiles reads it to skip conflicts and to
        /// choose Update or Create.
        /// </summary>
        public ObjectUploadCase UploadStrategy { get; private set; }

        #endregion

        #region Update Content State

        /// <summary>
        /// Determine the transfer mode of this item based on workspace/object state.
        /// </summary>
        private async Task<ObjectUploadCase> DetermineUploadStrategyAsync()
        {
            // With no workspace there is nothing to compare against, so the case stays Unknown.
            if (SelectedWorkspace == null)
                return ObjectUploadCase.Unknown;

            var structure = await DataService.GetWorkspaceStructureAsync(SelectedWorkspace.ID, true); 

            // Joined by plain concatenation, so RemotePath "/a/" with "b.json" gives "/a/b.json",
            // and an empty RemotePath gives just "b.json".
            var prospectivePath = RemotePath + ObjectFileName;

            // Searches top-level items and one level of their sub-items for the exact path; a null
            // structure yields no candidates, and null items or sub-item lists are treated as
            // empty.
            var candidates = structure != null
                                 ? structure.Where(t => t.Path == prospectivePath)
                                            .Concat(structure.SelectMany(item => item?.SubItems?.Where(subItem => subItem.Path == prospectivePath)
                                                                                ?? new List<EvoClientObjectTreeItem>()))
                                 : null;

            if (candidates != null && candidates.Any())
            {
                // A candidate counts as this object only when its object_id equals ObjectUUID,
                // ignoring case; an empty object_id never matches.
                var matched = candidates.Select(c => new { c, uuid = c?.Details?.object_id })
                                        .Where(a => !string.IsNullOrEmpty(a.uuid) && a.uuid.Equals(ObjectUUID, StringComparison.OrdinalIgnoreCase))
                                        .Select(a => a.c);

                // The path is taken either way: by this same object it is an update, by anything
                // else it is a conflict.
                return matched.Any() ? ObjectUploadCase.UpdatingRemote : ObjectUploadCase.PathConflict;
            }
            
            // With the path free and no UUID, the file has never been published and is simply new.
            if (string.IsNullOrEmpty(ObjectUUID))
            {
                return ObjectUploadCase.NewObject;
            }

            // Returns a listing only when the UUID is recorded in this same workspace, so a UUID
            // known only elsewhere gives null here.
            var content = DataService.GetObjectContent(ObjectUUID, SelectedWorkspace.ID);

            if (content == null)
            {
                return ObjectUploadCase.UnrecognizedObjectReference;
            }

            // The UUID is known in this workspace but under another path, so it is still uploaded
            // as a new object at the chosen path.
            return ObjectUploadCase.NewObject;
        }

        /// <summary>
        /// Called after any change to workspace or path, so the stored case, icon and tooltip
        /// always match the current selection.
        /// </summary>
        internal async Task UpdateUploadStrategyAsync()
        {
            UploadStrategy = await DetermineUploadStrategyAsync();

            DisplayedImagePath = UploadObjectCase.GetIconPathFor(UploadStrategy);
            ImageHoverText = UploadObjectCase.GetHoverTextFor(UploadStrategy);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Updates the workspace this object's upload should be made to. Updates
        /// RemotePath and LastPublished for that workspace, then refreshes the
        /// upload strategy since it is based on those values.
        /// </summary>
        public ICommand WorkspaceSelectionChangedCommand
        {
            get
            {
                if (_workspaceSelectionChangedCommand == null)
                {
                    // Takes the first added item from the selection event, resets RemotePath and
                    // LastPublished from that workspace's listing, or to empty if the object is
                    // not recorded there, then recomputes the strategy.
                    _workspaceSelectionChangedCommand = new RelayCommand(
                        x => true,
                        async x =>
                        {
                            // Update which workspace to publish to
                            var addedItems = (x as SelectionChangedEventArgs)?.AddedItems;
                            if (addedItems == null || addedItems.Count == 0 || !(addedItems[0] is WorkspaceInfo))
                                return;
                            SelectedWorkspace = (WorkspaceInfo)addedItems[0];

                            // Given a new workspace that 'current path' is invalid. Refresh it
                            var content = DataService.GetObjectContent(ObjectUUID, SelectedWorkspace.ID);
                           
                            LastPublished = content?.created_at ?? string.Empty;
                            RemotePath = content?.path ?? string.Empty;
                           
                            await UpdateUploadStrategyAsync();
                        });
                }

                return _workspaceSelectionChangedCommand;
            }
        }

        /// <summary>
        /// The strategy is recomputed even if the dialog is cancelled, since the tree is fetched
        /// fresh each time.
        /// </summary>
        public ICommand SelectRemotePathCommand
        {
            get
            {
                if (_selectRemotePathCommand == null)
                {
                    _selectRemotePathCommand = new RelayCommand(x => true,
                                                                async x =>
                                                                {
                                                                    await ShowRemotePathEditingWindow();
                                                                    await UpdateUploadStrategyAsync();
                                                                });
                }
                return _selectRemotePathCommand;
            }
        }

        private async Task ShowRemotePathEditingWindow()
        {
            // The same tree that drives strategy detection is handed to the picker so the user
            // chooses among real folders.
            var treeListData = await DataService.GetWorkspaceStructureAsync(SelectedWorkspace.ID, true);

            if (treeListData == null)
            {
                MessageBox.Show(_("Failed to retrieve workspace structure"));
                return;
            }

            SelectRemotePathWindow view = new SelectRemotePathWindow();
            SelectRemotePathPresenter presenter = new SelectRemotePathPresenter(view, SelectedWorkspace.Name, treeListData, RemotePath);

            view.Presenter = presenter;
            // Blocks until the picker closes; RemotePath changes only if the picker reports a
            // valid choice.
            view.ShowDialog();

            if (presenter.IsValid)
            {
                RemotePath = presenter.RemotePath;
            }
        }

        #endregion
    }

    /// <summary>
    /// Presenter for the publish dialog; it also serves as each row's data service, answering
    /// object lookups from the shared object-to-workspace map.
    /// </summary>
    internal class PublishGeoscienceObjectPresenter : EvoDataService<PublishGeoscienceObjectsView>, IEvoClientQuery
    {
        #region Private Data

        private IEnumerable<GeoscienceObjectDataset> _files;
        /// <summary>
        /// Maps each file's short name back to its dataset; TransferFiles uses it only for rows
        /// without a LocalFileName; a later file with the same short name replaces the earlier entry.
        /// </summary>
        private Dictionary<string, GeoscienceObjectDataset> _fileShortNameDictionary;


        private ObservableCollection<FileUploadDetail> _fileUploadDetails = new ObservableCollection<FileUploadDetail>();

        private int _selectedDataGridIndex;

        private string _folder;

        private string _selectedOrgDisplayName;

        private RelayCommand _previewKeyDownCommand;

        private RelayCommand _clickCancelCommand;

        private RelayCommand _clickPublishCommand;

        /// <summary>
        /// Stays Cancel unless Publish is clicked; Escape closes the dialog without changing it.
        /// </summary>
        public TransferSetupStatus Status { get; private set; } = TransferSetupStatus.Cancel;

        #endregion

        public ObservableCollection<FileUploadDetail> FileUploadDetails
        {
            get => _fileUploadDetails;
            set
            {
                _fileUploadDetails = value;
                OnPropertyChanged(nameof(FileUploadDetails));
            }
        }

        public int SelectedDataGridIndex
        {
            get => _selectedDataGridIndex;
            set
            {
                _selectedDataGridIndex = value;
                OnPropertyChanged(nameof(SelectedDataGridIndex));
            }
        }

        public string Folder
        {
            get => _folder;
            set
            {
                _folder = value;
                OnPropertyChanged(nameof(Folder));
            }
        }

        public string SelectedOrgDisplayName
        {
            get => _selectedOrgDisplayName;
            set
            {
                _selectedOrgDisplayName = value;
                OnPropertyChanged(nameof(SelectedOrgDisplayName));
            }
        }

        /// <summary>
        /// Only an update of an existing remote object uses Update; every other case, including
        /// Unknown and UnrecognizedObjectReference, is sent as Create.
        /// </summary>
        private EvoHttpMethodType FromUploadStrategy(ObjectUploadCase strategy)
        {
            switch (strategy)
            {
                case ObjectUploadCase.UpdatingRemote:
                    return EvoHttpMethodType.Update;
                default:
                    return EvoHttpMethodType.Create;
            }
        }

        /// <summary>Create output list for publish action on all of 'FileUploadDetails'</summary>
        /// <returns>[{EvoTransferFileRemoteDetail},...]-list of the files to transfer</returns>
        public IEnumerable<EvoTransferFileRemoteDetail> TransferFiles
        {
            // Reading this property rewrites local files: each Create row whose dataset carried a
            // UUID has that uuid cleared in its JSON before the request is returned.
            get
            {
                var rList = new List<EvoTransferFileRemoteDetail>();
                // Nothing is transferred unless Publish was clicked, so a cancelled or escaped
                // dialog yields an empty list.
                if (Status != TransferSetupStatus.Proceed)
                    return rList;

                foreach (var fud in _fileUploadDetails)
                {
                    // Conflicting rows are left out so an upload never replaces a different object
                    // at the same path.
                    if (fud.UploadStrategy != ObjectUploadCase.PathConflict)
                    {
                        // An empty remote path means the workspace root.
                        var detail = new EvoTransferFileRemoteDetail()
                        {
                            Name = fud.LocalFileName ?? _fileShortNameDictionary[fud.ObjectFileName].Filename,
                            WorkspaceUUID = fud.SelectedWorkspace.ID,
                            RemotePath = string.IsNullOrEmpty(fud.RemotePath) ? EvoDefines.RootFolder : fud.RemotePath,
                            MethodType = FromUploadStrategy(fud.UploadStrategy)
                        };

                        if (detail.MethodType == EvoHttpMethodType.Create && !string.IsNullOrEmpty(fud.ObjectUUID))
                        {
                            RemoveUuidFromJson(detail.Name);
                        }

                        // Only updates carry the object ID; new uploads go with an empty ID so the
                        // server treats them as new objects.
                        detail.ObjectID = detail.MethodType == EvoHttpMethodType.Update ? fud.ObjectUUID : string.Empty;
                        rList.Add(detail);
                    }
                }

                return rList;
            }
        }

        /// <summary>
        /// Keeps the datasets, shows the organization's display name (null if the ID is not found),
        /// and starts the workspace query with the write-permission filter, so only writable
        /// workspaces are offered.
        /// </summary>
        internal PublishGeoscienceObjectPresenter(PublishGeoscienceObjectsWindow view, GooseInfo gooseInfo, string organizationID, Models.EvoTransaction transaction, IEnumerable<GeoscienceObjectDataset> files) : base(view, gooseInfo, organizationID, transaction)
        {
            _files = files;

            SelectedOrgDisplayName = gooseInfo.discovery.organizations.Where(x => x.id == organizationID).FirstOrDefault()?.display_name;
            // Assigned before the workspace query starts, so the rows are built only once
            // workspace data is available.
            OnWorkspaceDataReady = async () =>
            {
                await PopulateFileUploadDetailsAsync();
            };
            
            PerformQueryWorkspacesAsync(true, QualeRo.Utils.Evo.Workspaces.HasWritePermissions);
        }

        internal async Task PopulateFileUploadDetailsAsync()
        {
            // A fresh collection is assigned so the grid rebinds and rows from an earlier
            // population are dropped.
            this.FileUploadDetails = new ObservableCollection<FileUploadDetail>();

            // Keep track of the dataset behind each 'short name'
            _fileShortNameDictionary = new Dictionary<string, GeoscienceObjectDataset>();

            foreach (var f in _files)
            {
                string shortName = Path.GetFileName(f.Filename);
                _fileShortNameDictionary[shortName] = f;
                
                FileUploadDetail fud = new FileUploadDetail
                {
                    ObjectFileName = shortName,
                    LocalFileName = f.Filename,
                    ObjectContentType = f.ObjectType,
                    ObjectUUID = f.ObjectUUID,
                    WorkspaceInfos = this.WorkspaceInfos,
                    DataService = this
                };

                // A file already recorded in a workspace preselects that workspace with its stored
                // path and created_at; if that workspace is not among the offered ones, the first
                // workspace is used with empty path and date.
                if (_objectWorkspaceDictionary.ContainsKey(f.ObjectUUID))
                {
                    var objInfo = _objectWorkspaceDictionary[f.ObjectUUID];
                    var wsInfoMatch = WorkspaceInfos.Where(wi => wi.ID == objInfo.Item1).FirstOrDefault();

                    fud.SelectedWorkspace = wsInfoMatch == default ? WorkspaceInfos[0] : wsInfoMatch;
                    fud.RemotePath = wsInfoMatch == default ? string.Empty : objInfo.Item2.path;
                    fud.LastPublished = wsInfoMatch == default ? string.Empty : objInfo.Item2.created_at;
                }
                else
                {
                    // Unpublished files default to the first offered workspace at the root, so the
                    // list needs at least one workspace.
                    fud.SelectedWorkspace = WorkspaceInfos[0];
                    fud.RemotePath = string.Empty;
                    fud.LastPublished = string.Empty;
                }

                // Awaited before the row is added, so each row appears with its case already
                // decided, in the order of the files.
                await fud.UpdateUploadStrategyAsync();

                FileUploadDetails.Add(fud);
            }
        }

        /// <summary>
        /// Callers pass the object UUID as objectName; the listing is returned only when that
        /// object was recorded in the given workspace, otherwise null.
        /// </summary>
        public EvoClientListObjectContent GetObjectContent(string objectName, string workspaceID)
        {
            if (!_objectWorkspaceDictionary.ContainsKey(objectName) || _objectWorkspaceDictionary[objectName].Item1 != workspaceID)
                return null;

            return _objectWorkspaceDictionary[objectName].Item2;
        }

        #region Commands

        public ICommand PreviewKeyDownCommand
        {
            get
            {
                if (_previewKeyDownCommand == null)
                {
                    _previewKeyDownCommand = new RelayCommand(
                        x => true,
                        x =>
                        {
                            if ((x as KeyEventArgs)?.Key == Key.Escape)
                                View.Exit();
                        });
                }

                return _previewKeyDownCommand;
            }
        }

        public ICommand ClickCancelCommand
        {
            get
            {
                if (_clickCancelCommand == null)
                {
                    _clickCancelCommand = new RelayCommand(
                        x => true,
                        x =>
                        {
                            Status = TransferSetupStatus.Cancel;
                            View.Exit();
                        });
                }

                return _clickCancelCommand;
            }
        }

        public ICommand ClickPublishCommand
        {
            get
            {
                if (_clickPublishCommand == null)
                {
                    _clickPublishCommand = new RelayCommand(
                        x => true,
                        x =>
                        {
                            // Status is set before closing so the caller reading TransferFiles
                            // after the dialog returns gets the full list.
                            Status = TransferSetupStatus.Proceed;
                            this.View.Exit();
                        });
                }

                return _clickPublishCommand;
            }
        }

        #endregion

        /// <summary>
        /// Removes the stored uuid from the file so a fresh Post does not carry an identifier the
        /// server did not assign to it.
        /// </summary>
        private void RemoveUuidFromJson(string name)
        {
            if (!File.Exists(name))
                return;

            try
            {
                // Without a target type Json.NET returns a JObject for an object root; any other
                // root fails the ContainsKey call, and the catch below absorbs that.
                dynamic o = JsonConvert.DeserializeObject(File.ReadAllText(name));

                if (!o.ContainsKey("uuid"))
                    return;

                // Sets the token to JSON null rather than removing the key, and the file is
                // rewritten without indentation.
                o.uuid = null;
                File.Delete(name);
                File.WriteAllText(name, JsonConvert.SerializeObject(o));
            }
            catch
            {
            }
        }
    }
}
