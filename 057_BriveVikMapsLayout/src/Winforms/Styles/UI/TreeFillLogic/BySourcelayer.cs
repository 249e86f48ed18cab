/*
 * Fills the tree with one node per source layer, each holding the styles whose source layer or
 * name passes the parsed filter.
 */
using System.Collections.Generic;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    public class BySourcelayer : TreeFillBase
    {
        public BySourcelayer(System.Windows.Forms.TreeView treeView, string filter, IEnumerable<ILayerEditor> styles) : base(treeView, filter, styles)
        {
            _treeView.Nodes.FillBySourceLayer(_styles, _filters, _inverse);
        }
    }
}
