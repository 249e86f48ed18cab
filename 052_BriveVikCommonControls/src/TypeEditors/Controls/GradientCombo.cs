/*
 * A combo box for choosing gradient settings: eight linear angles from 0 to 315 in steps of 45
 * and, optionally, four radial flow directions. GetGradientBrush turns the selected item into a
 * BriveVik linear or radial brush, and SetGradientBrush selects the item that matches an existing
 * brush. Each row previews its setting as a white-to-black gradient. The item values are boxed
 * floats and FlowDirections values, and selection by value depends on matching those exact types.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Drawing.SpecialBrushes;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    [ToolboxItem(false)]
    public class GradientCombo : ComboBoxPlus
    {
        /// <summary>
        /// Read only in the constructor, so it affects combos created after it is set.
        /// </summary>
        public static bool EnableGradientBrushes = false;

        public GradientCombo()
            : base()
        {
            InitializeComponent();

            Items.Clear();
            // Adds the floats 0, 45, …, 315, eight entries in all.
            for (float i = 0; i < 360; i += 45)
            {
                Items.Add(i);
            }

            if (EnableGradientBrushes)
            {
                Items.Add(RadialGradientBrush.FlowDirections.LeftTop);
                Items.Add(RadialGradientBrush.FlowDirections.Center);
                Items.Add(RadialGradientBrush.FlowDirections.LeftRight);
                Items.Add(RadialGradientBrush.FlowDirections.RightCenter);
            }
            // Starts on the 0° linear gradient.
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

        public static bool IsGradientBrush(Brush b)
        {
            return b is BriveVik.Drawing.Drawing2D.LinearGradientBrush || b is RadialGradientBrush || b is BriveVik.Drawing.Drawing2D.PathGradientBrush;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush GetGradientBrush(params Color[] farben)
        {
            return GetGradientBrush(SelectedItem, new Rectangle(0, 0, 100, 100), farben);
        }

        private static Brush GetGradientBrush(object item, Rectangle rtBounds, params Color[] farben)
        {
            // A linear brush uses only the first two colors, while a radial brush receives the
            // whole array.
            if (farben == null || farben.Length < 2) throw new ArgumentException();

            // get the brush for the current setting
            if (item is float)
            {
                float zgAngle = (float)item;

                BriveVik.Drawing.Drawing2D.LinearGradientBrush brush = new BriveVik.Drawing.Drawing2D.LinearGradientBrush(rtBounds, farben[0], farben[1], zgAngle);

                return brush;
            }
            if (item is RadialGradientBrush.FlowDirections)
            {
                RadialGradientBrush.FlowDirections zgDirection = (RadialGradientBrush.FlowDirections)item;

                var br = new BriveVik.Drawing.SpecialBrushes.RadialGradientBrush(
                    (BriveVik.Drawing.RectangleF)rtBounds, farben,
                    BriveVik.Drawing.Drawing2D.WrapMode.Clamp, zgDirection);

                return br;
            }

            // standard linear brush
            return new BriveVik.Drawing.Drawing2D.LinearGradientBrush(rtBounds, farben[0], farben[1], 0);
        }


        public void SetGradientBrush(Brush value)
        {
            // Null or any brush outside the three gradient types throws.
            if (!IsGradientBrush(value)) throw new ArgumentException("Muss ein Gradient-Brush sein", "value");

            // the settings for the brush
            if (value is BriveVik.Drawing.Drawing2D.LinearGradientBrush)
            {
                // Math.Round rounds halves to even, so 22.5° gives 0 and 67.5° gives 90.
                float zgAngle = CommonBrush.GetLinearGradientBrushAngle((BriveVik.Drawing.Drawing2D.LinearGradientBrush)value);
                // Snaps to the nearest list item; 100° becomes 90. A result of 360, for example
                // from 350°, wraps to 0.
                zgAngle = (45 * (float)Math.Round(zgAngle / 45f)) % 360;
                this.SelectedItem = zgAngle;
            }
            // A PathGradientBrush passes the check but matches neither branch, so the selection
            // stays as it was.
            if (value is RadialGradientBrush)
            {
                RadialGradientBrush br = (RadialGradientBrush)value;
                // Matches an item only if the combo was built while EnableGradientBrushes was
                // true.
                this.SelectedItem = br.FlowDirection;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GradientCombo
            // 
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ItemHeight = 45;
            Size = new System.Drawing.Size(121, 51);

            this.DrawItem += GradientCombo_DrawItem;
            this.ResumeLayout(false);
        }

        private void GradientCombo_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0) return;

            var gfx = new BriveVik.Drawing.Winforms.WFGraphics(e.Graphics);

            Rectangle rtBounds = BriveVik.Drawing.Winforms.Extensions.FromGDI(e.Bounds);
            // The brush spans the row bounds, so the white-to-black gradient stretches across the
            // whole row.
            Brush br = GetGradientBrush(Items[e.Index], rtBounds, Drawing.Color.White, Drawing.Color.Black);

            // Inset by 2 pixels on each side: bounds (0, 0, 121, 45) give (2, 2, 117, 41).
            Rectangle rtClient = new Rectangle(rtBounds.Left + 2, rtBounds.Top + 2,
                                               rtBounds.Width - 4, rtBounds.Height - 4);
            gfx.FillRectangle(br, rtClient);
            gfx.DrawRectangle(Pens.Black, rtClient);

            return;
        }
    }
}
