/*
 * Connects one C1FlexGrid column to grid-wide events. The owning grid passes cell, editor, drawing
 * and header events to handlers through the IGridColumnHandler methods. Each method drops events
 * for other columns, then calls a protected virtual hook that subclasses override. Attach stores
 * the GridColumn that nearly every member reads, and Detach clears it so later events are ignored.
 * Header painting shows the caption, sort and filter icons and, when sums or averages are on, the
 * text UpdateSubTotal last stored. A static registry maps data types to handler types so a default
 * handler can be created for a column.
 */
using C1.Win.C1FlexGrid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Conversion;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using Resources = BriveVik.Common.Resources;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.FlexGrid;
using Extensions = BriveVik.Drawing.Winforms.Extensions;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using static BriveVik.Drawing.SizeScaleExtensions;

namespace BriveVik.Easymap.Controls.GridControl
{
    using ApplyEditEventArgs = BriveVik.Easymap.Controls.FlexGrid.ApplyEditEventArgs;
    using ColumnStyle = BriveVik.Data.Common.Columns.ColumnStyle;
    /// <summary>
    /// Base handler for one grid column. The base hooks are empty or minimal, so behaviour comes
    /// from subclasses overriding the protected virtual methods.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("GridColumn = {GridColumn?.Caption}, Type = {GetType()}")]
    public class GridColumnHandler : IXmlSerializable, IGridColumnHandler, ITypeDescriptorContext, IServiceProvider
    {
        #region member vars

        /// <summary>
        /// The attached column, or null before Attach and after Detach. Every Handle method checks
        /// it for null first, but GridControl, OnDrawHeaderCell, UpdateSubTotal and the
        /// ITypeDescriptorContext members dereference it directly and so need an attached column.
        /// </summary>
        protected GridColumn m_GridCol;
        #endregion member vars

        #region constructors

        /// <summary>
        /// Protected, so only subclasses can be created. CreateRegisteredDefaultColumnHandler uses
        /// Activator.CreateInstance(Type), which needs a public parameterless constructor on the
        /// registered subclass.
        /// </summary>
        protected GridColumnHandler()
        {
        }
        #endregion constructors

        #region interface methods

        #region IGridColumn


        /// <summary>
        /// Replaces any earlier column without detaching it first, so one handler serves one column
        /// at a time.
        /// </summary>
        public virtual void Attach(GridColumn col)
        {
            m_GridCol = col;
        }

        public virtual void Detach()
        {
            m_GridCol = null;
        }

        #endregion IGridColumn

        #endregion interface methods

        #region properties

        public GridColumn GridColumn => m_GridCol;

        /// <summary>
        /// Throws NullReferenceException while no column is attached, because it reads through
        /// m_GridCol without a check.
        /// </summary>
        public GridControl GridControl => m_GridCol.GridControl;

        #endregion properties

        #region GridIntegration

