/*
 * Installs, upgrades and uninstalls the application for the current user. The running executable
 * is copied into a per-user folder under local application data, and an entry under the current
 * user's Uninstall registry key points back to it with normal and silent uninstall commands. Each
 * public entry point first hands its work to a temp copy when it runs from the installed location,
 * then stops running instances, then does its file and registry work. It reports success, or the
 * caught exception, in a message box unless silent. UpgradeApp reuses InstallApp and checks the
 * shared lastInstallFailed flag afterward, because InstallApp reports its own exceptions instead
 * of letting them reach the caller.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Diagnostics;
using Microsoft.Win32;

namespace QualeRo {
  internal static class Installer {
    /// <summary>
    /// Set only inside InstallApp's catch; UpgradeApp reads it right after calling InstallApp to
    /// decide whether to skip its success message and relaunch.
    /// </summary>
    private static bool lastInstallFailed;

    public static void UpgradeApp(bool silent, bool relaunch, string language) {
      try {
        if (!File.Exists(ApplicationExe) || AssemblyName.GetAssemblyName(ApplicationExe).Version < Version) {
          // The language is stored before the relaunch check because RelaunchFromTempIfNeeded
          // reads it back from the settings store to pass to the temp copy.
          if (!string.IsNullOrEmpty(language)) {
            Settings.Store.Instance.Language = language;
            Settings.Store.Save();
          }
          RelaunchFromTempIfNeeded("upgrade", silent);
          KillQualeRo();
          // The install is forced silent so the user sees only the upgrade message, not an install
          // message as well.
          InstallApp(silent: true, language: language);
          if (lastInstallFailed) {
            return;
          }

          if (!silent) {
            string msg = string.Format(_("QualeRo was successfully upgraded to version {0}."), Assembly.GetExecutingAssembly().GetName().Version);
            MessageBox.Show(msg, _("QualeRo Upgrade"));
          }
          if (relaunch) {
            Process.Start(ApplicationExe);
          }
        } else if (!silent) {
          MessageBox.Show(_("QualeRo is up to date."), _("QualeRo Upgrade"));
        }
      } catch (Exception x) {
        MessageBox.Show(string.Format(_("Error: {0}\r\nDetails: {1}"), x.Message, x.ToString()), _("QualeRo Upgrade Error"));
      }
    }

    public static void InstallApp(bool silent, string language) {
      // Cleared first so a failure from an earlier call does not stop a later upgrade.
      lastInstallFailed = false;
      try {
        if (!string.IsNullOrEmpty(language)) {
          Settings.Store.Instance.Language = language;
          Settings.Store.Save();
        }

        // The relaunch and the kill come before any file work, because a running instance or this
        // very process would lock the exe about to be overwritten.
        RelaunchFromTempIfNeeded("install", silent);
        KillQualeRo();
        EnsureInstallDirExists();
        CopyApplicationExe();
        // Removing the old entry first keeps values from a previous install that are no longer
        // written from lingering.
        DeleteUninstallInfo();
        // Must follow CopyApplicationExe because EstimatedSize is measured from the copied exe.
        AddUninstallInfo();
        if (!silent) {
          MessageBox.Show(_("QualeRo was successfully installed."), _("QualeRo Install"));
        }
      } catch (Exception x) {
        lastInstallFailed = true;
        MessageBox.Show(string.Format(_("Error: {0}\r\nDetails: {1}"), x.Message, x.ToString()), _("QualeRo Install Error"));
      }
    }

    public static void UninstallApp(bool silent) {
      try {
        RelaunchFromTempIfNeeded("uninstall", silent);
        KillQualeRo();
        // The recursive delete removes the installed exe, so it can only succeed after the
        // relaunch and kill steps have released it.
        DeleteInstallDir();
        DeleteUninstallInfo();
        Settings.Store.DeleteSettings();
        if (!silent) {
          MessageBox.Show(_("QualeRo was successfully uninstalled."), _("QualeRo Uninstall"));
        }
      } catch (Exception x) {
        MessageBox.Show(string.Format(_("Error: {0}\r\nDetails: {1}"), x.Message, x.ToString()), _("QualeRo Uninstall Error"));
      }
    }

    private static void KillQualeRo() {
      KillProcessByName("QualeRo");
    }

    private static void KillOldInstallers() {
      KillProcessByName("IxritraConnInstaller");
    }

    private static void KillProcessByName(string processName) {
      // If graceful close reports failure, every process with that name is killed.
      if (!ExitInstance.TryGracefulClose(processName)) {
        ForceKillProcesses(processName);
      }
    }

    private static void ForceKillProcesses(string processName) {
      Process[] processes = Process.GetProcessesByName(processName);
      // Each kill waits at most 3000 ms for the process to exit before moving on, so a stuck
      // process delays the caller without blocking it.
      foreach (Process proc in processes) { proc.Kill(); proc.WaitForExit(3000); }
    }

    private static void RelaunchFromTempIfNeeded(string action, bool silent) {
      string currentLocation = Assembly.GetExecutingAssembly().Location;

      string currentDir = Path.GetDirectoryName(currentLocation);
      // Running from the install folder, or from any path containing QualeRo.exe, would lock the
      // file about to be replaced or deleted, so the work is handed to a temp copy and this
      // process ends.
      if (string.Compare(currentDir, InstallDir, true) == 0 || currentLocation.Contains("QualeRo.exe")) {
        // The temp copy runs under this process name, so an earlier copy still running would lock
        // the file that the next line overwrites.
        KillOldInstallers();
        File.Copy(Assembly.GetExecutingAssembly().Location, TempUpdaterExe, true);
        // Quotes are stripped because the value is wrapped in quotes; a silent upgrade with
        // language de starts the copy with -silent_upgrade -language="de".
        string language = (Settings.Store.Instance.Language ?? "").Replace("\"", "");
        Process.Start(TempUpdaterExe, string.Format("-{0}{1} -language=\"{2}\"", silent ? "silent_" : "", action, language));
        // Ending here means the caller's remaining steps run only in the temp copy.
        Process.GetCurrentProcess().Kill();
      }
    }

    public static string TempUpdaterExe {
      get { return Path.Combine(Path.GetTempPath(), "IxritraConnInstaller.exe"); }
    }

    private static void DeleteUninstallInfo() {
      using (RegistryKey uninstallKey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) {
        // Passing false makes the delete a no-op when no entry exists yet, as on a first install.
        uninstallKey.DeleteSubKeyTree(@"QualeRo", false);
      }
    }

    private static void AddUninstallInfo() {
      using (RegistryKey uninstallKey = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall")) {
        using (var qualeRoKey = uninstallKey.CreateSubKey("QualeRo")) {
          qualeRoKey.SetValue("DisplayName", "QualeRo");
          qualeRoKey.SetValue("DisplayVersion", Version.ToString());
          qualeRoKey.SetValue("Publisher", "Ixritra Inc.");
          qualeRoKey.SetValue("HelpLink", "https://www.ixritra.com/ixritraid/");
          // The trailing ,0 selects the first icon resource in the exe.
          qualeRoKey.SetValue("DisplayIcon", string.Format("{0},0", ApplicationExe));
          qualeRoKey.SetValue("UninstallString", string.Format("\"{0}\" -uninstall", ApplicationExe));
          qualeRoKey.SetValue("QuietUninstallString", string.Format("\"{0}\" -silent_uninstall", ApplicationExe));
          qualeRoKey.SetValue("NoRepair", "1");
          qualeRoKey.SetValue("NoModify", "1");
          qualeRoKey.SetValue("EstimatedSize", EstimatedSizeInKB);
        }
        uninstallKey.Close();
      }
    }

    private static void CopyApplicationExe() {
      File.Copy(Assembly.GetExecutingAssembly().Location, ApplicationExe, true);
    }

    private static int EstimatedSizeInKB {
      get {
        var fi = new FileInfo(ApplicationExe);
        // Rounds up, so 1500 bytes gives 1500/1024 = 1.46, reported as 2 KB.
        return (int)Math.Ceiling((double)fi.Length / 1024);
      }
    }

    private static Version Version {
      // Read from the file's assembly metadata of the running exe; UpgradeApp compares the
      // installed exe's version against this.
      get { return AssemblyName.GetAssemblyName(Assembly.GetExecutingAssembly().Location).Version; }
    }

    private static string InstallDir {
      get {
        string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string dir = Path.Combine(local, "Ixritra_Inc", "QualeRo");
        return dir;
      }
    }

    private static string ApplicationExe {
      get {
        string dir = Path.Combine(InstallDir, "QualeRo.exe");
        return dir;
      }
    }

    private static void EnsureInstallDirExists() {
      if (!Directory.Exists(InstallDir)) {
        Directory.CreateDirectory(InstallDir);
      }
    }

    private static void DeleteInstallDir() {
      if (Directory.Exists(InstallDir)) {
        Directory.Delete(InstallDir, true);
      }
    }

    private static string _(string text) {
      // Every user-visible string is passed through this so message boxes follow the current
      // language.
      return Translate.TranslateString(text, Translate.GetCurrentLanguage());
    }
  }
}
