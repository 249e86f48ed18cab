using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    /// <summary>
    /// Sets the view of a Windows file dialog (large icons, details...) that the owning form
    /// opens: the form passes its messages to WndProc, and when the dialog first goes idle its
    /// file list is switched to the requested view. Windows only; elsewhere nothing happens.
    /// </summary>
    public class FileDialogExtender
    {
        [Flags]
        public enum DialogViewTypes
        {
            None = 0,
            Icons = 0x1,
            List = 0x2,
            Details = 0x4,
            Thumbnails = 0x8,
            Tiles = 0x10,
            LargeIcons = 0x20,
            /// <summary>
            /// The extended (Vista) view commands are used instead of the classic ones.
            /// </summary>
            Extended = 0x100,
            FocusAningAndDisableMapping = 0x200,
            ResolveShellLinks = 0x400,
            VirtualFileSystem = 0x800,
            /// <summary>
            /// Preview pane and keeping the chosen view: the dialog handles these itself, the
            /// extender only sets the view.
            /// </summary>
            Preview = 0x1000,
            ViewMask = 0x2000,
            ListView = List,
        }

        private const int WM_ENTERIDLE = 0x0121;
        private const int WM_COMMAND = 0x0111;
        private const int MSGF_DIALOGBOX = 0;

        private IntPtr m_lastDialog = IntPtr.Zero;

        public bool Enabled { get; set; }

        public DialogViewTypes DialogViewType { get; set; }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        private int GetViewCommand()
        {
            DialogViewTypes t = DialogViewType;
            if ((t & DialogViewTypes.LargeIcons) != 0) return (t & DialogViewTypes.Extended) != 0 ? 0x704f : 0x7029;
            if ((t & DialogViewTypes.Details) != 0) return 0x702c;
            if ((t & DialogViewTypes.List) != 0) return 0x702b;
            if ((t & DialogViewTypes.Thumbnails) != 0) return 0x702d;
            if ((t & DialogViewTypes.Tiles) != 0) return 0x702e;
            if ((t & DialogViewTypes.Icons) != 0) return 0x7029;
            return 0;
        }

        public void WndProc(ref Message m)
        {
            if (!Enabled || m.Msg != WM_ENTERIDLE || m.WParam.ToInt64() != MSGF_DIALOGBOX)
                return;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            IntPtr dialog = m.LParam;
            // Only the first idle message of each dialog switches the view, so a view the user
            // picks afterwards is kept.
            if (dialog == m_lastDialog)
                return;
            m_lastDialog = dialog;
            int cmd = GetViewCommand();
            if (cmd == 0)
                return;
            IntPtr view = FindWindowEx(dialog, IntPtr.Zero, "SHELLDLL_DefView", null);
            if (view != IntPtr.Zero)
                SendMessage(view, WM_COMMAND, new IntPtr(cmd), IntPtr.Zero);
        }
    }
}
