/*
 * Runs the startup and shutdown sequence of the desktop application. Startup configures tracing
 * and exception hooks, registry settings, cultures, the command line, WinForms and a named file
 * listener that detects another running instance. HandleCommandLine must run after Startup,
 * because it reads the parsed parameters and the InstanceRunning result. It may exit early to show
 * help, answer checkrunning, or forward the command line to the running instance. ShowSplash,
 * InitComplete, RunMessageLoop and CleanUp then create, run and dispose the application. The file
 * also holds a tab-separated argument parser and a debug listener that routes failed assertions to
 * TraceHelper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Easymap.AddIn;
using BriveVik.Common;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Threading;
using BriveVik.Common.Utilities.UI_Helper;
using BriveVik.Easymap.App;
using Microsoft.Win32;
using Registry = BriveVik.Common.Registry.Registry;
using Application = System.Windows.Forms.Application;
using UnhandledExceptionArgs = BriveVik.Common.Logging.UnhandledExceptionArgs;

namespace Easymap.AppLoader
    {
    /// <summary>
    /// Single process-wide loader, reached through Current; the private constructor prevents any
    /// other instance.
    /// </summary>
    public sealed class AppLoader
        {
        /// <summary>
        /// Set in InitCommandLine and possibly refilled from a stored restart command line; null
        /// until Startup has run, and every flag property reads it.
        /// </summary>
        private BriveVik.Common.CommandLineParams m_CommandLineParams;
        /// <summary>
        /// Holds the OpenFileListener created in InitOpenFileListener; SendCommandLine casts it
        /// back before sending data.
        /// </summary>
        private object m_OpenFileListener;
        /// <summary>
        /// True only when InitOpenFileListener found another process listening under the same
        /// instance name.
        /// </summary>
        private bool m_InstanceRunning;
        private frmSplash m_Splash;
        /// <summary>
        /// Set when a stored restart command line was parsed successfully; SendCommandLine and
        /// InitComplete read it to treat a replayed command line differently.
        /// </summary>
        private static bool m_ApplicationRestart = false;
        /// <summary>
        /// Set when a replayed restart command line returns a code other than 1, so InitComplete
        /// still opens a default document.
        /// </summary>
        private static bool m_ApplicationRestartError = false;
        [DllImport("kernel32.dll")]
        static extern bool SetProcessDEPPolicy(int flags);
        private AppLoader()
            {
            }
        /// <summary>
        /// InitCommandLine must precede InitOpenFileListener, which reads the instance flag and
        /// Embedding from the parsed parameters; exception handling is hooked before any step that
        /// could throw.
        /// </summary>
        public void Startup()
            {
            GlobalConfig.DebugFeatures = GetDebugFeatures();
            Trace.TraceInformation("AppLoader: Startup");
            Registry.IsVersionIndependent = true;
            InitExceptionHandling();
            InitSettings();
            InitLanguageDefaults();
            InitCommandLine();
            InitFormsApplication();
            InitInvoker();
            InitOpenFileListener();
            }

        /// <summary>
        /// Not called by Startup; the added EMLogFileTraceListener is a LogFileTraceListener, so
        /// CloseLog removes and closes it during CleanUp.
        /// </summary>
        public void InitLog()
            {
            Trace.AutoFlush = true;
            Trace.UseGlobalLock = true;        // Enable multi thread logging protection
            // Entries carry time and thread id, and the listener's own filter decides which event
            // types reach the file.
            Trace.Listeners.Add(new EMLogFileTraceListener() { TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ThreadId });
            }

        /// <summary>
        /// Hooks three separate paths: exceptions on any thread, exceptions on the WinForms UI
        /// thread, and faulted tasks whose exceptions were never observed.
        /// </summary>
        private void InitExceptionHandling()
            {
            Trace.TraceInformation("AppLoader: InitExceptionHandling");
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // .Net TaskScheduler unhandled exceptions must be handled, otherwise the framework may shutdown
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException, true);
            // This event only fires because CatchException mode was set just above; otherwise
            // UI-thread exceptions would reach the AppDomain handler.
            Application.ThreadException += Application_ThreadException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            }
        /// <summary>
        /// An empty or missing SettingsPath leaves Registry.SubPath at its existing value.
        /// </summary>
        private static void InitSettings()
            {
            Trace.TraceInformation("AppLoader: InitSettings");
            String settingsPath = Registry.GetConfigSectionValue("BriveVik.Easymap.Application",
                "SettingsPath", "");
            if (!string.IsNullOrEmpty(settingsPath))
                {
                Registry.SubPath = settingsPath;
                }
            }
        /// <summary>
        /// The config section supplies defaults and the registry Settings values override them; for
        /// example, config "de-DE" and registry "en-US" give en-US.
        /// </summary>
        private static void InitLanguageDefaults()
            {
            Trace.TraceInformation("AppLoader: InitLanguageDefaults");
            String uiCulture = Registry.GetConfigSectionValue("BriveVik.Easymap.Application",
                        "UICulture", "");
            String culture = Registry.GetConfigSectionValue("BriveVik.Easymap.Application",
                        "Culture");

            uiCulture = Registry.Default.ReadValue("Settings", "UICulture", uiCulture);
            if (!string.IsNullOrEmpty(uiCulture))
                {
                // Sets the process-wide default for threads, so worker threads created later share
                // the chosen UI culture.
                System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo(uiCulture);
                }
            else // Automatically adjust UI if no culture has been explicitly set
                {
                // With no explicit UI culture, a system UI language other than German or English
                // falls back to en-US; "de" and "en" systems keep their own language.
                if (Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName != "de" && Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName != "en")
                    {
                    System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US"); // Dont change thread language
                    }
                }
            
            // Unlike the UI culture, an empty culture has no fallback, so formatting keeps the
            // system culture.
            culture = Registry.Default.ReadValue("Settings", "Culture", culture);
            if (!string.IsNullOrEmpty(culture))
                {
                System.Globalization.CultureInfo.DefaultThreadCurrentCulture = new System.Globalization.CultureInfo(culture);
                }
            Trace.TraceInformation("AppLoader: CurrentCulture: " + Thread.CurrentThread.CurrentCulture.Name);
            Trace.TraceInformation("AppLoader: CurrentUICulture: " + Thread.CurrentThread.CurrentUICulture.Name);
            }
        /// <summary>
        /// Visual styles and text rendering must be set before the first window is created, which
        /// is why this runs before the splash or any form.
        /// </summary>
        private static void InitFormsApplication()
            {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Mono reports every process as not interactive; the program itself runs with its windows.
            if (!Environment.UserInteractive && Type.GetType("Mono.Runtime") != null)
                GlobalConfig.UserInteractiveExclusive = true;
            }
        /// <summary>
        /// Only reads Invoker.InvokeRequired so the Invoker type is accessed on the startup thread;
        /// the result in b is not used.
        /// </summary>
        private static void  InitInvoker()
            {
            Trace.TraceInformation("AppLoader: InitInvoker");
            Boolean b = Invoker.InvokeRequired;
            }
        private void InitCommandLine()
            {
            // Logged at warning level so the full command line still passes a filter set to
            // Warning.
            Trace.TraceWarning("AppLoader: CommandLine: " + Environment.CommandLine);
            // Any stored restart command line is parsed into this same object in the next call,
            // replacing the normal arguments.
            m_CommandLineParams = BriveVik.Common.CommandLineParams.Default;
            InitApplicationRestartCommandLine();
            // Temporary file handling
            FileCopyManager.InitializeTempPath(null);
            }

        public BriveVik.Common.CommandLineParams CommandLineParams
            {
            get
                {
                return m_CommandLineParams;
                }
            }
        private void InitOpenFileListener()
            {
            String instanceName = string.Format("{0}_{1}_{2}_FileListener", Application.ProductName, AppVersion, Environment.Is64BitProcess ? "x64" : "x86");
            if (CommandLineParams.ContainsFlag("instance"))
                {
                // InstanceName turns "*" into a fresh GUID, so such a process never matches an
                // existing listener.
                String customInstance = InstanceName;
                if (!string.IsNullOrEmpty(customInstance))
                    {
                    instanceName = instanceName + "_" + customInstance;
                    }
                }
            OpenFileListener listener = new OpenFileListener(instanceName);
            m_OpenFileListener = listener;
            // Counts Preview retries; the check sanityCounter <= 3 allows at most four waits of
            // one second each before startup proceeds.
            Int32 sanityCounter = 0;
            // Added this loop a a workaround the problem that
            // if the first caller is aborted with an exception, the flag "CheckRunning" is still set
            while (true)
                {
                if (CheckRunning(listener))
                    {
                    Trace.TraceInformation("OpenFileListener: " + instanceName + " already running!");
                    m_InstanceRunning = true;
                    // Without embedding, detection ends the loop at once; an embedded start also
                    // clears the Preview value first.
                    if (! Embedding)
                        break;
                    try
                        {
                        using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Evnetro+Tellerix\EasyMap", true))
                            {
                            // Passing false makes DeleteValue ignore a missing value; a missing
                            // key makes key null and the resulting exception is swallowed.
                            key.DeleteValue("Preview", false);
                            }
                        }
                    catch
                        { }
                    break;
                    }
                // Runs only when no other instance was detected: a Preview value of 1 means the
                // previous process may still be exiting, so it waits, clears the flag and checks
                // again.
                if (! Embedding && sanityCounter <= 3)
                    {
                    // Fix for preview handler on non first document: (Problem: CheckRunning instance is released at mainframe close, even if process has not exited yet!
                    try
                        {
                        using (RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Evnetro+Tellerix\EasyMap", true))
                            {
                            Object o = key.GetValue("Preview");
                            // Only an Int32 equal to 1 triggers the retry; any other type or value
                            // leaves m_InstanceRunning false and ends the loop.
                            if (o is Int32 && ((Int32)o) == 1)
                                {
                                Thread.Sleep(1000);
                                key.DeleteValue("Preview");
                                sanityCounter++;
                                continue;
                                }
                            }
                        }
                    catch
                        { }
                    }
                break;
                }
            }

        /// <summary>
        /// Without the user32 window search (Mono has none) no other instance can be found.
        /// </summary>
        private static bool CheckRunning(OpenFileListener listener)
            {
            // A missing native library or entry point counts as not running, so startup continues
            // as the first instance.
            try
                {
                return listener.CheckRunning();
                }
            catch (DllNotFoundException)
                {
                return false;
                }
            catch (EntryPointNotFoundException)
                {
                return false;
                }
            }

        /// <summary>
        /// Valid only after Startup has run InitOpenFileListener; before that it is always false.
        /// </summary>
        public bool InstanceRunning
            {
            get
                {
                return m_InstanceRunning;
                }
            }
        /// <summary>
        /// Replays a command line stored in the user registry; the current directory is prepended
        /// because the parser expects it as the first tab-separated element.
        /// </summary>
        private void  InitApplicationRestartCommandLine()
            {
            if (! Embedding && !string.IsNullOrEmpty((string)Application.UserAppDataRegistry.GetValue("ApplicationRestartCommandLine")))
                {
                String commandLine = Application.UserAppDataRegistry.GetValue("ApplicationRestartCommandLine").ToString();
                // For a stored value "open<TAB>a.emp" and current directory C:\w, the parsed text
                // is "C:\w<TAB>open<TAB>a.emp".
                if (m_CommandLineParams.FromTabSeparatedString(Environment.CurrentDirectory + "\t" + commandLine))
                    {
                    m_ApplicationRestart = true;
                    Trace.TraceWarning("AppLoader: RestartManager: CommandLine: " + commandLine);
                    }
                if (!Embedding)
                    ResetApplicationRestartCommandLine();
                }
            }
        private static void ResetApplicationRestartCommandLine()
            {
            Application.UserAppDataRegistry.DeleteValue("ApplicationRestartCommandLine", false);
            }
        private void WriteCommandLineHelp()
            {
            BriveVik.Easymap.App.CommandLineHelper.WriteCommandLineHelp();
            }
        /// <summary>
        /// Checks run in a fixed order: invalid input or "?" shows help and exits with 1,
        /// checkrunning exits with 0 if another instance runs and 1 otherwise, then global flags
        /// are set, then the command line may be forwarded.
        /// </summary>
        public void HandleCommandLine()
            {
            if (! m_CommandLineParams.Valid || m_CommandLineParams.ContainsFlag("?"))
                {
                InitApplication();
                try
                    {
                    WriteCommandLineHelp();
                    }
                finally
                    {
                    // Exit sits in finally, so the process ends with 1 even if writing the help
                    // throws.
                    Environment.Exit(1);
                    }
                }
            if (m_CommandLineParams.ContainsFlag("checkrunning"))
                {
                Environment.Exit(InstanceRunning ? 0 : 1);
                }
            if (GetLogAssert())
                {
                GlobalConfig.LogAssert = true;
                }
            // Embedding and noui only suppress UI, while batch also switches on batch execution.
            if (Embedding || NoUI)
                {
                GlobalConfig.AllowUI = false;
                }
            if (Batch)
                {
                GlobalConfig.BatchExecute = true;
                GlobalConfig.AllowUI = false;
                }
            // Registration and embedding starts are always handled by this process; any other
            // start with a running instance forwards its command line and exits with the
            // translated result.
            if ((! SpecialFlags) && InstanceRunning)
                {
                int result = SendCommandLine();
                Environment.Exit(result);
                }
            }
        /// <summary>
        /// Packs commands and flags and sends them to the running instance, or executes them in
        /// this process. Without either, the listener receives "&lt;current
        /// directory&gt;&lt;TAB&gt;.". The raw code is then swapped so that 1 becomes 0, 0 becomes
        /// 1 and others pass through.
        /// </summary>
        private int SendCommandLine()
            {
            UInt32 exitCode = 0;
            if (m_CommandLineParams.HasCommands || m_CommandLineParams.HasFlags)
                {
                String cmdLine = m_CommandLineParams.PackCommandLine();
                // The first instance runs its own command line as its listener would.
                if (InstanceRunning)
                    exitCode = ((OpenFileListener)m_OpenFileListener).SendData(cmdLine);
                else
                    exitCode = BriveVik.Easymap.App.CommandLineHelper.ExecutePackedCommandLine(cmdLine);
                }
            else
                exitCode = ((OpenFileListener)m_OpenFileListener).SendData(Environment.CurrentDirectory + "\t" + ".");
            // Raw 1 is the success code here; any other code, including 0, is treated as a failure
            // below.
            if (exitCode != 1)
                {
                if (! m_ApplicationRestart)
                    {
                    // Raw 666 writes the command-line help, but only for a normal start, not for a
                    // replayed restart.
                    if (exitCode == 666)
                        {
                        WriteCommandLineHelp();
                        }
                    }
                else
                    {
                    // During a restart replay any failure is remembered, so InitComplete still
                    // opens a default document.
                    m_ApplicationRestartError = true;
                    }

                }
            // Positive Ergebnisse konvertieren
            if (exitCode == 0) exitCode = 1;
            else if (exitCode == 1) exitCode = 0;
            // Worked example: raw 1 returns 0 (success), raw 0 returns 1, raw 666 returns 666
            // after the help was written.
            return (int)exitCode;
            }
        /// <summary>
        /// Idempotent: the application and add-ins are created only by the first call, whether from
        /// the help path or from InitComplete.
        /// </summary>
        private void InitApplication()
            {
            if (EMApplication.Current == null)
                {
                EMApplication.Create();
                InitializeAddIns();
                }
            }

        /// <summary>
        /// Returns false when a license exception occurs or a batch command fails, and true
        /// otherwise.
        /// </summary>
        public bool InitComplete()
            {
            Trace.TraceInformation("AppLoader: Start Init");
            EMApplication app = null;
            try
                {
                InitApplication();
                app = EMApplication.Current;
                // Document loading is ended before the instance's own command line runs, so
                // commands act on a fully initialised application.
                app.EndLoadDocument();
                // The instance's own command line is run as its listener would run it. A failure ends
                // a batch run with that code, and otherwise sets the exit code only if the
                // application is unlocked and no earlier code was set.
                if (m_CommandLineParams.HasCommands || m_CommandLineParams.HasFlags)
                    {
                    Int32 exitCode = SendCommandLine();
                    if (exitCode != 0)
                        {
                        if (Batch)
                            {
                            // Only the first nonzero code is kept in the process exit code, and
                            // batch runs stop here.
                            if (Environment.ExitCode == 0)
                                Environment.ExitCode = exitCode;
                            return false;
                            }
                        if (!app.IsLocked && Environment.ExitCode == 0)
                            {
                            Environment.ExitCode = exitCode;
                            }
                        }
                    }
                // A default document is created when UI is allowed and there are no commands, or
                // when a replayed restart failed; a command line with only flags still gets one.
                if (! Embedding && !m_CommandLineParams.ContainsFlag("noui"))
                    {
                    if ((! m_CommandLineParams.HasCommands) ||
                        (m_ApplicationRestart && m_ApplicationRestartError))
                        app.CreateDefaultDoc();
                    }
                }
            catch (System.ComponentModel.LicenseException ex)
                {
                // Both license exceptions are reported, the splash is closed and false is
                // returned.
                TraceHelper.TraceAndReportError(ex, true, true);
                CloseSplash();
                return false;
                }
            catch (BriveVik.Easymap.App.Doc.Licenses.InvalidLicXLicenseException ex)
                {
                TraceHelper.TraceAndReportError(ex, true, true);
                CloseSplash();
                return false;
                }
            return true;
            }
        public void RunMessageLoop()
            {
            // The splash is closed first; the call then stays in the application's message loop.
            CloseSplash();
            EMApplication.Current.RunMessageLoop();
            }
        /// <summary>
        /// These five flags mark COM embedding or registration starts, which skip the splash and
        /// always run in this process.
        /// </summary>
        public bool SpecialFlags
            {
            get
                {
                return m_CommandLineParams.ContainsFlag("embedding") ||
                    m_CommandLineParams.ContainsFlag("unregserver") ||
                    m_CommandLineParams.ContainsFlag("regserver") ||
                    m_CommandLineParams.ContainsFlag("unregserverperuser") ||
                    m_CommandLineParams.ContainsFlag("regserverperuser");
                }
            }

        public bool Embedding
            {
            get
                {
                return m_CommandLineParams.ContainsFlag("embedding");
                }
            }
        private bool NoUI
            {
            get
                {
                return m_CommandLineParams.ContainsFlag("noui");
                }
            }
        private bool NoSplash
            {
            get
                {
                return m_CommandLineParams.ContainsFlag("nosplash");
                }
            }
        private bool Batch
            {
            get
                {
                return m_CommandLineParams.ContainsFlag("batch");
                }
            }

        /// <summary>
        /// True only when a file named easymap.exe.debug beside the executable holds exactly the
        /// expected text; a trailing newline or any read error gives false.
        /// </summary>
        private bool GetDebugFeatures()
        {
            try
            {
                string filepath = System.IO.Path.Combine(Application.StartupPath, "easymap.exe.debug");
                if (File.Exists(filepath))
                {
                    string content = File.ReadAllText(filepath);
                    if (content == "<debug-features-key>")
                    {
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        private bool GetLogAssert()
            {
            return m_CommandLineParams.ContainsFlag("FailOnAssert");
            }
        /// <summary>
        /// Returns null without an instance flag; "*" is replaced by a new GUID and written back,
        /// so later reads return the same GUID.
        /// </summary>
        public string InstanceName
            {
            get
                {
                if (m_CommandLineParams.Flags.ContainsKey("instance"))
                    {
                    string instance = CommandLineParams.Flags["instance"];
                    if (instance == "*")
                        {
                        instance = Guid.NewGuid().ToString();
                        CommandLineParams.Flags["instance"] = instance;
                        }
                    return instance;
                    }
                return null;
                }
            }
        public void ShowSplash()
            {
            Trace.TraceInformation("AppLoader: ShowSplash");
            // The splash appears only for an interactive start: not with nosplash, noui, batch or
            // any special flag.
            if ((! NoSplash) &&
                (! NoUI) &&
                (! Batch) &&
                (! SpecialFlags))
                {
                m_Splash = new frmSplash();
                m_Splash.Show();
                // DoEvents lets the splash paint before the long initialisation that follows.
                Application.DoEvents();
                if (m_Splash != null)
                    {
                    // A splash that reports errors ends the process with exit code 1.
                    if (m_Splash.hasErrors)
                    {
                        Environment.Exit(1);
                        }
                    }
                }
            }
        /// <summary>
        /// Safe to call repeatedly, because m_Splash is cleared after closing; any error while
        /// closing is ignored.
        /// </summary>
        public void CloseSplash()
            {
            try
                {
                if (m_Splash != null)
                    {
                    m_Splash.Close();
                    m_Splash = null;
                    }
                }
            catch
                {
                }
            }
        private static void  CloseLog()
            {
            try
                {
                // Iterates over a copy, so Remove does not change the collection being enumerated.
                ArrayList listeners = new ArrayList(Trace.Listeners);
                foreach (TraceListener lsn in listeners)
                    {
                    if (lsn is LogFileTraceListener)
                        {
                        Trace.Listeners.Remove(lsn);
                        ((LogFileTraceListener)lsn).Close();
                        }
                    }
                }
            catch
                { }
            }

        /// <summary>
        /// Add-ins are unloaded before the application is disposed, and the log is closed last, so
        /// errors from the earlier steps are still written.
        /// </summary>
        public void CleanUp()
            {
            UnInitializeAddIns();
            try
                {
                if (EMApplication.Current != null)
                    {
                    EMApplication.Current.Dispose();
                    }
                }
            catch (Exception ex)
                {
                TraceHelper.TraceError("AppLoader.Cleanup", ex, true);
                }
            try
                {
                // Exit code 333 replaces any earlier code when FailOnAssert was given and at least
                // one assertion was counted.
                if (GetLogAssert() && TraceHelper.AssertionCount > 0)
                    {
                    // Signal to test system that assert was called
                    Environment.ExitCode = 333;
                    }
                }
            catch (Exception ex)
                {
                TraceHelper.TraceError("AppLoader.Cleanup", ex, true);
                }
            CloseLog();

            }
        /// <summary>
        /// Failures are logged and not rethrown, so startup continues without add-ins.
        /// </summary>
        private void  InitializeAddIns()
            {
            Trace.TraceInformation("AddInLoader: Initialize");
            AddInLoader loader = AddInLoader.Current;
            try
                {
                loader.Initialize();
                }
            catch (Exception ex)
                {
                if (ex is ReflectionTypeLoadException)
                    {
                    ReflectionTypeLoadException tlEx = ex as ReflectionTypeLoadException;
                    Exception[] subEx = tlEx.LoaderExceptions;
                    }
                TraceHelper.TraceError("InitializeAddIns", ex, true);
                }
            }
        private void  UnInitializeAddIns()
            {
            AddInLoader loader = AddInLoader.Current;
            // A null loader means no add-ins exist, and nothing is unloaded.
            if (loader == null)
                return;
            try
                {
                loader.UnInitialize();
                loader.Clear();
                }
            catch (Exception ex)
                {
                TraceHelper.TraceError("UninitializeAddIns", ex, true);
                }
            }
        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
            {
            if (ShouldTraceException(e.Exception))
                {
                TraceHelper.TraceError(e.Exception, true);
                }
            // Always marked observed, even when not logged, so an unobserved fault cannot
            // escalate.
            e.SetObserved();
            }
        private static void  CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
            {
            Exception ex = null;
            // A thrown object that is not an Exception leaves ex null, and ShouldTraceException
            // then returns false.
            if (e.ExceptionObject is Exception)
                ex = (Exception)e.ExceptionObject;
            if (ShouldTraceException(ex))
                {
                TraceHelper.TraceError(ex, true);
                }

            }
        /// <summary>
        /// Walks the InnerException chain and returns false if any link is an
        /// OperationCanceledException; for example, an AggregateException wrapping a
        /// TaskCanceledException is not logged. Only the first inner exception of each level is
        /// followed.
        /// </summary>
        private static bool ShouldTraceException(Exception e)
            {
            if (e == null)
                return false;
            if (e is System.OperationCanceledException)
                return false;
            return (e.InnerException == null) || ShouldTraceException(e.InnerException);
            }
        /// <summary>
        /// The application handler decides first: Cancel flushes the log and fails fast, Handled
        /// returns, and otherwise an error dialog is shown.
        /// </summary>
        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
            {
            TraceHelper.TraceError(e.Exception, true);
            UnhandledExceptionArgs args = new UnhandledExceptionArgs();
            args.Exception = e.Exception;
            EMApplication.InternalHandleUnhandledException(sender, args);
            if (args.Cancel)
                {
                try
                    {
                    Trace.Flush();
                    }
                catch
                    { }
                Environment.FailFast(e.Exception != null ? e.Exception.Message : null);
                }
            if (args.Handled)
                {
                return;
                }
            // Parent search order: the active form, else the first focused, visible form owned by
            // this thread, else the first open form.
            IWin32Window parentWindow = Form.ActiveForm;
            try
                {
                if (parentWindow == null)
                    {
                    foreach (Form ff in Application.OpenForms)
                        {
                        if (ff.IsHandleCreated && ff.ContainsFocus && ff.Visible && !ff.InvokeRequired)
                            {
                            parentWindow = ff;
                            break;
                            }
                        }
                    }
                if (parentWindow == null && Application.OpenForms.Count > 0)
                    {
                    parentWindow = Application.OpenForms[0];
                    }
                // Reading Handle on a null parentWindow throws, and the catch then leaves the
                // dialog without a parent.
                IntPtr handle = parentWindow.Handle;
                if (handle == IntPtr.Zero)
                    {
                    parentWindow = null;
                    }
                }
            catch
                {
                parentWindow = null;
                }
            ErrorDialogOptions options = GlobalConfig.Application.CreateErrorDialogOptions();
            options.ParentWindow = parentWindow.ToIWindow();
            options.Exception = e.Exception;
            options.ShowOkOnly = false;
            ErrorDialog conf = new ErrorDialog(options);
            // Abort rethrows the exception unless ErrorDialog.TerminateOnCancel is set.
            if (conf.ShowDialog(parentWindow) == DialogResult.Abort)
                {
                if (!ErrorDialog.TerminateOnCancel)
                    {
                    throw e.Exception;
                    }
                }
            }

        /// <summary>
        /// Created during type initialization, so it exists before any startup method runs.
        /// </summary>
        public static readonly AppLoader Current = new AppLoader();
        public static Version AppVersion
            {
            get
                {
                // Read from the entry assembly's file version on each access; InitOpenFileListener
                // uses it in the instance name.
                return new Version(FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion);
                }
            }
        }
    #region EAppLoader_src_OpenFileListener__CommandLineParams_cs
    /// <summary>
    /// Parses an argument array whose first element is the current directory: leading / or -
    /// arguments become lowercase flags, and the rest become command/value pairs.
    /// </summary>
    public class CommandLineParams
        {
        private Boolean m_CommandLineValid;
        private List<String> m_Flags = new List<String>();
        private List<KeyValuePair<String, String>> m_Commands = new List<KeyValuePair<String, String>>();
        private String m_CurrentDirectory;
        private CommandLineParams()
            {
            // Starts valid; only FromCommandLine lowers this flag when parsing fails.
            m_CommandLineValid = true;
            }
        public Boolean Valid
            {
            get
                {
                return m_CommandLineValid;
                }
            }
        public static CommandLineParams FromCommandLine(String[] commandLine)
            {
            CommandLineParams prms = new CommandLineParams();
            // A failed parse keeps any flags and commands collected before the failure, but Valid
            // becomes false.
            prms.m_CommandLineValid = prms.FromStringArray(commandLine) && prms.m_CommandLineValid;
            return prms;
            }
        ///<summary>
        /// commandLine[0] must be the current directory
        /// all other elements are the complete command line similar to the as Environment.CommandLine
        ///</summary>
        public Boolean FromStringArray(String[] commandLine)
            {
            // A single element holds only the current directory, which is accepted with no flags
            // or commands, and m_CurrentDirectory stays null.
            if (commandLine != null && commandLine.Length == 1)
                {
                // command line is: application.exe
                return true;
                }
            if (commandLine == null || commandLine.Length < 2)
                return false;
            m_CurrentDirectory = commandLine[0];
            Int32 index = 1;
            // Flags
            for (index = 1; index < commandLine.Length; index++)
                {
                // Flag collection stops at the first argument without a prefix; TrimStart removes
                // every leading / and -, so "--NoUI" becomes "noui".
                if (!commandLine[index].StartsWith("/") && !commandLine[index].StartsWith("-"))
                    break;
                m_Flags.Add(commandLine[index].TrimStart(new Char[] { '/', '-' }).ToLowerInvariant());
                }
            Int32 length = commandLine.Length;
            // Exactly one argument after the flags means a file to open; for example [C:\w,
            // /batch, a.emp] gives flag batch and command (open, a.emp).
            if (length == (index + 1))  // commandline: application.exe {filename} (with {} filename succesor)
                {
                Commands.Add(new KeyValuePair<String, String>("open", commandLine[index]));
                return true;
                }
            else if ((length - index) % 2 != 0)
                {
                return false;
                }
            for ( ; index < (length - 1); index += 2)
                {
                // Command names are lowercased, but values such as file paths keep their case.
                Commands.Add(new KeyValuePair<String, String>(commandLine[index].ToLowerInvariant(), commandLine[index + 1]));
                }
            return true;
            }
        /// <summary>
        /// Null, empty or tab-free text fails; "C:\w&lt;TAB&gt;open&lt;TAB&gt;x" splits into three
        /// elements and is parsed as directory plus one command.
        /// </summary>
        public Boolean FromTabSeparatedString(String text)
            {
            if (string.IsNullOrEmpty(text))
                return false;
            String[] array = text.Split('\t');
            if (array.Length <= 1)
                return false;
            return FromStringArray(array);
            }
        /// <summary>
        /// Packs this process's current directory and the commands, joined by tabs, while flags are
        /// not included; directory C:\w with (open, a.emp) gives
        /// "C:\w&lt;TAB&gt;open&lt;TAB&gt;a.emp".
        /// </summary>
        public String PackCommandLine()
            {
            List<String> list = new List<String>();
            list.Add(Environment.CurrentDirectory);
            foreach (KeyValuePair<String, String> kvp in Commands)
                {
                list.Add(kvp.Key);
                list.Add(kvp.Value);
                }
            StringBuilder result = new StringBuilder();
            foreach (String txt in list)
                {
                if (result.Length > 0)
                    result.Append('\t');
                result.Append(txt);
                }
            return result.ToString();
            }
        /// <summary>
        /// Returns the live list, so callers can change the stored flags.
        /// </summary>
        public List<String> Flags
            {
            get
                {
                return m_Flags;
                }
            }
        public Boolean ContainsFlag(String flag)
            {
            if (string.IsNullOrEmpty(flag))
                return false;
            // Case-insensitive, because stored flags are already lowercase.
            return m_Flags.Contains(flag.ToLowerInvariant());
            }

        public Boolean HasFlags
            {
            get
                {
                return m_Flags.Count > 0;
                }
            }
        public List<KeyValuePair<String, String>> Commands
            {
            get
                {
                return m_Commands;
                }
            }
        public Boolean HasCommands
            {
            get
                {
                return m_Commands.Count > 0;
                }
            }
        public String CurrentDirectory
            {
            get
                {
                return m_CurrentDirectory;
                }
            }

        }
    #endregion

    #region EAppLoaderSrc_EMDebugTraceListener_cs
    /// <summary>
    /// Takes the place of the default debug listener: assertion dialogs are off, output uses the
    /// log filter, and failures go to TraceHelper.Assert.
    /// </summary>
    public class EMDebugTraceListener : DefaultTraceListener
        {
        /// <summary>
        /// Counts active Fail calls on this listener and detects re-entry.
        /// </summary>
        int _recursionPrevention = 0;
        public EMDebugTraceListener()
            {
            AssertUiEnabled = false;
            Filter = new EMLogFileTraceFilter();
            }
        static String ComposeMessage(String message, String detailMessage)
            {
            if (message == null && detailMessage == null)
                return null;
            else if (detailMessage == null)
                return message;
            return message + "\n" + detailMessage;
            }
        public override void Write(String message)
            {
            base.Write(message);
            }
        public override void WriteLine(String message)
            {
            base.WriteLine(message);
            }
        /// <summary>
        /// A nested Fail during TraceHelper.Assert throws instead of recursing; the finally block
        /// restores the counter, so the next failure works again.
        /// </summary>
        public override void Fail(String message, String detailMessage)
            {
            if (this._recursionPrevention > 0)
                throw new Exception("Recursion detected.");
            this._recursionPrevention++;
            try
                {
                base.Fail(message, detailMessage);
                TraceHelper.Assert(false, ComposeMessage(message, detailMessage), false);
                }
            finally
                {
                this._recursionPrevention--;
                }
            }
        public static void ReplaceDefaultTraceListener()
            {
            // Works on a snapshot; removing and inserting at the same index keeps the count and
            // order, so indices stay aligned.
            var l = Debug.Listeners.Cast<TraceListener>().ToArray();
            for (int i = 0; i < l.Length; i++)
                {
                // Matches the exact type only, so derived listeners, including
                // EMDebugTraceListener itself, are left in place.
                if (l[i]?.GetType() == typeof(DefaultTraceListener))
                    {
                    Debug.Listeners.RemoveAt(i);
                    Debug.Listeners.Insert(i, new EMDebugTraceListener());
                    }
                }
            }
        }
    #endregion
    }
