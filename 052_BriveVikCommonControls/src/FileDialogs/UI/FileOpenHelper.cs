/*
 * Opens a system open-file dialog and, on Windows with an owner window, changes its file-list view
 * while it runs. For the duration of the modal call, the owner's window is subclassed with a
 * `NativeWindow` listener, and the listener is released in `finally`. One listener reacts to the
 * dialog's idle message by sending the view command once to the dialog's shell view. The other
 * passes every owner message on to a configured `FileDialogExtender`.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.FileDialogs.UI
{
    /// <summary>
    /// Opens the system file dialog with a chosen view (icons, details, thumbnails...).
    /// </summary>
    internal static class FileOpenHelper
    {
        internal static class ShowFileOpenWithAppearance
        {
            /// <summary>
            /// On Windows the owner's window receives the dialog's idle message, and the dialog's
            /// file list is switched to the view once; elsewhere the dialog opens as it is.
            /// </summary>
            public static DialogResult ShowDialog(OpenFileDialog dlg, IWin32Window owner)
            {
                return ShowDialog(dlg, owner, DialogViewTypes.Default);
            }

            public static DialogResult ShowDialog(OpenFileDialog dlg, IWin32Window owner, DialogViewTypes viewType)
            {
                // No listener is needed for the default view, for `Lightbox`, without an owner, or
                // off Windows NT. The dialog is then shown unchanged.
                if (viewType == DialogViewTypes.Default || viewType == DialogViewTypes.Lightbox
                    || owner == null || Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    return dlg.ShowDialog(owner);
                }

                // The enum value is used directly as the `WM_COMMAND` identifier sent to the view.
                var listener = new IdleListener((int)viewType);
                listener.AssignHandle(owner.Handle);
                try
                {
                    return dlg.ShowDialog(owner);
                }
                finally
                {
                    // Releasing in `finally` restores the owner's own window procedure even when
                    // the dialog throws.
                    listener.ReleaseHandle();
                }
            }

            /// <summary>
            /// The same with the view flags of FileDialogExtender: the owner's messages go to an
            /// extender that switches the dialog's view on Windows.
            /// </summary>
            public static DialogResult ShowDialog(OpenFileDialog dlg, IWin32Window owner, FileDialogExtender.DialogViewTypes viewType)
            {
                if (owner == null || Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    return dlg.ShowDialog(owner);
                }

                var listener = new ExtenderListener(new FileDialogExtender { Enabled = true, DialogViewType = viewType });
                listener.AssignHandle(owner.Handle);
                try
                {
                    return dlg.ShowDialog(owner);
                }
                finally
                {
                    listener.ReleaseHandle();
                }
            }

            private sealed class ExtenderListener : NativeWindow
            {
                private readonly FileDialogExtender m_extender;

                public ExtenderListener(FileDialogExtender extender)
                {
                    m_extender = extender;
                }

                /// <summary>
                /// The owner handles the message first, then the extender sees the same message.
                /// </summary>
                protected override void WndProc(ref Message m)
                {
                    base.WndProc(ref m);
                    m_extender.WndProc(ref m);
                }
            }

            private sealed class IdleListener : NativeWindow
            {
                private const int WM_ENTERIDLE = 0x0121;
                private const int WM_COMMAND = 0x0111;
                private const int MSGF_DIALOGBOX = 0;

                private readonly int m_viewCommand;
                private bool m_done;

                public IdleListener(int viewCommand)
                {
                    m_viewCommand = viewCommand;
                }

                protected override void WndProc(ref Message m)
                {
                    base.WndProc(ref m);
                    // A modal dialog sends `WM_ENTERIDLE` to its owner, with `MSGF_DIALOGBOX` in
                    // `wParam` and the dialog's handle in `lParam`.
                    if (m_done || m.Msg != WM_ENTERIDLE || m.WParam.ToInt64() != MSGF_DIALOGBOX)
                        return;
                    // Looks only among the dialog's direct children. Until the shell view exists,
                    // the next idle message tries again.
                    IntPtr view = FindWindowEx(m.LParam, IntPtr.Zero, "SHELLDLL_DefView", null);
                    if (view == IntPtr.Zero)
                        return;
                    // Only once, so a view the user picks afterwards is kept.
                    m_done = true;
                    // The command is sent synchronously, so the view switches before the idle
                    // handling returns.
                    SendMessage(view, WM_COMMAND, new IntPtr(m_viewCommand), IntPtr.Zero);
                }

                [DllImport("user32.dll", CharSet = CharSet.Auto)]
                private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

                [DllImport("user32.dll", CharSet = CharSet.Auto)]
                private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
            }
        }
    }
}
