using System;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;
using BriveVik.Common.UIElements;
using BriveVik.Common.Winforms;
using AppHelper = BriveVik.Common.AppHelper;


namespace System.Windows.Forms
{
    /// <summary>
    /// Zeigt einen Hinweis während einer Iteration an
    /// </summary>
    public class Progress : IDisposable
    {
        public Progress(IWin32Window parent) : this(parent, null)
        {
        }

        public Progress(IWindow parent) : this(parent.ToWin32(), null)
        {
        }

        public Progress(IWin32Window parent, string action) : this(parent, action, true)
        {
        }

        public Progress(IWindow parent, string action) : this(parent.ToWin32(), action, true)
        {
        }

        public Progress(IWin32Window parent, string action, bool showProgress)
        {
            // The parent is resolved to its hosting form. If none is found, this instance stays
            // inert and Dispose has nothing to undo.
            parent = AppHelper.ApplicationMainWnd.FindFormForWindow(parent);
            if (parent == null)
            {
                //Lieber keinen Fehler auslösen, falls der aufrufende Code den Fehler erstmal nicht braucht
                return;
            }

            // No wait cursor is created while SuspendWaitCursor is in effect; the dialog is still
            // shown.
            if (!ProgressDialog.WaitCursorSupended)
            {
                _WaitCursor = new WaitCursor(parent as Form);
            }
            // The result of Show is kept so that Dispose suspends only a dialog this instance
            // actually showed.
            _Showing = ProgressDialog.Show(parent, action, showProgress);
        }

        private WaitCursor _WaitCursor;
        private bool _Showing;

        public void Dispose()
        {
            if (_Showing)
            {
                // This is cleared before Suspend so that a repeated Dispose never suspends the
                // dialog a second time.
                _Showing = false;
                ProgressDialog.Suspend();
            }
            _WaitCursor?.Dispose();
            _WaitCursor = null;
        }

        /// <summary>
        /// Erlaubt das Manipulieren des Aussehens des Dialogs ohne das er von hier aus
        /// instanziiert werden muss.
        /// </summary>
        public static event EventHandler<CreateDialogEventArgs> AfterCreateDialog;

        /// <summary>
        /// Löst das Ereignis AfterCreateDialog aus.
        /// </summary>
        /// <param name="dlg"></param>
        internal static void FireAfterDialogCreated(ProgressDlg dlg)
        {
            // Without subscribers or a dialog, no event args are created and nothing is invoked.
            if (AfterCreateDialog == null || dlg == null) return;
            var e = new CreateDialogEventArgs();
            e.Dialog = dlg;

            try
            {
                // Each handler runs through dlg.Invoke on the dialog's thread. An exception is
                // traced, not rethrown, and the handlers after it are skipped.
                foreach (var del in AfterCreateDialog.GetInvocationList())
                {
                    dlg.Invoke(del, null, e);
                }
            }
            catch (Exception exc)
            {
                TraceHelper.TraceError(exc, true);
            }
        }

        /// <summary>
        /// Darf erst dann gesetzt werden, wenn bereits die Eigenschaft CancellationTokenSource
        /// mit einem cancellationTokenSource belegt wurde
        /// </summary>
        public static bool ShowCancel { get => ProgressDialog.ShowCancel;
            set => ProgressDialog.ShowCancel = value; }

        /// <summary>
        /// True, wenn der Nutzer den akt. Progress abbrechen will.
        /// </summary>
        public static bool CancelRequested => ProgressDialog.CancelRequested;

        public static bool ShowProgress { get => ProgressDialog.ShowProgress;
            set => ProgressDialog.ShowProgress = value; }
        
        #region Helper only

        public static void SetAction(string action) => ProgressDialog.SetAction(action);

        public static void SetAction2(string action2) => ProgressDialog.SetAction2(action2);

        /// <summary>
        /// Setzt den Fortschritt in Prozent
        /// </summary>
        /// <param name="percent100"></param>
        public static void SetPercentReady(float percent100)
        {
            ProgressDialog.SetPercentReady(percent100);
        }

        /// <summary>
        /// Sollte vor dem eigentlichen Aufruf des langwierigen Methode
        /// aufgerufen werden, damit der Abbrechen-Button angezeigt werden kann.
        /// Reihenfolge beachten: Erst muss die Eigenschaft CancellationTokenSource einmalig belegt sein
        /// DANACH kann mit ShowCancel erst der Cancel-Button eingeschaltet werden.
        /// </summary>
        /// <param name="cancellationTokenSource"></param>
        public static void SetCancellationTokenSource(CancellationTokenSource cancellationTokenSource)
        {
            // This must be set before ShowCancel is switched on, otherwise the cancel button has
            // no token source to act on.
            ProgressDialog.CancellationTokenSource = cancellationTokenSource;
        }

        #endregion

        /// <summary>
        /// Verbergen des ProgressWindows auch bei nested Aufruf
        /// </summary>
        public static void ForceHide()
        {
            ProgressDialog.ForceHide();
        }

        #region WaitCursor supprt

        /// <summary>
        /// Bittet darum, dass kein WaitCursor angezeigt wird, bis
        /// <see cref="ResumeWaitCursor"/> aufgerufen wird
        /// </summary>
        public static void SuspendWaitCursor()
        {
            ProgressDialog.SuspendWaitCursor();
        }

        /// <summary>
        /// Hebt <see cref="SuspendWaitCursor"/> wieder auf
        /// </summary>
        public static void ResumeWaitCursor()
        {
            ProgressDialog.ResumeWaitCursor();
        }

        #endregion
    }
}
