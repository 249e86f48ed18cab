/*
 * Lets the user reorder the rows of an EditKlassenList grid by dragging a row header onto another
 * row. The constructor hooks four grid events and Dispose unhooks the same four, so the two calls
 * must come in pairs. MouseDown records the header row and the press point, and MouseMove starts
 * the drag once the pointer passes the drag threshold. DragOver allows a move effect, and DragDrop
 * moves the row and raises WerteklasseMoved. Row 0 is never a drop target, and the event reports
 * indices shifted down by one.
 */
using BriveVik.Common.DragDropHelper;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using System;
using System.Drawing;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace BriveVik.Classify.WinForms.UI
{
    class EditKlassenListDragDropSupport : IDisposable
    {
        /// <summary>
        /// Owner of the grid; every grid access goes through the GridView property on it.
        /// </summary>
        private EditKlassenList m_ekl;
        public EditKlassenListDragDropSupport(EditKlassenList ekl)
        {
            m_ekl = ekl;
            GridView.DragOver += dataGridView1_DragOver;
            GridView.DragDrop += dataGridView1_DragDrop;
            GridView.MouseDown += dataGridView1_MouseDown;
            GridView.MouseMove += dataGridView1_MouseMove;
        }

        /// <summary>
        /// Without this, the grid keeps a reference to this object and keeps calling its handlers.
        /// </summary>
        public void Dispose()
        {
            GridView.DragOver -= dataGridView1_DragOver;
            GridView.DragDrop -= dataGridView1_DragDrop;
            GridView.MouseDown -= dataGridView1_MouseDown;
            GridView.MouseMove -= dataGridView1_MouseMove;
        }

        private DataGridView GridView
        {
            get { return m_ekl.DataGridView; }
        }

        /// <summary>
        /// Row index captured by MouseDown from a row header, or -1 when no drag is armed; DragDrop
        /// resets it.
        /// </summary>
        private int m_nRowDrag = -1;

        /// <summary>
        /// Converts screen coordinates, which DragEventArgs supplies, to grid client coordinates
        /// and hit-tests them. Returns -1 for row 0 and for points on no row, where HitTest itself
        /// gives -1.
        /// </summary>
        private int GetWerteklasseIndex(int pixX, int pixY)
        {
            Point pt = GridView.PointToClient(new Point(pixX, pixY));
            var ht = GridView.HitTest(pt.X, pt.Y);
            if (ht.RowIndex > 0)
            {
                return ht.RowIndex;
            }
            return -1;
        }

        /// <summary>
        /// Gets the dragged row's index from the drag payload, or -1 when the data is not a
        /// DataObject holding a DataGridViewRow.
        /// </summary>
        private int GetSrcWerteklasseIndex(DragEventArgs e)
        {
            if (!(e.Data is DataObject doj)) return -1;
            if (!(doj.GetData(typeof(DataGridViewRow)) is DataGridViewRow dgr)) return -1;
            return dgr.Index;
        }

        private Point m_ptDown;

        /// <summary>
        /// Falls back to 0 when no column is visible.
        /// </summary>
        private int FirstDisplayedColumnIndex
        {
            get
            {
                for (int i = 0; i < GridView.Columns.Count; i++)
                {
                    if (GridView.Columns[i].Visible)
                    {
                        return i;
                    }
                }
                return 0;
            }
        }

        /// <summary>
        /// Renders the whole grid to a bitmap, then copies the row's cell in the first visible
        /// column into an image as wide as column 0 and as tall as the row. The label is the value
        /// of cell 7. Any failure, such as a null cell value, gives an icon with no image and fixed
        /// text instead.
        /// </summary>
        private DragDropIconSupport CreateIconSupport(DataGridViewRow dgr)
        {
            DragDropIconSupport ddiHelper = null;
            IBitmap bm2 = null;
            try
            {
                System.Drawing.Bitmap bm = new System.Drawing.Bitmap(GridView.Width, GridView.Height);
                GridView.DrawToBitmap(bm, new System.Drawing.Rectangle(System.Drawing.Point.Empty, GridView.Size));
                var cell = dgr.Cells[0];
                bm2 = WinformsFactory.Default.CreateBitmap(GridView.Columns[0].Width, dgr.Height);
                var gfx = WinformsFactory.Default.CreateGraphics(bm2);
                gfx.DrawImage(bm.FromGDI(), new BriveVik.Drawing.Rectangle(BriveVik.Drawing.Point.Empty, bm2.Size), GridView.GetCellDisplayRectangle(FirstDisplayedColumnIndex, dgr.Index, true).FromGDI(), BriveVik.Drawing.GraphicsUnit.Pixel);
                gfx.Dispose();
                bm.Dispose();
                ddiHelper = new DragDropIconSupport(GridView, bm2, dgr.Cells[7].Value.ToString());
            }
            catch
            {
                (bm2 as IDisposable)?.Dispose();
                ddiHelper = new DragDropIconSupport(GridView, null, "Werteklasse");
            }
            return ddiHelper;
        }

        private void dataGridView1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!GridView.AllowDrop)
            {
                return;
            }
            if ((m_ptDown.IsEmpty) || (m_nRowDrag < 0))
            {
                return;
            }
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            // Small movements around the press point stay clicks; the drag starts only once the
            // pointer leaves that box.
            if ((Math.Abs(e.X - m_ptDown.X) < HighDPIExtensionMethods.DragSize.Width) && (Math.Abs(e.Y - m_ptDown.Y) < SystemInformation.DragSize.Height))
            {
                return;
            }
            var row = GridView.Rows[m_nRowDrag];
            // DoDragDrop returns only when the drag ends, so the icon support is disposed after
            // the drop.
            using (CreateIconSupport(row))
            {
                GridView.DoDragDrop(row, DragDropEffects.Move);
            }

        }

        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (!GridView.AllowDrop)
            {
                return;
            }
            var ht = GridView.HitTest(e.X, e.Y);
            // Only a press on a row header arms a drag; any other press clears the state, so a
            // later move cannot start a stale drag.
            if (ht.Type == DataGridViewHitTestType.RowHeader)
            {
                m_ptDown = new Point(e.X, e.Y);
                m_nRowDrag = ht.RowIndex;
            }
            else
            {
                m_ptDown = Point.Empty;
                m_nRowDrag = -1;
            }
        }

        private void dataGridView1_DragDrop(object sender, DragEventArgs e)
        {
            // Cleared first, so the next drag needs a fresh MouseDown even when this drop is
            // rejected below.
            m_nRowDrag = -1;
            m_ptDown = Point.Empty;
            int nSrc = GetSrcWerteklasseIndex(e);
            if (nSrc < 0)
            {
                return;
            }
            int nDst = GetWerteklasseIndex(e.X, e.Y);
            if (nDst < 0)
            {
                return;
            }
            // The row is captured before removal and reinserted at the target. Example: dropping
            // row 3 onto row 1 removes index 3, inserts at 1, and reports OldIndex 2 and NewIndex
            // 0.
            var row = GridView.Rows[nSrc];
            GridView.Rows.RemoveAt(nSrc);
            GridView.Rows.Insert(nDst, row);
            if (this.WerteklasseMoved != null)
            {
                WerteklasseMovedEventArgs wmea = new WerteklasseMovedEventArgs();
                wmea.OldIndex = nSrc - 1;
                wmea.NewIndex = nDst - 1;
                this.WerteklasseMoved(this, wmea);
            }
        }

        public class WerteklasseMovedEventArgs : EventArgs
        {
            public int OldIndex;
            public int NewIndex;
        }

        public event EventHandler<WerteklasseMovedEventArgs> WerteklasseMoved;

        private void dataGridView1_DragOver(object sender, DragEventArgs e)
        {
            // Both the source and the target must lie beyond row 0; otherwise Effect is left
            // unchanged.
            if (GetSrcWerteklasseIndex(e) > 0)
            {
                if (GetWerteklasseIndex(e.X, e.Y) > 0)
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
        }
    }
}
