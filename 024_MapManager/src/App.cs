/*
 * Starts the WPF application: Initialize wires exception, proxy and telemetry handlers, then
 * command-line flags are copied onto the AppController held in DataContext. A help request or
 * silent run ends the process without a window. Otherwise the main window opens, modally under an
 * external owner window when a valid handle was passed, or as a normal window. OnStartupRunning
 * marks the startup span so that the dispatcher exception handler lets errors from it propagate.
 * On exit, temporary files are deleted and pending telemetry is flushed.
 */
using BriveVik.Common;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Services;
using BriveVik.Services.WinForms.Proxy;
using static BriveVik.WinApi.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;

namespace MapManager
{
  public partial class App : System.Windows.Application
  {
    public static string ProductName => MapManager.Properties.Resources.AppTitle;

    public static Version AppVersion =>
      new Version(FileVersionInfo.GetVersionInfo(System.Reflection.
        Assembly.GetEntryAssembly().Location).FileVersion);

    public Controller.AppController DataContext { get; } = new Controller.AppController();

    /// <summary>
    /// While this is true, Application_DispatcherUnhandledException leaves exceptions unhandled.
    /// </summary>
    private bool OnStartupRunning;

    public App() : base()
    {
      this.Startup += App_Startup;
    }

    /// <summary>
    /// Returns true when the application should shut down without a main window, which happens
    /// after the help box or after a silent run.
    /// </summary>
    private async Task<bool> HandleCommandLineAsync(StartupEventArgs e)
    {
      var p = CommandLineParams.Default;

      if (p.ContainsFlag("?"))
      {
        System.Windows.MessageBox.Show(MapManager.Properties.Resources.CommandLineHelp, ProductName, MessageBoxButton.OK, MessageBoxImage.Information);
        return true;
      }

      if (p.ContainsFlag("TargetPath"))
      {
        DataContext.TargetPath = p.GetFlagValue("TargetPath");
      }

      if (p.ContainsFlag("Offline"))
      {
        DataContext.OfflineOnly = true;
      }

      if (p.ContainsFlag("setgeopath"))
      {
        DataContext.SetGeoPath = true;
      }

      if (p.ContainsFlag("uac"))
      {
        DataContext.IsElevated = true;
      }

      // A page value that is not an integer is ignored, leaving the controller's page unchanged.
      if (p.ContainsFlag("page") && int.TryParse(p.GetFlagValueLowerInvariant("page"), out int page))
      {
        DataContext.Page = page;
      }

      // The handle is read as hexadecimal, so "1A2B" becomes 6699. It is kept only if it still
      // names an existing window; otherwise the window opens unowned.
      if (p.ContainsFlag("hwnd") && UInt32.TryParse(p.GetFlagValue("hwnd"),
        System.Globalization.NumberStyles.HexNumber,
        System.Globalization.CultureInfo.InvariantCulture, out uint hwndValue))
      {
        try
        {
          IntPtr hwnd = new IntPtr(hwndValue);

          if (User32.IsWindow(hwnd))
          {
            DataContext.ParentWindow = hwnd;
          }
        }
        catch
        {
        }
      }

      try
      {
        // Elevation is also detected from the running process when the uac flag was not passed,
        // and a failed check is only traced.
        if (!DataContext.IsElevated && Uac.IsProcessElevated)
        {
          DataContext.IsElevated = true;
        }
      }
      catch (Exception ex)
      {
        Trace.TraceError(ex.ToString());
      }

      if (p.ContainsFlag("Selection"))
      {
        var selection = p.GetFlagValue("Selection");

        if (!string.IsNullOrEmpty(selection))
        {
          // Items are separated by ';', so "a;b" adds two entries, and "a;;b" also adds an empty
          // one.
          DataContext.PreselectedItems.AddRange(selection.Split(';'));
        }
      }

      if (p.ContainsFlag("Remove"))
      {
        var removeItemsstr = p.GetFlagValue("Remove");

        if (!string.IsNullOrEmpty(removeItemsstr))
        {
          DataContext.RemoveItems.AddRange(removeItemsstr.Split(';'));
        }
      }

      // The silent run happens after every other flag has been applied, so it sees the target
      // path, selections and removals.
      if (p.ContainsFlag("s"))
      {
        await DataContext.RunSilentAsync();
        return true;
      }

      return false;
    }

