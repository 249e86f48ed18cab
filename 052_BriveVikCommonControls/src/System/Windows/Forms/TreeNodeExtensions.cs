using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    /// <summary>
    /// Extensions for tree nodes of a TreeView with CheckBoxes.
    /// </summary>
    public static class TreeNodeExtensions
    {
        private const int TVIF_STATE = 0x8;
        private const int TVIS_STATEIMAGEMASK = 0xF000;
        private const int TVM_SETITEMW = 0x1100 + 63;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct TVITEM
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref TVITEM lParam);

        /// <summary>
        /// Removes the check box of this one node (state image 0). The node must be in a tree
        /// whose handle exists. Windows only; elsewhere nothing happens.
        /// </summary>
        public static void HideCheckBox(this TreeNode node)
        {
            if (node == null || node.TreeView == null || !node.TreeView.IsHandleCreated)
                return;
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;

            var tvi = new TVITEM
            {
                mask = TVIF_STATE,
                hItem = node.Handle,
                stateMask = TVIS_STATEIMAGEMASK,
                state = 0
            };
            SendMessage(node.TreeView.Handle, TVM_SETITEMW, IntPtr.Zero, ref tvi);
        }
    }
}
