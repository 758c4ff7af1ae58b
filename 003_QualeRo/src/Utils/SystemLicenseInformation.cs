/*
 * Collects product versions, license keys, computer and security IDs, language and operating
 * system details into one Information object that the caller gets from GetAsync. GetAsync resets
 * the shared systemInformation field, then runs three stages in order: operating system, the
 * desktop products, and the GIS platform versions. Each stage writes its own properties of that
 * field. The desktop stage picks one of three registry layouts and reads each install through
 * ReadKey, which can run the licensing tool and parse its newest HTML report. Every registry or
 * file failure is swallowed, so a missing product leaves its properties null or empty instead of
 * throwing.
 */
using System;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace QualeRo.Utils
{
	class SystemLicenseInformation
	{
		/// <summary>
		/// Result record handed back by GetAsync; a product that the chosen registry layout does
		/// not cover keeps its properties null, while one whose key was read but not found gets
		/// empty strings from ReadKey.
		/// </summary>
		internal class Information
		{
			public string ArcVersion { get; set; }
			public string ArcDesktopVersion { get; set; }
			public string ArcEngineVersion { get; set; }
			public string ArcPluginVersion { get; set; }
			public string ArcGISProVersion { get; set; }
			public string ExtensionsForArcVersion { get; set; }
			public string ExtensionsForArcSerialNumber { get; set; }
			public string MapInfoPluginVersion { get; set; }
			public string OasisMontajVersion { get; set; }
			public string OasisMontajSerialNumber { get; set; }
			public string OasisMontajEducationalVersion { get; set; }
			public string OasisMontajEducationalSerialNumber { get; set; }
			public string TargetVersion { get; set; }
			public string TargetSerialNumber { get; set; }
			public string OasisMontajViewerVersion { get; set; }
			public string OasisMontajEntitledVersion { get; set; }
			public string TargetForArcGISProVersion { get; set; }
			public string ComputerId { get; set; }
			public string SecurityId { get; set; }
			public string Language { get; set; }
			public string OperatingSystemVersion { get; set; }
			public bool Is64Bit { get; set; }
		}

		/// <summary>
		/// One flag per "*_installed" registry value, filled by GetDesktopApplicationComponents;
		/// the constructor's false values are what a missing install key leaves in place.
		/// </summary>
		private class ProductInstalledList
		{
			public bool core;
			public bool edu;
			public bool mi;
			public bool pfa;
			public bool target;
			public bool tfa;
			public bool viewer;

			public	ProductInstalledList()
			{
				core = false;
				edu = false;
				mi = false;
				pfa = false;
				target = false;
				tfa = false;
				viewer = false;
			}
		}

		/// <summary>
		/// Two generations of the shared install layout: the PRE9 pair sits under "Desktop
		/// Applications" and the current pair under "Core"; each has an Environment key
		/// (directories) and an Install key (component flags).
		/// </summary>
		private static string DESKTOP_APPLICATION_ENV_KEY_PRE9 = @"SOFTWARE\Ixritra\Desktop Applications\Environment";
		private static string DESKTOP_APPLICATION_INSTALL_KEY_PRE9 = @"SOFTWARE\Ixritra\Desktop Applications\Install";
		private static string DESKTOP_APPLICATION_ENV_KEY = @"SOFTWARE\Ixritra\Core\Environment";
		private static string DESKTOP_APPLICATION_INSTALL_KEY = @"SOFTWARE\Ixritra\Core\Install";

		/// <summary>
		/// Per-product Environment keys, used only when neither shared layout exists; each holds
		/// its own install and license directories.
		/// </summary>
		private static string OASIS_KEY = @"SOFTWARE\Ixritra\Oasis montaj\Environment";
		private static string TARGET_KEY = @"SOFTWARE\Ixritra\Target\Environment";
		private static string EDUCATIONAL_KEY = @"SOFTWARE\Ixritra\Oasis montaj - Educational\Environment";
		private static string VIEWER_KEY = @"SOFTWARE\Ixritra\Oasis montaj Viewer\Environment";
		private static string ENTITLED_KEY = @"SOFTWARE\Ixritra\Oasis montaj - Entitled\Environment";
		private static string MAPINFO_KEY = @"SOFTWARE\Ixritra\Plug-In for MapInfo\Environment";
		private static string ARC_KEY = @"SOFTWARE\Ixritra\ArcGIS\Environment";

		/// <summary>
		/// Read under the current user hive, not the local machine, by
		/// SetSystemInformationForArcGISPro.
		/// </summary>
		private static string UNINSTALL_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

		private const string ARCGISPLUGIN_PRODUCT_CODE = @"{B8F08475-969D-4A95-846D-B453EE2F2ACA}";

		private const string pcESRIEnv = @"SOFTWARE\ESRI\ArcGIS";
		private const string pcRealVersion = "RealVersion";
		private const string pcSPBuild = "SPBuild";
		private const string pcArcGISProEnv = @"SOFTWARE\Esri\ArcGISPro";
		private const string pcBundleTag = "BundleTag";
		private const string pcTargetForArcGISPro = "Target for ArcGIS Pro";
		private const string pcDisplayVersion = "DisplayVersion";
		private const string pcArcGISDesktopEnv = @"SOFTWARE\ESRI\Desktop";
		private const string pcArcEngineEnv = @"SOFTWARE\ESRI\Engine";
		private const string pcArcProEnv = @"SOFTWARE\Esri\ArcGISPro";

		/// <summary>
		/// State shared by all the Get/Set methods below; they write into it directly, so calls on
		/// one instance must not overlap.
		/// </summary>
		private Information systemInformation = new Information();

		/// <summary>
		/// Read the system information
		/// </summary>
		/// <returns>SystemInformation</returns>
		public async Task<Information> GetAsync()
		{
			// A fresh object per call keeps values from an earlier scan from surviving into this
			// one.
			systemInformation = new Information();

			// get the os version
			GetOperatingSystemInformation();

			await GetIxritraInformationAsync();

			GetESIRInformation();

			return systemInformation;
		}

		protected void GetOperatingSystemInformation()
		{
			systemInformation.OperatingSystemVersion = SystemID.GetOperatingSystemVersion();
			systemInformation.Is64Bit = Environment.Is64BitOperatingSystem;
		}

		protected async Task GetIxritraInformationAsync()
		{
			systemInformation.Language = Translate.GetCurrentLanguage();

			// The current "Core" layout wins over the pre-9 layout, which wins over the
			// per-product keys; only one branch fills the product fields.
			if (IsDesktopApplications())
			{
				SetSystemInformationForDesktopApplications();
			}
			else
		if (IsDesktopApplicationPre9())
			{
				// Read the license key.
				var pDetails = ReadKey(DESKTOP_APPLICATION_ENV_KEY_PRE9, true);

				// Check if system is compromised here only in this order to avoid double request to database.
				if (!CompromisedKeys.IsSystemCompromised())
				{
					// We just need to check for the "Legacy" or "Edu" as the check is for "unknown" Plus key.
					// "Unknown" plus key is a configured Edu key with an extra '+' to make it plus key.
					await CompromisedKeys.CheckAgainstUnknownProductLicenseKeysAsync(pDetails.Item2, pDetails.Item3);
				}

				// The shared pre-9 key serves every product, so one license report gives a single
				// computer and security ID pair.
				systemInformation.ComputerId = pDetails.Item4;
				systemInformation.SecurityId = pDetails.Item5;

				// No key name is passed, so the pre-9 Install key is read in the 32-bit view.
				var productInstalled = GetDesktopApplicationComponents();

				// Oasis Montaj
				if (productInstalled.core == true)
				{
					systemInformation.OasisMontajVersion = pDetails.Item1;
					systemInformation.OasisMontajSerialNumber = pDetails.Item2;
				}

				// Oasis Montaj
				if (productInstalled.edu == true)
				{
					systemInformation.OasisMontajEducationalVersion = pDetails.Item1;
					systemInformation.OasisMontajEducationalSerialNumber = pDetails.Item2;
				}

				// Oasis Montaj plugin for
				// MapInfo
				if (productInstalled.mi == true)
				{
					systemInformation.MapInfoPluginVersion = pDetails.Item1;
				}

				// Oasis Montaj plugin for ArcGIS
				if (productInstalled.pfa == true)
				{
					systemInformation.ArcPluginVersion = pDetails.Item1;
				}

				// Target
				if (productInstalled.target == true)
				{
					systemInformation.TargetVersion = pDetails.Item1;
					systemInformation.TargetSerialNumber = pDetails.Item2;
				}

				// Target for ArcGIS
				if (productInstalled.tfa == true)
				{
					systemInformation.ExtensionsForArcVersion = pDetails.Item1;

					//This field holds the ArcGIS Extension serial number, starting with DTC
					if (string.IsNullOrWhiteSpace(pDetails.Item3))
					{
						systemInformation.ExtensionsForArcSerialNumber = pDetails.Item2;
					}
					else
					{
						systemInformation.ExtensionsForArcSerialNumber = pDetails.Item3;
					}
				}

				// Oasis montaj viewer
				if (productInstalled.viewer == true)
				{
					systemInformation.OasisMontajViewerVersion = pDetails.Item1;
				}
			}
			else
			{
				// Read the license key.
				var pDetails = ReadKey(OASIS_KEY, true);

				// Per-product layout: the computer and security IDs come from the first key that
				// yields them, in the order Oasis, Target, Educational, then the ArcGIS extension.
				systemInformation.OasisMontajVersion = pDetails.Item1;
				systemInformation.OasisMontajSerialNumber = pDetails.Item2;

				systemInformation.ComputerId = pDetails.Item4;
				systemInformation.SecurityId = pDetails.Item5;

				pDetails = ReadKey(TARGET_KEY, true);

				systemInformation.TargetVersion = pDetails.Item1;
				systemInformation.TargetSerialNumber = pDetails.Item2;

				// Fill only if still blank, so an ID already taken from an earlier report is never
				// replaced by a later one.
				if (string.IsNullOrWhiteSpace(systemInformation.ComputerId) == true)
				{
					systemInformation.ComputerId = pDetails.Item4;
				}

				if (string.IsNullOrWhiteSpace(systemInformation.SecurityId) == true)
				{
					systemInformation.SecurityId = pDetails.Item5;
				}

				pDetails = ReadKey(EDUCATIONAL_KEY, true);

				systemInformation.OasisMontajEducationalVersion = pDetails.Item1;
				systemInformation.OasisMontajEducationalSerialNumber = pDetails.Item2;

				if (string.IsNullOrWhiteSpace(systemInformation.ComputerId) == true)
				{
					systemInformation.ComputerId = pDetails.Item4;
				}

				if (string.IsNullOrWhiteSpace(systemInformation.SecurityId) == true)
				{
					systemInformation.SecurityId = pDetails.Item5;
				}

				// Viewer, Entitled and MapInfo keys are read with readLicenseKey false, so the
				// licensing tool is not run for them and only the version is taken.
				pDetails = ReadKey(VIEWER_KEY, false);

				systemInformation.OasisMontajViewerVersion = pDetails.Item1;

				pDetails = ReadKey(ENTITLED_KEY, false);

				systemInformation.OasisMontajEntitledVersion = pDetails.Item1;

				pDetails = ReadKey(MAPINFO_KEY, false);

				systemInformation.MapInfoPluginVersion = pDetails.Item1;

				// The same ARC_KEY holds either the plug-in or the licensed extension; the GEOCODE
				// check decides whether a license report is worth reading.
				if (IsArcPlugin() == true)
				{
					pDetails = ReadKey(ARC_KEY, false);
					systemInformation.ArcPluginVersion = pDetails.Item1;
				}
				else
				{
					pDetails = ReadKey(ARC_KEY, true);

					systemInformation.ExtensionsForArcVersion = pDetails.Item1;
					systemInformation.ExtensionsForArcSerialNumber = pDetails.Item2;

					if (string.IsNullOrWhiteSpace(systemInformation.ComputerId) == true)
					{
						systemInformation.ComputerId = pDetails.Item4;
					}

					if (string.IsNullOrWhiteSpace(systemInformation.SecurityId) == true)
					{
						systemInformation.SecurityId = pDetails.Item5;
					}
				}
			}

			// Runs after every branch, because this version comes from the uninstall list and not
			// from the product keys.
			SetSystemInformationForArcGISPro();
		}

		protected void SetSystemInformationForDesktopApplications()
		{
			// The 64-bit view holds the core products (core, edu, target, viewer), and the flags
			// are read from that same view so that they match this report.
			var pDetails = ReadKey(DESKTOP_APPLICATION_ENV_KEY, true, true);
			var productInstalled = GetDesktopApplicationComponents(DESKTOP_APPLICATION_INSTALL_KEY, true);

			// Oasis Montaj
			if (productInstalled.core == true)
			{
				systemInformation.OasisMontajVersion = pDetails.Item1;
				systemInformation.OasisMontajSerialNumber = pDetails.Item2;
			}

			// Oasis Montaj
			if (productInstalled.edu == true)
			{
				systemInformation.OasisMontajEducationalVersion = pDetails.Item1;
				systemInformation.OasisMontajEducationalSerialNumber = pDetails.Item2;
			}

			// Target
			if (productInstalled.target == true)
			{
				systemInformation.TargetVersion = pDetails.Item1;
				systemInformation.TargetSerialNumber = pDetails.Item2;
			}

			// Viewer
			if (productInstalled.viewer == true)
			{
				systemInformation.OasisMontajViewerVersion = pDetails.Item1;
			}

			// Second pass over the 32-bit view for the plug-ins and extension; the licensing tool
			// runs again here because readLicenseKey is true.
			pDetails = ReadKey(DESKTOP_APPLICATION_ENV_KEY, true, false);
			productInstalled = GetDesktopApplicationComponents(DESKTOP_APPLICATION_INSTALL_KEY, false);

			// Plugin for MapInfo
			if (productInstalled.mi == true)
			{
				systemInformation.MapInfoPluginVersion = pDetails.Item1;
			}

			// Plugin for ArcGIS
			if (productInstalled.pfa == true)
			{
				systemInformation.ArcPluginVersion = pDetails.Item1;
			}

			// Target for ArcGIS
			if (productInstalled.tfa == true)
			{
				// The extension key prefers License Key #2 (Item3) and falls back to the first
				// License Key when #2 is blank.
				systemInformation.ExtensionsForArcVersion = pDetails.Item1;

				//This field holds the ArcGIS Extension serial number, starting with DTC
				if (string.IsNullOrWhiteSpace(pDetails.Item3))
				{
					systemInformation.ExtensionsForArcSerialNumber = pDetails.Item2;
				}
				else
				{
					systemInformation.ExtensionsForArcSerialNumber = pDetails.Item3;
				}
			}
		}

		/// <summary>
		/// Opens Ixritra Environment Key<para/>
		/// Reads ProductVersion from geolib.dll
		/// </summary>
		/// <param name="key">Registry node to read and its subnodes</param>
		/// <returns></returns>
		protected Tuple<string, string, string, string, string> ReadKey(string key, bool readLicenseKey, bool x64 = false)
		{
			// Returned as (version, License Key, License Key #2, Computer ID, Security ID); each
			// stays empty when its step fails or finds nothing.
			var pVersion = string.Empty;
			var pSerialNumber = string.Empty; // gets the license key - comes from the html file
			var pSerialNumber2 = string.Empty; // gets the license key from the environment - comes from the HTML file
			var pCid = string.Empty;
			var pSid = string.Empty;

			try
			{
				// Defaults to the 32-bit view and switches to the 64-bit view only when x64 is
				// true.
				var rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);

				if (x64 == true)
				{
					rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				}

				var rgKey = rg.OpenSubKey(key);

				if (rgKey != null)
				{
					// "IXRITRA" is the install directory, which gives geolib.dll and the licensing
					// tool; "IXRITRA2" is the directory whose lic folder receives the reports. If
					// either is missing, Path.Combine throws and the catch returns empty values.
					var szIxritraDirectory = rgKey.GetValue("IXRITRA") as string; // install
					var szIxritraLicenseDirectory = rgKey.GetValue("IXRITRA2") as string; // license

					var szGeolib = Path.Combine(szIxritraDirectory, @"bin\geolib.dll");

					if (File.Exists(szGeolib) == true)
					{
						var fvi = FileVersionInfo.GetVersionInfo(szGeolib);
						pVersion = fvi.ProductVersion;                        
					}

					var szGeolicense = Path.Combine(szIxritraDirectory, @"bin\geolicense.exe");

					// The version is taken even when no license key is wanted; the tool runs only
					// when asked and when it exists.
					if (readLicenseKey == true && File.Exists(szGeolicense) == true)
					{
						// "/SHOWLIC /QUIET" makes the tool write a report, and WaitForExit blocks
						// until it is done so that the newest file below is this run's output.
						var pInfo = new ProcessStartInfo(szGeolicense, "/SHOWLIC /QUIET");
						pInfo.WorkingDirectory = Path.GetDirectoryName(szGeolicense);

						var p = new Process() { StartInfo = pInfo };
						p.Start();
						p.WaitForExit();

						var tempDir = new DirectoryInfo(Path.Combine(szIxritraLicenseDirectory, @"lic"));
						// Picks the newest *.html by last write time; an empty lic folder gives
						// null and nothing is parsed.
						var tempFile = tempDir.EnumerateFiles("*.html").OrderByDescending(x => x.LastWriteTimeUtc).FirstOrDefault();

						// The report counts only if written within the last two minutes (local
						// time); an older one is taken as left over from a previous run and
						// ignored, so all four values stay empty.
						if (tempFile != null && File.Exists(tempFile.FullName) == true)
						{
							//Make sure it is a 'recent' fresh report.
							if (tempFile.LastWriteTime > DateTime.Now.AddMinutes(-2))
							{
								using (StreamReader sr = new StreamReader(tempFile.FullName))
								{
									var nextLineIsLicenseKey = false;
									var nextLineIsLicenseKey2 = false;
									var nextLineIsComputerId = false;
									var nextLineIsSecurityId = false;
									// Captures the first run of exactly eight word characters
									// between '>' and '<'; for example "<td>AB12CD34</td>" gives
									// AB12CD34.
									var keyPattern = ">(\\w{8})<";


									// Two-line state machine: a label line arms one flag, and the
									// following line is parsed for the value; e.g. "<td>Computer
									// ID</td>" then "<td>1A2B3C4D</td>" sets pCid to 1A2B3C4D.
									while (!sr.EndOfStream)
									{
										var line = sr.ReadLine();

										if (nextLineIsLicenseKey == true)
										{
											var match = Regex.Match(line, keyPattern);
											if (match.Groups.Count == 2)
											{
												pSerialNumber = match.Groups[1].Value;
											}
										}
										else if (nextLineIsLicenseKey2 == true)
										{
											var match = Regex.Match(line, keyPattern);
											if (match.Groups.Count == 2)
											{
												pSerialNumber2 = match.Groups[1].Value;
											}
										}
										else if (nextLineIsComputerId == true)
										{
											var match = Regex.Match(line, keyPattern);
											if (match.Groups.Count == 2)
											{
												pCid = match.Groups[1].Value;
											}
										}
										else if (nextLineIsSecurityId == true)
										{
											var match = Regex.Match(line, keyPattern);
											if (match.Groups.Count == 2)
											{
												pSid = match.Groups[1].Value;
											}
										}

										// Flags are cleared after every line, so a label only
										// affects the line directly after it.
										nextLineIsLicenseKey = false;
										nextLineIsLicenseKey2 = false;
										nextLineIsComputerId = false;
										nextLineIsSecurityId = false;

										// Each line is tested for a label after the reset, so a
										// value line can also arm the next one; ">License Key<"
										// does not match ">License Key #2<", so the two labels
										// stay apart.
										if (line.Contains(">License Key<") == true)
										{
											nextLineIsLicenseKey = true;
										}
										else if (line.Contains(">License Key #2<") == true)
										{
											nextLineIsLicenseKey2 = true;
										}
										else if (line.Contains(">Computer ID<") == true)
										{
											nextLineIsComputerId = true;
										}
										else if (line.Contains(">Security ID<") == true)
										{
											nextLineIsSecurityId = true;
										}
									}
								}
							}
						}
					}

				}
			}
			catch
			{

			}
			// Empty strings, never null, for anything not found.
			return Tuple.Create(pVersion, pSerialNumber, pSerialNumber2, pCid, pSid);
		}

		private static bool IsArcPlugin()
		{
			try
			{
				using (var rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					var rgKey = rg.OpenSubKey(ARC_KEY);

					if (rgKey == null)
					{
						return false;
					}

					// Only an exact GEOCODE match with the plug-in product code counts; a missing
					// value or any other code means the extension.
					if (rgKey.GetValue("GEOCODE") as string == ARCGISPLUGIN_PRODUCT_CODE)
						return true;
				}
			}
			catch
			{

			}
			return false;
		}

		private static bool IsDesktopApplicationPre9()
		{
			try
			{
				// Uses Registry.LocalMachine, so the view is the process's own rather than a fixed
				// 32- or 64-bit one.
				return Registry.LocalMachine.OpenSubKey(DESKTOP_APPLICATION_ENV_KEY_PRE9) != null;
			}
			catch
			{

			}
			return false;
		}

		private static bool IsDesktopApplications()
		{
			try
			{
				var rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
				var wowrg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				var rgKey = rg.OpenSubKey(DESKTOP_APPLICATION_ENV_KEY);
				var wowrgKey = wowrg.OpenSubKey(DESKTOP_APPLICATION_ENV_KEY);

				// True if the current Environment key exists in either view.
				return (rgKey != null || wowrgKey != null);
			}
			catch
			{

			}
			return false;
		}

		private ProductInstalledList GetDesktopApplicationComponents(string keyName = "", bool x64 = false)
		{
			// Starts all false, so a missing key or any exception reports nothing installed.
			var productInstalled = new ProductInstalledList();

			try
			{
				var subName = DESKTOP_APPLICATION_INSTALL_KEY_PRE9;

				if (string.IsNullOrEmpty(keyName) == false)
				{
					subName = keyName;
				}

				RegistryKey rg;

				if (x64 == true)
				{
					rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				}
				else
				{
					rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
				}

				var rgKey = rg.OpenSubKey(subName);

				if (rgKey != null)
				{
					// A flag is true only when the value's text is exactly "1"; an absent value
					// defaults to "0".
					productInstalled.core = string.Equals("1", rgKey.GetValue("core_installed", "0").ToString(), StringComparison.InvariantCultureIgnoreCase);
					productInstalled.edu = string.Equals("1", rgKey.GetValue("edu_installed", "0").ToString(), StringComparison.InvariantCultureIgnoreCase);
					productInstalled.mi = string.Equals("1", rgKey.GetValue("mi_installed", "0").ToString(), StringComparison.InvariantCultureIgnoreCase);
					productInstalled.pfa = string.Equals("1", rgKey.GetValue("pfa_installed", "0").ToString(), StringComparison.InvariantCultureIgnoreCase);
					productInstalled.target = string.Equals("1", rgKey.GetValue("target_installed", "0").ToString(), StringComparison.InvariantCultureIgnoreCase);
					productInstalled.tfa = string.Equals("1", rgKey.GetValue("tfa_installed", "0").ToString(), StringComparison.InvariantCultureIgnoreCase);
					productInstalled.viewer = string.Equals("1", rgKey.GetValue("viewer_installed", "0").ToString(), StringComparison.InvariantCultureIgnoreCase);
				}

			}
			catch
			{

			}
			return productInstalled;
		}

		private string GetArcGISDesktopVersion()
		{
			try
			{
				using (RegistryKey rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					RegistryKey rgSub = null;

					// Reads RealVersion from the 32-bit view and also stores it in ArcVersion as a
					// side effect before returning it.
					rgSub = rg.OpenSubKey(pcESRIEnv);


					if (rgSub == null)
					{
						return string.Empty;
					}

					if (rgSub.GetValue(pcRealVersion) != null)
					{
						string sVersion = rgSub.GetValue(pcRealVersion).ToString();
						rgSub.Close();
						systemInformation.ArcVersion = sVersion;
						return sVersion;
					}

					rgSub.Close();
					return string.Empty;
				}
			}
			catch
			{

			}

			return string.Empty;
		}

		protected void SetSystemInformationForArcGISPro()
		{
			try
			{
				using (RegistryKey rg = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
				{
					RegistryKey rgSub = null;
					using (rgSub = rg.OpenSubKey(UNINSTALL_KEY))
					{
						if (rgSub != null)
						{
							var subKeys = rgSub.GetSubKeyNames();

							foreach (var subKey in subKeys)
							{
								var key = rgSub.OpenSubKey(subKey);

								if (key == null)
									continue;

								var value = key.GetValue(pcBundleTag);

								// Every uninstall subkey is scanned; when several carry this
								// bundle tag, the last one in enumeration order sets the version.
								if (value != null && string.Equals(value.ToString(), pcTargetForArcGISPro, StringComparison.InvariantCultureIgnoreCase))
								{
									var version = key.GetValue(pcDisplayVersion);

									if (version != null)
									{
										systemInformation.TargetForArcGISProVersion = version.ToString();
									}
								}
							}

						}
					}
				}

			}
			catch
			{

			}
		}

		private string GetArcGISProVersion()
		{
			try
			{
				using (RegistryKey rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
				{
					RegistryKey rgSub = null;
					using (rgSub = rg.OpenSubKey(pcArcGISProEnv))
					{
						if (rgSub != null)
						{
							// RealVersion from the 64-bit local machine view; absent key or value
							// gives an empty string.
							var sVersion = rgSub.GetValue(pcRealVersion);

							if (sVersion != null)
							{
								return sVersion.ToString();
							}
						}
					}
				}

			}
			catch
			{

			}
			return string.Empty;
		}

		private string GetMajorMinorArcGISDesktopVersion()
		{
			string szVersion = string.Empty;

			string szArcGISDektop = GetArcGISDesktopVersion();
			if (string.IsNullOrEmpty(szArcGISDektop) == false)
			{
				szVersion = GetMajorMinorArcGISDesktopVersion(szArcGISDektop);
			}

			return szVersion;
		}

		private string GetMajorMinorArcGISDesktopVersion(string szVersion)
		{
			string szMajorMinorVersion;

			// Keeps the first two dot parts: "10.8.1" gives "10.8", and "10" gives "10".
			var szVersionParts = szVersion.Split('.');

			szMajorMinorVersion = szVersionParts[0];
			if (szVersionParts.Length > 1)
			{
				szMajorMinorVersion += "." + szVersionParts[1];
			}

			return szMajorMinorVersion;
		}

		protected void GetESIRInformation()
		{
			var szMajorMinorDesktopVersion = GetMajorMinorArcGISDesktopVersion();

			if (string.IsNullOrEmpty(szMajorMinorDesktopVersion) == false)
			{
				var desktopKey = pcArcGISDesktopEnv;
				// Appended without a separator, e.g. "SOFTWARE\ESRI\Desktop" + "10.8" gives
				// "SOFTWARE\ESRI\Desktop10.8"; the Engine key is built the same way.
				desktopKey += szMajorMinorDesktopVersion;

				systemInformation.ArcDesktopVersion = ReadESRIKey(desktopKey);

				var engineKey = pcArcEngineEnv;
				engineKey += szMajorMinorDesktopVersion;

				systemInformation.ArcEngineVersion = ReadESRIKey(engineKey);
			}

			// Read even when no desktop version was found, since it does not depend on it.
			systemInformation.ArcGISProVersion = GetArcGISProVersion();
		}

		protected string ReadESRIKey(string key)
		{
			try
			{
				using (RegistryKey rg = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
				{
					var rgKey = rg.OpenSubKey(key);
					if (rgKey == null)
					{
						return string.Empty;
					}

					string value = rgKey.GetValue(pcRealVersion) as string;
					string patchValue = rgKey.GetValue(pcSPBuild) as string;

					// The SPBuild value wins over RealVersion when both are strings; a value
					// stored as a non-string reads as null.
					return patchValue ?? value;
				}
			}
			catch
			{

			}
			return string.Empty;
		}
	}
}
