/*
 * Lets the user reorder the rows of an EditKlassenList grid by dragging a row header, and reports
 * each completed move through WerteklasseMoved. MouseDown records the pressed header row and
 * point. MouseMove starts a blocking drag once the pointer has moved far enough. DragOver allows
 * Move only between rows after the first, and DragDrop moves the row and raises the event. Dispose
 * detaches the four handlers the constructor attached.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Classify
{
	class EditKlassenListDragDropSupport : IDisposable
    {
        EditKlassenList m_ekl;

        public EditKlassenListDragDropSupport(EditKlassenList ekl)
        {
            m_ekl = ekl;

            this.GridView.DragOver += new DragEventHandler(dataGridView1_DragOver);
            this.GridView.DragDrop += new DragEventHandler(dataGridView1_DragDrop);
            this.GridView.MouseDown += new MouseEventHandler(dataGridView1_MouseDown);
            this.GridView.MouseMove += new MouseEventHandler(dataGridView1_MouseMove);
        }

        /// <summary>
        /// Removing freshly created delegates works because delegates for the same method and
        /// instance compare equal, so this detaches exactly what the constructor attached.
        /// </summary>
        public void Dispose()
        {
            this.GridView.DragOver -= new DragEventHandler(dataGridView1_DragOver);
            this.GridView.DragDrop -= new DragEventHandler(dataGridView1_DragDrop);
            this.GridView.MouseDown -= new MouseEventHandler(dataGridView1_MouseDown);
            this.GridView.MouseMove -= new MouseEventHandler(dataGridView1_MouseMove);
        }

        System.Windows.Forms.DataGridView GridView
        {
            get
            {
                return m_ekl.DataGridView;
            }
        }

        /// <summary>
        /// Drag events deliver screen coordinates, so they are converted to client coordinates
        /// before hit-testing. Row 0 and anything outside a row give -1, so the leading empty row
        /// can never be a drop target.
        /// </summary>
        private int GetWerteklasseIndex(int pixX, int pixY)
        {
            Point p = GridView.PointToClient(new Point(pixX, pixY));
            DataGridView.HitTestInfo hti = GridView.HitTest(p.X, p.Y);
            if (hti.RowIndex > 0)
            {
                return hti.RowIndex;
            }

            return -1;
        }

        /// <summary>
        /// The drag payload is the DataGridViewRow passed to DoDragDrop. A payload that is not a
        /// DataObject, or that holds no row, yields -1.
        /// </summary>
        private int GetSrcWerteklasseIndex(DragEventArgs e)
        {
            DataObject d = e.Data as DataObject;
            if (d == null)
            {
                return -1;
            }

            DataGridViewRow dgr = d.GetData(typeof(DataGridViewRow)) as DataGridViewRow;

            if (dgr == null)
            {
                return -1;
            }

            return dgr.Index;
        }

        /// <summary>
        /// The row whose header was pressed and the press point in client coordinates; -1 and
        /// Point.Empty mean no drag is pending.
        /// </summary>
        private int m_nRowDrag = -1; 
        Point m_ptDown;

        /// <summary>
        /// Index of the first visible column, or 0 if none is visible; the drag image is cut from
        /// this column.
        /// </summary>
        int FirstDisplayedColumnIndex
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
        /// Renders the whole grid, then copies out the row's cell in the first visible column at
        /// its display size and labels it with the text of cell 7. Any exception, for instance a
        /// null value in cell 7, falls back to an icon without an image, labelled Werteklasse.
        /// </summary>
        private BriveVik.Common.DragDropHelper.DragDropIconSupport CreateIconSupport(System.Windows.Forms.DataGridViewRow dgr)
        {
            BriveVik.Common.DragDropHelper.DragDropIconSupport dddiconsupport = null;
            Bitmap b = null;

            try
            {
                Bitmap bGrid = new Bitmap(GridView.Width, GridView.Height);
                GridView.DrawToBitmap(bGrid, new Rectangle(Point.Empty, GridView.Size));

                DataGridViewCell dgvc = dgr.Cells[0];
                b = new Bitmap(GridView.Columns[FirstDisplayedColumnIndex].Width, dgr.Height);

                Graphics g = Graphics.FromImage(b);
                g.DrawImage(bGrid, new Rectangle(Point.Empty, b.Size), GridView.GetCellDisplayRectangle(FirstDisplayedColumnIndex, dgr.Index, true), GraphicsUnit.Pixel);
                g.Dispose();

                bGrid.Dispose();

                dddiconsupport = new BriveVik.Common.DragDropHelper.DragDropIconSupport(GridView, b.FromGDI(), dgr.Cells[7].Value.ToString());
            }
            catch
            {
                if (b != null)
                {
                    b.Dispose();
                }
                dddiconsupport = new BriveVik.Common.DragDropHelper.DragDropIconSupport(GridView, null, "Werteklasse");
            }

            return dddiconsupport;
        }

        private void dataGridView1_MouseMove(object sender, MouseEventArgs e)
        {
            if (GridView.AllowDrop == false)
            {
                return;
            }

            if (m_ptDown.IsEmpty || m_nRowDrag < 0)
            {
                return;
            }

            if (e.Button != MouseButtons.Left)
            {
                return;
            }

            // The drag starts only once the pointer has moved at least the system drag size from
            // the press point on either axis.
            if (Math.Abs(e.X - m_ptDown.X) < SystemInformation.DragSize.Width &&
                Math.Abs(e.Y - m_ptDown.Y) < SystemInformation.DragSize.Height)
            {
                return;
            }

            DataGridViewRow dgr = GridView.Rows[m_nRowDrag];

            // DoDragDrop blocks until the drop ends, so the icon support is disposed only after
            // the drag is over.
            using(CreateIconSupport(dgr))
            {
                GridView.DoDragDrop(dgr, DragDropEffects.Move);
            }
        }

        private void dataGridView1_MouseDown(object sender, MouseEventArgs e)
        {
            if (GridView.AllowDrop == false)
            {
                return;
            }

            DataGridView.HitTestInfo hti = GridView.HitTest(e.X, e.Y);
            // Presses outside row headers clear the pending drag, so clicks on cells and selection
            // never start one.
            if (hti.Type == DataGridViewHitTestType.RowHeader)
            {
                m_ptDown = new Point(e.X, e.Y);
                m_nRowDrag = hti.RowIndex;
            }
            else
            {
                m_ptDown = Point.Empty;
                m_nRowDrag = -1;
            }


        }

        private void dataGridView1_DragDrop(object sender, DragEventArgs e)
        {
            // State is cleared first, so even a rejected drop leaves no pending drag.
            m_nRowDrag = -1;
            m_ptDown = Point.Empty;

            int nSrcIndex = GetSrcWerteklasseIndex(e);

            if (nSrcIndex < 0)
            {
                return;
            }

            int nDestIndex = GetWerteklasseIndex(e.X, e.Y);

            if (nDestIndex < 0)
            {
                return;
            }

            DataGridViewRow dgr = GridView.Rows[nSrcIndex];

            // Insert uses the index in the already shortened list: moving row 2 to row 5 removes
            // it, then inserts it at 5, where it ends up.
            GridView.Rows.RemoveAt(nSrcIndex);

            GridView.Rows.Insert(nDestIndex, dgr);

            // Listeners receive positions counted without the first row: dragging row 3 onto row 1
            // reports OldIndex 2 and NewIndex 0.
            if (WerteklasseMoved != null)
            {
                WerteklasseMovedEventArgs args = new WerteklasseMovedEventArgs();
                args.OldIndex      = nSrcIndex - 1; // ohne anfängliche leere Zeile
                args.NewIndex      = nDestIndex- 1; // ohne anfängliche leere Zeile

                WerteklasseMoved(this, args);
            }
        }

        private void dataGridView1_DragOver(object sender, DragEventArgs e)
        {

            // The effect stays at its default, refusing the drop, unless both the dragged row and
            // the row under the pointer lie beyond row 0.
            if (GetSrcWerteklasseIndex(e) > 0)
            {
                if (GetWerteklasseIndex(e.X, e.Y) > 0)
                {
                    e.Effect = DragDropEffects.Move;
                }
            }
        }

        public class WerteklasseMovedEventArgs : EventArgs
        {
            public int OldIndex;
            public int NewIndex;
        }

        public event EventHandler<WerteklasseMovedEventArgs> WerteklasseMoved;
    }
}
