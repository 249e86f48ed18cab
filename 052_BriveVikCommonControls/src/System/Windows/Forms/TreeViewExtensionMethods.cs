using System.Runtime.InteropServices;

namespace System.Windows.Forms
{
    using Point = System.Drawing.Point;

    /// <summary>
    /// Keeps the scroll position of a tree view across a rebuild of its nodes: read it before
    /// Nodes.Clear, set it again after the nodes are back.
    /// </summary>
    public static class TreeViewExtensionMethods
    {
        private const int SB_HORZ = 0;
        private const int SB_VERT = 1;

        [DllImport("user32.dll")]
        private static extern int GetScrollPos(IntPtr hWnd, int nBar);

        [DllImport("user32.dll")]
        private static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);

        /// <summary>
        /// Native scroll bars exist only for a created handle on Windows; elsewhere the position
        /// is (0, 0).
        /// </summary>
        private static bool HasNativeScrollBars(TreeView treeView)
        {
            return treeView != null && treeView.IsHandleCreated && Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        /// <summary>
        /// X is the horizontal, Y the vertical scroll position.
        /// </summary>
        public static Point GetTreeViewScrollPos(this TreeView treeView)
        {
            if (!HasNativeScrollBars(treeView))
                return Point.Empty;
            return new Point(GetScrollPos(treeView.Handle, SB_HORZ), GetScrollPos(treeView.Handle, SB_VERT));
        }

        public static void SetTreeViewScrollPos(this TreeView treeView, Point scrollPosition)
        {
            if (!HasNativeScrollBars(treeView))
                return;
            SetScrollPos(treeView.Handle, SB_HORZ, scrollPosition.X, true);
            SetScrollPos(treeView.Handle, SB_VERT, scrollPosition.Y, true);
        }
    }
}