    private async void App_Startup(object sender, StartupEventArgs e)
    {
      OnStartupRunning = true;
      try
      {
        Initialize();

        this.ShutdownMode = ShutdownMode.OnMainWindowClose;

        bool silent = await HandleCommandLineAsync(e);

        if (silent)
        {
          // Shutting down here is needed because no main window exists that could end the
          // application under OnMainWindowClose.
          this.Shutdown(Environment.ExitCode);
          return;
        }

        MainWindow mainWindow = new MainWindow();

        if (DataContext.ParentWindow != IntPtr.Zero)
        {
          var windowInteropHelper = new WindowInteropHelper(mainWindow);

          windowInteropHelper.Owner = DataContext.ParentWindow;
          mainWindow.ShowInTaskbar = false;
          // The flag is cleared before ShowDialog because the call blocks for the whole dialog
          // lifetime, and exceptions raised while the dialog is open should then be handled.
          OnStartupRunning = false;
          mainWindow.ShowDialog();

          // Once the owned dialog closes, the application shuts down explicitly with the current
          // exit code.
          this.Shutdown(Environment.ExitCode);
          return;
        }

        mainWindow.Show();
      }
      finally
      {
        OnStartupRunning = false;
      }
    }

    protected override void OnExit(ExitEventArgs e)
    {
      base.OnExit(e);

      DataContext.DeleteTempFiles();

      // Flushing happens last so that telemetry recorded during cleanup is also sent.
      Telemetry.Handler?.Value?.SendTelemetry();
    }

    private void Initialize()
    {
      BriveVik.Common.Registry.Registry.IsVersionIndependent = true;

      AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

      // Windows Forms thread exceptions are routed to Application_ThreadException instead of
      // ending the process.
      System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
      System.Windows.Forms.Application.ThreadException += Application_ThreadException;

      ErrorDialog.EncryptDetails = true;

      BriveVik.Services.Web.Proxy.ProxyAuthenticationRequired += 
        ProxyAuthentication.Services_ProxyAuthenticationRequiredHandler;

      BriveVik.Common.Web.Proxy.ProxyAuthenticationRequired += 
        ProxyAuthentication.Common_ProxyAuthenticationRequiredHandler;

      // The setting is read each time the delegate is called, so a change made while the program
      // runs takes effect.
      Telemetry.ExceptionsEnabledHandler = () => TraceHelper.SendErrorReports.Value.Value;
      // The handler is produced by this factory, so constructing it also sets
      // AiTelemetryHandler.Current.
      Telemetry.Handler = new (() => new AiTelemetryHandler());

      TraceHelper.GenerateErrorReport += ErrorDialog_GenerateErrorReport;
      FileCopyManager.InitializeTempPath(null);
    }

    private void ErrorDialog_GenerateErrorReport(object? sender, GenerateErrorReportEventArgs e)
    {
      // The report action is always logged, but exception details are sent only when exception
      // reporting is enabled.
      Telemetry.LogAction("ErrorReport", null, null);

      if (Telemetry.ExceptionsEnabled)
      {
        Telemetry.LogException(new Telemetry.ExceptionInfo()
        {
          Exception = e.Exception,
          ErrorMessage = e.Title,
          ExceptionStackTrace = e.ExceptionText,
          Text = e.Exception?.Message,
        });
      }
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      if (e.ExceptionObject is Exception ex)
      {
        TraceHelper.DisplayError(Form.ActiveForm.ToIWindow(), ex);
      }

      Telemetry.Handler?.Value?.SendTelemetry();
    }

    private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
      TraceHelper.DisplayError(Form.ActiveForm.ToIWindow(), e.Exception);

      Telemetry.Handler?.Value?.SendTelemetry();
    }

    private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
    {
      TraceHelper.DisplayError(Form.ActiveForm.ToIWindow(), e.Exception);
      // During startup the exception is left unhandled so that it ends the application instead of
      // leaving it half-initialised.
      e.Handled = !OnStartupRunning;

      Telemetry.Handler?.Value?.SendTelemetry();
    }
  }

  internal static class ExtensionMethods
  {
    public static bool IsUacCanceledException(this Exception ex)
    {
      // Only a Win32Exception carrying this exact native error code matches; every other exception
      // returns false.
      return ex is Win32Exception win32 && win32.NativeErrorCode == 1223;
    }
  }
}
