using System;
using System.Threading.Tasks;

namespace QualeRo.Models
{
    /// <summary>
    /// Checks for a newer version of an installed product, downloads its installer and starts
    /// it. CurrentError is empty unless the last step failed.
    /// </summary>
    internal abstract class SoftwareUpdateTransaction
    {
        public virtual string CurrentError { get; protected set; } = string.Empty;
        public virtual long DownloadProgressInBytes { get; protected set; }
        public virtual long UpdateSize { get; protected set; }

        /// <summary>
        /// Raised after each downloaded block.
        /// </summary>
        public event EventHandler DownloadProgressUpdated;

        public abstract bool IsInUpdate();

        /// <summary>
        /// Returns whether an update exists, with the name and address of its release notes.
        /// </summary>
        public abstract Task<Tuple<bool, string, string>> CheckForUpdate(string product, string version);
        public abstract Task<bool> DownloadUpdate(string product, string version);
        public abstract void Update();

        protected void OnDownloadProgressUpdated()
        {
            DownloadProgressUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
