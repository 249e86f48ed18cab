/*
 * Lays out child components in a table of rows and columns inside a zoomable container, and can
 * split the visible rows into side-by-side blocks. Cells live in a dictionary keyed by row and
 * column. GetSubItem and SetChild fill that dictionary, while the Rows and Columns collections
 * renumber their items and point them back to the grid on each add or remove. Setters of
 * layout-relevant state call InvalidateContent, and OnPerformLayout then runs Rebuild, which
 * measures the cells, sizes rows and columns, places cells, header and margins, and rescales
 * viewport and location to fit. A counter raised by BeginInit and ReadXml, or a missing Location
 * or Control, blocks Rebuild; blocked calls are counted so that EndInit can run one Rebuild
 * afterwards. Text color, inner border pen, font and line spacing are pushed down to the cell
 * contents, and the whole state is written and read back through WriteXml and ReadXml.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.Logging;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Xml;
using BriveVik.Common.Collections;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Theming;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;
using ParallelogramF = BriveVik.Drawing.Drawing2D.ParallelogramF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    [DefaultResourceClass(typeof(Properties.Resources))]
    public class Grid : WindowlessZoomableContainer, IXmlSerializable, ISupportInitialize, IExternalResourceDependent
    {
        #region structors

        /// <summary>
        /// Runs once for the type before any instance exists and registers Grid with
        /// LtPropertySpecTypeDescriptionProvider.
        /// </summary>
        static Grid()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(Grid));
        }

        public Grid()
        {
            Border = new Pen(Color.Black, 0);

            // These four subscriptions keep each row's and column's m_grid and m_nIndex current.
            // Without them, newly added items would carry no back-reference, and the remaining
            // items would keep stale indices after a removal.
            m_cols.ItemAdded += ColsChanged;
            m_cols.ItemRemoved += ColsChanged;
            m_rows.ItemAdded += RowsChanged;
            m_rows.ItemRemoved += RowsChanged;

            // Starts with a 100 by 100 viewport. DefaultViewport and DefaultIntendedViewport each
            // get their own Clone() result rather than the object that Viewport holds.
            RectangleF r = new RectangleF(0, 0, 100, 100);
            Viewport = new ParallelogramF(r);
            DefaultViewport = (ParallelogramF)Viewport.Clone();
            DefaultIntendedViewport = (ParallelogramF)Viewport.Clone();

            // The grid listens to its own FontChanged event, so the Font and LineSpacing setters,
            // which raise it, also trigger the recalculation of row and column paddings.
            FontChanged += OnFontChanged;
        }

        public override void Dispose()
        {
            // Setting FontChanged to null also drops the grid's own OnFontChanged handler, so
            // paddings are no longer updated after disposal.
            InnerBordersChanged = null;
            FontChanged = null;
            base.Dispose();
        }

        #endregion

        #region smoothing

        private SmoothingMode m_smoothingMode = SmoothingMode.AntiAlias;

        /// <summary>
        /// Holds the Graphics smoothing mode found at BeginViewport so that EndViewport can restore
        /// it. The two calls must come in pairs for the caller's mode to be restored.
        /// </summary>
        private SmoothingMode m_savedSmoothingMode = SmoothingMode.None;

        private SmoothingMode SmoothingMode
        {
            get => m_smoothingMode;
            set => m_smoothingMode = value;
        }

        protected override void BeginViewport(PaintArgs e)
        {
            base.BeginViewport(e);
            m_savedSmoothingMode = e.Graphics.SmoothingMode;
            // Everything drawn inside the viewport uses the grid's mode, which is anti-aliasing
            // unless it is changed.
            e.Graphics.SmoothingMode = m_smoothingMode;
        }

        protected override void EndViewport(PaintArgs e)
        {
            e.Graphics.SmoothingMode = m_savedSmoothingMode;
            base.EndViewport(e);
        }

        #endregion

        #region Margin

        public enum MarginSizeModes
        {
            [System.ComponentModel.Description("Ränder werden aus den Datenwerten bezogen")]
            Userdefined,
            [System.ComponentModel.Description("Ränder werden auf die halbe Fontgröße gesetzt.")]
            HalfFontSize,
            [System.ComponentModel.Description("Ränder werden auf 0 gesetzt.")]
            NoMargins,
            // Other names the callers use for the values above.
            UseActualMargins = Userdefined,
            Absolute = Userdefined
        }

        private float m_marginLeft = 0;
        private float m_marginTop = 0;
        private float m_marginRight = 0;
        private float m_marginBottom = 0;

        /// <summary>
        /// Defaults to HalfFontSize, so the margins follow the font size until a caller switches
        /// the mode to Userdefined.
        /// </summary>
        private MarginSizeModes m_marginSizeMode = MarginSizeModes.HalfFontSize;

        [CategoryRes("Raender")]
        [LTPropertyRes("LinkerRand")]
        public float MarginLeftMScl
        {
            // The margin fields hold grid coordinates. The getter multiplies by
            // LayoutMetricHelper.GetCmPerCoord and the setter by GetCoordsPerCm, so the property
            // shows and takes values in the helper's unit, while Rebuild and WriteXml use the raw
            // field.
            get => m_marginLeft * LayoutMetricHelper.GetCmPerCoord(this);
            set
            {
                // The comparison is done in the converted unit, and the old converted value is
                // reported before the field changes. The other three margin properties follow the
                // same pattern.
                if (MarginLeftMScl == value) return;
                RaisePropertyChanged(nameof(MarginLeftMScl), MarginLeftMScl, value);
                m_marginLeft = value * LayoutMetricHelper.GetCoordsPerCm(this);
                InvalidateContent();
            }
        }

        [CategoryRes("Raender")]
        [LTPropertyRes("ObererRand")]
        public float MarginTopMScl
        {
            get => m_marginTop * LayoutMetricHelper.GetCmPerCoord(this);
            set
            {
                if (MarginTopMScl == value) return;
                RaisePropertyChanged(nameof(MarginTopMScl), MarginTopMScl, value);
                m_marginTop = value * LayoutMetricHelper.GetCoordsPerCm(this);
                InvalidateContent();
            }
        }

        [CategoryRes("Raender")]
        [LTPropertyRes("RechterRand")]
        public float MarginRightMScl
        {
            get => m_marginRight * LayoutMetricHelper.GetCmPerCoord(this);
            set
            {
                if (MarginRightMScl == value) return;
                RaisePropertyChanged(nameof(MarginRightMScl), MarginRightMScl, value);
                m_marginRight = value * LayoutMetricHelper.GetCoordsPerCm(this);
                InvalidateContent();
            }
        }

        [CategoryRes("Raender")]
        [LTPropertyRes("UntererRand")]
        public float MarginBottomMScl
        {
            get => m_marginBottom * LayoutMetricHelper.GetCmPerCoord(this);
            set
            {
                if (MarginBottomMScl == value) return;
                RaisePropertyChanged(nameof(MarginBottomMScl), MarginBottomMScl, value);
                m_marginBottom = value * LayoutMetricHelper.GetCoordsPerCm(this);
                InvalidateContent();
            }
        }

        /// <summary>
        /// Each mode other than Userdefined immediately overwrites all four margins and requests a
        /// rebuild. This setter raises no PropertyChanged.
        /// </summary>
        public MarginSizeModes MarginSizeMode
        {
            get => m_marginSizeMode;

            set
            {
                if (m_marginSizeMode == value) return;
                m_marginSizeMode = value;
                ApplyMarginSizeMode(true);
            }
        }

        /// <summary>
        /// Returns without change for Userdefined, which also covers its aliases UseActualMargins
        /// and Absolute. Example: HalfFontSize with a 10 pixel font gives 5 on every side, and
        /// NoMargins gives 0. The Font setter passes false because it requests the rebuild itself
        /// right afterwards.
        /// </summary>
        protected void ApplyMarginSizeMode(bool rebuild)
        {
            if (MarginSizeMode == MarginSizeModes.Userdefined)
                return;

            float fVeryFactor = 0.5f;

            float w = MarginSizeMode == MarginSizeModes.NoMargins ? 0f : m_font.Size * fVeryFactor;

            m_marginTop = w;
            m_marginBottom = w;
            m_marginLeft = w;
            m_marginRight = w;

            if (rebuild)
                InvalidateContent();
        }

        #endregion

        #region Rows, Columns

        private NotifyingCollection<GridColumn> m_cols =
            new NotifyingCollection<GridColumn>();

        public NotifyingCollection<GridColumn> Columns => m_cols;

        /// <summary>
        /// The horizontal alignment of each column, in column order.
        /// </summary>
        public GridCellAlignment[] ColumnAlignments
        {
            get
            {
                var result = new System.Collections.Generic.List<GridCellAlignment>();
                foreach (GridColumn col in m_cols)
                {
                    result.Add(col.HorizontalAlign);
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// <see cref="ColumnAlignments"/> as text, the names separated by commas ("Left,Right").
        /// </summary>
        public string GetCellAlignmentString()
        {
            return string.Join(",", ColumnAlignments);
        }

        private NotifyingCollection<GridRow> m_rows =
            new NotifyingCollection<GridRow>();

        public NotifyingCollection<GridRow> Rows => m_rows;

        /// <summary>
        /// Renumbers every row from 0 in collection order on each add or remove, whatever nItem
        /// says. Removing row 1 of four moves the later rows to indices 1 and 2. GridCell objects
        /// keep their own row indices and are not moved.
        /// </summary>
        private void RowsChanged(object sender, int nItem)
        {
            int n = 0;
            foreach (GridRow row in Rows)
            {
                row.m_grid = this;
                row.m_nIndex = n++;
            }
            InvalidateContent();
        }

        /// <summary>
        /// Renumbers the columns in the same way. Cells stored under indices at or past the new
        /// column count are deleted by the next Rebuild.
        /// </summary>
        private void ColsChanged(object sender, int nItem)
        {
            int n = 0;
            foreach (GridColumn col in Columns)
            {
                col.m_grid = this;
                col.m_nIndex = n++;
            }
            InvalidateContent();
        }

        /// <summary>
        /// Counts only rows whose Visible flag is set. The block arithmetic below uses this count,
        /// not Rows.Count.
        /// </summary>
        public int VisibleRowCount
        {
            get
            {
                int n = 0;
                foreach (GridRow r in Rows)
                {
                    if (r.Visible)
                        n++;
                }
                return n;
            }
        }

        /// <summary>
        /// Divides the visible rows over the blocks and rounds up. Example: 7 visible rows in 3
        /// blocks give 3 rows per block, and 4 rows in 3 blocks give 2.
        /// </summary>
        public int RowsPerBlock
        {
            get
            {
                int nPerBlock = (int)Math.Ceiling(VisibleRowCount / (float)(Blocks));
                return nPerBlock;
            }
        }

        /// <summary>
        /// Gives the number of blocks actually needed at RowsPerBlock rows each, which can be fewer
        /// than Blocks. Example: 4 rows in 3 blocks give 2 rows per block and so 2 used blocks, and
        /// the third block stays empty.
        /// </summary>
        public int UsedBlocks
        {
            get
            {
                int bx = (int)Math.Ceiling(VisibleRowCount / (double)RowsPerBlock);
                return bx;
            }
        }

        #endregion

        #region Sorting

        /// <summary>
        /// Hook for subclasses. It is called after m_sortOrder has changed and before the rebuild
        /// is requested.
        /// </summary>
        protected virtual void OnSortOrderChanged()
        {
        }

        private SortOrder m_sortOrder = SortOrder.TopLeftToBottomRight;
        [LTPropertyRes(nameof(Properties.Resources.Sortierrichtung))]
        [TypeConverter(typeof(SortOrderTypeConverter))]
        public SortOrder SortOrder
        {
            get => m_sortOrder;
            set
            {
                if (SortOrder == value) return;
                RaisePropertyChanged(nameof(SortOrder), SortOrder, value);
                m_sortOrder = value;
                OnSortOrderChanged();
                InvalidateContent();
            }
        }

        #endregion

        #region columns

        private uint m_nBlocks = 1;

        [LTPropertyRes(nameof(Properties.Resources.Spalten), Condition = nameof(Properties.Resources.Diskret))]
        public uint Blocks
        {
            get => m_nBlocks;
            set
            {
                if (Blocks == value) return;
                // Blocks is unsigned, so 0 is the only rejected value. Keeping at least one block
                // keeps the division in RowsPerBlock meaningful.
                if (value < 1)
                    throw new ArgumentOutOfRangeException(nameof(Blocks), "Die Anzahl Blöcke muss mindestens 1 sein.");
                RaisePropertyChanged(nameof(Blocks), Blocks, value);
                m_nBlocks = value;
                InvalidateContent();
            }
        }

        #endregion

        #region text style

        protected Color m_colorText =
            Color.Black;

        public Color TextColor
        {
            get => m_colorText;
            set
            {
                if (TextColor == value) return;
                RaisePropertyChanged(nameof(TextColor), TextColor, value);
                m_colorText = value;
                ApplyTextStyle();
                // While automatic inner borders are on, the border pen follows the text color. A
                // clone with the new color and width 0 is assigned only if its color differs, and
                // the InnerBorders setter then finds the colors equal and does not set TextColor
                // back. Example: setting TextColor to red while the pen is black assigns a red
                // pen, and that pen's setter finds TextColor already red and stops there.
                if (UseAutomaticInnerBorders && m_penInnerBorders != null)
                {
                    Pen p = (Pen)m_penInnerBorders.Clone();
                    p.Color = m_colorText;
                    p.Width = 0f;
                    if (p.Color != m_penInnerBorders.Color)
                        InnerBorders = p;
                }
                // Only a repaint is requested here. A content rebuild follows only when
                // InnerBorders was reassigned above.
                Invalidate();
            }
        }

        /// <summary>
        /// Subclasses can return false to let a textual element keep its own brush, font and line
        /// spacing.
        /// </summary>
        protected virtual bool AdaptTextStyleFor(ITextualElement te)
        {
            return true;
        }

        protected virtual void ApplyTextStyle()
        {
            // Creates one brush per call and hands it to every matching cell content. The
            // BeginInit/EndInit pair lets contents that support it take brush, font and line
            // spacing as one update. Cells whose content is not textual are skipped.
            SolidBrush b = new SolidBrush(m_colorText);
            foreach (GridCell cell in m_childGrid.Values)
            {
                ITextualElement te = cell.Content as ITextualElement;
                ISupportInitialize wc1 = cell.Content as ISupportInitialize;
                if (te != null && AdaptTextStyleFor(te))
                {
                    if (wc1 != null)
                        wc1.BeginInit();
                    te.TextBrush = b;
                    te.Font = m_font;
                    ITextualMultilineElement tml = te as ITextualMultilineElement;
                    if (tml != null)
                    {
                        tml.LineSpacing = LineSpacing;
                    }
                    if (wc1 != null)
                        wc1.EndInit();
                }
            }
        }

        #endregion

        #region inner borders

        /// <summary>
        /// Pen for the borders of the children. Its color mirrors TextColor while
        /// UseAutomaticInnerBorders is set.
        /// </summary>
        protected Pen m_penInnerBorders = new Pen(Color.Black, 0);
        public event EventHandler InnerBordersChanged;

        /// <summary>
        /// TextElement children keep their own border; every other child receives the inner border
        /// pen.
        /// </summary>
        protected virtual bool ShouldApplyInnerBordersStyleTo(WindowlessComponent wc)
        {
            if (wc is TextElement)
                return false;
            return true;
        }

        protected void ApplyInnerBordersStyle()
        {
            // Walks Childs rather than the cell dictionary, so every child in Childs gets the pen
            // unless excluded, whether or not it sits in a cell.
            foreach (WindowlessComponent wc in Childs)
            {
                if (ShouldApplyInnerBordersStyleTo(wc))
                {
                    wc.BeginInit();
                    wc.Border = m_penInnerBorders;
                    wc.EndInit();
                }
            }
        }

        /// <summary>
        /// A plain flag with no change notification and no rebuild. Only the TextColor and
        /// InnerBorders setters read it, besides the XML methods.
        /// </summary>
        private bool m_bUseAutomaticInnerBorders = true;
        public bool UseAutomaticInnerBorders
        {
            get => m_bUseAutomaticInnerBorders;
            set
            {
                m_bUseAutomaticInnerBorders = value;
            }
        }

        [CategoryRes(nameof(Properties.Resources.Beschriftung))]
        [LTPropertyRes(nameof(Properties.Resources.InnereRaender))]
        [TypeConverter(typeof(PenRGBTypeConverter))]
        public Pen InnerBorders
        {
            get => m_penInnerBorders;
            set
            {
                // A null pen is ignored without an error. InnerBordersChanged fires before the
                // text color is synchronised and before the pen is pushed to the children.
                if (value == null) return;
                if (InnerBorders == value) return;
                RaisePropertyChanged(nameof(InnerBorders), InnerBorders, value);
                m_penInnerBorders = value;
                InnerBordersChanged?.Invoke(this, EventArgs.Empty);
                if (UseAutomaticInnerBorders && TextColor != m_penInnerBorders.Color)
                    TextColor = m_penInnerBorders.Color;
                ApplyInnerBordersStyle();
                InvalidateContent();
            }
        }

        #endregion

        #region Font

        /// <summary>
        /// The default font uses pixel units. The Font setter asserts that any new font uses World
        /// or Pixel units.
        /// </summary>
        protected Font m_font
            = new Font("Arial", 10f, FontStyle.Regular, GraphicsUnit.Pixel);

        public event System.EventHandler FontChanged;

        [CategoryRes(nameof(Properties.Resources.Beschriftung))]
        [LTPropertyRes(nameof(Properties.Resources.Schriftart))]
        [Editor(typeof(FontEditor), typeof(LTTypeEditor))]
        [TypeConverter(typeof(FontTypeConverter))]
        public Font Font
        {
            get => m_font;
            set
            {
                // A null font is refused with an assertion instead of an exception. An equal font
                // returns early, so no event and no rebuild follow.
                if (value == null)
                {
                    TraceHelper.Assert(false);
                    return;
                }
                if (object.Equals(this.Font, value))
                    return;
                TraceHelper.Assert(value == null || value.Unit == GraphicsUnit.World || value.Unit == GraphicsUnit.Pixel);
                RaisePropertyChanged(nameof(Font), Font, value);
                m_font = value;
                // The order matters. FontChanged first recomputes row and column paddings through
                // OnFontChanged. Then the contents receive the font, the margins are recomputed
                // from the new size without their own invalidation, and one rebuild is requested
                // at the end.
                if (FontChanged != null)
                    FontChanged(this, EventArgs.Empty);
                ApplyTextStyle();
                ApplyMarginSizeMode(false);
                InvalidateContent();
            }
        }
        #endregion

        #region Line spacing

        /// <summary>
        /// A value of 0 adds nothing on top of the base row padding computed in
        /// GetDefaultLineSpacing.
        /// </summary>
        public const float DefaultLineSpacing = 0f;

        private float m_fLineSpacing = DefaultLineSpacing;

        public virtual bool ShowLineSpacing
        {
            get { return true; }
        }

        [TypeConverter(typeof(LineSpacingTypeConverter))]
        [LTPropertyRes(nameof(Properties.Resources.Zeilenabstand), Condition = nameof(Properties.Resources.ShowLineSpacing))]
        public float LineSpacing
        {
            get => m_fLineSpacing;

            set
            {
                if (value == m_fLineSpacing)
                    return;
                RaisePropertyChanged(nameof(LineSpacing), LineSpacing, value);
                m_fLineSpacing = value;
                // Pushes the new value to every multiline cell content. The setter then raises
                // FontChanged, which makes OnFontChanged recompute each row's PaddingBelow from
                // the new spacing.
                foreach (GridCell cell in m_childGrid.Values)
                {
                    ITextualMultilineElement tx =
                        cell.Content as ITextualMultilineElement;
                    if (tx != null)
                    {
                        var wci = cell.Content as ISupportInitialize;
                        if (wci != null)
                            wci.BeginInit();
                        tx.LineSpacing = m_fLineSpacing;
                        if (wci != null)
                            wci.EndInit();
                    }
                }
                if (FontChanged != null)
                    FontChanged(this, EventArgs.Empty);
                InvalidateContent();
            }
        }

        /// <summary>
        /// Returns a fifth of the font size plus LineSpacing times the font size. Example: size 10
        /// with LineSpacing 0 gives 2, and LineSpacing 0.5 gives 2 + 5 = 7. The first term uses the
        /// argument and the second uses the Font property; the callers here pass Font, so both
        /// terms use the same font.
        /// </summary>
        protected virtual float GetDefaultLineSpacing(Font font)
        {
            return font.Size / 5 + LineSpacing * Font.Size;
        }

        /// <summary>
        /// Overwrites PaddingBelow on every row, hidden rows included. Rebuild calls this before
        /// measuring, so padding values set by hand do not survive a rebuild.
        /// </summary>
        protected void ApplyLineSpacingToCells()
        {
            foreach (GridRow col in Rows)
            {
                col.PaddingBelow = GetDefaultLineSpacing(this.Font);
            }
        }

        /// <summary>
        /// Returns half the font size, so a 10 pixel font leaves 5 between columns.
        /// </summary>
        protected virtual float GetDefaultPaddingRight(Font font)
        {
            return font.Size / 2;
        }

        protected void ApplyPaddingRightToCells()
        {
            foreach (GridColumn col in Columns)
            {
                col.PaddingRight = GetDefaultPaddingRight(this.Font);
            }
        }

        private void OnFontChanged(object sender, EventArgs e)
        {
            ApplyLineSpacingToCells();
            ApplyPaddingRightToCells();
        }

        #endregion

        #region resize, transform

        private ResizeBehaviours m_resizeBehaviour = ResizeBehaviours.ScaleVieport;

        public override SizeMode SizeMode
        {
            // ScaleVieport, the default behaviour, maps SizeMode to Free; every other behaviour
            // maps it to RestrictNonUniform.
            get => (ResizeBehaviour == ResizeBehaviours.ScaleVieport) ? SizeMode.Free : SizeMode.RestrictNonUniform;
        }

        public override bool AllowSelectionTarget => false;

        public ResizeBehaviours ResizeBehaviour
        {
            get => m_resizeBehaviour;
            set
            {
                if (value == m_resizeBehaviour) return;
                RaisePropertyChanged(nameof(ResizeBehaviour), ResizeBehaviour, value);
                m_resizeBehaviour = value;
                // Without a location there is nothing to re-apply. Otherwise a clone of the
                // current location is assigned, so the Location setter runs again under the new
                // behaviour.
                if (Location == null)
                    return;
                var p = (ParallelogramF)Location.Clone();
                Location = p;
            }
        }

        /// <summary>
        /// Hover hit tests stop at the grid and never reach its cells; other message types follow
        /// the base behaviour.
        /// </summary>
        protected override bool InternalShouldGetAtProcessChilds(GetAtEventArgs e)
        {
            if (e.MessageType == MessageTypes.Hover)
                return false;
            else
                return base.InternalShouldGetAtProcessChilds(e);
        }

        protected override void OnLocationInitialize(ParallelogramF sizeNew)
        {
            base.OnLocationInitialize(sizeNew);
            // In ScaleVieport mode the viewport becomes a copy of the new location. Otherwise it
            // is 100 wide with the location's aspect ratio, so a 200 by 50 location gives a 100 by
            // 25 viewport. In both branches DefaultViewport is set to the same object that
            // Viewport holds.
            if (ResizeBehaviour == ResizeBehaviours.ScaleVieport)
            {
                Viewport = (ParallelogramF)sizeNew.Clone();
                DefaultViewport = Viewport;
            }
            else
            {
                RectangleF r = new RectangleF(0, 0, 100, 100 * sizeNew.Height / sizeNew.Width);
                Viewport = new ParallelogramF(r);
                DefaultViewport = Viewport;
            }
            InvalidateContent();
        }

        protected override void OnResize(ParallelogramF sizeOld, ParallelogramF sizeNew)
        {
            // LeaveViewport keeps the viewport untouched. ScaleVieport fits it to the new size
            // with IsotropicFitEnlarge, and any other behaviour scales it by the size ratios:
            // going from 200 to 400 wide and from 100 to 150 high gives factors 2 and 1.5. The
            // origin is reset to 0 in these last two cases only.
            if (ResizeBehaviour == ResizeBehaviours.LeaveViewport)
                return;
            if (ResizeBehaviour == ResizeBehaviours.ScaleVieport)
                Viewport = sizeNew.IsotropicFitEnlarge(Viewport);
            else
                Viewport = Viewport.Scale(sizeNew.Width / sizeOld.Width, sizeNew.Height / sizeOld.Height);
            Viewport.Origin = PointF.Empty;
        }

        protected override void OnParentChanged(WindowlessContainer oldParent, WindowlessContainer newParent)
        {
            // A parent change requests a content rebuild after the base handling.
            base.OnParentChanged(oldParent, newParent);
            InvalidateContent();
        }

        #endregion

        #region Count/clear cells, rows and Columns

        /// <summary>
        /// Grows or trims the collection at its end; each Add or RemoveAt fires ColsChanged, which
        /// renumbers the columns and requests a rebuild. Cells in removed columns stay in the
        /// dictionary until Rebuild deletes them. Afterwards every column padding is reset from the
        /// font.
        /// </summary>
        public void EnsureColumnCount(int n)
        {
            while (Columns.Count < n)
                Columns.Add(new GridColumn());
            while (Columns.Count > n)
                Columns.RemoveAt(Columns.Count - 1);
            ApplyPaddingRightToCells();
        }

        public void EnsureRowCount(int n)
        {
            // Negative counts are rejected. Rows beyond n are removed from the end, and their
            // cells are dropped at the next Rebuild. Every row's PaddingBelow is then reset from
            // the font and the line spacing.
            if (n < 0)
                throw new ArgumentOutOfRangeException();
            while (Rows.Count < n)
                Rows.Add(new GridRow());
            while (Rows.Count > n)
                Rows.RemoveAt(Rows.Count - 1);
            ApplyLineSpacingToCells();
        }

        #endregion

        #region Header component

        private WindowlessComponent m_header = null;

        public WindowlessComponent HeaderComponent
        {
            get => m_header;
            set
            {
                // Assigning a header does not request a rebuild. The assertion expects the header
                // to have a Location, because Rebuild and the grid drawing read its size.
                TraceHelper.Assert(value == null || value.Location != null);
                m_header = value;
            }
        }

        protected virtual void OnHeaderSizeModeChanged()
        {
        }

        private HeaderSizeMode m_headerSizeMode = HeaderSizeMode.CenterBelowHeader;
        public HeaderSizeMode HeaderSizeMode
        {
            get => m_headerSizeMode;
            set
            {
                // Unlike the other setters, this one runs the hook and stores the value before
                // raising PropertyChanged; the event still carries the old value, which is saved
                // first.
                if (m_headerSizeMode == value) return;
                HeaderSizeMode oldValue = m_headerSizeMode;
                m_headerSizeMode = value;
                OnHeaderSizeModeChanged();
                RaisePropertyChanged(nameof(HeaderSizeMode), oldValue, m_headerSizeMode);
                InvalidateContent();
            }
        }

        #endregion

        #region management of child grid

        /// <summary>
        /// A sparse store: only positions filled by SetChild or loaded by ReadXml have an entry.
        /// Keys take the row first and the column second, although the public methods take the
        /// column first.
        /// </summary>
        private Dictionary<MatrixEntry, GridCell> m_childGrid =
            new Dictionary<MatrixEntry, GridCell>();

        /// <summary>
        /// Gives subclasses a view over the dictionary's live values.
        /// </summary>
        protected IEnumerable<GridCell> Cells
        {
            get => m_childGrid.Values;
        }

        public void SetChild(int col, int row, WindowlessComponent wc)
        {
            // Wraps the component in a new GridCell and stores it at (row, col), replacing any
            // cell already there. It does not add the component to Childs; GetSubItem does that
            // separately.
            var gz = new GridCell();
            gz.Content = wc;
            gz.m_nColumn = col;
            gz.m_nRow = row;
            gz.m_grid = this;
            m_childGrid[new MatrixEntry(row, col)] = (GridCell)gz;
        }

        public void SetChild(int col, int row, GridCell zelle)
        {
            // Stores an existing cell at the given position and overwrites its indices with col
            // and row.
            zelle.m_grid = this;
            zelle.m_nColumn = col;
            zelle.m_nRow = row;
            m_childGrid[new MatrixEntry(row, col)] = zelle;
        }

        public GridCell GetChild(int col, int row)
        {
            GridCell wc = null;
            // Returns null for positions that have no cell.
            m_childGrid.TryGetValue(new MatrixEntry(row, col), out wc);
            return wc;
        }

        public void ClearChild(int col, int row)
        {
            // Keeps the cell with its spans and other settings and only deletes and detaches its
            // content. RemoveSubItem removes the cell entry as well.
            var child = GetChild(col, row);
            if (child == null || child.Content == null)
                return;
            DeleteComponent(child.Content);
            child.Content = null;
        }

        public MatrixEntry FindContent(WindowlessComponent wc)
        {
            // A linear search by reference. It returns the first match in dictionary order, or
            // MatrixEntry.Invalid when no cell holds the component.
            foreach (System.Collections.Generic.KeyValuePair<MatrixEntry, GridCell> zz in m_childGrid)
            {
                if (zz.Value != null && zz.Value.Content == wc)
                    return zz.Key;
            }
            return MatrixEntry.Invalid;
        }

        protected virtual void Clear()
        {
            // Deletes the cell contents before the row and column collections are cleared.
            ClearComponentMatrix();
            m_rows.Clear();
            m_cols.Clear();
        }

        protected void ClearComponentMatrix()
        {
            // The HashSet holds each component once, even one placed in several cells, so
            // DeleteComponents disposes it only once. Null contents are filtered out before the
            // set is built.
            HashSet<WindowlessComponent> toRemove = new HashSet<WindowlessComponent>(
            m_childGrid.Values.Cast<GridCell>()
                .Select(x => x.Content)
                .Where(x => x.IsNotNull()));
            DeleteComponents(toRemove);
            m_childGrid.Clear();
        }

        public void RemoveSubItem(int s, int z)
        {
            // Takes the column first, then the row, as GetChild does. The dictionary entry is
            // removed before the content is deleted.
            var zell = GetChild(s, z);
            if (zell == null)
                return;

            this.m_childGrid.Remove(new MatrixEntry(z, s));
            if (zell.Content != null)
                this.DeleteComponent(zell.Content);
        }

        /// <summary>
        /// Factory hook that lets subclasses create or set up the component for a given position.
        /// The base class only calls the parameterless constructor.
        /// </summary>
        protected virtual TRequested CreateSubItem<TRequested>(int s, int z)
            where TRequested : WindowlessComponent, new()
        {
            return new TRequested();
        }

        /// <summary>
        /// This value is given to Childs.AlwaysFireStructuralChanges while GetSubItem adds a new
        /// item.
        /// </summary>
        protected virtual bool SetAlwaysFireStructuralChangesAtInsertSubItem => true;

        public TRequested GetSubItem<TRequested>(int s, int z, out bool bCreatedNew)
            where TRequested : WindowlessComponent, new()
        {
            // A cell's content is reused only if its exact runtime type is TRequested, so a
            // subclass does not match, and only if it is not marked Deleted. Otherwise the old
            // content is deleted and a new component is created; an existing cell with null
            // content also gets a new component. bCreatedNew tells the caller which path ran.
            var child = GetChild(s, z);
            if (child == null
                || child.Content?.GetType() != typeof(TRequested)
                || (child.Content as LTComponent)?.Deleted == true)
            {
                if (child?.Content != null)
                    DeleteComponent(child.Content);
                bCreatedNew = true;

                // The new item starts at the grid's own location and is registered in the cell
                // before AddChild. AlwaysFireStructuralChanges is changed only around AddChild and
                // is set back to false after it.
                TRequested area = CreateSubItem<TRequested>(s, z);
                area.Location = Location;
                SetChild(s, z, area);
                area.BeginInit();
                Childs.AlwaysFireStructuralChanges =
                    SetAlwaysFireStructuralChangesAtInsertSubItem;
                AddChild(area);
                Childs.AlwaysFireStructuralChanges = false;
                area.EndInit();
            }
            else
            {
                bCreatedNew = false;
            }

            TRequested child1 = (TRequested)GetChild(s, z).Content;
            // The assertion expects every sub item to implement ISubordinateComponent.
            TraceHelper.Assert(child1 == null || child1 is ISubordinateComponent);
            return child1;
        }

        protected virtual bool PreventRebuild
        {
            // Rebuild is blocked while the counter is positive, and also while the grid has no
            // Location or no Control. Setting true raises the counter and setting false lowers it,
            // so the calls must come in pairs, as BeginInit/EndInit and ReadXml make them.
            get => m_nPreventRebuild > 0
                || Location == null
                || Control == null;
            set
            {
                if (value)
                    m_nPreventRebuild++;
                else
                    m_nPreventRebuild--;
            }
        }

        private int m_nPreventRebuild = 0;

        #endregion

        #region rebuild control

        public override void BeginInit()
        {
            base.BeginInit();
            // Each BeginInit raises the block counter, and the matching EndInit lowers it again.
            PreventRebuild = true;
        }

        int m_nInEndInit = 0;
        /// <summary>
        /// Counts Rebuild calls since the last completed pass, blocked calls included. Rebuild
        /// resets it to 0 only at the end of a pass that went through.
        /// </summary>
        int m_nIgnoredRebuildRequests = 0;

        public override void EndInit()
        {
            // Lowers the counter before base.EndInit. Then, unless an EndInit is already running
            // further up the stack, a single Rebuild stands in for all requests that were blocked
            // since the last completed pass. Nested BeginInit/EndInit pairs inside that Rebuild
            // return at the m_nInEndInit check.
            PreventRebuild = false;
            base.EndInit();

            if (m_nInEndInit > 0)
                return;
            m_nInEndInit++;
            try
            {
                if (!PreventRebuild && m_nIgnoredRebuildRequests > 0)
                {
                    Rebuild();
                }
            }
            finally
            {
                m_nInEndInit--;
            }
        }

        protected bool RebuildRequired
        {
            get;
            private set;
        }

        /// <summary>
        /// Only sets a flag and requests a layout; the rebuild itself runs later in
        /// OnPerformLayout. Repeated calls before that layout are merged into one rebuild; each
        /// still asks the host for the layout, as one asked before the grid had its host (a new
        /// scale's) reached none and left the grid without a layout.
        /// </summary>
        protected void InvalidateContent()
        {
            InvalidateLayout();
            if (RebuildRequired)
                return;
            RebuildRequired = true;
            InvalidateLayout();
            Invalidate();
        }

        protected override bool OnPerformLayout()
        {
            if (RebuildRequired)
            {
                // The flag is cleared before Rebuild, so a request raised during the rebuild sets
                // it again and gets its own layout rather than being lost.
                RebuildRequired = false;
                Rebuild();
            }
            return base.OnPerformLayout();
        }

        protected override bool ApplyThemeToChilds()
        {
            // The base class does not theme the children. The grid passes its themed font and
            // color to them itself through the Font and TextColor setters.
            return false;
        }

        protected override void InternalApplyTheme(Theming.ThemingArgs args, Drawing.Drawing2D.Matrix transformPixelToWorld)
        {
            base.InternalApplyTheme(args, transformPixelToWorld);
            // The theme's font is converted to world units for this component and is assigned only
            // when FontEqualityComparer finds it different, so an unchanged theme causes no font
            // event and no rebuild. The text color takes the theme's fore color, with the current
            // color passed to GetForeColor.
            Font font = args.Settings.GetFont(null);
            if (font != null)
            {
                Font worldFont = Theming.ThemingHelper.GetWorldFont(font, args.ThemingMetrics, this, transformPixelToWorld);
                if (!BriveVik.Common.Graphics.Graphics.FontEqualityComparer.Instance.Equals(this.Font, worldFont))
                    this.Font = worldFont;
                float fontWorldScale = this.CompositeTransform.TransformSize(this.Font.Size);
            }
            this.TextColor = args.Settings.GetForeColor(this.TextColor);
        }

        #endregion

        #region write xml

        /// <summary>
        /// Subclasses return false to save the grid settings without rows, columns or cells.
        /// </summary>
        protected virtual bool WriteContents()
        {
            return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);
            bool bWriteChilds = this.WriteContents();

            // All attributes are written before the base class and the elements, because XmlWriter
            // needs an element's attributes ahead of its content. Margins are stored in raw grid
            // coordinates, not in the unit of the MScl properties, and Blocks goes into the
            // attribute named Columns, which is separate from the Columns element below.
            writerHelper.WriteAttributeString("MarginLeft", m_marginLeft);
            writerHelper.WriteAttributeString("MarginTop", m_marginTop);
            writerHelper.WriteAttributeString("MarginRight", m_marginRight);
            writerHelper.WriteAttributeString("MarginBottom", m_marginBottom);
            writerHelper.WriteEnumValue("ResizeBehaviour", ResizeBehaviour);
            writerHelper.WriteAttributeString("LineSpacing", LineSpacing);
            writerHelper.WriteEnumValue("MarginSizeMode", MarginSizeMode);
            writerHelper.WriteEnumValue("HeaderSizeMode", this.HeaderSizeMode);
            writerHelper.WriteAttributeString("UseAutomaticInnerBorders", m_bUseAutomaticInnerBorders);
            writerHelper.WriteEnumValue("SortOrder", SortOrder);
            writerHelper.WriteAttributeString("Columns", (int)Blocks);
            // SavedCells counts every dictionary entry, but the loop below writes only cells that
            // have content, named Cell0 upwards without gaps. Example: five entries with one empty
            // cell write Cell0 to Cell3 with SavedCells 5, and ReadXml finds no Cell4 and skips
            // it.
            writerHelper.WriteAttributeString(
                "SavedCells", bWriteChilds ? m_childGrid.Count : 0
                );
            writerHelper.WriteBaseClass(base.WriteXml);
            writerHelper.Write("Font", m_font);
            writerHelper.Write(nameof(TextColor), TextColor);
            writerHelper.Write(nameof(InnerBorders), InnerBorders);

            if (bWriteChilds)
            {
                writerHelper.Write("Rows", Rows, new LTXmlWriterHelper.WriteOptions()
                {
                    OmitTypeAttribute = true
                }
                );
                writerHelper.Write("Columns", Columns, new LTXmlWriterHelper.WriteOptions()
                {
                    OmitTypeAttribute = true
                }
                 );
            }
            else
            {
                // Empty collections keep the same element layout when the contents are left out.
                writerHelper.Write("Rows", new NotifyingCollection<GridRow>(), new LTXmlWriterHelper.WriteOptions()
                {
                    OmitTypeAttribute = true
                }
                );
                writerHelper.Write("Columns", new NotifyingCollection<GridColumn>(), new LTXmlWriterHelper.WriteOptions()
                {
                    OmitTypeAttribute = true
                }
                );
            }

            // i advances only for cells that are written, so the element names stay consecutive.
            int i = 0;
            foreach (GridCell zelle in m_childGrid.Values)
            {
                if (!bWriteChilds)
                    return;
                if (zelle == null)
                    continue;
                if (zelle.Content != null)
                {
                    writerHelper.Write("Cell" + i.ToString(), zelle);
                    i++;
                }
            }
        }

        #endregion

        #region read xml

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

            // Blocks rebuilds for the whole read. The counter is lowered again near the end, just
            // before a single rebuild is requested.
            PreventRebuild = true;

            // Margins, line spacing, margin mode, header mode and the automatic border flag go
            // straight into their fields. This bypasses the setters, so no events, margin
            // recalculation or property notifications fire. ResizeBehaviour, SortOrder and Blocks
            // use their setters, and a Columns attribute of 0 makes the Blocks setter throw.
            m_marginLeft = rh.GetAttribute("MarginLeft", 0f);
            m_marginTop = rh.GetAttribute("MarginTop", 0f);
            m_marginRight = rh.GetAttribute("MarginRight", 0f);
            m_marginBottom = rh.GetAttribute("MarginBottom", 0f);

            ResizeBehaviour = rh.GetEnumValue("ResizeBehaviour", ResizeBehaviour);
            m_fLineSpacing
               = rh.GetAttribute("LineSpacing", LineSpacing);
            m_marginSizeMode = rh.GetEnumValue("MarginSizeMode", MarginSizeMode);
            m_headerSizeMode = rh.GetEnumValue<HeaderSizeMode>("HeaderSizeMode", this.HeaderSizeMode);
            m_bUseAutomaticInnerBorders = rh.GetAttribute("UseAutomaticInnerBorders", m_bUseAutomaticInnerBorders);
            SortOrder = rh.GetEnumValue<SortOrder>("SortOrder");
            Blocks = (uint)rh.GetAttribute("Columns", (int)Blocks);
            int nSavedCells = rh.GetAttribute("SavedCells", 0);

            // ReadDelayed registers handlers for these elements. The font goes straight into
            // m_font without FontChanged, while TextColor and InnerBorders use their setters and
            // can therefore update each other when automatic borders are on.
            rh.ReadDelayed("Font", (Font af) =>
            {
                m_font = af;
            });
            rh.ReadDelayed(nameof(TextColor), (Color ac) => { TextColor = ac; });
            rh.ReadDelayed(nameof(InnerBorders), (Pen pn) =>
            {
                if (pn != null)
                    InnerBorders = pn;
            });

            // Rows and columns are read into new collections and copied into the live ones only
            // after ReadElements, replacing whatever the grid held before.
            NotifyingCollection<GridRow> rows = new NotifyingCollection<GridRow>();
            NotifyingCollection<GridColumn> cols = new NotifyingCollection<GridColumn>();
            rh.AddCustomHandler("Rows", rows);
            rh.AddCustomHandler("Columns", cols);
            rh.ReadElements(base.ReadXml);

            rh.CheckAutoFontReplacement(m_font);

            Rows.Clear();
            Rows.AddRange(rows);
            Columns.Clear();
            Columns.AddRange(cols);

            // Each cell is keyed by the row and column indices stored in it, not by its position
            // in the file. Names that are not found read as null and are skipped.
            m_childGrid.Clear();
            for (int i = 0; i < nSavedCells; i++)
            {
                GridCell cell = rh.Read("Cell" + i.ToString(), null)
                    as GridCell;
                if (cell != null)
                {
                    m_childGrid[new MatrixEntry(cell.RowIndex, cell.ColumnIndex)]
                        = cell;
                    cell.m_grid = this;
                }
            }

            // Applies font, brush and line spacing to the loaded contents, since m_font was set
            // without its setter.
            ApplyTextStyle();

            PreventRebuild = false;

            // Children whose fill CommonBrushComparer finds equal to LightBlue are switched to a
            // transparent fill.
            CommonBrushComparer bc = new CommonBrushComparer();
            foreach (WindowlessComponent wc in Childs)
            {
                if (bc.Compare((Brush)wc.Fill, Brushes.LightBlue) == 0)
                {
                    wc.Fill = (Brush)PredefinedBrushes.Transparent;
                }
            }

            InvalidateContent();
        }

        #endregion


        protected override void internalDrawContentAbove(PaintArgs e)
        {
            base.internalDrawContentAbove(e);

            // Draws only when derived code has set m_bDrawGrid and the border is visible. The
            // first horizontal line sits below the top margin and the header, so a header must be
            // set; each further line lies one row height lower, hidden rows included. Vertical
            // lines start at the left margin and move right by each column's Width.
            if (m_bDrawGrid == false)
                return;
            if (IsBorderVisible == false)
                return;
            float fRowOffset = m_marginTop + m_header.Location.Height;
            for (int i = 0; i < Rows.Count; i++)
            {
                e.Graphics.DrawLine(Border, Viewport.Bounds.Left, fRowOffset, Viewport.Bounds.Right, fRowOffset);
                fRowOffset += Rows[i].Height;
            }
            float fColOffset = m_marginLeft;
            for (int i = 0; i < Columns.Count; i++)
            {
                e.Graphics.DrawLine(Border, fColOffset, Viewport.Bounds.Top, fColOffset, Viewport.Bounds.Bottom);
                fColOffset += Columns[i].Width;
            }
        }

        #region IExternalResourceDependent Members

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            // Reports the font as an external resource whenever one is set.
            if (Font != null)
                yield return new ExternalFontResource(Font);
        }

        #endregion

        protected bool m_bDrawGrid = false;

        #region rebuild

        /// <summary>
        /// Hooks around the layout pass in Rebuild. BeforeInsertChilds runs before any measuring,
        /// and AfterInsertChilds runs after the viewport is rescaled and before the text style is
        /// applied again.
        /// </summary>
        protected virtual void BeforeInsertChilds()
        {
        }

        protected virtual void AfterInsertChilds()
        {
        }

        /// <summary>
        /// True only while Rebuild's main pass runs; the finally block resets it.
        /// </summary>
        private bool m_bRebuilding = false;
        public bool Rebuilding => m_bRebuilding;

        protected GridWindowlessComponentCollection GridChilds
        {
            // The cast holds because CreateWindowlessComponentCollection below creates a
            // GridWindowlessComponentCollection.
            get => (GridWindowlessComponentCollection)Childs;
        }

        /// <summary>
        /// Sums the Width of the visible columns, adds each PaddingRight when asked, removes the
        /// last visible column's padding, then multiplies by Blocks. Example: widths 20 and 30 with
        /// paddings 5 and 5 give 20+5+30+5-5 = 55, or 110 with two blocks.
        /// </summary>
        private float GetCurrentAllCellsWidth(bool bIncludePaddingsBetween)
        {
            float f = 0;
            GridColumn lastColumn = null;
            foreach (GridColumn col in Columns)
            {
                if (col.Visible)
                {
                    lastColumn = col;
                    f += col.Width;
                    if (bIncludePaddingsBetween)
                        f += col.PaddingRight;
                }
            }
            if (lastColumn != null && bIncludePaddingsBetween)
                f -= lastColumn.PaddingRight;
            f *= Blocks;
            return f;
        }

        protected override WindowlessComponentCollection CreateWindowlessComponentCollection() => new GridWindowlessComponentCollection(this);

        /// <summary>
        /// This empty override creates no custom signature scaling controller for the grid.
        /// </summary>
        protected override void CreateCustomSignatureScalingController()
        {
        }

        protected virtual void DeleteComponent(WindowlessComponent wc)
        {
            // Removes the component through RemoveCore, then hides it, marks it Deleted and
            // disposes it. GetSubItem checks the Deleted flag so such a component is not reused.
            GridChilds.RemoveCore(wc);
            wc.Visible = false;
            wc.Deleted = true;
            wc.Dispose();
        }

        protected virtual void DeleteComponents(IEnumerable<WindowlessComponent> wcs)
        {
            // Removes the whole set in one RemoveMultiCore call, then hides, marks and disposes
            // each component.
            GridChilds.RemoveMultiCore(wcs);
            foreach (var wc in wcs)
            {
                wc.Visible = false;
                wc.Deleted = true;
                wc.Dispose();
            }
        }

        public void Rebuild()
        {
            // Every call counts as a request, a blocked one too, so EndInit can run it later. A
            // grid without cells never lays out, and its viewport keeps its current size.
            m_nIgnoredRebuildRequests++;
            if (PreventRebuild
                || Initializing
                || m_childGrid.Count == 0)
            {
                return;
            }

            Invalidate();

            // BeginInit raises the block counter, so layout requests caused by the changes below
            // only add to the count instead of re-entering Rebuild. The changed event is held back
            // until the end.
            this.BeginInit();
            SuspendChangedEvent();
            m_bRebuilding = true;

            ParallelogramF origPos = this.Location;
            BeforeInsertChilds();
            RectangleF bounds = this.Location.Bounds;
            float fHeight = 0f;
            float fTop = m_marginTop;
            float fLeft = m_marginLeft;

            // With an interactive host, the whole layout is grouped into one component action,
            // which is closed in the finally block.
            IInteractiveWindowlessHost ch = Control as IInteractiveWindowlessHost;
            if (ch != null)
                ch.BeginComponentAction(string.Format("$Layout von {0}", Caption));

            try
            {
                // Sets FixLocation on the header, gives it width 1, then height 0.9 and after that
                // 1. The header width and height used later in the pass are read back from its
                // Location after these assignments.
                if (m_header != null && m_cols.Count > 0)
                {
                    if (m_header is IFixableLocation)
                    {
                        (m_header as IFixableLocation).FixLocation = true;
                    }
                    ParallelogramF hp = (ParallelogramF)m_header.Location.Clone();
                    hp.Width = 1;

                    hp.Height = 0.9f;
                    m_header.Location = hp;

                    hp.Height = 1f;
                    m_header.Location = hp;

                    if (m_header is IFixableLocation)
                    {
                        (m_header as IFixableLocation).FixLocation = false;
                    }
                }

                // Row paddings are refreshed from the font and line spacing before the rows are
                // measured.
                ApplyLineSpacingToCells();

                //Soll-Breite/HÖhe Zeilen und Spalten anhand ihrer Zellen ermitteln
                for (int nRow = 0; nRow < m_rows.Count; nRow++)
                {
                    // Each pass starts from the minimum sizes, so rows and columns can shrink when
                    // their contents shrink.
                    m_rows[nRow].m_fHeight = m_rows[nRow].MinimumHeight;
                }
                for (int nCol = 0; nCol < m_cols.Count; nCol++)
                {
                    m_cols[nCol].m_fWidth = m_cols[nCol].MinimumWidth;
                    for (int nRow = 0; nRow < m_rows.Count; nRow++)
                    {
                        GridCell ze = GetChild(nCol, nRow);
                        if (ze != null && ze.Content != null)
                        {
                            WindowlessComponent wc = ze.Content;

                            // Content in a hidden row or column is only hidden and does not count
                            // toward any size.
                            if (!m_rows[nRow].Visible || !m_cols[nCol].Visible)
                            {
                                if (wc != null)
                                {
                                    wc.BeginInit();
                                    wc.Visible = false;
                                    wc.EndInit();
                                }
                            }
                            else
                            {
                                if (wc != null)
                                    wc.Visible = true;
                                if (wc is IFixableLocation)
                                {
                                    (wc as IFixableLocation).FixLocation = true;
                                }
                                // Each content is offered its column's PreferredWidth and its
                                // row's PreferredHeight; a component without a location starts
                                // from a 1 by 1 rectangle. Changed events stay suspended during
                                // this trial resize.
                                ParallelogramF p = null;
                                if (wc.Location != null)
                                    p = (ParallelogramF)wc.Location.Clone();
                                else
                                    p = new ParallelogramF(new RectangleF(0, 0, 1, 1));
                                p.Width = m_cols[nCol].PreferredWidth;
                                p.Height = m_rows[nRow].PreferredHeight;
                                p.Origin += new VectorF(1, 1);
                                wc.SuspendChangedEvent();
                                wc.Location = p;
                                wc.ResumeChangedEvent();
                                ParallelogramF innerPosition = wc.RootLocation;
                                if (wc is IFixableLocation)
                                {
                                    (wc as IFixableLocation).FixLocation = false;
                                }

                                p = wc.Location; //because of the scale mode this might change

                                // Only single-span cells widen their column or raise their row to
                                // the content's actual size. Spanning cells are handled in the
                                // next pass.
                                if (ze.ColSpan <= 1)
                                {
                                    m_cols[nCol].m_fWidth = Math.Max(p.Bounds.Width, m_cols[nCol].m_fWidth);
                                }

                                if (ze.RowSpan <= 1)
                                {
                                    m_rows[nRow].m_fHeight = Math.Max(p.Bounds.Height, m_rows[nRow].m_fHeight);
                                }
                            }
                        }
                    }
                }

                // Second pass, for spanning cells. If the content is wider than ze.Width, each
                // column's m_fWidth becomes its Width times the ratio; content 150 over a span of
                // 100 gives factor 1.5. Only when no column had a positive m_fWidth before that
                // step is an equal share, 150 / ColSpan, then added to every column. Rows follow
                // the same scheme with Height. The content is then resized to the cell's Width and
                // Height, with FixLocation set.
                foreach (GridCell ze in m_childGrid.Values)
                {
                    if (ze.RowSpan > 1 || ze.ColSpan > 1)
                    {
                        WindowlessComponent wc = ze.Content;
                        if (wc != null)
                        {
                            ParallelogramF p = (ParallelogramF)wc.Location.Clone();

                            if (ze.ColSpan > 1)
                            {
                                if (p.Bounds.Width > ze.Width)
                                {
                                    // A span size of zero falls back to a factor of 1 instead of
                                    // dividing by zero.
                                    float fac = ze.Width != 0 ? p.Bounds.Width / ze.Width : 1f;
                                    float fachalf = fac;
                                    bool bInBounds = true;
                                    for (int i = 0; i < Columns.Count; i++)
                                    {
                                        if (m_cols[i].m_fWidth > 0)
                                            bInBounds = false;
                                        m_cols[i].m_fWidth = m_cols[i].Width * fachalf;
                                    }
                                    if (bInBounds)
                                    {
                                        float fWiDiff = p.Bounds.Width / ze.ColSpan;
                                        for (int i = 0; i < Columns.Count; i++)
                                        {
                                            m_cols[i].m_fWidth = m_cols[i].m_fWidth + fWiDiff;
                                        }
                                    }
                                }
                            }
                            if (ze.RowSpan > 1)
                            {
                                if (p.Bounds.Height > ze.Height)
                                {
                                    float fac = ze.Height != 0 ? p.Bounds.Height / ze.Height : 1f;
                                    float facHalf = fac;
                                    bool bInBounds = true;
                                    for (int i = 0; i < Rows.Count; i++)
                                    {
                                        if (m_rows[i].Height > 0)
                                            bInBounds = false;
                                        m_rows[i].m_fHeight = m_rows[i].Height * facHalf;
                                    }
                                    if (bInBounds)
                                    {
                                        float fHiDiff = p.Bounds.Height / ze.RowSpan;
                                        for (int i = 0; i < Rows.Count; i++)
                                        {
                                            m_rows[i].m_fHeight = m_rows[i].Height + fHiDiff;
                                        }
                                    }
                                }
                            }

                            {
                                ParallelogramF p1 = null;
                                p1 = (ParallelogramF)wc.Location.Clone();
                                p1.Width = ze.Width;
                                p1.Height = ze.Height;
                                if (wc is IFixableLocation)
                                {
                                    (wc as IFixableLocation).FixLocation = true;
                                }
                                wc.Location = p1;
                                if (wc is IFixableLocation)
                                {
                                    (wc as IFixableLocation).FixLocation = false;
                                }
                            }
                        }
                    }
                }

                // Hidden rows and columns take no space, and visible ones store their Height and
                // Width as their size.
                foreach (GridRow row in Rows)
                {
                    row.m_fHeight = row.Visible ? row.Height : 0;
                }

                foreach (GridColumn c in Columns)
                {
                    c.m_fWidth = c.Visible ? c.Width : 0;
                }

                //Im Inhalt vorkommende, aber nun zu hohe zeilen-/spaltenindices feststellen; die zugehörigen zellen löschen
                MatrixEntry[] entries = new MatrixEntry[m_childGrid.Count];
                // The keys are copied first so entries can be removed from the dictionary while
                // the copy is iterated. A cell whose row or column index is at or past the current
                // count loses its entry, and all such contents are deleted in one batch.
                m_childGrid.Keys.CopyTo(entries, 0);
                var toDeleteWindowlessComponents = new HashSet<WindowlessComponent>();
                foreach (MatrixEntry entry in entries)
                {
                    GridCell ze = m_childGrid[entry];
                    if (ze.RowIndex >= m_rows.Count || ze.ColumnIndex >= m_cols.Count)
                    {
                        if (ze.Content != null)
                        {
                            toDeleteWindowlessComponents.Add(ze.Content);
                            ze.Content = null;
                        }
                        m_childGrid.Remove(entry);
                    }
                }
                DeleteComponents(toDeleteWindowlessComponents);

                // EnlargeToHeaderWidth only ever widens. A 200 wide header over columns totalling
                // 160 gives a zoom of 1.25, and each column grows by that factor; a narrower
                // header leaves the columns as they are.
                if (m_header != null && m_cols.Count > 0 && m_headerSizeMode == HeaderSizeMode.EnlargeToHeaderWidth)
                {
                    float headerwidth = m_header.Location.Width;
                    float curCellsWidth = GetCurrentAllCellsWidth(true);
                    float horizZoom = headerwidth / curCellsWidth;
                    if (horizZoom > 1f)
                    {
                        foreach (GridColumn col in Columns)
                        {
                            col.m_fWidth = col.Width * horizZoom;
                        }
                    }
                }

                //zellen positionieren
                int rowsPerBlock = RowsPerBlock;

                fHeight = 0;
                {
                    // Content starts below the top margin plus the height of a visible header.
                    // fHeight then tracks the lowest bottom edge reached.
                    float fContentTop = 0;
                    fContentTop += m_marginTop;
                    if (m_header != null && m_header.Visible)
                    {
                        fContentTop += m_header.Location.Height;
                        fHeight = fContentTop;
                    }

                    // Moves the left edge of the cells. CenterBelowHeader adds half the surplus
                    // width of a wider header and AlignRight adds all of it, so a 200 wide header
                    // over 160 of cells gives +20 or +40. When the cells have no width at all, the
                    // left edge is set to the header's width.
                    if (m_header != null && m_header.Visible)
                    {
                        float fCurColWidth = GetCurrentAllCellsWidth(true);
                        if (fCurColWidth == 0) //no cols and headersize mode  
                        {
                            fLeft = m_header.Location.Width;
                        }
                        else if (HeaderSizeMode == HeaderSizeMode.CenterBelowHeader)
                        {
                            float fHalfDiff = (m_header.Location.Width - fCurColWidth) / 2f;
                            if (fHalfDiff > 0f)
                            {
                                fLeft += fHalfDiff;
                            }
                        }
                        else if (HeaderSizeMode == HeaderSizeMode.AlignRight)
                        {
                            float fDiff = m_header.Location.Width - fCurColWidth;
                            if (fDiff > 0f)
                            {
                                fLeft += fDiff;
                            }
                        }
                    }

                    // TopLeftToBottomRight walks the rows from 0 upwards; every other sort order
                    // walks from the last row downwards.
                    bool asc = m_sortOrder == SortOrder.TopLeftToBottomRight;
                    int ri = asc ? 0 : Rows.Count - 1;
                    // Blocks are laid out from left to right, and inside a block each column
                    // restarts at the block's first row and takes up to rowsPerBlock rows. Example
                    // with 7 rows, 2 blocks and ascending order: rowsPerBlock is 4, block 0 starts
                    // at row 0 and block 1 starts at row 4.
                    for (int block = 0; block < UsedBlocks; block++)
                    {
                        int incrementor = asc ? 1 : -1;
                        int boundary = asc ? block * rowsPerBlock : (Rows.Count - 1 - block * rowsPerBlock);
                        GridColumn col = null;
                        float fLastPaddingRight = 0;
                        for (int i = 0; i < m_cols.Count; i++)
                        {
                            int cx = 0;
                            col = m_cols[i];
                            fTop = fContentTop;
                            ri = boundary;
                            // cx counts only visible rows that have content, so empty or hidden
                            // rows do not use up the block's quota and a column can run past
                            // rowsPerBlock rows. The loop also stops at either end of the row
                            // list.
                            while (cx < rowsPerBlock && ri >= 0 && ri < m_rows.Count)
                            {
                                GridCell ze = GetChild(i, ri);
                                GridRow row = m_rows[ri];

                                // Under a visible header, the first row of each column also gets
                                // its padding above it.
                                if (cx == 0 && row.Visible && m_header != null && m_header.Visible)
                                {
                                    fTop += row.PaddingBelow;
                                }

                                if (ze != null && ze.Content != null)
                                {
                                    WindowlessComponent wc = ze.Content;
                                    // The cell's slot is recorded in m_bounds. The content's pivot
                                    // is moved to the slot's centre and PerformAlign aligns it
                                    // from there, and the content is visible only when both its
                                    // row and its column are visible.
                                    ze.m_bounds = new RectangleF(fLeft, fTop, ze.Width, ze.Height);
                                    wc.BeginInit();
                                    wc.SuspendChangedEvent();
                                    ParallelogramF pos = (ParallelogramF)wc.Location.Clone();
                                    pos.Pivot = ze.m_bounds.GetCenter();
                                    wc.Location = pos;
                                    ze.PerformAlign(ze.m_bounds.GetCenter());
                                    wc.Visible = row.Visible && col.Visible;
                                    wc.ResumeChangedEvent();
                                    wc.EndInit();

                                    if (row.Visible == true)
                                        cx++;
                                }

                                ri += incrementor;

                                // Hidden rows or columns add no height. fHeight keeps the deepest
                                // point reached over all columns and blocks.
                                if (row.Visible && col.Visible)
                                {
                                    fTop += row.Height;
                                    fTop += row.PaddingBelow;
                                }
                                fHeight = Math.Max(fHeight, fTop);
                            }
                            cx = 0;
                            // Only visible columns move the left edge, by their width plus their
                            // padding.
                            if (col.Visible)
                            {
                                fLeft += col.Width;
                                fLeft += col.PaddingRight;
                                fLastPaddingRight = col.PaddingRight;
                            }
                        }
                        TraceHelper.Assert(m_cols.Count == 0 || col != null);
                        // Removes the trailing padding after the block numbered Blocks - 1. When
                        // UsedBlocks is smaller than Blocks, for example 4 rows in 3 blocks using
                        // 2, that block is never reached and the padding stays.
                        if (block == Blocks - 1)
                            fLeft -= fLastPaddingRight;
                        boundary = ri;

                    } //block

                    // Places the header at the top margin. When the cells are wider than the
                    // header, HeaderSizeMode decides the offset: none for AlignLeft and Content,
                    // half the surplus for CenterBelowHeader, the whole surplus for every other
                    // mode. Example: cells 160 wide, header 100, centred, gives x = marginLeft +
                    // 30. A header at least as wide as the cells sits at the left margin, and the
                    // content width then reaches at least the header's right edge.
                    if (m_header != null && fLeft > 0)
                    {
                        float fHeaderSpace = GetCurrentAllCellsWidth(true)
                            - m_header.Location.Width;
                        if (fHeaderSpace > 0)
                        {
                            if (HeaderSizeMode == HeaderSizeMode.AlignLeft || HeaderSizeMode == HeaderSizeMode.Content)
                            {
                                fHeaderSpace = 0f;
                            }
                            else if (HeaderSizeMode == HeaderSizeMode.CenterBelowHeader)
                            {
                                fHeaderSpace /= 2f;
                            }
                            ParallelogramF hp = (ParallelogramF)m_header.Location.Clone();
                            if (m_header is IFixableLocation)
                            {
                                (m_header as IFixableLocation).FixLocation = true;
                            }
                            hp.Origin = new PointF(m_marginLeft + fHeaderSpace, m_marginTop);
                            m_header.Location = hp;
                            if (m_header is IFixableLocation)
                            {
                                (m_header as IFixableLocation).FixLocation = false;
                            }
                        }
                        else
                        {


                            ParallelogramF hp = (ParallelogramF
                                )m_header.Location.Clone();
                            if (m_header is IFixableLocation)
                            {
                                (m_header as IFixableLocation).FixLocation = true;
                            }
                            hp.Origin = new PointF(m_marginLeft, m_marginTop);
                            m_header.Location = hp;
                            if (m_header is IFixableLocation)
                            {
                                (m_header as IFixableLocation).FixLocation = false;
                            }
                        }
                        fLeft = Math.Max(fLeft,
                            m_header.Location.Bounds.Right);
                    }

                    // Adds the right and bottom margins and keeps both extents at least one font
                    // size, so a grid with little content still has a minimum size.
                    fLeft += m_marginRight;
                    fHeight += m_marginBottom + 0;

                    float fEm = Font != null ? Font.Size : 1;
                    fLeft = Math.Max(fLeft, fEm);
                    fHeight = Math.Max(fHeight, fEm);

                    // Gives the factors that make the viewport cover the content with 0.1 percent
                    // to spare, which are then passed through MathEx.Glaetten with 4. Example:
                    // content 150 wide in a 100 wide viewport gives 1.5015.
                    const float bufferFactor = 1.001f;
                    float horz = fLeft / Viewport.Width * bufferFactor;
                    float vert = fHeight / Viewport.Height * bufferFactor;


                    horz = (float)MathEx.Glaetten(horz, 4);
                    vert = (float)MathEx.Glaetten(vert, 4);
                    ScaleViewport(horz, vert);
                }
                // The assertion checks that the rescaled viewport is no smaller than the content.
                TraceHelper.Assert(Viewport.Width >= fLeft && Viewport.Height >= fHeight, "Berechneter Viewport schneidet Child-Elemente ab.");

                AfterInsertChilds();

                ApplyTextStyle();

                // PreserveAnchor adjusts the rescaled location against the location held before
                // the rebuild, using the grid's Anchor and outer transform, and the result is
                // assigned.
                ParallelogramF newPos = (ParallelogramF)Location.Clone();
                newPos = origPos.PreserveAnchor(
                    newPos, base.Anchor, base.OuterCompositeTransform);

                Location = newPos;
                // Reached only when the pass went through, and it also discards requests counted
                // during the pass. If the pass throws, the count stays positive, so the EndInit in
                // the finally block can call Rebuild again.
                m_nIgnoredRebuildRequests = 0;
            }
            finally
            {
                // Undoes the setup in reverse: the held changed event is released, EndInit lowers
                // the block counter, a repaint is requested, and the host action opened above is
                // closed.
                ResumeChangedEvent();
                this.EndInit();
                Invalidate();

                m_bRebuilding = false;
                if (ch != null)
                    ch.EndComponentAction();
            }
        }

        /// <summary>
        /// Scales the viewport and the location alike, so the content keeps its scale. In
        /// ScaleVieport mode OnResize then finds the viewport already in the location's proportions;
        /// left to it alone, its isotropic enlargement shrank the content by the smaller factor at
        /// every layout (a legend of one short row ended up a few millimetres wide).
        /// </summary>
        private void ScaleViewport(float fScaleX, float fScaleY)
        {
            // Gives up only when both factors are zero or negative; one positive factor is enough
            // to go on.
            if (fScaleX <= 0 && fScaleY <= 0)
            {
                TraceHelper.Assert(false);
                return;
            }

            {
                // The viewport origin is reset to 0, and DefaultViewport is set to the same object
                // as Viewport. The location is then scaled by the same two factors.
                ParallelogramF p = Viewport.Scale(fScaleX, fScaleY);
                p.Origin = new PointF(0, 0);
                Viewport = p;
                DefaultViewport = Viewport;
            }
            ParallelogramF pSc = (ParallelogramF)this.Location.Clone();
            Location = pSc.Scale(fScaleX, fScaleY);
        }

        #endregion
    }
}
