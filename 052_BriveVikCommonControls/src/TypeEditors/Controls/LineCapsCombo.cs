/*
 * A drop-down combo listing every System.Drawing LineCap value. Each row is owner-drawn as a black
 * line whose start carries that cap, inside a black frame inset from the row, followed by a focus
 * rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class LineCapsCombo : ComboBoxPlus
    {
        public LineCapsCombo()
            : base()
        {
            InitializeComponent();

            // All enum members are listed in order of their underlying numbers, with none skipped.
            Array arr = Enum.GetValues(typeof(LineCap));
            Items.Clear();

            foreach (object o in arr)
            {
                Items.Add(o);
            }
            // The first value is selected initially.
            SelectedIndex = 0;
            return;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ObjectCollection Items
        {
            get
            {
                return base.Items;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LineCapsCombo
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.MusterCombo_DrawItem);
            this.ResumeLayout(false);

        }

        private void MusterCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            e.DrawBackground();

            // Items hold boxed LineCap values, so the unboxing cast matches.
            LineCap lc = (LineCap)Items[e.Index];

            // draw a rectangle
            Pen p = new Pen(Color.Black);
            p.StartCap = lc;

            // overdraw the combobox-background
            Rectangle c = e.Bounds;
            // The frame is 2 pixels inside the row bounds, and the line runs 2 more pixels in from
            // the frame's sides.
            Rectangle rt = new Rectangle(c.Left + 2, c.Top + 2, c.Width - 4, c.Height - 4);

            float y = rt.Top + rt.Height / 2f;
            e.Graphics.DrawLine(p, rt.Left + 2, y, rt.Left + rt.Width - 2, y);
            p.Dispose();

            e.Graphics.DrawRectangle(Pens.Black, rt);

            // The focus rectangle is drawn last, over the preview.
            e.DrawFocusRectangle();

            return;
        }
    }

}
