/*
 * Drives a map installer: it builds the list of map entries from local and remote demo lists and
 * from two loaded licenses, picks a target folder from settings and registry values, then
 * downloads, copies or deletes each entry's files and records the folder in the registry.
 * InitializeAsync must run first, because it sets TargetPath, which InitializeState, RunInstall
 * and DeleteEntryFiles all read. The demo lists and both licenses all go through InitializeState,
 * which merges them into the observable Entries collection and raises ItemsChanged. RunAsync then
 * either removes the IDs in RemoveItems or installs the selected entries, and afterwards calls
 * ApplyGeoPath. IsUACRequired is raised when a check, copy or delete hits
 * UnauthorizedAccessException, provided UAC is enabled.
 */
using System.ComponentModel;
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.ObjectModel;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Microsoft.Win32;
using Services = BriveVik.Services;
using Common = BriveVik.Common;
using WinApi = BriveVik.WinApi;

namespace MapManager.Controller
{
  /// <summary>
  /// Each notifying setter raises PropertyChanged by hand, and computed properties such as
  /// IsUACRequired_UI and MapLicenseDescription get their notifications from the setters they
  /// depend on.
  /// </summary>
  public class AppController : INotifyPropertyChanged
  {
    /// <summary>
    /// The list the UI binds to; InitializeState inserts, replaces and removes items here, and
    /// RunInstall works on a sorted snapshot of the selected ones.
    /// </summary>
    public ObservableCollection<Model.ListEntry> Entries { get; } = [];
    /// <summary>
    /// When non-empty, InitializeState makes these IDs the only selected entries, overriding the
    /// IsCurrent and already-installed defaults.
    /// </summary>
    internal List<string> PreselectedItems { get; } = [];
    /// <summary>
    /// IDs to uninstall; any item here switches RunAsync to remove mode, IDs match Entries ignoring
    /// case, and unknown IDs are skipped.
    /// </summary>
    internal List<string> RemoveItems { get; } = [];

    public event PropertyChangedEventHandler PropertyChanged;

    public AppController()
    {
      // Offline mode is read once here; with it on, no download or remote demo list is fetched,
      // and entries with neither a local package nor an installed .lm are dropped.
      OfflineOnly = Properties.Settings.Default.Offline;
    }

