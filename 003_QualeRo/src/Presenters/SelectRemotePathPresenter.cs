/*
 * Backs the dialog in which the user picks a folder within one Evo workspace. The constructor puts
 * the workspace's folder tree under a single root node named after the workspace and records every
 * folder node by path. It then checks the node for the current path and expands that node's
 * ancestors. Selecting a tree node writes its path into RemotePath, and a text change re-tests
 * RemotePath against the allowed pattern to set InvalidPath. Select sets IsValid and closes only
 * for a valid path; Cancel and Escape close with IsValid still false.
 */
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Garsavia.Evo.Client.API;
using QualeRo.Views;

using KeyEventArgs = System.Windows.Input.KeyEventArgs;

namespace QualeRo.Presenters
{
    internal class SelectRemotePathPresenter : PresenterBase<SelectRemotePathView>
    {
        private SelectRemotePathView view;
        private RelayCommand _selectedItemChangedCommand;
        private RelayCommand _pathChangedCommand;
        private RelayCommand _previewKeyDownCommand;
        private RelayCommand _clickCancelCommand;
        private RelayCommand _clickSelectCommand;
        private ObservableCollection<GeoscienceObjectItem> _geoscienceObjectItems;
        /// <summary>
        /// Path-to-node lookup, filled while the tree is built and used to find the initially
        /// selected folder. A later folder with the same path replaces an earlier one.
        /// </summary>
        private Dictionary<string, GeoscienceObjectItem> _pathDictionary = new Dictionary<string, GeoscienceObjectItem>();
        private bool _invalidPath = false;
        private string _remotePath = null;
        /// <summary>
        /// Whole string must be one or more word characters, digits, slashes, underscores or
        /// hyphens. For example, "models/site_2" matches, while "models/site 2", "a.b" and the
        /// empty string do not.
        /// </summary>
        private string _pathPattern = @"^[\d\w/_-]+$";

        internal SelectRemotePathPresenter(SelectRemotePathView view, string workspaceName,
                                           IEnumerable<EvoClientObjectTreeItem> sourceTree, string currentRemotePath) : base(view)
        {
            this.view = view;
            BuildOneRootTree(workspaceName, sourceTree, currentRemotePath);
        }

        private void BuildOneRootTree(string workspaceName, IEnumerable<EvoClientObjectTreeItem> sourceTree, string currentRemotePath)
        {
            GeoscienceObjectItems = new ObservableCollection<GeoscienceObjectItem>()
            {
                new GeoscienceObjectItem(workspaceName, false, false, EvoDefines.RootFolder, null, null)
                {
                    SubItems = new ObservableCollection<GeoscienceObjectItem>()
                }
            };
            // Top-level folders get the root node as their Parent, so the ancestor walk below
            // stops after the root.
            foreach (var item in PopulateTreeNodes(sourceTree, GeoscienceObjectItems[0]))
            {
                GeoscienceObjectItems[0].SubItems.Add(item);
            }

            // Registered after the children, so the root node wins if a folder reports the same
            // path.
            _pathDictionary[EvoDefines.RootFolder] = GeoscienceObjectItems[0];
            // A null or empty current path preselects the root.
            currentRemotePath = string.IsNullOrEmpty(currentRemotePath) ? EvoDefines.RootFolder : currentRemotePath;
            // For a path not in the tree, nothing is checked and RemotePath stays null.
            if (_pathDictionary.ContainsKey(currentRemotePath))
            {
                _pathDictionary[currentRemotePath].IsChecked = true;
                GeoscienceObjectItem item = _pathDictionary[currentRemotePath].Parent;
                // Expands every ancestor, but not the checked node itself. For "a/b", the "a" node
                // and then the root are expanded.
                while (item != null)
                {
                    item.IsExpanded = true;
                    item = item.Parent;
                }
                RemotePath = currentRemotePath;
            }
        }

        /// <summary>
        /// Recursively converts folder entries only; non-folder entries are dropped. A null source
        /// tree returns null, so a folder whose SubItems is null gets null SubItems rather than an
        /// empty collection.
        /// </summary>
        private ObservableCollection<GeoscienceObjectItem> PopulateTreeNodes(IEnumerable<EvoClientObjectTreeItem> sourceTree, GeoscienceObjectItem parent)
        {
            if (sourceTree == null)
            {
                return null;
            }
            ObservableCollection<GeoscienceObjectItem> subItems = new ObservableCollection<GeoscienceObjectItem>();
            foreach (var item in sourceTree)
            {
                if (item.IsFolder)
                {
                    GeoscienceObjectItem geoscienceObject = new GeoscienceObjectItem(item.Name, false, false, item.Path, item.Details, parent);
                    _pathDictionary[item.Path] = geoscienceObject;
                    geoscienceObject.SubItems = PopulateTreeNodes(item.SubItems, geoscienceObject);
                    subItems.Add(geoscienceObject);
                }
            }
            return subItems;
        }

        public ICommand SelectedItemChangedCommand
        {
            get
            {
                if (_selectedItemChangedCommand == null)
                {
                    _selectedItemChangedCommand = new RelayCommand((x) => { return true; }, (x) =>
                    {
                        // Null event args, or a new value that is not a GeoscienceObjectItem,
                        // clear RemotePath. InvalidPath is left unchanged here.
                        RemotePath = (x as RoutedPropertyChangedEventArgs<object>)?.NewValue is GeoscienceObjectItem item ? item.Path : null;
                    });
                }
                return _selectedItemChangedCommand;
            }
        }
        public ICommand PathChangedCommand
        {
            get
            {
                if (_pathChangedCommand == null)
                {
                    // InvalidPath becomes true when RemotePath does not fully match _pathPattern.
                    _pathChangedCommand = new RelayCommand((x) => { return true; }, (x) => { InvalidPath = !Regex.IsMatch(RemotePath ?? string.Empty, _pathPattern); });
                }
                return _pathChangedCommand;
            }
        }

        public ICommand PreviewKeyDownCommand
        {
            get
            {
                if (_previewKeyDownCommand == null)
                {
                    // Only Escape closes the dialog, and IsValid stays false.
                    _previewKeyDownCommand = new RelayCommand((x) => { return true; },
                                                              (x) => { if ((x as KeyEventArgs)?.Key == Key.Escape) View.Exit(); });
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
                    _clickCancelCommand = new RelayCommand((x) => { return true; }, (x) => { View.Exit(); });
                }
                return _clickCancelCommand;
            }
        }

        public ICommand ClickSelectCommand
        {
            get
            {
                if (_clickSelectCommand == null)
                {
                    _clickSelectCommand = new RelayCommand((x) => { return true; }, (x) =>
                    {
                        // An invalid path keeps the dialog open.
                        if (InvalidPath == true || RemotePath == null)
                            return;

                        // Set before Exit, so the caller sees the outcome once the view closes.
                        IsValid = true;
                        View.Exit();
                    });
                }
                return _clickSelectCommand;
            }
        }

        public ObservableCollection<GeoscienceObjectItem> GeoscienceObjectItems
        {
            get => _geoscienceObjectItems;
            set
            {
                _geoscienceObjectItems = value;
                OnPropertyChanged("GeoscienceObjectItems");
            }
        }
        public bool InvalidPath
        {
            get => _invalidPath;
            set
            {
                _invalidPath = value;
                OnPropertyChanged("InvalidPath");
            }
        }
        public string RemotePath
        {
            get => _remotePath;
            set
            {
                _remotePath = value;
                OnPropertyChanged("RemotePath");
            }
        }
        /// <summary>
        /// Only the Select command sets this to true.
        /// </summary>
        internal bool IsValid { get; private set; } = false;
    }
}
