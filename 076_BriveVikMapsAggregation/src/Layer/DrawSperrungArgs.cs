/*
 * Extends DrawArgs with a selection of Sperrung parts to draw, plus brushes, a pen and a predicate
 * that drawing code can read.
 */
using BriveVik.Drawing;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using System;

namespace BriveVik.Maps.Aggregation.Layer
{
    public class DrawSperrungArgs : DrawArgs
    {

        public DrawSperrungArgs(IGraphics graphics, IStylingContext displayContext) : base(graphics, displayContext)
        {
            // Starts with All selected, so callers narrow DrawParts to skip parts.
            this.DrawParts = DrawSperrungParts.All;
        }

        public DrawSperrungParts DrawParts { get; set; }

        public bool DoDrawPart(DrawSperrungParts p)
        {
            // True when p shares any bit with DrawParts, so a combined p passes if one of its
            // parts is selected; a zero p always gives false.
            return ((p & this.DrawParts) != 0);
        }

        public Brush UniformSperrungBrush { get; set; }

        public Brush ZusatzSperrungBrush { get; set; }

        public Pen ZusatzSperrungPen { get; set; }

        public Predicate<object> HasZusatzSperrung { get; set; }

    }
}
