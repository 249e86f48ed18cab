/*
 * Keeps a multi selection on top of the native single selection of a TreeView. Mouse clicks go
 * through OnMouseDown to SelectSingle, SelectRange or a toggle, and keyboard moves arrive through
 * OnAfterSelect. Every change goes through SetSelected, which writes the node's flag and repaints
 * its bounds. m_anchor is shared state: it holds the node last single-selected or Ctrl-clicked,
 * and Shift+click ranges start from it. Painting is handed to each node via OnDrawNode, and the
 * brushes it uses are cached and owned by the view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TreeViews
{
    /// <summary>
    /// Tree view with multi selection of <see cref="BaseMultiSelTreeNode"/>s: a click selects one
    /// node, Ctrl+click toggles a node and Shift+click selects the visible range from the last
    /// clicked node (when <see cref="AllowSelectionAccelerators"/> is set). The selection state is
    /// kept by the nodes (<see cref="BaseMultiSelTreeNode.Selected"/>), which also draw themselves.
    /// </summary>
    public class MultiSelTreeView : TreeView, ISupportInitialize
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls, read by UpdateSuspended.
        /// </summary>
        private int m_updateCount;
        /// <summary>
        /// Start of Shift ranges; a Shift range does not move it, so repeated Shift+clicks all
        /// extend from the same node.
        /// </summary>
        private BaseMultiSelTreeNode m_anchor;
        /// <summary>
        /// Set only while the native control handles a left double click, so an expand or collapse
        /// caused by it can be told apart from others.
        /// </summary>
        private bool m_inDoubleClick;
        private SolidBrush m_textBrush;
        private SolidBrush m_backgroundBrush;

        public MultiSelTreeView()
        {
            // Routes text drawing to OnDrawNode, where the multi selection nodes paint themselves.
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            HideSelection = true;
        }

        /// <summary>Raised when the set of selected nodes changed; the node is the one clicked.</summary>
        public event TreeViewEventHandler MultiSelectionChanged;

        /// <summary>Whether Ctrl and Shift extend the selection.</summary>
        [DefaultValue(true)]
        public bool AllowSelectionAccelerators { get; set; } = true;

        /// <summary>Whether a double click expands or collapses the node.</summary>
        [DefaultValue(true)]
        public bool CollapseAtNodeDoubleClick { get; set; } = true;

        /// <summary>True between BeginUpdate and the matching EndUpdate.</summary>
        [Browsable(false)]
        public bool UpdateSuspended
        {
            get { return m_updateCount > 0; }
        }

        /// <summary>Designer initialisation (InitializeComponent of derived views); nothing to defer.</summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        /// <summary>
        /// Hides the base method, so the counter counts only calls made through a MultiSelTreeView
        /// reference.
        /// </summary>
        public new void BeginUpdate()
        {
            m_updateCount++;
            base.BeginUpdate();
        }

        public new void EndUpdate()
        {
            // Extra EndUpdate calls leave the counter at zero instead of making it negative.
            if (m_updateCount > 0)
                m_updateCount--;
            base.EndUpdate();
        }

        /// <summary>The selected nodes in tree order.</summary>
        [Browsable(false)]
        public IList<BaseMultiSelTreeNode> SelectedNodes
        {
            get
            {
                // Built anew on each read, so callers may change the selection while iterating
                // over the result.
                List<BaseMultiSelTreeNode> result = new List<BaseMultiSelTreeNode>();
                CollectSelected(Nodes, result);
                return result;
            }
        }

        private static void CollectSelected(TreeNodeCollection nodes, List<BaseMultiSelTreeNode> result)
        {
            foreach (TreeNode node in nodes)
            {
                BaseMultiSelTreeNode msNode = node as BaseMultiSelTreeNode;
                if (msNode != null && msNode.Selected)
                    result.Add(msNode);
                // Recurses into collapsed nodes and into the children of plain TreeNodes too, so
                // hidden selected nodes are included.
                CollectSelected(node.Nodes, result);
            }
        }

        /// <summary>Brush for the text of nodes that are not disabled.</summary>
        public Brush GetTextBrush()
        {
            // Recreated only when ForeColor changed since the last call. The view owns the brush
            // and disposes it in Dispose, so callers must not dispose it.
            if (m_textBrush == null || m_textBrush.Color != ForeColor)
            {
                if (m_textBrush != null)
                    m_textBrush.Dispose();
                m_textBrush = new SolidBrush(ForeColor);
            }
            return m_textBrush;
        }

        /// <summary>Brush for the background behind the nodes.</summary>
        public Brush GetBackgroundBrush()
        {
            // Same caching and ownership as GetTextBrush, keyed on BackColor.
            if (m_backgroundBrush == null || m_backgroundBrush.Color != BackColor)
            {
                if (m_backgroundBrush != null)
                    m_backgroundBrush.Dispose();
                m_backgroundBrush = new SolidBrush(BackColor);
            }
            return m_backgroundBrush;
        }

        /// <summary>Deselects all nodes.</summary>
        public void ClearSelection()
        {
            // Raises no MultiSelectionChanged.
            foreach (BaseMultiSelTreeNode node in SelectedNodes)
                SetSelected(node, false);
        }

        private void SetSelected(BaseMultiSelTreeNode node, bool selected)
        {
            if (node.Selected == selected)
                return;
            node.Selected = selected;
            // Nodes not in this view only get their flag changed; nothing here is repainted.
            if (node.TreeView == this)
                Invalidate(node.Bounds);
        }

        private void OnMultiSelectionChanged(TreeNode node)
        {
            if (MultiSelectionChanged != null)
                MultiSelectionChanged(this, new TreeViewEventArgs(node, TreeViewAction.Unknown));
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            BaseMultiSelTreeNode node = e.Node as BaseMultiSelTreeNode;
            // Plain TreeNodes and nodes with empty bounds are left to the default drawing.
            if (node == null || e.Bounds.IsEmpty)
            {
                e.DrawDefault = true;
                base.OnDrawNode(e);
                return;
            }
            node.Draw(e);
            base.OnDrawNode(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The base runs first, so MouseDown handlers still see the old selection.
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
                return;
            TreeViewHitTestInfo hit = HitTest(e.Location);
            // A click on the plus/minus sign only expands or collapses and leaves the selection
            // alone.
            if (hit.Node == null || hit.Location == TreeViewHitTestLocations.PlusMinus)
                return;
            BaseMultiSelTreeNode node = hit.Node as BaseMultiSelTreeNode;
            if (node == null)
                return;
            // With accelerators off, every left click acts as a plain click.
            Keys modifiers = AllowSelectionAccelerators ? Control.ModifierKeys : Keys.None;
            if (e.Button == MouseButtons.Right)
            {
                // A right click keeps a selection that contains the node, for its context menu.
                if (!node.Selected)
                    SelectSingle(node);
                return;
            }
            // Ctrl wins when Ctrl and Shift are both held.
            if ((modifiers & Keys.Control) == Keys.Control)
            {
                SetSelected(node, !node.Selected);
                m_anchor = node;
            }
            else if ((modifiers & Keys.Shift) == Keys.Shift && m_anchor != null && m_anchor.TreeView == this)
            {
                // Reached only with an anchor still in this view; otherwise a Shift+click falls
                // through to a single selection.
                SelectRange(m_anchor, node);
            }
            else
            {
                SelectSingle(node);
                // SelectSingle already raised the event, so returning here keeps it from firing
                // twice.
                return;
            }
            OnMultiSelectionChanged(node);
        }

        private void SelectSingle(BaseMultiSelTreeNode node)
        {
            // Deselects all others first; the clicked node keeps its flag if it was already
            // selected, so SetSelected skips it.
            foreach (BaseMultiSelTreeNode other in SelectedNodes)
            {
                if (other != node)
                    SetSelected(other, false);
            }
            SetSelected(node, true);
            m_anchor = node;
            OnMultiSelectionChanged(node);
        }

        private void SelectRange(BaseMultiSelTreeNode from, BaseMultiSelTreeNode to)
        {
            List<TreeNode> visible = new List<TreeNode>();
            // Lists the nodes in visible order, from the first root onward via NextVisibleNode.
            for (TreeNode n = Nodes.Count > 0 ? Nodes[0] : null; n != null; n = n.NextVisibleNode)
                visible.Add(n);
            int a = visible.IndexOf(from);
            int b = visible.IndexOf(to);
            // If either end is not visible, e.g. the anchor's parent was collapsed since, only the
            // clicked node is added.
            if (a < 0 || b < 0)
            {
                SetSelected(to, true);
                return;
            }
            // Example: with A, B, C, D visible, anchor B and a click on D, lo is 1 and hi is 3; B,
            // C and D become selected and A is cleared. Selected nodes that are not visible keep
            // their state.
            int lo = Math.Min(a, b);
            int hi = Math.Max(a, b);
            for (int i = 0; i < visible.Count; i++)
            {
                BaseMultiSelTreeNode node = visible[i] as BaseMultiSelTreeNode;
                if (node != null)
                    SetSelected(node, i >= lo && i <= hi);
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            // Keyboard navigation moves the single selection along.
            if (e.Action == TreeViewAction.ByKeyboard)
            {
                BaseMultiSelTreeNode node = e.Node as BaseMultiSelTreeNode;
                if (node != null)
                    SelectSingle(node);
            }
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_LBUTTONDBLCLK = 0x0203;
            if (m.Msg == WM_LBUTTONDBLCLK)
            {
                // The native handler expands or collapses within base.WndProc, so the flag is set
                // exactly around that call; finally clears it even if a handler throws.
                m_inDoubleClick = true;
                try
                {
                    base.WndProc(ref m);
                }
                finally
                {
                    m_inDoubleClick = false;
                }
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            // Blocks only an expand or collapse caused by a double click; the plus/minus sign and
            // the keyboard still work.
            if (m_inDoubleClick && !CollapseAtNodeDoubleClick)
                e.Cancel = true;
            base.OnBeforeCollapse(e);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (m_inDoubleClick && !CollapseAtNodeDoubleClick)
                e.Cancel = true;
            base.OnBeforeExpand(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_textBrush != null)
                    m_textBrush.Dispose();
                if (m_backgroundBrush != null)
                    m_backgroundBrush.Dispose();
                m_textBrush = null;
                m_backgroundBrush = null;
                // Releases the references to the subscribed handlers.
                MultiSelectionChanged = null;
            }
            base.Dispose(disposing);
        }
    }
}
