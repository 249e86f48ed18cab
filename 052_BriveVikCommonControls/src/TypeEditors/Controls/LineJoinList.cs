/*
 * An owner-drawn list of every BriveVik LineJoin value, sized to show all rows at once. Each row
 * gets the default item background and then a preview painted by one shared static LineJoinEditor,
 * reached through its LTTypeEditor type, using BriveVik graphics and rectangle types converted
 * from the GDI ones.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using LineJoin = BriveVik.Drawing.Drawing2D.LineJoin;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class LineJoinList : DropDownListBase
    {
        public LineJoinList()
            : base()
        {
            InitializeComponent();

            Array arr = Enum.GetValues(typeof(LineJoin));

            // Set before the height calculation below, which depends on it.
            ItemHeight = 30;

            Items.Clear();

            foreach (object o in arr)
            {
                Items.Add(o);
            }


            // Each row counts as 32 pixels, its item height plus 2, so the list shows every join
            // without scrolling.
            this.Height = Items.Count * (ItemHeight + 2);
            SelectedIndex = 0;

            return;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LineJoinList
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.MusterCombo_DrawItem);
            this.ResumeLayout(false);

        }

        private void MusterCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            // overdraw the combobox-background
            Rectangle c = e.Bounds;
            // rt is 2 pixels inside the row bounds c.
            Rectangle rt = new Rectangle(c.Left + 2, c.Top + 2, c.Width - 4, c.Height - 4);

            Pen pvolt = new Pen(SystemColors.Control, 1);
            LineJoin lj = (LineJoin)Items[e.Index];

            // draw a rectangle
            Drawing.Pen pblk = new Drawing.Pen(Drawing.Color.Black, 12);
            Pen p1 = new Pen(Color.Yellow, 1);
            pblk.LineJoin = lj;

            e.Graphics.DrawLine(pvolt, rt.Left, rt.Top, rt.Right, rt.Top);


            // After the row background, the shared editor paints the join preview for lj into the
            // full row bounds c, not the inset rt.
            e.DrawBackground();


            ((BriveVik.Drawing.Design.LTTypeEditor)_lineJoinEditor).PaintValue(lj,
                BriveVik.Drawing.Winforms.Extensions.FromGDI(e.Graphics),
                BriveVik.Drawing.Winforms.Extensions.FromGDI(c));
            // The focus rectangle is drawn over the preview.
            e.DrawFocusRectangle();
            pvolt.Dispose();
            pblk.Dispose();
            p1.Dispose();

            return;
        }

        /// <summary>
        /// A single editor instance is created once for the class and shared by every list.
        /// </summary>
        private static BriveVik.Common.Graphics.TypeEditors.LineJoinEditor _lineJoinEditor = new BriveVik.Common.Graphics.TypeEditors.LineJoinEditor();
    }

}
