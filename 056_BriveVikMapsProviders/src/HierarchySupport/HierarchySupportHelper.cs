using System.Collections.Generic;

namespace BriveVik.Maps.Providers.HierarchySupport
{
    /// <summary>
    /// Helpers for walking the hierarchy an <see cref="IHierarchySupport"/> provides.
    /// </summary>
    public static class HierarchySupportHelper
    {
        /// <summary>
        /// Path from a root node down to the node with the given key: path[0] is the root, the
        /// last entry is the node of the key. Empty when the key is not in the hierarchy.
        /// </summary>
        public static List<HierarchicalNode> GetPathFromRootToKey(object key, IHierarchySupport hierarchy)
        {
            List<HierarchicalNode> path = new List<HierarchicalNode>();
            if (hierarchy == null)
                return path;
            HierarchicalRootNodeCollection roots = hierarchy.GetRoots();
            if (roots == null)
                return path;
            foreach (HierarchicalNode root in roots)
            {
                if (FindPath(root, key, path))
                    return path;
            }
            path.Clear();
            return path;
        }

        private static bool FindPath(HierarchicalNode node, object key, List<HierarchicalNode> path)
        {
            if (node == null)
                return false;
            path.Add(node);
            if (Equals(node.Key, key))
                return true;
            if (node.Childs != null)
            {
                foreach (HierarchicalNode child in node.Childs)
                {
                    if (FindPath(child, key, path))
                        return true;
                }
            }
            path.RemoveAt(path.Count - 1);
            return false;
        }
    }
}
