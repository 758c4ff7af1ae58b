using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using log4net;



namespace QualeRo.Models
{
	/// <summary>
	/// What the two update transactions share: an installer fetched block by block into a file,
	/// with its progress, and started afterwards. CurrentError is empty unless the last step
	/// failed.
	/// </summary>
	internal abstract class InstallerTransaction
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(InstallerTransaction));

		public virtual string CurrentError { get; protected set; } = string.Empty;
		public virtual long DownloadProgressInBytes { get; protected set; }
		public virtual long UpdateSize { get; protected set; }

		/// <summary>
		/// Raised after each downloaded block.
		/// </summary>
		public event EventHandler DownloadProgressUpdated;

		/// <summary>
		/// The downloaded installer that Update starts.
		/// </summary>
		protected string InstallerPath { get; set; }

		public abstract bool IsInUpdate();

		/// <summary>
		/// Starts the downloaded installer; the caller exits so that it can replace the program.
		/// </summary>
		public virtual void Update()
		{
			try
			{
				Process.Start(new ProcessStartInfo(InstallerPath) { UseShellExecute = true });
			}
			catch (Exception exception)
			{
				log.Error(_n("Failed to start the update."), exception);
				CurrentError = string.Format(_("Starting the update failed because {0}."), exception.Message);
			}
		}

		/// <summary>
		/// Fetches blocks 0 to numberOfBlocks - 1 in order into path, replacing any older file.
		/// Returns false, leaving no file, when a block does not come or a step fails.
		/// </summary>
		protected async Task<bool> DownloadInstallerAsync(string path, long length, int numberOfBlocks, Func<int, Task<byte[]>> getBlock)
		{
			InstallerPath = path;
			UpdateSize = length;
			DownloadProgressInBytes = 0;
			try
			{
				if (File.Exists(path))
				{
					File.Delete(path);
				}

				using (var stream = File.Create(path))
				{
					for (int block = 0; block < numberOfBlocks; block++)
					{
						var data = await getBlock(block);
						if (data == null)
						{
							stream.Close();
							File.Delete(path);
							CurrentError = _("The update could not be downloaded.");
							return false;
						}

						stream.Write(data, 0, data.Length);
						DownloadProgressInBytes += data.Length;
						DownloadProgressUpdated?.Invoke(this, EventArgs.Empty);
					}
				}

				return true;
			}
			catch (Exception exception)
			{
				log.Error(_n("Failed to download the update."), exception);
				CurrentError = string.Format(_("Downloading the update failed because {0}."), exception.Message);
				return false;
			}
		}

		protected static string _(string text)
		{
			return Translate.TranslateString(text, Translate.GetCurrentLanguage());
		}

		protected static string _n(string text)
		{
			return text;
		}
	}
}
