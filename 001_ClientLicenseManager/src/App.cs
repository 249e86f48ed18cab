/*
 * Manages the product license on this machine for a wizard UI: one shared App instance reads the
 * installed license at startup and switches between demo, single-user (local file) and multi-user
 * (network folder) setups. Installed state lives in two places: HKLM registry values under the
 * company/product/version key (LicensePath, Edition), and files in the matching
 * CommonApplicationData folder (the licx file plus two lock files). Each public Set method calls
 * RestartManager.Shutdown, clears the old state with RemoveLicense, then writes the new state
 * (SetRemoveLicense writes nothing). AfterExitApplication calls Restart, and CurrentLicense holds
 * what InitializeOriginalLicense loaded, which the pages read to decide navigation.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.InstallManagement;
using BriveVik.Common.Logging;
using BriveVik.Common.LicenseManager;
using System.ComponentModel;

namespace ClientLicenseManager
{
	public class App : MarshalByRefObject
	{
		#region Static variables

		/// <summary>
		/// Single shared instance; the constructor is private, so pages reach license state only
		/// through App.Current.
		/// </summary>
		public readonly static App Current = new App();

		#endregion

		#region Embedded Enums

		/// <summary>
		/// The license mode.
		/// </summary>
		public enum LicenseMode
		{
			/// <summary>
			/// Remove the license.
			/// </summary>
			remove = 0,
			/// <summary>
			/// Demo license.
			/// </summary>
			demo = 1,
			/// <summary>
			/// Single-user (local) license.
			/// </summary>
			singleuser = 2,
			/// <summary>
			/// Multi-user (network) license.
			/// </summary>
			multiuser = 3,
		}

		/// <summary>
		/// Edition Types
		/// </summary>
		public enum Edition
		{
			/// <summary>
			/// Professional
			/// </summary>
			Standard = 0,

			/// <summary>
			/// DistrictManager
			/// </summary>
			DistrictManager = 1
		}

		#endregion

		private App()
		{
			this.CurrentLicense = new CurrentSelection();
			this.RestartManager = new RestartManager();
		}

		private RestartManager RestartManager { get; set; }

		/// <summary>
		/// Holds the license state found at startup. The Original members are filled by
		/// InitializeOriginalLicense and have internal setters, while NewEdition, NewMode and
		/// NEwPath can also be set from outside the assembly.
		/// </summary>
		public class CurrentSelection
		{

			public LicX OriginalLicense { get; internal set; }
			public string OriginalLicenseNetworkPath { get; internal set; }
			public Edition OriginalEdition { get; internal set; }

			public LicX NewLicXLicense { get; internal set; }
			public Edition NewEdition { get; set; }

			public LicenseMode NewMode { get; set; }
			public string NEwPath { get; set; }
		}
		public CurrentSelection CurrentLicense { get; private set; }

		/// <summary>
		/// Returns the folder to look in for the licx file. A non-empty LicensePath registry value
		/// wins and is also reported through networkLicensePath; otherwise the local
		/// CommonApplicationData folder is returned with networkLicensePath null. Registry errors,
		/// such as missing rights or a non-string value failing the cast, are swallowed and fall
		/// back to the local folder.
		/// </summary>
		private string GetInstalledLicPathRoot(out string networkLicensePath)
		{
			string licpath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.None) + "\\" + Application.CompanyName + "\\" + Properties.Settings.Default.ProductNameShort + "\\" + Properties.Settings.Default.ProductVersion;
			try
			{
				using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\" + Application.CompanyName + "\\" + Properties.Settings.Default.ProductNameShort + "\\" + Properties.Settings.Default.ProductVersion, false))
				{
					if (regKey != null)
					{
						string editPath = (string)regKey.GetValue("LicensePath", "");
						if (!string.IsNullOrEmpty(editPath))
						{
							licpath = editPath;
							networkLicensePath = licpath;
							return licpath;
						}
					}
				}
			}
			catch
			{
			}

			networkLicensePath = null;
			return licpath;
		}

		/// <summary>
		/// Gets the edition from the registry.
		/// </summary>
		/// <returns></returns>
		private Edition GetEditionFromRegistry()
		{
			try
			{
				using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey("Software\\" + Application.CompanyName + "\\" + Properties.Settings.Default.ProductNameShort + "\\" + Properties.Settings.Default.ProductVersion, false))
				{
					if (regKey != null)
					{
						// Read as an int to match the DWORD that SetEdition writes: a stored 1
						// gives DistrictManager, and any other number or a missing value gives
						// Standard. A non-integer value throws InvalidCastException, which the
						// catch turns into Standard.
						int eKey = (int)regKey.GetValue("Edition", 0);
						if (eKey == (int)Edition.DistrictManager)
							return Edition.DistrictManager;
					}
				}
			}
			catch
			{
			}
			return Edition.Standard;
		}

		/// <summary>
		/// Requires at least one of the two edition licenses to be present and throws if any
		/// present one reports NoLicense. The edition comes from the property keyed by
		/// ProductNameLong, parsed case-insensitively by name or number, so "districtmanager" and
		/// "1" both give DistrictManager. A missing or empty property leaves Standard, and an
		/// unknown name makes Enum.Parse throw.
		/// </summary>
		internal LicX LoadAndValidateLicX(string licXPath, out Edition edition)
		{
			LicX licX = LicX.LoadFromFile(licXPath);
			if (licX == null)
				throw new InvalidLicXException(Properties.Resources.LicFileInvalid);

			edition = Edition.Standard;

			if (licX.Properties.ContainsKey(Properties.Settings.Default.ProductNameLong))
			{
				string edKeyString = licX.Properties[Properties.Settings.Default.ProductNameLong];
				if (!string.IsNullOrEmpty(edKeyString))
				{
					edition = (Edition)Enum.Parse(typeof(Edition), edKeyString, true);
				}
			}
			LicXLicense standardLicence = licX.GetLicenseForGuid(Properties.Settings.Default.StandardEditionGuid, false);
			LicXLicense districtLicense = licX.GetLicenseForGuid(Properties.Settings.Default.DistrictManagerEditionGuid, false);

			if (standardLicence == null && districtLicense == null)
				throw new Exception(Properties.Resources.LicFileInvalid);

			if (standardLicence != null)
			{
				if (standardLicence.IsLicenseValid() == LicXLicense.LicenseValid.NoLicense)
					throw new Exception(Properties.Resources.LicFileInvalid);
			}
			if (districtLicense != null)
			{
				if (districtLicense.IsLicenseValid() == LicXLicense.LicenseValid.NoLicense)
					throw new Exception(Properties.Resources.LicFileInvalid);
			}
			return licX;
		}

		/// <summary>
		/// Original fields are reset first so that any failure leaves OriginalLicense null, which
		/// PageSelectType uses to hide Back and Remove. The registry edition is replaced by the
		/// file's edition only when the licx file loads, and a missing file returns quietly with no
		/// license. A load or validation failure is logged, and the user is asked whether to delete
		/// the installed license.
		/// </summary>
		public void InitializeOriginalLicense(IWin32Window wnd)
		{
			try
			{
				string networkLicenseRoot;

				this.CurrentLicense.OriginalLicense = null;
				this.CurrentLicense.OriginalLicenseNetworkPath = null;
				string licPathRoot = GetInstalledLicPathRoot(out networkLicenseRoot);
				this.CurrentLicense.OriginalLicenseNetworkPath = networkLicenseRoot;
				this.CurrentLicense.OriginalEdition = GetEditionFromRegistry();
				string licXPath = Path.Combine(licPathRoot, Properties.Settings.Default.LicXName);
				if (!File.Exists(licXPath))
					return;

				Edition edition;
				this.CurrentLicense.OriginalLicense = LoadAndValidateLicX(licXPath, out edition);
				this.CurrentLicense.OriginalEdition = edition;
			}
			catch (Exception e)
			{
				TraceHelper.TraceError(e);
				this.CurrentLicense.OriginalLicense = null;

				DialogResult result = MessageBox.Show(wnd, Properties.Resources.LicenseInvalid, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Error);
				if (result == DialogResult.Yes)
				{
					RemoveLicense();
				}
			}
		}

		/// <summary>
		/// Gets the local lic path.
		/// </summary>
		/// <value>The local lic path.</value>
		private string LocalLicPath
		{
			get
			{
				string comApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.None);
				string subPath = string.Format("{0}\\{1}\\{2}", Application.CompanyName, Properties.Settings.Default.ProductNameShort, Properties.Settings.Default.ProductVersion);
				return Path.Combine(comApp, subPath);
			}
		}

		/// <summary>
		/// Gets the registry lic path.
		/// </summary>
		/// <value>The registry lic path.</value>
		private string RegistryLicPath
		{
			get { return string.Format("Software\\{0}\\{1}\\{2}", Application.CompanyName, Properties.Settings.Default.ProductNameShort, Properties.Settings.Default.ProductVersion); }
		}

		/// <summary>
		/// Gets the registry network key name.
		/// </summary>
		/// <value>The registry network key name.</value>
		private string RegistryNetworkKeyName
		{
			get { return "LicensePath"; }
		}

		/// <summary>
		/// Gets the registry edition key name.
		/// </summary>
		/// <value>The registry edition key name.</value>
		private string RegistryEditionKeyName
		{
			get { return "Edition"; }
		}

		/// <summary>
		/// Removes the license.
		/// </summary>
		private void RemoveLicense()
		{
			// Clears both forms of installed state: the two registry values (passing false ignores
			// missing ones) and, in the local folder only, the licx file and both lock files.
			// Files in a network folder named by LicensePath stay; only the registry pointer to
			// them is removed.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryLicPath, true))
			{
				if (key != null)
				{
					key.DeleteValue(RegistryNetworkKeyName, false);
					key.DeleteValue(RegistryEditionKeyName, false);
				}
			}
			if (Directory.Exists(LocalLicPath))
			{
				string licXFile = Path.Combine(LocalLicPath, Properties.Settings.Default.LicXName);
				if (File.Exists(licXFile))
					File.Delete(licXFile);

				string edition_ProfessionalLock = Path.Combine(LocalLicPath, Properties.Settings.Default.StandardEditionLock);
				if (File.Exists(edition_ProfessionalLock))
					File.Delete(edition_ProfessionalLock);

				string edition_DistrictMgrLock = Path.Combine(LocalLicPath, Properties.Settings.Default.DistrictManagerEditionLock);
				if (File.Exists(edition_DistrictMgrLock))
					File.Delete(edition_DistrictMgrLock); 
			}
		}

		/// <summary>
		/// Sets the remove license.
		/// </summary>
		public void SetRemoveLicense()
		{
			// Shutdown runs before any file is deleted; AfterExitApplication later calls Restart.
			this.RestartManager.Shutdown();

			RemoveLicense();
		}

		private void SetEdition(Edition edition)
		{ 
			// CreateSubKey opens the key for writing or creates it; storing the enum as an int
			// writes a DWORD that GetEditionFromRegistry casts back.
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryLicPath))
			{
				if (key == null)
					throw new System.InvalidOperationException();

				key.SetValue(RegistryEditionKeyName, (int)edition);
			}
		}

		private void SetNetworkPath(string path)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryLicPath))
			{
				if (key == null)
					throw new System.InvalidOperationException();

				key.SetValue(RegistryNetworkKeyName, path);
			}
		}

		/// <summary>
		/// Sets the demo version.
		/// </summary>
		/// <param name="edition">The edition.</param>
		public void SetDemoVersion(Edition edition)
		{
			this.RestartManager.Shutdown();

			//Remove Demo Lic
			RemoveLicense();

			// A demo setup is only the edition value in the registry, since RemoveLicense has just
			// deleted any licx file and network path.
			SetEdition(edition);
		}

		/// <summary>
		/// Accepts either the folder or the full path of the licx file, so a path ending in
		/// LicXName (any case) is cut to its folder. The shown path checks all run before Shutdown
		/// and RemoveLicense, so a missing folder or file leaves the current license in place.
		/// </summary>
		public void SetMultiuser(string licensePath, Edition? edition)
		{
			if (string.IsNullOrEmpty(licensePath))
				throw new DirectoryNotFoundException(Properties.Resources.DirectoryNotSpecified);

			if (string.Equals(Path.GetFileName(licensePath), Properties.Settings.Default.LicXName, StringComparison.InvariantCultureIgnoreCase))
				licensePath = Path.GetDirectoryName(licensePath);

			if (!Directory.Exists(licensePath))
				throw new DirectoryNotFoundException(string.Format(Properties.Resources.DirectoryNotFound, licensePath));

			string licXFile = Path.Combine(licensePath, Properties.Settings.Default.LicXName);
			if (!File.Exists(licXFile))
				throw new FileNotFoundException(string.Format(Properties.Resources.FileNotFound, licXFile));

			this.RestartManager.Shutdown();

			//Remove the current Single user lic (if it exists )
			RemoveLicense();

			SetNetworkPath(licensePath);

			Edition fileEdition;
			// A null edition argument means the edition stored in the file is written;
			// PageSetMultiUser always passes null.
			LicX licX = Current.LoadAndValidateLicX(licXFile, out fileEdition);
			if (licX != null && !edition.HasValue)
				edition = fileEdition;

			if (edition.HasValue)
				SetEdition(edition.Value);
		}

		/// <summary>
		/// Returns the given path unchanged, or null for null or empty input.
		/// </summary>
		private string FindLicFile(string licensePath)
		{
			if (!string.IsNullOrEmpty(licensePath))
				return licensePath;
			
			return null;
		}

		/// <summary>
		/// Picks the reader by extension, ignoring case. A .licx file is validated on load and
		/// supplies its stored edition when none is given, so the edition choice below runs only
		/// for .lic input. licXToBeSaved makes SaveAndValidateLicX skip revalidation against the
		/// source path; a LicX built from a .lic file is validated against that file again.
		/// </summary>
		public void SetSingleUser(string licensePath, Edition? edition)
		{
			string path = FindLicFile(licensePath);
			if (string.IsNullOrEmpty(path))
			{
				throw new DirectoryNotFoundException("License file not found");
			}
			LicX licX = null;
			bool licXToBeSaved = false;

			if (string.Equals(Path.GetExtension(path), ".lic", StringComparison.InvariantCultureIgnoreCase))
			{
				licX = ReadLicFile(path);
			}

			if (string.Equals(Path.GetExtension(path), ".licx", StringComparison.InvariantCultureIgnoreCase))
			{
				Edition fileEdition;
				licX = LoadAndValidateLicX(path, out fileEdition);
				if (licX != null)
				{
					if (!edition.HasValue)
						edition = fileEdition;
					licXToBeSaved = true;
				}
			}

			this.RestartManager.Shutdown();

			//Remove existing multiuser license (if it exists)
			RemoveLicense();

			if (licX != null)
			{
				LicXLicense standardLicense = licX.GetLicenseForGuid(Properties.Settings.Default.StandardEditionGuid, false);
				LicXLicense districtMgrLicense = licX.GetLicenseForGuid(Properties.Settings.Default.DistrictManagerEditionGuid, false);

				// Applies only to .lic input without an explicit edition. DistrictManager is
				// chosen when its license is Valid with Count above zero, or when there is no
				// standard license. For example, a file with both licenses whose district license
				// has Count 0 ends up Standard.
				if (!edition.HasValue && districtMgrLicense != null)
				{
					LicXLicense.LicenseValid result = districtMgrLicense.IsLicenseValid();
					if ((result == LicXLicense.LicenseValid.Valid && districtMgrLicense.Count > 0) || standardLicense == null)
						edition = Edition.DistrictManager;
				}
				if (!edition.HasValue)
					edition = Edition.Standard;

				// The chosen edition is stored inside the licx under ProductNameLong, where
				// LoadAndValidateLicX reads it back on the next start.
				licX.Properties[Properties.Settings.Default.ProductNameLong] = edition.Value.ToString();

				// SaveAndValidateLicX throws if the folder is missing, so it is created first;
				// CreateDirectory does nothing if the folder already exists.
				Directory.CreateDirectory(LocalLicPath);
				SaveAndValidateLicX(licX, licXToBeSaved ? null : path, LocalLicPath);
				SetEdition(edition.Value);
			}
		}

		/// <summary>
		/// Builds a new LicX by extracting the standard and district licenses from the .lic file by
		/// their GUIDs; at least one must be found. Each license found gets its edition title and
		/// is validated against the file before being added.
		/// </summary>
		public LicX ReadLicFile(string filename)
		{
			LicX licX = null;

			if (string.IsNullOrEmpty(filename))
				throw new ArgumentNullException(Properties.Resources.NoFile);

			if (!File.Exists(filename))
				throw new FileNotFoundException(string.Format(Properties.Resources.FileNotFound, filename));

			licX = new LicX();

			LicXLicense standardLicense = LicXLicense.FromLicFile(filename, Properties.Settings.Default.StandardEditionGuid);
			LicXLicense districtLicense = LicXLicense.FromLicFile(filename, Properties.Settings.Default.DistrictManagerEditionGuid);

			
			if (standardLicense == null && districtLicense == null)
				throw new InvalidLicXException(string.Format(Properties.Resources.NoValidLicenseFound, Properties.Settings.Default.ProductNameLong));

			if (standardLicense != null)
			{
				standardLicense.Title = Properties.Settings.Default.StandardEdition;
				standardLicense.ValidateLicense(filename);
				licX.Licenses.Add(standardLicense);
			}
			if (districtLicense != null)
			{
				districtLicense.Title = Properties.Settings.Default.DistrictManagerEdition;
				districtLicense.ValidateLicense(filename);
				licX.Licenses.Add(districtLicense);
			}

			return licX;
		}

		/// <summary>
		/// Writes the licx file into path and creates both edition lock files, whichever edition
		/// was chosen. With a non-empty licFilePath, each license is first validated against that
		/// source file.
		/// </summary>
		private void SaveAndValidateLicX(LicX licX, string licFilePath, string path)
		{
			if (licX == null)
				throw new ArgumentNullException();

			if (!Directory.Exists(path))
				throw new DirectoryNotFoundException(path);

			if (!string.IsNullOrEmpty(licFilePath))
			{
				foreach (LicXLicense license in licX.Licenses)
				{
					license.ValidateLicense(licFilePath);
				}
			}
			licX.SaveToFile(Path.Combine(path, Properties.Settings.Default.LicXName));

			LockFileManager.CreateLockFile(Path.Combine(path, Properties.Settings.Default.StandardEditionLock));
		
			LockFileManager.CreateLockFile(Path.Combine(path, Properties.Settings.Default.DistrictManagerEditionLock));
		}


		/// <summary>
		/// Automatics the find lic file.
		/// </summary>
		/// <returns></returns>
		public string AutoFindLicFile()
		{
			CommandLineParams cmdLineArgs = CommandLineParams.Default;

			string licPath = cmdLineArgs.GetFlagValueLowerInvariant("searchpath");
			if (string.IsNullOrEmpty(licPath))
			{
				licPath = Environment.CurrentDirectory;
			}
			const string licFileName = "ltkey2.lic";
			string licFile = null;
			// Walks upward from the searchpath flag, or from the current directory, looking for
			// ltkey2.lic. From C:\a\b it checks C:\a\b, then C:\a, then C:\; there
			// Path.GetDirectoryName returns null, so the loop ends and null is returned. A start
			// folder that does not exist returns null at once.
			while (!string.IsNullOrEmpty(licPath) && Directory.Exists(licPath))
			{
				if (File.Exists(Path.Combine(licPath, licFileName)))
				{
					return Path.Combine(licPath, licFileName);
				}
				else
				{
					licPath = Path.GetDirectoryName(licPath);
				}
			}
			return licFile;
		}

		/// <summary>
		/// Afters the exit application.
		/// </summary>
		public void AfterExitApplication()
		{
			// Counterpart of the Shutdown call made by every public Set method.
			this.RestartManager.Restart();
		}

		/// <summary>
		/// Displays the error.
		/// </summary>
		/// <param name="ex">The ex.</param>
		public static void DisplayError(IWin32Window wnd, Exception ex, string title = null)
		{
			// Security exceptions always get the access-denied text and ignore any title passed
			// in; other exceptions use the title only when it is non-empty.
			if (ex is System.Security.SecurityException)
			{
				TraceHelper.DisplayError(wnd.ToIWindow(), ex, Properties.Resources.ErrAccessDenied, true);
			}
			else
			{
				if (string.IsNullOrEmpty(title))
				{
					TraceHelper.DisplayError(wnd.ToIWindow(), ex, true);
				}
				else
				{
					TraceHelper.DisplayError(wnd.ToIWindow(), ex, title, true);
				}
			}
		}

	}
}
