/*
 * Lets the user choose and check two cache folders, one for published data and one for downloaded
 * data, and reports each folder's used space and its drive's free space. ShowInitialState stores
 * the saved paths and creates two debounce timers. Assigning Presenter then fills both text boxes,
 * using a default temp folder for any empty path. Each edit restarts that box's timer. When the
 * timer fires, the path is validated, the box style and label are updated, and IsValid and the OK
 * button are set from both validity flags. ShowInitialState must run before Presenter is assigned,
 * because filling the boxes fires the change handlers, which use the timers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Forms = System.Windows.Forms;
using QualeRo.Presenters;
using QualeRo.Utils;

namespace QualeRo.Views
{
    /// <summary>
    /// Interaction logic for CachePathWindow.xaml
    /// </summary>
    internal partial class CachePathWindow : Window, CachePathView
    {
        private enum FilePathState
        {
            None,
            Correct,
            Empty,
            InvalidPath,
            InvalidDisk
        }
        private const string PUBLISH_SUBFOLDER = "publish";
        private const string DOWNLOAD_SUBFOLDER = "download";

        /// <summary>
        /// Saved paths from ShowInitialState; they are read only once, when Presenter is assigned
        /// and UpdatePaths fills the text boxes.
        /// </summary>
        private string _cachePublishPath;
        private string _cacheDownloadPath;
        /// <summary>
        /// Result of the last validation of each box; OK is enabled only when both are true.
        /// </summary>
        private bool _publishPathValid;
        private bool _downloadPathValid;
        /// <summary>
        /// Debounce timers, one per text box, that share the CachePath_Changed handler; the Tag of
        /// each timer carries the TextBox it should validate.
        /// </summary>
        private DispatcherTimer _publishTimer;
        private DispatcherTimer _downloadTimer;
        private CachePathPresenter _presenter;

        public CachePathWindow()
        {
            InitializeComponent();

            DwmDropShadow.DropShadowToWindow(this);
        }

        internal CachePathPresenter Presenter
        {
            get
            {
                return _presenter;
            }
            // The value must not be null, because UpdatePresenter dereferences it. IsValid is
            // cleared first so OK starts disabled, and the text is set last because that triggers
            // validation through the change handlers.
            set
            {
                _presenter = value;
                UpdatePresenter(false);
                UpdateOKButton();
                UpdatePaths();
            }
        }

        public void ShowInitialState(string cachePublishPath, string cacheDownloadPath)
        {
            _publishPathValid = false;
            _downloadPathValid = false;
            _cachePublishPath = cachePublishPath;
            _cacheDownloadPath = cacheDownloadPath;

            // ApplicationIdle priority lets a tick run only after pending input and rendering are
            // processed; 500 ms of no edits is needed before a path is checked.
            _publishTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
            _publishTimer.Interval = TimeSpan.FromMilliseconds(500);
            _publishTimer.Tick += CachePath_Changed;

            _downloadTimer = new DispatcherTimer(DispatcherPriority.ApplicationIdle);
            _downloadTimer.Interval = TimeSpan.FromMilliseconds(500);
            _downloadTimer.Tick += CachePath_Changed;
        }

        public void Exit()
        {
            // Dispatcher.Invoke runs Close synchronously on the window's thread, so Exit can be
            // called from another thread.
            Action closeWindow = Close;
            Dispatcher.Invoke(closeWindow);
        }

        private void UpdatePresenter(bool isValid)
        {
            _presenter.IsValid = isValid;
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // A false IsValid tells the presenter that the dialog was dismissed without
                // accepting.
                UpdatePresenter(false);
                Close();
            }
        }

        private void Background_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Released)
            {
                /* we don't care about right clicks or anything else that is not left-click */
                return;
            }
            // DragMove only works while the left button is down, which is why other states return
            // early.
            DragMove();
        }

        private void UpdateOKButton()
        {
            // With no presenter yet, OK stays disabled.
            OkButton.IsEnabled = _presenter?.IsValid ?? false;
        }

        private void UpdatePaths()
        {
            PublishingFilePath.Text = VerifyCacheDirectory(PUBLISH_SUBFOLDER, _cachePublishPath);
            DownloadingFilePath.Text = VerifyCacheDirectory(DOWNLOAD_SUBFOLDER, _cacheDownloadPath);
        }

        /// <summary>
        /// Cancel clicked
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            UpdatePresenter(false);
            Close();
        }

        /// <summary>
        /// OK clicked
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Item1 is the publish path and Item2 the download path. The values are taken from the
            // text boxes as they are now.
            _presenter.CachePaths = Tuple.Create(PublishingFilePath.Text, DownloadingFilePath.Text);
            Close();
        }

        /// <summary>
        /// Change the path clicked
        /// </summary>
        private void ChangePath_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;

            using (Forms.FolderBrowserDialog folderBrowserDialog = new Forms.FolderBrowserDialog())
            {
                if (folderBrowserDialog.ShowDialog() != Forms.DialogResult.OK)
                {
                    return;
                }

                // Both Change buttons share this handler, and the sender's name decides which box
                // receives the chosen folder. Setting the text starts the usual debounced
                // validation.
                if (btn.Name == ChangePublishPathButton.Name)
                {
                    PublishingFilePath.Text = folderBrowserDialog.SelectedPath;
                }
                else
                {
                    DownloadingFilePath.Text = folderBrowserDialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// Cache Publish path has been changed
        /// </summary>
        private void CachePublishPath_changed(object sender, TextChangedEventArgs e)
        {
            if (_presenter != null)
            {
                // Stop then Start restarts the interval on every keystroke. For example, typing
                // "D:\cache" quickly validates only once, 500 ms after the last key. The presenter
                // check skips edits made before the dialog is wired up.
                _publishTimer.Stop();
                _publishTimer.Tag = sender as TextBox;
                OkButton.IsEnabled = false;
                _publishTimer.Start();
            }
        }

        /// <summary>
        /// Cache Download path has been changed
        /// </summary>
        private void CacheDownloadPath_changed(object sender, TextChangedEventArgs e)
        {
            if (_presenter != null)
            {
                _downloadTimer.Stop();
                _downloadTimer.Tag = sender as TextBox;
                OkButton.IsEnabled = false;
                _downloadTimer.Start();
            }
        }

        /// <summary>
        /// Runs on a timer tick. It validates the box stored in the timer's Tag, sets its style and
        /// message, records the flag for that box, and recomputes IsValid from both flags.
        /// </summary>
        private void CachePath_Changed(object sender, EventArgs e)
        {
            if (_presenter != null)
            {
                var timer = sender as DispatcherTimer;
                // Stopping makes each tick run only once; the next edit starts the timer again.
                timer.Stop();
                TextBox path = timer.Tag as TextBox;
                // The None state is never returned by ValidateCachePath, so every call sets a
                // message through one of these cases.
                string error = "";
                bool isValid = false;
                var pathValidation = ValidateCachePath(path.Text);
                switch (pathValidation.Item1)
                {
                    case FilePathState.Correct:
                        isValid = true;
                        path.Style = (Style)Resources["TextBox"];
                        // The GB values are already rounded to two decimals by ValidateCachePath.
                        error = String.Format(_("Used space: {0} GB. Free space: {1} GB"), pathValidation.Item2, pathValidation.Item3);
                        break;
                    case FilePathState.Empty:
                        error = _("The cache location can not be empty. Please enter a valid path.");
                        path.Style = (Style)Resources["InvalidInputTextBox"];
                        break;
                    case FilePathState.InvalidPath:
                        error = _("Please enter a valid path.");
                        path.Style = (Style)Resources["InvalidInputTextBox"];
                        break;
                    case FilePathState.InvalidDisk:
                        error = _("External hard drives can not be used or External disks are not accepted. Please choose a local folder.");
                        path.Style = (Style)Resources["InvalidInputTextBox"];
                        break;
                }

                if (path.Name == PublishingFilePath.Name)
                {
                    _publishPathValid = isValid;
                    PublishLabel.Content = error;
                }
                else
                {
                    _downloadPathValid = isValid;
                    DownloadLabel.Content = error;
                }

                // One valid path is not enough; both flags must be true before OK is enabled.
                UpdatePresenter(_publishPathValid && _downloadPathValid);
                UpdateOKButton();
            }
        }

        /// <summary>
        /// Validate a cache path and get the used and free space of its disk
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns>The path state, the used space and the free space</returns>
        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "Used is size")]
        private Tuple<FilePathState, double, double> ValidateCachePath(string folderPath)
        {
            double totalSize = 0;
            // 1024^3 = 1,073,741,824 bytes per GB; for example, 5,368,709,120 bytes becomes 5.0.
            long GB = (long)System.Math.Pow(1024, 3);
            double freeSpace = 0;
            FilePathState state = FilePathState.None;
            if (!String.IsNullOrWhiteSpace(folderPath))
            {
                if (Directory.Exists(folderPath))
                {
                    // The drive is matched by root name, case-insensitively. For example,
                    // "C:\cache" has the root "C:\", which equals RootDirectory.Name "C:\". A path
                    // on no listed drive gives null and is treated as an invalid disk.
                    DriveInfo driveInfo = DriveInfo.GetDrives().Where(x => String.Equals(x.RootDirectory.Name, Path.GetPathRoot(folderPath), StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    // Only fixed drives are accepted; removable, network, optical and RAM drives
                    // give InvalidDisk.
                    if (driveInfo != null && driveInfo.DriveType == DriveType.Fixed)
                    {
                        // AvailableFreeSpace is the space available to the current user, which can
                        // be less than TotalFreeSpace when quotas apply.
                        freeSpace = driveInfo.AvailableFreeSpace;
                        // When the path is exactly the drive root, the used space comes from the
                        // drive totals, which avoids walking the whole disk. This is an ordinal,
                        // case-sensitive string comparison.
                        if (folderPath == driveInfo.RootDirectory.Name)
                        {
                            totalSize = (driveInfo.TotalSize - driveInfo.TotalFreeSpace);
                        }
                        else
                        {
                            totalSize = GetDirectorySize(new DirectoryInfo(folderPath));
                        }

                        totalSize = System.Math.Round(totalSize / GB, 2);
                        freeSpace = System.Math.Round(freeSpace / GB, 2);
                        state = FilePathState.Correct;
                    }
                    else
                    {
                        state = FilePathState.InvalidDisk;
                    }
                }
                else
                {
                    state = FilePathState.InvalidPath;
                }
            }
            else
            {
                state = FilePathState.Empty;
            }

            return Tuple.Create(state, totalSize, freeSpace);
        }

        /// <summary>
        /// Get the total bytes of a directory
        /// </summary>
        /// <param name="info"></param>
        /// <returns>The total bytes of the directory</returns>
        private long GetDirectorySize(DirectoryInfo info)
        {
            // Sums file lengths recursively. Each level has its own try, so an unreadable
            // subfolder only loses its own subtree and the rest of the total is kept.
            long size = 0;
            try
            {
                var files = info.EnumerateFiles();
                // If enumerating the files throws, the Sum never completes and nothing is added
                // for this level's files.
                size += files.Sum(x => x.Length);
                // ToList reads the list of subdirectories before the recursion begins.
                foreach (var directory in info.EnumerateDirectories().ToList())
                {
                    size += GetDirectorySize(new DirectoryInfo(directory.FullName));
                }
            }
            catch { }
            return size;
        }

        /// <summary>
        /// Get the cache directory, creating the default one if no path is set
        /// </summary>
        /// <param name="subFolder">Sub directory to store downloads or publish</param>
        /// <param name="currentPath">The current cache path</param>
        /// <returns></returns>
        private string VerifyCacheDirectory(string subFolder, string currentPath)
        {
            string cachePath;
            // A null or whitespace path is replaced by the subfolder under a fixed folder in the
            // user's temp path. GetTempPath ends with a separator, so plain concatenation works.
            // CreateDirectory does nothing if the folder already exists.
            if (String.IsNullOrWhiteSpace(currentPath))
            {
                cachePath = Path.GetTempPath() + "garsavia\\central\\" + subFolder;
                Directory.CreateDirectory(cachePath);
            }
            else
            {
                cachePath = currentPath;
            }

            return cachePath;
        }

        private string _n(string text)
        {
            return text;
        }

        private static string _(string text)
        {
            // Looks up the text for the current UI language through Translate.
            return Translate.TranslateString(text, Translate.GetCurrentLanguage());
        }
    }
}
