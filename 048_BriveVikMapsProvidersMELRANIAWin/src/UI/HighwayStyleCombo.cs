/*
 * An owner-drawn drop-down list offering the byte values 0, 1 and 2, each drawn as a horizontal
 * line: plain black, or black with a yellow line of decreasing width on top.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.UI
{
    /// <summary>
    /// combo for selecting a highway style number, shows the style as image
    /// </summary>
    [ToolboxItem(false)]
    public class HighwayStyleCombo : ComboBoxPlus
    {
        /// <summary>
        /// create a combo with 3 items
        /// </summary>
        public HighwayStyleCombo()
        {
            InitializeComponent();

            this.Items.Clear();
            this.Items.Add((byte)0);
            this.Items.Add((byte)1);
            this.Items.Add((byte)2);

            // Index 0 is selected so the combo never starts empty.
            this.SelectedIndex = 0;
        }

        /// <summary>
        /// required method for Designer support - do not modify the contents
        /// of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PatternCombo
            // 
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.PatternCombo_DrawItem);
            this.ResumeLayout(false);

        }
        // paint the item (black, or black with yellow)
        private static Pen pen3B = new Pen(Color.Black, 3);
        private static Pen pen3Y = new Pen(Color.Yellow, 3);
        private static Pen pen1Y = new Pen(Color.Yellow, 1);
        private static Pen pen2Y = new Pen(Color.Yellow, 2);
        private void PatternCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            // WinForms raises DrawItem with index -1 when there is no item to draw.
            if (e.Index < 0)
                return;

            Graphics g = e.Graphics;
            // This is the item's vertical centre: for bounds with Top 10 and Height 20, y is 20,
            // and the line runs from Left + 2 to the right edge minus 2.
            int y = e.Bounds.Top + e.Bounds.Height / 2;
            switch (e.Index)
            {
                case 0:
                    e.Graphics.DrawLine(pen3B, e.Bounds.Left + 2, y, e.Bounds.Left + e.Bounds.Width - 2, y);
                    break;
                // The 3-pixel black line is drawn first and the narrower yellow line over it,
                // leaving a black edge on each side; item 2 uses a 1-pixel yellow line, so its
                // black edge is wider.
                case 1:
                    e.Graphics.DrawLine(pen3B, e.Bounds.Left + 2, y, e.Bounds.Left + e.Bounds.Width - 2, y);
                    e.Graphics.DrawLine(pen2Y, e.Bounds.Left + 2, y, e.Bounds.Left + e.Bounds.Width - 2, y);
                    break;
                case 2:
                    e.Graphics.DrawLine(pen3B, e.Bounds.Left + 2, y, e.Bounds.Left + e.Bounds.Width - 2, y);
                    e.Graphics.DrawLine(pen1Y, e.Bounds.Left + 2, y, e.Bounds.Left + e.Bounds.Width - 2, y);
                    break;
                default:
                    break;
            }
        }
    }
}
