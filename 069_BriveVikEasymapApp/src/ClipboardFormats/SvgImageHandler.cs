/*
 * Loads SVG images from a file or a stream and converts them into an EMF+ metafile. The stream
 * probe only looks at the first four characters. FromSvgDocument picks the metafile frame from the
 * SVG's width and height, else from its view box, else from its drawn bounds, and then widens that
 * frame by a margin.
 */
using BriveVik.Drawing.Winforms;
using static BriveVik.WinApi.Win32;
using Svg;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace BriveVik.Easymap.App.ClipboardFormats
{
    class SvgImageHandler : IWFImageHandler
    {
        public bool CanHandleFile(string filename)
        {
            if (string.Equals(Path.GetExtension(filename), ".svg", StringComparison.InvariantCultureIgnoreCase))
                return true;
            return false;
        }

        public bool CanHandleStream(Stream stream)
        {
            if (!stream.CanSeek || !stream.CanRead)
                return false;

            long start = stream.Position;
            try
            {
                // The reader is left undisposed because disposing a StreamReader closes the
                // underlying stream; it also buffers ahead, which the finally block undoes by
                // resetting Position.
                var reader = new StreamReader(stream, true);
                char[] buffer = new char[4];
                if (reader.Read(buffer, 0, 4) == 4)
                {
                    string bs = new string(buffer);
                    // An XML declaration prefix is accepted too, so any XML file passes this
                    // probe, not only SVG.
                    if (string.Equals(bs, "<svg", StringComparison.InvariantCultureIgnoreCase) ||
                        string.Equals(bs, "<?xm", StringComparison.InvariantCultureIgnoreCase))
                        return true;
                }
                return false;
            }
            finally
            {
                stream.Position = start;
            }
        }

        public Image FromFile(string filename)
        {
            SvgDocument svgDoc = SvgDocument.Open(filename);
            return FromSvgDocument(svgDoc);
        }

        public Image FromStream(Stream stream)
        {
            SvgDocument svgDoc = SvgDocument.Open<SvgDocument>(stream);
            return FromSvgDocument(svgDoc);
        }

        private Image FromSvgDocument(SvgDocument svgDoc)
        {
            // The desktop window's device context serves as the reference device for the metafile
            // and is released in finally once the metafile exists.
            using (Graphics g = Graphics.FromHwnd(User32.GetDesktopWindow()))
            {
                IntPtr hdc = g.GetHdc();
                try
                {
                    var viewBox = svgDoc.ViewBox;
                    bool viewBoxExists = viewBox != SvgViewBox.Empty && viewBox.Width > 0 && viewBox.Height > 0;
                    float w = svgDoc.Width.Value;
                    float h = svgDoc.Height.Value;
                    bool svgExists = w > 0 && h > 0;
                    RectangleF rect;
                    if (svgExists)
                        rect = new RectangleF(0, 0, w, h);
                    else if (viewBoxExists)
                        rect = new RectangleF(viewBox.MinX, viewBox.MinY, viewBox.Width, viewBox.Height);
                    else
                        rect = svgDoc.Bounds;

                    // Inflate adds 10% on every side: a 100 by 50 frame at (0,0) becomes one at
                    // (-10,-5) with a size of 120 by 60.
                    rect.Inflate(rect.Width*0.1f, rect.Height*0.1f); // wir wollen uns wie PowerPoint verhalten, das uns auch mit einem kleinen Rand versieht.
                    Metafile metafile = new Metafile(hdc, rect, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);

                    using (Graphics metaGraphics = Graphics.FromImage(metafile))
                    {
                        svgDoc.Draw(metaGraphics);
                    }

                    return metafile;
                }
                finally
                {
                    g.ReleaseHdc(hdc);
                }
            }
        }
    }
}