    private string _TargetPath;
    public string TargetPath
    {
      get => _TargetPath;
      set
      {
        _TargetPath = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TargetPath)));
      }
    }

    public IntPtr ParentWindow { get; set; }

    private bool _IsUACRequired;
    public bool IsUACRequired
    {
      get => _IsUACRequired;

      // When UAC is disabled the setter discards the value without notifying, so the flag keeps
      // its last value, false by default.
      set
      {
        if (!WinApi.Win32.Uac.IsUacEnabled)
          return;

        _IsUACRequired = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUACRequired)));
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsUACRequired_UI)));
      }
    }

    /// <summary>
    /// Read-only mirror of IsUACRequired; its change notification comes from that setter.
    /// </summary>
    public bool IsUACRequired_UI => IsUACRequired;

    /// <summary>
    /// The same folder that LoadLocalDemoEntries and InitializeState search for demo lists and
    /// local .lkp packages.
    /// </summary>
    public string LocalMapsPath => Path.Combine(System.Windows.Forms.Application.StartupPath, Properties.Settings.Default.ApplicationMapsPath);

    public Services.Licenses.License DefaultLicense { get; private set; }

    private Services.Licenses.License _MapLicense;
    public Services.Licenses.License MapLicense
    {
      get => _MapLicense;
      private set
      {
        _MapLicense = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MapLicenseDescription)));
      }
    }

    /// <summary>
    /// Shows the map license's company name, or a resource text while no map license is loaded;
    /// notified from the MapLicense setter.
    /// </summary>
    public string MapLicenseDescription => _MapLicense?.CompanyName ?? Properties.Resources.DefaultMapLicenseDescription;

    public bool OfflineOnly { get; set; }

    private bool _SetGeoPath;
    /// <summary>
    /// When true, ApplyGeoPath stores TargetPath in the registry at the end of RunAsync.
    /// </summary>
    public bool SetGeoPath
    {
      get => _SetGeoPath;

      set
      {
        _SetGeoPath = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SetGeoPath)));
      }
    }

    /// <summary>
    /// When true, InitializeTargetPath takes the all-users folder without testing that it is
    /// writable.
    /// </summary>
    public bool IsElevated { get; set; }
    public int Page { get; set; }

    /// <summary>
    /// Subkey read by InitializeTargetPath and written by ApplyGeoPath in both the 32-bit and
    /// 64-bit HKLM views.
    /// </summary>
    private const string DefaultRegPath = @"Software\Evnetro+Tellerix\Settings";

    private Model.ListEntry _CurrentItem;
    public Model.ListEntry CurrentItem
    {
      get => _CurrentItem;
      set
      {
        _CurrentItem = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentItem)));
      }
    }

    /// <summary>
    /// Static flag that is true while RunAsync works; RunInstall clears it briefly while it
    /// deselects an entry.
    /// </summary>
    internal static bool Running;
    /// <summary>
    /// Folder name under the user temp path that caches downloaded .lkp packages.
    /// </summary>
    internal const string TempFolder = "LT-Map-Manager";

    public async Task InitializeAsync(bool waitForUpdate)
    {
      // TargetPath is chosen before any list is built, because InitializeState checks each entry
      // against .lm files in that folder.
      InitializeTargetPath();
      LoadLocalDemoEntries();

      // With waitForUpdate false, UpdateCompleteHandler is passed so that a later license update
      // rebuilds the list; with true, no handler is given.
      var args = new Services.Licenses.LoadLicenseArgs
      {
        ShouldForceUpdate = l => true,
        UpdateCompleteHandler = waitForUpdate ? null : UpdateCompleteHandler,
        LicensePrefix = Properties.Settings.Default.LicensePrefix,
      };
      DefaultLicense = await Services.Licenses.License.LoadLicenseAsync(args);
      // Each license is merged as soon as it loads; the map license loads second, so
      // CalcEntriesToRemove already sees DefaultLicense when it runs for the map license.
      InitializeLicense(DefaultLicense);

      args = new Services.Licenses.LoadLicenseArgs
      {
        ShouldForceUpdate = l => true,
        UpdateCompleteHandler = waitForUpdate ? null : UpdateCompleteHandler,
        LicensePrefix = Properties.Settings.Default.MapsLicensePrefix,
      };
      MapLicense = await Services.Licenses.License.LoadLicenseAsync(args);
      InitializeLicense(MapLicense);

      // In silent use the remote demo list is awaited so Entries is complete before RunAsync;
      // otherwise it loads in the background and merges when it arrives.
      if (waitForUpdate)
      {
        await LoadRemoteDemoEntries();
      }
      else
        _ = LoadRemoteDemoEntries();
    }

    public async Task RunSilentAsync()
    {
      await InitializeAsync(waitForUpdate: true);
      await RunAsync(new CancellationToken());

      // The exit code becomes 1 on the first entry with errors; if none has errors it is left
      // unchanged.
      foreach (var entry in Entries)
      {
        if (entry.HasErrors)
        {
          Environment.ExitCode = 1;
          return;
        }
      }
    }

    public async Task RunAsync(CancellationToken cancelToken)
    {
      Running = true;

      try
      {
        // Remove mode takes precedence: when RemoveItems holds any ID, nothing is installed in
        // this run.
        if (RemoveItems.Count > 0)
          RunRemove();
        else
          await RunInstall(cancelToken);
      }
      finally
      {
        Running = false;
      }

      // ApplyGeoPath sits after the finally block, so it runs only when the work returned
      // normally, which includes a cancelled install.
      ApplyGeoPath();
    }

    private async Task RunInstall(CancellationToken cancelToken)
    {
      // A name-sorted snapshot keeps changes to Entries during the awaits out of the loop;
      // TargetPath is also read once, so every entry goes to one folder.
      var entries = Entries.Where(l => l.Selected).OrderBy(l => l.Name).ToList();
      var targetPath = TargetPath;

      foreach (var entry in entries)
      {
        // Cancellation between entries ends the run and leaves the status of the remaining entries
        // unchanged.
        if (cancelToken.IsCancellationRequested)
          return;

        entry.Running = true;
        CurrentItem = entry;

        try
        {
          entry.ClearExceptions();
          Model.Progress progress = new(entry);

          // Only remote entries are downloaded, never offline; after a failed download the entry
          // keeps the status DownloadEntryAsync set and the loop moves on.
          if (!entry.IsLocal && !OfflineOnly)
          {
            if (!await DownloadEntryAsync(entry, progress, cancelToken))
              continue;
          }

          // A missing package is skipped without a status change, for example a remote entry in
          // offline mode whose SourcePath InitializeState left null.
          var filename = entry.SourcePath;
          if (!File.Exists(filename))
            continue;

          if (cancelToken.IsCancellationRequested)
          {
            entry.Status = Properties.Resources.StatusCanceled;
            return;
          }

          var exceptionList = entry.Exceptions;
          var fileList = new List<string>();

          // The package stream is opened once and handed to CopyFilesAsync, which puts errors into
          // the entry's Exceptions and the copied names into fileList.
          using (var inputStream = File.OpenRead(filename))
          {
            var info = LKP.LKP.GetInfo(entry.ID, inputStream);
            await LKP.LKP.CopyFilesAsync(targetPath, inputStream, progress, exceptionList, fileList, cancelToken);
          }

          if (cancelToken.IsCancellationRequested)
          {
            entry.Status = Properties.Resources.StatusCanceled;
            return;
          }

          entry.AddException(null);

          // After a copy without errors, the .lm file records the copied files, which
          // DeleteEntryFiles later reads to uninstall them.
          if (exceptionList.Count == 0)
          {
            LKP.LKP.WriteLmFile(targetPath, entry.ID, fileList);

            // Running is false only while Selected is cleared, and the finally restores it even if
            // that assignment throws.
            Running = false;
            try
            {
              entry.Selected = false;
            }
            finally
            {
              Running = true;
            }

            entry.IsExisting = false;
          }
          else
          {
            // Any access-denied error among the copy errors asks for elevation.
            var e = exceptionList.Where(e => e is UnauthorizedAccessException).FirstOrDefault();
            if (e != null)
              IsUACRequired = true;
          }

          entry.Status = entry.HasErrors ? Properties.Resources.StatusFailed : Properties.Resources.ProgressStatusFinished;
        }
        catch (Exception e)
        {
          // Any other failure is traced, marked Failed and stored on the entry, and the loop
          // continues with the next entry.
          Common.Logging.TraceHelper.TraceAndReportError("RunAsync", e, true, false);
          entry.Status = Properties.Resources.StatusFailed;
          entry.AddException(e);
        }
        finally
        {
          // Reset in finally so the entry never stays marked busy.
          entry.Running = false;
        }
      }
    }

    private void RunRemove()
    {
      foreach (var id in RemoveItems)
      {
        var entry = Entries.Where(e => string.Equals(e.ID, id, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
        if (entry != null)
          DeleteEntryFiles(entry);
      }
    }

    /// <summary>
    /// Writes TargetPath to three places in turn: the product-independent settings store, then the
    /// HKLM subkey in its 64-bit and 32-bit views. Each write has its own try, so one failure, such
    /// as missing rights to HKLM, doesn't stop the others; the HKLM failures are only traced.
    /// </summary>
    public void ApplyGeoPath()
    {
      const string path = DefaultRegPath;

      if (SetGeoPath)
      {
        try
        {
          Common.Registry.Registry.ProductIndependent.WriteValue("Settings", "GeoPath", TargetPath);
        }
        catch (Exception e)
        {
          Common.Logging.TraceHelper.TraceAndReportError("SetGeoPath", e);
        }

        try
        {
          using RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
          using RegistryKey key = baseKey.CreateSubKey(path);
          // CreateSubKey opens or creates the key; a null result is turned into an exception so it
          // is traced like any other failure.
          if (key == null)
            throw new ApplicationException($"HKLM Registry-key not found:{path}");

          key.SetValue("GeoPath", TargetPath);
        }
        catch (Exception ex)
        {
          Common.Logging.TraceHelper.TraceInformation(ex);
        }

        try
        {
          using RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
          using RegistryKey key = baseKey.CreateSubKey(path);
          if (key == null)
            throw new ApplicationException($"HKLM Registry-key not found:{path}");

          key.SetValue("GeoPath", TargetPath);
        }
        catch (Exception ex)
        {
          Common.Logging.TraceHelper.TraceInformation(ex);
        }
      }
    }

    /// <summary>
    /// Returns true with entry.SourcePath set when the package is already in the temp cache or has
    /// just been downloaded; returns false after setting a canceled or failed status.
    /// </summary>
    private async Task<bool> DownloadEntryAsync(Model.ListEntry entry, IProgress<Model.ProgressEntry> progress, CancellationToken cancelToken)
    {
      // Local helper passed to HttpClientHelper; all it does is clear the client's Accept headers.
      static void AuthHeader(System.Net.Http.HttpClient c) => c.DefaultRequestHeaders.Accept.Clear();

      // The default URL is the configured base followed by the ID and .lkp, so ID A1 gives base +
      // "A1.lkp"; a non-empty per-entry DownloadUrl replaces it entirely.
      var url = Properties.Settings.Default.DefaultDownloadUrl + entry.ID + ".lkp";
      if (!string.IsNullOrEmpty(entry.DownloadUrl))
        url = entry.DownloadUrl;

      var tempFolder = Path.Combine(Path.GetTempPath(), TempFolder);
      _ = Directory.CreateDirectory(tempFolder);

      var filename = Path.Combine(tempFolder, entry.ID + ".lkp");

      // A cached file is reused without contacting the server; because the failure path deletes
      // partial files, only finished downloads stay in the cache.
      if (File.Exists(filename))
      {
        entry.SourcePath = filename;
        return true;
      }

      progress.Report(new Model.ProgressEntry { Value = 0, Status = Properties.Resources.StatusDownloading });

      var httpHelper = new Services.Web.HttpClientHelper(AuthHeader);
      try
      {
        // ResponseHeadersRead returns once headers arrive, so the body can be read in chunks
        // below.
        using var response = await httpHelper.GetAsync(url, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancelToken);
        if (!response.IsSuccessStatusCode)
          throw new Services.Web.HttpClientResponseException(response);

        // A missing Content-Length becomes 0, which switches to estimated progress.
        var bytesTotal = response.Content.Headers.ContentLength.GetValueOrDefault();
        var bytesTotalUnknown = bytesTotal == 0;

        byte[] buf = new byte[4096];
        int chunkSize;
        long bytesTotalRead = 0;

        // t1 starts one second back, so the first chunk that arrives a millisecond or more later
        // already shows the size text.
        var t1 = Environment.TickCount - 1000;

        if (cancelToken.IsCancellationRequested)
        {
          entry.Status = Properties.Resources.StatusCanceled;
          return false;
        }

        using var stream = await response.Content.ReadAsStreamAsync();
        if (cancelToken.IsCancellationRequested)
        {
          entry.Status = Properties.Resources.StatusCanceled;
          return false;
        }

        using (var outStream = File.Create(filename))
        {
          while ((chunkSize = await stream.ReadAsync(buf, 0, 4096)) > 0)
          {
            // Cancellation during the copy throws; the catch below then marks the download failed
            // and deletes the partial file.
            cancelToken.ThrowIfCancellationRequested();
            outStream.Write(buf, 0, chunkSize);
            bytesTotalRead += chunkSize;

            // With an unknown length the total is taken as twice the bytes read, so the bar stays
            // at 50 percent.
            if (bytesTotalUnknown)
              bytesTotal = bytesTotalRead * 2;

            // With a known length, 1,048,576 of 4,194,304 bytes gives 25.
            Model.ProgressEntry progressEntry = new() { Value = (int)(((double)bytesTotalRead / bytesTotal) * 100) };

            // About once a second the status adds sizes in whole megabytes by integer division;
            // with an unknown length both numbers are the bytes read, so 5,500,000 bytes shows 5
            // of 5.
            if (Environment.TickCount - t1 > 1000)
            {
              t1 = Environment.TickCount;
              if (bytesTotalUnknown)
                bytesTotal = bytesTotalRead;

              var sizeInfo = string.Format(Properties.Resources.StatusDownloadingSize, bytesTotalRead / (1024 * 1024), bytesTotal / (1024 * 1024));
              progressEntry.Status = Properties.Resources.StatusDownloading + " " + sizeInfo;
            }

            progress.Report(progressEntry);
          }
        }

        entry.SourcePath = filename;
        return true;
      }
      catch (Exception e)
      {
        Common.Logging.TraceHelper.TraceAndReportError(nameof(DownloadEntryAsync), e, true, false);
        entry.AddException(e);
        entry.Status = Properties.Resources.StatusDownloadFailed;

        // SourcePath is cleared and the partial file removed, so a later run neither installs nor
        // reuses it; a failing delete is only traced.
        try
        {
          entry.SourcePath = null;
          if (File.Exists(filename))
            File.Delete(filename);
        }
        catch (Exception e2)
        {
          Common.Logging.TraceHelper.TraceAndReportError(nameof(DownloadEntryAsync) + ".Delete", e2);
        }

        return false;
      }
    }

    internal string GetAllUsersDefaultPath()
    {
      // Environment variables in the configured path are expanded, so a setting such as
      // %ProgramData%\X becomes a full path.
      return Environment.ExpandEnvironmentVariables(Properties.Settings.Default.DefaultMapsPath);
    }

    internal string GetUserDefaultPath()
    {
      return Environment.ExpandEnvironmentVariables(Properties.Settings.Default.DefaultUserMapsPath);
    }

    /// <summary>
    /// A preset TargetPath is kept and only tested for write access. Otherwise the all-users
    /// default is used if elevated or writable, else the user default, and registry values may then
    /// override it.
    /// </summary>
    public void InitializeTargetPath()
    {
      if (!string.IsNullOrEmpty(TargetPath))
      {
        _ = CheckPathWritable(TargetPath);
        return;
      }

      var path = GetAllUsersDefaultPath();
      if (IsElevated || CheckPathWritable(path))
      {
        TargetPath = path;
      }
      else
      {
        TargetPath = GetUserDefaultPath();
      }

      // Sources are read in this order and each valid one overrides the previous: HKLM 32-bit
      // view, HKLM 64-bit view, then the product-independent store. A value counts only if it is
      // non-empty, names an existing folder and isn't one of the two default paths.
      try
      {
        using RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
        using RegistryKey key = baseKey.OpenSubKey(DefaultRegPath);
        if (key == null)
          throw new ApplicationException($"HKLM-32 Registry-key not found:{DefaultRegPath}");

        var regValue = key.GetValue("GeoPath", null) as string;
        regValue = PatchRegValue(regValue);
        if (!string.IsNullOrEmpty(regValue) && Directory.Exists(regValue) && !IsDefaultGeoPath(regValue))
          TargetPath = regValue;
      }
      catch (Exception ex)
      {
        Common.Logging.TraceHelper.TraceInformation(ex);
      }

      try
      {
        using RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        using RegistryKey key = baseKey.OpenSubKey(DefaultRegPath);
        if (key == null)
          throw new ApplicationException($"HKLM-64 Registry-key not found:{DefaultRegPath}");

        var regValue = key.GetValue("GeoPath", null) as string;
        regValue = PatchRegValue(regValue);
        if (!string.IsNullOrEmpty(regValue) && Directory.Exists(regValue) && !IsDefaultGeoPath(regValue))
          TargetPath = regValue;
      }
      catch (Exception ex)
      {
        Common.Logging.TraceHelper.TraceInformation(ex);
      }

      try
      {
        var regValue = Common.Registry.Registry.ProductIndependent.ReadValue("Settings", "GeoPath", (string)null);
        regValue = PatchRegValue(regValue);
        if (!string.IsNullOrWhiteSpace(regValue) && Directory.Exists(regValue) && !IsDefaultGeoPath(regValue))
          TargetPath = regValue;
      }
      catch (Exception e)
      {
        Common.Logging.TraceHelper.TraceAndReportError("InitializeTargetPath", e);
      }

      // This last test sets IsUACRequired for whichever folder was chosen; its result is
      // discarded.
      _ = CheckPathWritable(TargetPath);
    }

    /// <summary>
    /// Tests write access by creating the folder, creating and deleting a GUID-named file, and
    /// opening an existing .lm file for writing. Access denied sets IsUACRequired and returns
    /// false; other errors are traced and return false without touching the flag.
    /// </summary>
    private bool CheckPathWritable(string path)
    {
      try
      {
        _ = Directory.CreateDirectory(path);


        var testFileName = Path.Combine(path, Guid.NewGuid().ToString());
        File.Create(testFileName).Close();
        File.Delete(testFileName);

        var anyLmFile = Directory.GetFiles(path, "*.lm").FirstOrDefault();
        if (anyLmFile != null)
          File.OpenWrite(anyLmFile).Close();

        IsUACRequired = false;
        return true;
      }
      catch (UnauthorizedAccessException)
      {
        IsUACRequired = true;
      }
      catch (Exception e)
      {
        Common.Logging.TraceHelper.TraceAndReportError("CheckPathWritable", e);
      }

      return false;
    }

    /// <summary>
    /// Case-insensitive exact match, so a trailing backslash or another spelling of the same folder
    /// isn't recognised as a default.
    /// </summary>
    private bool IsDefaultGeoPath(string path)
    {
      var isAllUsers = string.Equals(path, GetAllUsersDefaultPath(), StringComparison.InvariantCultureIgnoreCase);
      var isUser = string.Equals(path, GetUserDefaultPath(), StringComparison.InvariantCultureIgnoreCase);
      return isAllUsers || isUser;
    }

    /// <summary>
    /// Cuts a registry string at its first null character, so "D:\Maps" followed by a null and
    /// leftover text becomes "D:\Maps"; null and empty values pass through.
    /// </summary>
    private string PatchRegValue(string value)
    {
      if (string.IsNullOrEmpty(value))
        return value;
      int index = value.IndexOf('\0');
      return index < 0 ? value : value.Substring(0, index);
    }

    /// <summary>
    /// Reads the demo list from the app's maps folder if it exists; demo entries are all current,
    /// so InitializeState preselects them, and nothing is removed.
    /// </summary>
    private void LoadLocalDemoEntries()
    {
      var demoFilename = Path.Combine(System.Windows.Forms.Application.StartupPath, Properties.Settings.Default.ApplicationMapsPath, Properties.Settings.Default.DemoEntriesFilename);
      if (!File.Exists(demoFilename))
        return;

      var demoEntries = Model.DemoEntries.LoadFromFile(demoFilename);
      if (demoEntries == null)
        return;

      List<Model.ListEntry> entries = [];
      foreach (var entry in demoEntries.Entries)
      {
        var listEntry = new Model.ListEntry
        {
          ID = entry.ID,
          Name = entry.Description,
          IsCurrent = true,
          Group = Properties.Resources.GroupCurrent,
        };
        entries.Add(listEntry);
      }

      InitializeState(entries, []);
    }

    /// <summary>
    /// Fetches the same demo file from the download base URL, skipped offline; a null result ends
    /// quietly.
    /// </summary>
    private async Task LoadRemoteDemoEntries()
    {
      if (OfflineOnly)
        return;

      var demoDownloadUrl = Properties.Settings.Default.DefaultDownloadUrl + Properties.Settings.Default.DemoEntriesFilename;

      var httpClient = new Services.Web.HttpClientHelper();
      var demoEntries = await httpClient.GetAsync<Model.DemoEntries>(demoDownloadUrl);

      if (demoEntries == null)
        return;

      List<Model.ListEntry> entries = [];
      foreach (var entry in demoEntries.Entries)
      {
        var listEntry = new Model.ListEntry
        {
          ID = entry.ID,
          Name = entry.Description,
          IsCurrent = true,
          Group = Properties.Resources.GroupCurrent,
        };
        entries.Add(listEntry);
      }

      InitializeState(entries, []);
    }

    /// <summary>
    /// Stamps the updated license with the current UTC time and its new license group, then
    /// rebuilds the list from it.
    /// </summary>
    private void UpdateCompleteHandler(object sender, Services.Licenses.UpdateCompleteEventArgs args)
    {
      args.License.LicenseInfo.Timestamp = DateTime.UtcNow;
      args.License.LicenseInfo.LicXLicense = args.NewLicenseGroup;
      InitializeLicense(args.License);
    }

    private void InitializeLicense(Services.Licenses.License lic)
    {
      if (lic?.LicenseInfo?.LicXLicense == null)
        return;

      // Entries is bound to the UI, so a call from another thread is re-run synchronously on the
      // dispatcher thread.
      if (!Application.Current.Dispatcher.CheckAccess())
      {
        Application.Current.Dispatcher.Invoke(() => InitializeLicense(lic));
        return;
      }

      // Only valid, Regular, downloadable licenses become entries, newest first.
      var licenses = lic.LicenseInfo.LicXLicense.Licenses
        .Where(l => l.IsValid && l.Type == Services.Licenses.Model.LicenseType.Regular && l.Download)
        .OrderByDescending(l => l.Timestamp);

      List<Model.ListEntry> newEntries = [];
      // Starts from the entries neither loaded license covers; each entry built here is taken out
      // of that list by ListEntry equality, so it survives the removal step.
      var entriesToRemove = CalcEntriesToRemove();

      foreach (var license in licenses)
      {
        var entry = new Model.ListEntry
        {
          ID = license.ID,
          Name = license.Name,
          IsCurrent = license.Current,
          Group = license.Current ? Properties.Resources.GroupCurrent : Properties.Resources.GroupOld
        };

        newEntries.Add(entry);
        _ = entriesToRemove.Remove(entry);
      }

      InitializeState(newEntries, entriesToRemove);
    }

    /// <summary>
    /// Entries whose ID starts with Demo, in any case, are never returned. Any other entry is kept
    /// if DefaultLicense or MapLicense grants it as valid, Regular and downloadable; the rest are
    /// returned for removal.
    /// </summary>
    private List<Model.ListEntry> CalcEntriesToRemove()
    {
      var entries = Entries.Where(l => !l.ID.StartsWith("Demo", StringComparison.InvariantCultureIgnoreCase)).ToList();
      List<Model.ListEntry> returnList = new(entries);

      if (entries.Count == 0) return returnList;

      foreach (var r in entries)
      {
        if (DefaultLicense != null)
        {
          var license = DefaultLicense.GetLicense(r.ID);
          if (license?.IsValid == true && license.Type == Services.Licenses.Model.LicenseType.Regular && license.Download)
            _ = returnList.Remove(r);
        }

        if (MapLicense != null)
        {
          var license = MapLicense.GetLicense(r.ID);
          if (license?.IsValid == true && license.Type == Services.Licenses.Model.LicenseType.Regular && license.Download)
            _ = returnList.Remove(r);
        }
      }
      return returnList;
    }

    /// <summary>
    /// Merges entries into Entries, removes entriesToRemove, then raises ItemsChanged. IndexOf and
    /// Remove use ListEntry equality, so a new object equal to an existing one replaces it at the
    /// same position.
    /// </summary>
    internal void InitializeState(IEnumerable<Model.ListEntry> entries, IEnumerable<Model.ListEntry> entriesToRemove)
    {
      var localPath = Path.Combine(System.Windows.Forms.Application.StartupPath, Properties.Settings.Default.ApplicationMapsPath);
      var defPath = GetAllUsersDefaultPath();
      var isDefaultUserPath = string.Equals(TargetPath, GetUserDefaultPath(), StringComparison.InvariantCultureIgnoreCase);

      foreach (var entry in entries)
      {
        try
        {
          // Flags are reset first so a reused entry object drops state from an earlier pass;
          // selection then defaults to IsCurrent.
          entry.Selected = false;
          entry.IsLocal = false;
          entry.IsExisting = false;
          entry.SourcePath = null;
          entry.Selected = entry.IsCurrent;

          // A package in the app maps folder makes the entry local, so it installs without a
          // download.
          var filename = Path.Combine(localPath, entry.ID + ".lkp");
          if (!File.Exists(filename))
            entry.Status = Properties.Resources.ReadyToDownload;
          else
          {
            entry.IsLocal = true;
            entry.SourcePath = filename;
            entry.Status = Properties.Resources.ReadyToInstall;
          }

          // An .lm file in the target, or, when the target is the user default, in the all-users
          // default, marks the entry installed and deselects it.
          var lmFilename = Path.Combine(TargetPath, entry.ID + ".lm");
          if (File.Exists(lmFilename))
          {
            entry.IsExisting = true;
            entry.Selected = false;
            entry.Status = Properties.Resources.AlreadyExisting;
          }
          else if (isDefaultUserPath && File.Exists(Path.Combine(defPath, entry.ID + ".lm")))
          {
            entry.IsExisting = true;
            entry.Selected = false;
            entry.Status = Properties.Resources.AlreadyExisting;
          }

          // A non-empty preselection overrides everything above, so it can even reselect an
          // installed entry.
          if (PreselectedItems.Count > 0)
            entry.Selected = PreselectedItems.Contains(entry.ID);

          // Offline, an entry with no local package and no installation is dropped from Entries
          // and not added back.
          if (OfflineOnly && !entry.IsLocal && !entry.IsExisting)
          {
            _ = Entries.Remove(entry);
            continue;
          }

          var index = Entries.IndexOf(entry);
          if (index >= 0)
          {
            Entries.RemoveAt(index);
            Entries.Insert(index, entry);
          }
          else
            Entries.Add(entry);
        }
        catch (Exception e)
        {
          // One entry failing is traced and the others are still processed.
          Common.Logging.TraceHelper.TraceAndReportError("IntiializeState: " + entry.ID, e);
        }
      }

      foreach (var entryToRemove in entriesToRemove)
        _ = Entries.Remove(entryToRemove);

      ItemsChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Removes the whole download cache folder recursively, so later installs download again;
    /// errors are only traced.
    /// </summary>
    internal void DeleteTempFiles()
    {
      try
      {
        var tempFolder = Path.Combine(Path.GetTempPath(), TempFolder);
        if (Directory.Exists(tempFolder))
          Directory.Delete(tempFolder, true);
      }
      catch (Exception e)
      {
        Common.Logging.TraceHelper.TraceAndReportError("DeleteTempFiles", e);
      }
    }

    /// <summary>
    /// Deletes every file listed in the entry's .lm record, relative to TargetPath. An
    /// access-denied error on any file keeps the .lm so it still lists what remains; other file
    /// errors are stored but don't block it. The status becomes Deleted only once the .lm is gone.
    /// </summary>
    internal void DeleteEntryFiles(Model.ListEntry entry)
    {
      entry.ClearExceptions();

      var canContinue = true;
      var lm = LKP.LKP.ReadLmFile(TargetPath, entry.ID, clearReadonly: true);
      foreach (var file in lm.Files)
      {
        try
        {
          var filename = Path.Combine(TargetPath, file);
          if (File.Exists(filename))
            File.Delete(filename);
        }
        catch (Exception e)
        {
          entry.AddException(e);
          Common.Logging.TraceHelper.TraceAndReportError("DeleteEntryFiles", e);
          if (e is UnauthorizedAccessException)
          {
            IsUACRequired = true;
            canContinue = false;
          }
        }
      }

      if (canContinue)
      {
        try
        {
          LKP.LKP.DeleteLmFile(TargetPath, entry.ID);

          entry.IsExisting = false;
          entry.Status = Properties.Resources.StatusDeleted;
        }
        catch (Exception e)
        {
          entry.AddException(e);
          Common.Logging.TraceHelper.TraceAndReportError("DeleteEntryFiles", e);
          if (e is UnauthorizedAccessException)
            IsUACRequired = true;
        }
      }
    }

    /// <summary>
    /// Raised at the end of every InitializeState call.
    /// </summary>
    public event EventHandler ItemsChanged;
  }
}