        void IGridColumnHandler.HandleCellButtonClick(Object sender, RowColEventArgs e)
        {
            // The grid raises the event for every column; comparing e.Col with this column's
            // FlexGrid index keeps each handler to its own cells.
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            // GetValueEventArgs carries row and column and loads the cell value only when a
            // subclass reads Value.
            this.OnButtonClick(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }

        void IGridColumnHandler.HandleComboDropDown(Object sender, RowColEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            this.DropDownOpening(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }

        void IGridColumnHandler.HandleComboCloseUp(Object sender, RowColEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            // Unlike the other hooks, the close-up hook gets no GetValueEventArgs, only the raw
            // row and column.
            this.DropDownClosing(sender, e);
        }

        void IGridColumnHandler.HandleSelChange(Object sender, EventArgs e)
        {
            // Selection events carry no cell, so the grid's cursor cell is used instead; an
            // invalid cursor or a cursor in another column ends the call.
            if (m_GridCol == null || !m_GridCol.FlexGrid.CursorCell.IsValid || m_GridCol.FlexGrid.CursorCell.c1 != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            // RowColEventArgs takes row then column, so subclasses receive the same Row/Col in e
            // as in value.
            this.SelectionChanged(sender, new GetValueEventArgs(m_GridCol, m_GridCol.FlexGrid.CursorCell.r1, m_GridCol.FlexGrid.CursorCell.c1), new RowColEventArgs(m_GridCol.FlexGrid.CursorCell.r1, m_GridCol.FlexGrid.CursorCell.c1));
        }
        #region Editing

        void IGridColumnHandler.HandleStartEdit(Object sender, RowColEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            this.StartEdit(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }

        void IGridColumnHandler.HandleValidateEdit(object sender, ValidateEditEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            // A subclass may throw to reject a value; the exception becomes e.Cancel = true plus
            // an error shown over the grid window, so the editor stays open instead of the
            // exception leaving the grid event.
            try
            {
                this.ValidateEdit(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                TraceHelper.DisplayError(m_GridCol.GridControl.ToIWindow(), ex, true);
            }
        }

        void IGridColumnHandler.HandleLeaveEdit(object sender, RowColEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            // Same rule as validation: a throwing LeaveEdit hook cancels leaving the editor and
            // shows the error to the user.
            try
            {
                this.LeaveEdit(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
            }
            catch (Exception ex)
            {
                e.Cancel = true;
                TraceHelper.DisplayError(m_GridCol.GridControl.ToIWindow(), ex, true);
            }
        }

        void IGridColumnHandler.HandleBeforeEdit(Object sender, RowColEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            // A throwing BeforeEdit hook only traces the error, with no dialog, and cancels, so
            // the cell simply does not enter edit mode.
            try
            {
                this.BeforeEdit(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                e.Cancel = true;
            }
        }

        void IGridColumnHandler.HandleApplyEdit(object sender, ApplyEditEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            // ApplyEdit, StartEdit, AfterEdit, SetupEditor and the draw hooks have no try block,
            // so exceptions from those overrides reach the grid's event code.
            this.ApplyEdit(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }

        void IGridColumnHandler.HandleAfterEdit(Object sender, RowColEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }

            this.AfterEdit(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }

        void IGridColumnHandler.HandleSetupEditor(object sender, RowColEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }

            this.SetupEditor(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }
        #endregion Editing

        void IGridColumnHandler.HandleDrawHeaderCell(Object sender, OwnerDrawCellEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            this.OnDrawHeaderCell(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }

        void IGridColumnHandler.HandleDrawCell(Object sender, OwnerDrawCellEventArgs e)
        {
            if (m_GridCol == null || e.Col != m_GridCol.FlexGridColumn.Index)
            {
                return;
            }
            this.OnDrawCell(sender, new GetValueEventArgs(m_GridCol, e.Row, e.Col), e);
        }

        void IGridColumnHandler.HandleColumnHeaderClick(Object sender, MouseEventArgs e)
        {
            // Header clicks have no column filter here; the only check is that a column is
            // attached, so the caller must route the click to the right handler.
            if (m_GridCol == null)
            {
                return;
            }
            this.OnColumnHeaderClick(sender, e);
        }

        #endregion GridIntegration

        #region static functions

        /// <summary>
        /// Maps the column style's text style to a GDI font style; any value other than Bold,
        /// Italic or BoldItalic, including values added later, falls back to Regular.
        /// </summary>
        public static FontStyle GetFontStyleFromTextStyle(ColumnStyle.TextStyleEnum style)
        {
            switch (style)
            {
                case ColumnStyle.TextStyleEnum.Bold:
                    return FontStyle.Bold;
                case ColumnStyle.TextStyleEnum.Italic:
                    return FontStyle.Italic;
                case ColumnStyle.TextStyleEnum.BoldItalic:
                    return FontStyle.Bold | FontStyle.Italic;
                default:
                    return FontStyle.Regular;
            }
        }
        #endregion static functions



        /// <summary>
        /// Extra pixels that AutoSizeColumn adds to the measured width. OnDrawHeaderCell sets it to
        /// 10, or to 28 when an icon sits beside the caption, so auto-sizing follows the most
        /// recent header paint.
        /// </summary>
        internal int AutoSizeExtraWidth = 10;

        protected virtual void SetOwnerDrawCellDefaults(OwnerDrawCellEventArgs e)
        {
        }

        protected virtual void SetOwnerDrawHeaderDefaults(OwnerDrawCellEventArgs e)
        {
        }

        /// <summary>
        /// The base cell paint only applies defaults; because e.DrawCell is not called here, the
        /// grid's own drawing of the cell is left in place unless an override handles it.
        /// </summary>
        protected virtual void OnDrawCell(Object sender, GetValueEventArgs value, OwnerDrawCellEventArgs e)
        {
            this.SetOwnerDrawCellDefaults(e);
        }

        /// <summary>
        /// Paints the whole header cell by hand: background and border, a corner triangle in column
        /// 0, a sort/filter/drop-down icon on the right, an optional key or expression icon beside
        /// the caption, and, when sums or averages are on, a summary strip below.
        /// </summary>
        protected virtual void OnDrawHeaderCell(Object sender, GetValueEventArgs value, OwnerDrawCellEventArgs e)
        {
            try
            {
                this.SetOwnerDrawHeaderDefaults(e);
                // Scale factor against the 96 DPI baseline; at 144 DPI it is 1.5, and all 14×14
                // icon sizes and the corner inset are scaled by it.
                var dpiScaling = e.Graphics.DpiX / 96;
                var isPrimaryKey = false;
                // The key icon is shown only when the data source implements IPrimaryKey and
                // reports this column's name as a key.
                var pks = m_GridCol.GridControl.DataSource as IPrimaryKey;
                if (pks != null && pks.IsPrimaryKey(m_GridCol.Name))
                {
                    isPrimaryKey = true;
                }
                e.DrawCell(DrawCellFlags.Background);
                e.DrawCell(DrawCellFlags.Border);
                var bounds = e.Bounds;
                // With a summary row the header cell is taller than one row, so the caption is
                // confined to the top DefaultRowHeaderHeight pixels and the area below is kept for
                // the total.
                if (m_GridCol.GridControl.ShowSum || m_GridCol.GridControl.ShowAverage)
                {
                    bounds = new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, m_GridCol.GridControl.DefaultRowHeaderHeight);
                }

                // Fill Backgroumd
                var rowHeaderBounds = new Rectangle(bounds.Left, bounds.Bottom, bounds.Width - 1, m_GridCol.GridControl.DefaultRowHeaderHeight);
                e.Style.Render(e.Graphics, bounds, "", null, DrawCellFlags.Background | DrawCellFlags.Border);

                // Column 0 is the row header column; it gets a filled triangle in the lower right
                // instead of a column icon.
                if (e.Col == 0)
                {

                    // Inset of 3 pixels scaled by DPI, truncated: at 144 DPI, 3 × 1.5 = 4.5
                    // becomes 4. Each point type 1 in the path is a line segment, giving a closed
                    // triangle from bottom-left to top-right to bottom-right.
                    var m = (int)(3 * (e.Graphics.DpiX / 96));
                    using (var gpath = new GraphicsPath(new[] { new Point(bounds.Left + m, bounds.Bottom - m), new Point(bounds.Right - m, bounds.Top + m), new Point(bounds.Right - m, bounds.Bottom - m) }, new Byte[] { 1, 1, 1 }))
                    using (var brush = new SolidBrush(e.Style.BackColor.Dark(10)))
                    {
                        e.Graphics.FillPath(brush, gpath);
                    }
                }

                // A column counts as sorted only if it is the grid's SortColumn and its Sort flag
                // is not None, so stale flags on other columns show no arrow.
                var hasSort = m_GridCol.FlexGrid.SortColumn == m_GridCol.FlexGrid.Cols[e.Col] && m_GridCol.FlexGrid.Cols[e.Col].Sort != SortFlags.None;

                var hasFilter = m_GridCol.Filter != null;

                // Zeichne Dropdown vor Bildreduzierung,
                //weil ich das _Image offenbar wegen der Sortierpfeile verwende
                if (e.Col > 0)
                {
                    Image _Image = XamlImageCache.Instance.GetBitmap("ColHeaderFilter", GridControl_Resources.ColHeaderFilter, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI();
                    // The caption area is narrowed by the icon width, and the icon is then drawn
                    // in the strip this frees on the right.
                    bounds = new Rectangle(bounds.X, bounds.Y, bounds.Width - _Image.Width, bounds.Height);

                    // Icon choice: filter and sort shows a filter arrow; filter alone keeps the
                    // plain filter icon loaded above; sort alone shows a sort arrow; neither shows
                    // the drop-down icon.
                    if (hasFilter)
                    {
                        if (hasSort)
                        {
                            _Image = m_GridCol.FlexGrid.Cols[e.Col].Sort == SortFlags.Ascending ?
                                XamlImageCache.Instance.GetBitmap("ColHeaderFilterSortUp", GridControl_Resources.ColHeaderFilterSortUp, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI() :
                                XamlImageCache.Instance.GetBitmap("ColHeaderFilterSortDown", GridControl_Resources.ColHeaderFilterSortDown, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI();
                        }
                    }
                    else if (hasSort)
                    {
                        _Image = m_GridCol.FlexGrid.Cols[e.Col].Sort == SortFlags.Ascending ?
                            XamlImageCache.Instance.GetBitmap("ColHeaderSortUp", GridControl_Resources.ColHeaderSortUp, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI() :
                            XamlImageCache.Instance.GetBitmap("ColHeaderSortDown", GridControl_Resources.ColHeaderSortDown, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI();
                    }
                    else
                    {
                        _Image = XamlImageCache.Instance.GetBitmap("ColHeaderDropDown", GridControl_Resources.ColHeaderDropDown, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI();
                    }

                    e.Graphics.DrawImage(_Image, new Rectangle(bounds.Right, (bounds.Height / 2) - (_Image.Height / 2), _Image.Width, _Image.Height));


                    // After the icon is drawn, the caption area is widened 5 pixels back into the
                    // icon strip, so long captions may run slightly under the icon.
                    bounds.Width += 5;
                }

                
                Image renderImage = null;

                // Key columns take priority; an expression column, or a column whose InnerColumn
                // is one, shows the calculation icon only when it is not a key.
                if (isPrimaryKey)
                {
                    renderImage = XamlImageCache.Instance.GetBitmap("Primaerschluessel", Resources.Primaerschluessel, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI();
                }
                else if (m_GridCol.Column != null)
                {
                    if (m_GridCol.Column is ExpressionColumnBase ||
                        (m_GridCol.Column.InnerColumn is ExpressionColumnBase))
                    {
                        renderImage = XamlImageCache.Instance.GetBitmap("Berechnung", Resources.Berechnung, new BriveVik.Drawing.Size(14, 14).Scale(dpiScaling), e.Style.BackColor.FromGDI()).ToGDI();
                    }
                }

                // 28 rather than 10 gives auto-sizing room for the 14-pixel icon next to the
                // caption.
                AutoSizeExtraWidth = renderImage == null ? 10 : 28;
                
                e.Style.Render(e.Graphics, bounds, e.Text, renderImage, DrawCellFlags.Content);

                // The summary strip sits directly below the caption area, has the same height, and
                // is one pixel narrower than the cell.
                if (m_GridCol.GridControl.ShowSum || m_GridCol.GridControl.ShowAverage)
                {
                    var summaryRowStyle = m_GridCol.FlexGrid.Styles["SumRow"];
                    // This sets the shared "SumRow" grid style to right alignment on every header
                    // paint, so totals always line up to the right.
                    summaryRowStyle.TextAlign = TextAlignEnum.RightCenter;
                    if (e.Col > 0)
                    {
                        using (var sumBrush = new SolidBrush(summaryRowStyle.BackColor))
                        {
                            e.Graphics.FillRectangle(sumBrush, rowHeaderBounds);
                        }
                        using (var sumPen = new Pen(summaryRowStyle.Border.Color))
                        {
                            // The border is drawn one pixel outside the filled strip on each side
                            // so it meets the neighbouring cells' borders.
                            e.Graphics.DrawRectangle(sumPen, new Rectangle(rowHeaderBounds.X - 1, rowHeaderBounds.Y - 1, rowHeaderBounds.Width + 1, rowHeaderBounds.Height + 1));
                        }
                        // _SubTotal is the text from the last UpdateSubTotal call, so the strip
                        // shows stale or empty text until that method runs after data changes.
                        summaryRowStyle.Render(e.Graphics, rowHeaderBounds, _SubTotal, null, DrawCellFlags.Content);
                    }
                    else
                    {
                        if (m_GridCol.GridControl.ShowAverage)
                        {
                            summaryRowStyle = m_GridCol.FlexGrid.Styles["ShowAverage"];
                        }
                        // Column 0 labels the strip: an average sign when averages are on, which
                        // wins over sums, otherwise a sum sign.
                        var avgText = m_GridCol.GridControl.ShowAverage ? "⌀" : m_GridCol.GridControl.ShowSum ? "∑" : "";

                        summaryRowStyle.Render(e.Graphics, rowHeaderBounds, avgText, null, DrawCellFlags.Content);

                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are traced and reported rather than rethrown, so a failing header
                // paint does not break the grid's paint cycle.
                TraceHelper.TraceAndReportError(ex, true, true);
            }

        }

        protected virtual void OnColumnHeaderClick(Object sender, MouseEventArgs e)
        {
            // Opens the grid's context menu for this column; overrides can replace it for columns
            // that need different header actions.
            this.GridControl.ShowColumnHeaderContextMenu(m_GridCol);
        }

        protected virtual void ValidateEdit(object sender, GetValueEventArgs value, ValidateEditEventArgs e)
        {
        }

        protected virtual void OnButtonClick(Object sender, GetValueEventArgs value, RowColEventArgs e)
        {

        }













        /// <summary>
        /// Starts as a fresh ColumnStyle and is replaced by the column's own style once
        /// InitColumnStyle runs with a column attached.
        /// </summary>
        protected ColumnStyle ColumnStyle = new ColumnStyle();

        /// <summary>
        /// initializes the columns cell settings. Every column normally a has a very fixed ColumnStyle, but maybe user wants to define own column styles (e.g TextColor)
        /// </summary>
        public virtual void InitColumnStyle()
        {
            // While detached the current style is kept unchanged.
            if (GridColumn != null)
                ColumnStyle = GridColumn.Column.GetColumnStyle();
        }

        public virtual void Update()
        {
            // Re-reads the column style so changes to the underlying column take effect on the
            // next paint.
            this.InitColumnStyle();
        }

        /// <summary>
        /// Initialize the column
        /// </summary>
        public virtual void Init()
        {
            InitColumnStyle();
        }

        protected virtual void DropDownOpening(Object sender, GetValueEventArgs value, RowColEventArgs e)
        {
        }

        protected virtual void DropDownClosing(Object sender, RowColEventArgs e)
        {
        }

        protected virtual void SelectionChanged(Object sender, GetValueEventArgs value, RowColEventArgs e) { }

        protected virtual void StartEdit(Object sender, GetValueEventArgs value, RowColEventArgs e)
        {
        }

        protected virtual void SetupEditor(Object sender, GetValueEventArgs value, RowColEventArgs e)
        {
        }

        protected virtual void LeaveEdit(Object sender, GetValueEventArgs value, RowColEventArgs e)
        {
        }

        protected virtual void ApplyEdit(Object sender, GetValueEventArgs value, ApplyEditEventArgs e)
        {
        }

        protected virtual void BeforeEdit(Object sender, GetValueEventArgs value, RowColEventArgs e)
        {

        }

        protected virtual void AfterEdit(Object sender, GetValueEventArgs value, RowColEventArgs e)
        {
        }


        /// <summary>
        /// Per-event view of one cell, with Row and Col in FlexGrid coordinates, passed to every
        /// hook that takes a value.
        /// </summary>
        public sealed class GetValueEventArgs : EventArgs
        {
            private Object m_Value;

            internal GetValueEventArgs(GridColumn gridColumn, int row, int col)
            {
                this.GridColumn = gridColumn;
                this.Row = row;
                this.Col = col;
            }

            public GridColumn GridColumn { get; private set; }

            public int Col { get; private set; }

            public int Row { get; private set; }
            public Object Value
            {
                get
                {
                    // Null marks "not loaded", so a cell whose value is null is read again on
                    // every access, and setting Value to null forces the next get to read the grid
                    // again.
                    if (this.m_Value == null)
                    {
                        try
                        {
                            this.m_Value = this.GridColumn.FlexGrid.GetData(this.Row, this.Col);
                        }
                        catch
                        {
                            // An exception while reading, such as an out-of-range row, yields null
                            // instead of reaching the caller.
                            this.m_Value = null;
                        }
                    }
                    return this.m_Value;
                }
                set { this.m_Value = value; }
            }
        }


        /// <summary>
        /// Accumulator for the summary row: UpdateSubTotal feeds every numeric cell value through
        /// IncludeValue and then reads GetResult once.
        /// </summary>
        private abstract class CalcSpecial
        {
            public abstract void IncludeValue(double value);
            public abstract double GetResult();
        }

        private class Sum : CalcSpecial
        {
            private double _sum;

            public override void IncludeValue(double value) { _sum += value; }

            public override double GetResult() { return _sum; }
        }

        private class Average : CalcSpecial
        {
            private double _sum;
            private int _count;

            public override void IncludeValue(double value)
            {
                _sum += value;
                _count++;
            }

            /// <summary>
            /// Example: values 2, 4 and 9 give 15 / 3 = 5; with no values included, the result is 0
            /// instead of a division by zero.
            /// </summary>
            public override double GetResult()
            {
                if (_count != 0)
                {
                    return _sum / _count;
                }

                return 0.0;
            }
        }

        /// <summary>
        /// Summary text for this column, written by UpdateSubTotal and drawn in the header's
        /// summary strip.
        /// </summary>
        private string _SubTotal;

        /// <summary>
        /// Returns true when this column takes part in the summary row (visible, not a type-editor
        /// handler, with a numeric data type) even if the calculation failed, and false with an
        /// empty total otherwise.
        /// </summary>
        public virtual bool UpdateSubTotal()
        {
            _SubTotal = "";
            if (m_GridCol.Visible && !(this is TypeEditorColumnHandler) && m_GridCol.FlexGridColumn.DataType != null
                && m_GridCol.FlexGridColumn.DataType.IsNumeric())
            {

                try
                {
                    CalcSpecial t = null;
                    // Only Sum and Average create an accumulator; for any other mode t stays null,
                    // the exceptions that follow are swallowed, and _SubTotal stays empty while
                    // the method still returns true.
                    switch (m_GridCol.GridControl.TopRowSpecial)
                    {
                        case TopRowSpecial.Sum:
                            t = new Sum();
                            break;
                        case TopRowSpecial.Average:
                            t = new Average();
                            break;
                    }
                    int index = m_GridCol.FlexGridColumn.SafeIndex;
                    // Fixed header rows and frozen rows are skipped, so only the scrolling data
                    // rows count towards the total.
                    for (int row = m_GridCol.FlexGrid.Rows.Fixed + m_GridCol.FlexGrid.Rows.Frozen; row < m_GridCol.FlexGrid.Rows.Count; row++)
                    {
                        try
                        {
                            var val = m_GridCol.FlexGrid.GetData(row, index);
                            // Empty cells are skipped, so they neither add zero nor raise an
                            // average's count; cells that do not convert to double are skipped the
                            // same way.
                            if (val == null || val == DBNull.Value)
                            {
                                continue;
                            }
                            double tmp;
                            if (LTConvert.TryToDouble(val, out tmp))
                            {

                                t.IncludeValue(tmp);

                            }

                        }
                        catch
                        {

                        }


                    }
                    var res = t.GetResult();
                    // The column's TypeConverter formats the result when present, so the total
                    // matches the column's own display format; otherwise double.ToString is used.
                    _SubTotal = m_GridCol.TypeConverter != null ? m_GridCol.TypeConverter.ConvertToString(res) : res.ToString();
                }
                catch
                {
                }
                return true;

            }

            return false;
        }

        /// <summary>
        /// The parameters come column first, but GetDataDisplay is called with row first, so
        /// overrides must keep this order.
        /// </summary>
        public virtual string GetDisplayText(int col, int row)
        {
            return m_GridCol.FlexGrid.GetDataDisplay(row, col);
        }

        public virtual void AutoSizeColumn(bool fast)
        {
            // Fast mode measures rows 0 to 100 at most; full mode measures every row. Example:
            // with 500 rows fast stops at row 100, and with 50 rows both stop at row 49.
            var mx = 100;
            if (!fast)
            {
                mx = m_GridCol.FlexGrid.Rows.Count - 1;
            }
            try
            {
                var scaling = m_GridCol.GridControl.GetAutoScaleFactor();
                // Row 0 is included, so the header caption also counts toward the width; the extra
                // width set by the last header paint is scaled by the grid's auto-scale factor.
                m_GridCol.FlexGrid.AutoSizeCols(0, m_GridCol.FlexGridColumn.SafeIndex, Math.Min(m_GridCol.FlexGrid.Rows.Count - 1, mx), m_GridCol.FlexGridColumn.SafeIndex, AutoSizeExtraWidth.Scale(scaling), AutoSizeFlags.None);
            }
            catch
            {
            }
        }

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public virtual void ReadXml(XmlReader reader)
        {
            var r = new LTXmlReaderHelper(reader);
            r.ReadElements(null);
        }
        public virtual object GetService(Type serviceType)
        {
            // The base handler offers no services to type converters or editors that use it as a
            // context.
            return null;
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            var w = new LTXmlWriterHelper(writer);
        }

        #endregion


        #region ITypeDescriptorContext Members

        IContainer ITypeDescriptorContext.Container
        {
            get { return null; }
        }

        /// <summary>
        /// Type converters get the first item of the data source as the instance being edited, or
        /// null when the source is not a list or is empty.
        /// </summary>
        object ITypeDescriptorContext.Instance
        {
            get
            {
                if (this.m_GridCol.GridControl.DataSourceAsIList != null)
                {
                    var list = this.m_GridCol.GridControl.DataSourceAsIList;
                    if (list.Count > 0)
                    {
                        return list[0];
                    }
                }
                return null;
            }
        }

        void ITypeDescriptorContext.OnComponentChanged()
        {

        }

        /// <summary>
        /// Returning true always lets component changes go ahead.
        /// </summary>
        bool ITypeDescriptorContext.OnComponentChanging()
        {
            return true;
        }

        PropertyDescriptor ITypeDescriptorContext.PropertyDescriptor
        {
            get { return this.m_GridCol.PropertyDescriptor; }
        }
        #endregion



        /// <summary>
        /// Shared by every grid in the process: maps a data type to the handler type used by
        /// default for columns of that type.
        /// </summary>
        private static Dictionary<Type, Type> s_defaultGridColumnHandlers = new Dictionary<Type, Type>();

        public static void RegisterDefaultColumnHandler(Type tDataType, Type tColumnHandler)
        {
            // Only handler types that MatchType accepts against GridColumnHandler can be
            // registered; any other type throws ArgumentException before the map changes.
            if (!tColumnHandler.MatchType(typeof(GridColumnHandler)))
            {
                throw new ArgumentException("Es dürfen nur GridColumnHandlers registriert werden.");
            }
            // Registering the same data type again replaces the earlier handler type instead of
            // throwing.
            s_defaultGridColumnHandlers[tDataType] = tColumnHandler;
        }

        public static Dictionary<Type, Type> RegisteredDefaultColumnsHandlers => s_defaultGridColumnHandlers;

        public static GridColumnHandler CreateRegisteredDefaultColumnHandler(Type tDataType)
        {
            var tColumnHandler = GetRegisteredDefaultColumnHandler(tDataType);
            if (tColumnHandler != null)
            {
                // Returns null for an unregistered data type. The registered type needs a public
                // parameterless constructor, otherwise Activator.CreateInstance throws.
                return Activator.CreateInstance(tColumnHandler) as GridColumnHandler;
            }
            return null;
        }

        public static Type GetRegisteredDefaultColumnHandler(Type tDataType)
        {
            // Erst mal genaues Register ausprobieren
            foreach (KeyValuePair<Type, Type> kvp in RegisteredDefaultColumnsHandlers)
            {
                if (kvp.Key == tDataType)
                {
                    return kvp.Value;
                }
            }
            // Without an exact entry, the first key that MatchType accepts wins; when several keys
            // match, the winner depends on the dictionary's enumeration order.
            foreach (KeyValuePair<Type, Type> kvp in RegisteredDefaultColumnsHandlers)
            {
                if (tDataType.MatchType(kvp.Key))
                {
                    return kvp.Value;
                }
            }
            return null;
        }
    }
}
