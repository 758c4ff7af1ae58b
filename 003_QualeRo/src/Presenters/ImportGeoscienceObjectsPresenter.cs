/*
 * Drives the import dialog. Once the base service reports that workspace data is ready, each
 * listed object becomes a row in a full collection, and the grid shows a filtered view of that
 * collection. Typing in Filter or picking a column rebuilds the view and recomputes the
 * three-state select-all box, and each row's tick reports back through a callback that does the
 * same. Grid highlight changes are tracked so that Space can tick or untick all highlighted rows
 * at once. Import sets Status to Proceed before closing, and only then does TransferFiles yield
 * the ticked objects as GET transfers; every other exit leaves Cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using QualeRo.Utils.Evo;
using QualeRo.Views;
using Garsavia.Evo.Client.API;

namespace QualeRo.Presenters
{
    internal class ImportGeoscienceObjectsPresenter : EvoDataService<ImportGeoscienceObjectsView>
    {
        /// <summary>
        /// Starts as Cancel, so closing by Escape or any way other than Import reports a cancel;
        /// only ClickImportCommand sets Proceed.
        /// </summary>
        public TransferSetupStatus Status { get; private set; } = TransferSetupStatus.Cancel;
        /// <summary>
        /// Holds every row built from the workspace query, whatever the filter; select-all and
        /// TransferFiles work on this full set, not on the filtered view.
        /// </summary>
        private ObservableCollection<FileDownloadDetail> _allFileDownloadDetails = new ObservableCollection<FileDownloadDetail>();

        /// <summary>
        /// Holds a deferred LINQ query bound to the collection instance current when it was
        /// assigned, so it is re-evaluated on each enumeration and sees later IsSelected changes.
        /// </summary>
        private IEnumerable<FileDownloadDetail> _filteredFileDownloadDetails;
        public IEnumerable<FileDownloadDetail> FilteredFileDownloadDetails
        {
            get => _filteredFileDownloadDetails;
            set
            {
                _filteredFileDownloadDetails = value;
                OnPropertyChanged(nameof(FilteredFileDownloadDetails));
            }
        }

        /// <summary>
        /// Header checkbox state: true when every visible row is ticked, false when none is, null
        /// when only some are.
        /// </summary>
        private bool? _isSelectAll = false;
        public bool? IsSelectAll
        {
            get => _isSelectAll;
            set
            {
                _isSelectAll = value;
                OnPropertyChanged(nameof(IsSelectAll));
            }
        }

        private string _filter;
        public string Filter
        {
            get  => _filter;
            set
            {
                _filter = value;
                OnPropertyChanged(nameof(Filter));
                // Each change re-filters at once, so the grid updates as the user types.
                ApplyeFilter(_filter);
            }
        }

        private string _selectedOrgDisplayName;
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
        /// Rows highlighted in the grid, kept in step by DataGridSelectionChangedCommand and free
        /// of duplicates; this is separate from each row's IsSelected tick.
        /// </summary>
        private List<FileDownloadDetail> _currentSelectedRows = new List<FileDownloadDetail>();

        /// <summary>
        /// Object IDs to tick on load; may be null, which IsObjectPreselected treats as none.
        /// </summary>
        private List<string> _preselectedObjectIds;

        public IEnumerable<EvoTransferFileRemoteDetail> TransferFiles
        {
            get
            {
                // Before Import is clicked, or after a cancel, callers get an empty list rather
                // than the ticked rows.
                if (Status != TransferSetupStatus.Proceed)
                {
                    return new List<EvoTransferFileRemoteDetail>();
                }

                // The projection is lazy, so each enumeration builds new detail objects from the
                // ticks at that moment; ticked rows hidden by the filter are still included.
                return _allFileDownloadDetails.Where(x => x.IsSelected && x.SelectedWorkspace != null)
                    .Select(x => new EvoTransferFileRemoteDetail()
                    {
                        Name = x.ObjectFileName,
                        ObjectID = x.ObjectUUID,
                        WorkspaceUUID = x.SelectedWorkspace.ID,
                        RemotePath = x.RemotePath,
                        MethodType = EvoHttpMethodType.Get
                    });
            }
        }

        private DataGridColumnItem _selectedColumn;

        public DataGridColumnItem SelectedColumn
        {
            get => _selectedColumn;
            set
            {
                _selectedColumn = value;
                OnPropertyChanged(nameof(SelectedColumn));
                // Changing the column re-runs the current text against the new column.
                ApplyeFilter(_filter);
            }
        }

        /// <summary>
        /// Builds a new list on every access, with display names translated at that moment;
        /// ApplyeFilter finds a column's type by matching these names.
        /// </summary>
        public IEnumerable<DataGridColumnItem> ColumnNames => new List<DataGridColumnItem>()
        {
            new DataGridColumnItem(_("Object Name"), ColumnType.ObjectName),
            new DataGridColumnItem(_("Object Type"), ColumnType.ObjectType),
            new DataGridColumnItem(_("Workspace"), ColumnType.Workspace),
            new DataGridColumnItem(_("Path"), ColumnType.RemotePath),
            new DataGridColumnItem(_("Last Published"), ColumnType.LastPublished),
        };

        public ImportGeoscienceObjectsPresenter(ImportGeoscienceObjectsView view,
                                  GooseInfo gooseInfo,
                                  string organizationID,
                                  Models.EvoTransaction transaction,
                                  List<string> preselectedObjectIds) : base(view, gooseInfo, organizationID, transaction)
        {
            _preselectedObjectIds = preselectedObjectIds;

            // Null when no organisation in the discovery data has this ID.
            SelectedOrgDisplayName = gooseInfo.discovery.organizations.Where(x => x.id == organizationID).FirstOrDefault()?.display_name;
                                                                
            // The callback is registered before the query starts, so it is in place when the data
            // arrives.
            OnWorkspaceDataReady = () => { PopulateFileDownloadDetails(); };

            // It is not awaited, so the constructor returns without waiting and rows appear
            // only after the callback runs.
            PerformQueryWorkspacesAsync(false);
        }

        internal void PopulateFileDownloadDetails()
        {
            // A new collection replaces the old one instead of clearing it, so queries built over
            // the previous instance still see the old rows until FilteredFileDownloadDetails is
            // reassigned below.
            _allFileDownloadDetails = new ObservableCollection<FileDownloadDetail>();

            // Each value pairs a workspace ID (Item1) with the listed object (Item2); the
            // workspace is looked up by ID and stays null if none matches.
            foreach (var fileDetail in _objectWorkspaceDictionary.Values)
            {
                // A row's tick starts from the preselected IDs, and its selection callback keeps
                // the header checkbox in step.
                var downloadDetail = new FileDownloadDetail
                {
                    ObjectFileName = fileDetail.Item2.name,
                    ObjectContentType = fileDetail.Item2.schema,
                    ObjectUUID = fileDetail.Item2.object_id,
                    SelectedWorkspace = WorkspaceInfos?.FirstOrDefault(w => w.ID == fileDetail.Item1),
                    RemotePath = fileDetail.Item2.path,
                    LastPublished = fileDetail.Item2.created_at,
                    IsSelected = IsObjectPreselected(fileDetail.Item2.object_id),
                    OnObjectSelectionChanged = () => { ValidateSelectAllState(); },
                };
                _allFileDownloadDetails.Add(downloadDetail);
            }

            // The first view drops rows with a null or empty name; later filters start again from
            // the full collection and apply only their own test.
            FilteredFileDownloadDetails = _allFileDownloadDetails.Where(x => !string.IsNullOrEmpty(x.ObjectFileName));
            ValidateSelectAllState();
        }

        private bool IsObjectPreselected(string objectId)
        {
            // A linear scan for each object; duplicate IDs in the list change nothing.
            return _preselectedObjectIds != null && _preselectedObjectIds.Any(x => x == objectId);
        }

        /// <summary>
        /// Keeps rows whose field for the selected column contains the text, ignoring case. For
        /// example, with Path selected and the text "drill", a row at "/Drillholes/" stays.
        /// </summary>
        private void ApplyeFilter(string filter)
        {
            // No column chosen, or a column with no name, falls back to matching object names.
            if (string.IsNullOrEmpty(SelectedColumn?.Name) 
                || ColumnNames.First(x => x.Name == SelectedColumn.Name).Type == ColumnType.ObjectName)
            {
                // This Contains is the StringExtensions one, so a row whose field is null is
                // dropped rather than throwing.
                FilteredFileDownloadDetails = _allFileDownloadDetails.Where(x => x.ObjectFileName.Contains(filter, StringComparison.OrdinalIgnoreCase));
            }
            else if (ColumnNames.First(x => x.Name == SelectedColumn.Name).Type == ColumnType.ObjectType)
            {
                // Matches the short type, for example "b" from "/a/b/c", not the full schema
                // string.
                FilteredFileDownloadDetails = _allFileDownloadDetails.Where(x => x.ObjectContentTypeShort.Contains(filter, StringComparison.OrdinalIgnoreCase));
            }
            else if (ColumnNames.First(x => x.Name == SelectedColumn.Name).Type == ColumnType.Workspace)
            {
                FilteredFileDownloadDetails = _allFileDownloadDetails.Where(x => x.SelectedWorkspace != null && x.SelectedWorkspace.Name.Contains(filter, StringComparison.OrdinalIgnoreCase));
            }
            else if (ColumnNames.First(x => x.Name == SelectedColumn.Name).Type == ColumnType.RemotePath)
            {
                FilteredFileDownloadDetails = _allFileDownloadDetails.Where(x => x.RemotePath.Contains(filter, StringComparison.OrdinalIgnoreCase));
            }
            else if (ColumnNames.First(x => x.Name == SelectedColumn.Name).Type == ColumnType.LastPublished)
            {
                // Matches the local-time text as displayed, so the typed text has to follow the
                // current culture's date format.
                FilteredFileDownloadDetails = _allFileDownloadDetails.Where(x => x.LastPublishedLocalTime.Contains(filter, StringComparison.OrdinalIgnoreCase)); ;
            }
            else
            {
                // A column type not handled above leaves the view unchanged and skips the
                // select-all update.
                return;
            }

            // The header state is recomputed against the new view, so it reflects only the visible
            // rows.
            ValidateSelectAllState();
        }

        private void ValidateSelectAllState()
        {
            // when only some of the items are selected, update the checkbox to the indeterminate state
            int total = FilteredFileDownloadDetails.Count();
            // For example, 3 of 5 visible rows ticked gives null, and 0 of 0, as with a filter
            // that matches nothing, gives false.
            int selected = FilteredFileDownloadDetails.Count(x => x.IsSelected);
            if (selected == 0)
            {
                IsSelectAll = false;
            }
            else if (selected < total)
            {
                IsSelectAll = null;
            }
            else
            {
                IsSelectAll = true;
            }
        }

        /// <summary>
        /// Works on highlighted rows, not on all rows: with 4 highlighted and all 4 ticked, all are
        /// unticked; with 2 of 4 ticked, the other 2 are ticked.
        /// </summary>
        private void ToggleMultipleSelectionState()
        {
            // when more than one rows are selected and the key "space" is pressed then toggle the state as follows:
            // 1. if all the rows are selected then all of them gets deselected
            int count = _currentSelectedRows.Count();
            // With no rows highlighted there is nothing to toggle.
            if (count == 0)
            {
                return;
            }

            int total = _currentSelectedRows.Where(r => r.IsSelected == true).Count();
            if (total == count)
            {
                foreach (var r in _currentSelectedRows)
                {
                    if (r.IsSelected)
                    {
                        r.IsSelected = false;
                    }
                }
            }
            // 2. if not all the rows are selected then all of them gets selected
            else if (total < count)
            {
                foreach (var r in _currentSelectedRows)
                {
                    if (!r.IsSelected)
                    {
                        r.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the tree depth first and returns the path of every checked item, each parent
        /// before its children. A checked child is collected even when its parent is unchecked, and
        /// a null SubItems ends that branch.
        /// </summary>
        private List<string> GetSelectedTreeItemPaths(ObservableCollection<GeoscienceObjectItem> sourceTree)
        {
            var selectedObjectPath = new List<string>();
            foreach (var item in sourceTree)
            {
                if (item.IsChecked)
                {
                    selectedObjectPath.Add(item.Path);
                }

                if (item.SubItems != null)
                {
                    var childSelectedObjectPath = GetSelectedTreeItemPaths(item.SubItems);
                    selectedObjectPath.AddRange(childSelectedObjectPath);
                }
            }

            return selectedObjectPath;
        }

        private RelayCommand _selectAllChangedCommand;
        public ICommand SelectAllChangedCommand => _selectAllChangedCommand ?? (_selectAllChangedCommand = new RelayCommand(x => true, x =>
        {
            // A null parameter, as from an indeterminate box, counts as false.
            IsSelectAll = ((bool?)x == true) ? true : false;
            // Applies to every row, including rows the current filter hides.
            foreach (var item in _allFileDownloadDetails)
            {
                item.IsSelected = IsSelectAll == true ? true : false;
            }
        }));

        private RelayCommand _dataGridSelectionChangedCommand;
        public ICommand DataGridSelectionChangedCommand => _dataGridSelectionChangedCommand ?? (_dataGridSelectionChangedCommand = new RelayCommand(x => true, x =>
        {
            // Any argument other than SelectionChangedEventArgs is ignored.
            if (!(x is SelectionChangedEventArgs args))
                return;

            // foreach casts each added and removed item to FileDownloadDetail, so the grid must
            // hold only such rows.
            foreach (FileDownloadDetail item in args.AddedItems)
            {
                if (item != null && !_currentSelectedRows.Contains(item))
                {
                    _currentSelectedRows.Add(item);
                }
            }

            foreach (FileDownloadDetail item in args.RemovedItems)
            {
                if (item != null && _currentSelectedRows.Contains(item))
                {
                    _currentSelectedRows.Remove(item);
                }
            }
        }));

        private RelayCommand _dataGridKeyDownCommand;
        public ICommand DataGridKeyDownCommand => _dataGridKeyDownCommand ?? (_dataGridKeyDownCommand = new RelayCommand(x => true, x =>
        {
            // Only Space toggles; other keys are ignored here.
            if (!(x is KeyEventArgs args) || args.Key != Key.Space)
                return;

            ToggleMultipleSelectionState();
        }));

        private RelayCommand _previewKeyDownCommand;
        public ICommand PreviewKeyDownCommand => _previewKeyDownCommand ?? (_previewKeyDownCommand = new RelayCommand(x => true, x =>
        {
            // Escape closes without touching Status, so it stays Cancel unless Import has already
            // set Proceed.
            if ((x as KeyEventArgs)?.Key == Key.Escape)
            {
                View.Exit();
            }
        }));

        private RelayCommand _clickCancelCommand;
        public ICommand ClickCancelCommand => _clickCancelCommand ?? (_clickCancelCommand = new RelayCommand(x => true, x =>
        {
            // Set explicitly, so this exit always reports Cancel.
            Status = TransferSetupStatus.Cancel;
            View.Exit();
        }));

        private RelayCommand _clickImportCommand;
        public ICommand ClickImportCommand => _clickImportCommand ?? (_clickImportCommand = new RelayCommand(x => true, x =>
        {
            // Set before Exit, so anything reading TransferFiles after the dialog closes gets the
            // ticked rows.
            Status = TransferSetupStatus.Proceed;
            View.Exit();
        }));
    }
}
