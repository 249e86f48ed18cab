/*
 * Paints cell backgrounds and frames in colours taken from the owning grid's default cell style,
 * so custom cells match the grid. One static brush and one static pen are shared by every call.
 * Each method sets their colour just before drawing, so no call depends on the colour a previous
 * call left behind.
 */
using System.Windows.Forms;
using System.Drawing;

namespace BriveVik.Common.Controls.DataGridView.Internal
{
	using Graphics = System.Drawing.Graphics;

    public static class DataGridViewCellHelper
    {
        private static SolidBrush s_brush = new SolidBrush(Color.Wheat);
        private static Pen s_pen = new Pen(Color.Wheat);
        public static void PaintCellBackground(DataGridViewCell zelle, Graphics graphics, Rectangle cellBounds)
        {
            // A cell not yet attached to a grid has no style to read, so system colours stand in.
            if (zelle.DataGridView != null)
            {                
                s_brush.Color = zelle.Selected ? zelle.DataGridView.DefaultCellStyle.SelectionBackColor : zelle.DataGridView.DefaultCellStyle.BackColor;
                graphics.FillRectangle(s_brush, cellBounds);
            }
            else
            {
                graphics.FillRectangle(zelle.Selected ? SystemBrushes.ActiveCaption : SystemBrushes.Window, cellBounds);
            }
        }
        public static void PaintFrame(DataGridViewCell zelle, Graphics graphics, Rectangle frame)
        {
            if (zelle.DataGridView != null)
            {                
                s_pen.Color = zelle.Selected ? zelle.DataGridView.DefaultCellStyle.SelectionForeColor : zelle.DataGridView.GridColor;                
                graphics.DrawRectangle(s_pen, frame);
            }
        }
    }
}
