using System.Drawing;

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Drawing options for geometries of a layer.
    /// </summary>
    public class DrawingOptions
    {
        /// <summary>
        /// Construct object defining geometry-drawing behavior.
        /// </summary>
        /// <param name="pdc">Device context to draw on.</param>
        /// <param name="gdiFloatSupp">Interop class for using correct coordinate format in GDI calls</param>
        /// <param name="brush">GDI brush</param>
        /// <param name="pen">GDI Pen</param>
        /// <param name="envelope">In terms of measurement/coordinate system of drawing. X increases right, Y increases up. The drawing origo rectangle or PointF.Empty of GDI coordinates has its origo in the top left corner, X increases right, Y increases down.</param>
        /// <param name="logicalPixel">Logical pixel in measurement/coordinate system of drawing, typically 1.0f</param>
        public unsafe DrawingOptions(CDC* pdc, GDIFloatCoordinatesSupport gdiFloatSupp, System.Drawing.Brush brush, System.Drawing.Pen pen, System.Drawing.RectangleF envelope, float logicalPixel)
        {
            this.grfx = null;
            this.pdc = pdc;
            this.gdiFloatSupp = gdiFloatSupp;
            this.brush = brush;
            this.pen = pen;
            this.envelope = envelope;
            this.logicalPixel = logicalPixel;
            // Pen width is only meaningful for Direct2D drawing, so the GDI paths leave it at zero
            // and rely on the GDI pen's own width.
            penwidth = 0.0f;
            this.prtD2D = (ID2D1DCRenderTarget*)(0);
            this.ppenD2D = (ID2D1Brush*)(0);
            this.pbrD2D = (ID2D1Brush*)(0);
            this.pstrokeD2D = (ID2D1StrokeStyle*)(0);
            pShpFile = null;
            // Every constructor starts with no cached Direct2D geometry; it is never filled in
            // here.
            m_pD2DGeo = (ID2D1Geometry*)(0);
        }

        /// <summary>
        /// Construct object defining geometry-drawing behavior.
        /// </summary>
        /// <param name="rt">Direct2D render target</param>
        /// <param name="pdc">Device context to draw on.</param>
        /// <param name="shpFile">Shape file being drawn</param>
        /// <param name="brush">Direct2D brush used for filling</param>
        /// <param name="pen">Direct2D brush used for outlines</param>
        /// <param name="pstroke">Direct2D stroke style</param>
        /// <param name="envelope">In terms of measurement/coordinate system of drawing. X increases right, Y increases up. The drawing origo of GDI coordinates has its origo in the top left corner, X increases right, Y increases down.</param>
        /// <param name="logicalPixel">Logical pixel in measurement/coordinate system of drawing, typically 1.0f</param>
        /// <param name="pw">Generalized pen width</param>
        public unsafe DrawingOptions(ID2D1DCRenderTarget* rt, CDC* pdc, Layer shpFile, ID2D1Brush* brush, ID2D1Brush* pen, ID2D1StrokeStyle* pstroke, System.Drawing.RectangleF envelope, float logicalPixel, float pw)
        {
            grfx = null;
            this.pdc = pdc;
            // Direct2D drawing needs no GDI coordinate conversion, brush or pen, so these stay
            // null and only the D2D pointers below carry the styling.
            this.gdiFloatSupp = null;
            this.brush = null;
            this.pen = null;
            this.envelope = envelope;
            this.logicalPixel = logicalPixel;
            penwidth = pw;
            prtD2D = rt;
            this.pbrD2D = brush;
            this.ppenD2D = pen;
            this.pstrokeD2D = pstroke;
            this.pShpFile = shpFile;
            m_pD2DGeo = (ID2D1Geometry*)(0);
        }

        /// <summary>
        /// Construct object defining geometry-drawing behavior.
        /// </summary>
        /// <param name="grfx">System.Drawing.Graphics</param>
        /// <param name="brush">GDI brush</param>
        /// <param name="pen">GDI Pen</param>
        /// <param name="envelope">In terms of measurement/coordinate system of drawing. X increases right, Y increases up. The drawing origo rectangle or PointF.Empty of GDI coordinates has its origo in the top left corner, X increases right, Y increases down.</param>
        /// <param name="logicalPixel">Logical pixel in measurement/coordinate system of drawing, typically 1.0f</param>
        public unsafe DrawingOptions(System.Drawing.Graphics grfx, System.Drawing.Brush brush, System.Drawing.Pen pen, System.Drawing.RectangleF envelope, float logicalPixel)
        {
            this.grfx = grfx;
            // With no device context and no render target, UseGDI and UseD2D are both false, which
            // marks drawing through the Graphics object.
            pdc = null;
            this.gdiFloatSupp = null;
            this.brush = brush;
            this.pen = pen;
            this.envelope = envelope;
            this.logicalPixel = logicalPixel;
            penwidth = 0.0f;
            this.prtD2D = (ID2D1DCRenderTarget*)(0);
            this.ppenD2D = (ID2D1Brush*)(0);
            this.pbrD2D = (ID2D1Brush*)(0);
            this.pstrokeD2D = (ID2D1StrokeStyle*)(0);
            pShpFile = null;
            m_pD2DGeo = (ID2D1Geometry*)(0);
        }

        /// <summary>
        /// Check if device-context-based GDI painting should be used.
        /// </summary>
        public unsafe bool UseGDI
        {
            get
            {
                // A D2D render target takes precedence: when both a device context and a render
                // target are set, this is false and UseD2D is true, so the two never both report
                // true.
                return pdc != null && prtD2D == null;
            }
        }

        /// <summary>
        /// Check if Direct2D painting should be used.
        /// </summary>
        public unsafe bool UseD2D
        {
            get
            {
                // Only the Direct2D constructor can set a non-null render target; it also keeps
                // pdc, so the device context stays available next to the render target.
                return prtD2D != (ID2D1DCRenderTarget*)(0);
            }
        }

        /// <summary>
        /// Calculate pixel width on the fly.
        /// </summary>
        public float PixelWidth
        {
            get
            {
                // Divides in double and narrows back to float. Example: an extent 800 units wide
                // with a logical pixel of 2.0 gives 400 pixels. A logicalPixel of zero yields
                // infinity or NaN, not an exception.
                return (float)(envelope.Width / (double)logicalPixel);
            }
        }

        /// <summary>
        /// Calcuate pixel height on the fly.
        /// </summary>
        public float PixelHeight
        {
            get
            {
                // Same rule as PixelWidth, applied to the extent height; a negative height gives a
                // negative pixel count.
                return (float)(envelope.Height / (double)logicalPixel);
            }
        }

#region fields
        /// <summary>
        /// Unmanaged pointers are only stored, not owned: nothing here releases them, so the caller
        /// must keep them alive while these options are in use.
        /// </summary>
        unsafe public CDC* pdc;
        public GDIFloatCoordinatesSupport gdiFloatSupp;
        public System.Drawing.Graphics grfx;
        public System.Drawing.Brush brush;
        public System.Drawing.Pen pen;
        /// <summary>
        /// Extent is in drawing coordinates with Y increasing upward, unlike GDI's downward Y.
        /// </summary>
        public RectangleF envelope;
        public float logicalPixel;

        public float penwidth;
        unsafe public ID2D1DCRenderTarget* prtD2D;
        unsafe public ID2D1Brush* pbrD2D;
        unsafe public ID2D1Brush* ppenD2D;
        unsafe public ID2D1StrokeStyle* pstrokeD2D;
        unsafe public ID2D1Geometry* m_pD2DGeo;
        public Layer pShpFile;
#endregion
    }
}
