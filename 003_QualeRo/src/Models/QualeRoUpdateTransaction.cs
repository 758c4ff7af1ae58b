using System;
using System.Threading.Tasks;

namespace QualeRo.Models
{
    /// <summary>
    /// Checks for a newer version of this program, downloads its installer and starts it.
    /// CurrentError is empty unless the last step failed.
    /// </summary>
    internal abstract class QualeRoUpdateTransaction
    {
        public virtual string CurrentError { get; protected set; } = string.Empty;
        public virtual long DownloadProgressInBytes { get; protected set; }
        public virtual long UpdateSize { get; protected set; }

        /// <summary>
        /// Raised after each downloaded block.
        /// </summary>
        public event EventHandler DownloadProgressUpdated;

        public abstract bool IsInUpdate();
        public abstract Task<bool> CheckForUpdate();
        public abstract Task<bool> DownloadUpdate();

        /// <summary>
        /// Starts the downloaded installer; the caller exits so that it can replace the program.
        /// </summary>
        public abstract void Update();

        protected void OnDownloadProgressUpdated()
        {
            DownloadProgressUpdated?.Invoke(this, EventArgs.Empty);
        }
    }
}
