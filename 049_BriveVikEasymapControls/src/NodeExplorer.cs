/*
 * Shows a hierarchy of ILTComponent items as a tree in a C1 flex grid, with a node column and an
 * optional map-scale column. Drawing, editing, mouse, keyboard and drag events are passed to
 * NodeHandler objects chosen by column index. Setting RootNode queues a RebuildTree that disposes
 * the existing nodes, walks the components through ComponentEnumerator and AddNodes, skips hidden
 * components, and restores expansion from the names kept in _ExpandedNodes. Nodes are matched to
 * components by Name, and each grid node's Key holds its LTComponentNode. Selection is a list this
 * control keeps itself, with Ctrl and Shift rules, and WriteXml saves column widths, toggles and
 * the names of expanded nodes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Common.Serialization;
using System.Xml;
using System.Collections.Generic;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Controls.FlexGrid;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.Controls.TreeNodeExplorer;
using BriveVik.Easymap.Controls.TreeNodeExplorer.Commands;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Services;

using WClipboard = System.Windows.Forms.Clipboard;
using BriveVik.Common.Logging;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using SizeF = System.Drawing.SizeF;
using Image = System.Drawing.Image;
using Graphics = System.Drawing.Graphics;
using SystemColors = System.Drawing.SystemColors;
using Rectangle = BriveVik.Drawing.Rectangle;
using Brushes = BriveVik.Drawing.Brushes;
using Pens = BriveVik.Drawing.Pens;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls
{
    using Keys = System.Windows.Forms.Keys;
    /// <summary>
    /// A user control holding the grid, a toolbar and a context menu. As INodeHandlerHost it
    /// receives the callbacks of its node handlers (selection, double click, check, scale, drag)
    /// and turns them into public events. It also acts as a command host for the toolbar and menu
    /// commands.
    /// </summary>
    [ToolboxBitmap(typeof(NodeExplorer), "Resources.Inhaltsansicht.png")]
    [ToolboxItem(false)]
    [HideNode]
    public class NodeExplorer : LTComponentUserControl, INodeHandlerHost, ICommandSupport, IServiceProvider, IServiceProviderSite
    {
        /// <summary>
        /// Runs once per type, before the first instance is created. From then on, color theming
        /// for NodeExplorer controls goes through ApplyColors.
        /// </summary>
        static NodeExplorer()
        {
            AmbientColorTheming.SetCustomTheming(typeof(NodeExplorer), ApplyColors, false, false);
        }

        /// <summary>
        /// Derives every item color from the current global scheme. Default colors go to the
        /// control, focused colors to highlighted items, and the focused background darkened by 40
        /// to selection-target rows. The disabled color is computed from the new fore and back
        /// colors. The context menu is then themed, and the tri-state glyphs are redrawn because
        /// they are painted on the scheme background.
        /// </summary>
        static void ApplyColors(Control c, ApplyColorSchemeArgs args)
        {
            // The theming callback is registered for the type, so any other control passed in is
            // ignored.
            NodeExplorer nodeExpl = c as NodeExplorer;
            if (nodeExpl == null)
                return;
            IUIColorScheme colors = GlobalColorScheme.Current;

            nodeExpl.BackColor = colors.Control.Default.Background;
            nodeExpl.ForeColor = colors.Control.Default.Foreground;

            // Must come after the BackColor and ForeColor assignments above, because the disabled
            // color is computed from those two values.
            nodeExpl.DisabledItemForeColor = ColorHelper.GetDisabledColor(nodeExpl.ForeColor, nodeExpl.BackColor);

            nodeExpl.HighlightedItemBackColor = colors.Control.Focused.Background;
            nodeExpl.HighlightedItemForeColor = colors.Control.Focused.Foreground;

            nodeExpl.SelectionTargetItemBackColor = colors.Control.Focused.Background.Dark(40);
            // Selection-target rows share the highlight foreground, so they differ from
            // highlighted rows only by the darker background.
            nodeExpl.SelectionTargetItemForeColor = nodeExpl.HighlightedItemForeColor;

            AmbientColorTheming.ApplyColorScheme(nodeExpl.contextMenuMain, args);
            // ReplaceTriStateImage returns at once when the scheme background has not changed
            // since the last rendering, so repeated theme passes cost nothing.
            ReplaceTriStateImage(nodeExpl);
        }

        /// <summary>
        /// The background color the glyph images were last rendered with. It holds the default
        /// Color value until the first rendering.
        /// </summary>
        Color _CurrentImageBgColor;
        /// <summary>
        /// Builds a grayed checkbox glyph and three radio-button images by rendering real CheckBox
        /// and RadioButton controls into bitmaps on the scheme background. The images are sized
        /// like the grid's Unchecked glyph. The grayed checkbox and the tri-state radio get a
        /// white-and-red bar along the bottom edge. The radio images are static, so whichever
        /// instance renders last sets them for all instances.
        /// </summary>
        static void ReplaceTriStateImage(NodeExplorer expl)
        {
            // Nothing to redraw if the glyphs were already rendered on this background.
            if (expl._CurrentImageBgColor == GlobalColorScheme.Current.Control.Default.Background)
                return;

            expl._CurrentImageBgColor = GlobalColorScheme.Current.Control.Default.Background;

            C1EMFlexGrid grid = expl.grid;

            using (CheckBox chk = new CheckBox())
            {
                // The Unchecked glyph is used only for its size, so the new images line up with
                // the grid's other check glyphs.
                Image img = grid.Glyphs[GlyphEnum.Unchecked];

                chk.BackColor = GlobalColorScheme.Current.Control.Default.Background;

                chk.Width = img.Width;
                chk.Height = img.Height;
                // A checked box plus the bar below becomes the grayed (third) state.
                chk.Checked = true;

                IBitmap bmp = WinformsFactory.Default.CreateBitmap(chk.Width, chk.Height);
                chk.DrawToBitmap(bmp.ToGDI(), chk.Bounds);
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bmp))
                {
                    int lineWidth = bmp.Width - 2;
                    int topHeight = 2;
                    // The bar is two pixels high and sits one pixel above the bottom edge. For a
                    // 13x13 glyph: lineWidth = 11, and rc starts at y = 13 - 2 - 1 = 10 with width
                    // 11.
                    Rectangle rc = new Rectangle(0, bmp.Height - topHeight - 1, lineWidth, topHeight);

                    g.FillRectangle(Brushes.White, rc);
                    // The left red part is a third of the bar: 11 / 3 = 3 pixels wide, starting at
                    // x = 0.
                    Rectangle rcPart = new Rectangle(0, bmp.Height - topHeight - 1, lineWidth / 3, topHeight);
                    g.FillRectangle(Brushes.Red, rcPart);
                    // The right red part is placed so it ends at the bar's right end. With
                    // lineWidth 11 and width 3, X = 11 - 3 + 1 = 9.
                    rcPart.X = lineWidth - rcPart.Width + 1;
                    g.FillRectangle(Brushes.Red, rcPart);
                    // The red outline frames the whole bar, including the white middle part.
                    g.DrawRectangle(Pens.Red, rc);
                }
                // Replaces the grid's Grayed glyph with the bitmap just drawn.
                grid.Glyphs[GlyphEnum.Grayed] = bmp.ToGDI();
            }

            using (RadioButton chk = new RadioButton())
            {
                Image img = grid.Glyphs[GlyphEnum.Unchecked];

                chk.BackColor = GlobalColorScheme.Current.Control.Default.Background;
                chk.Width = img.Width;
                chk.Height = img.Height;
                chk.Checked = false;

                // The unchecked state is captured before Checked is switched, so this bitmap shows
                // an empty radio button.
                IBitmap bmp = WinformsFactory.Default.CreateBitmap(chk.Width, chk.Height);
                chk.DrawToBitmap(bmp.ToGDI(), chk.Bounds);
                RadioButtonUncheckedImage = bmp;
                chk.Checked = true;
                bmp = WinformsFactory.Default.CreateBitmap(chk.Width, chk.Height);
                chk.DrawToBitmap(bmp.ToGDI(), chk.Bounds);
                RadioButtonCheckedImage = bmp;
                // A clone is marked, so the bar is not painted into the bitmap already stored in
                // RadioButtonCheckedImage.
                bmp = (IBitmap)((ICloneable)bmp).Clone();
                using (IGraphics g = WinformsFactory.Default.CreateGraphics(bmp))
                {
                    int lineWidth = bmp.Width - 2;
                    int topHeight = 2;
                    Rectangle rc = new Rectangle(0, bmp.Height - topHeight - 1, lineWidth, topHeight);

                    g.FillRectangle(Brushes.White, rc);
                    Rectangle rcPart = new Rectangle(0, bmp.Height - topHeight - 1, lineWidth / 3, topHeight);
                    g.FillRectangle(Brushes.Red, rcPart);
                    rcPart.X = lineWidth - rcPart.Width + 1;
                    g.FillRectangle(Brushes.Red, rcPart);
                    g.DrawRectangle(Pens.Red, rc);
                }
                RadioButtonCheckedTriImage = bmp;
            }
        }

        /// <summary>
        /// Shared by all instances and written only by ReplaceTriStateImage. They stay null until
        /// that method first renders them.
        /// </summary>
        internal static IBitmap RadioButtonUncheckedImage;
        internal static IBitmap RadioButtonCheckedImage;
        internal static IBitmap RadioButtonCheckedTriImage;

        public enum SelectMode
        {
            SelectAll, DeselectAll, InvertSelection
        }

        /// <summary>
        /// Grid column indices. The designer creates three columns with the tree in column 1.
        /// Column 2 is the map-scale column, hidden until ShowMapScale is set.
        /// </summary>
        protected readonly int ColNodes = 1;
        protected readonly int ColMapScale = 2;

        [DefaultValue(true)]
        public bool ShowStateIcons { get; set; } = true;

        /// <summary>
        /// Defaults that apply until ApplyColors overwrites them from the global color scheme.
        /// </summary>
        public Color HighlightedItemForeColor { get; set; } = SystemColors.HighlightText;
        public Color HighlightedItemBackColor { get; set; } = SystemColors.Highlight;

        public Color SelectionTargetItemForeColor { get; set; } = SystemColors.InactiveCaptionText;
        public Color SelectionTargetItemBackColor { get; set; } = SystemColors.InactiveCaption.Dark(5);

        public Color DisabledItemForeColor { get; set; } = SystemColors.GrayText;

        /// <summary>
        /// InitializeComponent must run first because everything after it uses the grid. Column
        /// widths and visibility are fixed here, and the auto-expand flags get their starting
        /// values. The glyphs are rendered immediately instead of waiting for a theming pass.
        /// </summary>
        public NodeExplorer()
        {
            InitializeComponent();

            NodeHandlers = new List<NodeHandler>();
            // FindNodeHandler returns the first handler whose ColIndex matches, so the order of
            // registration decides which handler wins if two share a column.
            NodeHandlers.Add(new TreeNodeHandler(this));
            NodeHandlers.Add(new MapScaleNodeHandler(this));
            // Row 0 is the fixed header row. Two pixels keeps it as the fixed row while hiding it
            // visually; clicks on it still reach grid_MouseClick.
            grid.Rows[0].Height = 2;
            Column column = Grid.Cols[ColNodes];
            column.Width = 200;
            column = Grid.Cols[ColMapScale];
            column.Width = 200;
            // The map-scale column starts hidden. ShowMapScale compares against this visibility,
            // so turning it on later really rebuilds the tree.
            column.Visible = false;

            TypeDescriptor = UITypeDescriptor.Default;

            AutoExpand = true;
            AutoCollapse = true;
            AutoShowExpand = true;
            SyncMapScale = false;
            ReplaceTriStateImage(this);
            ToolTip.UseFading = false;
            // Attached to the grid for the control's lifetime and detached again in Dispose.
            dtMon.Attach(grid);

            // A subscription to a singleton's event keeps this control reachable. Dispose removes
            // it.
            UIInputSettings.Instance.UIInputModeChanged += UIInputModeChanged;
        }

        /// <summary>
        /// Command state (enabled or checked) is refreshed once the control is loaded. Reading
        /// Commands here creates the collection if it does not exist yet.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UpdateCommands();
        }

        /// <summary>
        /// The caption the view was given (e.g. "Analysen"); "Inhalt" while it has none.
        /// </summary>
        public override string Caption
        {
            get
            {
                // A null or empty base caption falls back to the localized resource text, so the
                // getter does not return an empty caption.
                return string.IsNullOrEmpty(base.Caption) ? Easymap.Controls.Properties.Resources.Inhalt : base.Caption;
            }
            set
            {
                base.Caption = value;
            }
        }

        public ToolStrip ToolStrip
        {
            get
            {
                return toolStrip;
            }
        }

        public ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return contextMenuMain;
            }
        }

        public C1EMFlexGrid Grid
        {
            get
            {
                return grid;
            }
        }

        /// <summary>
        /// The base row height. NodeExplorer2_Load measures it from the grid font, and Apply raises
        /// or lowers it by UIInputSettings.ExtraItemHeight for touch mode. grid_Resize and Apply
        /// write it back to the grid.
        /// </summary>
        protected int _DefaultRowHeight = 16;

        public UITypeDescriptor TypeDescriptor { get; set; }

        /// <summary>
        /// Wird bei jedem Aufruf von InvalidateTypeDescription hochgezählt.
        /// </summary>
        public int TypeDescriptionGeneration { get; private set; }

        /// <summary>
        /// Only counts up. Code that caches type descriptions can compare TypeDescriptionGeneration
        /// with the value it saw earlier to notice that the cache is stale.
        /// </summary>
        public void InvalidateTypeDescription()
        {
            TypeDescriptionGeneration++;
        }

        private void NodeExplorer2_Load(object sender, EventArgs e)
        {
            _DefaultRowHeight = 16;
            using (Graphics g = CreateGraphics())
            {
                // The row height becomes the measured height of one line of text in the grid font.
                // The 16 set above is replaced here.
                _DefaultRowHeight = (int)g.MeasureString("A", grid.Font).Height;
            }
            grid.Rows.DefaultSize = _DefaultRowHeight;
            // The auto-expand toolbar toggle is loaded from AutoCollapse, the same flag WriteXml
            // saves under the AutoExpand attribute.
            toolAutoExpand.Checked = AutoCollapse;
            toolSyncMapScale2.Checked = SyncMapScale;

            // Treats the starting mode as Physical. If touch mode is already active, Apply adds
            // the extra item height once.
            Apply(UIInputModes.Physical, UIInputSettings.Instance.CurrentUIInputMode);
        }

        /// <summary>
        /// A nesting counter: each SuspendUpdate needs one ResumeUpdate. Interlocked keeps
        /// increments and decrements from different threads from being lost. UpdateSuspended is
        /// true while the count is above zero.
        /// </summary>
        private int _SuspendUpdate;

        public void SuspendUpdate()
        {
            System.Threading.Interlocked.Increment(ref _SuspendUpdate);
        }

        public void ResumeUpdate()
        {
            System.Threading.Interlocked.Decrement(ref _SuspendUpdate);
        }

        public bool UpdateSuspended
        {
            get
            {
                return _SuspendUpdate > 0;
            }
        }

        private void grid_Resize(object sender, EventArgs e)
        {
            grid.Rows.DefaultSize = _DefaultRowHeight;
        }

        private ILTComponent _ActiveRoot;

        public ILTComponent ActiveRoot
        {
            get
            {
                return _ActiveRoot;
            }
            set
            {
                // Compares against the current field, not against a value still waiting in the
                // queue, so setting the same new root twice before the deferred action runs queues
                // it twice.
                if (_ActiveRoot == value)
                    return;
                // The field is not changed here. ChangeActiveRoot runs later through the Deferrer,
                // so reading ActiveRoot right after setting it still returns the old root.
                Deferrer.EnqueueDeferredAction(delegate { ChangeActiveRoot(value); }, Deferrer.Priority.Highest);
            }
        }

        public event EventHandler ActiveRootChanged;

        /// <summary>
        /// Stores the new root, then finds its node anywhere in the tree by Name, expands it
        /// through AutoExpandNode, repaints and raises ActiveRootChanged. When the control is
        /// disposed or the new root is null, the field is still updated but no event is raised.
        /// </summary>
        protected virtual void ChangeActiveRoot(ILTComponent newValue)
        {
            _ActiveRoot = newValue;

            if (IsDisposed || ActiveRoot == null)
                return;

            LTComponentNode treeNode = FindNode((C1.Win.C1FlexGrid.Node)null, ActiveRoot);
            if (treeNode != null)
                AutoExpandNode(treeNode.Node);
            grid.Invalidate();
            OnActiveRootChanged();
        }

        protected virtual void OnActiveRootChanged()
        {
            if (ActiveRootChanged != null)
                ActiveRootChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Showing the column also makes selection extend, and shows the sync toolbar button and
        /// separator. The tree is changed afterwards: showing rebuilds it so AddNodeElements adds
        /// the style nodes, hiding removes only StyleGroupNode and StyleNode rows. While _IsReadXml
        /// is set, the column and toolbar still change but the tree is left as it is.
        /// </summary>
        public bool ShowMapScale
        {
            get
            {
                return Grid.Cols[ColMapScale].Visible;
            }
            set
            {
                if (Grid.Cols[ColMapScale].Visible == value)
                    return;
                Grid.Cols[ColMapScale].Visible = value;

                this.ExtendSelection = value;

                this.toolSyncMapScale2.Visible = value;
                // The separator is only ever made visible here. Hiding the column leaves it as it
                // was.
                if (value)
                    this.toolStripSeparator3.Visible = value;

                if (_IsReadXml)
                    return;

                if (value)
                    RebuildTree();
                else
                    RemoveScaleNodes();
            }
        }

        /// <summary>
        /// One flag drives the map-scale button, its separator and the sync button together. The
        /// getter reports only the map-scale button.
        /// </summary>
        public bool ShowMapScaleButton
        {
            get
            {
                return toolShowMapScale.Visible;
            }
            set
            {
                toolShowMapScale.Visible = value;
                toolStripSeparator3.Visible = value;
                toolSyncMapScale2.Visible = value;
            }
        }

        private bool _syncMapScale;

        /// <summary>
        /// A plain flag with no side effects here. It seeds the sync toolbar toggle on load and is
        /// saved by WriteXml.
        /// </summary>
        public bool SyncMapScale
        {
            get
            {
                return _syncMapScale;
            }
            set
            {
                _syncMapScale = value;
            }
        }

        /// <summary>
        /// If True, then each new selected node will extend the selection instead of replacing the selection.
        /// E.g. if a scale node is selected the user can select another scale node et select all scale nodes.
        /// </summary>
        public bool ExtendSelection { get; set; }

        /// <summary>
        /// If true then when the selected node outside the expanded nodes then
        /// the other nodes will be collapsed.
        /// </summary>
        public bool AutoExpand { get; set; }

        /// <summary>
        /// If true then each time the node is directly selected the other nodes will been collapsed.
        /// </summary>
        public bool AutoCollapse { get; set; }

        /// <summary>
        /// If true then ShowNode will automatically expand the nodes to show the node.
        /// </summary>
        public bool AutoShowExpand { get; set; }

        /// <summary>
        /// With AutoCollapse on, every other node on the same level is collapsed first.
        /// EnsureVisible then opens the node's ancestors. With AutoExpand on, a collapsed node is
        /// expanded through CollapseNode, which marks that node as restricted while the change
        /// runs.
        /// </summary>
        public void AutoExpandNode(C1.Win.C1FlexGrid.Node node)
        {
            if (node == null)
                return;
            if (AutoCollapse)
            {
                // Starts at the first sibling and walks along the level, so siblings before and
                // after the node are both covered.
                for (C1.Win.C1FlexGrid.Node n = node.FirstSibling; n != null;  n = n.NextNode)
                {
                    if (n != node)
                        CollapseNode(n, false);
                }
            }
            node.EnsureVisible();
            if (AutoExpand && !node.Expanded)
            {
                CollapseNode(node, true);
            }
        }

        /// <summary>
        /// Shows a component by expanding the parents node.
        /// </summary>
        /// <param name="component"></param>
        public void AutoShowNode(ILTComponent component)
        {
            if (component == null)
                return;
            LTComponentNode subjectNode = null;
            // Walks up the WindowlessComponent parent chain until a component that has a node is
            // found. A component that is hidden in the tree therefore shows its nearest visible
            // ancestor. The search ends with no node at a component that is not a
            // WindowlessComponent or that has no parent.
            while ((subjectNode = FindNode((Node)null, component)) == null)
            {
                if (subjectNode == null)
                {
                    if (component is WindowlessComponent)
                    {
                        component = ((WindowlessComponent)component).Parent;
                        if (component == null)
                            break;
                        continue;
                    }
                    break;
                }
            }
            if (subjectNode != null && subjectNode.Node != null)
            {
                // The node is revealed only when AutoShowExpand is on or its parent is already
                // expanded. A top-level node has no parent, so it is revealed only when
                // AutoShowExpand is on.
                if (AutoShowExpand || 
                    (subjectNode.Node.Parent != null &&
                     subjectNode.Node.Parent.Expanded))
                {
                    // Scrolling is suspended during EnsureVisible, and ShowCell scrolls once
                    // afterwards to the node's row.
                    Grid.SuspendShowCell();
                    try
                    {
                        subjectNode.Node.EnsureVisible();
                    }
                    finally
                    {
                        Grid.ResumeShowCell();
                    }
                    Grid.ShowCell(subjectNode.Node.Row.Index, -1);
                }
            }

            Grid.Invalidate();
        }

        /// <summary>
        /// Only the node that CollapseNode is working on is protected. When no node is restricted,
        /// every collapse or expand goes ahead.
        /// </summary>
        private void grid_BeforeCollapse(object sender, RowColEventArgs e)
        {
            if (_CollapseRestrictNode == null)
                return;
            Row row = grid.Rows[e.Row];
            if (row.Node == _CollapseRestrictNode)
                e.Cancel = true;
        }

        /// <summary>
        /// Set only for the duration of a CollapseNode call. CollapseAll and ExpandAll clear it
        /// first, so no stale restriction cancels their changes.
        /// </summary>
        protected C1.Win.C1FlexGrid.Node _CollapseRestrictNode = null;

        /// <summary>
        /// Klappt alle Knoten zu.
        /// </summary>
        /// <param name="suspendRecording">Wenn true, wird das Zuklappen nicht in den aufgeklappten Knoten vermerkt.</param>
        public void CollapseAll(bool suspendRecording = false)
        {
            // With suspendRecording, grid_AfterCollapse ignores the collapses, so _ExpandedNodes
            // keeps the names and a later RebuildTree can expand them again. The counter is
            // decreased in finally, even if a collapse throws.
            if (suspendRecording)
                _SuspendExpandedNodeRecording++;
            try
            {
                _CollapseRestrictNode = null;
                foreach (Row row in grid.Rows)
                {
                    if (row.Node != null)
                        row.Node.Collapsed = true;
                }
                // Clears the grid's current row after collapsing.
                grid.Row = -1;
            }
            finally
            {
                if (suspendRecording)
                    _SuspendExpandedNodeRecording--;
            }
        }

        /// <summary>
        /// Not suspended, so each expansion passes through grid_AfterCollapse and adds the node's
        /// name to _ExpandedNodes.
        /// </summary>
        public void ExpandAll()
        {
            _CollapseRestrictNode = null;
            foreach (Row row in grid.Rows)
            {
                if (row.Node != null)
                    row.Node.Expanded = true;
            }
        }

        /// <summary>
        /// Despite its name it can expand: expand = true sets Collapsed to false. The restriction
        /// is cleared in finally, so an exception does not leave a node protected.
        /// </summary>
        public void CollapseNode(C1.Win.C1FlexGrid.Node node, bool expand = false)
        {
            _CollapseRestrictNode = node;
            try
            {
                node.Collapsed = !expand;
            }
            finally
            {
                _CollapseRestrictNode = null;
            }
        }

        /// <summary>
        /// The explorer's own selection, separate from the grid's cursor and range. SelectedNodes
        /// returns this list itself, so code that adds to it directly (as UpdateSelectedNodes does)
        /// raises no SelectNode events.
        /// </summary>
        private List<LTComponentNode> _SelectedNodes = new List<LTComponentNode>();

        /// <summary>
        /// The anchor for Shift ranges and for the same-parent and same-root checks.
        /// AddSelectedNode sets it and ClearSelectedNodes resets it, while RemoveSelectedNode
        /// leaves it unchanged.
        /// </summary>
        private LTComponentNode _LastSelectedNode;

        public List<LTComponentNode> SelectedNodes
        {
            get
            {
                return _SelectedNodes;
            }
        }

        public event EventHandler BeginSelectingNodes;
        public event EventHandler<LTComponentNodeEventArgs> SelectNode;
        public event EventHandler EndSelectingNodes;
        public event EventHandler SelectedNodesCleared;
        public event EventHandler<LTComponentNodeEventArgs> DeselectNode;

        /// <summary>
        /// Raises a single SelectedNodesCleared instead of a DeselectNode for each node.
        /// </summary>
        public void ClearSelectedNodes()
        {
            _LastSelectedNode = null;
            _SelectedNodes.Clear();
            OnSelectedNodesCleared();
            Grid.Invalidate();
        }
        /// <summary>
        /// Adding a node twice is ignored. SelectNode fires before the anchor moves, so handlers
        /// still see the previous _LastSelectedNode.
        /// </summary>
        public void AddSelectedNode(LTComponentNode node)
        {
            if (_SelectedNodes.Contains(node))
                return;
            _SelectedNodes.Add(node);
            OnSelectNode(new LTComponentNodeEventArgs() { Node = node });
            _LastSelectedNode = node;
            Grid.Invalidate();
        }
        public void RemoveSelectedNode(LTComponentNode node)
        {
            if (!_SelectedNodes.Contains(node))
                return;
            _SelectedNodes.Remove(node);
            OnDeselectNode(new LTComponentNodeEventArgs() { Node = node });
            Grid.Invalidate();
        }

        /// <summary>
        /// Rebuilds the list from each component's own selected flag under ActiveRoot. Only
        /// descendants of the root node are checked, not the root itself. Nodes are added straight
        /// to the list, so apart from SelectedNodesCleared no events fire, and the anchor stays
        /// null.
        /// </summary>
        public void UpdateSelectedNodes()
        {
            ClearSelectedNodes();

            LTComponentNode rootNode = FindNode(ActiveRoot);
            if (rootNode == null)
                return;

            GetSelectedNodes(SelectedNodes, rootNode);
        }

        /// <summary>
        /// Depth-first over every child node. Each WindowlessComponentNode whose GetSelected is
        /// true is added. A child without an LTComponentNode ends the recursion at the null check.
        /// </summary>
        void GetSelectedNodes(List<LTComponentNode> liste, LTComponentNode startNode)
        {
            if (startNode == null || startNode.Node == null || startNode.Node.Nodes == null)
                return;
            foreach (C1.Win.C1FlexGrid.Node rc in startNode.Node.Nodes)
            {
                LTComponentNode node = rc.LTNode();
                if (node is WindowlessComponentNode && ((WindowlessComponentNode)node).GetSelected())
                    liste.Add(((WindowlessComponentNode)node));
                GetSelectedNodes(liste, node);
            }
        }

        protected virtual void OnSelectNode(LTComponentNodeEventArgs args)
        {
            if (SelectNode != null)
                SelectNode(this, args);
        }

        protected virtual void OnDeselectNode(LTComponentNodeEventArgs args)
        {
            if (DeselectNode != null)
                DeselectNode(this, args);
        }

        /// <summary>
        /// The main selection rule. Modifier keys are read once and dropped when the new node's
        /// component has a different parent than the anchor's, or sits under a different root. A
        /// plain click on the only selected node does nothing. Without Ctrl or Shift the selection
        /// is cleared first. Shift under the same parent selects a range by index, and any other
        /// case toggles the clicked node. Begin and End events bracket every path, including the
        /// early returns.
        /// </summary>
        void INodeHandlerHost.OnSelectNode(LTComponentNode node)
        {
            Keys mkc = ModifierKeys;
            OnBeginSelectNodes();
            try
            {
                if (node is WindowlessComponentNode && _LastSelectedNode is WindowlessComponentNode)
                {
                    // Compared through the components' Parent, so siblings in the grid whose
                    // components have different parents still lose the modifiers.
                    if (((WindowlessComponentNode)node).WindowlessComponent?.Parent !=
                        ((WindowlessComponentNode)_LastSelectedNode).WindowlessComponent?.Parent)
                        mkc = Keys.None;
                }

                var curRoot = node.Node.Root();
                var startRoot = _LastSelectedNode == null ? null : _LastSelectedNode.Node.Root();
                if (startRoot != null && curRoot != null && (startRoot.Key != curRoot.Key))
                    mkc = Keys.None;
                // Avoids clearing and re-adding, and the events that would cause, when the click
                // changes nothing.
                if (mkc == Keys.None && SelectedNodes.Count == 1 && SelectedNodes.Contains(node))
                    return;

                // The comparison is for equality, so Ctrl and Shift held together match neither
                // and the selection is cleared first.
                if (mkc != Keys.Control && mkc != Keys.Shift)
                    ClearSelectedNodes();
                if (mkc == Keys.Shift && _LastSelectedNode != null && _LastSelectedNode.Node != null &&
                    NodeExplorerExtensionMethods.Parent(_LastSelectedNode.Node) != null &&
                    node != null && node.Node != null && NodeExplorerExtensionMethods.Parent(node.Node) != null &&
                    _LastSelectedNode.Node.Parent.Key == node.Node.Parent.Key)
                {
                    // The range runs from the lower to the higher index. Example: anchor at index
                    // 5, already selected, and a Shift click at index 2. Nodes 2, 3 and 4 are
                    // added, 5 is skipped as a duplicate, and the anchor ends at 4.
                    LTComponentNode startNode = _LastSelectedNode.Node.Index < node.Node.Index ? _LastSelectedNode : node;
                    LTComponentNode endNode = _LastSelectedNode.Node.Index < node.Node.Index ? node : _LastSelectedNode;
                    for (; startNode != null; )
                    {
                        AddSelectedNode(startNode);
                        if (startNode == endNode)
                            break;
                        Node n = startNode.Node.NextNode;
                        if (n != null)
                            startNode = n.LTNode();
                    }
                    return;
                }
                if (SelectedNodes.Contains(node))
                    RemoveSelectedNode(node);
                else
                    AddSelectedNode(node);
            }
            finally
            {
                OnEndSelectNodes();
            }
        }

        /// <summary>
        /// Public wrappers so outside code can bracket a batch of selection changes the same way
        /// clicks do.
        /// </summary>
        public void BeginSelectNodes()
        {
            OnBeginSelectNodes();
        }

        public void EndSelectNodes()
        {
            OnEndSelectNodes();
        }

        protected void OnBeginSelectNodes()
        {
            if (BeginSelectingNodes != null)
                BeginSelectingNodes(this, EventArgs.Empty);
        }

        protected void OnEndSelectNodes()
        {
            if (EndSelectingNodes != null)
                EndSelectingNodes(this, EventArgs.Empty);
        }

        protected void OnSelectedNodesCleared()
        {
            if (SelectedNodesCleared != null)
                SelectedNodesCleared(this, EventArgs.Empty);
        }

        private void grid_RowColChange(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The container whose components form the tree.
        /// </summary>
        private ILTContainer rootNode = null;

        public ILTContainer RootNode
        {
            get
            {
                return rootNode;
            }
            set
            {
                // A disposed control ignores the new root, and the same root does not trigger a
                // rebuild.
                if (IsDisposed)
                    return;

                if (rootNode == value)
                    return;
                rootNode = value;
                // The field changes at once, but the tree is rebuilt later through the Deferrer.
                // RootNodeChanged fires only after that rebuild.
                Deferrer.EnqueueDeferredAction(delegate 
                {
                    RebuildTree();
                    this.OnRootNodeChanged();
                }, Deferrer.Priority.Normal);
            }
        }

        /// <summary>
        /// A component gets no node when it is null, is not a WindowlessComponent, or its type
        /// (inherited attributes included) carries HideNode or HideNodeAndChildNodes. It also gets
        /// none when its parent hides its children, or its Control's type carries
        /// HideNodeAndChildNodes. Only the direct parent is checked here; CouldBeVisible also
        /// checks the grandparent.
        /// </summary>
        protected virtual bool IsComponentHidden(ILTComponent parent, ILTComponent c)
        {
            if (c == null)
                return true;
            if (c.GetType().IsDefined(typeof(HideNode), true))
                return true;
            if (c.GetType().IsDefined(typeof(HideNodeAndChildNodes), true))
                return true;
            WindowlessComponent subject = c as WindowlessComponent;
            if (subject == null)
                return true;
            if (subject.Parent != null && IsComponentChildsHidden(subject.Parent))
                return true;
            if (subject.Control != null && subject.Control.GetType().IsDefined(typeof(HideNodeAndChildNodes), true))
                return true;
            return false;
        }

        protected virtual bool IsComponentChildsHidden(ILTComponent c)
        {
            return IsComponentChildsHiddenDefault(c);
        }
        /// <summary>
        /// Checks the component itself and then two ancestor levels. For component C with parent P
        /// and grandparent G, P is checked with depth 2 and G with depth 1; G's parent is not
        /// checked.
        /// </summary>
        public bool CouldBeVisible(ILTComponent c)
        {
            if (IsComponentHidden(null, c))
                return false;
            if (InternalParentHidesChilds(c, 2))
                return false;
            return true;
        }
        private bool InternalParentHidesChilds(ILTComponent c, int maxSearchDepth)
        {
            if (maxSearchDepth <= 0 || c == null)
                return false;
            var parent = (c as WindowlessComponent)?.Parent;
            if (parent == null)
                return false;
            if (IsComponentChildsHidden(parent))
                return true;
            return InternalParentHidesChilds(parent, maxSearchDepth - 1);
        }

        /// <summary>
        /// Static so other code can apply the same rule without an explorer instance. c must not be
        /// null, since GetType is called on it.
        /// </summary>
        public static bool IsComponentChildsHiddenDefault(ILTComponent c)
        {
            if (c.GetType().IsDefined(typeof(HideChildNodes), true))
                return true;
            if (c.GetType().IsDefined(typeof(HideNodeAndChildNodes), true))
                return true;
            return false;
        }

        /// <summary>
        /// A root that is itself a WindowlessComponent is yielded first, so it becomes a top-level
        /// node, followed by its non-deleted direct items. Deeper levels are added by AddNodes
        /// through OrderedComponentEnumerator.
        /// </summary>
        protected virtual IEnumerable<ILTComponent> ComponentEnumerator(ILTContainer container)
        {
            if (container == null)
                yield break;
            if (container is WindowlessComponent)
                yield return (ILTComponent)container;
            foreach (ILTComponent c in container.Items)
            {
                if (c.Deleted)
                    continue;
                yield return c;
            }
        }

        /// <summary>
        /// Yields the container's items in reverse when the parent node asks for reversed children.
        /// Deleted items are not filtered here; AddNodes skips them.
        /// </summary>
        protected virtual IEnumerable<ILTComponent> OrderedComponentEnumerator(LTComponentNode parent, ILTContainer container)
        {
            bool ord = parent != null && parent.UseReverseOrderedChilds;
            if (container == null)
                yield break;
            foreach (ILTComponent c in ord ? Enumerable.Reverse((IEnumerable<ILTComponent>)container.Items) : container.Items)
            {
                yield return c;
            }
        }

        public event EventHandler RootNodeChanged;

        /// <summary>
        /// Erstellt die Knoten neu.
        /// </summary>
        public void RebuildTree()
        {
            // Runs with redrawing off, between BeforeNodesAdded and AfterNodesAdded. It disposes
            // every node, adds the whole tree again, then re-expands the names saved in
            // _ExpandedNodes. The selection list is emptied without SelectedNodesCleared, because
            // the old node objects have just been disposed.
            if (IsDisposed || Deleted)
                return;

            grid.Redraw = false;
            try
            {
                OnBeforeNodesAdded();
                try
                {
                    RemoveTree(null);
                    AddNodes(null, ComponentEnumerator(rootNode));
                    RestoreExpandedNodes();
                    _SelectedNodes.Clear();
                }
                finally
                {
                    OnAfterNodesAdded();
                }
            }
            finally
            {
                grid.Redraw = true;
            }
        }

        protected void RestoreExpandedNodes()
        {
            // Turns the saved name list into a lookup; a name listed twice becomes one key.
            Dictionary<String, Boolean> l = new Dictionary<String, Boolean>();
            foreach (string expandedName in _ExpandedNodes)
            {
                l[expandedName] = true;
            }
            foreach (Node n in Grid.Nodes)
            {
                RestoreExpandedNode(n, l);
            }
        }

        /// <summary>
        /// Works bottom-up: children first, then the node. A node whose parent is collapsed is
        /// collapsed too. Otherwise a node whose Name is in the lookup with true is expanded, and
        /// any other node is collapsed. Example: with the saved list {"A"}, node A is expanded and
        /// all its children are collapsed unless their names are also saved.
        /// </summary>
        void RestoreExpandedNode(C1.Win.C1FlexGrid.Node node, Dictionary<String, Boolean> expandedNodes)
        {
            LTComponentNode nodeAsLTComponentNode = null;
            foreach (Node n in node.Nodes)
            {
                RestoreExpandedNode(n, expandedNodes);
            }
            if (node.Parent?.Collapsed ?? false)
            {
                node.Collapsed = true;
                return;
            }
            nodeAsLTComponentNode = node.Row.LTNode();
            if (nodeAsLTComponentNode != null)
            {
                if (expandedNodes.ContainsKey(nodeAsLTComponentNode.Name))
                {
                    if (expandedNodes[nodeAsLTComponentNode.Name])
                        node.Expanded = true;
                    else
                        node.Collapsed = true;
                }
                else
                    node.Collapsed = true;
            }
            else
                node.Collapsed = true;
        }

        /// <summary>
        /// Records the Name of each expanded node that has at least one child, and recurses into
        /// every child, including children of collapsed nodes. Dictionary.Add throws
        /// ArgumentException when two expanded nodes share a Name; WriteXml catches and reports
        /// this.
        /// </summary>
        public void SaveNodeState(LTComponentNode node, Dictionary<String, Boolean> state)
        {
            if (node == null || node.Node == null)
                return;
            if (node.Node.Expanded && node.Node.FirstChild != null)
                state.Add(node.Name, true);
            foreach (C1.Win.C1FlexGrid.Node n in node.Node.Nodes)
            {
                SaveNodeState(n.LTNode(), state);
            }
        }

        /// <summary>
        /// A name present with true expands the node and a missing name collapses it. A name
        /// present with false leaves the node unchanged. Recurses into every descendant.
        /// </summary>
        public void RestoreNodeState(LTComponentNode node, Dictionary<String, Boolean> state)
        {
            if (node == null || node.Node == null)
                return;
            if (state.ContainsKey(node.Name))
            {
                if (state[node.Name])
                    node.Node.Expanded = true;
            }
            else
                node.Node.Expanded = false;
            foreach (C1.Win.C1FlexGrid.Node n in node.Node.Nodes)
            {
                RestoreNodeState(n.LTNode(), state);
            }
        }

        /// <summary>
        /// Entfernt alle MapScale-Knoten.
        /// </summary>
        protected void RemoveScaleNodes()
        {
            // Collects the style rows first and removes them afterwards, because removing rows
            // while enumerating grid.Rows would change the collection being enumerated.
            if (IsDisposed || Deleted)
                return;

            grid.Redraw = false;
            try
            {
                List<int> removeNodes = new List<int>();
                List<Node> subNodes = new List<Node>();
                foreach (Row n in grid.Rows)
                {
                    LTComponentNode r = n.LTNode();
                    if (r is StyleGroupNode || r is StyleNode)
                    {
                        subNodes.Add(r.Node);
                        removeNodes.Add(n.Index);
                    }
                }
                // Disposes the LTComponentNodes first, while their rows still exist.
                DisposeNodes(subNodes);
                // Rows are removed from the highest index down, so each removal leaves the
                // remaining indices valid. Example: rows 4, 5 and 9 are removed as 9, 5, 4.
                removeNodes.Reverse();
                foreach (int i in removeNodes)
                {
                    grid.RemoveItem(i);
                }
            }
            finally
            {
                grid.Redraw = true;
            }
        }

        protected virtual void OnRootNodeChanged()
        {
            if (RootNodeChanged != null)
                RootNodeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Finds the node by the component's Name anywhere in the tree. It disposes that node and
        /// its whole subtree, takes it out of the grid, and raises NodesRemoved. Returns the
        /// now-disposed LTComponentNode, or null if no node matched.
        /// </summary>
        public LTComponentNode RemoveNode(ILTComponent component)
        {
            if (component == null)
                return null;
            LTComponentNode subNode = FindNode((C1.Win.C1FlexGrid.Node)null, component);
            if (subNode == null || subNode.Node == null)
                return null;
            C1.Win.C1FlexGrid.Node node = subNode.Node;
            DisposeNodes(new[] { node });
            node.RemoveNode();
            OnNodesRemoved();
            return subNode;
        }

        /// <summary>
        /// null means the whole tree. All nodes are disposed, and the row count is cut to the fixed
        /// rows, so the header row stays.
        /// </summary>
        protected void RemoveTree(LTComponentNode node)
        {
            if (IsDisposed)
                return;
            if (node == null)
            {
                DisposeNodes(Grid.Nodes);
                Grid.Rows.Count = Grid.Rows.Fixed;
                OnNodesRemoved();
            }
            else
            {
                if (node.Node != null)
                {
                    DisposeNodes(new[] { node.Node });
                    node.Node.RemoveNode();
                    OnNodesRemoved();
                }
            }
        }

        /// <summary>
        /// Depth-first, children before parents. Key is cleared before Dispose, so GetNode and
        /// FindNode no longer return the disposed object.
        /// </summary>
        protected void DisposeNodes(IEnumerable<C1.Win.C1FlexGrid.Node> nodes)
        {
            foreach (C1.Win.C1FlexGrid.Node node in nodes)
            {
                DisposeNodes(node.Nodes);
                LTComponentNode n = GetNode(node);
                if (n != null)
                {
                    node.Key = null;
                    n.Dispose();
                }
            }
        }

        LTComponentNode GetNode(C1.Win.C1FlexGrid.Node node)
        {
            // A node whose Key is not an LTComponentNode, including a cleared Key, counts as
            // having none.
            if (node == null || !(node.Key is LTComponentNode))
                return null;
            return (LTComponentNode)node.Key;
        }

        /// <summary>
        /// Searches the entire tree from the top level.
        /// </summary>
        public LTComponentNode FindNode(ILTComponent component)
        {
            return (FindNode((C1.Win.C1FlexGrid.Node)null, component));
        }

        protected LTComponentNode FindNode(C1.Win.C1FlexGrid.Node startNode, ILTComponent component)
        {
            if (component == null)
                return null;
            // A null startNode means the top-level nodes. Otherwise only the descendants of
            // startNode are searched, not startNode itself.
            C1.Win.C1FlexGrid.Node[] nodes = ((startNode == null) ? Grid.Nodes : startNode.Nodes);
            foreach (C1.Win.C1FlexGrid.Node node in nodes)
            {
                if (node != null)
                {
                    // Pre-order search that compares Names and returns the first match, so two
                    // components with the same Name resolve to the same node. Nodes whose Key is
                    // not an LTComponentNode are not searched below.
                    if ((node.Key is LTComponentNode))
                    {
                        if (((LTComponentNode)node.Key).Name == component.Name)
                            return (LTComponentNode)node.Key;
                        else
                        {
                            LTComponentNode ret = FindNode(node, component);
                            if (ret != null)
                                return ret;
                        }
                    }
                }
            }
            return null;
        }

        protected static LTComponentNode GetParentNode(LTComponentNode node)
        {
            // The parent's Key is cast directly, so it must be an LTComponentNode or null.
            if (node != null && node.Node != null && node.Node.Parent != null)
                return (LTComponentNode)node.Node.Parent.Key;
            return null;
        }

        /// <summary>
        /// A null parent adds the component at the top level. A parent without a node in the tree
        /// means nothing is added and null is returned. The new node is collapsed and returned,
        /// looked up again by Name after AddNodes, which may have reused an existing node.
        /// </summary>
        public LTComponentNode AddNode(ILTComponent parent, ILTComponent component)
        {
            List<ILTComponent> liste = new List<ILTComponent>();
            liste.Add(component);
            LTComponentNode parentNode = null;
            if (parent != null)
            {
                parentNode = FindNode(parent);
                if (parentNode == null)
                    return null;
            }
            OnBeforeNodesAdded();
            try
            {
                AddNodes(parentNode, liste);
                LTComponentNode n = FindNode(component);
                if(n != null)
                    n.Node.Collapsed = true;
                return n;
            }
            finally
            {
                OnAfterNodesAdded();
            }
        }

        /// <summary>
        /// Handles each non-deleted component: an existing node with the same Name is reused,
        /// otherwise a node is created unless the component is hidden. Children of a container are
        /// added under the new node, or under parentNode when the component is hidden, so children
        /// of a hidden component move up one level. Style nodes come last via AddNodeElements.
        /// </summary>
        protected void AddNodes(LTComponentNode parentNode, IEnumerable<ILTComponent> components)
        {
            foreach (ILTComponent c in components)
            {
                if (c.Deleted)
                    continue;
                LTComponentNode n = FindNode(c);
                // For a node already in the tree, its real grid parent decides whether children
                // are reversed. For a new node, the node itself is passed to
                // OrderedComponentEnumerator.
                LTComponentNode parent = GetParentNode(n);
                if (parent == null)
                    parent = parentNode;
                if (!IsComponentHidden(parentNode?.Item, c) && n == null)
                {
                    n = AddNode(parentNode, c);
                }
                if (c is ILTContainer && !IsComponentChildsHidden(c))
                {
                    // When the component got no node, or the grid add was cancelled, n is null or
                    // parentNode. Its children then attach to parentNode.
                    AddNodes(n ?? parentNode, OrderedComponentEnumerator(parent == null ? n : parent, (ILTContainer)c));
                }
                AddNodeElements(n);
            }
        }

        /// <summary>
        /// The node addition hierarchy changes.
        /// - BeforeNodesAdded: User should not change the objects while the nodes are been added.
        /// - AfterNodesAdded: By several composition when the nodes had been added things like node selection are usefull
        /// - NodesRemoved: When the nodes were removed. Often used to rebuild things that need to be relayouted if the nodes changed.
        /// </summary>
        public event EventHandler BeforeNodesAdded;

        /// <summary>
        /// A nesting counter. Only the outermost call raises BeforeNodesAdded, and
        /// OnAfterNodesAdded raises AfterNodesAdded only when the count falls back to zero. For
        /// example, AddNode called inside RebuildTree raises no extra pair of events.
        /// </summary>
        protected virtual void OnBeforeNodesAdded()
        {
            if (_NodesAdding == 0)
            {
                _NodesAdding++;
                if (BeforeNodesAdded != null)
                    BeforeNodesAdded(this, EventArgs.Empty);
            }
            else
                _NodesAdding++;
        }

        public event EventHandler AfterNodesAdded;

        protected virtual void OnAfterNodesAdded()
        {
            _NodesAdding--;
            // Clamped at zero, so an extra After call cannot leave the counter negative and block
            // the next Before event.
            if (_NodesAdding <= 0)
            {
                _NodesAdding = 0;
                if (AfterNodesAdded != null)
                    AfterNodesAdded(this, EventArgs.Empty);
            }
        }

        public event EventHandler NodesRemoved;

        protected virtual void OnNodesRemoved()
        {
            if (NodesRemoved != null)
                NodesRemoved(this, EventArgs.Empty);
        }
        private int _NodesAdding;

        /// <summary>
        /// Kann verwendet werden um eigene Knoten zu erstellen.
        /// </summary>
        public Func<LTComponentNode, ILTComponent, LTComponentNode> CreateNodeHandler { get; set; }

        /// <summary>
        /// A CreateNodeHandler that returns a node overrides everything else. Otherwise the node
        /// type follows the component type, with Paper, CompoundLayer and the legend-visibility
        /// interface tested before the general WindowlessComponent case. Anything else gets a plain
        /// LTComponentNode.
        /// </summary>
        protected virtual LTComponentNode CreateNode(LTComponentNode parent, ILTComponent component)
        {
            if (component == null)
                return null;

            LTComponentNode node = CreateNodeHandler?.Invoke(parent, component);
            if (node != null)
                return node;

            if (component is Paper)
            {
                return new PaperNode(this, (Paper)component);
            }
            else if (component is CompoundLayer)
            {
                CompoundLayerNode cln = new CompoundLayerNode(this, (CompoundLayer)component);
                return cln;
            }
            else if (component is BriveVik.WindowlessComponents.Special.Predefined.Legends.VisibilityControllers.IBoundLegendVisibilityControllerProperty)
            {
                return new LegendComponentNode(this, (WindowlessComponent)component);
            }
            else if (component is WindowlessComponent)
            {
                return new WindowlessComponentNode(this, (WindowlessComponent)component);
            }
            return new LTComponentNode(this, component);
        }

        /// <summary>
        /// Creates the node, works out its place among its siblings, and adds it to the grid. When
        /// a BeforeNodeAdded handler cancels, the parent is returned instead of null, so AddNodes
        /// puts the component's children under that parent.
        /// </summary>
        protected virtual LTComponentNode AddNode(LTComponentNode parent, ILTComponent component)
        {
            LTComponentNode node = CreateNode(parent, component);
            if (node == null)
                return null;
            int pos = GetInsertPosition(parent, node);
            Node subNode = AddNode(parent, node, pos);
            if (subNode == null)
                return parent;
            return node;
        }

        /// <summary>
        /// Moves a node one step at a time, first up, then down, until it is at the index or a move
        /// fails. Example: from 5 to 2 takes three MoveUp calls. If the index is beyond the
        /// parent's child count, it returns after the upward phase without moving down.
        /// </summary>
        protected void MoveNodeToIndex(C1.Win.C1FlexGrid.Node node, int index)
        {
            if (node == null || index < 0)
                return;
            if (node.Index == index)
                return;
            while (node.Index > index && node.Move(C1.Win.C1FlexGrid.NodeMoveEnum.MoveUp))
                ;

            if (node.Parent != null && node.Parent.Nodes.Length <= index)
                return;

            while (node.Index < index && node.Move(C1.Win.C1FlexGrid.NodeMoveEnum.MoveDown))
                ;
        }

        /// <summary>
        /// BeforeNodeAdded may cancel, or replace the parent, node and position; the values from
        /// args are used after it. A null parent adds a top-level node at the end of the grid,
        /// otherwise the node becomes the parent's last child and is then moved to insertPosition.
        /// -1 leaves it at the end.
        /// </summary>
        protected virtual C1.Win.C1FlexGrid.Node AddNode(LTComponentNode parent, LTComponentNode cNode, int insertPosition)
        {
            NodeAddedEventArgs args = new NodeAddedEventArgs();
            args.Parent = parent;
            args.Node = cNode;
            args.InsertPosition = insertPosition;

            OnBeforeNodeAdded(args);

            if (args.Cancel)
                return null;

            parent = args.Parent;
            cNode = args.Node;
            insertPosition = args.InsertPosition;

            C1.Win.C1FlexGrid.Node node = null;
            if (parent != null)
            {
                node = parent.Node.AddNode(NodeTypeEnum.LastChild, null, cNode, null);
            }
            else
            {
                node = Grid.Rows.AddNode(0);
            }

            if (node != null)
            {
                if (insertPosition > -1)
                    MoveNodeToIndex(node, insertPosition);

                // The grid node and the LTComponentNode refer to each other. GetNode and FindNode
                // rely on Key, and the handlers rely on Node.
                cNode.Node = node;
                node.Key = cNode;
                // The caption goes into the column whose index equals the fixed row count. With
                // one fixed row that is column 1, the node column.
                node.Row[Grid.Rows.Fixed] = cNode.Item.Caption;

                // -1 keeps the grid's default row height; any other value sets a height for this
                // row only.
                int height = cNode.GetPreferedHeight();
                if (height > -1)
                    node.Row.Height = height;

                OnAfterNodeAdded(args);
            }

            return node;
        }

        public event EventHandler<NodeAddedEventArgs> BeforeNodeAdded;

        protected virtual void OnBeforeNodeAdded(NodeAddedEventArgs args)
        {
            if (BeforeNodeAdded != null)
                BeforeNodeAdded(this, args);
        }

        public event EventHandler<NodeAddedEventArgs> AfterNodeAdded;

        protected virtual void OnAfterNodeAdded(NodeAddedEventArgs args)
        {
            if (AfterNodeAdded != null)
                AfterNodeAdded(this, args);
        }

        /// <summary>
        /// Only when the map-scale column is visible and the node wraps a WindowlessComponent.
        /// Styles with category value 0 go directly under the component node; each other category
        /// gets a StyleGroupNode holding its styles. Nodes already present by Name are skipped, so
        /// calling this again does not add duplicates. Example: categories [0, 0, 3] give two
        /// StyleNodes under the component and one group with one StyleNode.
        /// </summary>
        protected virtual void AddNodeElements(LTComponentNode node)
        {
            if (!ShowMapScale)
                return;
            WindowlessComponentNode wcNode = node as WindowlessComponentNode;
            if (wcNode == null)
                return;
            IEnumerable<BriveVik.Maps.Providers.SpecialSupports.IScaleDependentStyleDescription> scaleDeps = wcNode.GetScaleDependentStyles();
            if (scaleDeps.Count() == 0)
                return;
            LTComponentNode pn = node;
            LTComponentNode parent = node;
            var groups = scaleDeps.GroupBy(s => s.Category);
            foreach (var group in groups)
            {
                BriveVik.Maps.Providers.SpecialSupports.ScaleDependentStyleCategories category = group.Key;
                parent = pn;
                if (category != 0)
                {
                    var sgn = new StyleGroupNode(this, wcNode.WindowlessComponent, category);
                    if (FindNode(pn.Node, sgn.Item) != null)
                        continue;
                    // If BeforeNodeAdded cancels the group, the whole category is skipped and its
                    // styles are not added anywhere.
                    Node addedNode = AddNode(pn, sgn, -1);
                    if (addedNode == null)
                        continue;
                    // The styles of this group go under the group node. The parent is reset to
                    // the component node for each group.
                    parent = sgn;
                }

                foreach (var style in group)
                {
                    var sn = new StyleNode(this, wcNode.WindowlessComponent, style);
                    if (FindNode(parent.Node, sn.Item) == null)
                        AddNode(parent, sn, -1);
                }
            }
        }

        /// <summary>
        /// When the component's parent now maps to a different node, the old node is disposed and
        /// removed, and the component is added again under the new parent, collapsed, together with
        /// its children and style nodes. Otherwise only its position among its siblings is updated.
        /// </summary>
        public void MoveNode(ILTComponent component)
        {
            if (component == null)
                return;
            LTComponentNode node = FindNode((Node)null, component);
            if (node == null)
                return;
            LTComponentNode parent = node.Node.Parent.LTNode();
            if (component is WindowlessComponent)
            {
                LTComponentNode newParent = FindNode(((WindowlessComponent)component).Parent);
                if (newParent != null && newParent != parent)
                {
                    RemoveNode(component);
                    AddNode(((WindowlessComponent)component).Parent, component);
                    return;
                }
            }
            int pos = GetInsertPosition(parent, node);
            if (pos > -1)
                MoveNodeToIndex(node.Node, pos);
        }

        /// <summary>
        /// The position is the component's index among the non-deleted items of its parent
        /// container, mirrored when the parent node reverses its children. Example: 4 live siblings
        /// with the component third (index 2), reversed, gives 4 - 1 - 2 = 1. It returns -1,
        /// meaning append, when the node is not a WindowlessComponent, has no WindowlessContainer
        /// parent, or is not found.
        /// </summary>
        protected virtual int GetInsertPosition(LTComponentNode parent, LTComponentNode node)
        {
            if (parent == null || node == null || parent.Item == null || !(node.Item is WindowlessComponent))
                return -1;
            WindowlessComponent wcNode = (WindowlessComponent)node.Item;
            WindowlessContainer wcContainer = wcNode.Parent as WindowlessContainer;
            if (wcContainer == null)
                return -1;
            int foundPos = -1;
            int siblingCount = 0;
            int cur = -1;
            foreach (ILTComponent wc in wcContainer.Items.Cast<ILTComponent>())
            {
                if (wc.Deleted)
                    continue;
                // cur and siblingCount both count the live siblings, so siblingCount is the number
                // of non-deleted items once the loop ends.
                cur++;
                siblingCount++;
                if (wc == wcNode)
                    foundPos = cur;
            }
            if (foundPos < 0)
                return foundPos;
            bool useReverseOrderedChilds = parent.UseReverseOrderedChilds;
            return useReverseOrderedChilds ? siblingCount - 1 - foundPos : foundPos;
        }

        protected List<NodeHandler> NodeHandlers { get; private set; }

        /// <summary>
        /// A linear search that returns the first match; null means no handler draws or handles
        /// that column.
        /// </summary>
        protected NodeHandler FindNodeHandler(int colIndex)
        {
            foreach (NodeHandler nh in NodeHandlers)
            {
                if (nh.ColIndex == colIndex)
                    return nh;
            }
            return null;
        }

        private void grid_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            // Fixed rows are left to the grid. The cell being edited is also skipped while the
            // editor is open, so the editor is not painted over.
            if (e.Row < grid.Rows.Fixed)
                return;
            if (grid.Row == e.Row && grid.Col == e.Col && grid.Editor != null)
                return;
            try
            {
                NodeHandler nh = FindNodeHandler(e.Col);
                if (nh != null)
                    nh.DrawCell(e);
            }
            catch (Exception ex)
            {
                // A failure in drawing one cell is reported and does not reach the grid's paint
                // code.
                HandleError("NodeExplorer.OwnerDrawCell", ex);
            }
        }

        /// <summary>
        /// Every handler in this control reports through the same TimeSpanErrorReporting instance.
        /// </summary>
        protected void HandleError(string msg, Exception ex)
        {
            TraceHelper.TraceAndReportError(msg, ex, _tser, true, true);
        }

        TimeSpanErrorReporting _tser = new TimeSpanErrorReporting(1000);

        /// <summary>
        /// Bearbeitet werden kann nur über StartEditing und nur ein Knoten, der das Bearbeiten erlaubt.
        /// </summary>
        private void grid_BeforeEdit(object sender, RowColEventArgs e)
        {
            LTComponentNode node = grid.Rows[e.Row].LTNode();
            // Both conditions are needed: the flag set only during StartEditing, and a node that
            // allows editing. Rows without a node cannot be edited.
            e.Cancel = !_CanEditRow || !(node == null ? false : node.CanEditRow);
        }

        protected bool _CanEditRow;

        /// <summary>
        /// Returns without editing when there is no current row or its node does not allow editing.
        /// The flag is true only while Grid.StartEditing runs, so a BeforeEdit raised during that
        /// call can let the edit through. It is reset in finally even if starting fails.
        /// </summary>
        public void StartEditing()
        {
            if (grid.Row < 0 || !(grid.Rows[grid.Row].LTNode()?.CanEditRow ?? false))
                return;
            _CanEditRow = true;
            try
            {
                Grid.StartEditing();
            }
            finally
            {
                _CanEditRow = false;
            }
        }

        private void grid_AfterEdit(object sender, RowColEventArgs e)
        {
        }

        private void grid_ValidateEdit(object sender, ValidateEditEventArgs e)
        {
            // The column's handler checks or applies the edited value. The grid is repainted
            // whether or not a handler exists.
            NodeHandler nh = FindNodeHandler(e.Col);
            if (nh != null)
                nh.ValidateEdit(e);
            Grid.Invalidate();
        }

        private void grid_StartEdit(object sender, RowColEventArgs e)
        {
            try
            {
                NodeHandler nh = FindNodeHandler(e.Col);
                if (nh != null)
                    nh.StartEdit(e);
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        private void grid_SetupEditor(object sender, RowColEventArgs e)
        {
            try
            {
                NodeHandler nh = FindNodeHandler(e.Col);
                if (nh != null)
                    nh.SetupEditor(e);
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        /// <summary>
        /// A capturing handler, if set, takes the press no matter which column was hit. Otherwise
        /// the handler of the hit column does. Handlers see only presses on data cells, and a press
        /// outside any cell is cancelled so the grid does not act on it.
        /// </summary>
        private void grid_BeforeMouseDown(object sender, BeforeMouseDownEventArgs e)
        {
            try
            {
                NodeHandler nh = CaptureNodeHandler;
                HitTestInfo hit = grid.HitTest(e.Location());
                if (hit.Column >= grid.Cols.Fixed && hit.Row >= grid.Rows.Fixed)
                {
                    if (nh == null)
                        nh = FindNodeHandler(hit.Column);
                    if (nh != null)
                        nh.HandleMouseDown(hit, e);
                }
                if (hit.Row < 0 || hit.Column < 0)
                    e.Cancel = true;
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        /// <summary>
        /// While set, mouse and cell-enter events go to this handler instead of the one for the hit
        /// column. In MouseMove and MouseUp it gets the event even outside data cells.
        /// </summary>
        public NodeHandler CaptureNodeHandler;

        /// <summary>
        /// True only while a handler's HandleMouseClick runs, so code called from it can tell it is
        /// inside a click. The finally resets it even if the handler throws.
        /// </summary>
        public bool IsHandlingClick { get; private set; }

        private void grid_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                NodeHandler nh = CaptureNodeHandler;
                HitTestInfo hit = grid.HitTest(e.Location);

                IsHandlingClick = true;

                try
                {
                    if (hit.Column >= grid.Cols.Fixed && hit.Row >= grid.Rows.Fixed)
                    {
                        if (nh == null)
                            nh = FindNodeHandler(hit.Column);
                        if (nh != null)
                            nh.HandleMouseClick(hit, e);
                    }
                }
                finally
                {
                    IsHandlingClick = false;
                }

                // Das ContextMenu der Überschrift behandeln.
                if (hit.Column > 0 && hit.Row <= 0)
                {
                    // Row -1 (space below the last row) counts as well as header row 0, for any
                    // column other than 0. A right click opens the main context menu at the click
                    // point. A left click clears the node selection and the grid cursor and
                    // focuses the grid.
                    if (e.Button == MouseButtons.Right)
                    {
                        ContextMenuStrip.Show(Grid, e.Location);
                    }
                    if (e.Button == MouseButtons.Left)
                    {
                        ClearSelectedNodes();
                        Grid.Select(-1, -1);
                        grid.Focus();
                    }
                }

            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        private void grid_BeforeDoubleClick(object sender, BeforeMouseDownEventArgs e)
        {
            try
            {
                NodeHandler nh = CaptureNodeHandler;
                HitTestInfo hit = grid.HitTest(e.Location());
                if (hit.Column >= grid.Cols.Fixed && hit.Row >= grid.Rows.Fixed)
                {
                    if (nh == null)
                        nh = FindNodeHandler(hit.Column);
                    if (nh != null)
                        nh.HandleDoubleClick(hit, e);
                }
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        private void grid_MouseDown(object sender, MouseEventArgs e)
        {
            // Capturing the mouse keeps MouseMove and MouseUp coming to the grid while the button
            // is held outside it; grid_MouseUp releases it.
            Grid.Capture = true;
        }

        private void grid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                NodeHandler nh = CaptureNodeHandler;
                HitTestInfo hit = grid.HitTest(e.Location);
                // Row -1 (outside the rows) still picks a handler, so the handler can hide its own
                // tooltip. With no handler at all, the control hides the tooltip itself.
                if (hit.Column >= grid.Cols.Fixed && (hit.Row >= grid.Rows.Fixed || hit.Row == -1))
                {
                    if (nh == null)
                        nh = FindNodeHandler(hit.Column);
                }
                if (nh != null)
                {
                    if (hit.Row == -1)
                        nh.HideTooltip();
                    else
                        nh.HandleMouseMove(hit, e);
                }
                else
                    HideToolTip();
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer.MouseMove", ex);
            }
        }

        private void grid_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                NodeHandler nh = CaptureNodeHandler;
                HitTestInfo hit = grid.HitTest(e.Location);

                // Outside a data cell only a capturing handler gets the release.
                if (hit.Column >= grid.Cols.Fixed && hit.Row >= grid.Rows.Fixed && nh == null)
                    nh = FindNodeHandler(hit.Column);

                if (nh != null)
                    nh.HandleMouseUp(hit, e);

                // Releases the capture taken in grid_MouseDown.
                Grid.Capture = false;
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        /// <summary>
        /// Leitet das Betreten einer Zelle an den zuständigen NodeHandler weiter.
        /// </summary>
        private void grid_MouseEnterCell(object sender, RowColEventArgs e)
        {
            try
            {
                NodeHandler nh = CaptureNodeHandler;
                if (e.Col >= grid.Cols.Fixed && e.Row >= grid.Rows.Fixed)
                {
                    if (nh == null)
                        nh = FindNodeHandler(e.Col);
                    if (nh != null)
                        nh.HandleMouseCellEnter(e);
                }
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        private void grid_MouseLeaveCell(object sender, RowColEventArgs e)
        {
            try
            {
                NodeHandler nh = CaptureNodeHandler;
                if (e.Col >= grid.Cols.Fixed && e.Row >= grid.Rows.Fixed)
                {
                    if (nh == null)
                        nh = FindNodeHandler(e.Col);
                    if (nh != null)
                        nh.HandleMouseCellLeave(e);
                }
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        private void Grid_MouseLeave(object sender, EventArgs e)
        {
            // Also stops the tooltip timer, so a pending tooltip does not appear after the mouse
            // has left.
            HideToolTip();
        }

        public event EventHandler<LTComponentNodeEventArgs> NodeDubbleClick;

        protected virtual void OnNodeDubbleClick(LTComponentNode node)
        {
            if (NodeDubbleClick != null)
                NodeDubbleClick(this, new LTComponentNodeEventArgs() { Node = node });
        }

        /// <summary>
        /// The explicit interface members are what the node handlers call. Each forwards to a
        /// protected virtual raiser, so subclasses can intercept the notification before the public
        /// event fires.
        /// </summary>
        void INodeHandlerHost.OnNodeDubbleClick(LTComponentNode node)
        {
            OnNodeDubbleClick(node);
        }

        public event EventHandler<NodePropertiesEventArgs> NodeProperties;

        protected virtual void OnNodeProperties(System.Drawing.Point location, LTComponentNode node)
        {
            if (NodeProperties != null)
                NodeProperties(this, new NodePropertiesEventArgs() { Node = node, Location = location });
        }

        void INodeHandlerHost.OnNodeProperties(System.Drawing.Point location, LTComponentNode node)
        {
            OnNodeProperties(location, node);
        }

        public event EventHandler<LTComponentNodeEventArgs> StartDragNode;

        protected virtual void OnStartDragNode(LTComponentNode node)
        {
            if (StartDragNode != null)
                StartDragNode(this, new LTComponentNodeEventArgs() { Node = node });
        }

        void INodeHandlerHost.StartDragNode(LTComponentNode node)
        {
            OnStartDragNode(node);
        }

        public event EventHandler<ScaleChangedArgs> ScaleChanged;

        protected virtual void OnScaleChanged(ScaleChangedArgs args)
        {
            if (ScaleChanged != null)
                ScaleChanged(this, args);
        }

        void INodeHandlerHost.OnScaleChanged(ScaleChangedArgs args)
        {
            OnScaleChanged(args);
        }

        public event EventHandler<NodePropertiesEventArgs> ScaleProperties;

        protected virtual void OnScaleProperties(System.Drawing.Point location, LTComponentNode node)
        {
            if (ScaleProperties != null)
                ScaleProperties(this, new NodePropertiesEventArgs() { Node = node, Location = location });
        }

        void INodeHandlerHost.OnScaleProperties(System.Drawing.Point location, LTComponentNode node)
        {
            OnScaleProperties(location, node);
        }

        private void grid_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // A key already handled by an earlier subscriber is ignored.
                if (e.Handled)
                    return;

                // KeyData must match exactly, so Ctrl+Shift+A and similar combinations do not
                // trigger these shortcuts.
                if (e.KeyData == ((Keys)Keys.A | Keys.Control))
                {
                    Select(SelectMode.SelectAll);
                }
                if (e.KeyData == ((Keys)Keys.D | Keys.Control))
                {
                    Select(SelectMode.DeselectAll);
                }
                if (e.KeyData == ((Keys)Keys.I | Keys.Control))
                {
                    Select(SelectMode.InvertSelection);
                }
                if (e.KeyData == (Keys)Keys.F2)
                {
                    if (Grid.Row < 0 || Grid.Col < 0)
                        return;
                    // Editing always happens in the node column, so the cursor is moved there
                    // before StartEditing checks whether the row allows it.
                    if (Grid.Col != ColNodes)
                        Grid.Col = ColNodes;
                    StartEditing();
                }
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        private void grid_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Only plain Up and Down match. After the grid has moved its cursor, the node of
                // the new row is selected through the same path as a click.
                if (e.KeyData == Keys.Up && grid.Row >= grid.Rows.Fixed && grid.Col >= grid.Cols.Fixed)
                    ((INodeHandlerHost)this).OnSelectNode(grid.Rows[grid.Row].LTNode());
                if (e.KeyData == Keys.Down && grid.Row >= grid.Rows.Fixed && grid.Col >= grid.Cols.Fixed)
                    ((INodeHandlerHost)this).OnSelectNode(grid.Rows[grid.Row].LTNode());
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer", ex);
            }
        }

        public void Select(SelectMode mode)
        {
            // Every call is logged to telemetry with the mode, even calls that end up changing
            // nothing.
            Services.Telemetry.LogAction(this.GetType().ToString(), new Dictionary<string, string>() { { "Select", mode.ToString() } }, null);
            switch (mode)
            {
                case SelectMode.SelectAll:
                    {
                        // Selects all children of the parent of the first selected node. With
                        // nothing selected, or a top-level first node, it returns at once; Begin
                        // and End events are still paired in the second case.
                        LTComponentNode rootnode = this.SelectedNodes.FirstOrDefault();
                        if (rootnode == null || rootnode.Node == null)
                            return;
                        BeginSelectNodes();
                        try
                        {
                            C1.Win.C1FlexGrid.Node parent = rootnode.Node.Parent;
                            if (parent == null)
                                return;
                            ClearSelectedNodes();
                            for (C1.Win.C1FlexGrid.Node n = parent.FirstChild; n != null; n = n.NextNode)
                            {
                                AddSelectedNode(n.LTNode());
                            }
                        }
                        finally
                        {
                            EndSelectNodes();
                        }
                    }
                    break;
                case SelectMode.DeselectAll:
                    BeginSelectNodes();
                    try
                    {
                        ClearSelectedNodes();
                    }
                    finally
                    {
                        EndSelectNodes();
                    }
                    break;
                case SelectMode.InvertSelection:
                    {
                        // With no selection this turns into SelectAll, which returns at once
                        // because there is no selected node whose siblings could be taken.
                        if (this.SelectedNodes.Count == 0)
                        {
                            Select(SelectMode.SelectAll);
                            return;
                        }
                        // Snapshot taken before clearing, so membership is tested against the old
                        // selection. Example: siblings A, B, C, D with B and D selected become A
                        // and C. Selected nodes under other parents are dropped.
                        LTComponentNode[] oldSelection = this.SelectedNodes.ToArray();
                        LTComponentNode rootnode = this.SelectedNodes.First();
                        C1.Win.C1FlexGrid.Node parent = rootnode.Node.Parent;
                        if (parent == null)
                            return;
                        BeginSelectNodes();
                        try
                        {
                            ClearSelectedNodes();
                            for (C1.Win.C1FlexGrid.Node n = parent.FirstChild; n != null; n = n.NextNode)
                            {
                                LTComponentNode node = n.LTNode();
                                if (!oldSelection.Contains(node))
                                {
                                    AddSelectedNode(node);
                                }
                            }
                        }
                        finally
                        {
                            EndSelectNodes();
                        }
                    }
                    break;
            }
        }

        public event EventHandler<LTComponentNodeEventArgs> CheckChanged;

        protected virtual void OnCheckChanged(LTComponentNode node)
        {
            if (CheckChanged != null)
                CheckChanged(this, new LTComponentNodeEventArgs() { Node = node });
        }

        void INodeHandlerHost.OnCheckChanged(LTComponentNode node)
        {
            OnCheckChanged(node);
        }


        /// <summary>
        /// Raised for expanding as well as collapsing. The component's Name is added to
        /// _ExpandedNodes when the node is now expanded, and removed when collapsed. Recording is
        /// skipped while _SuspendExpandedNodeRecording is above zero, and for rows without a named
        /// component.
        /// </summary>
        private void grid_AfterCollapse(object sender, RowColEventArgs e)
        {
            if (_SuspendExpandedNodeRecording > 0 || e.Row < 0)
                return;
            Row row = grid.Rows[e.Row];
            Node node = row.Node;
            LTComponentNode n = node.LTNode();
            string key = n?.Item?.Name;
            if (string.IsNullOrEmpty(key))
                return;
            if (node.Expanded)
            {
                // Checked first so a name is not added twice; Remove on a missing name does
                // nothing.
                if (!_ExpandedNodes.Contains(key))
                    _ExpandedNodes.Add(key);
            }
            else
            {
                _ExpandedNodes.Remove(key);
            }
        }

        /// <summary>
        /// Counts callers that want collapses not recorded in _ExpandedNodes; CollapseAll uses it.
        /// </summary>
        protected int _SuspendExpandedNodeRecording = 0;

        /// <summary>
        /// While true, ShowMapScale changes only the column and toolbar, and leaves the tree
        /// untouched.
        /// </summary>
        protected bool _IsReadXml = false;
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper l = new LTXmlWriterHelper(writer);
            // The attribute named AutoExpand holds AutoCollapse, the same flag the auto-expand
            // toolbar toggle is loaded from.
            l.WriteAttributeString("AutoExpand", AutoCollapse);
            l.WriteAttributeString("ShowMapScale", ShowMapScale);
            l.WriteAttributeString("SyncMapScale", SyncMapScale);
            SizeF autoScaleFactor = this.GetAutoScaleFactor();
            // Widths are divided by the control's auto-scale factor, so the saved value does not
            // depend on display scaling. Example: a 300-pixel column at factor 1.5 is saved as
            // 200.
            l.WriteAttributeString("ColNodeWidth", (int)(Grid.Cols[ColNodes].Width / autoScaleFactor.Width));
            l.WriteAttributeString("ColMapScaleWidth", (int)(Grid.Cols[ColMapScale].Width / autoScaleFactor.Width));
            l.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
            // The saved list is rebuilt from the current tree, replacing what grid_AfterCollapse
            // has recorded. If SaveNodeState throws, the list stays empty and an empty
            // ExpandedNodes element is written.
            _ExpandedNodes.Clear();
            try
            {
                Dictionary<String, Boolean> l2 = new Dictionary<String, Boolean>();
                foreach (C1.Win.C1FlexGrid.Node n in Grid.Nodes)
                {
                    SaveNodeState(n.LTNode(), l2);
                }
                _ExpandedNodes.AddRange(l2.Keys);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceAndReportError(ex, true, true);
            }
            l.Write("ExpandedNodes", _ExpandedNodes, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
        }

        /// <summary>
        /// Names of expanded nodes. grid_AfterCollapse updates it, WriteXml rebuilds it from the
        /// tree, and RestoreExpandedNodes applies it on each RebuildTree.
        /// </summary>
        protected SerializableStringList _ExpandedNodes = new SerializableStringList();

        /// <summary>
        /// -2 means no row recorded yet. HitTest reports -1 outside the rows, so using -2 lets the
        /// first DragOver reach the handler even there.
        /// </summary>
        private int _LastDragOverRow = -2;

        private void grid_DragEnter(object sender, DragEventArgs e)
        {
        }

        private void grid_DragLeave(object sender, EventArgs e)
        {
            // Drag events go to the handler of the first non-fixed column, the node column,
            // whichever column the pointer is over.
            NodeHandler nh = FindNodeHandler(Grid.Cols.Fixed);
            if (nh != null)
                nh.HandleDragLeave(e);
            // Reset so the next DragOver reaches the handler again, even over the same row as
            // before.
            _LastDragOverRow = -2;
        }


        int INodeHandlerHost.LastDragOverRow
        {
            get
            {
                return _LastDragOverRow;
            }
            set
            {
                // Set by the handlers. The grid is repainted only when the row changes.
                if(value == _LastDragOverRow)
                    return;
                _LastDragOverRow = value;
                Grid.Invalidate();
            }
        }

        private void grid_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                Point pos = Grid.PointToClient(new Point(e.X, e.Y));
                HitTestInfo hit = Grid.HitTest(pos);
                // The handler is called only when the hovered row differs from the recorded one.
                // The recorded value changes only when a handler sets LastDragOverRow.
                if (_LastDragOverRow != hit.Row)
                {
                    NodeHandler nh = FindNodeHandler(Grid.Cols.Fixed);
                    if (nh != null)
                        nh.HandleDragOver(hit, e);
                }

                // Auto-scroll near the edges during a drag: within 16 pixels of the bottom the
                // grid scrolls down one row.
                if(pos.Y > Grid.Height -16)
                {
                    Grid.TopRow++;
                }
                else if(pos.Y < 16)
                {
                    // Near the top, lower TopRow values are tried one at a time until the grid
                    // keeps one. Row 0, the fixed row, is not tried. Example: from TopRow 10 it
                    // tries 9 first and stops if the grid keeps 9.
                    for (int row = Grid.TopRow - 1; row > 0; --row)
                    {
                        Grid.TopRow = row;
                        if(Grid.TopRow == row)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError("NodeExplorer.DragOver", ex);
            }
        }

        public event EventHandler<LTComponentNodeDragEventArgs> DragOverNode;

        protected virtual void OnDragOverNode(DragEventArgs args, LTComponentNode node)
        {
            if (DragOverNode != null)
                DragOverNode(this, new LTComponentNodeDragEventArgs() { Node = node, DragEventArgs = args });
        }

        void INodeHandlerHost.OnDragOverNode(DragEventArgs args, LTComponentNode node)
        {
            OnDragOverNode(args, node);
        }

        private void grid_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {

        }

        private void grid_DragDrop(object sender, DragEventArgs e)
        {
            Point pos = Grid.PointToClient(new Point(e.X, e.Y));
            HitTestInfo hit = Grid.HitTest(pos);

            // Dropping is handled by the node-column handler, like DragOver and DragLeave.
            NodeHandler nh = FindNodeHandler(Grid.Cols.Fixed);
            if (nh != null)
                nh.HandleDragDrop(hit, e);
        }

        public event EventHandler<LTComponentNodeDragEventArgs> DragDropNode;

        protected virtual void OnDragDropNode(DragEventArgs args, LTComponentNode node)
        {
            if (DragDropNode != null)
                DragDropNode(this, new LTComponentNodeDragEventArgs() { Node = node, DragEventArgs = args });
        }

        void INodeHandlerHost.OnDragDropNode(DragEventArgs args, LTComponentNode node)
        {
            OnDragDropNode(args, node);
        }

        public bool ContentWindowVisiblityTriState
        {
            get
            {
                // The default is read from WindowlessComponentNode on the first access and then
                // stored. Later changes to that default are not seen by this instance.
                if(_ContentWindowVisiblityTriState.HasValue == false)
                    _ContentWindowVisiblityTriState = WindowlessComponentNode.DefaultContentWindowVisiblityTriState;
                return _ContentWindowVisiblityTriState.Value;
            }
            set
            {
                _ContentWindowVisiblityTriState = value;
            }
        }
        bool? _ContentWindowVisiblityTriState;

        private DropTargetMonitor dtMon = new DropTargetMonitor();

        private void UIInputModeChanged(object sender, UIInputModeChangedEventArgs e)
        {
            // The settings event can fire at any time. Applying through the Deferrer changes the
            // row height later, as a queued action.
            ApplyDeferred(e.OldMode, e.NewMode);
        }

        private void ApplyDeferred(UIInputModes oldMode, UIInputModes newMode)
        {
            Deferrer.EnqueueDeferredAction(delegate 
            {
                Apply(oldMode, newMode);
            }, Deferrer.Priority.Normal);
        }

        private void Apply(UIInputModes oldMode, UIInputModes newMode)
        {
            // Only the switch from Physical to Touch adds ExtraItemHeight, and only the switch
            // back subtracts it. Any other combination leaves the height as it is.
            if (oldMode == newMode)
                return;
            if(oldMode == UIInputModes.Physical && newMode == UIInputModes.Touch)
            {
                _DefaultRowHeight += UIInputSettings.ExtraItemHeight;
            }
            else if(oldMode == UIInputModes.Touch && newMode == UIInputModes.Physical)
            {
                // The height is lowered only when it is above 16. For instance, a measured 13 plus
                // an extra height of 2 gives 15 in touch mode, and it stays 15 after switching
                // back.
                if (_DefaultRowHeight > 16)
                    _DefaultRowHeight -= UIInputSettings.ExtraItemHeight;
            }
            if(grid != null)
                grid.Rows.DefaultSize = _DefaultRowHeight;
        }

        private void InitCommands()
        {
            // The six built-in commands behind the toolbar and menu items. Subscribing to
            // UpdateCommands lets the collection ask for a refresh of every command.
            m_cmds = new CommandCollection();
            m_cmds.Add(cmdRefresh);
            m_cmds.Add(cmdExpandAll);
            m_cmds.Add(cmdCollapseAll);
            m_cmds.Add(cmdSwitchAutoExpand);
            m_cmds.Add(cmdSwitchShowMapScale);
            m_cmds.Add(cmdSwitchSyncMapScale);
            m_cmds.UpdateCommands += Commands_UpdateCommands;
        }

        /// <summary>
        /// Unhooks the event before clearing. Commands would build a new collection if read again
        /// afterwards.
        /// </summary>
        private void RemoveCommands()
        {
            if (m_cmds == null)
                return;
            m_cmds.UpdateCommands -= Commands_UpdateCommands;
            m_cmds.Clear();
            m_cmds = null;
        }

        public CommandCollection Commands
        {
            get
            {
                // Built lazily on first access, so OnLoad and AddExternalCommand can use it
                // without a separate init step.
                if (m_cmds == null)
                    InitCommands();
                return m_cmds;
            }
        }

        private CommandCollection m_cmds = null;

        public void UpdateCommands()
        {
            // Each command updates its own state from this explorer.
            foreach (Command cmd in Commands)
            {
                cmd.Update(this);
            }
        }

        private void Commands_UpdateCommands(object sender, EventArgs e)
        {
            UpdateCommands();
        }

        /// <summary>
        /// Brackets a series of AddExternalCommand calls, so the toolbar lays itself out only once
        /// at the end.
        /// </summary>
        public void BeginAddExternalCommand()
        {
            toolStrip.SuspendLayout();
        }
        public void EndAddExternalCommand()
        {
            toolStrip.ResumeLayout();
        }
        /// <summary>
        /// Binds the command to this explorer, updates it, and registers it in components, which
        /// disposes it with the control, and in Commands. A null position means no button of that
        /// kind. A negative position appends the button, after a separator if requested. Otherwise
        /// the button is inserted and the separator inserted at the same index, which pushes the
        /// button one place on: position 3 gives the separator at 3 and the button at 4.
        /// </summary>
        public void AddExternalCommand(NodeExplorerCommand cmd, int? insertToolbarButtonAt, int? insertMenuButtonAt, bool prependSeparator)
        {
            if (cmd == null)
                throw new ArgumentNullException();
            cmd.NodeExplorer = this;
            cmd.Update(this);
            components.Add(cmd);
            Commands.Add(cmd);

            if (insertToolbarButtonAt.HasValue)
            {
                int pos = insertToolbarButtonAt.Value;
                CommandBoundToolstripButton btn = new CommandBoundToolstripButton(cmd);
                if (pos < 0)
                {
                    if (prependSeparator)
                        toolStrip.Items.Add(new ToolStripSeparator());
                    toolStrip.Items.Add(btn);
                }
                else
                {
                    toolStrip.Items.Insert(pos, btn);
                    if (prependSeparator)
                        toolStrip.Items.Insert(pos, new ToolStripSeparator());
                }
                btn.Update();
            }
            if (insertMenuButtonAt.HasValue)
            {
                int pos = insertMenuButtonAt.Value;
                CommandBoundToolStripMenuItem btn = new CommandBoundToolStripMenuItem(cmd);
                if (pos < 0)
                {
                    if (prependSeparator)
                        contextMenuMain.Items.Add(new ToolStripSeparator());
                    contextMenuMain.Items.Add(btn);
                }
                else
                {
                    contextMenuMain.Items.Insert(pos, btn);
                    if (prependSeparator)
                        contextMenuMain.Items.Insert(pos, new ToolStripSeparator());
                }
                btn.Update();
            }
        }
        (string text, Point pt) _NextToolTip;
        /// <summary>
        /// Empty text hides the tooltip instead. Otherwise the text and point replace any pending
        /// ones, and the tooltip shows on the next timer tick, 400 ms per the designer setting, not
        /// at once.
        /// </summary>
        public void ShowToolTip(String text, System.Drawing.Point pt)
        {
            if (String.IsNullOrEmpty(text))
            {
                HideToolTip();
                return;
            }
            _NextToolTip = (text, pt);
            timerTooltip.Start();
        }

        public void HideToolTip()
        {
            timerTooltip.Stop();
            _NextToolTip = (null, System.Drawing.Point.Empty);
            ToolTip.Hide(grid);
        }

        private void timerTooltip_Tick(object sender, EventArgs e)
        {
            // Stopped first so each request shows the tooltip only once. Text cleared by
            // HideToolTip in the meantime shows nothing.
            timerTooltip.Stop();
            if (!String.IsNullOrEmpty(_NextToolTip.text))
                ToolTip.Show(_NextToolTip.text, grid, _NextToolTip.pt);
        }

        /// <summary>
        /// The assigned ServiceProvider is asked first. When it is null or returns null, the
        /// control's own GetService answers.
        /// </summary>
        public object GetService(Type serviceType)
        {
            object c = ServiceProvider?.GetService(serviceType);
            if (c != null)
                return c;
            return base.GetService(serviceType);
        }

        public IServiceProvider ServiceProvider
        {
            get
            {
                return _ServiceProvider;
            }
            set
            {
                _ServiceProvider = value;
            }
        }
        IServiceProvider _ServiceProvider;

        /// <summary>
        /// Unhooks commands, the drop monitor and the static input-mode event, and clears every
        /// event's subscriber list so this control no longer references its subscribers. These
        /// steps run even when disposing is false. Nodes and components are disposed only when
        /// disposing is true, and errors from detaching or disposing nodes are ignored.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            RemoveCommands();
            try
            {
                dtMon.Detach(grid);
            }
            catch { }
            UIInputSettings.Instance.UIInputModeChanged -= UIInputModeChanged;

            RootNodeChanged = null;
            ActiveRootChanged = null;
            NodeDubbleClick = null;
            BeginSelectingNodes = null;
            EndSelectingNodes = null;
            SelectNode = null;
            DeselectNode = null;
            SelectedNodesCleared = null;
            CheckChanged = null;
            NodeProperties = null;
            StartDragNode = null;
            DragOverNode = null;
            DragDropNode = null;
            BeforeNodesAdded = null;
            AfterNodesAdded = null;
            NodesRemoved = null;
            BeforeNodeAdded = null;
            AfterNodeAdded = null;
            ScaleChanged = null;
            ScaleProperties = null;

            CreateNodeHandler = null;

            if (disposing && !Grid.IsDisposed)
            {
                try
                {
                    DisposeNodes(Grid.Nodes);
                }
                catch { }
            }

            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Vom Designer erzeugter Code

        /// <summary>
        /// Designer-managed fields. Commands created with this container are disposed together with
        /// the control.
        /// </summary>
        private IContainer components;

        private CommandBoundToolstripButton btnRefresh;
        private ToolStripSeparator toolStripSeparator1;
        private C1EMFlexGrid grid;
        private CommandBoundToolstripButton btnExpandAll;
        private CommandBoundToolstripButton btnCollapseAll;
        private CommandBoundToolstripButton toolAutoExpand;
        private CommandBoundToolStripMenuItem toolRefresh;
        private ToolStripSeparator toolStripSeparator2;
        private CommandBoundToolStripMenuItem toolStripMenuItem1;
        private CommandBoundToolStripMenuItem toolCollapse;
        private ToolStripSeparator toolStripSeparator3;
        private CommandBoundToolstripButton toolShowMapScale;
        private System.Windows.Forms.ToolTip ToolTip;
        private EMToolbar toolStrip;
        private CommandBoundToolstripButton toolSyncMapScale2;
        private CommandExpandAll cmdExpandAll;
        private CommandCollapseAll cmdCollapseAll;
        private CommandRefresh cmdRefresh;
        private CommandSwitchAutoExpand cmdSwitchAutoExpand;
        private CommandSwitchShowMapScale cmdSwitchShowMapScale;
        private CommandSwitchShowSyncScale cmdSwitchSyncMapScale;
        private EMContextMenuStrip contextMenuMain;
        private System.Windows.Forms.Timer timerTooltip;

        /// <summary>
        /// Designer setup. The grid has three columns, one fixed row and its tree in column 1.
        /// Cells are owner-drawn, so grid_OwnerDrawCell paints them, and drops are manual, so the
        /// grid_Drag handlers receive drags. The context menu reuses the refresh, expand-all and
        /// collapse-all commands of the toolbar, and the tooltip timer fires after 400 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(NodeExplorer));
            this.toolStrip = new EMToolbar();
            this.btnRefresh = new CommandBoundToolstripButton();
            this.cmdRefresh = new CommandRefresh(this.components);
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btnExpandAll = new CommandBoundToolstripButton();
            this.cmdExpandAll = new CommandExpandAll(this.components);
            this.btnCollapseAll = new CommandBoundToolstripButton();
            this.cmdCollapseAll = new CommandCollapseAll(this.components);
            this.toolAutoExpand = new CommandBoundToolstripButton();
            this.cmdSwitchAutoExpand = new CommandSwitchAutoExpand(this.components);
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolShowMapScale = new CommandBoundToolstripButton();
            this.cmdSwitchShowMapScale = new CommandSwitchShowMapScale(this.components);
            this.toolSyncMapScale2 = new CommandBoundToolstripButton();
            this.cmdSwitchSyncMapScale = new CommandSwitchShowSyncScale(this.components);
            this.grid = new C1EMFlexGrid();
            this.contextMenuMain = new EMContextMenuStrip(this.components);
            this.toolRefresh = new CommandBoundToolStripMenuItem();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.toolStripMenuItem1 = new CommandBoundToolStripMenuItem();
            this.toolCollapse = new CommandBoundToolStripMenuItem();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.timerTooltip = new System.Windows.Forms.Timer(this.components);
            this.toolStrip.SuspendLayout();
            this.grid.BeginInit();
            this.contextMenuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnRefresh,
            this.toolStripSeparator1,
            this.btnExpandAll,
            this.btnCollapseAll,
            this.toolAutoExpand,
            this.toolStripSeparator3,
            this.toolShowMapScale,
            this.toolSyncMapScale2});
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Name = "toolStrip";
            // 
            // btnRefresh
            // 
            this.btnRefresh.Command = this.cmdRefresh;
            this.btnRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Padding = new Padding(1);
            // 
            // cmdRefresh
            // 
            this.cmdRefresh.NodeExplorerControl = this;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Padding = new Padding(1);
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // btnExpandAll
            // 
            this.btnExpandAll.Command = this.cmdExpandAll;
            this.btnExpandAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnExpandAll, "btnExpandAll");
            this.btnExpandAll.Name = "btnExpandAll";
            this.btnExpandAll.Padding = new Padding(1);
            // 
            // cmdExpandAll
            // 
            this.cmdExpandAll.NodeExplorerControl = this;
            // 
            // btnCollapseAll
            // 
            this.btnCollapseAll.Command = this.cmdCollapseAll;
            this.btnCollapseAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.btnCollapseAll, "btnCollapseAll");
            this.btnCollapseAll.Name = "btnCollapseAll";
            this.btnCollapseAll.Padding = new Padding(1);
            // 
            // cmdCollapseAll
            // 
            this.cmdCollapseAll.NodeExplorerControl = this;
            // 
            // toolAutoExpand
            // 
            this.toolAutoExpand.Command = this.cmdSwitchAutoExpand;
            this.toolAutoExpand.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolAutoExpand, "toolAutoExpand");
            this.toolAutoExpand.Name = "toolAutoExpand";
            this.toolAutoExpand.Padding = new Padding(1);
            // 
            // cmdSwitchAutoExpand
            // 
            this.cmdSwitchAutoExpand.NodeExplorerControl = this;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Padding = new Padding(1);
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolShowMapScale
            // 
            this.toolShowMapScale.Command = this.cmdSwitchShowMapScale;
            this.toolShowMapScale.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolShowMapScale, "toolShowMapScale");
            this.toolShowMapScale.Name = "toolShowMapScale";
            this.toolShowMapScale.Padding = new Padding(1);
            // 
            // cmdSwitchShowMapScale
            // 
            this.cmdSwitchShowMapScale.NodeExplorerControl = this;
            // 
            // toolSyncMapScale2
            // 
            this.toolSyncMapScale2.Command = this.cmdSwitchSyncMapScale;
            this.toolSyncMapScale2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolSyncMapScale2, "toolSyncMapScale2");
            this.toolSyncMapScale2.Name = "toolSyncMapScale2";
            this.toolSyncMapScale2.Padding = new Padding(1);
            // 
            // cmdSwitchSyncMapScale
            // 
            this.cmdSwitchSyncMapScale.NodeExplorerControl = this;
            // 
            // grid
            // 
            this.grid.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.grid.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.grid.AutoSearch = C1.Win.C1FlexGrid.AutoSearchEnum.FromTop;
            this.grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            this.grid.ClipboardCopyMode = C1.Win.C1FlexGrid.ClipboardCopyModeEnum.DataAndAllHeaders;
            resources.ApplyResources(this.grid, "grid");
            this.grid.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
            this.grid.DropMode = C1.Win.C1FlexGrid.DropModeEnum.Manual;
            this.grid.EditOptions = ((C1.Win.C1FlexGrid.EditFlags)((C1.Win.C1FlexGrid.EditFlags.AutoSearch | C1.Win.C1FlexGrid.EditFlags.Keyboard | C1.Win.C1FlexGrid.EditFlags.Standard)));
            this.grid.ExtendLastCol = true;
            this.grid.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.grid.Name = "grid";
            this.grid.Cols.Count = 3;
            this.grid.Rows.Count = 1;
            this.grid.Rows.DefaultSize = 19;
            this.grid.Rows.GlyphRow = 0;
            this.grid.ShowCellOnMouseUp = false;
            this.grid.StyleInfo = resources.GetString("grid.StyleInfo");
            this.grid.Tree.Column = 1;
            this.grid.Tree.Style = C1.Win.C1FlexGrid.TreeStyleFlags.CompleteLeaf;
            this.grid.BeforeMouseDown += new BeforeMouseDownEventHandler(this.grid_BeforeMouseDown);
            this.grid.BeforeDoubleClick += new BeforeMouseDownEventHandler(this.grid_BeforeDoubleClick);
            this.grid.MouseEnterCell += new RowColEventHandler(this.grid_MouseEnterCell);
            this.grid.MouseLeaveCell += new RowColEventHandler(this.grid_MouseLeaveCell);
            this.grid.MouseLeave += new EventHandler(this.Grid_MouseLeave);
            this.grid.RowColChange += new System.EventHandler(this.grid_RowColChange);
            this.grid.BeforeEdit += new RowColEventHandler(this.grid_BeforeEdit);
            this.grid.StartEdit += new RowColEventHandler(this.grid_StartEdit);
            this.grid.AfterEdit += new RowColEventHandler(this.grid_AfterEdit);
            this.grid.SetupEditor += new RowColEventHandler(this.grid_SetupEditor);
            this.grid.ValidateEdit += new ValidateEditEventHandler(this.grid_ValidateEdit);
            this.grid.BeforeCollapse += new RowColEventHandler(this.grid_BeforeCollapse);
            this.grid.AfterCollapse += new RowColEventHandler(this.grid_AfterCollapse);
            this.grid.OwnerDrawCell += new OwnerDrawCellEventHandler(this.grid_OwnerDrawCell);
            this.grid.DragDrop += new System.Windows.Forms.DragEventHandler(this.grid_DragDrop);
            this.grid.DragEnter += new System.Windows.Forms.DragEventHandler(this.grid_DragEnter);
            this.grid.DragOver += new System.Windows.Forms.DragEventHandler(this.grid_DragOver);
            this.grid.DragLeave += new System.EventHandler(this.grid_DragLeave);
            this.grid.GiveFeedback += new GiveFeedbackEventHandler(this.grid_GiveFeedback);
            this.grid.KeyDown += new KeyEventHandler(this.grid_KeyDown);
            this.grid.KeyUp += new KeyEventHandler(this.grid_KeyUp);
            this.grid.MouseClick += new MouseEventHandler(this.grid_MouseClick);
            this.grid.MouseDown += new MouseEventHandler(this.grid_MouseDown);
            this.grid.MouseMove += new MouseEventHandler(this.grid_MouseMove);
            this.grid.MouseUp += new MouseEventHandler(this.grid_MouseUp);
            this.grid.Resize += new System.EventHandler(this.grid_Resize);
            // 
            // contextMenuMain
            // 
            this.contextMenuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolRefresh,
            this.toolStripSeparator2,
            this.toolStripMenuItem1,
            this.toolCollapse});
            this.contextMenuMain.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuMain, "contextMenuMain");
            // 
            // toolRefresh
            // 
            this.toolRefresh.Command = this.cmdRefresh;
            resources.ApplyResources(this.toolRefresh, "toolRefresh");
            this.toolRefresh.Name = "toolRefresh";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Command = this.cmdExpandAll;
            resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            // 
            // toolCollapse
            // 
            this.toolCollapse.Command = this.cmdCollapseAll;
            resources.ApplyResources(this.toolCollapse, "toolCollapse");
            this.toolCollapse.Name = "toolCollapse";
            // 
            // timerTooltip
            // 
            this.timerTooltip.Interval = 400;
            this.timerTooltip.Tick += new System.EventHandler(this.timerTooltip_Tick);
            // 
            // NodeExplorer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grid);
            this.Controls.Add(this.toolStrip);
            this.Name = "NodeExplorer";
            this.Load += new System.EventHandler(this.NodeExplorer2_Load);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.grid.EndInit();
            this.contextMenuMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
