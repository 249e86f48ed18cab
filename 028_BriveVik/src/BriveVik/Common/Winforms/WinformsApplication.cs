using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Winforms;
using BriveVik.Common;
using BriveVik.Common.UIElements;
using BriveVik.Common.AppHelper;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.ComponentModel;

namespace BriveVik.Common.Winforms
{
    internal class WinformsApplication : BriveVik.Common.IApplication
    {
        string m_VersionString;

        /// <summary>
        /// Zeigt den Standarderrordialog an.
        /// </summary>
        /// <param name="options"></param>
        public void DisplayError(ErrorDialogOptions options)
        {
            if (options.Exception != null)
                TraceHelper.TraceError(options.Exception);
            else if (!string.IsNullOrEmpty(options.Title))
            {
                string s;
                s = options.Title; //Visual Studio schreit wg. fehlerhaftem Format, jedoch muss der Trace respektiert werden.
                Trace.TraceError(s);
            }

            if (!GlobalConfig.UserInteractive)
                return;


            IWin32Window wnd;


            try
            {
                if (options.ParentWindow != null)
                    if (options.ParentWindow.ToWin32() == null || options.ParentWindow.ToWin32().Handle == IntPtr.Zero)
                        options.ParentWindow = null;




                if (options.ParentWindow == null)
                {
                    TraceHelper.Assert("Errordialog Fensterhandle ist NULL! Aufruf aus nicht UI Code ist verboten!");
                    // use a default window!
                    options.ParentWindow = Desktop.CurrentWindow.ToIWindow();
                }
            }
            catch
            {
                // Wenn alles nicht klappt > trotzdem anzeigen
            }

            wnd = options.ParentWindow.ToWin32();



            ErrorDialog dlg = new ErrorDialog(options);
            //dialogs cannot be created from other threads than the main thread
            //and the ui thread has to be idle so use begininvoke
            Action showDialog = () =>
            {
                //In anderem Thread (Crash aus Anwendung_ThreadException) führt der Achtungsdialog zu einem Crash (UAF).
                Deferrer.BeginSuspendActions();
                try
                {
                    DialogResult result = dlg.ShowDialog(wnd);
                    if (result == DialogResult.Abort && options.Exception != null && !ErrorDialog.TerminateOnCancel)
                        //delayed reThrow 
                        throw options.Exception;
                }
                finally
                {
                    Deferrer.EndSuspendActions();
                }
            };

            //GUI components can only
            // be accessed from the GUI thread
            ISynchronizeInvoke invoker = wnd as ISynchronizeInvoke;

            if (invoker != null && invoker.InvokeRequired)
            {
                TraceHelper.Assert("WARNUNG Errordialog wurde aus falschem Thread aufgerufen!");
                invoker.BeginInvoke(showDialog, null);
            }
            else
            {
                showDialog();
            }
        }

        /// <summary>
        /// Creates an <see cref="ErrorDialogOptions"/> instance. 
        /// Uses the corresponding static configuration (e.g. <see cref="ErrorDialog.EncryptDetails"/>)
        /// </summary>
        /// <returns></returns>
        public ErrorDialogOptions CreateErrorDialogOptions()
        {
            ErrorDialogOptions opts = new ErrorDialogOptions();
            opts.EncryptDetails = ErrorDialog.EncryptDetails;
            //Wäre eigentlich redundant, aber im Diagnosemodus evtl. anders eingestellt.
            return opts;
        }


        private void InitVersionString()
        {
            try
            {
                String platform = Environment.Is64BitProcess ? "x64" : "x86";
                m_VersionString = string.Format("{0} - {1} ({2})",
                  Application.ProductName,
                  new Version(FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion), platform);
            }
            catch
            {
            }
        }

        public string VersionString { get { if (string.IsNullOrEmpty(m_VersionString)) InitVersionString(); return m_VersionString; } set { m_VersionString = value; } }

        public string CompanyName { get { return Application.CompanyName; } }

        public string ProductName { get { return Application.ProductName; } }

        public string ProductVersion { get { return Application.ProductVersion; } }

        public string LocalUserAppDataPath { get { return Application.LocalUserAppDataPath; } }

        public string StartupPath { get { return Application.StartupPath; } }

        public string ExecutablePath { get { return Application.ExecutablePath; } }

        /// <summary>
        /// Gets the Main Wnd
        /// </summary>
        public IWindow MainWnd { get { return ApplicationMainWnd.MainWnd.ToIWindow(); } }

        public void OnThreadException(Exception ex)
        {
            Application.OnThreadException(ex);
        }

        public Task WaitModal(Task t)
        {
            return t.WaitModal();
        }
    }
}
