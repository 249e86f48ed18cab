/*
 * Lists every style matching styleTypes as a top-level node with a check box showing its
 * visibility, optionally sorted by name; the empty group name makes FillByFilter add nodes
 * straight to the root, and the handlers it returns are detached on Dispose.
 */
using System.Collections.Generic;
using BriveVik.Maps.Layout.Styles.StyleSet;
using BriveVik.Maps.Layout.Styles.UI;


namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic {
    public class Flat : TreeFillBase {
        public Flat(
            System.Windows.Forms.TreeView treeView,
            string? filters,
            IEnumerable<ILayerEditor> styles,
            bool sortAlpha,
            StyleTypes styleTypes)
            : base(treeView, filters, styles, true) {
            RemoveHandlersOnDispose(_styles.FillByFilter(
                _ => true,
                _filters,
                treeView,
                treeView.Nodes,
                string.Empty,
                _inverse,
                sortAlpha,
                styleTypes));
        }
    }
}
