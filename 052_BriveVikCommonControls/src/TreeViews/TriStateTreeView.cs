/*
 * Adds a three-state check box to each node of the multi selection tree view. The state of each
 * node lives in m_states, and SetState, the only place that writes it, mirrors it into the node's
 * state image index and its Checked flag. A user toggle, by clicking the box or pressing Space,
 * goes through ToggleByUser. It pushes the new state down to all descendants, recomputes each
 * ancestor bottom up with StateFromChilds and then raises AfterCheckChanged. SetChecked, meant for
 * code, sets only the node and its ancestors and raises no event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BriveVik.Common.Controls.TreeViews
{
    /// <summary>
    /// Multi selection tree view whose nodes carry a check box with three states. A click on the
    /// box toggles the node between checked and unchecked, hands the state on to all children and
    /// sets each parent from its children (all alike: their state, else indeterminate). The
    /// state is shown by the node's state image.
    /// </summary>
    public class TriStateTreeView : MultiSelTreeView, ISupportInitialize
    {
        /// <summary>
        /// Nodes missing here count as unchecked; entries are only added, by SetState.
        /// </summary>
        private readonly Dictionary<TreeNode, CheckState> m_states = new Dictionary<TreeNode, CheckState>();
        private int m_initCount;

        public TriStateTreeView()
        {
            // The image order must match the CheckState values used as the index: Unchecked 0,
            // Checked 1, Indeterminate 2.
            StateImageList = CreateStateImages();
        }

        /// <summary>Raised when the user changed the check state of a node.</summary>
        public event TreeViewEventHandler AfterCheckChanged;

        /// <summary>The check state of the node (unchecked when never set).</summary>
        public CheckState GetChecked(TreeNode node)
        {
            CheckState state;
            if (node != null && m_states.TryGetValue(node, out state))
                return state;
            return CheckState.Unchecked;
        }

        /// <summary>Sets the check state of the node; its children stay as they are, each parent takes the state of its children.</summary>
        public void SetChecked(TreeNode node, CheckState state)
        {
            if (node == null)
                return;
            SetState(node, state);
            // Walks up to the root, so each ancestor is recomputed from the level below it, which
            // is already updated.
            for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
                SetState(parent, StateFromChilds(parent));
        }

        private void SetState(TreeNode node, CheckState state)
        {
            m_states[node] = state;
            node.StateImageIndex = (int)state;
            // Checked is true only for Checked, so Indeterminate shows as not checked; the flag is
            // written only when it differs.
            if (node.Checked != (state == CheckState.Checked))
                node.Checked = state == CheckState.Checked;
        }

        public void BeginInit()
        {
            m_initCount++;
        }

        public void EndInit()
        {
            if (m_initCount > 0)
                m_initCount--;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            TreeViewHitTestInfo hit = HitTest(e.Location);
            // A left click on the box toggles and returns without calling the base, so the click
            // leaves the multi selection unchanged.
            if (e.Button == MouseButtons.Left && hit.Node != null && hit.Location == TreeViewHitTestLocations.StateImage)
            {
                ToggleByUser(hit.Node);
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Space toggles the native selected node, the one the keyboard moves.
            if (e.KeyCode == Keys.Space && SelectedNode != null)
            {
                ToggleByUser(SelectedNode);
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        private void ToggleByUser(TreeNode node)
        {
            // Checked turns unchecked; unchecked and indeterminate both turn checked, so a partly
            // checked branch becomes fully checked.
            CheckState state = GetChecked(node) == CheckState.Checked ? CheckState.Unchecked : CheckState.Checked;
            // Batches the redraws of the whole branch; finally keeps the update count balanced if
            // setting a state throws.
            BeginUpdate();
            try
            {
                SetCheckedWithChilds(node, state);
                for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
                    SetState(parent, StateFromChilds(parent));
            }
            finally
            {
                EndUpdate();
            }
            // Raised once, for the clicked node only, after drawing resumes.
            OnAfterCheckChanged(new TreeViewEventArgs(node, TreeViewAction.ByMouse));
        }

        private void SetCheckedWithChilds(TreeNode node, CheckState state)
        {
            // Descendants at every depth get the same state, including those in collapsed
            // branches.
            SetState(node, state);
            foreach (TreeNode child in node.Nodes)
                SetCheckedWithChilds(child, state);
        }

        /// <summary>
        /// Example: children Checked and Checked give Checked, while Checked and Unchecked return
        /// Indeterminate at the first difference; a node without children keeps its own state.
        /// </summary>
        private CheckState StateFromChilds(TreeNode node)
        {
            bool first = true;
            CheckState result = CheckState.Unchecked;
            foreach (TreeNode child in node.Nodes)
            {
                CheckState state = GetChecked(child);
                if (first)
                {
                    result = state;
                    first = false;
                }
                else if (state != result)
                {
                    return CheckState.Indeterminate;
                }
            }
            return first ? GetChecked(node) : result;
        }

        protected virtual void OnAfterCheckChanged(TreeViewEventArgs e)
        {
            if (AfterCheckChanged != null)
                AfterCheckChanged(this, e);
        }

        private static ImageList CreateStateImages()
        {
            ImageList images = new ImageList();
            images.ImageSize = new Size(16, 16);
            images.Images.Add(DrawBox(CheckBoxState.UncheckedNormal, CheckState.Unchecked));
            images.Images.Add(DrawBox(CheckBoxState.CheckedNormal, CheckState.Checked));
            images.Images.Add(DrawBox(CheckBoxState.MixedNormal, CheckState.Indeterminate));
            return images;
        }

        /// <summary>
        /// Each image is 16 by 16 with the box drawn from (2, 2). The fallback draws a 12 by 12 box
        /// there, adding a tick for Checked and a grey square for Indeterminate.
        /// </summary>
        private static Bitmap DrawBox(CheckBoxState boxState, CheckState state)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.Clear(Color.Transparent);
                try
                {
                    CheckBoxRenderer.DrawCheckBox(g, new Point(2, 2), boxState);
                }
                catch (Exception)
                {
                    // Without visual styles the box is drawn by hand.
                    Rectangle box = new Rectangle(2, 2, 12, 12);
                    g.FillRectangle(Brushes.White, box);
                    g.DrawRectangle(Pens.Gray, box);
                    if (state == CheckState.Checked)
                        g.DrawLines(Pens.Black, new[] { new Point(4, 8), new Point(7, 11), new Point(12, 4) });
                    else if (state == CheckState.Indeterminate)
                        g.FillRectangle(Brushes.DimGray, 5, 5, 7, 7);
                }
            }
            return bmp;
        }
    }
}
