/*
 * Plain parameter holders for drawing routines: GenericDrawingOptions carries a native graphics
 * pointer, GdipDrawingOptions a managed IGraphics with brush and pen, and LtDrawingOptions
 * graphics, fill, stroke and a geometry transform. The first two also give the envelope's size in
 * pixels. Their Dispose methods release nothing.
 */
using System;
using System.Runtime.InteropServices;
using BriveVik.Drawing;

namespace BriveVik.OGRWrapper
{
    public class GenericDrawingOptions : IDisposable
    {
        /// <summary>
        /// Raw native pointer stored as given; this class never checks it for null and never frees
        /// it.
        /// </summary>
        public unsafe LtNativeGraphics.IGraphics* pGraphics;

        public bool visiblePen;
        public bool visibleBrush;

        public RectangleF envelope;
        public float logicalPixel;

        public float penwidth;

        public Layer pShpFile;

        public bool bShouldUseAlternatePath;

		
        /// <summary>
        /// The bool order here is brush then pen, unlike GdipDrawingOptions, where each flag
        /// follows its brush or pen; U1 marshals each bool as a single byte. penwidth, pShpFile and
        /// bShouldUseAlternatePath start at 0, null and false and are set after construction when
        /// needed.
        /// </summary>
        public unsafe GenericDrawingOptions(LtNativeGraphics.IGraphics* pGraphics, [MarshalAs(UnmanagedType.U1)] bool visibleBrush, [MarshalAs(UnmanagedType.U1)] bool visiblePen, RectangleF envelope, float logicalPixel)
        {
            this.pGraphics = pGraphics;

            this.visibleBrush = visibleBrush;
            this.visiblePen = visiblePen;

            this.envelope = envelope;
            this.logicalPixel = logicalPixel;

            this.penwidth = 0;
            this.pShpFile = null;
            this.bShouldUseAlternatePath = false;
        }

        public float PixelWidth
        {
            get
            {
                double nWidth = this.envelope.Width;
                // Envelope width divided by the size of one logical pixel, e.g. 200 / 0.5 = 400
                // pixels; with logicalPixel 0 the double division yields Infinity, or NaN for a
                // zero width, rather than throwing.
                return (float)(nWidth / this.logicalPixel);
            }
        }

        public float PixelHeight
        {
            get
            {
                double nHeight = this.envelope.Height;
                return (float)(nHeight / this.logicalPixel);
            }
        }

        /// <summary>
        /// Empty, so Dispose frees neither the graphics pointer nor anything else; a derived class
        /// can override it.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public class GdipDrawingOptions : IDisposable
    {
        public IGraphics grfx;

        public Brush brush;
        public Pen pen;

        public bool visiblePen;
        public bool visibleBrush;

        public RectangleF envelope;
        public float logicalPixel;

        public float penwidth;

        public Layer pShpFile;

        /// <summary>
        /// Starts false, like penwidth at 0 and pShpFile at null; the constructor leaves these for
        /// the caller to set.
        /// </summary>
        public bool usesInsetPen;

        public GdipDrawingOptions(IGraphics grfx, Brush brush, [MarshalAs(UnmanagedType.U1)] bool visibleBrush, Pen pen, [MarshalAs(UnmanagedType.U1)] bool visiblePen, RectangleF envelope, float logicalPixel)
        {
            this.grfx = grfx;
            this.visibleBrush = visibleBrush;
            this.brush = brush;

            this.visiblePen = visiblePen;
            this.pen = pen;

            this.envelope = envelope;
            this.logicalPixel = logicalPixel;

            this.penwidth = 0;
            this.pShpFile = null;
            this.usesInsetPen = false;
        }

        public float PixelWidth
        {
            get
            {
                double nWidth = this.envelope.Width;
                return (float)(nWidth / this.logicalPixel);
            }
        }

        public float PixelHeight
        {
            get
            {
                double nHeight = this.envelope.Height;
                return (float)(nHeight / this.logicalPixel);
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }


        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


    public class LtDrawingOptions
    {
        public IGraphics Graphics;
        public Brush Fill;
        public Pen Stroke;

        public BriveVik.Drawing.Drawing2D.Matrix TransformGeometry;

        /// <summary>
        /// Stores its arguments as given, without null checks.
        /// </summary>
        public LtDrawingOptions(IGraphics graphics, Brush fill, Pen stroke, BriveVik.Drawing.Drawing2D.Matrix transformGeometry)
		{
			this.Graphics = graphics;
			this.Fill = fill;
			this.Stroke = stroke;
			this.TransformGeometry = transformGeometry;
		}
	}
}
