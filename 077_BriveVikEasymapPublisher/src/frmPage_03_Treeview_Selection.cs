/*
 * A dialog for choosing, in a checkable tree, which model nodes should receive the value of one
 * settings-grid property. On load it builds the tree from the source tree view through
 * SurrogateSettings.CreateTreeViewNodes, opens the path to the model selected in the source tree,
 * and then passes the tree to DeleteTreeViewNodes. The filter combo rebuilds the tree the same
 * way, limited to one model type. Apply hands the checked tree and the values to
 * ApplyChangesOnTreeNodes, then closes. Load does nothing beyond theming when GridItemSource is
 * null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Easymap.Publisher.Model;

namespace BriveVik.Easymap.Publisher
{
    public partial class frmPage_03_Treeview_Selection : Form
    {
        /// <summary>
        /// True only while Load refills the filter combo. Setting SelectedItem there raises
        /// SelectedIndexChanged, and this flag makes that handler return instead of rebuilding the
        /// tree before Load has built it.
        /// </summary>
        private bool init;

        public frmPage_03_Treeview_Selection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the same factor on to trSelection's ScaleControl(factor), so the tree is scaled
        /// along with the form.
        /// </summary>
        protected override void ScaleControl(System.Drawing.SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            trSelection.ScaleControl(factor);
        }

        /// <summary>
        /// Gets or sets the <see cref="BriveVik.Common.Controls.PropertyEditors.TypeDescriptorSettingsGridItem"/> item that holds a selection, form the SettingsGrid.
        /// </summary>
        public TypeDescriptorSettingsGridItem GridItemSource { get; set; }

        /// <summary>
        /// Gets or sets the source <c>TreeView</c> model.
        /// </summary>
        public TreeView trModelSource { get; set; }

        /// <summary>
        /// Gets the <c>TreeView</c> that holds the selection.
        /// </summary>
        public TreeView trModelSelection
        {
            // Returns the designer-created trSelection itself, so callers read the same nodes the
            // user checked.
            get { return trSelection; }
        }

        /// <summary>
        /// Gets or sets the current easyView instance that is controlled and initialized.
        /// </summary>
        public Management CurrentEVAccess { get; set; }

        private void frmPage_03_Treeview_Selection_Load(object sender, EventArgs e)
        {
            BriveVik.Theming.Winforms.AmbientColorTheming.ApplyColorScheme(this, BriveVik.Theming.Winforms.ApplyColorSchemeArgs.UnthemedDialogDefault(this));

            // Without a grid item there is no property name to build the tree for, so the tree
            // stays empty.
            if (this.GridItemSource == null)
            {
                return;
            }

            this.init = true;

            // The designer's resource items are replaced with the Resources strings that
            // cbFilterType_SelectedIndexChanged compares against. The combo is Sorted, so the
            // default is chosen by text, not by index.
            this.cbFilterType.Items.Clear();
            this.cbFilterType.Items.Add(Resources.FilterTypeSelectionAll);
            this.cbFilterType.Items.Add(Resources.FilterTypeSelectionLayer);
            this.cbFilterType.Items.Add(Resources.FilterTypeSelectionLegend);
            this.cbFilterType.Items.Add(Resources.FilterTypeSelectionMap);
            this.cbFilterType.SelectedItem = Resources.FilterTypeSelectionAll;

            // The resource caption is used as a format string, with the property's display name
            // filling its placeholder.
            this.Text = string.Format(this.Text, this.GridItemSource.PropertyDescriptor.DisplayName);
            // The filter type is null here, which gives the same unfiltered tree as the "All"
            // entry.
            CurrentEVAccess.SurrogateSettings.CreateTreeViewNodes(this.trModelSource.Nodes, this.trModelSelection, this.GridItemSource.PropertyDescriptor.Name, null, this.trModelSource.SelectedNode.Tag, null);
            // If the selected Tag is not an ICaption, the "as" yields null, and no node matches,
            // so nothing is expanded.
            this.ExpandParentNode(this.trModelSelection.Nodes, this.trModelSource.SelectedNode.Tag as BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.ICaption);

            // Runs after the expansion, in the same order the filter handler uses.
            CurrentEVAccess.SurrogateSettings.DeleteTreeViewNodes(this.trModelSelection.Nodes);
            this.init = false;
        }

        /// <summary>
        /// Recursive function that searches the specified model tree, for the passed <paramref name="source"/> 
        /// item with the the caption highlighting. The found model recursively expands all parents nodes.
        /// </summary>
        /// <param name="nodes">The source model node that should be searched.</param>
        /// <param name="source">The source model, with the caption that should be found.</param>
        private void ExpandParentNode(TreeNodeCollection nodes, BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.ICaption source)
        {
            // Depth-first search. A match ends the scan of the current collection, but the calling
            // level goes on with its own remaining siblings. So matches in separate branches can
            // each be expanded.
            foreach (TreeNode item in nodes)
            {
                if (item.Tag != null)
                {
                    string caption = string.Empty;
                    // The caption comes from ICaption.Name or from a string Tag. Any other Tag
                    // gives an empty caption, which never equals a null source name.
                    if (item.Tag is BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.ICaption)
                    {
                        caption = ((BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.ICaption)item.Tag).Name;
                    }
                    else if (item.Tag is string)
                    {
                        caption = (string)item.Tag;
                    }

                    // The comparison ignores case, so "Roads" and "ROADS" match.
                    if (string.Equals(caption, source?.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The delegate is declared as null first, so the lambda can call itself
                        // through the variable.
                        Action<TreeNode> expandParent = null;
                        expandParent = new Action<TreeNode>((n) =>
                        {
                            if (n != null)
                            {
                                // Only nodes with children are expanded. The walk then moves up
                                // through Parent until it reaches null at the root, opening every
                                // ancestor of the match.
                                if (n.Nodes.Count > 0)
                                {
                                    n.Expand();
                                }

                                expandParent(n.Parent);
                            }
                            return;
                        });

                        expandParent(item);
                        return;
                    }
                }

                // Children are searched even when this node's Tag is null.
                this.ExpandParentNode(item.Nodes, source);
            }
        }

        private void btnCheckAll_Click(object sender, EventArgs e)
        {
            // Passes true, checking the nodes through SurrogateSettings.
            CurrentEVAccess.SurrogateSettings.SetCheckStateOnTreeNodes(this.trSelection.Nodes, true);
        }

        private void btnUncheckAll_Click(object sender, EventArgs e)
        {
            // Passes false, unchecking them through the same call.
            CurrentEVAccess.SurrogateSettings.SetCheckStateOnTreeNodes(this.trSelection.Nodes, false);
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // The property name decides which values are applied.
            var propertyName = GridItemSource.PropertyDescriptor.Name;

            // For EditTableColumns, the grid value is not used. The four column lists of the
            // selected LayerModel are each applied under their own property name. If the selected
            // Tag is not a LayerModel, nothing is applied, but the dialog still closes.
            if (string.Equals("EditTableColumns", propertyName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (this.trModelSource.SelectedNode.Tag != null && this.trModelSource.SelectedNode.Tag is BriveVik.Easymap.Publisher.Model.Treeview.Layer.LayerModel)
                {
                    List<string> orderList = ((BriveVik.Easymap.Publisher.Model.Treeview.Layer.LayerModel)this.trModelSource.SelectedNode.Tag).ColumnsOrder;
                    CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(this.trSelection.Nodes, "ColumnsOrder", orderList);

                    List<BriveVik.Easymap.Publisher.Model.Treeview.DataColumns.DataColumnModel> searchList = ((BriveVik.Easymap.Publisher.Model.Treeview.Layer.LayerModel)this.trModelSource.SelectedNode.Tag).ColumnsSearch;
                    CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(this.trSelection.Nodes, "ColumnsSearch", searchList);

                    List<BriveVik.Easymap.Publisher.Model.Treeview.DataColumns.DataColumnModel> filterList = ((BriveVik.Easymap.Publisher.Model.Treeview.Layer.LayerModel)this.trModelSource.SelectedNode.Tag).ColumnsFilter;
                    CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(this.trSelection.Nodes, "ColumnsFilter", filterList);

                    List<BriveVik.Easymap.Publisher.Model.Treeview.DataColumns.DataColumnModel> dataViewList = ((BriveVik.Easymap.Publisher.Model.Treeview.Layer.LayerModel)this.trModelSource.SelectedNode.Tag).ColumnsDataView;
                    CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(this.trSelection.Nodes, "ColumnsDataView", dataViewList);
                }
            }
            else if (string.Equals("Plugins", propertyName, StringComparison.InvariantCultureIgnoreCase))
            {
                // For Plugins, the ActivatedPlugins list of the selected IPlugin model is applied
                // instead of the grid value.
                if (this.trModelSource.SelectedNode.Tag != null && this.trModelSource.SelectedNode.Tag is BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.IPlugin)
                {
                    List<BriveVik.Easymap.Publisher.Model.Treeview.PluginModel> pluginList = ((BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.IPlugin)this.trModelSource.SelectedNode.Tag).ActivatedPlugins;
                    CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(this.trSelection.Nodes, "ActivatedPlugins", pluginList);
                }
            }
            else
            {
                // Any other property takes its value from the grid item, cast to SettingsGridItem
                // to reach PropertyValue.
                CurrentEVAccess.SurrogateSettings.ApplyChangesOnTreeNodes(this.trSelection.Nodes, propertyName, ((SettingsGridItem)this.GridItemSource).PropertyValue);
            }

            // Close dialog
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The button also has DialogResult Cancel, and Close ends the dialog without applying
            // anything.
            Close();
        }

        private void btnTreeViewExpand_Click(object sender, EventArgs e)
        {
            this.trModelSelection.ExpandAll();
        }

        private void btnTreeViewCollapse_Click(object sender, EventArgs e)
        {
            this.trModelSelection.CollapseAll();
        }

        private void cbFilterType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Initializing ?
            if (this.init)
            {
                return;
            }

            // A null filter type means no filtering. Any combo text other than Layer, Legend or
            // Map, including "All", leaves it null.
            System.Type filterType = null;
            string s = this.cbFilterType.SelectedItem.ToString();
            // Set only for the Map filter. It switches the expansion below from the path search to
            // expanding the whole tree.
            bool setParentSource = false;
            BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.IModelWithChilds sourceParent = null;

            // Use the selected model as parent source when it has childs
            if (this.trModelSource.SelectedNode.Tag is BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.IModelWithChilds)
            {
                // The selected model becomes the node to expand toward only when it implements
                // IModelWithChilds. Otherwise it stays null and no path is opened.
                sourceParent = (BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.IModelWithChilds)this.trModelSource.SelectedNode.Tag;
            }

            if (string.Equals(s, Resources.FilterTypeSelectionLayer, StringComparison.InvariantCultureIgnoreCase))
            {
                filterType = typeof(BriveVik.Easymap.Publisher.Model.Treeview.Layer.LayerModel);
            }
            else if (string.Equals(s, Resources.FilterTypeSelectionLegend, StringComparison.InvariantCultureIgnoreCase))
            {
                filterType = typeof(BriveVik.Easymap.Publisher.Model.Treeview.LegendModel);
            }
            else if (string.Equals(s, Resources.FilterTypeSelectionMap, StringComparison.InvariantCultureIgnoreCase))
            {
                // Map filtering uses CurrentWbInfoModel as the parent source in place of the
                // selected model.
                filterType = typeof(BriveVik.Easymap.Publisher.Model.Treeview.ViewModel);
                sourceParent = this.CurrentEVAccess.CurrentWbInfoModel;
                setParentSource = true;
            }

            // The old nodes are cleared, so only the nodes built for the new filter remain.
            this.trModelSelection.Nodes.Clear();
            this.CurrentEVAccess.SurrogateSettings.CreateTreeViewNodes(this.trModelSource.Nodes, this.trModelSelection, this.GridItemSource.PropertyDescriptor.Name, null, this.trModelSource.SelectedNode.Tag, filterType);

            if (setParentSource)
            {
                this.trModelSelection.ExpandAll();
            }
            else
            {
                // sourceParent is passed as ICaption so its Name can be matched against node
                // captions.
                this.ExpandParentNode(this.trModelSelection.Nodes, (BriveVik.Easymap.Publisher.Model.Treeview.Interfaces.ICaption)sourceParent);
            }

            // Runs after the expansion, as in Load.
            this.CurrentEVAccess.SurrogateSettings.DeleteTreeViewNodes(this.trModelSelection.Nodes);

            // When the filter leaves no nodes, a single message node naming the filter is added.
            // Its check box is hidden, so nothing can be selected on it.
            if (this.trModelSelection.Nodes.Count == 0)
            {
                // We need to remove the chck mark, so that the user does not select something on an empty node.
                var message = string.Format(Properties.Resources.TransferNoNodesAvailable, this.cbFilterType.SelectedItem.ToString());
                var node = new TreeNode(message);
                this.trModelSelection.Nodes.Add(node);
                node.HideCheckBox();
            }
        }
    }
}
