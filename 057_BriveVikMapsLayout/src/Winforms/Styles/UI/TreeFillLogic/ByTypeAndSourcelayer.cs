/*
 * Builds a three-level tree: a localized group node for texts, areas or lines, then source-layer
 * nodes, then style names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Maps.Layout.Styles.UI;

namespace BriveVik.Maps.Layout.Winforms.Styles.UI.TreeFillLogic
{
    public class ByTypeAndSourcelayer : TreeFillBase
    {
        public ByTypeAndSourcelayer(System.Windows.Forms.TreeView treeView, string filter, IEnumerable<ILayerEditor> styles) : base(treeView, filter, styles)
        {
            AddTypes(s=>s.HasText,TreeLogic.Texts,_filters);
            AddTypes(s => s.IsArea, TreeLogic.Areas, _filters);
            AddTypes(s => s.IsLine, TreeLogic.Lines, _filters);
          
        }

        /// <summary>
        /// Reuses the group node when its key already exists, otherwise adds it, then fills it by
        /// source layer from only the styles matching filter; a group left without children is
        /// removed again, so empty categories do not show.
        /// </summary>
        private void AddTypes(Func<ILayerEditor,bool> filter, string nameGroup,string[] filtersText)
        {
            var nodeRoot = _treeView.Nodes.ContainsKey(nameGroup) ? _treeView.Nodes[nameGroup] : _treeView.Nodes.Add(nameGroup, nameGroup);
            nodeRoot.ShortenTextAndSetToolTip();
            nodeRoot.Nodes.FillBySourceLayer(_styles.Where(filter), filtersText, _inverse);

            if (nodeRoot.Nodes.Count == 0)
            {
                _treeView.Nodes.Remove(nodeRoot);
            }
        }
    }
}
