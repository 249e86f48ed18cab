/*
 * Wraps one ILTComponent as a row of a NodeExplorer tree grid and paints that row itself. The
 * virtual members give defaults that derived nodes can override: no check box, no scale, no
 * tooltip, and labels editable and selectable. Draw works out the layout from the tree indent, the
 * check glyph, the type-description icon and label, and any extra marker icons. It takes colours
 * from GetRowColor and paints the background, drag-over bar, check glyph, label, markers and focus
 * rectangle in that order. The type description is cached per node and fetched again when the
 * explorer's generation counter moves ahead. The event-args classes carry nodes, scales, locations
 * and drag data for explorer events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Win.C1FlexGrid;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using static BriveVik.Drawing.Winforms.Extensions;
using BriveVik.Common.Logging;
using BriveVik.Maps.Providers.SpecialSupports;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer
{
    public class LTComponentNode : IDisposable
    {
        /// <summary>
        /// Shared by every node and set again at the start of each Draw from the DPI of the target
        /// graphics, so GetTypeDescription always sees the current size; at 144 DPI it becomes
        /// 24x24 (16 * 144 / 96).
        /// </summary>
        public static System.Drawing.Size TypeDescriptionIconSize;
        /// <summary>
        /// Cached description, valid only while _LastGeneration matches the explorer's
        /// TypeDescriptionGeneration.
        /// </summary>
        TypeDescription _TypeDescription;

        int _LastGeneration;

        /// <summary>
        /// Node is not set here; it must be assigned before Draw runs, because Draw reads
        /// Node.Level.
        /// </summary>
        public LTComponentNode(NodeExplorer nodeExplorer, ILTComponent component)
        {
            NodeExplorer = nodeExplorer;
            Item = component;
        }

        public string Name { get { return Item.Name; } }

        public NodeExplorer NodeExplorer { get; private set; }
        public Node Node { get; set; }
        public ILTComponent Item { get; protected set; }

        /// <summary>
        /// Capability defaults for a plain component node; derived nodes override these to enable
        /// reversed child order, properties, dragging and so on.
        /// </summary>
        public virtual bool UseReverseOrderedChilds { get { return false; } }
        public virtual bool CanShowProperties { get { return false; } }
        public virtual bool CanShowScaleProperties { get { return false; } }
        public virtual bool CanEditRow { get { return true; } }
        public virtual bool CanSelect { get { return true; } }
        public virtual bool CanDrag { get { return false; } }
        
        public virtual WindowlessComponent FindWindowlessComponent()
        {
            return Item as WindowlessComponent;
        }

        /// <summary>
        /// Walks up from the item to its enclosing GeographicArea; returns null when the item is
        /// not a windowless component or has no such parent.
        /// </summary>
        public virtual GeographicArea FindGeographicArea()
        {
            var component = FindWindowlessComponent();
            if (component != null)
                return component.FindTypedParent<GeographicArea>();
            return null;
        }

        /// <summary>
        /// Null when no GeographicArea encloses the item; otherwise that area's scale ranges.
        /// </summary>
        public MapScale GetMapScale()
        {
            GeographicArea area = FindGeographicArea();
            if (area == null)
                return null;
            return area.GetMapScaleRanges();
        }


        /// <summary>
        /// The default None state makes GetCheckImage return null, so Draw reserves no room for a
        /// check glyph.
        /// </summary>
        public virtual CheckEnum GetCheckedState()
        {
            return CheckEnum.None;
        }

        public virtual void SetCheckedState(CheckEnum value)
        {
        }

        public virtual CheckEnum CycleCheckedState()
        {
            return CheckEnum.None;
        }

        public virtual bool AllowLabelEdit { get { return GetAllowLabelEdit(Item); } }

        /// <summary>
        /// False for a null item or when DisallowUIChangeCaption is declared on the item's own
        /// type; because inherit is false, the attribute on a base class alone does not block
        /// editing.
        /// </summary>
        public static bool GetAllowLabelEdit(ILTComponent item)
        {
            if (item == null)
                return false;

            if (item.GetType().IsDefined(typeof(DisallowUIChangeCaption), false))
                return false;

            return true;
        }

        /// <summary>
        /// Derived nodes return icons that Draw places to the right of the label; their total width
        /// is taken off the label area before measuring.
        /// </summary>
        protected virtual List<Drawing.IImage> GetAdditionalMarkerIcons(System.Drawing.Color backColor)
        {
            return new List<Drawing.IImage>();
        }

        /// <summary>Sets the given scale</summary>
        public virtual void SetScale(MoveScaleMode mode, int newScale)
        {
        }

        public virtual MapScaleRange GetScaleRange()
        {
            return null;
        }

        public virtual string GetToolTipText()
        {
            return null;
        }

        /// <summary>
        /// Returns -1 when the node or its grid row is not yet assigned.
        /// </summary>
        public virtual int GetPreferedHeight()
        {
            return Node?.Row?.Height ?? -1;
        }

        /// <summary>
        /// Returns -1 when the item has no type description; the temporary Graphics from the grid
        /// is disposed after measuring.
        /// </summary>
        public virtual int MeasureLabelWidth(int maxDisplayWidth)
        {
            var desc = NodeExplorer.TypeDescriptor.GetTypeDescription(Item, null);
            if (desc == null)
                return -1;
            using (var g = NodeExplorer.Grid.CreateGraphics())
                return MeasureLabelWidth(g, desc, maxDisplayWidth);
        }


        /// <summary>
        /// Measures against a rectangle that is maxDisplayWidth wide and one default row tall.
        /// </summary>
        protected int MeasureLabelWidth(System.Drawing.Graphics g, TypeDescription desc, int maxDisplayWidth)
        {
            IGraphics graphics = g.FromGDI();
            System.Drawing.Rectangle gridBounds = new System.Drawing.Rectangle(0, 0, maxDisplayWidth, NodeExplorer.Grid.Rows.DefaultSize);
            // The node bounds are not initialized yet at this point. We can only try to measure it with a fake bounds
            return (int)desc.Measure(graphics, NodeExplorer.Grid.Font.FromGDI(), gridBounds.FromGDI()).Width;
        }


        /// <summary>
        /// Maps the state to the grid's built-in glyph; None, or any other value, yields null so no
        /// glyph is drawn.
        /// </summary>
        public virtual Drawing.IImage GetCheckImage(C1FlexGrid grid, CheckEnum state)
        {
            Drawing.IImage checkImage = null;
            switch (state)
            {
                case CheckEnum.Checked:
                    checkImage = grid.Glyphs[GlyphEnum.Checked].FromGDI();
                    break;
                case CheckEnum.Grayed:
                    checkImage = grid.Glyphs[GlyphEnum.Grayed].FromGDI();
                    break;
                case CheckEnum.Unchecked:
                    checkImage = grid.Glyphs[GlyphEnum.Unchecked].FromGDI();
                    break;
            }

            return checkImage;
        }

        /// <summary>
        /// When the host's selection target lies directly inside a CompoundLayer, the layer counts
        /// as the target, so the compound's row gets the target colours instead of its child.
        /// </summary>
        public static WindowlessComponent GetRealSelectionTarget(IWindowlessHost host)
        {
            if (host == null)
                return null;

            var target = host.SelectionTarget;
            if (target == null)
                return null;

            if (target.Parent is CompoundLayer)
                return target.Parent;

            return target;
        }


        /// <summary>
        /// Static switch: when true, Draw paints everything except the type-description label.
        /// </summary>
        static public bool _HideEntries { get; set; }

        public class RowColor
        {
            public System.Drawing.Color ForeColor { get; set; }
            public System.Drawing.Color BackColor { get; set; }
        }

        /// <summary>
        /// Order of precedence: an unchecked item gets the disabled fore colour. A selected item
        /// under the active root gets highlight colours, and the selection target gets target
        /// colours. A Paper then overrides both, greyed unless it is the active root. Membership in
        /// SelectedNodes finally forces the highlight back colour. With a null explorer the method
        /// returns before touching node, so node may be null only in that case.
        /// </summary>
        public static RowColor GetRowColor(NodeExplorer nodeExplorer, LTComponentNode node, CheckEnum checkState, CellStyle style)
        {
            System.Drawing.Color backColor = System.Drawing.Color.Transparent;
            System.Drawing.Color foreColor = checkState == CheckEnum.Unchecked && nodeExplorer != null ?
                    nodeExplorer.DisabledItemForeColor : style.ForeColor;
            if (nodeExplorer == null)
                return new RowColor() { ForeColor = foreColor, BackColor = backColor };

            if (node.Item is WindowlessComponent)
            {
                WindowlessComponent win = (WindowlessComponent)node.Item;
                // Only components beneath the explorer's active root get selection or target
                // colours.
                if (win.ParentStack.Contains(nodeExplorer.ActiveRoot))
                {
                    if (win.Selected)
                    {
                        backColor = nodeExplorer.HighlightedItemBackColor;
                        foreColor = nodeExplorer.HighlightedItemForeColor;
                    }
                    else if (GetRealSelectionTarget(win.Control) == win)
                    {
                        backColor = nodeExplorer.SelectionTargetItemBackColor;
                        foreColor = nodeExplorer.SelectionTargetItemForeColor;
                    }
                }

                if (win is Paper)
                {
                    if (nodeExplorer.ActiveRoot != (ILTComponent)win)
                    {
                        backColor = style.BackColor;
                        foreColor = nodeExplorer.DisabledItemForeColor;
                    }
                    else
                    {
                        backColor = nodeExplorer.SelectionTargetItemBackColor;
                        foreColor = nodeExplorer.SelectionTargetItemForeColor;
                    }
                }
            }
            // Only the back colour changes here; a node in SelectedNodes whose component is not
            // selected keeps the fore colour chosen above.
            if (backColor != nodeExplorer.HighlightedItemBackColor)
                if (nodeExplorer.SelectedNodes.Contains(node))
                    backColor = nodeExplorer.HighlightedItemBackColor;

            TraceHelper.Assert(backColor != foreColor, false);

            return new RowColor() { ForeColor = foreColor, BackColor = backColor };
        }

        /// <summary>
        /// Fetches again when nothing is cached or the generation has moved, for example from 3 to
        /// 4. The item argument is used only when fetching, so a cached description is returned
        /// whatever item is passed.
        /// </summary>
        protected virtual TypeDescription GetTypeDescription(ILTComponent item)
        {
            if (_TypeDescription == null || NodeExplorer.TypeDescriptionGeneration > _LastGeneration)
            {
                _LastGeneration = NodeExplorer.TypeDescriptionGeneration;
                _TypeDescription = NodeExplorer.TypeDescriptor.GetTypeDescription(item, null, TypeDescriptionIconSize.FromGDI());
            }
            return _TypeDescription;
        }

        /// <summary>
        /// Static and shared; each Draw that has a check glyph overwrites it with that glyph's
        /// width.
        /// </summary>
        public static int CheckImageWidth = 16;

        /// <summary>
        /// Set by Draw when the measured label reaches past the cell or past the explorer's client
        /// area.
        /// </summary>
        protected bool LabelDontFit;
        public virtual void Draw(OwnerDrawCellEventArgs e)
        {
            // Each guard returns before anything is painted: a gone explorer, a deleted or
            // disposed item, a windowless component with no host control, or no type description.
            if (NodeExplorer == null || NodeExplorer.IsDisposed)
                return;

            if (Item.IsNullOrDeleted() || Item.IsDisposed)
                return;

            if (Item is WindowlessComponent && ((WindowlessComponent)Item).Control == null)
                return;

            // Must precede GetTypeDescription, which passes this size when it fetches again.
            TypeDescriptionIconSize = new System.Drawing.Size(
                (int)(16f * e.Graphics.DpiX / 96f),
                (int)(16f * e.Graphics.DpiY / 96f));

            var desc = GetTypeDescription(Item);
            if (desc == null)
                return;

            e.DrawCell(DrawCellFlags.Background);
            e.DrawCell(DrawCellFlags.Border);
            // The label is drawn below; the grid draws only the tree glyph (as for a hosted component's node).
            e.Text = null;

            System.Drawing.Graphics g = e.Graphics;
            System.Drawing.Rectangle bounds = e.Bounds;

            // Moves the left edge past the tree lines; at level 0 with a 16 px indent the edge
            // moves 14 px (1 * 16 - 2).
            int indent = NodeExplorer.Grid.Tree.Indent;
            int width = (Node.Level + 1) * indent - 2;
            bounds = bounds.InflateLeft(-width);

            CheckEnum checkState = GetCheckedState();
            var checkImage = GetCheckImage(NodeExplorer.Grid, checkState);
            if (checkImage != null)
                CheckImageWidth = checkImage.Width;

            bool selected = (e.Row == NodeExplorer.Grid.Row);

            RowColor rowColor = GetRowColor(NodeExplorer, this, checkState, e.Style);

            System.Drawing.Color dragOverMarkerColor = System.Drawing.Color.Transparent;
            // Rows at -1 are excluded; the row the host last reported a drag over gets a bar in
            // the window text colour.
            if (e.Row > -1 && (e.Row == ((INodeHandlerHost)NodeExplorer).LastDragOverRow))
                dragOverMarkerColor = System.Drawing.SystemColors.WindowText;


            // iconBounds tracks the label's highlight area: shifted past the check glyph plus 4
            // px, then 1 px, then past the icon plus 2 px.
            System.Drawing.Rectangle iconBounds = bounds;

            int checkedImageWidth = 0;
            if (checkImage != null)
            {
                checkedImageWidth = LTComponentNode.CheckImageWidth + 4;
                iconBounds = iconBounds.InflateLeft(-checkedImageWidth);
            }
            iconBounds = iconBounds.InflateLeft(-1);

            var auxIcons = GetAdditionalMarkerIcons(e.Style.BackColor);
            int auxWidth = 0;
            foreach (var ico in auxIcons)
                auxWidth += ico.Width;

            // Aux icons take width from the right of the label area before measuring, so the label
            // leaves room for them.
            bounds.Width -= auxWidth;
            var actualSize = desc.Measure(g.FromGDI(), e.Style.Font.FromGDI(), bounds.FromGDI());

            int imageWidth = 0;
            if (desc.IconProvider != null)
            {
                imageWidth = (int)desc.PreferredImageSize.Width + 2;
                iconBounds = iconBounds.InflateLeft(-imageWidth);
            }

            // The left edge has already passed the icon, so its width is taken back off; a 100 px
            // measure with an 18 px icon slot gives 86 px. The overflow test uses this width
            // before clipping to bounds.
            iconBounds.Width = (int)actualSize.Width + 4 - imageWidth;
            LabelDontFit = iconBounds.Right > bounds.Right || iconBounds.Right > NodeExplorer.ClientRectangle.Right;
            iconBounds.Intersect(bounds);

            // Cell background
            if (rowColor.BackColor != System.Drawing.Color.Transparent)
            {

                System.Drawing.Rectangle fillBackColorBounds = iconBounds;
                // With ExtendSelection the fill keeps its left edge and its width becomes the cell
                // width minus that left coordinate.
                if (NodeExplorer.ExtendSelection)
                    fillBackColorBounds = new System.Drawing.Rectangle(
                        fillBackColorBounds.X,
                        fillBackColorBounds.Y,
                        e.Bounds.Width - fillBackColorBounds.X,
                        fillBackColorBounds.Height);

                using (System.Drawing.SolidBrush backBrush = new System.Drawing.SolidBrush(rowColor.BackColor))
                    g.FillRectangle(backBrush, fillBackColorBounds);
            }
            if (dragOverMarkerColor != System.Drawing.Color.Transparent)
            {
                DrawDragOverHint(g, iconBounds, dragOverMarkerColor);
            }

            // Check icon
            if (checkImage != null)
            {
                // Centres the glyph vertically; a 20 px row with a 13 px glyph gives floor(3.5) =
                // 3 px from the top.
                int top = bounds.Y + (int)Math.Floor((float)(bounds.Height - checkImage.Height) / 2);
                g.DrawImage(checkImage.ToGDI(), bounds.X + 3, top);

                // Only the left edge moves, so the label area loses the check width on the left.
                bounds = bounds.InflateLeft(-checkedImageWidth);
            }




            // The label is drawn only after the left edge has moved past the check glyph, so it
            // starts right of it.
            using (SolidBrush brush = new SolidBrush(rowColor.ForeColor.FromGDI()))
            {
                TraceHelper.Assert(rowColor.ForeColor != rowColor.BackColor, false);
                if (!_HideEntries)
                {
                    DrawTypeDescriptionArgs args = new DrawTypeDescriptionArgs();
                    args.Graphics = e.Graphics.FromGDI();
                    args.Font = e.Style.Font.FromGDI();
                    args.Brush = brush;
                    args.Bounds = bounds.FromGDI();
                    args.BackColor = e.Style.BackColor.FromGDI();
                    desc.Draw(args);
                }
            }


            // Marker icons follow the clipped label area at 2 px spacing, each drawn 2 px below
            // its top.
            int x = iconBounds.Right + 2;
            foreach (var ico in auxIcons)
            {
                g.DrawImage(ico.ToGDI(), x, iconBounds.Y + 2);
                x += ico.Width + 2;
            }

            // Focus rect
            if (selected)
            {
                // The focus rectangle marks the grid's current row, outlining only the label area.
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(e.Graphics, iconBounds);
            }
        }

        /// <summary>
        /// Paints a bar along the bottom of the given bounds: 2 px at 96 DPI and 3 px at 144 DPI (2
        /// * 144 / 96).
        /// </summary>
        protected virtual void DrawDragOverHint(System.Drawing.Graphics g, System.Drawing.RectangleF bounds, System.Drawing.Color color)
        {

            int thickness = (int)(2 * (g.DpiY / 96d));


            bounds.Y += bounds.Height - thickness;
            bounds.Height = thickness;
            using (var b = new System.Drawing.SolidBrush(color))
                g.FillRectangle(b, bounds);

        }

        /// <summary>
        /// Only drops references; the wrapped item is not disposed here.
        /// </summary>
        public virtual void Dispose()
        {
            Node = null;
            NodeExplorer = null;
            Item = null;
            _TypeDescription = null;
        }
    }

    /// <summary>
    /// Base event data that names the node the event concerns.
    /// </summary>
    public class LTComponentNodeEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the LTComponentNode
        /// </summary>
        public LTComponentNode Node { get; set; }
    }

    /// <summary>
    /// Adds the screen position at which a properties dialog for the node should open.
    /// </summary>
    public class NodePropertiesEventArgs : LTComponentNodeEventArgs
    {
        /// <summary>
        /// Gets or sets the location for the property dialog
        /// </summary>
        public System.Drawing.Point Location { get; set; }
    }

    /// <summary>
    /// Adds the WinForms drag data for drag events on a node.
    /// </summary>
    public class LTComponentNodeDragEventArgs : LTComponentNodeEventArgs
    {
        /// <summary>
        /// Gets or sets the DragEventArgs
        /// </summary>
        public System.Windows.Forms.DragEventArgs DragEventArgs { get; set; }
    }
    /// <summary>
    /// Derives from CancelEventArgs, so a handler can set Cancel to refuse the addition.
    /// </summary>
    public class NodeAddedEventArgs : System.ComponentModel.CancelEventArgs
    {
        // Summary:
        //     Gets or sets the parent LTComponentNode
        public LTComponentNode Parent { get; set; }
        //
        // Summary:
        //     Gets or sets the added LTComponentNode
        public LTComponentNode Node { get; set; }

        /// <summary>
        /// Gets or sets the insert position of the node within its parent.
        /// </summary>
        public int InsertPosition { get; set; }
    }

    /// <summary>
    /// Carries the new scale value and the MoveScaleMode in which it is applied.
    /// </summary>
    public class ScaleChangedArgs : LTComponentNodeEventArgs
    {
        /// <summary>
        /// Gets or sets the new scale
        /// </summary>
        public int NewScale { get; set; }

        /// <summary>
        /// Gets the type of the changes of the scale
        /// </summary>
        public MoveScaleMode Mode { get; set; }
    }
}
