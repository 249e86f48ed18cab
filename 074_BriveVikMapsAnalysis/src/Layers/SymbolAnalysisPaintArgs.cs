/*
 * Point paint arguments extended with state for drawing symbols: a bitmap replacement cache, a
 * flag for whether to use it, and a TickCountDrawCore value. The constructor hands all its
 * arguments to the base and then sets the bitmap-graphics flag.
 */
using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Maps.Analysis.Layers
{
    internal class SymbolAnalysisPaintArgs : PointAnalysisPaintArgs
    {
        public SymbolAnalysisPaintArgs(int objectIndex, IGraphics g, bool isBitmapGraphics, PointF midpoint, DrawObjectAspects drawAspects, Matrix transformToLayer)
            : base(objectIndex, g, isBitmapGraphics, midpoint, drawAspects, transformToLayer)
        {
            SetIsBitmapGraphics(isBitmapGraphics);
        }

        public BitmapReplacementCache BitmapReplacementCache { get; set; }

        public int TickCountDrawCore { get; set; }

        public bool UseBitmapReplacementCache { get; set; }
    }
}
