/*
 * Row data for the object grids. The raw schema and UTC timestamp strings are stored as given,
 * with derived read-only forms for display and filtering, and the remote path is normalised to a
 * form that starts and ends with a slash.
 */
namespace QualeRo.Presenters
{
    internal class DataGridObjectDetail : Presenters.ViewModelBase
    {
        public string ObjectFileName { get; set; }
        public string ObjectContentType { get; set; }
        /// <summary>
        /// Recomputed on each read, with no change notification of its own.
        /// </summary>
        public string ObjectContentTypeShort
        {
            get
            {
                if (string.IsNullOrEmpty(ObjectContentType))
                    return string.Empty;

                return ObjectContentType?.GetTypeFromSchemaString();
            }
        }

        public string ObjectUUID { get; set; }

        private string _lastPublished;
        public string LastPublished
        {
            get => _lastPublished;
            set
            {
                _lastPublished = value;
                OnPropertyChanged(nameof(LastPublished));
            }
        }
        public string LastPublishedLocalTime
        {
            get
            {
                if (string.IsNullOrEmpty(LastPublished))
                    return string.Empty;

                return LastPublished?.GetLocalTimeFromUtcString();
            }
        }

        private string _remotePath;
        public string RemotePath
        {
            get => _remotePath;
            set
            {
                // For example, "a/b" and "/a/b//" both become "/a/b/", while null, "" or "//"
                // become "/".
                _remotePath = string.IsNullOrWhiteSpace(value?.Trim('/')) ? "/" : "/" + value.TrimStart('/').TrimEnd('/') + "/";
                OnPropertyChanged(nameof(RemotePath));
            }
        }

        public WorkspaceInfo SelectedWorkspace { get; set; }
    }
}
