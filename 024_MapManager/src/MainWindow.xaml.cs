/*
 * Hosts two web catalog views and a list of entries held by the app-wide DataContext, and drives
 * installing, deleting and licensing of those entries. Install and delete run in-process, or, when
 * the process is not elevated but UAC is required, relaunch the executable with the "runas" verb
 * and command-line arguments naming the target path and the entries to act on. An in-process run
 * creates a CancellationTokenSource that the Cancel button and the Closing handler share. The
 * visibility of btnInstall, btnCancel and btnClose doubles as the run state that
 * UpdateInstallButton and mainWindow_Closing read. Child processes disable the window until
 * Prc_Exited re-enables it and reloads entries through InitializeLicenseAsync.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.VistaBridge;
using BriveVik.Common.Logging;
using BriveVik.Common.Webbrowser;
using BriveVik.Services;
using BriveVik.WinApi;
using MapManager.Controller;
using MapManager.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using static System.Windows.Forms.WinFormsUI_System_Extensions;

namespace MapManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Replaced with a new instance at the start of each in-process run in btnInstall_Click,
        /// and canceled by btnCancel_Click or by confirming a close while a run is active.
        /// </summary>
        CancellationTokenSource _CancelTokenSource;
        /// <summary>
        /// Set when the user confirms closing during a run; checked after RunAsync returns, so the
        /// window closes only once the run has wound down.
        /// </summary>
        bool _CloseRequested;
        #region Constructors
        public MainWindow()
        {
            this.InitializeComponent();

            // Both browser controls get the same cache path name.
            this.webMapCatalog.InitializeWebView2CachePath("MapManager");
            this.webDataCatalog.InitializeWebView2CachePath("MapManager");

            this.DataContext = ((App)Application.Current).DataContext;

            try
            {
                // The shield icon is sized to 16 pixels scaled by the DPI factor for the UAC hint
                // image; any failure is swallowed so a missing icon never stops the window from
                // opening.
                var scale = System.Windows.Forms.HighDPIExtensionMethods.GetAutoScaleFactor(IntPtr.Zero);

                var src = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                    System.Drawing.SystemIcons.Shield.Handle,
                    System.Windows.Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromWidthAndHeight(16.Scale(scale), 16.Scale(scale)));
                uacImage.Source = src;
            }
            catch { }

            // Start state: only the install button shows; UpdateInstallButton later switches
            // between install and close.
            this.btnCancel.Visibility = Visibility.Collapsed;
            this.btnClose.Visibility = Visibility.Collapsed;
            this.frmSettings.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region UI events
        /// <summary>
        /// Subscribes to entry changes, points both catalogs at CatalogUrl formatted with the kind
        /// ("map" or "data") as the first argument and the parent UI culture name as the second,
        /// then loads entries and license state.
        /// </summary>
        async void mainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            App app = ((App)Application.Current);
            app.DataContext.ItemsChanged += DataContext_ItemsChanged;

            // The parent of a specific culture drops the region, so "de-DE" yields "de".
            var culture = CultureInfo.CurrentUICulture.Parent.Name;
            var url = string.Format(Properties.Settings.Default.CatalogUrl, "map", culture);
            this.webMapCatalog.Url = new Uri(url, UriKind.RelativeOrAbsolute);

            var dataUrl = string.Format(Properties.Settings.Default.CatalogUrl, "data", culture);
            this.webDataCatalog.Url = new Uri(dataUrl, UriKind.RelativeOrAbsolute);

            // Only pages 1 and 2 switch the tab; any other value keeps the tab selected in XAML.
            if (app.DataContext.Page > 0 && app.DataContext.Page <= 2)
            {
                this.tabControl.SelectedIndex = app.DataContext.Page;
            }

            // True only when started with the uac flag and with items already preselected, which
            // is how the elevated relaunch from btnInstall_Click arrives; the install then starts
            // without a click.
            bool runImmediately = CommandLineParams.Default.ContainsFlag("uac") && app.DataContext.PreselectedItems.Count > 0;
            await InitializeLicenseAsync(runImmediately);

            try
            {
                this.webMapCatalog.NewWindow += this.OnWebBrowserNewWindow;
                this.webDataCatalog.NewWindow += this.OnWebBrowserNewWindow;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

        /// <summary>
        /// Unsubscribing keeps the app-lifetime DataContext from calling into a window that is no
        /// longer loaded.
        /// </summary>
        void mainWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            App app = ((App)Application.Current);
            app.DataContext.ItemsChanged -= DataContext_ItemsChanged;
        }

        /// <summary>
        /// ItemsChanged may be raised off the UI thread, so the call is re-run synchronously on the
        /// dispatcher before any button is touched.
        /// </summary>
        void DataContext_ItemsChanged(object? sender, EventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(
                    new Action(() => { DataContext_ItemsChanged(sender, e); }));
                return;
            }

            UpdateInstallButton();
        }

        /// <summary>
        /// Entries are cleared before InitializeAsync so a reload does not stack new entries on old
        /// ones; this runs on load, after a path change and after a child process exits.
        /// </summary>
        private async Task InitializeLicenseAsync(bool runImmediately)
        {
            App app = ((App)Application.Current);
            app.DataContext.Entries.Clear();
            await app.DataContext.InitializeAsync(runImmediately);

            if (runImmediately)
            {
                // Calls the install handler directly with a null sender, taking the same path as a
                // click.
                this.btnInstall_Click(null, new RoutedEventArgs());
            }
        }

        async void btnInstall_Click(object? sender, RoutedEventArgs e)
        {
            App app = ((App)Application.Current);

            // With TargetPath C:\Maps, SetGeoPath true and selected IDs A and B, the arguments
            // become /uac "/targetpath:C:\Maps" /setgeopath "/selection:A;B"; the elevated copy
            // starts and this window closes.
            if (!app.DataContext.IsElevated && app.DataContext.IsUACRequired)
            {
                try
                {
                    string arguments = "/uac " + "\"/targetpath:" + app.DataContext.TargetPath + "\"";

                    if (app.DataContext.SetGeoPath)
                    {
                        arguments += " /setgeopath";
                    }

                    // IDs are joined with ";" only between items, so no separator leads or trails.
                    string selection = "";
                    foreach (ListEntry item in app.DataContext.Entries.Where(l => l.Selected))
                    {
                        if (!string.IsNullOrEmpty(selection))
                        {
                            selection += ";";
                        }
                        selection += item.ID;
                    }

                    arguments += " " + "\"/selection:" + selection + "\"";

                    var startInfo = new ProcessStartInfo(
                        System.Windows.Forms.Application.ExecutablePath,
                        arguments);
                    // The runas verb raises the UAC prompt; if the user declines, the resulting
                    // exception is recognized and swallowed, and the window stays open.
                    startInfo.Verb = "runas";
                    Process.Start(startInfo);
                    this.Close();
                }
                catch (Exception ex)
                {
                    if (!ex.IsUacCanceledException())
                    {
                        TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
                    }
                }
                // Returns on both success and failure, so no in-process run follows an elevation
                // attempt.
                return;
            }

            _CancelTokenSource = new CancellationTokenSource();
            this.lstItems.SelectedItem = null;

            // While btnCancel is visible, UpdateInstallButton does nothing and closing the window
            // asks for confirmation.
            this.btnInstall.Visibility = Visibility.Collapsed;
            this.btnCancel.Visibility = Visibility.Visible;

            try
            {
                await app.DataContext.RunAsync(_CancelTokenSource.Token);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
            }
            finally
            {
                // Runs after success, failure or cancellation alike; btnCancel is collapsed before
                // UpdateInstallButton so its guard lets the update through.
                this.btnInstall.Visibility = Visibility.Visible;
                this.btnCancel.Visibility = Visibility.Collapsed;
                UpdateInstallButton();
            }

            // Completes a close that mainWindow_Closing had postponed.
            if (_CloseRequested)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Returns early if the install button does not exist yet or a run is showing Cancel.
        /// Otherwise install shows when at least one entry is selected and close shows when none
        /// is, so exactly one of the two is visible.
        /// </summary>
        void UpdateInstallButton()
        {
            if (this.btnInstall == null || this.btnCancel.Visibility == Visibility.Visible)
            {
                return;
            }

            App app = (App)Application.Current;
            var selection = app.DataContext.Entries.Where(e => e.Selected);
            bool buttonVisible = selection.FirstOrDefault() != null;

            this.btnInstall.Visibility = buttonVisible ? Visibility.Visible : Visibility.Collapsed;
            this.btnClose.Visibility = buttonVisible ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Ignored while AppController.Running is set. In offline-only mode a non-local entry is
        /// unchecked again at once.
        /// </summary>
        void CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            App app = ((App)Application.Current);
            if (AppController.Running)
            {
                return;
            }

            var chk = (CheckBox)sender;
            ListEntry? item = chk.Tag as ListEntry;
            if (item != null)
            {
                if (app.DataContext.OfflineOnly && !item.IsLocal)
                {
                    item.Selected = false;
                    UpdateInstallButton();
                    return;
                }

                // Apply the check state to all other selected items in the list
                if (this.lstItems.SelectedItems.Contains(item))
                {
                    // If the ticked row is one of the list's highlighted rows, its new state is
                    // copied to the other highlighted rows, so ticking one of three highlighted
                    // rows ticks all three.
                    foreach (ListEntry selItem in lstItems.SelectedItems.Cast<ListEntry>())
                    {
                        if (selItem != item)
                        {
                            // An indeterminate check state (null) counts as unchecked.
                            selItem.Selected = chk.IsChecked.GetValueOrDefault();
                        }
                    }
                }
            }

            UpdateInstallButton();
        }

        /// <summary>
        /// The button shows only during a run, after the token source has been created.
        /// </summary>
        void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _CancelTokenSource.Cancel();
        }

        void lstItems_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.btnInstall == null)
            {
                return;
            }

            if (lstItems.SelectedItem != null)
            {
                lstItems.ScrollIntoView(lstItems.SelectedItem);
            }
            UpdateInstallButton();
        }

        /// <summary>
        /// Joins the messages of all the entry's exceptions; if any is an
        /// UnauthorizedAccessException and elevation would help, a restart hint is put in front.
        /// </summary>
        void lnkErrors_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            e.Handled = true;
            var link = (System.Windows.Documents.Hyperlink)sender;
            var item = (ListEntry)link.Tag;

            string text = "";
            bool uac = false;
            foreach (Exception ex in item.Exceptions)
            {
                text += ex.Message + "\r\n\r\n";
                if (ex is UnauthorizedAccessException)
                {
                    uac = true;
                }
            }

            App app = ((App)Application.Current);
            if (uac && !app.DataContext.IsElevated && app.DataContext.IsUACRequired)
            {
                text = MainWindow_resources.errRestartAction + "\r\n\r\n" + text;
            }

            MessageBox.Show(this, text, App.ProductName,
                MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Both install and close hidden means a run is active with Cancel showing. The close is
        /// then always canceled here; Yes cancels the run and sets _CloseRequested so
        /// btnInstall_Click closes the window after RunAsync ends, while No leaves the run going.
        /// </summary>
        void mainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.btnInstall.Visibility != Visibility.Visible && this.btnClose.Visibility != Visibility.Visible)
            {
                var result = MessageBox.Show(this, Properties.Resources.CloseCancel, App.ProductName,
                    MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result == MessageBoxResult.Yes)
                {
                    _CancelTokenSource.Cancel();
                    _CloseRequested = true;
                }

                e.Cancel = true;
            }
        }

        /// <summary>
        /// Ignored while a run is active. Files are deleted in-process first, with debug error
        /// display suspended and resumed in a finally block even if the delete throws.
        /// </summary>
        void lnkDelete_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            App app = ((App)Application.Current);

            e.Handled = true;
            if (AppController.Running)
            {
                return;
            }

            var link = (System.Windows.Documents.Hyperlink)sender;
            var item = (ListEntry)link.Tag;
            bool elevate = false;

            try
            {
                TraceHelper.SuspendDisplayDebugErrors();
                try
                {
                    app.DataContext.DeleteEntryFiles(item);
                    if (item.HasErrors && !app.DataContext.IsElevated && app.DataContext.IsUACRequired)
                    {
                        elevate = true;
                    }
                }
                finally
                {
                    TraceHelper.ResumeDisplayDebugErrors();
                }
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
            }

            // Only if the entry has errors after the delete and elevation would help does an
            // elevated relaunch follow, for example /uac "/targetpath:C:\Maps" /s /remove:A.
            if (elevate && !app.DataContext.IsElevated && app.DataContext.IsUACRequired)
            {
                try
                {
                    string arguments = "/uac " + "\"/targetpath:" + app.DataContext.TargetPath + "\"";

                    if (app.DataContext.SetGeoPath)
                    {
                        arguments += " /setgeopath";
                    }

                    arguments += " /s" + " /remove:" + item.ID;

                    var startInfo = new ProcessStartInfo(
                       System.Windows.Forms.Application.ExecutablePath,
                       arguments);
                    startInfo.Verb = "runas";

                    // The window stays disabled while the elevated process runs; Prc_Exited
                    // re-enables it, and a failed start re-enables it in the catch block.
                    this.IsEnabled = false;
                    Process prc = new Process();
                    prc.StartInfo = startInfo;
                    prc.EnableRaisingEvents = true;
                    prc.Exited += Prc_Exited;
                    prc.Start();
                }
                catch (Exception ex)
                {
                    if (!ex.IsUacCanceledException())
                    {
                        TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
                    }

                    this.IsEnabled = true;
                }

                return;
            }
        }

        /// <summary>
        /// A canceled dialog leaves the path unchanged; an accepted one goes through SetTargetPath.
        /// </summary>
        async void btnSettingsPathBrowse_Click(object sender, RoutedEventArgs e)
        {
            App app = ((App)Application.Current);
            try
            {
                var dlgPath = new CommonFolderBrowserDialog();
                dlgPath.SelectedPath = app.DataContext.TargetPath;
                dlgPath.ShowNewFolderButton = true;
                dlgPath.Description = MainWindow_resources.browseInstallPathDescription;
                if (dlgPath.ShowDialog(this.ToWin32Window()) == System.Windows.Forms.DialogResult.OK)
                {
                    await SetTargetPath(dlgPath.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
            }
        }

        /// <summary>
        /// The UAC flag is cleared and SetGeoPath set before InitializeTargetPath runs, and the
        /// entries are reloaded before InitializeState receives a copy of them with an empty second
        /// list.
        /// </summary>
        async Task SetTargetPath(string path)
        {
            App app = ((App)Application.Current);
            app.DataContext.TargetPath = path;
            app.DataContext.IsUACRequired = false;
            app.DataContext.SetGeoPath = true;
            app.DataContext.InitializeTargetPath();
            await InitializeLicenseAsync(false);

            app.DataContext.InitializeState(app.DataContext.Entries.ToList(), new List<ListEntry>());
        }

        /// <summary>
        /// Starts LicenseManager.exe from the startup folder with the maps license prefix and
        /// /NoNetworkLicense, using the same disable-until-Prc_Exited pattern as the elevated
        /// delete.
        /// </summary>
        void lnkSelectAuxLicense_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            App app = ((App)Application.Current);
            try
            {
                string path = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "LicenseManager.exe");
                string arguments = "/licensePrefix:" + Properties.Settings.Default.MapsLicensePrefix + " /NoNetworkLicense";

                var startInfo = new ProcessStartInfo(path, arguments);

                Process prc = new Process();
                prc.StartInfo = startInfo;
                prc.EnableRaisingEvents = true;
                prc.Exited += Prc_Exited;

                this.IsEnabled = false;
                prc.Start();
            }
            catch (Exception ex)
            {
                if (!ex.IsUacCanceledException())
                {
                    TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
                }

                this.IsEnabled = true;
            }
        }

        /// <summary>
        /// Process.Exited is raised off the UI thread, so the handler re-runs itself on the
        /// dispatcher. It detaches and disposes the process, re-enables the window, brings it to
        /// the front, then reloads entries without starting an install.
        /// </summary>
        async void Prc_Exited(object sender, EventArgs e)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(
                    new Action(() => { Prc_Exited(sender, e); }));
                return;
            }

            try
            {
                var prc = (Process)sender;
                prc.Exited -= Prc_Exited;
                prc.Dispose();
                this.IsEnabled = true;
                this.Focus();
                Win32.SetForegroundWindow(new System.Windows.Interop.WindowInteropHelper(this).Handle);

                await InitializeLicenseAsync(false);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
            }
        }

        /// <summary>
        /// The settings overlay cannot be opened while a run is active.
        /// </summary>
        void lnkSettings_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if (AppController.Running)
            {
                return;
            }

            this.frmSettings.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hiding the overlay applies the geo path, both here and when the backdrop is clicked.
        /// </summary>
        void btnSettingsClose_Click(object sender, RoutedEventArgs e)
        {
            this.frmSettings.Visibility = Visibility.Collapsed;
            App app = ((App)Application.Current);
            app.DataContext.ApplyGeoPath();
        }

        void frmSettings_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.frmSettings.Visibility = Visibility.Collapsed;
            App app = ((App)Application.Current);
            app.DataContext.ApplyGeoPath();
        }

        #endregion

        /// <summary>
        /// Marking the MouseDown handled stops this bubbling event from reaching the frmSettings
        /// handler, which would close the overlay on clicks inside the settings grid.
        /// </summary>
        void gridSettings_MouseDown(object? sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Resets the target to the all-users default path through the same steps as browsing.
        /// </summary>
        async void lnkSettingsResetPath_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            App app = ((App)Application.Current);
            try
            {
                string path = app.DataContext.GetAllUsersDefaultPath();
                await SetTargetPath(path);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
            }
        }

        /// <summary>
        /// Resets the target to the current user's default path.
        /// </summary>
        async void lnkSettingsResetUserPath_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            App app = ((App)Application.Current);
            try
            {
                string path = app.DataContext.GetUserDefaultPath();
                await SetTargetPath(path);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
            }
        }

        void btnClose_Click(object? sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Every new-window request from either catalog is canceled. Only absolute http or https
        /// URIs are passed to Process.Start, so a link such as "mailto:x" is silently dropped.
        /// </summary>
        void OnWebBrowserNewWindow(object? sender, WebbrowserControl.NewWindowEventArgs e)
        {
            try
            {
                e.Cancel = true;
                string uri = e.Uri;
                if (Uri.TryCreate(uri, UriKind.Absolute, out Uri? target) &&
                    (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(target.AbsoluteUri);
                }
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToWin32Window().ToIWindow(), ex, true);
            }
        }

        #region IDisposable Support
        bool disposedValue = false; // To detect redundant calls.

        /// <summary>
        /// The disposedValue flag means the token source and both browsers are disposed at most
        /// once, however often Dispose is called.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _CancelTokenSource?.Dispose();
                    webDataCatalog?.Dispose();
                    webMapCatalog?.Dispose();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
