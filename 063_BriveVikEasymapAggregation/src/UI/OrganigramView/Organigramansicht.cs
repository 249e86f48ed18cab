/*
 * A user control that pairs a combo box of top-level aggregation structures with an organigram
 * tree showing the chosen one. FillCombo filters the given structures down to top-level entries
 * and refills the combo, keeping the previous selection where possible. A change in the combo sets
 * the tree's Struktur and raises TopStructureChanged. Hover, right-click and multi-selection
 * events of the tree are relayed as this control's own events, and border and count requests are
 * subscribed on the tree directly. ReadXml and WriteXml persist the tree's draw and sort options
 * ahead of the base class data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Controls.TreeViews;
using BriveVik.Common.Xml;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView
{
    public class Organigramansicht : LTComponentUserControl
    {
        #region Fields (2) 

        /// <summary>
        /// While above zero, tcbStrukturen_SelectedIndexChanged returns at once. FillCombo raises
        /// it around a programmatic reselection. It is a counter rather than a flag so nested
        /// suppressions only end when the outermost one does.
        /// </summary>
        private int m_nIgnoreSelectedIndexChanged;
        /// <summary>
        /// Text last handed to toolTip1, so a hover that yields the same content leaves the tooltip
        /// untouched.
        /// </summary>
        private string m_lastTooltip;

        #endregion Fields 

        #region Constructors (1) 
        
        public Organigramansicht()
        {
            this.InitializeComponent();
        }
        
        #endregion Constructors 
        #region Methods (8) 
        
        // Protected Methods (1) 
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            // Clearing the subscriber lists drops this control's references to outside handlers
            // once it is disposed.
            if (disposing)
            {
                this.TooltipRequested = null;
                this.ContextMenuRequested = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies KeineGeloeschten and KeineStandorte, then removes every structure that is the
        /// BaseLayer of another one in that set. Example: A has BaseLayer B and B has none, so only
        /// A is returned. Except also drops duplicates, and BaseLayers that are not
        /// AggregationStructure are ignored.
        /// </summary>
        private IEnumerable<AggregationStructure> GetTopStructures(IEnumerable<AggregationStructure> aggregationStructures)
        {
            var selBasis = aggregationStructures.KeineGeloeschten().KeineStandorte();
            var selBasisFromSelBasisInBaseLayer = selBasis.Select(ast => ast.BaseLayer).Where(bl => bl is AggregationStructure).Cast<AggregationStructure>();
            return selBasis.Except(selBasisFromSelBasisInBaseLayer);
        }
        /// <summary>
        /// Null input leaves the combo empty and returns before the checks at the end, so the tree
        /// keeps its current structure. Entries that are not AggregationStructureComponent are
        /// skipped.
        /// </summary>
        public void FillCombo(IEnumerable<AggregationStructure> aggregationStructures)
        {
            var selectedItem = this.tcbStrukturen.SelectedItem;
            this.tcbStrukturen.Items.Clear();
            if (aggregationStructures == null) return;
            this.tcbStrukturen.DisplayMember = "Caption";
            foreach (var as2 in GetTopStructures(aggregationStructures))
            {
                var aggregationStructureComponent = as2 as AggregationStructureComponent;
                if (aggregationStructureComponent != null)
                {
                    this.tcbStrukturen.Items.Add(aggregationStructureComponent);
                    // The previous item is selected again with the handler suppressed, so the tree
                    // and TopStructureChanged are not touched when the selection survives the
                    // refill.
                    if (aggregationStructureComponent == selectedItem)
                    {
                        this.m_nIgnoreSelectedIndexChanged++;
                        try { this.tcbStrukturen.SelectedItem = as2; }
                        finally { this.m_nIgnoreSelectedIndexChanged--; }
                    }
                }
            }
            // On a first fill, or when the old selection is gone, the first entry is picked. That
            // goes through the handler unsuppressed and updates the tree.
            if (this.tcbStrukturen.Items.Count > 0 && this.tcbStrukturen.SelectedIndex < 0)
                this.tcbStrukturen.SelectedIndex = 0;
            // With no structure left (the last one deleted), the tree and TopStructureChanged follow the empty combo.
            else if (this.tcbStrukturen.Items.Count == 0 && this.organigram1.Struktur != null)
                this.tcbStrukturen_SelectedIndexChanged(this.tcbStrukturen, EventArgs.Empty);
        }
        private void tcbStrukturen_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.m_nIgnoreSelectedIndexChanged > 0)
                return;
            // An empty selection or a non-component item sets the tree's Struktur to null.
            this.organigram1.Struktur = this.tcbStrukturen.SelectedItem as AggregationStructureComponent;
            if (this.TopStructureChanged != null)
                this.TopStructureChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns the element's ToString text. The layer cast does not affect the result.
        /// </summary>
        private string GetTooltipContent(ILayerElement lel)
        {
            var aggregationBaseLayer = lel.Layer as AggregationBaseLayer;
            return lel.ToString(); ;
        }
        public event EventHandler<TooltipRequestedEventArgs> TooltipRequested;
        /// <summary>
        /// Structure and Key are filled from the hovered node. A subscriber is expected to set
        /// Content.
        /// </summary>
        public class TooltipRequestedEventArgs : EventArgs
        {
            public BriveVik.Maps.Providers.IGeographicStructure Structure { get; set; }
            public object Key { get; set; }
            public string Content { get; set; }
        }
        private void organigram1_NodeHover(object sender, OrganigrammTreeView.BeginDragEventArgs e)
        {
            if (this.TooltipRequested == null) return;
            TooltipRequestedEventArgs ea = new TooltipRequestedEventArgs();
            ea.Structure = e.Structure;
            ea.Key = e.Key;
            this.TooltipRequested(this,ea);
            // The tooltip is deactivated while its text is replaced and activated again
            // afterwards. Repeated hovers with unchanged content skip this.
            if (ea.Content != m_lastTooltip)
            {
                m_lastTooltip = ea.Content;
                this.toolTip1.Active = false;
                this.toolTip1.SetToolTip(this.organigram1, m_lastTooltip);
                this.toolTip1.Active = true;
            }
        }
        public event EventHandler<ContextMenuRequestedEventArgs> ContextMenuRequested;
        public class ContextMenuRequestedEventArgs : EventArgs
        {
            public BriveVik.Maps.Providers.IGeographicStructure Structure { get; set; }
            public object Key { get; set; }
            public Point Point { get; set; }
        }
        /// <summary>
        /// Like the hover relay, this does nothing without subscribers. It also passes on the point
        /// carried by the tree's event.
        /// </summary>
        private void organigram1_NodeRightClick(object sender, OrganigrammTreeView.BeginDragEventArgs e)
        {
            if (this.ContextMenuRequested == null) return;
            ContextMenuRequestedEventArgs ea = new ContextMenuRequestedEventArgs();
            ea.Structure = e.Structure;
            ea.Key = e.Key;
            ea.Point = e.Point;
            this.ContextMenuRequested(this, ea);
        }
        public event TreeViewEventHandler SelectionChanged;
        /// <summary>
        /// Forwards the tree's event arguments unchanged, with this control as sender.
        /// </summary>
        private void organigram1_MultiSelectionChanged(object sender, TreeViewEventArgs e)
        {
            if (SelectionChanged == null) return;
            this.SelectionChanged(this, e);
        }
        #endregion Methods 

        /// <summary>
        /// Hidden from designer serialization. Gives callers such as the toolbar direct access to
        /// the inner tree.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OrganigrammTreeView Tree
        {
            get
            {
                return this.organigram1;
            }
        }

        public event EventHandler TopStructureChanged;

        /// <summary>
        /// Top level structure of the tree.
        /// </summary>
        public IGeographicStructure TopStructure
        {
            // The getter reads the tree, while the setter goes through the combo. A set therefore
            // shows in the tree only once the combo's SelectedIndexChanged handler has run.
            get { return this.organigram1.Struktur; }
            set
            {
                this.tcbStrukturen.SelectedItem = value;
            }
        }

        /// <summary>
        /// Top level structures offered for selection.
        /// </summary>
        public IEnumerable<IGeographicStructure> InsertedTopStructures
        {
            get
            {
                // Lazily enumerates the combo's current items, i.e. what FillCombo last inserted.
                return this.tcbStrukturen.Items.Cast<IGeographicStructure>();
            }
        }

        /// <summary>
        /// Subscriptions are stored on the inner tree itself. This control keeps no handler list of
        /// its own.
        /// </summary>
        public event EventHandler<OrganigrammTreeView.NodeBorderRequestedArgs> NodeBorderRequested
        {
            add
            {
                this.organigram1.NodeBorderRequested += value;
            }
            remove
            {
                this.organigram1.NodeBorderRequested -= value;
            }
        }

        public event EventHandler<OrganigrammTreeView.NodeStandortCountEventArgs> NodeStandortCountRequested
        {
            add
            {
                this.organigram1.NodeStandortCountRequested += value;
            }
            remove
            {
                this.organigram1.NodeStandortCountRequested -= value;
            }
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            LTXmlReaderHelper xh = new LTXmlReaderHelper(reader);
            // Missing values fall back to the tree's current option. The read order matches
            // WriteXml: draw option, sort option, then base class elements.
            this.Tree.DrawOption = xh.GetEnumValue<OrganigrammTreeView.DrawOptions>("OrganigrammTreeViewDrawOptions", this.Tree.DrawOption);
            this.Tree.SortOption = xh.GetEnumValue<OrganigrammTreeView.SortOptions>("OrganigrammTreeViewSortOptions", this.Tree.SortOption);
            xh.ReadElements(base.ReadXml);
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            LTXmlWriterHelper xh = new LTXmlWriterHelper(writer);
            xh.WriteEnumValue<OrganigrammTreeView.DrawOptions>("OrganigrammTreeViewDrawOptions", this.Tree.DrawOption);
            xh.WriteEnumValue<OrganigrammTreeView.SortOptions>("OrganigrammTreeViewSortOptions", this.Tree.SortOption);
            // The base class data is written last, mirroring ReadXml, which hands the remaining
            // elements to base.ReadXml.
            xh.WriteBaseClass(base.WriteXml);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label richTextBox1;
        private OrganigrammTreeView organigram1;
        private ComboBoxPlus tcbStrukturen;
        /// <summary>
        /// Attached to organigram1 in InitializeComponent with an AutoExpandDelay of 1000.
        /// </summary>
        private TreeViewAutoScrollExtender treeViewAutoScrollExtender1;

        /// <summary>
        /// The DrawName and SortByKey set here are only defaults that ReadXml may replace. The
        /// three tree events are wired to the relay handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Organigramansicht));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.richTextBox1 = new System.Windows.Forms.Label();
            this.tcbStrukturen = new ComboBoxPlus();
            this.organigram1 = new OrganigrammTreeView(this.components);
            this.treeViewAutoScrollExtender1 = new TreeViewAutoScrollExtender(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.organigram1)).BeginInit();
            this.SuspendLayout();
            //
            // richTextBox1
            //
            this.richTextBox1.AutoEllipsis = true;
            resources.ApplyResources(this.richTextBox1, "richTextBox1");
            this.richTextBox1.Name = "richTextBox1";
            //
            // tcbStrukturen
            //
            resources.ApplyResources(this.tcbStrukturen, "tcbStrukturen");
            this.tcbStrukturen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcbStrukturen.FormattingEnabled = true;
            this.tcbStrukturen.Name = "tcbStrukturen";
            this.tcbStrukturen.SelectedIndexChanged += new System.EventHandler(this.tcbStrukturen_SelectedIndexChanged);
            //
            // organigram1
            //
            this.organigram1.AllowDrop = true;
            this.organigram1.AllowSelectionAccelerators = true;
            this.organigram1.CollapseAtNodeDoubleClick = false;
            resources.ApplyResources(this.organigram1, "organigram1");
            this.organigram1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.organigram1.DrawOption = OrganigrammTreeView.DrawOptions.DrawName;
            this.organigram1.FullRowSelect = true;
            this.organigram1.ItemHeight = 24;
            this.organigram1.Name = "organigram1";
            this.organigram1.ShowBausteine = false;
            this.organigram1.SortOption = OrganigrammTreeView.SortOptions.SortByKey;
            this.organigram1.NodeHover += new System.EventHandler<OrganigrammTreeView.BeginDragEventArgs>(this.organigram1_NodeHover);
            this.organigram1.NodeRightClick += new System.EventHandler<OrganigrammTreeView.BeginDragEventArgs>(this.organigram1_NodeRightClick);
            this.organigram1.MultiSelectionChanged += new System.Windows.Forms.TreeViewEventHandler(this.organigram1_MultiSelectionChanged);
            //
            // treeViewAutoScrollExtender1
            //
            this.treeViewAutoScrollExtender1.AutoExpandDelay = 1000;
            this.treeViewAutoScrollExtender1.TreeView = this.organigram1;
            //
            // Organigramansicht
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.organigram1);
            this.Controls.Add(this.richTextBox1);
            this.Controls.Add(this.tcbStrukturen);
            this.Name = "Organigramansicht";
            ((System.ComponentModel.ISupportInitialize)(this.organigram1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
