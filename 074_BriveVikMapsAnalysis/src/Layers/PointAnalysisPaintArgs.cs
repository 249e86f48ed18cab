/*
 * Paint arguments for one point object of an analysis: its index, midpoint, draw aspects and an
 * optional transform into layer coordinates. All constructors chain to the first one, which stores
 * these values. One variant additionally sets the bitmap-graphics flag, and another passes null
 * graphics.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Analysis.Layers
{
    public class PointAnalysisPaintArgs : AnalysisPaintArgs
    {
        public PointAnalysisPaintArgs(int objectIndex, IGraphics g, PointF midpoint, DrawObjectAspects drawAspects, Matrix transformToLayer)
            :base(g)
        {
            ObjectIndex = objectIndex;
            Midpoint = midpoint;
            TransformToLayer = transformToLayer;
            DrawAspects = drawAspects;
        }

        public PointAnalysisPaintArgs(int objectIndex, IGraphics g, bool isBitmapGraphics, PointF midpoint, DrawObjectAspects drawAspects, Matrix transformToLayer)
            : this(objectIndex, g, midpoint, drawAspects, transformToLayer)
        {
            SetIsBitmapGraphics(isBitmapGraphics);
        }

        public PointAnalysisPaintArgs(int objectIndex, PointF midpoint, DrawObjectAspects drawAspects, Matrix transformToLayer)
            : this(objectIndex, null, midpoint, drawAspects, transformToLayer)
        {
        }

        /// <summary>
        /// Setters are internal, so code outside this assembly can only read these values.
        /// </summary>
        public int ObjectIndex { get; internal set; }

        public PointF Midpoint { get; internal set; }

        public DrawObjectAspects DrawAspects { get; internal set; }

        public Matrix TransformToLayer { get; internal set; }

        /// <summary>
        /// The midpoint is mapped through TransformToLayer. Without a transform it is taken as
        /// already being in layer coordinates and returned unchanged.
        /// </summary>
        public PointF CoordinateMidpoint
        {
            get
            {
                if (TransformToLayer == null)
                    return this.Midpoint;

                return this.Midpoint.TransformPoint(TransformToLayer);
            }
        }
    }
}
