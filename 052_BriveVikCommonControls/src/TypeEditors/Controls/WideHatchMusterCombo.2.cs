/*
 * An owner-drawn drop-down list offering four hatch styles, each drawn as a wide-hatch swatch. The
 * constructor fills Items and selects the first entry. DrawItem casts the item back to a
 * HatchStyle and hands it to the static DrawHatchItem, which other owner-drawn lists can also
 * call.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Drawing;
using BriveVik.Drawing.SpecialBrushes;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class WideHatchMusterCombo : ComboBoxPlus
    {
        public WideHatchMusterCombo()
        {
            InitializeComponent();

            // Clearing first ensures that only these four styles are listed.
            Items.Clear();
            Items.Add(HatchStyle.BackwardDiagonal);
            Items.Add(HatchStyle.ForwardDiagonal);
            Items.Add(HatchStyle.Horizontal);
            Items.Add(HatchStyle.Vertical);

            SelectedIndex = 0;
        }

        /// <summary>
        /// Hidden from serialization so the designer does not write the list into form code,
        /// because the constructor already fills it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ObjectCollection Items
        {
            get { return base.Items; }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
            DrawItem += MusterCombo_DrawItem;
            this.ResumeLayout(false);
        }

        private void MusterCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 means no item is being drawn, so there is nothing to paint.
            if (e.Index < 0)
                return;
            HatchStyle hs = (HatchStyle)Items[e.Index];
            DrawHatchItem(sender, e, hs);
        }

        public static void DrawHatchItem(object sender, DrawItemEventArgs e, HatchStyle hs)
        {
            System.Drawing.Rectangle bounds = e.Bounds;
            // Insets the item by 2 pixels on each side, so 16-pixel-high bounds give a
            // 12-pixel-high swatch.
            var rect = new Drawing.Rectangle(bounds.Left + 2, bounds.Top + 2, bounds.Width - 4, bounds.Height - 4);
            // Height / 2 is integer division done before the float cast, so a height of 15 gives
            // 7.
            var brush = new WideHatchBrush(Color.DarkGray, Color.White, (float)(bounds.Height / 2), (BriveVik.Drawing.Drawing2D.HatchStyle)hs);
            var g = new WFGraphics(e.Graphics);
            g.FillRectangle(brush, rect);
            g.DrawRectangle(Pens.Black, rect);
        }
    }
}
