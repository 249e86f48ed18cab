/*
 * Base for the tree fill strategies: the constructor parses the filter, copies the styles and
 * clears the tree, and subclasses fill it in their own constructors. Check changes reach style
 * visibility only after SelectFirstItem has been called, cascade to child nodes, and end in one
 * UpdateStyles call per user action. Dispose detaches the AfterCheck handler and every
 * PropertyChanged handler registered through RemoveHandlersOnDispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    public abstract class TreeFillBase : IDisposable
    {
        protected ILayerEditor[] _styles;
        protected System.Windows.Forms.TreeView _treeView;
        protected string[] _filters;
        protected readonly bool _inverse;
        /// <summary>
        /// True while the outermost AfterCheck call runs, so the nested calls raised by the cascade
        /// skip UpdateStyles.
        /// </summary>
        private bool _treeViewCheckedChangedEntered;
        /// <summary>
        /// Set while an editor's IsVisible is being written, so AfterCheck events raised meanwhile
        /// are ignored.
        /// </summary>
        private bool _avoidRecursionAfterVisibilityChanged;
        /// <summary>
        /// Nesting counter for BeginUpdate and EndUpdate; UpdateStyles does nothing while it is
        /// above zero, so the calls must be paired.
        /// </summary>
        private int _Updating;
        /// <summary>
        /// Starts true so the Checked values set while filling do not change visibility.
        /// </summary>
        private bool _doNotChangeVisibilty = true;
        private readonly List<(ILayerEditor, System.ComponentModel.PropertyChangedEventHandler)> _handlersToRemove = new List<(ILayerEditor, System.ComponentModel.PropertyChangedEventHandler)>();

        protected TreeFillBase(System.Windows.Forms.TreeView treeView, string filter, IEnumerable<ILayerEditor> styles,bool hasCheckBoxes=false)
        {
            _treeView = treeView;
            _treeView.AfterCheck -= TreeViewOnAfterCheck;
            _treeView.AfterCheck += TreeViewOnAfterCheck;


            // For example, !road gives the inverted filter road.
            if (filter.StartsWith(TreeExtensions.MarkerInverse))
            {
                _inverse = true;
                filter = filter.Substring(1);
            }

            _filters = filter.CreateFilterVariations();

            _styles = styles.ToArray();
            _treeView.Nodes.Clear();
            _treeView.CheckBoxes = hasCheckBoxes;
            _treeView.SelectedNode = null;
        }

        public void BeginUpdate()
        {
            _Updating++;
        }

        public void EndUpdate()
        {
            _Updating--;
        }

        public void SelectFirstItem()
        {
            if (_treeView == null || _treeView.Nodes.Count == 0)
                return;

            var firstLeaf = _treeView.Nodes.FindFirstLeafNodeWithoutChildren();
            if (firstLeaf != null)
            {
                _treeView.SelectedNode = firstLeaf;
                _treeView.SelectedNode.EnsureVisible();
            }

            _doNotChangeVisibilty = false;
        }

        /// <summary>
        /// Must be set before a check change reaches UpdateStyles, since it is invoked without a
        /// null check.
        /// </summary>
        public Action EnforceUpdateStyles { private get; set; }

        public void UpdateStyles()
        {
            if (_Updating>0)
            {
                return;
            }

            EnforceUpdateStyles.Invoke();
        }

        private void TreeViewOnAfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (_doNotChangeVisibilty || _avoidRecursionAfterVisibilityChanged)
            {
                return;
            }

            var clearEntered = false;
            if (!_treeViewCheckedChangedEntered)
            {
                _treeViewCheckedChangedEntered = true;
                clearEntered = true;
            }

            try
            {
                // Setting Checked on a child raises AfterCheck again, so for a group with three
                // leaves each nested call sets its own editor's visibility, and only this
                // outermost call runs UpdateStyles in its finally.
                CheckItemsRecursive(e.Node);
                if (e.Node.Tag is ILayerEditor editor)
                {
                    _avoidRecursionAfterVisibilityChanged = true;
                    try
                    {
                        editor.IsVisible = e.Node.Checked;
                    }
                    finally
                    {
                        _avoidRecursionAfterVisibilityChanged = false;
                    }
                }
            }
            finally
            {
                if (clearEntered)
                {
                    UpdateStyles();
                    _treeViewCheckedChangedEntered = false;
                }
            }

        }

        private void CheckItemsRecursive(System.Windows.Forms.TreeNode node)
        {
            foreach (System.Windows.Forms.TreeNode child in node.Nodes)
            {
                child.Checked = node.Checked; // Setze den Zustand der Kindknoten basierend auf dem Parent
                CheckItemsRecursive(child); // Rekursiver Aufruf für die Kindknoten
            }
        }


        public ILayerEditor[] SelectedObjects()
        {
            return _treeView.SelectedNode.FindStyle(_styles);
        }

        protected void RemoveHandlersOnDispose(IEnumerable<(ILayerEditor, System.ComponentModel.PropertyChangedEventHandler)> handlers)
        {
            _handlersToRemove.AddRange(handlers);
        }

        public void Dispose()
        {
            
            foreach (var handling in _handlersToRemove)
                {
                    handling.Item1.PropertyChanged -= handling.Item2;
                }

            _treeView.AfterCheck -= TreeViewOnAfterCheck;
        }
    }
}
