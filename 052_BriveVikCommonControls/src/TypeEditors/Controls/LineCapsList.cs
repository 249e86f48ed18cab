/*
 * An owner-drawn list of BriveVik LineCap values, leaving out Custom and AnchorMask. The list is
 * sized to show every row at once. Each 30-pixel row shows a 12-pixel black line whose start
 * carries the cap, converted to GDI+ by ToGDI. A 1-pixel yellow line is drawn over it along the
 * same path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using LC = BriveVik.Drawing.Drawing2D.LineCap;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class LineCapsList : DropDownListBase
    {
        public LineCapsList()
        {
            InitializeComponent();

            Array arr = Enum.GetValues(typeof(LC));

            // Set before the height calculation below, which depends on it.
            ItemHeight = 30;

            Items.Clear();

            foreach (var itm in arr)
            {
                var lc = (LC)itm;

                // Custom and AnchorMask are not offered as choices.
                if (lc == LC.Custom) continue;
                if (lc == LC.AnchorMask) continue;

                Items.Add(itm);
            }
            // Each row counts as 32 pixels, its item height plus 2, so n items make the list n ×
            // 32 pixels tall.
            Height = Items.Count * (ItemHeight + 2);
            SelectedIndex = 0;

            return;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LineCapsList
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.MusterCombo_DrawItem);
            this.ResumeLayout(false);

        }

        private void MusterCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            // overdraw the combobox-background
            Rectangle outer = e.Bounds;
            Rectangle rt = new Rectangle(outer.Left + 2, outer.Top + 2, outer.Width - 4, outer.Height - 4);

            Pen pvolt = new Pen(SystemColors.Control, 1);
            LC lc = (LC)Items[e.Index];

            // draw a rectangle
            Pen pblk = new Pen(Color.Black, 12);
            Pen p1 = new Pen(Color.Yellow, 1);
            pblk.StartCap = lc.ToGDI();

            e.Graphics.DrawLine(pvolt, rt.Left, rt.Top, rt.Right, rt.Top);


            e.DrawBackground();


            float y = rt.Top + (float)rt.Height / 2f;
            // Anti-aliasing smooths the curved and angled cap outlines.
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // The line starts a third of the way in so the cap at its start is visible. With rt at
            // Left 2 and Width 100, it runs from about 35.3 to 100.
            e.Graphics.DrawLine(pblk, rt.Left + (float)rt.Width / 3f, y, rt.Left + rt.Width - 2, y);
            // The thin yellow line marks the line's axis on top of the cap.
            e.Graphics.DrawLine(p1, rt.Left + (float)rt.Width / 3f, y, rt.Left + rt.Width - 2, y);

            pvolt.Dispose();
            pblk.Dispose();
            p1.Dispose();

            e.DrawFocusRectangle();

            return;
        }
    }

}
