#region

using System;
using System.Windows.Forms;
using BriveVik.Common.Logging;

#endregion

namespace BriveVik.Common.Controls.TreeViews
{
    /// <summary>
    /// This class is a replacement for the TreeNode class with multi-select capability. The core functionality for multi
    /// selection and further bindings to custom events in inherited classes are in BaseMultiSelTreeView so don't bother
    /// inheriting this class and forgetting to inherit the according TreeView class.
    /// </summary>
    public abstract class BaseMultiSelTreeNode : TreeNode
    {
        private int m_nParentPos = -1;
        private TreeNode m_tnCachedParent;
        private TreeView m_tnCachedTreeView;
        public Guid Guid = Guid.NewGuid();

        protected internal bool m_bTreeviewChangedCalled;
        private bool m_bFocused;
        private bool m_bShouldBeVisible = true;

        public abstract bool Enabled { get; set; }
        public abstract bool Selected { get; set; }

        public abstract void Draw(DrawTreeNodeEventArgs e);

        #region Constructors

        public BaseMultiSelTreeNode()
        {
        }

        public BaseMultiSelTreeNode(string s)
            : base(s)
        {
        }

        public BaseMultiSelTreeNode(string s, int i, int j)
            : base(s, i, j)
        {
        }

        #endregion

        /// <summary>
        /// Shows whether this node will allow changing the nodetext by setting the text to this property. Setting this to false will
        /// prevent the node's text to change.
        /// </summary>
        public virtual bool AllowLabelEdit => true;

        protected internal virtual void OnTextEdited(string newText)
        {
        }

        /// <summary>
        /// This function is called by the TreeView when a node has been dragged to this node's TreeView (even
        /// when it is the TreeView of the node itself) as well as when this node is removed from the TreeView.
        /// </summary>
        protected internal virtual void OnTreeViewChanged()
        {
            // Each time the node moves or is removed, its position is recorded again so Visible =
            // true can put it back later.
            SavePhysicalPosition();
        }

        private void SavePhysicalPosition()
        {
            // A node with neither a parent nor a tree has no position to record.
            if (Parent == null && TreeView == null)
            {
                throw new InvalidOperationException("Zustand eines unverbundenen Knotens kann nicht gespeichert werden.");
            }

            try
            {
                // position im übergeordneten Knoten merken
                m_tnCachedParent = Parent;
                m_tnCachedTreeView = TreeView;
                if (Parent != null)
                {
                    // If the node is not in the collection, IndexOf gives -1, and Visible = true
                    // will then refuse to reinsert it.
                    m_nParentPos = (Parent.Nodes).IndexOf(this);
                }
                else if (TreeView != null)
                {
                    m_nParentPos = (TreeView.Nodes).IndexOf(this);
                }
            }
            catch
            {
                // On any failure all cached state is cleared, and a later show then ends in the
                // reported error branch.
                m_tnCachedParent = null;
                m_tnCachedTreeView = null;
                m_nParentPos = -1;
            }
        }

        protected void RefreshNode()
        {
            if (TreeView == null)
            {
                return;
            }

            TreeView.Invalidate(Bounds);
        }

        /// <summary>
        /// This property will not be used by this control since it is not possible to be sure whether this node is selected while the
        /// focus lies on another control or not (for example on another TreeView). This property if meant for being used by custom TreeView
        /// classes that suppot multi selection and add a function to get informed when the control loses focus.
        /// </summary>
        public bool Focused
        {
            get { return m_bFocused; }
            set
            {
                // A repaint happens only when the value actually changes.
                if (m_bFocused == value)
                {
                    return;
                }

                m_bFocused = value;
                RefreshNode();
            }
        }

        public virtual bool Visible
        {
            // Visible reflects whether the node is currently attached to a tree, not the last
            // value that was set.
            get { return TreeView != null; }
            set
            {
                // die .HandleCreated property kann für ein Control true zurückliefern, obwohl das Control noch
                // nicht shown ist und somit noch kein Handle erstellt wurde, deswegen .IsHandleCreated Prüfen
                if (TreeView != null)
                {
                    // While the tree is being disposed or has no handle yet, the setter is ignored
                    // and the stored state stays the same.
                    if (TreeView.Disposing || TreeView.IsDisposed || !TreeView.IsHandleCreated)
                    {
                        return;
                    }
                }

                // The comparison uses the last value that was set, not the attachment state, so
                // hiding twice does not save the position again.
                if (m_bShouldBeVisible == value)
                {
                    return;
                }

                m_bShouldBeVisible = value;
                if (!value)
                {
                    // The position has to be saved before Remove(), because Parent and TreeView
                    // are no longer available afterwards.
                    SavePhysicalPosition();
                    Remove();
                }
                else
                {
                    // A cached parent node wins over the cached tree; the same index is reused, so
                    // if siblings have changed since then the node may come back at a different
                    // place.
                    if (m_tnCachedParent != null && m_nParentPos != -1)
                    {
                        (m_tnCachedParent.Nodes).Insert(m_nParentPos, this);
                    }
                    else if (m_tnCachedTreeView != null && m_nParentPos != -1)
                    {
                        (m_tnCachedTreeView.Nodes).Insert(m_nParentPos, this);
                    }
                    else
                    {
                        try
                        {
                            // The exception is thrown only so that it reaches the reporting path
                            // with a stack trace; the caller never sees it.
                            throw new InvalidOperationException(string.Format(
                                "Versuch, einen unverbundenen Knoten auf sichtbar zu setzen.\n" +
                                "Gespeicherter übergeordneter Knoten: {0}, Gespeicherter Treeview: {1}, Gespeicherte Position: {2}",
                                m_tnCachedParent == null ? "(null)" : m_tnCachedParent.Text,
                                m_tnCachedTreeView == null ? "(null)" : m_tnCachedTreeView.Name,
                                m_nParentPos));
                        }
                        catch (Exception ex)
                        {
                            TraceHelper.TraceAndReportError(ex, true, true);
                        }
                    }
                }
            }
        }
    }
}
