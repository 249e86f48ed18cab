/*
 * Runs a first-start wizard with three pages: license selection, map installation and update
 * policy, created in that order by the constructor. CreateAndShow decides which pages are skipped,
 * shows the wizard modally and returns it so the caller can read the pages' results. On load the
 * bottom panel is hidden, and bringing the window to the foreground is queued to run after loading
 * rather than during Load.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.WinApi;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Easymap.App.Dialogs.FistStart
{
    /// <summary>
    /// Zeigt Dialoge an, die SW-Lizenz und Mapupdates betreffen.
    /// </summary>
    partial class FirstStartDialog : WizardDialog
    {
        public FirstStartDialog()
        {
            InitializeComponent();
            // Pages are added in display order, and the properties keep references so
            // CreateAndShow and callers can set Skip and read the results.
            Pages.Add(PageSelectLicense   = new pageSelectLicense());
            Pages.Add(PageInstallMaps     = new pageInstallMaps());
            Pages.Add(PageSelectUpdatePolicy = new pageSelectUpdatePolicy());
        }

        protected override AutoScaleMode DefaultAutoScaleMode => AutoScaleMode.Inherit;

        public pageSelectLicense PageSelectLicense { get; private set; }
        public pageInstallMaps PageInstallMaps { get; private set; }
        public pageSelectUpdatePolicy PageSelectUpdatePolicy { get; private set; }

        public static FirstStartDialog CreateAndShow (IWin32Window wnd, bool selectLicense, bool selectUpdatePolicy, bool selectInstallMaps)
        {
            // Only the license and update-policy flags decide whether anything is shown; with only
            // selectInstallMaps set, no dialog appears and null is returned.
            if (!selectLicense && !selectUpdatePolicy)
            {
                return null;
            }

            var dlg = new FirstStartDialog();
            // Without an owner window the dialog centers on the screen, otherwise on its owner.
            dlg.StartPosition = wnd == null ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
            dlg.PageSelectLicense.Skip = !selectLicense;
            dlg.PageInstallMaps.Skip = !selectInstallMaps;
            dlg.PageSelectUpdatePolicy.Skip = !selectUpdatePolicy;

            // ShowDialog blocks until the wizard closes, so the returned dialog is already closed
            // and its pages hold the user's choices.
            dlg.ShowDialog(wnd);
            return dlg;
        }

        protected override bool DefaultShowInTaskbar => true;
        protected override bool DefaultShowIcon => false;

        private void FirstStartDialog_Load (object sender, EventArgs e)
        {
            PanelBottom.Visible = false;

            Deferrer.EnqueueDeferredAction(() =>
                {
                    try
                    {
                        // Missing-DLL and missing-entry-point errors are swallowed, so the dialog
                        // stays usable where this Win32 call cannot be made.
                        Win32.SetForegroundWindow(this.Handle);
                    }
                    catch (DllNotFoundException) { }
                    catch (EntryPointNotFoundException) { }
                },
                Deferrer.Priority.AfterLoad);
        }
    }
}
