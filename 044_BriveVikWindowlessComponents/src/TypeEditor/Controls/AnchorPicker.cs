/*
 * Draws a 3 by 3 grid of square cells, one per anchor combination, and marks the current Value. A
 * click sets Value, which repaints the control, and then raises StyleSelected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WcAnchor = BriveVik.WindowlessComponents.Anchor;

namespace BriveVik.WindowlessComponents.TypeEditor.Controls
{
    /// <summary>
    /// Auswahl eines der neun Ankerpunkte (3 x 3 Raster) im Drop-down des Anker-Editors.
    /// </summary>
    public class AnchorPicker : UserControl
    {
        private const int CellSize = 24;
        private WcAnchor m_value = WcAnchor.VCenter;

        /// <summary>Wird ausgelöst, wenn der Benutzer einen Ankerpunkt gewählt hat.</summary>
        public event EventHandler StyleSelected;

        public AnchorPicker()
        {
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            // The extra pixel is needed because DrawRectangle on the last 24-pixel cell reaches
            // pixel 72, so a size of 73 keeps the right and bottom lines visible.
            this.Size = new Size(3 * CellSize + 1, 3 * CellSize + 1);
        }

        /// <summary>Der gewählte Ankerpunkt.</summary>
        public WcAnchor Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                this.Invalidate();
            }
        }

        private static WcAnchor AnchorAt(int column, int row)
        {
            // Maps index 0 to the near edge, 2 to the far edge and anything else to the centre;
            // for example, column 0 and row 2 give Left | Bottom.
            WcAnchor hor = column == 0 ? WcAnchor.Left : (column == 2 ? WcAnchor.Right : WcAnchor.HCenter);
            WcAnchor ver = row == 0 ? WcAnchor.Top : (row == 2 ? WcAnchor.Bottom : WcAnchor.VCenter);
            return hor | ver;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(SystemColors.Window);
            for (int column = 0; column < 3; column++)
            {
                for (int row = 0; row < 3; row++)
                {
                    Rectangle cell = new Rectangle(column * CellSize, row * CellSize, CellSize, CellSize);
                    g.DrawRectangle(SystemPens.ControlDark, cell);
                    // Draws a 6 by 6 mark centred in the cell, spanning pixels 9 to 14 of the
                    // first cell.
                    Rectangle mark = new Rectangle(cell.Left + CellSize / 2 - 3, cell.Top + CellSize / 2 - 3, 6, 6);
                    // Only a Value equal to one of the nine combinations is highlighted; any other
                    // Value leaves every mark black.
                    g.FillRectangle(AnchorAt(column, row) == m_value ? Brushes.OrangeRed : Brushes.Black, mark);
                }
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The clamp covers border pixel 72 and coordinates outside the grid: X = 50 gives
            // column 2, and X = 72 gives 3, which is clamped to 2.
            int column = Math.Min(2, Math.Max(0, e.X / CellSize));
            int row = Math.Min(2, Math.Max(0, e.Y / CellSize));
            this.Value = AnchorAt(column, row);
            // Raised on every click, even when the value stays the same.
            this.StyleSelected?.Invoke(this, EventArgs.Empty);
        }
    }
}
