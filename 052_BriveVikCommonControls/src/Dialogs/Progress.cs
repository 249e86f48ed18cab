using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Helper;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Controls.Dialogs
{
    public class Progress : IDisposable
    {
        WaitCursor _WaitCursor;
        /// <summary>
        /// Default constructor. Shows our progess form and yourApplication will pay attention and shows a wait cursor.
        /// </summary>
        /// <param name="parent">The parent window (not null)</param>
        /// <param name="action">Your progress action text</param>
        /// <param name="showProgress">If true, a progress bar is added</param>
        public Progress(IWin32Window parent, string action, bool showProgress)
        {
            // With no form found, neither a cursor nor a dialog is shown and Dispose does nothing.
            parent = AppHelper.ApplicationMainWnd.FindFormForWindow(parent);
            if (parent == null)
                return;
            _WaitCursor = new WaitCursor(parent as Form);
            ProgressDialog.Show(parent, action, showProgress);
        }
        public void Dispose()
        {
            if (_WaitCursor != null)
            {
                // The dialog is closed before the wait cursor is released.
                ProgressDialog.Close();
                _WaitCursor.Dispose();
            }
        }
    }
}
