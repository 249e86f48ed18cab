/*
 * Suspends PleaseWaitDialog on construction if it is showing and resumes it on Dispose, pairing
 * the calls around a using block.
 */
using System;
namespace BriveVik.Common.Controls.Dialogs
{
    public class PleaseWaitDialogHideout : IDisposable
    {
        bool m_b;
        public PleaseWaitDialogHideout()
        {
            m_b = PleaseWaitDialog.Showing;
            if (m_b)
                PleaseWaitDialog.Suspend();
        }
        public void Dispose()
        {
            if (m_b)
                PleaseWaitDialog.Resume();
        }
    }
}
