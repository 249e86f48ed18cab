/*
 * A wizard page lists browse results in a MapSelectionTree so the user can pick one additional
 * layer. On Load it installs its own result filter and browse-context factory and then fills the
 * tree. Three toggle buttons split results by provider into vector tiles, raster tiles and other
 * geodata, and each click refills the tree. While nodes are added, their labels and paths are
 * rewritten so that results group under the first path part. When a browse finishes, the page
 * re-enables the tree, may widen an empty first result, selects the best-scoring node and expands
 * the top level.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Classify.WinForms;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Controls;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Maps.Providers.Winforms.MapBrowserControls;

#endregion

namespace BriveVik.Easymap.App.Factories.Dialogs
{
    public class PageAskInsertDekoLayers : WizardPage
    {
        #region Constructors
        /// <summary>
        /// Set on the first Dispose call, so CancelFill runs only once and BrowseFinish ignores
        /// callbacks that arrive later.
        /// </summary>
        private bool _disposing;
        /// <summary>
        /// The sorter the tree had right after construction; Load only compares against it to check
        /// that a caller installed its own sorter.
        /// </summary>
        private Comparison<MapSelectionTree.LeafNodeInformation> _defNodeSorter;
        private System.ComponentModel.IContainer components;
        private MapSelectionTree mapSelectionTree1;
        private RtfLabel rtfLabelInfo;
        private System.Windows.Forms.CheckBox cbMerken;
        private DefaultSizeToolStrip toolStrip1;
        private XamlToolStripButton tsBtnVektorkacheln;
        private XamlToolStripButton tsBtnGeodaten;
        private XamlToolStripButton tsBtnRasterkacheln;
        private System.Windows.Forms.Panel panelBottom;
        /// <summary>
        /// The image size is scaled to 3/2 in integer arithmetic, so 16x16 becomes 24x24. The
        /// tree's default sorter is captured before any caller can replace it.
        /// </summary>
        public PageAskInsertDekoLayers()
        {
            InitializeComponent();

            mapSelectionTree1.ImageList.ImageSize = new System.Drawing.Size(mapSelectionTree1.ImageList.ImageSize.Width * 3/2, mapSelectionTree1.ImageList.ImageSize.Height * 3 / 2);
            mapSelectionTree1.BeforeAddNode += CheckedListBox1_BeforeAddNode;
            mapSelectionTree1.ChooseRemovedBrowseResult = ChooseRemovedBrowseResult;
            mapSelectionTree1.WaitBeforeInitialBrowse = false;
            _defNodeSorter = mapSelectionTree1.LeafNodeSorter;
            tsBtnGeodaten.XamlImageDefinition = Dialogs_Resources.Typ_Layers;
            tsBtnVektorkacheln.XamlImageDefinition = Dialogs_Resources.Typ_Vektorkacheln;
            tsBtnRasterkacheln.XamlImageDefinition = Dialogs_Resources.Typ_Rasterkacheln;

        }
        #endregion


        #region Methods

        /// <summary>
        /// Any running fill is cancelled before the components are released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposing)
            {
                mapSelectionTree1.CancelFill();
            }
            _disposing = true;
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
                base.Dispose(disposing);
        }


        #endregion
        #region Properties
        /// <summary>
        /// CreateBrowseContext reads this property on every call, so a factory assigned after Load
        /// still takes effect.
        /// </summary>
        public Func<IBrowseContext> BrowseContextFactory { get; set; } = () => new DefaultBrowseContext();
        public Comparison<MapSelectionTree.LeafNodeInformation> NodeSorter
        {
            get { return mapSelectionTree1.LeafNodeSorter; }
            set { mapSelectionTree1.LeafNodeSorter = value; }
        }
        public IServiceProvider ServiceProvider
        {
            get { return mapSelectionTree1.ServiceProvider; }
            set { mapSelectionTree1.ServiceProvider = value; }
        }
        public Predicate<BrowseResult> BrowseResultFilter { get; set; }
        /// <summary>
        /// The caller's filter runs first, then the toolbar filter. A container result is hidden
        /// even when it passes both, so only leaf results are listed.
        /// </summary>
        private bool ShowBrowseResult(BrowseResult br)
        {
            if (BrowseResultFilter != null)
            {
                if (!BrowseResultFilter(br))
                    return false;
            }
            if (!ShowBrowsresultByFilter(br))
                return false;

            if (br.type == BrowseResultType.Container)
            {
                return false;
            }
            return true;
        }
        public IEqualityComparer<BrowseResult> BrowseResultDuplicateComparer
        {
            get { return mapSelectionTree1.BrowseResultDuplicateComparer; }
            set { mapSelectionTree1.BrowseResultDuplicateComparer = value; }
        }

        private bool AutoExpandAll { get; set; } = true;
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MapSelectionTree.ChooseRemovedBrowseResultHandler ChooseRemovedBrowseResult
        {
            get { return mapSelectionTree1.ChooseRemovedBrowseResult; }
            set { mapSelectionTree1.ChooseRemovedBrowseResult = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DontAskAgain
        {
            get { return cbMerken.Checked; }
            set { cbMerken.Checked = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public  string DontAskAgainText
        {
            get { return cbMerken.Text; }
            set { cbMerken.Text = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ShowDontAskAgain
        {
            get { return cbMerken.Visible; }
            set { cbMerken.Visible = value; }
        }

        /// <summary>
        /// Scores each result when a browse finishes, and the highest score is selected. When it is
        /// null, every result node scores 0, so the first one in traversal order wins.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BrowseResultPreselectionScoreDelegate BrowseResultPresector { get; set; }
        /// <summary>
        /// liefert den Nodetag des gewählten Knotens, wenn er vom Typ BrowseResult ist
        /// </summary>
        public IEnumerable<AdditionalLayersProposalResult> SelectedAdditionalLayers
        {
            get
            {
                if (mapSelectionTree1.SelectedNode != null)
                {
                    BrowseResult br = mapSelectionTree1.SelectedNode.Tag as BrowseResult;
                    if (br != null)
                        yield return new AdditionalLayersProposalResult(br.connectionString, br.customFactory);
                }
                yield break;
            }
        }
        #endregion
        #region event handling
        /// <summary>
        /// The filter and the context factory must be assigned before Fill. The flag allows the
        /// first finished browse to switch on all filters if it finds nothing.
        /// </summary>
        private void DlgAskInsertDekoLayers_Load(object sender, EventArgs e)
        {
            TraceHelper.Assert(BrowseResultFilter != null, "Es sollte ein BrowseResultFilter gesetzt sein, da der Dialog sonst alles auflistet.");
            TraceHelper.Assert(this.NodeSorter != _defNodeSorter, "Es sollte ein spezieller NodeSorter gesetzt sein, der die Besonderheiten der passenden Topo-Karten wiedergibt.");
            mapSelectionTree1.BrowseResultFilter = ShowBrowseResult;
            mapSelectionTree1.BrowseContextFactory = CreateBrowseContext;
            this.EnableAllFiltersIfSelectionIsEmpty = true;
            mapSelectionTree1.Fill();
        }

        private IBrowseContext CreateBrowseContext()
        {
            return BrowseContextFactory();
        }

        /// <summary>
        /// Wenn die Ebene eine MELRANIA-Topokarte ist, wird der Platzhalter
        /// durch den vorletzten Teil des Pfads ersetzt.
        /// </summary>
        private static string GetModifiedNodeLabel(MapSelectionTree.MelraniaEbenenSelector2EventArgs e)
        {
            // For a placeholder label whose path has parts [A, B, C], the label becomes B. A path
            // with fewer than two parts keeps the placeholder.
            if (e == null)
                return null;
            if (e.NodeLabel == MelraniaPhysicalMap.TopoMelraniaBrowseResultDescription)
            {
                var pathParts = e.NodePath.GetPathParts();
                int pathCount = pathParts.Count();
                if (pathCount < 2)
                    return e.NodeLabel;

                return pathParts.ElementAt(pathCount - 2);
            }
            return e.NodeLabel;
        }

        /// <summary>
        /// Kürzt den Pfad auf seinen ersten Teil.
        /// </summary>
        private static BrowseResultPath GetModifiedNodePath(MapSelectionTree.MelraniaEbenenSelector2EventArgs e)
        {
            // A path with parts [A, B, C] becomes a path with only A, which groups results under
            // their first part. Empty and single-part paths are returned unchanged.
            if (BrowseResultPath.IsNullOrEmpty(e.NodePath))
                return e.NodePath;
            var pathParts = e.NodePath.GetPathParts();
            if (pathParts.Length <= 1)
                return e.NodePath;
            return new BrowseResultPath(pathParts.Take(1));
        }

        /// <summary>
        /// The label has to be computed first, because it needs the second-to-last part of the full
        /// path, which the following line cuts down to one part.
        /// </summary>
        private void CheckedListBox1_BeforeAddNode(object sender, MapSelectionTree.MelraniaEbenenSelector2EventArgs e)
        {
            e.NodeLabel = GetModifiedNodeLabel(e);
            e.NodePath = GetModifiedNodePath(e);
        }

        /// <summary>
        /// The tree stays disabled until BrowseFinish, so the user cannot select a node while
        /// results are still arriving.
        /// </summary>
        private void mapSelectionTree1_BrowseStart(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            mapSelectionTree1.Enabled = false;
        }

        /// <summary>
        /// Only true from Load until the first BrowseFinish.
        /// </summary>
        private bool EnableAllFiltersIfSelectionIsEmpty { get; set; } = false;
        private void mapSelectionTree1_BrowseFinish(object sender, EventArgs e)
        {
            // The tree and the cursor may already be gone once Dispose has started.
            if (_disposing) return;
            mapSelectionTree1.Enabled = true;
            Cursor = Cursors.Default;

            // If the first browse lists nothing, all three categories are switched on and the tree
            // is refilled. Because the flag is cleared afterwards, later empty results keep the
            // user's filter settings.
            if (EnableAllFiltersIfSelectionIsEmpty)
            {
                if (mapSelectionTree1.Nodes.Count == 0)
                {
                    tsBtnVektorkacheln.Checked = true;
                    tsBtnGeodaten.Checked = true;
                    tsBtnRasterkacheln.Checked = true;
                    mapSelectionTree1.Fill();
                }
            }
            EnableAllFiltersIfSelectionIsEmpty = false;

            // select node or first node
            int maxScore = int.MinValue;
            // The strict comparison keeps the earlier node on a tie: scores 0, 5, 5 select the
            // second node. Nodes without a BrowseResult score int.MinValue and therefore never
            // replace the initial maximum.
            foreach (TreeNode node in mapSelectionTree1.AllNodesRecursive())
            {
                BrowseResult br = mapSelectionTree1.GetBrowseResult(node);
                int nodeScore = br == null ? int.MinValue : (BrowseResultPresector == null ? 0 : BrowseResultPresector(br));
                if (nodeScore > maxScore)
                {
                    maxScore = nodeScore;
                    mapSelectionTree1.SelectedNode = node;
                }
            }
            TraceHelper.Assert(mapSelectionTree1.Nodes.Count == 0 || mapSelectionTree1.SelectedNode != null);
            // expand
            if (AutoExpandAll)
            {
                // Only the top-level nodes are expanded, and then the view is scrolled back to the
                // top.
                foreach (TreeNode item in mapSelectionTree1.Nodes)
                {
                    item.Expand();
                }
                mapSelectionTree1.SetTreeViewScrollPos(Point.Empty);
            }
        }

        private void mapSelectionTree1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Grouping nodes carry no BrowseResult, so they cannot be selected and only real
            // results can be.
            e.Cancel = e == null || e.Node == null || !(e.Node.Tag is BrowseResult);
        }
        private bool ShowBrowsresultByFilter(BrowseResult browseResult)
        {
            // MAPAPI_TILES counts as vector tiles, and WMTS_CONFIG_FILE and GEOTIFF count as
            // raster tiles. Every other provider, including unknown ones, falls under the geodata
            // button.
            switch (browseResult.provider)
            {
                case "MAPAPI_TILES":
                    return tsBtnVektorkacheln.Checked;
                case "WMTS_CONFIG_FILE":
                case "GEOTIFF":
                    return tsBtnRasterkacheln.Checked;
                default:
                    return tsBtnGeodaten.Checked;
            }
        }


        #endregion

        /// <summary>
        /// With CheckOnClick, the button has already toggled its Checked state before Click is
        /// raised, so the refill uses the new state.
        /// </summary>
        private void filterButton_click(object sender, EventArgs e)
        {
            mapSelectionTree1.Fill();
        }

        /// <summary>
        /// The getter returns None when all three buttons are off. Setting VectorTiles |
        /// RasterTiles checks those two buttons, unchecks geodata and always refills, even if
        /// nothing changed.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AdditionalLayerTypes LayerFilter
        {
            get
            {
                var result = AdditionalLayerTypes.None;
                if (tsBtnVektorkacheln.Checked)
                    result |= AdditionalLayerTypes.VectorTiles;
                if (tsBtnGeodaten.Checked)
                    result |= AdditionalLayerTypes.Layer;
                if (tsBtnRasterkacheln.Checked)
                    result |= AdditionalLayerTypes.RasterTiles;
                return result;
            }
            set
            {
                tsBtnVektorkacheln.Checked = (value & AdditionalLayerTypes.VectorTiles) != 0;
                tsBtnGeodaten.Checked = (value & AdditionalLayerTypes.Layer) != 0;
                tsBtnRasterkacheln.Checked = (value & AdditionalLayerTypes.RasterTiles) != 0;
                mapSelectionTree1.Fill();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// At start the vector-tile and geodata buttons are checked and raster tiles is not. The
        /// button images assigned here are replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources =
              new System.ComponentModel.ComponentResourceManager(
                typeof(PageAskInsertDekoLayers));
            this.mapSelectionTree1 = new MapSelectionTree();
            this.rtfLabelInfo = new RtfLabel();
            this.cbMerken = new System.Windows.Forms.CheckBox();
            this.toolStrip1 = new DefaultSizeToolStrip();
            this.tsBtnVektorkacheln = new XamlToolStripButton();
            this.tsBtnGeodaten = new XamlToolStripButton();
            this.tsBtnRasterkacheln = new XamlToolStripButton();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.toolStrip1.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // mapSelectionTree1
            // 
            this.mapSelectionTree1.AllowDrop = true;
            resources.ApplyResources(this.mapSelectionTree1, "mapSelectionTree1");
            this.mapSelectionTree1.HideSelection = false;
            this.mapSelectionTree1.Name = "mapSelectionTree1";
            this.mapSelectionTree1.ServiceProvider = null;
            this.mapSelectionTree1.ShowNodeToolTips = true;
            this.mapSelectionTree1.BrowseStart += new System.EventHandler(this.mapSelectionTree1_BrowseStart);
            this.mapSelectionTree1.BrowseFinish += new System.EventHandler(this.mapSelectionTree1_BrowseFinish);
            this.mapSelectionTree1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.mapSelectionTree1_BeforeSelect);
            // 
            // rtfLabelInfo
            // 
            this.rtfLabelInfo.ConvertSimpleHtmlTags = true;
            resources.ApplyResources(this.rtfLabelInfo, "rtfLabelInfo");
            this.rtfLabelInfo.Name = "rtfLabelInfo";
            // 
            // cbMerken
            // 
            resources.ApplyResources(this.cbMerken, "cbMerken");
            this.cbMerken.Name = "cbMerken";
            this.cbMerken.UseVisualStyleBackColor = true;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(48, 48);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnVektorkacheln,
            this.tsBtnGeodaten,
            this.tsBtnRasterkacheln});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // tsBtnVektorkacheln
            // 
            this.tsBtnVektorkacheln.Checked = true;
            this.tsBtnVektorkacheln.CheckOnClick = true;
            this.tsBtnVektorkacheln.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsBtnVektorkacheln.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsBtnVektorkacheln, "tsBtnVektorkacheln");
            this.tsBtnVektorkacheln.Name = "tsBtnVektorkacheln";
            this.tsBtnVektorkacheln.Padding = new System.Windows.Forms.Padding(1);
            this.tsBtnVektorkacheln.XamlImageDefinition = BriveVik.Common.Resources.Log;
            this.tsBtnVektorkacheln.Click += new System.EventHandler(this.filterButton_click);
            // 
            // tsBtnGeodaten
            // 
            this.tsBtnGeodaten.Checked = true;
            this.tsBtnGeodaten.CheckOnClick = true;
            this.tsBtnGeodaten.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsBtnGeodaten.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsBtnGeodaten, "tsBtnGeodaten");
            this.tsBtnGeodaten.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.tsBtnGeodaten.Name = "tsBtnGeodaten";
            this.tsBtnGeodaten.Padding = new System.Windows.Forms.Padding(1);
            this.tsBtnGeodaten.XamlImageDefinition = BriveVik.Common.Resources.Log;
            this.tsBtnGeodaten.Click += new System.EventHandler(this.filterButton_click);
            // 
            // tsBtnRasterkacheln
            // 
            this.tsBtnRasterkacheln.CheckOnClick = true;
            this.tsBtnRasterkacheln.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tsBtnRasterkacheln, "tsBtnRasterkacheln");
            this.tsBtnRasterkacheln.Margin = new System.Windows.Forms.Padding(5, 1, 0, 2);
            this.tsBtnRasterkacheln.Name = "tsBtnRasterkacheln";
            this.tsBtnRasterkacheln.Padding = new System.Windows.Forms.Padding(1);
            this.tsBtnRasterkacheln.XamlImageDefinition = BriveVik.Common.Resources.Log;
            this.tsBtnRasterkacheln.Click += new System.EventHandler(this.filterButton_click);
            // 
            // panelBottom
            // 
            resources.ApplyResources(this.panelBottom, "panelBottom");
            this.panelBottom.Controls.Add(this.cbMerken);
            this.panelBottom.Name = "panelBottom";
            // 
            // PageAskInsertDekoLayers
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mapSelectionTree1);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.rtfLabelInfo);
            this.Name = "PageAskInsertDekoLayers";
            this.Load += new System.EventHandler(this.DlgAskInsertDekoLayers_Load);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
