/*
 * Shows the element hierarchy of an aggregation structure as a multi-select tree of owner-drawn
 * rounded boxes. Changes to the structure, visibility or sort order lead to a deferred Rebuild.
 * Rebuild recreates the top-level nodes and restores expanded and selected nodes and the scroll
 * position by comparing _NodeTag values (structure plus key). Deeper levels load lazily: a
 * placeholder child marks an element with content, BeforeExpand swaps it for base-layer elements,
 * and AfterCollapse puts it back. While painting, nodes ask the host through events for a border
 * colour and a location count. Mouse handlers turn presses, moves and releases into drag, hover
 * and click events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Comparison;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Controls.TreeViews;
using BriveVik.Common.Graphics.SpecialForms;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Aggregation.Properties;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.UI.TypeConverters;
using BriveVik.Common.TypeConverter;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands;
using BriveVik.Maps.Providers;
using BriveVik.Common.Logging;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Theming.Winforms.FlatStyleSupport;
using BriveVik.WindowlessComponents.Selektion;
using System.Linq;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.Aggregation.UI.TypeEditors;
using Resources = BriveVik.Easymap.Aggregation.Properties.Resources;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView
{
    /// <summary>
    /// Treeview, das die Struktur der Aggregationsbauspiene zeigt.
    /// </summary>
    public partial class OrganigrammTreeView : MultiSelTreeView, IFlatAppearanceSupport
    {
        /// <summary>
        /// Bit flags that select what Draw and GetNodeDisplayText show. DrawBoth is
        /// DrawKey|DrawName combined. It is the fallback when a node is not hosted in an
        /// OrganigrammTreeView.
        /// </summary>
        [Flags]
        public enum DrawOptions : short
        {
            DrawKey = 1,
            DrawName = 2,
            DrawSperrung = 4,
            DrawAnzahlBausteine = 8,
            DrawAnzahlStandorte = 16,
            DrawBoth = 3,
        }

        /// <summary>
        /// Plain values, not flags. Only SortKeySelector reads them, and only for the top level of
        /// the tree.
        /// </summary>
        public enum SortOptions : short
        {
            SortByKey = 1,
            SortByName = 2,
            SortNordSued = 3,
            SortWestOst = 4,
        }

        /// <summary>
        /// Pairs each SortOptions value with a resource text by position in two parallel arrays, so
        /// both arrays must keep the same order.
        /// </summary>
        public class SortOptionsConverter : KlartextTypeConverter
        {
            public SortOptionsConverter()
                : base(new object[]
                    {
                        SortOptions.SortByKey,
                        SortOptions.SortByName,
                        SortOptions.SortNordSued,
                        SortOptions.SortWestOst,
                    },
                    new[]
                    {
                        OrganigramCommands_Resources.SortByKey,
                        OrganigramCommands_Resources.SortByName,
                        OrganigramCommands_Resources.SortNordSued,
                        OrganigramCommands_Resources.SortWestOst
                    })
            {
            }


            /// <summary>
            /// False makes the standard list non-exclusive, so values outside the four listed
            /// entries are also accepted.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }
        }
        /// <summary>
        /// Normales TreeNode für Gebietseinheit
        /// </summary>
        private class OrganigrammTreeNode : BaseMultiSelTreeNode
        {
            /// <summary>
            /// One format object is shared by every node. Draw sets NoWrap on it each time, and
            /// that flag then stays for all later uses.
            /// </summary>
            private static StringFormat s_sfCenter;
            private static Pen s_treeViewLine;
            private bool m_bEnabled;
            private bool m_bSelected;

            static OrganigrammTreeNode()
            {
                s_treeViewLine = new Pen(SystemColors.WindowText, 1);
                // Works on a clone so that changing the alignment does not alter the shared
                // GenericDefault instance.
                s_sfCenter = (StringFormat)StringFormat.GenericDefault.Clone();
                s_sfCenter.Alignment = StringAlignment.Center;
                s_sfCenter.LineAlignment = StringAlignment.Center;
                s_treeViewLine.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
            }

            /// <summary>
            /// Whether the node is drawn enabled
            /// </summary>
            public override bool Enabled
            {
                // Kept only as a local flag.
                get { return m_bEnabled; }
                set { m_bEnabled = value; }
            }
            public override bool Selected
            {
                get { return m_bSelected; }
                set
                {
                    // Skips an unchanged value to avoid needless repaints. A real change
                    // invalidates only this node's bounds, which requires the node to be in a tree
                    // view already.
                    if (m_bSelected == value)
                        return;
                    m_bSelected = value;
                    TreeView.Invalidate(Bounds);
                }
            }

            protected internal override void OnTreeViewChanged() { }

            private DrawOptions DrawOption
            {
                // Reads the option from the hosting view. Without one it falls back to key and
                // name only, with no lock icons, counts or location marker.
                get
                {
                    OrganigrammTreeView otv = TreeView as OrganigrammTreeView;
                    if (otv != null)
                        return otv.DrawOption;

                    return DrawOptions.DrawBoth;
                }
            }

            /// <summary>
            /// Prefers the aggregation element's Name, then INameProperty. A null result makes
            /// GetNodeDisplayText leave out the name part.
            /// </summary>
            internal static string GetAreaName(ILayerElement lel)
            {
                AggregationStructureElement ase = lel as AggregationStructureElement;
                if (ase != null)
                    return ase.Name;

                INameProperty ina = lel as INameProperty;
                if (ina != null)
                    return ina.Name;

                return null;
            }
            /// <summary>
            /// Delegates to the view so the current draw options apply. Outside such a view the
            /// element's ToString is used.
            /// </summary>
            private string GetDisplayText(ILayerElement lel)
            {
                OrganigrammTreeView otv = TreeView as OrganigrammTreeView;
                if (otv != null)
                    return otv.GetNodeDisplayText(lel);
                else
                    return lel.ToString();
            }

            /// <summary>
            /// Returns null for non-aggregation elements. It returns an empty string when counting
            /// is off or the count is zero, and otherwise the count's digits. Draw skips the badge
            /// for both null and empty.
            /// </summary>
            private string GetSubNodeDisplayText(ILayerElement lel)
            {
                AggregationStructureElement ase = lel as AggregationStructureElement;
                if (ase == null)
                    return null;

                StringBuilder sb = new StringBuilder();

                if ((DrawOption & DrawOptions.DrawAnzahlBausteine) == DrawOptions.DrawAnzahlBausteine)
                {
                    int iBausteine = ase.AnzahlBausteine;
                    if (iBausteine > 0)
                        sb.Append(iBausteine);
                }

                return sb.ToString();
            }

            private bool UseFlatStyle()
            {
                // False when the node has no hosting OrganigrammTreeView.
                return (TreeView as OrganigrammTreeView)?.UseFlatStyle() ?? false;
            }

            private int PixVal(int n)
            {
                // Scales a design pixel value for the tree view's DPI. All margins and pen widths
                // in Draw go through this.
                return TreeView.GetDpiAware(n);
            }

            /// <summary>
            /// Painting order: clear the row, then fill the rounded box (with a gradient overlay
            /// unless flat), then gray outline, optional coloured border, selection hatch, centred
            /// label, lock icons, building-block badge, and finally location icon and count. Later
            /// steps draw over earlier ones.
            /// </summary>
            public override void Draw(DrawTreeNodeEventArgs e)
            {
                _NodeTag nt = e.Node.Tag as _NodeTag;

                // Kann passieren, dass NodeTag noch nicht vergeben ist, bei einem TreeView mit Virtual Nodes
                if (nt == null)
                    return;

                // Wir können uns das leider nicht sparen
                if (TreeView == null)
                    return;

                // Converts to the drawing library's rectangle, which RoundedRect and the lock
                // helper expect.
                BriveVik.Drawing.Rectangle bounds = e.Bounds.FromGDI();

                using(System.Drawing.SolidBrush sb = new SolidBrush(this.BackColor))
                    e.Graphics.FillRectangle(sb, e.Bounds);

                // Shrinks the box by a scaled 2 pixels, half above and half below, to leave a gap
                // between rows. With a factor of 1, a row of 20 gives a box at Y+1 with height 18.
                int heightMargin = PixVal(2);
                bounds.Height = bounds.Height - heightMargin;
                bounds.Y = bounds.Y + heightMargin / 2;

                IDistrictData dist = null;
                AggregationStructure ags = nt.GeographicStructure as AggregationStructure;
                // District data exists only for an aggregation structure with a property store.
                // Otherwise the box stays light gray and locks are drawn as all-allowed.
                if (ags != null && ags.DistrictPropertyStore != null)
                    dist = ags.DistrictPropertyStore.GetDistrictData(nt.Key);

                BriveVik.Drawing.Brush fill = BriveVik.Drawing.Brushes.LightGray;
                if (dist != null)
                {
                    // A fully transparent solid fill would make the box invisible, so white
                    // replaces it. Any other brush, including non-solid ones, is used as is.
                    if(dist.Fill is BriveVik.Drawing.SolidBrush && ((BriveVik.Drawing.SolidBrush)dist.Fill).Color.A == 0)
                    {
                        fill = BriveVik.Drawing.Brushes.White;
                    }
                    else
                    {
                        fill = dist.Fill;
                    }
                }

                var g = e.Graphics.FromGDI();

                bool flat = UseFlatStyle();

                // The corner radius is a quarter of the height using integer division, so a box of
                // 18 gets 4. Flat style uses square corners.
                int round = flat ? 0 : bounds.Height / 4;

                RoundedRect.Fill(g, fill, bounds, round);
                if (!flat)
                {
                    // Overlays a gradient at 75 degrees from translucent white to translucent
                    // black (alpha 64 of 255), which shades the district colour without hiding it.
                    using (LinearGradientBrush lgb = new LinearGradientBrush(bounds, BriveVik.Drawing.Color.FromArgb(64, BriveVik.Drawing.Color.White),
                        BriveVik.Drawing.Color.FromArgb(64, BriveVik.Drawing.Color.Black), 75))
                        RoundedRect.Fill(g, lgb, bounds, round);
                }

                RoundedRect.Draw(g, BriveVik.Drawing.Pens.DarkGray, bounds, round);

                // The inset alignment keeps the thick border inside the box. Its width is a scaled
                // 4 in flat style and 5 otherwise. The colour comes from NodeBorderRequested, and
                // a zero alpha means no border is drawn.
                BriveVik.Drawing.Pen pRedPen = new BriveVik.Drawing.Pen(BriveVik.Drawing.Color.Red, PixVal(flat ? 4 : 5)) { Alignment = PenAlignment.Inset };
                OrganigrammTreeView onn = TreeView as OrganigrammTreeView;
                BriveVik.Drawing.Color col = (onn == null) ? BriveVik.Drawing.Color.Transparent : (onn.GetNodeColor(this).FromGDI());
                if (col.A > 0)
                {
                    pRedPen.Color = col;
                    RoundedRect.Draw(g, pRedPen, bounds, round);
                }

                if (Selected)
                {
                    SelectionFrame.DrawHatchSelectionFrame(g, bounds, PixVal(3));
                }

                // The element is looked up again on every paint, so the label follows the current
                // data without a rebuild.
                ILayerElement lel = nt.GeographicStructure == null ? null : nt.GeographicStructure.Elements[nt.Key];
                String text = lel == null ? string.Empty : GetDisplayText(lel);
                text = text.SingleLineStripped();
                // Node text is the 40-asterisk filler set in AddNodesRecursive, so this caps the
                // label at 40-8 = 32 characters plus an ellipsis.
                if (text.Length > e.Node.Text.Length - 8)
                    text = text.Substring(0, e.Node.Text.Length - 8) + "…";

                s_sfCenter.FormatFlags |= StringFormatFlags.NoWrap;

                var brFont = new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.Black);

                if (text != null)
                {
                    g.DrawString(text, TreeView.Font.FromGDI(), brFont, bounds, s_sfCenter.FromGDI());
                }

                // Horizontal anchors for the building-block badge (left) and the location icon
                // (right). Lock icons push both inward by a scaled 7 and 17 pixels so nothing
                // overlaps.
                int xLeft = bounds.Left + PixVal(4);
                int xRight = bounds.Right - PixVal(15);

                if ((DrawOption & DrawOptions.DrawSperrung) == DrawOptions.DrawSperrung)
                {
                    // Without district data, a fresh all-allowed state is drawn instead.
                    DistrictLockStates distLockState =
                        (dist == null) ? DistrictLockStates.NewAllowAll() : dist.LockState;
                    // Only nodes below a parent can have a reference lock; at the top level this
                    // is null and no badge appears.
                    var refLockState = GetReferenceLockState(e.Node);

                    xLeft = xLeft + PixVal(7);
                    xRight = xRight - PixVal(17);
                    OrganigrammNodeHelper.DrawSperrungen(g, bounds, distLockState, refLockState);
                }

                if ((DrawOption & DrawOptions.DrawAnzahlBausteine) == DrawOptions.DrawAnzahlBausteine)
                {
                    String strSubNode = GetSubNodeDisplayText(lel);
                    if (!string.IsNullOrEmpty(strSubNode))
                    {
                        // The badge fills the lower two thirds of the box. For a height of 18,
                        // delta is 6, so the badge starts 6 lower and is 12 high. Its width is a
                        // scaled 10 plus an unscaled 10 per digit.
                        int delta = bounds.Height / 3;

                        BriveVik.Drawing.Rectangle subr = new BriveVik.Drawing.Rectangle(xLeft,
                            bounds.Top + delta, PixVal(10) + strSubNode.Length*10, bounds.Height - delta);

                        RoundedRect.Fill(g, BriveVik.Drawing.Brushes.White, subr, round);
                        RoundedRect.Draw(g, BriveVik.Drawing.Pens.DarkGray, subr, round);

                        g.DrawString(strSubNode, TreeView.Font.FromGDI(), brFont, subr, s_sfCenter.FromGDI());
                    }
                }

                if ((DrawOption & DrawOptions.DrawAnzahlStandorte) == DrawOptions.DrawAnzahlStandorte)
                {
                    // The count comes from NodeStandortCountRequested handlers and is 0 when none
                    // is attached, in which case nothing is drawn.
                    int iStandorte = onn.GetStandortCount(nt);
                    if (iStandorte > 0)
                    {
                        // The icon is a square whose side is the font's Size value. The XAML image
                        // is rasterized at the rounded-up size through a shared cache keyed by
                        // name.
                        float size = TreeView.Font.Size;
                        var locArea = new System.Drawing.RectangleF(
                            xRight, bounds.Top + PixVal(3), size, size);
                        var bmpStandort = BriveVik.Common.Graphics.XamlImageCache.Instance.GetBitmap("StandortXaml", Resources.StandortXaml,
                            locArea.Size.FromGDI().Ceiling()).ToGDI();

                        e.Graphics.DrawImage(bmpStandort, locArea);

                        // A number is added only for two or more locations. It is aligned right
                        // and top and ends a scaled 18 pixels before the right edge, just left of
                        // the icon. A clone is used so the shared format keeps its centring.
                        if (iStandorte > 1)
                        {
                            StringFormat sf = (StringFormat) s_sfCenter.Clone();
                            sf.LineAlignment = StringAlignment.Near;
                            sf.Alignment = StringAlignment.Far;
                            
                            System.Drawing.RectangleF numberArea = System.Drawing.RectangleF.FromLTRB(
                                bounds.Left, bounds.Top+PixVal(1),
                                bounds.Right - PixVal(18), bounds.Bottom);

                            e.Graphics.DrawString(iStandorte.ToString(), TreeView.Font, brFont.ToGDI(), numberArea, sf);
                            sf.Dispose();
                        }
                    }
                }
            }

            /// <summary>
            /// Finds the specific lock between this node's key and its parent node's key in the
            /// writable reference of the parent node's structure. It returns null at the top level
            /// or when any tag, aggregation structure or writable reference along the way is
            /// missing.
            /// </summary>
            private ReferenceLockStates GetReferenceLockState(TreeNode node)
            {
                if (node.Parent == null)
                    return null;

                _NodeTag nt = node.Tag as _NodeTag;
                if (nt == null)
                    return null;

                _NodeTag ntChild = node.Parent.Tag as _NodeTag;
                if (ntChild == null)
                    return null;

                AggregationStructure childstruct = ntChild.GeographicStructure as AggregationStructure;
                if (childstruct == null)
                    return null;

                IWritableReference wr = childstruct.Reference as IWritableReference;
                if (wr == null)
                    return null;

                return wr.GetSpecificReferenceLock(nt.Key, ntChild.Key);
            }
        }

        /// <summary>
        /// Tag-less placeholder child. It marks a node whose children are not loaded yet;
        /// BeforeExpand replaces it and AfterCollapse puts it back. Draw returns early for it
        /// because it has no tag.
        /// </summary>
        private class OrganigrammStellvertreterTreeNode : OrganigrammTreeNode
        {
        }

        /// <summary>
        /// Eventargs, der bei BeginDragNode verwendet wird
        /// </summary>
        public class BeginDragEventArgs : EventArgs
        {
            /// <summary>
            /// When the args come from CreateEmptyArgs (pointer not over a node label), Structure,
            /// Key and Node stay null and only Point is set.
            /// </summary>
            public IGeographicStructure Structure;
            public object Key;
            public BaseMultiSelTreeNode Node;
            public Point Point;
        }

        public class NodeBorderRequestedArgs : EventArgs
        {
            public IGeographicStructure Structure;
            public object Key;
            /// <summary>
            /// Starts as Transparent. A handler sets it to request a border; a colour left at zero
            /// alpha draws none.
            /// </summary>
            public Color Randfarbe;
        }

        public class NodeStandortCountEventArgs : EventArgs
        {
            public IGeographicStructure Structure;
            public object Key;
            /// <summary>
            /// Starts at 0. The handler writes the number of locations for the node given by
            /// Structure and Key.
            /// </summary>
            public int AnzahlStandorte;
        }

        /// <summary>
        /// Attached in both constructors and detached in Dispose.
        /// </summary>
        private DropTargetMonitor dtMon = new DropTargetMonitor();
        /// <summary>
        /// Nodekey ist geographicstructure + key
        /// </summary>
        [DebuggerDisplay("Key = {Key}, GeographicStructure = {GeographicStructure.ToString()}, Type = {GetType()}")]
        private class _NodeTag : IComparable
        {
            /// <summary>
            /// Identifies a node by structure and key. Rebuild depends on this equality to find
            /// recreated nodes that match captured tags. Hashing combines both hash codes, so both
            /// fields must be non-null.
            /// </summary>
            public object Key;
            public IGeographicStructure GeographicStructure;

            public _NodeTag(object Key, IGeographicStructure GeographicStructure)
            {
                this.Key = Key;
                this.GeographicStructure = GeographicStructure;
            }

            public override bool Equals(object obj)
            {
                _NodeTag other = obj as _NodeTag;
                if (other == null || !object.Equals(GeographicStructure, other.GeographicStructure))
                    return false;

                return object.Equals(this.Key, other.Key);
            }

            public override int GetHashCode()
            {
                int h1 = this.Key.GetHashCode();
                int h2 = GeographicStructure.GetHashCode();

                return h1 ^ h2;
            }


            /// <summary>
            /// Orders by key alone through LTGeneralKeyComparer and ignores the structure. Any
            /// argument that is not a _NodeTag makes this tag sort first.
            /// </summary>
            public int CompareTo(object obj)
            {
                _NodeTag other = obj as _NodeTag;
                if (other == null)
                    return -1;
                else
                    return LTGeneralKeyComparer.Instance.Compare(this.Key, other.Key);
            }
        }

        private IContainer components;
        private AggregationStructureComponent m_struktur;
        private bool m_bShowBausteine;
        /// <summary>
        /// By default the name, lock icons, building-block count and location count are shown, but
        /// not the key.
        /// </summary>
        private DrawOptions m_drawOption = DrawOptions.DrawName | DrawOptions.DrawSperrung | DrawOptions.DrawAnzahlBausteine | DrawOptions.DrawAnzahlStandorte;
        private SortOptions m_sortOption = SortOptions.SortByKey;
        /// <summary>
        /// Collects physical-map-change flags from every AfterAggregatesChanged event, including
        /// ones caused by the tree view itself. The next change from elsewhere then triggers a full
        /// rebuild instead of a repaint.
        /// </summary>
        private bool m_bSkippedPhysicalMapChange;
        /// <summary>
        /// True only while Rebuild calls EndUpdate, so OnDrawNode paints nothing before the scroll
        /// position is restored.
        /// </summary>
        private bool m_bNoRedraw;
        /// <summary>
        /// Set when Rebuild is skipped because the view is hidden. VisibleChanged reschedules the
        /// rebuild and Rebuild clears the flag once it completes.
        /// </summary>
        private bool m_bPendingRefresh;
        private string m_currentTooltip;
        /// <summary>
        /// Konstruktor
        /// </summary>
        public OrganigrammTreeView()
        {
            this.InitializeComponent();
            this.dtMon.Attach(this);
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public OrganigrammTreeView(IContainer container)
        {
            // Registers the view with the container, which then disposes it along with its other
            // components.
            container.Add(this);
            this.InitializeComponent();
            this.dtMon.Attach(this);
        }

        private void InitializeComponent()
        {
            ((ISupportInitialize)this).BeginInit();
            this.SuspendLayout();
            this.AllowDrop = true;
            this.FullRowSelect = true;
            this.AfterCollapse += new TreeViewEventHandler(this.OrganigrammTreeView_AfterCollapse);
            this.MouseClick += new MouseEventHandler(this.OrganigrammTreeView_MouseClick);
            this.BeforeExpand += new TreeViewCancelEventHandler(this.OrganigrammTreeView_BeforeExpand);
            this.NodeMouseHover += new TreeNodeMouseHoverEventHandler(this.OrganigrammTreeView_NodeMouseHover);
            this.MouseUp += new MouseEventHandler(this.OrganigrammTreeView_MouseUp);
            this.VisibleChanged += new EventHandler(this.OrganigrammTreeView_VisibleChanged);
            this.MouseMove += new MouseEventHandler(this.OrganigrammTreeView_MouseMove);
            this.MouseDown += new MouseEventHandler(this.OrganigrammTreeView_MouseDown);
            ((ISupportInitialize)this).EndInit();
            this.ResumeLayout(false);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            this.ScaleControl(factor);
            // Scales the row height by the same factor as the control, so rows grow with DPI just
            // like the scaled sizes used in Draw.
            ItemHeight = ItemHeight.Scale(factor);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Enables double buffering once a native handle exists, which reduces flicker from the
            // owner-drawn rows.
            this.SetDoubleBuffered();
        }


        /// <summary>
        /// Press point and node recorded on a left MouseDown. Empty and null mean there is no drag
        /// candidate.
        /// </summary>
        Point m_LastMousePoint = Point.Empty;
        TreeNode m_LastMouseTreeNode = null;

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Adds a bit to the native window style, which takes effect only when the handle
                // is created.
                cp.Style |= 0x80;
                return cp;
            }
        }



        protected override void Dispose(bool disposing)
        {
            // The monitor is detached on every call, including finalization. Managed cleanup also
            // drops the structure subscription and clears all four mouse events so subscribers are
            // no longer referenced.
            this.dtMon.Detach(this);
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            if (disposing)
            {
                if (m_struktur != null)
                    m_struktur.AfterAggregatesChanged -= m_struktur_AfterAggregatesChanged;
                this.BeginDragNode = null;
                this.NodeHover = null;
                this.NodeClick = null;
                this.NodeRightClick = null;
            }
            base.Dispose(disposing);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AggregationStructureComponent Struktur
        {
            get
            {
                return m_struktur;
            }
            set
            {
                // Moves the AfterAggregatesChanged subscription from the old structure to the new
                // one. The rebuild is deferred, and a null structure makes Rebuild clear all
                // nodes.
                if (m_struktur == value)
                    return;

                if (m_struktur != null)
                {
                    m_struktur.AfterAggregatesChanged -= m_struktur_AfterAggregatesChanged;
                }

                m_struktur = value;

                if (m_struktur != null)
                {
                    m_struktur.AfterAggregatesChanged += m_struktur_AfterAggregatesChanged;
                }

                this.RebuildDelayed();
            }
        }
        public bool ShowBausteine
        {
            get
            {
                return m_bShowBausteine;
            }
            set
            {
                // When false, only aggregation layers get nodes, and top-level nodes above raw
                // building blocks get no expand placeholder.
                if (m_bShowBausteine == value)
                    return;

                m_bShowBausteine = value;

                this.RebuildDelayed();
            }
        }
        public DrawOptions DrawOption
        {
            get
            {
                return m_drawOption;
            }
            set
            {
                if (m_drawOption == value)
                    return;

                m_drawOption = value;
                // The wider indent of 30 leaves room for the reference lock badge that sticks out
                // at the left edge of each box. Only a repaint follows, so existing nodes and
                // their order are kept.
                this.Indent = (DrawOption & DrawOptions.DrawSperrung) == DrawOptions.DrawSperrung
                    ? 30 : 19;

                this.Refresh();
            }
        }

        public SortOptions SortOption
        {
            get
            {
                return m_sortOption;
            }
            set
            {
                if (m_sortOption == value)
                    return;

                m_sortOption = value;

                // Order is fixed when top-level nodes are created, so a new sort option needs a
                // rebuild.
                this.RebuildDelayed();
            }
        }

        private void m_struktur_PhysicalMapChanged(object sender, EventArgs e)
        {
            this.RebuildDelayed();
        }

        private void m_struktur_AfterAggregatesChanged(object sender, Maps.Aggregation.Physical.AggregationStructureEvents.AggregatesChangedEventArgs e)
        {
            // The flag is ORed in before the tree-view check, so a physical change the view caused
            // itself still counts toward the next outside event.
            this.m_bSkippedPhysicalMapChange |= e.IsPhysicalMapChange;

            // If the change occurred due to TreeView, ignore everything
            if (e.SenderState == BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents.AggregatesChangedEventArgs.SenderStates.TREEVIEW)
                return;

            // Nicht ideal, aber besser
            if (!m_bSkippedPhysicalMapChange)
                Invalidate();
            else
                this.RebuildDelayed();

            this.m_bSkippedPhysicalMapChange = false;
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Skips painting while m_bNoRedraw is set during EndUpdate in Rebuild.
            if (m_bNoRedraw)
                return;

            base.OnDrawNode(e);
        }

        private void RebuildDelayed()
        {
            // Rebuild runs later through the deferrer instead of inside setters or change events.
            Deferrer.EnqueueDeferredAction(Rebuild, Deferrer.Priority.Normal);
        }
           
        private void Rebuild()
        {
            // A queued rebuild may run after the control was disposed.
            if (Disposing || IsDisposed)
                return;

            if(m_struktur.IsNullOrDeleted())
            {
                this.Nodes.Clear();
                return;
            }

            // TreeView kann erst bei Sichtbarkeit aktualisiert werden
            if (!Visible)
            {
                m_bPendingRefresh = true;
                return;
            }


            this.BeginUpdate();

            // Tags are captured instead of nodes because every node is recreated; tag equality on
            // structure and key finds the replacements.
            var expandedNodes = this.AllNodesRecursive.Where(nd => nd.IsExpanded).Select(nd => nd.Tag).ToArray();
            var selectedNodes = this.AllNodesRecursive.Where(nd => nd.IsSelected).Select(nd => nd.Tag).ToArray();
            
            Point ptOldScrollPos = TreeViewExtensionMethods.GetTreeViewScrollPos(this);
            try
            {
                Nodes.Clear();
                AddNodes(m_struktur, Nodes);

                // The enumeration is lazy and visits a node's children only after yielding it.
                // Expanding a node first loads its real children, so nested expanded levels are
                // restored in one pass.
                foreach (var n in this.AllNodesRecursive.Where(nd => expandedNodes.Contains(nd.Tag)))
                    n.Expand();

                foreach (var n in this.AllNodesRecursive.Where(nd => selectedNodes.Contains(nd.Tag)))
                    n.Selected = true;
            }
            finally
            {
                // Painting is suppressed during EndUpdate and done once through Invalidate after
                // the old scroll position is back, so rows do not appear at the wrong scroll
                // offset first.
                m_bNoRedraw = true;
                try
                {
                    EndUpdate();
                }
                finally
                {
                    m_bNoRedraw = false;
                }
                TreeViewExtensionMethods.SetTreeViewScrollPos(this, ptOldScrollPos);
                Invalidate();
            }

            // Cleared only after a completed rebuild, so a hidden or failed attempt still leaves
            // the refresh pending.
            m_bPendingRefresh = false;
        }

        /// <summary>
        /// Builds the label from the draw options. Key and name give "key name", key only gives the
        /// key, name only gives the name, and neither gives an empty string. Keys of aggregation
        /// elements are formatted through AggregateKeyTypeConverter.FormatKey for their structure.
        /// </summary>
        public string GetNodeDisplayText(ILayerElement lel)
        {
            AggregationStructureElement ase = lel as AggregationStructureElement;
            AggregationStructure struk = (ase == null) ? null : ase.Struktur;
            string k = lel.Key.ToString();

            if (struk != null)
                k = (struk == null) ? lel.Key.ToString() : AggregateKeyTypeConverter.FormatKey(struk, lel.Key);

            string n = string.Empty;
            if ((DrawOption & DrawOptions.DrawName) != DrawOptions.DrawName
                && (DrawOption & DrawOptions.DrawKey) != DrawOptions.DrawKey)
                return string.Empty;

            if ((DrawOption & DrawOptions.DrawName) != DrawOptions.DrawName
                && (DrawOption & DrawOptions.DrawKey) == DrawOptions.DrawKey)
                return k;

            n = OrganigrammTreeNode.GetAreaName(lel);

            StringBuilder sb = new StringBuilder();

            if ((DrawOption & DrawOptions.DrawKey) == DrawOptions.DrawKey
                && k != null)
                sb.Append(k);

            if ((DrawOption & DrawOptions.DrawName) == DrawOptions.DrawName
                && n != null)
            {
                if (sb.Length > 0)
                    sb.Append(" ");
                sb.Append(n);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Adds one node for the element and, if it has content, a single placeholder child. Real
        /// children are loaded only when the node is expanded.
        /// </summary>
        private void AddNodesRecursive(IGeographicStructure gs, object key, TreeNodeCollection tnc)
        {
            if (gs == null)
                return;

            // With building blocks hidden, elements of non-aggregation layers get no node at all.
            if (!ShowBausteine && !(gs is AggregationStructure))
                return;

            ILayerElement lel = gs.Elements[key];

            if (lel == null)
                return;

            // Filler text of 40 characters; Draw uses its length to limit the painted label to 32
            // characters.
            string strChildName = new String('*', 40);

            OrganigrammTreeNode otn = new OrganigrammTreeNode();

            otn.Text = strChildName;
            otn.Tag = new _NodeTag(lel.Key, gs);
            tnc.Add(otn);

            AggregationStructure agstruct = gs as AggregationStructure;
            if (agstruct == null)
                return;

            // A structure whose base layer is not an aggregation sits right above the building
            // blocks, so its nodes can be expanded only when ShowBausteine is on.
            bool bStructIsRoot = !(agstruct.BaseLayer is AggregationStructure);

            bool bHasChildren = !agstruct.IsAggregateEmpty(key);
            bHasChildren &= ShowBausteine || !bStructIsRoot;

            if (bHasChildren)
                otn.Nodes.Add(new OrganigrammStellvertreterTreeNode());
        }

        /// <summary>
        /// Elements with a DBNull key sort first: an empty string by name, float.MinValue by
        /// position. North-south negates Y, so Y values 20 and 10 give -20 and -10 and the element
        /// at 20 comes first. SortByKey uses the key's text, so "10" sorts before "9".
        /// </summary>
        private object SortKeySelector(ILayerElement lel)
        {
            bool bIsEmpty = lel.Key is DBNull;

            switch (SortOption)
            {
                case SortOptions.SortByName:
                    return bIsEmpty ? string.Empty : GetNodeDisplayText(lel);
                case SortOptions.SortNordSued:
                    return bIsEmpty ? float.MinValue : -lel.RepresentativePoint.Y;
                case SortOptions.SortWestOst:
                    return bIsEmpty ? float.MinValue : lel.RepresentativePoint.X;
            }

            return lel.Key.ToString();
        }

        private void AddNodes(IGeographicStructure gs, TreeNodeCollection tnc)
        {
            // Sorts only the top level; levels loaded in BeforeExpand are ordered by
            // LTGeneralKeyComparer instead.
            foreach (ILayerElement lel in gs.Elements.Cast<ILayerElement>().OrderBy(SortKeySelector))
            {
                AddNodesRecursive(gs, lel.Key, tnc);
            }
        }

        public string CurrentTooltip
        {
            get { return m_currentTooltip; }
            internal set { m_currentTooltip = value; }
        }
        public object GetKeyFromPoint(Point pt)
        {
            // Returns null when the point hits no node or hits a tag-less placeholder.
            TreeViewHitTestInfo htInfo = HitTest(pt);
            if (htInfo.Node == null)
                return null;

            return GetKeyFromNode(htInfo.Node);
        }

        public object GetKeyFromNode(TreeNode tn)
        {
            _NodeTag nt = tn.Tag as _NodeTag;
            if (nt != null)
                return nt.Key;

            return null;
        }

        public object GetGeographicStructureFromPoint(Point pt)
        {
            TreeViewHitTestInfo htInfo = HitTest(pt);
            if (htInfo.Node == null)
                return null;

            _NodeTag nt = htInfo.Node.Tag as _NodeTag;
            if (nt != null)
                return nt.GeographicStructure;

            return null;
        }

        /// <summary>
        /// Null for nodes without a _NodeTag, such as placeholders.
        /// </summary>
        public IGeographicStructure GetGeographicStructureFromNode(TreeNode tn)
        {
            _NodeTag nt = tn.Tag as _NodeTag;
            if (nt != null)
                return nt.GeographicStructure;

            return null;
        }

        public TreeNode FindNode(IGeographicStructure gs, object key)
        {
            // Searches only loaded nodes, so elements inside collapsed or never-expanded branches
            // are not found. The structure must be the same reference, and keys are compared with
            // LTGeneralKeyComparer.
            foreach (OrganigrammTreeNode otn in AllNodesRecursive)
            {
                _NodeTag nt = otn.Tag as _NodeTag;
                if (nt != null && nt.GeographicStructure == gs && LTGeneralKeyComparer.Instance.Equals(nt.Key, key))
                    return otn;
            }

            return null;
        }

        public void EnsureVisible(IGeographicStructure gs, Object key)
        {
            // Errors are traced and reported but not rethrown, so callers never see an exception
            // from here.
            try
            {
                IntlEnsureVisible(gs, key);
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError();
            }
        }
        
        /// <summary>
        /// If the node is not loaded, first collects the structures from Struktur down to gs
        /// through BaseLayer and gives up if gs is not on that chain. It then maps the key upward
        /// level by level through Reference.BelongsTo. Finally it expands the containing nodes from
        /// the top down so each level's children exist before the next FindNode. Example: for
        /// Struktur A over B over gs, it maps key to B keys and then to A keys, expands the A nodes
        /// and then the B nodes, and then finds the key in gs.
        /// </summary>
        private void IntlEnsureVisible(IGeographicStructure gs, Object key)
        {
            TreeNode tn = FindNode(gs, key);

            if (tn == null)
            {
                Stack<AggregationStructure> stkStrukturen = new Stack<AggregationStructure>();
                AggregationStructureComponent strukt;
                AggregationStructureComponent nextStrukt;
                for (strukt = this.Struktur;
                    strukt != null && strukt != gs;
                    strukt = nextStrukt)
                {
                    stkStrukturen.Push(strukt);

                    nextStrukt = strukt.BaseLayer as AggregationStructureComponent;
                    if (nextStrukt == null && strukt.BaseLayer != gs)
                        return;
                }

                Stack<AggregationStructure> stkAnzeigeStrukturen = new Stack<AggregationStructure>();
                Stack<IEnumerable<object>> stkKeys = new Stack<IEnumerable<object>>();

                IEnumerable<object> keys = new object[] { key };

                while (stkStrukturen.Count > 0)
                {
                    // Pops the structure nearest to gs first, so each level's keys come from the
                    // keys of the level below. A structure without a reference yields no keys, and
                    // nothing is expanded for it.
                    AggregationStructure strukt2 = stkStrukturen.Pop();
                    stkAnzeigeStrukturen.Push(strukt2);

                    IEnumerable<object> newkeys = new object[] { };
                    if (strukt2.Reference != null)
                    {
                        foreach (var o in keys)
                            newkeys = newkeys.Union(strukt2.Reference.BelongsTo(o).Cast<object>());
                    }

                    stkKeys.Push(newkeys);
                    keys = newkeys;
                }

                while (stkAnzeigeStrukturen.Count > 0)
                {
                    AggregationStructure strukt2 = stkAnzeigeStrukturen.Pop();
                    IEnumerable<object> newkeys = stkKeys.Pop();

                    foreach (var o in newkeys)
                    {
                        TreeNode tnn = FindNode(strukt2, o);
                        // Stops without scrolling as soon as a containing node cannot be found.
                        if (tnn == null)
                            return;
                        if (!tnn.IsExpanded)
                            tnn.Expand();
                    }

                }

                tn = FindNode(gs, key);
                if (tn != null)
                    tn.EnsureVisible();
            }
            else
            {
                tn.EnsureVisible();
            }
        }

        /// <summary>
        /// Depth-first pre-order walk over loaded nodes. Every node is cast to OrganigrammTreeNode,
        /// so the tree must hold only that type; placeholders qualify because they derive from it.
        /// </summary>
        private IEnumerable<OrganigrammTreeNode> _GetAllNodesRecursive(TreeNodeCollection tnc)
        {
            foreach (OrganigrammTreeNode otn in tnc)
            {
                yield return otn;
                foreach (OrganigrammTreeNode node in _GetAllNodesRecursive(otn.Nodes))
                    yield return node;
            }
        }

        private IEnumerable<OrganigrammTreeNode> AllNodesRecursive
        {
            get { return _GetAllNodesRecursive(Nodes); }
        }

        public void SimulateMouseHover(Point pt)
        {
            TreeViewHitTestInfo htInfo = HitTest(pt);
            TreeNode tn = htInfo.Node;
            // A miss or an empty point uses a tag-less node, which makes the hover handler clear
            // the tooltip.
            if (tn == null || pt.IsEmpty)
                tn = new TreeNode();

            TreeNodeMouseHoverEventArgs tnmhea = new TreeNodeMouseHoverEventArgs(tn);
            this.OrganigrammTreeView_NodeMouseHover(this, tnmhea);
        }

        private void OrganigrammTreeView_NodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            _NodeTag nt = e.Node.Tag as _NodeTag;
            if (nt == null)
            {
                CurrentTooltip = null;
                return;
            }

            // The tooltip text is the raw key, not the formatted display text.
            CurrentTooltip = nt.Key.ToString();
        }



        private BeginDragEventArgs CreateArgs(TreeNode node, Point pt)
        {
            // Expects a node with a _NodeTag; placeholders have none.
            _NodeTag nt = node.Tag as _NodeTag;

            BeginDragEventArgs bdea = new BeginDragEventArgs();
            bdea.Structure = nt.GeographicStructure;
            bdea.Key = nt.Key;
            bdea.Node = node as OrganigrammTreeNode;
            bdea.Point = pt;

            return bdea;
        }

        private BeginDragEventArgs CreateEmptyArgs(Point pt)
        {
            BeginDragEventArgs bdea = new BeginDragEventArgs();
            bdea.Point = pt;

            return bdea;
        }

        public event EventHandler<BeginDragEventArgs> BeginDragNode;
        public event EventHandler<BeginDragEventArgs> NodeHover;
        public event EventHandler<BeginDragEventArgs> NodeClick;
        public event EventHandler<BeginDragEventArgs> NodeRightClick;

        private void OrganigrammTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && !m_LastMousePoint.IsEmpty && m_LastMouseTreeNode != null)
            {
                // Dragging starts once the left button is held and the pointer has moved more than
                // 6 pixels on either axis from a press on a node. BeginDragNode is raised on each
                // such move, because the recorded press is reset only by the next MouseDown.
                if (Math.Abs(m_LastMousePoint.X - e.X) > 6
                    || Math.Abs(m_LastMousePoint.Y - e.Y) > 6)
                {
                    if (BeginDragNode != null)
                        BeginDragNode(this, CreateArgs(m_LastMouseTreeNode, e.Location));
                }
            }

            // Hover is reported only while no button is down. Off a label the args carry only the
            // point.
            if (NodeHover != null && e.Button == MouseButtons.None)
            {
                TreeViewHitTestInfo htInfo = this.HitTest(new Point(e.X, e.Y));

                if (htInfo.Node != null && htInfo.Location == TreeViewHitTestLocations.Label)
                {
                    NodeHover(this, CreateArgs(htInfo.Node, e.Location));
                }
                else
                {
                    NodeHover(this, CreateEmptyArgs(e.Location));
                }
            }
        }

        private void OrganigrammTreeView_MouseDown(object sender, MouseEventArgs e)
        {
            // Reset on every press, so right or middle presses leave no drag candidate. A left
            // press on empty space records a null node, which also blocks dragging.
            m_LastMousePoint = Point.Empty;
            m_LastMouseTreeNode = null;

            if (e.Button == MouseButtons.Left)
            {
                TreeViewHitTestInfo htInfo = this.HitTest(new Point(e.X, e.Y));

                m_LastMousePoint = new Point(e.X, e.Y);
                m_LastMouseTreeNode = htInfo.Node;
            }
        }

        private void OrganigrammTreeView_MouseUp(object sender, MouseEventArgs e)
        {
            TreeViewHitTestInfo htInfo = this.HitTest(new Point(e.X, e.Y));

            // Click events fire only on release over a node label. A right release elsewhere
            // raises NodeRightClick with only the point set, and a left release elsewhere raises
            // nothing.
            if (htInfo.Node != null && htInfo.Location == TreeViewHitTestLocations.Label)
            {
                if (NodeClick != null && e.Button == MouseButtons.Left)
                {
                    NodeClick(this, CreateArgs(htInfo.Node, e.Location));
                }
                else if (NodeRightClick != null && e.Button == MouseButtons.Right)
                {
                    NodeRightClick(this, CreateArgs(htInfo.Node, e.Location));
                }
            }
            else
            {
                if (NodeRightClick != null && e.Button == MouseButtons.Right)
                {
                    NodeRightClick(this, CreateEmptyArgs(e.Location));
                }
            }
        }

        private void OrganigrammTreeView_MouseClick(object sender, MouseEventArgs e)
        {

        }

        private void OrganigrammTreeView_VisibleChanged(object sender, EventArgs e)
        {
            // Fires on both show and hide. If the view is still hidden when the deferred Rebuild
            // runs, it just sets the pending flag again.
            if (m_bPendingRefresh)
                RebuildDelayed();
        }

        private void OrganigrammTreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            TreeNodeCollection tnc = e.Node.Nodes;

            // Soll nur bei einem Stellvertreterelement passieren
            if (tnc.Count != 1)
                return;

            if (!(tnc[0] is OrganigrammStellvertreterTreeNode))
                return;

            BeginUpdate();
            try
            {
                // The placeholder is removed before any check, so a node in a non-aggregation
                // structure ends up with no children.
                tnc.RemoveAt(0);

                _NodeTag nt = e.Node.Tag as _NodeTag;

                AggregationStructure agstruk = nt.GeographicStructure as AggregationStructure;
                if (agstruk == null)
                    return;

                // Children are the base-area keys of this node's key under the lock and
                // building-block checks, ordered by LTGeneralKeyComparer. Each one is added from
                // the base layer and may get its own placeholder.
                foreach (var k in AggregationStructure.GetBaseAreaKeysIn(agstruk, nt.Key, AggregationStructure.CheckAreaInFlags.Sperrung | AggregationStructure.CheckAreaInFlags.Bausteine).OrderByLTGeneralKeyComparer())
                {
                    AddNodesRecursive(agstruk.BaseLayer, k, e.Node.Nodes);
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        private void OrganigrammTreeView_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            TreeNodeCollection tnc = e.Node.Nodes;

            BeginUpdate();
            try
            {
                // Drops loaded children and restores the placeholder, so the next expand reloads
                // current data. Expansion state below this node is lost, and FindNode cannot reach
                // those elements until they are loaded again.
                tnc.Clear();
                tnc.Add(new OrganigrammStellvertreterTreeNode());
            }
            finally
            {
                EndUpdate();
            }
        }

        public event EventHandler<NodeBorderRequestedArgs> NodeBorderRequested;
        /// <summary>
        /// Every handler receives the same args object in turn, so the last one to set Randfarbe
        /// wins. With no handler or no tag the colour is transparent and no border is drawn.
        /// </summary>
        private Color GetNodeColor(OrganigrammTreeNode otn)
        {
            _NodeTag nt = otn.Tag as _NodeTag;
            if (nt == null || NodeBorderRequested == null)
                return Color.Transparent;

            NodeBorderRequestedArgs nbra = new NodeBorderRequestedArgs();
            nbra.Structure = nt.GeographicStructure;
            nbra.Key = nt.Key;
            nbra.Randfarbe = Color.Transparent;

            NodeBorderRequested(this, nbra);

            return nbra.Randfarbe;
        }

        public event EventHandler<NodeStandortCountEventArgs> NodeStandortCountRequested;
        private int GetStandortCount(_NodeTag nt)
        {
            // With no handler the count is 0, which hides the location icon.
            if (NodeStandortCountRequested == null)
                return 0;

            NodeStandortCountEventArgs nstea = new NodeStandortCountEventArgs();
            nstea.Structure = nt.GeographicStructure;
            nstea.Key = nt.Key;

            NodeStandortCountRequested(this, nstea);

            return nstea.AnzahlStandorte;
        }

        private bool UseFlatStyle()
        {
            // Flat is used when FlatStyle is Flat, or when it is System and the static flag shared
            // by all instances is set.
            return
                FlatStyle == FlatStyle.Flat
                || (FlatStyle == FlatStyle.System && SystemHasFlatStyle);
        }

        private static bool SystemHasFlatStyle;

        private FlatAppearanceStub _FlatAppearance;
        [DefaultValue(FlatStyle.System)]
        public FlatStyle FlatStyle
        {
            get { return _FlatStyle; }
            set
            {
                if (FlatStyle == value)
                    return;
                _FlatStyle = value;
                // Repaints because Draw reads the style for corner rounding, gradient and border
                // width.
                Invalidate();
            }
        }
        private FlatStyle _FlatStyle = FlatStyle.System;

        /// <summary>
        /// Provides off-design-time access to FlatAppearance.
        /// </summary>
        public IFlatAppearance FlatAppearance
        {
            get
            {
                // The stub is created on first access, and any of its property changes triggers a
                // repaint.
                if (_FlatAppearance == null)
                {
                    _FlatAppearance = new FlatAppearanceStub();
                    _FlatAppearance.PropertyChanged += (s, e) => Invalidate();
                }
                return _FlatAppearance;
            }
        }
    }
}
