using System.Collections.Generic;
using BriveVik.Common.Graphics.TransparentImage.Internal;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.Graphics.TransparentImage
{
    /// <summary>
    /// Arguments for drawing the underlying image of a <see cref="TransparentImage"/>
    /// </summary>
    public class TransparentImageDrawArgs
    {
          /// <summary>
        /// Vorbelegung von outputsMidPoint auf null+AdaptOutputRatio=rel., g und aOutPutSize sind optional (null bzw. szEmpty), w und h aber durchaus relevant, wenn g != null
        /// </summary>
        public TransparentImageDrawArgs(IGraphics g, SizeF outputSize, IEnumerable<PointF> outputMidpoints, Color color)
        {
            // Graphics may be null. Drawing then returns an empty rectangle without drawing.
            Graphics = g;
            OutputSize = outputSize;
            OutputMidpoints = outputMidpoints;
            Color = color;
            // The default is to keep the image's aspect ratio, so OutputSize acts as a bounding
            // box.
            AdaptOutputRatio = true;
        }

        /// <summary>
        /// Vorbelegung von outputsMidPoint auf outputMidPoint
        /// </summary>
        public TransparentImageDrawArgs(IGraphics g, SizeF outputSize, PointF outputMidpoint, Color color)
            : this(g, outputSize, new PointF[] { outputMidpoint }, color)
        {
        }

        /// <summary>
        /// Vorbelegung von outputsMidPoint auf outputMidPoint, AdaptOutputRatio wie angegeben
        /// </summary>
        public TransparentImageDrawArgs(IGraphics g, SizeF outputSize, PointF outputMidpoint, Color color, bool adaptOutputRatio)
            : this(g, outputSize, outputMidpoint, color)
        {
            AdaptOutputRatio = adaptOutputRatio;
        }

        /// <summary>
        /// graphics to paint to, optional (in thah coce, the only reason why this can be null is painting the toolbox images)
        /// </summary>
        public IGraphics Graphics { get; set; }

        /// <summary>
        /// the size to use as output size
        /// </summary>
        public SizeF OutputSize { get; set; }

        /// <summary>
        /// midpoints: the PointF values to use the middlepoint of a draw rectangle size w*by*w/ration to draw a transparent image
        /// </summary>
        public IEnumerable<PointF> OutputMidpoints { get; set; }

        /// <summary>
        /// the intern color of a transparent image
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// set to false if outputsize.width and outputsize.height shall be independently interpretated
        /// </summary>
        public bool AdaptOutputRatio { get; set; }

        /// <summary>
        /// if non-null, set the line to the given style
        /// </summary>
        public Pen LineStyle { get; set; }

        /// <summary>
        /// if replacement of not metfiles (*colorized* bitmaps) is done, replace output * and paint the replacement image
        /// </summary>
        public bool ShouldConvertToBitmaps { get; set; }

        /// <summary>
        /// required to control rules to conversion of bitmaps into cached bitmaps - can be null
        /// </summary>
        public BitmapReplacementCache BitmapReplacementCache { get; set; }

        /// <summary>
        /// Does nothing without graphics. Otherwise conversion to cached bitmaps is switched on
        /// only for GDI+ output.
        /// </summary>
        public void AutoCalcShouldConvertToBitmaps()
        {
            if (Graphics == null)
            {
                return;
            }
            GraphicsTechnology tech = Graphics.GetTechnology();
            ShouldConvertToBitmaps = (tech == GraphicsTechnology.dotNetGDIPlus);
        }
    }
}
