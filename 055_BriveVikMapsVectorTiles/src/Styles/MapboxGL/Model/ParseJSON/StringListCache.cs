/*
 * Map keyed by a sequence of strings, stored as a tree with one edge per string. Only nodes marked
 * HasValue hold a stored value, so a key that is merely a prefix of a stored key is not found.
 */
using System;
using System.Collections.Generic;

namespace BriveVik.Maps.VectorTiles.Styles.MapboxGL.Model.ParseJSON
{
    public class StringListCache<T>
    {
        private class TreeNode
        {
            /// <summary>
            /// Needed because a stored value may equal default(T). Intermediate nodes stay false.
            /// </summary>
            public bool HasValue { get; set; }
            public T Value { get; set; }
            public Dictionary<string, TreeNode> Children { get; } = new Dictionary<string, TreeNode>();
        }


        private readonly TreeNode _root = new TreeNode();


        /// <summary>
        /// Walks the key, creating any missing nodes, and overwrites an existing value. An empty
        /// key stores the value at the root.
        /// </summary>
        public T this[IEnumerable<string> key]
        {
            set
            {
                if (key == null)
                    throw new ArgumentNullException(nameof(key));
                var treeNode = _root;
                foreach (string str in key)
                {
                    if (!treeNode.Children.TryGetValue(str, out var children)){
                        children = new TreeNode();
                        treeNode.Children[str] = children;
                    }

                    treeNode = children;
                }

                treeNode.HasValue = true;
                treeNode.Value = value;
            }
        }


        /// <summary>
        /// After storing ["a","b"], looking up ["a"] fails because that node has no value, and
        /// ["c"] fails on the missing edge.
        /// </summary>
        public bool TryGetValue(IEnumerable<string> key, out T value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            var treeNode = _root;
            foreach (string str in key)
            {
                // The out argument moves the cursor to the child node.
                if (!treeNode.Children.TryGetValue(str, out treeNode))
                {
                    value = default;
                    return false;
                }
            }

            if (treeNode.HasValue)
            {
                value = treeNode.Value;
                return true;
            }

            value = default;
            return false;
        }
    }
}
