/*
 * Node of a checkable object tree. Each item carries a display name, check and expansion state, an
 * optional list of children and a link to its parent. It raises change notifications for the
 * properties a tree view binds to.
 */
using System.Collections.ObjectModel;
using Garsavia.Evo.Client.API;

namespace QualeRo.Presenters
{
    internal class GeoscienceObjectItem : Presenters.ViewModelBase
    {
        private string _name = string.Empty;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Read by GetSelectedTreeItemPaths, which collects this item's Path when true, whatever
        /// the parent's state.
        /// </summary>
        private bool _isChecked;
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        private bool _isJsonObject;
        public bool IsJsonObject
        {
            get => _isJsonObject;
            set
            {
                _isJsonObject = value;
                OnPropertyChanged(nameof(IsJsonObject));
            }
        }

        /// <summary>
        /// Null for a leaf; GetSelectedTreeItemPaths stops descending there.
        /// </summary>
        private ObservableCollection<GeoscienceObjectItem> _subItems;
        public ObservableCollection<GeoscienceObjectItem> SubItems
        {
            get => _subItems;
            set
            {
                _subItems = value;
                OnPropertyChanged(nameof(SubItems));
            }
        }

        /// <summary>
        /// Path, Details and Parent are plain properties, so changing them later raises no
        /// notification.
        /// </summary>
        public string Path { get; set; }
        public EvoClientListObjectContent Details { get; set; }
        public GeoscienceObjectItem Parent { get; set; }

        /// <summary>
        /// Leaves Parent null, as for a top-level item.
        /// </summary>
        public GeoscienceObjectItem(string name, bool isJsonObject, bool isChecked, string path, EvoClientListObjectContent details)
        {
            Name = name;
            IsChecked = isChecked;
            // Every node starts collapsed, whichever constructor builds it.
            IsExpanded = false;
            IsJsonObject = isJsonObject;
            Path = path;
            Details = details;
        }

        public GeoscienceObjectItem(string name, bool isJsonObject, bool isChecked, string path, EvoClientListObjectContent details, GeoscienceObjectItem parent)
        {
            Name = name;
            IsChecked = isChecked;
            IsExpanded = false;
            IsJsonObject = isJsonObject;
            Path = path;
            Details = details;
            Parent = parent;
        }
    }
}
