/*
 * Lets the user reorder a DataGridView's rows by dragging them with the mouse. A left press on a
 * row header, or on any cell of a read-only grid, records the row and a small box around the
 * pointer. Moving out of that box starts DoDragDrop with a private DraggedRow payload. DragOver
 * and DragDrop accept only that payload from the same grid. The drop picks a target row, raises
 * DataGridViewRowMoving, moves the row in the grid or in its bound list, and then raises
 * DataGridViewRowMove. The two drag fields are shared by the mouse handlers and are cleared on
 * each press, release and drag start.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Lets the user reorder the rows of a DataGridView by dragging them with the mouse. Before
    /// a move DataGridViewRowMoving is raised (can be cancelled), after it DataGridViewRowMove.
    /// Unbound rows are moved in the grid, bound rows in the list behind the grid.
    /// </summary>
    [ToolboxItemFilter("System.Windows.Forms")]
    public class DragDropRowsSupport : Component
    {
        private System.Windows.Forms.DataGridView m_grid;
        /// <summary>
        /// Empty when no drag is pending; otherwise a SystemInformation.DragSize box around the
        /// press point, and the drag starts only once the pointer leaves it.
        /// </summary>
        private Rectangle m_dragBox = Rectangle.Empty;
        private int m_dragRowIndex = -1;

        public DragDropRowsSupport()
        {
        }

        public DragDropRowsSupport(IContainer container)
            : this()
        {
            if (container != null)
                container.Add(this);
        }

        /// <summary>
        /// The grid whose rows are dragged.
        /// </summary>
        [DefaultValue(null)]
        public System.Windows.Forms.DataGridView DataGridView
        {
            get { return m_grid; }
            set
            {
                // Returning early on the same grid keeps its handlers from being attached twice.
                if (m_grid == value)
                    return;
                if (m_grid != null)
                    Unhook(m_grid);
                m_grid = value;
                if (m_grid != null)
                {
                    Hook(m_grid);
                    // AllowDrop is only ever switched on; unassigning the grid or clearing
                    // AutoEnableAllowDrop leaves it as it is.
                    if (AutoEnableAllowDrop)
                        m_grid.AllowDrop = true;
                }
            }
        }

        private bool m_autoEnableAllowDrop;
        /// <summary>
        /// If true, AllowDrop of the grid is switched on.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoEnableAllowDrop
        {
            get { return m_autoEnableAllowDrop; }
            set
            {
                m_autoEnableAllowDrop = value;
                if (value && m_grid != null)
                    m_grid.AllowDrop = true;
            }
        }

        /// <summary>
        /// Asks for caption and image shown while a row is dragged.
        /// </summary>
        public event DataGridViewRowInfoRequestedHandler RowInfoRequested;

        /// <summary>
        /// Raised before a row is moved; Cancel keeps it in place.
        /// </summary>
        public event DataGridViewRowMovingHandler DataGridViewRowMoving;

        /// <summary>
        /// Raised after a row was moved.
        /// </summary>
        public event DataGridViewRowMovedHandler DataGridViewRowMove;

        #region Implementation

        private void Hook(System.Windows.Forms.DataGridView grid)
        {
            grid.MouseDown += Grid_MouseDown;
            grid.MouseMove += Grid_MouseMove;
            grid.MouseUp += Grid_MouseUp;
            grid.DragOver += Grid_DragOver;
            grid.DragDrop += Grid_DragDrop;
        }

        private void Unhook(System.Windows.Forms.DataGridView grid)
        {
            grid.MouseDown -= Grid_MouseDown;
            grid.MouseMove -= Grid_MouseMove;
            grid.MouseUp -= Grid_MouseUp;
            grid.DragOver -= Grid_DragOver;
            grid.DragDrop -= Grid_DragDrop;
        }

        /// <summary>
        /// Format of the drag data: the row being dragged, so drops from elsewhere are ignored.
        /// </summary>
        private sealed class DraggedRow
        {
            public DraggedRow(System.Windows.Forms.DataGridView grid, int index)
            {
                Grid = grid;
                Index = index;
            }

            public System.Windows.Forms.DataGridView Grid { get; private set; }
            public int Index { get; private set; }
        }

        private void Grid_MouseDown(object sender, MouseEventArgs e)
        {
            // Each press first drops any pending drag, so a right click, or a press outside a
            // header, cannot start an earlier one.
            m_dragBox = Rectangle.Empty;
            m_dragRowIndex = -1;
            if (e.Button != MouseButtons.Left)
                return;
            var hit = m_grid.HitTest(e.X, e.Y);
            // Rows are picked up at their header, or anywhere when the grid is read-only.
            bool canStart = hit.Type == DataGridViewHitTestType.RowHeader
                || (hit.Type == DataGridViewHitTestType.Cell && m_grid.ReadOnly);
            // NewRowIndex gives -1 when users cannot add rows, and then only negative indexes are
            // refused here.
            if (!canStart || hit.RowIndex < 0 || hit.RowIndex == NewRowIndex())
                return;
            m_dragRowIndex = hit.RowIndex;
            Size dragSize = SystemInformation.DragSize;
            // Example: with a 4x4 DragSize, a press at (100,50) gives a box from (98,48) to
            // (102,52); a move to (102,50) lies outside it, because Rectangle.Contains excludes
            // the right edge, and so the drag starts.
            m_dragBox = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
        }

        private void Grid_MouseUp(object sender, MouseEventArgs e)
        {
            m_dragBox = Rectangle.Empty;
            m_dragRowIndex = -1;
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == 0 || m_dragBox == Rectangle.Empty || m_dragBox.Contains(e.X, e.Y))
                return;
            int rowIndex = m_dragRowIndex;
            // The state is cleared before the drag, so one press starts at most one drag.
            m_dragBox = Rectangle.Empty;
            m_dragRowIndex = -1;
            // Rows can change between the press and the move, so the index is checked again.
            if (rowIndex < 0 || rowIndex >= m_grid.Rows.Count)
                return;

            var info = new DataGridViewRowInfoRequestedArgs(rowIndex);
            if (RowInfoRequested != null)
                RowInfoRequested(this, info);
            // A bitmap from the handler comes first; otherwise the chosen column's cell is drawn,
            // and no column (-1) gives no image.
            Bitmap image = info.InfoBitmap ?? GetCellBitmap(rowIndex, info.RowContentBitmapColumn);

            var data = new DataObject();
            // Keying the data by a private type means only this component reads it as a row.
            data.SetData(typeof(DraggedRow), new DraggedRow(m_grid, rowIndex));
            if (!string.IsNullOrEmpty(info.InfoCaption))
                data.SetData(DataFormats.UnicodeText, info.InfoCaption);
            // DoDragDrop returns only when the drag has ended, so the helper is disposed after the
            // drop or cancel.
            using (new BriveVik.Common.DragDropHelper.DragDropIconSupport(m_grid, image != null ? image.FromGDI() : null, info.InfoCaption ?? string.Empty))
                m_grid.DoDragDrop(data, DragDropEffects.Move);
        }

        /// <summary>
        /// Draws the content of the given cell; null when no column is given.
        /// </summary>
        private Bitmap GetCellBitmap(int rowIndex, int columnIndex)
        {
            if (columnIndex < 0 || columnIndex >= m_grid.Columns.Count)
                return null;
            // With cutOverflow true only the visible part of the cell counts, and a cell scrolled
            // out of view gives an empty rectangle and no image.
            Rectangle cell = m_grid.GetCellDisplayRectangle(columnIndex, rowIndex, true);
            if (cell.Width <= 0 || cell.Height <= 0)
                return null;
            var gridImage = new Bitmap(m_grid.Width, m_grid.Height);
            m_grid.DrawToBitmap(gridImage, new Rectangle(Point.Empty, m_grid.Size));
            // The whole grid is drawn and the cell is cut out of it; the intersection keeps the
            // clone rectangle inside the bitmap.
            var result = gridImage.Clone(Rectangle.Intersect(cell, new Rectangle(Point.Empty, gridImage.Size)), gridImage.PixelFormat);
            gridImage.Dispose();
            return result;
        }

        private DraggedRow GetDraggedRow(DragEventArgs e)
        {
            var row = e.Data.GetData(typeof(DraggedRow)) as DraggedRow;
            // Other data, or a row dragged from another grid, gives null, and both drag handlers
            // then ignore the event.
            if (row == null || row.Grid != m_grid)
                return null;
            return row;
        }

        private int GetTargetIndex(DragEventArgs e)
        {
            Point client = m_grid.PointToClient(new Point(e.X, e.Y));
            int index = m_grid.HitTest(client.X, client.Y).RowIndex;
            int newRow = NewRowIndex();
            // Example: 5 data rows plus the new row at index 5 give last = 4, so dropping on the
            // new row or below every row (hit index -1) targets row 4. An empty grid gives -1, and
            // that drop is refused.
            int last = (newRow >= 0 ? newRow : m_grid.Rows.Count) - 1;
            if (index < 0 || index > last)
                index = last;
            return index;
        }

        private void Grid_DragOver(object sender, DragEventArgs e)
        {
            var row = GetDraggedRow(e);
            if (row == null)
                return;
            e.Effect = DragDropEffects.Move;
        }

        private void Grid_DragDrop(object sender, DragEventArgs e)
        {
            var row = GetDraggedRow(e);
            if (row == null)
                return;
            int oldIndex = row.Index;
            int newIndex = GetTargetIndex(e);
            // Also catches the empty grid case, where GetTargetIndex returns -1.
            if (newIndex < 0 || newIndex == oldIndex)
                return;

            var moving = new DataGridViewRowMovingEventArgs(oldIndex, newIndex);
            if (DataGridViewRowMoving != null)
                DataGridViewRowMoving(this, moving);
            if (moving.Cancel)
                return;

            // A bound list that cannot be changed refuses the move, and then no moved event is
            // raised.
            if (!MoveRow(oldIndex, newIndex))
                return;

            if (DataGridViewRowMove != null)
                DataGridViewRowMove(this, new DataGridViewRowMovedEventArgs(oldIndex, newIndex));
        }

        private int NewRowIndex()
        {
            return m_grid.AllowUserToAddRows ? m_grid.NewRowIndex : -1;
        }

        /// <summary>
        /// Moves the row: in the grid when unbound, else in the bound list.
        /// </summary>
        private bool MoveRow(int oldIndex, int newIndex)
        {
            // The scroll position is saved here and set again afterwards, when it is still a valid
            // row index.
            int firstDisplayed = m_grid.FirstDisplayedScrollingRowIndex;
            if (m_grid.DataSource == null)
            {
                var row = m_grid.Rows[oldIndex];
                // Inserting at newIndex after the removal puts the row at its final place; for
                // example moving row 1 to 3 among rows 0 to 4 gives the order 0, 2, 3, 1, 4.
                m_grid.Rows.RemoveAt(oldIndex);
                m_grid.Rows.Insert(newIndex, row);
            }
            else
            {
                // The currency manager for DataSource and DataMember holds the list the grid
                // shows, so moving its item moves the row.
                var cm = m_grid.BindingContext != null ? m_grid.BindingContext[m_grid.DataSource, m_grid.DataMember] as CurrencyManager : null;
                IList list = cm != null ? cm.List : null;
                if (list == null || list.IsReadOnly || list.IsFixedSize)
                    return false;
                object item = list[oldIndex];
                list.RemoveAt(oldIndex);
                list.Insert(newIndex, item);
                // Refresh makes the grid read the reordered list again.
                cm.Refresh();
            }
            if (firstDisplayed >= 0 && firstDisplayed < m_grid.Rows.Count)
                m_grid.FirstDisplayedScrollingRowIndex = firstDisplayed;
            m_grid.ClearSelection();
            // The moved row becomes the selection, and its first visible cell becomes the current
            // cell.
            if (newIndex < m_grid.Rows.Count)
            {
                m_grid.Rows[newIndex].Selected = true;
                if (m_grid.Columns.Count > 0)
                {
                    foreach (DataGridViewCell cell in m_grid.Rows[newIndex].Cells)
                    {
                        if (cell.Visible)
                        {
                            m_grid.CurrentCell = cell;
                            break;
                        }
                    }
                }
            }
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // The grid's events are detached so the grid stops calling back into a disposed
            // component.
            if (disposing && m_grid != null)
            {
                Unhook(m_grid);
                m_grid = null;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
