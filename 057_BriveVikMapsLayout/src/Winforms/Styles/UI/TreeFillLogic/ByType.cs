/*
 * Builds group nodes for texts, areas and lines, named by localized resource strings, and
 * FillByFilter places the matching styles under them; a style that matches several predicates
 * appears in each group. The returned handlers are registered so Dispose detaches them.
 */
using System.Collections.Generic;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    public class ByType : TreeFillBase
    {
        public ByType(System.Windows.Forms.TreeView treeView, string filters, IEnumerable<ILayerEditor> styles) : base(treeView, filters, styles)
        {
            RemoveHandlersOnDispose(_styles.FillByFilter(s=>s.HasText, _filters, _treeView, _treeView.Nodes, TreeLogic.Texts, _inverse,false,StyleTypes.All));
            RemoveHandlersOnDispose(_styles.FillByFilter(s => s.IsArea, _filters, _treeView, _treeView.Nodes, TreeLogic.Areas, _inverse, false, StyleTypes.All));
            RemoveHandlersOnDispose(_styles.FillByFilter(s => s.IsLine, _filters, _treeView, _treeView.Nodes, TreeLogic.Lines, _inverse, false, StyleTypes.All));
        }
    }
}
