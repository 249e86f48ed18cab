/*
 * An owner-drawn list offering five dash styles. Each row shows a horizontal line drawn in its
 * style across the row, with the selection background painted by the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Graphics;
using DS = BriveVik.Drawing.Drawing2D.DashStyle;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class DashStyleList : DropDownListBase
    {
        public DashStyleList()
        {
            InitializeComponent();

            Items.Clear();
            Items.Add(DS.Solid);
            Items.Add(DS.Dash);
            Items.Add(DS.DashDot);
            Items.Add(DS.DashDotDot);
            Items.Add(DS.Dot);

            return;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DashStyleList
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.DashStyleList_DrawItem);
            this.ItemHeight = 16;
            this.ResumeLayout(false);

        }

        private void DashStyleList_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 arrives when there is no item to draw.
            if (e.Index < 0) return;

            DrawItemBackground(e);

            // Items hold BriveVik DashStyle values. The explicit enum cast converts by underlying
            // number, so each value maps to the GDI+ DashStyle with the same number.
            DS dash = (DS)Items[e.Index];
            // The 3 px pen makes dash gaps visible at the 16 px item height.
            Pen pen = new Pen(ForeColor, 3);
            pen.DashStyle = (System.Drawing.Drawing2D.DashStyle)dash;

            // The line runs through the vertical middle of the row: with Top 32 and Height 16, y
            // is 40, inset 2 pixels at each end.
            int y = e.Bounds.Top + e.Bounds.Height / 2;
            e.Graphics.DrawLine(pen, e.Bounds.Left + 2, y,
                                     e.Bounds.Left + e.Bounds.Width - 2, y);
            pen.Dispose();

            return;
        }
    }


}
