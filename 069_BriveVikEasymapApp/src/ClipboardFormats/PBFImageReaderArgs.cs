/*
 * Holds the output size, pixel format, pen and brush that PBFImageHandler.ConvertToImage uses to
 * rasterise a vector tile. It also holds static defaults: 256 by 256 pixels, 32-bit ARGB, a blue
 * pen and a half-transparent light cyan brush.
 */
using System.Drawing.Imaging;
using BriveVik.Drawing;
using Size = System.Drawing.Size;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    public class PBFImageReaderArgs
    {
        public PBFImageReaderArgs(Size outputSize, PixelFormat outputFormat, Pen pen, Brush brush)
        {
            Pen = pen;
            Brush = brush;
            OutputSize = outputSize;
            OutputFormat = outputFormat;
        }

        /// <summary>
        /// Leaves all four properties at their type defaults.
        /// </summary>
        public PBFImageReaderArgs()
        {
        }

        public Pen Pen { get; set; }
        public Brush Brush { get; set; }
        public Size OutputSize { get; set; }
        public PixelFormat OutputFormat { get; set; }

        public static Pen DefaultPen = Pens.Blue;
        public static Brush DefaultBrush = new SolidBrush(Color.FromArgb(128, Color.LightCyan));
        public static Size DefaultOutputSize = new Size(256, 256);
        public static PixelFormat DefaultOutputFormat = PixelFormat.Format32bppArgb;
    }
}
