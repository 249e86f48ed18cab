/*
 * Lazily walks every node of a tree view or node collection depth first, each parent before its
 * descendants, by recursing into each node's child collection.
 */
using System.Collections.Generic;

namespace System.Windows.Forms
{
    /// <summary>
    /// Walks all nodes of a tree view, depth first, each parent before its children.
    /// </summary>
    public static class TreeViewAllNodesExtensions
    {
        public static IEnumerable<TreeNode> AllNodesRecursive(this TreeView treeView)
        {
            // A null tree view throws at the call itself, because this overload is not an
            // iterator; a null collection instead yields nothing.
            if (treeView == null)
                throw new ArgumentNullException(nameof(treeView));
            return AllNodesRecursive(treeView.Nodes);
        }

        public static IEnumerable<TreeNode> AllNodesRecursive(this TreeNodeCollection nodes)
        {
            if (nodes == null)
                yield break;
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodesRecursive(node.Nodes))
                    yield return child;
            }
        }
    }
}
