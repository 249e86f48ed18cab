using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
    /// <summary>
    /// Drop-down list of line widths in points; each row shows a line of that width and its value.
    /// </summary>
    [ToolboxItem(false)]
    public class LineWidthList : DropDownListBase
    {
        private static readonly float[] s_lineWidths = { 0f, 0.25f, 0.5f, 0.75f, 1f, 1.5f, 2f, 3f, 4.5f, 6f, 8f, 10f, 12f };

        public LineWidthList()
            : this(s_lineWidths)
        {
        }

        protected LineWidthList(float[] values)
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 18;
            DrawItem += LineWidthList_DrawItem;

            Items.Clear();
            foreach (float f in values)
                Items.Add(f);
        }

        /// <summary>
        /// Shows the entry 0 as "Haarlinie" (thinnest line the output device can draw).
        /// </summary>
        [DefaultValue(false)]
        public bool Treat0AsHaarlinie { get; set; }

        protected virtual string GetText(float value)
        {
            if (value == 0f && Treat0AsHaarlinie)
                return "Haarlinie";
            return value.ToString("0.##", CultureInfo.CurrentCulture) + " pt";
        }

        /// <summary>
        /// Width in pixels of the sample line for a value in points.
        /// </summary>
        protected virtual float GetSampleWidth(System.Drawing.Graphics g, float value)
        {
            return Math.Max(1f, value * g.DpiY / 72f);
        }

        private void LineWidthList_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;

            DrawItemBackground(e);

            float value = (float)Items[e.Index];
            string text = GetText(value);
            int textWidth = e.Bounds.Width / 3;
            var textRect = new Rectangle(e.Bounds.Left + 2, e.Bounds.Top, textWidth, e.Bounds.Height);
            TextRenderer.DrawText(e.Graphics, text, Font, textRect, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);

            float width = Math.Min(GetSampleWidth(e.Graphics, value), e.Bounds.Height - 2);
            using (var pen = new Pen(e.ForeColor, width))
            {
                int y = e.Bounds.Top + e.Bounds.Height / 2;
                e.Graphics.DrawLine(pen, textRect.Right + 4, y, e.Bounds.Right - 4, y);
            }
        }
    }

    /// <summary>
    /// Drop-down list of point sizes (in points), shown like the line widths.
    /// </summary>
    [ToolboxItem(false)]
    public class PointSizeList : LineWidthList
    {
        private static readonly float[] s_pointSizes = { 1f, 2f, 3f, 4f, 5f, 6f, 8f, 10f, 12f, 14f, 16f, 20f, 24f };

        public PointSizeList()
            : base(s_pointSizes)
        {
        }
    }
}
