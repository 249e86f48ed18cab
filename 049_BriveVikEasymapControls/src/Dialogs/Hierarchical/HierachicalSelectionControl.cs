/*
 * Lets the user pick a map from an object navigator, then one of its layers, and shows that
 * layer's hierarchy as a tree of tri-state checkboxes whose checked leaf keys are read back
 * through SelectedKeys. Data flows in one chain: setting ObjectNavigator or PreselectedLayer
 * refills the map combo, a map selection refills the layer combo, and a layer selection loads the
 * layer's hierarchy roots and builds the tree. The host can filter layers through ShowLayer and
 * pre-check leaves through ShouldSelectItem. User edits set Modified and raise PropertyChanged.
 * Between BeginInit and EndInit, tree building is held back and replayed when the init count
 * returns to zero.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Hierarchy;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using BriveVik.WindowlessComponents.Special.Predefined;

using System;
using System.Collections.Generic;

namespace BriveVik.Easymap.Controls.Dialogs.Hierarchical
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using BriveVik.Common.Controls;
    using BriveVik.Common.Controls.TreeViews;
    using BriveVik.Maps.Providers;
    using BriveVik.Maps.Providers.BasicImplementations;
    using BriveVik.WindowlessComponents.Special.Predefined;
    using BriveVik.WindowlessComponents.Special.Predefined.Comparer;

    public partial class HierachicalSelectionControl : UserControl, IMinimumSizeEx, INotifyPropertyChanged, ISupportInitialize
    {
        /// <summary>
        /// The hierarchy-switch button starts hidden; cbEbenen_SelectedIndexChanged shows it only
        /// once a layer offers at least two roots.
        /// </summary>
        public HierachicalSelectionControl()
        {
            this.InitializeComponent();
            this.treeView1.AfterCheckChanged += this.TreeView1_AfterCheckChanged;
            this.toolStripButtonHierarchieWaehlen.Visible = false;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
        }

        /// <summary>
        /// With AutoSize the size comes from the children, so that nothing has to scroll. Otherwise
        /// a base of 560 by 380 is handed to CalcPreferredSizeFixed together with the proposed
        /// size.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (this.AutoSize)
            {
                return ((IMinimumSizeEx)this).GetScrollFreeMinimumSize();
            }

            return this.CalcPreferredSizeFixed(
                560,
                380,
                proposedSize
            );
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            Size size = this.CalcScrollFreeMinimumSizeFromChilds();
            return size;
        }

        [DefaultValue(default(IObjectNavigator))]
        public IObjectNavigator ObjectNavigator
        {
            get
            {
                return this.m_objectNavigator;
            }

            set
            {
                // Assigning the same instance again does nothing: there is no refill and no
                // PropertyChanged.
                if (this.m_objectNavigator == value)
                {
                    return;
                }

                this.m_objectNavigator = value;
                this.FillComboKarten();
                this.RaisePropertyChangedEventHandler(nameof(this.ObjectNavigator));
            }
        }

        [DefaultValue(default(WindowlessComponent))]
        public WindowlessComponent PreselectedLayer
        {
            get
            {
                return this.m_preselectedLayer;
            }

            // Unlike ObjectNavigator, this setter raises PropertyChanged before the map combo is
            // refilled.
            set
            {
                if (this.m_preselectedLayer == value)
                {
                    return;
                }

                this.m_preselectedLayer = value;
                this.RaisePropertyChangedEventHandler(nameof(this.PreselectedLayer));
                this.FillComboKarten();
            }
        }

        /// <summary>
        /// There is no backing field: the value is the map combo's Enabled flag, so the user can
        /// still change the layer while the map is fixed.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowChangeKarte
        {
            get
            {
                return this.cbKarten.Enabled;
            }

            set
            {
                this.cbKarten.Enabled = value;
            }
        }

        /// <summary>
        /// The row with the map and layer choice, for pages that fix both and hide it.
        /// </summary>
        internal Control LayerSelectionPanel
        {
            get { return this.tableLayoutPanel1; }
        }

        internal TriStateTreeView TreeView
        {
            get { return this.treeView1; }
        }

        /// <summary>
        /// Does nothing until a navigator is set. Each non-null GeographicArea is added to the
        /// list. The map that contains the preselected layer is selected; if several contain it,
        /// the last one wins, because each match overwrites the index. Without a match the first
        /// map is chosen. Every change of SelectedIndex runs cbKarten_SelectedIndexChanged, which
        /// refills the layer combo.
        /// </summary>
        protected internal void FillComboKarten()
        {
            if (this.m_objectNavigator == null)
            {
                return;
            }

            var children = this.m_objectNavigator.FindTypedObject(typeof(GeographicArea), false);
            this.cbKarten.Items.Clear();
            // The foreach casts each found object to GeographicArea. A null entry is skipped by
            // the check below.
            foreach (GeographicArea ga in children)
            {
                if (ga != null)
                {
                    int nI = this.cbKarten.Items.Add(ga);
                    if (this.m_preselectedLayer != null && this.m_preselectedLayer.IsChildOf(ga))
                    {
                        this.cbKarten.SelectedIndex = nI;
                    }
                }
            }

            if (this.cbKarten.SelectedIndex < 0 && this.cbKarten.Items.Count > 0)
            {
                this.cbKarten.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Choosing a map rebuilds the layer list, and through it the tree, and counts as a user
        /// change.
        /// </summary>
        private void cbKarten_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.FillComboEbenen();
            this.Modified = true;
        }

        /// <summary>
        /// Layers go through AskShowLayer before they are listed. A layer is then chosen in three
        /// stages: first the preselected instance itself; then, failing that, the last entry that
        /// GeographicLayerPhysicalComparer counts as equal to it, which matters when the
        /// preselection is a different object for the same layer; and finally the first entry.
        /// </summary>
        private void FillComboEbenen()
        {
            this.cbEbenen.Items.Clear();

            var ga = this.cbKarten.SelectedItem as GeographicArea;
            if (ga == null)
            {
                return;
            }

            var comp = ga.FindByType(typeof(IVirtualChildProvidingLayer), false);
            foreach (IVirtualChildProvidingLayer glay in comp)
            {
                if (this.AskShowLayer(glay))
                {
                    int j = this.cbEbenen.Items.Add(glay);
                    if (this.m_preselectedLayer != null && this.m_preselectedLayer == glay)
                    {
                        this.cbEbenen.SelectedIndex = j;
                    }
                }
            }

            // This stage runs only when a preselection exists but no entry is that exact instance.
            // The loop has no break, so with several equal entries the highest index stays
            // selected.
            if (this.cbEbenen.SelectedIndex < 0 && this.cbEbenen.Items.Count > 0 && this.m_preselectedLayer != null)
            {
                for (int i = 0; i < this.cbEbenen.Items.Count; i++)
                {
                    if (GeographicLayerPhysicalComparer.Instance.Equals(this.cbEbenen.Items[i] as GeographicLayer, this.m_preselectedLayer as GeographicLayer))
                    {
                        this.cbEbenen.SelectedIndex = i;
                    }
                }
            }

            if (this.cbEbenen.SelectedIndex < 0 && this.cbEbenen.Items.Count > 0)
            {
                this.cbEbenen.SelectedIndex = 0;
            }

            // Clearing the list raises no selection change, so an empty list drops the previous
            // layer and its tree here.
            if (this.cbEbenen.Items.Count == 0)
            {
                this.cbEbenen_SelectedIndexChanged(this.cbEbenen, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Keeps the current layer, the hierarchy source and the tree in step with the layer combo.
        /// Without a layer, all three are reset and any deferred fill is dropped. SelectedLayer is
        /// announced only if a layer had been set before, so a repeated empty refill stays silent.
        /// </summary>
        private void cbEbenen_SelectedIndexChanged(object sender, EventArgs e)
        {
            var oldLayer = this.m_currentLayer;
            this.m_currentLayer = this.cbEbenen.SelectedItem as IVirtualChildProvidingLayer;
            if (this.m_currentLayer == null)
            {
                this.m_hierarchySupport = null;
                this.PendingFillAction = null;
                this.treeView1.Nodes.Clear();
                if (oldLayer is not null)
                {
                    this.RaisePropertyChangedEventHandler("SelectedLayer");
                }

                return;
            }

            // Any listed layer must also implement IHierarchySupport, or selecting it throws.
            this.m_hierarchySupport = this.m_currentLayer as IHierarchySupport;
            if (this.m_hierarchySupport == null)
            {
                throw new NotSupportedException();
            }

            var roots = this.m_hierarchySupport.GetRoots();

            // A geographic layer with no defined hierarchy falls back to a flat hierarchy built
            // from its logical layer, so its elements can still be checked.
            if (roots.Count == 0 && this.m_currentLayer is GeographicLayer geolayer)
            {
                var flat = new FlatHierarchySupport((IGeographicStructure)geolayer.LogicalLayer);
                roots = flat.GetRoots();
            }

            // The maximum index is the root count minus one, so 3 roots give a maximum of 2. The
            // button is shown only for two or more roots, because with one root there is nothing
            // to cycle through.
            this.m_nMaxCurrentHierarchyIndex = roots.Count - 1;
            this.toolStripButtonHierarchieWaehlen.Visible = this.m_nMaxCurrentHierarchyIndex > 0;
            // If there are no roots even after the fallback, the method returns here, so the tree,
            // Modified and the SelectedLayer notification stay as they are.
            if (roots.Count == 0)
            {
                return;
            }

            // The hierarchy index carries over from the previous layer and is bounded by 0 and the
            // new maximum. For example, index 2 meets a layer with two roots, whose maximum is 1.
            this.m_nCurrentHierarchyIndex = this.m_nCurrentHierarchyIndex.ForceInto(0, this.m_nMaxCurrentHierarchyIndex);
            var myroot = roots[this.m_nCurrentHierarchyIndex];
            this.FillTree(myroot);
            this.Modified = true;

            if (this.m_currentLayer != oldLayer)
            {
                this.RaisePropertyChangedEventHandler("SelectedLayer");
            }
        }

        public IVirtualChildProvidingLayer SelectedLayer
        {
            get
            {
                return this.m_currentLayer;
            }
        }

        /// <summary>
        /// Clears first, so the old tree disappears even when building is deferred. During
        /// initialization only a closure is stored, and each later call replaces it, so only the
        /// last requested root gets built. After the build, only the top-level nodes are expanded.
        /// </summary>
        private void FillTree(HierarchicalNode hnCurrentRoot)
        {
            this.treeView1.Nodes.Clear();

            if (this.Initializing)
            {
                this.PendingFillAction = () => this.FillTree(hnCurrentRoot);
                return;
            }

            using (new PleaseWait(this))
            {
                try
                {
                    this.treeView1.BeginUpdate();
                    this.FillTree(hnCurrentRoot, this.treeView1.Nodes);
                }
                finally
                {
                    this.treeView1.EndUpdate();
                }
            }

            foreach (TreeNode tn in this.treeView1.Nodes)
            {
                tn.Expand();
            }
        }

        /// <summary>
        /// Builds one tree node per hierarchy node, recursively. The display text is "Key Name"
        /// when DisplayKey is set, so key 12 with name Nord gives "12 Nord". The key goes into Tag,
        /// where SelectedKeys and WalkNode read it.
        /// </summary>
        private void FillTree(HierarchicalNode hn, TreeNodeCollection tns)
        {
            string dn = hn.DisplayKey ? $"{hn.Key} {hn.Name}" : hn.Name;

            if (dn != null)
                dn = dn.RemoveNewlinesSpecial();
            var tn = new DefaultMultiSelTreeNode(dn);
            tn.Tag = hn.Key;
            tns.Add(tn);
            foreach (HierarchicalNode thn in hn.Childs)
            {
                this.FillTree(thn, tn.Nodes);
            }

            // Only leaves get an explicit check state, taken from ShouldSelectItem. It is set
            // after the node and its subtree have been added to the tree.
            if (hn.Childs.Count == 0)
            {
                var select = this.AskSelectItem(this.m_currentLayer, hn.Key);
                this.treeView1.SetChecked(tn, select ? CheckState.Checked : CheckState.Unchecked);
            }
        }

        /// <summary>
        /// Sets every node in the given collections and in all their descendants to the same state,
        /// at every depth.
        /// </summary>
        protected void CheckAllChilds(TreeNodeCollection tns, bool b)
        {
            foreach (TreeNode tn in tns)
            {
                this.treeView1.SetChecked(tn, b ? CheckState.Checked : CheckState.Unchecked);
                this.CheckAllChilds(tn.Nodes, b);
            }
        }

        /// <summary>
        /// Derives a parent's state from its direct children and then repeats this for each
        /// ancestor up to the root. With children checked, unchecked: the first child makes the
        /// parent Checked, the second differs, so the parent becomes Indeterminate and the loop
        /// stops. A node with no children keeps its state, but its ancestors are still updated.
        /// </summary>
        protected void SetNodeStateFromChilds(TreeNode tn)
        {
            if (tn == null)
            {
                return;
            }

            TreeNode tnLast = null;
            foreach (TreeNode tna in tn.Nodes)
            {
                if (tnLast != null && tnLast.Checked != tna.Checked)
                {
                    this.treeView1.SetChecked(tn, CheckState.Indeterminate);
                    break;
                }
                if (tna.Checked)
                {
                    this.treeView1.SetChecked(tn, CheckState.Checked);
                }
                else
                {
                    this.treeView1.SetChecked(tn, CheckState.Unchecked);
                }

                tnLast = tna;
            }

            this.SetNodeStateFromChilds(tn.Parent);
        }

        private void TreeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            this.Modified = true;
        }

        private void TreeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            this.Modified = true;
        }

        private void TreeView1_AfterCheckChanged(object sender, TreeViewEventArgs e)
        {
            this.Modified = true;
        }

        /// <summary>
        /// Collapsing or expanding changes how tall the tree's content is, so an auto-sized control
        /// tells its parent to lay out again.
        /// </summary>
        private void TreeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if (this.AutoSize)
            {
                this.NotifyPreferredSizeChanged();
            }
        }

        private void TreeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            if (this.AutoSize)
            {
                this.NotifyPreferredSizeChanged();
            }
        }

        /// <summary>
        /// Collapses everything, then reopens the top level, which restores the view FillTree
        /// leaves after a build. BeginUpdate stops the tree from drawing the steps in between.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            this.treeView1.BeginUpdate();
            this.treeView1.CollapseAll();
            foreach (TreeNode tn in this.treeView1.Nodes)
            {
                tn.Expand();
            }
            this.treeView1.EndUpdate();
        }

        private void toolStripButton2_Click(object sender, EventArgs e)
        {
            this.treeView1.ExpandAll();
        }

        private static bool IsLeaf(TreeNode tn)
        {
            return tn.Nodes.Count == 0;
        }

        /// <summary>
        /// Depth first and lazy: only checked leaves yield their Tag. The state of an inner node is
        /// never read, so a branch counts only through its leaves.
        /// </summary>
        private IEnumerable<object> InternalGetSelectedKeys(TreeNode tn)
        {
            if (IsLeaf(tn))
            {
                var chk = this.treeView1.GetChecked(tn);
                var dataKey = tn.Tag;
                if (chk == CheckState.Checked)
                {
                    yield return dataKey;
                }
            }
            else
            {
                foreach (TreeNode tnl in tn.Nodes)
                {
                    foreach (var t in this.InternalGetSelectedKeys(tnl))
                    {
                        yield return t;
                    }
                }
            }
        }

        /// <summary>
        /// Runs lazily over the tree at enumeration time, so if the tree is rebuilt before
        /// enumeration, the new check states are read.
        /// </summary>
        public IEnumerable<object> SelectedKeys
        {
            get
            {
                foreach (TreeNode tn in this.treeView1.Nodes)
                {
                    foreach (var t in this.InternalGetSelectedKeys(tn))
                    {
                        yield return t;
                    }
                }
            }
        }

        /// <summary>
        /// Only for geographic layers: every element key of the logical layer is offered in an edit
        /// list. After OK, every leaf under the first top-level node is set to Checked if its key
        /// is in the returned set, and to Unchecked otherwise.
        /// </summary>
        private void toolStripButton3_Click(object sender, EventArgs e)
        {
            if (this.SelectedLayer is GeographicLayer)
            {
                using var dlg = new DlgHierarchicalEditList();
                var layer = this.SelectedLayer as GeographicLayer;
                dlg.PageHierarchicalEditList.Elements = ((IGeographicStructure)layer.LogicalLayer).Elements.Cast<ILayerElement>().Select(lel => lel.Key);
                if (DialogResult.OK == dlg.ShowDialog())
                {
                    var hash = new HashSet<object>(dlg.PageHierarchicalEditList.Result);
                    this.treeView1.BeginUpdate();
                    try
                    {
                        this.WalkNode(this.treeView1.Nodes[0], hash);
                    }
                    finally
                    {
                        this.treeView1.EndUpdate();
                    }
                }
            }
            else
            {
                MessageBox.Show(
                    this,
                    Properties.Resources.DieseFunktionIstNurFuerKartenebenenErlaubt,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
        }

        /// <summary>
        /// Only leaves are set; inner nodes are passed through to reach them. Keys are matched by
        /// the HashSet's equality on the Tag objects.
        /// </summary>
        private void WalkNode(TreeNode n, HashSet<object> hash)
        {
            if (n.Nodes.Count == 0)
            {
                this.treeView1.SetChecked(n, hash.Contains(n.Tag) ? CheckState.Checked : CheckState.Unchecked);
                return;
            }

            foreach (TreeNode tn in n.Nodes)
            {
                this.WalkNode(tn, hash);
            }
        }

        /// <summary>
        /// Cycles through the roots. With 3 roots the maximum is 2, so index 2 becomes 3 % 3 = 0
        /// and the first root is shown again. Switching does not set Modified.
        /// </summary>
        private void toolStripButtonHierarchieWaehlen_Click(object sender, EventArgs e)
        {
            if (this.m_hierarchySupport == null)
            {
                return;
            }

            var roots = this.m_hierarchySupport.GetRoots();
            if (roots.Count == 0 || this.m_nMaxCurrentHierarchyIndex <= 0)
            {
                return;
            }

            this.m_nCurrentHierarchyIndex++;
            this.m_nCurrentHierarchyIndex %= this.m_nMaxCurrentHierarchyIndex + 1;
            var myroot = roots[this.m_nCurrentHierarchyIndex];
            this.FillTree(myroot);
        }

        /// <summary>
        /// Only the control itself sets this to true, and it is cleared only through ResetModified.
        /// PropertyChanged is raised only when the value actually changes.
        /// </summary>
        [DefaultValue(false)]
        public bool Modified
        {
            get => this._bModified;
            private set
            {
                if (value == this._bModified)
                {
                    return;
                }

                this._bModified = value;
                this.RaisePropertyChangedEventHandler(nameof(this.Modified));
            }
        }

        public void ResetModified()
        {
            this.Modified = false;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChangedEventHandler(string propertyName)
        {
            var handler = this.PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event ShowLayerEventHandler ShowLayer;

        /// <summary>
        /// With no subscriber every layer is listed. With several subscribers they all share one
        /// args object, and the value left in it at the end decides.
        /// </summary>
        private bool AskShowLayer(IVirtualChildProvidingLayer layer)
        {
            var handler = this.ShowLayer;
            if (handler == null)
            {
                return true;
            }

            var ea = new ShowLayerEventArgs(layer);
            handler(this, ea);
            return ea.ShowLayer;
        }

        public event ShouldSelectItemEventHandler ShouldSelectItem;

        /// <summary>
        /// With no subscriber every leaf starts unchecked. With several subscribers the value left
        /// in the shared args decides.
        /// </summary>
        private bool AskSelectItem(IVirtualChildProvidingLayer layer, object item)
        {
            var handler = this.ShouldSelectItem;
            if (handler == null)
            {
                return false;
            }

            var ea = new ShouldSelectItemEventArgs(layer, item);
            handler(this, ea);
            return ea.Select;
        }

        private IObjectNavigator m_objectNavigator;
        private WindowlessComponent m_preselectedLayer;
        private IHierarchySupport m_hierarchySupport;
        /// <summary>
        /// Not reset when the layer changes, so a second or third hierarchy carries over to the
        /// next layer, within that layer's bounds.
        /// </summary>
        private int m_nCurrentHierarchyIndex;
        private int m_nMaxCurrentHierarchyIndex;
        private IVirtualChildProvidingLayer m_currentLayer;
        private bool _bModified;
        /// <summary>
        /// A counter rather than a flag, so nested BeginInit/EndInit pairs defer work until the
        /// outermost EndInit.
        /// </summary>
        private int _initializing;

        /// <summary>
        /// Holds the last FillTree that was requested during initialization. It is cleared when no
        /// layer is selected.
        /// </summary>
        private Action PendingFillAction { get; set; }

        public bool Initializing
        {
            get { return this._initializing > 0; }
        }

        public void BeginInit()
        {
            this._initializing++;
        }

        /// <summary>
        /// Runs the deferred fill once the counter reaches zero. The action stays stored after it
        /// runs, so each later return to zero runs it again.
        /// </summary>
        public void EndInit()
        {
            this._initializing--;
            if (!this.Initializing)
            {
                PendingFillAction?.Invoke();
            }
        }
    }
}
