/*
 * Holds a hatch style and two colours fixed at construction; the properties, Clone and ToString
 * only read these three readonly fields.
 */
using System;

namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Brush with a hatch pattern; mirrors System.Drawing.Drawing2D.HatchBrush.
    /// </summary>
    public sealed class HatchBrush : Brush
    {
        private readonly HatchStyle hatchStyle;
        private readonly Color foreColor;
        private readonly Color backColor;

        /// <summary>
        /// The background is black, as in GDI+.
        /// </summary>
        public HatchBrush(HatchStyle hatchstyle, Color foreColor)
            : this(hatchstyle, foreColor, Color.FromArgb(unchecked((int)0xff000000)))
        {
        }

        public HatchBrush(HatchStyle hatchstyle, Color foreColor, Color backColor)
        {
            hatchStyle = hatchstyle;
            this.foreColor = foreColor;
            this.backColor = backColor;
        }

        public HatchStyle HatchStyle
        {
            get { return hatchStyle; }
        }

        public Color ForegroundColor
        {
            get { return foreColor; }
        }

        public Color BackgroundColor
        {
            get { return backColor; }
        }

        /// <summary>
        /// The copy is built from the same three readonly fields, so a later change to either
        /// brush's hatch settings is impossible.
        /// </summary>
        public override object Clone()
        {
            return new HatchBrush(hatchStyle, foreColor, backColor);
        }

        public override string ToString()
        {
            // The brackets hold the runtime type name, then the style, foreground and background,
            // in that order.
            return string.Format("[{0}: {1}, {2}, {3}]", GetType().Name, hatchStyle, foreColor, backColor);
        }
    }
}
