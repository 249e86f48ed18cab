/*
 * Holds rasterization settings for vector tiles: the output size and pixel format, the pen for
 * outlines and the brush for polygon fills. The parameterless constructor copies the static
 * defaults at the moment of construction, so changing a default affects only args created
 * afterwards.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.ImageFormats
{
    public class PBFImageReaderArgs
    {
        public static Pen DefaultPen = Pens.Blue;

        /// <summary>
        /// Light cyan at alpha 128 of 255, about half transparent, so lower polygons still show
        /// through.
        /// </summary>
        public static Brush DefaultBrush = new SolidBrush(Color.FromArgb(128, Color.LightCyan));

        public static Size DefaultOutputSize = new Size(256, 256);

        public static PixelFormat DefaultOutputFormat = PixelFormat.Format32bppArgb;

        /// <summary>
        /// Either may be null; the renderer then skips outlines or fills respectively.
        /// </summary>
        public Pen Pen { get; set; }
        public Brush Brush { get; set; }

        public Size OutputSize { get; set; }
        public PixelFormat OutputFormat { get; set; }

        public PBFImageReaderArgs()
            : this(DefaultOutputSize, DefaultOutputFormat, DefaultPen, DefaultBrush)
        {

        }

        public PBFImageReaderArgs(Size outputSize, PixelFormat outputFormat, Pen pen, Brush brush)
        {
            Pen = pen;
            Brush = brush;
            OutputSize = outputSize;
            OutputFormat = outputFormat;
        }
    }
}
