/*
 * Groups styles by the part of their name before the first underscore and shows a group node only
 * when the group has more than one member; a single-member group appears as a plain top-level node
 * under the style's full name. Group nodes are created through FindOrAddNode only when a member
 * passes, so a group whose members all fail the filter leaves no empty node.
 */
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    public class MaputnikWay : TreeFillBase
    {
        public MaputnikWay(System.Windows.Forms.TreeView treeView, string filter, IEnumerable<ILayerEditor> styles) : base(treeView, filter, styles)
        {
            var st = _styles.GroupBy(GroupBySplitter);

            foreach (var group in st)
            {
                if (group.Count() == 1)
                {
                    var name = group.First().Name;
                    if (name.PassesFilter(_filters,_inverse))
                    {
                        _treeView.Nodes.Add(name, name).ShortenTextAndSetToolTip();
                    }
                }
                else
                {
                    foreach (var style in group)
                    {
                        var name = style.Name;
                        // A layer is shown when its name passes the filter, or, for a non-inverted
                        // filter, when the group key passes it.
                        if (name.PassesFilter(_filters, _inverse) || (!_inverse && group.Key.PassesFilter(_filters, _inverse)))
                        {
                            var node = new System.Windows.Forms.TreeNode(name);
                            var nodeRoot = _treeView.Nodes.FindOrAddNode(group.Key);
                            nodeRoot.Nodes.Add(node);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the text before the first underscore, or the whole name if it has none; road_minor
        /// and road_major share key road, and a style named road also joins that group and becomes
        /// a child of the road node.
        /// </summary>
        private static string GroupBySplitter(ILayerEditor style)
        {
            var parts = style.Name.Split('_');
            return parts.First();
        }

    }
}
