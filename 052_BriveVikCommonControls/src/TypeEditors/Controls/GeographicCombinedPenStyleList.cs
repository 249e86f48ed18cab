/*
 * An owner-drawn list with one row for each GeographicCombinedPenStyle value. Each row gets the
 * default item background, then a 3-pixel line in ForeColor drawn by
 * GeographicCombinedPenStyleAdapter through a BriveVik graphics wrapper around the row's Graphics.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;


namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class GeographicCombinedPenStyleList : DropDownListBase
    {
        public GeographicCombinedPenStyleList()
        {
            InitializeComponent();

            Items.Clear();

            // Enum.GetValues returns the values in order of their underlying numbers, so rows
            // follow that order.
            foreach (GeographicCombinedPenStyle val in Enum.GetValues(typeof(GeographicCombinedPenStyle)))
            {
                Items.Add(val);
            }

            return;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GeographicCombinedPenStyleList
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DashStyleList_DrawItem);
            this.ResumeLayout(false);

        }

        private void DashStyleList_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            // Uses the standard item background and selection colors, not the themed
            // DrawItemBackground of the base class.
            e.DrawBackground();

            GeographicCombinedPenStyle val = (GeographicCombinedPenStyle)Items[e.Index];
            // Uses the BriveVik pen and graphics wrapper, because the adapter draws combined
            // styles that a single GDI+ DashStyle cannot show. The row background is drawn
            // first.
            Drawing.Pen pen = new Drawing.Pen(this.ForeColor.FromGDI(), 3);

            // The line runs through the row's vertical middle, inset 2 pixels from each side.
            int y = e.Bounds.Top + e.Bounds.Height / 2;
            BriveVik.Common.Graphics.GeographicCombinedPenStyleAdapter.DrawLine(
                new WFGraphics(e.Graphics), pen, val, e.Bounds.Left + 2, y,
                                     e.Bounds.Left + e.Bounds.Width - 2, y);
            
            return;
        }
    }


}
