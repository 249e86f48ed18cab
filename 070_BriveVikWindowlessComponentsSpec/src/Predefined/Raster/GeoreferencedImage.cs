using System;
using System.ComponentModel;

using BriveVik.Drawing;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal;
using ImageAttributes = BriveVik.Drawing.Imaging.ImageAttributes;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    /// <summary>
    /// Ebene mit einem einzelnen georeferenzierten Bild (z.B. GeoTIFF): das Bild und seine Ausdehnung
    /// im eigenen Koordinatensystem liefern die abgeleiteten Klassen; gezeichnet wird es in die
    /// Projektion der Karte.
    /// </summary>
    public abstract class GeoreferencedImage : RasterLayer
    {
        /// <summary>Längste Seite der Bitmap, die aus dem Bild für die Ausgabe erzeugt wird.</summary>
        private const int MaxOutputBitmapSize = 4096;

        private ISmartImage m_image;
        private IBitmap m_outputBitmap;

        /// <summary>Das Bild ließ sich nicht laden.</summary>
        protected bool m_bImageNotFound;

        protected GeoreferencedImage()
        {
        }

        /// <summary>
        /// Das Bild; beim Setzen wird die zwischengespeicherte Ausgabebitmap verworfen.
        /// </summary>
        [Browsable(false)]
        public ISmartImage Image
        {
            get { return m_image; }
            set
            {
                if (ReferenceEquals(m_image, value))
                    return;
                m_image = value;
                ReleaseOutputBitmap();
                Invalidate();
            }
        }

        /// <summary>Hinweistext der Demoversion, über dem Bild ausgegeben.</summary>
        [Browsable(false)]
        public string DemoString { get; set; }

        /// <summary>Ausdehnung des Bildes in seinem eigenen Koordinatensystem.</summary>
        protected abstract IGeoBounds ImageOriginalProjBounds { get; }

        /// <summary>Koordinatensystem des Bildes.</summary>
        protected abstract SpatialReference ImageSpatialReference { get; }

        /// <summary>Bildattribute für die Ausgabe; ohne eigene die der Rasterebene.</summary>
        protected virtual ImageAttributes GetImageAttributes()
        {
            return CreateImageAttributes();
        }

        /// <summary>Ob das Bild transparente Bereiche hat (dann wird es über den Hintergrund gezeichnet).</summary>
        protected virtual bool GetImageHasTransparency()
        {
            return false;
        }

        /// <summary>
        /// Setzt die Lage der Ebene auf die Ausdehnung des Bildes in Kartenkoordinaten.
        /// </summary>
        protected void UpdateLocation()
        {
            RectangleF rt = GetImageMapBounds();
            if (!rt.IsEmpty)
                this.Location = new Drawing.Drawing2D.ParallelogramF(rt);
        }

        /// <summary>
        /// Die Lage folgt dem Bild auch, wenn die Ebene erst nach dem Laden in eine Karte kommt
        /// (ohne Karte gibt es keine Projektion, in die das Bild umgerechnet wird).
        /// </summary>
        protected override bool OnPerformLayout()
        {
            bool anyChange = base.OnPerformLayout();
            SuspendChangedEvent();
            try
            {
                Drawing.Drawing2D.ParallelogramF par = this.Location?.CloneTyped();
                UpdateLocation();
                anyChange |= par == null || !par.Equals(this.Location);
            }
            finally
            {
                ResumeChangedEvent();
            }
            return anyChange;
        }

        private RectangleF GetImageMapBounds()
        {
            IGeoBounds bounds = this.ImageOriginalProjBounds;
            SpatialReference mapSystem = this.ProjectionSettings;
            if (m_image == null || bounds == null || SpatialReference.IsNullOrEmpty(mapSystem))
                return RectangleF.Empty;
            // In die Kartenkoordinaten (ProjectionObject rechnet umgekehrt von der Karte nach Länge/Breite).
            return bounds.ToRectangle(mapSystem);
        }

        protected override IGeoBounds CalcCoveredArea(PaintArgs e)
        {
            return this.ImageOriginalProjBounds;
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            base.internalDrawContent(e);

            IGeoBounds bounds = this.ImageOriginalProjBounds;
            SpatialReference imageSystem = this.ImageSpatialReference;
            GeographicArea area = this.GeographicArea;
            if (m_image == null || bounds == null || imageSystem == null || area == null)
                return;

            IBitmap bmp = GetOutputBitmap(e.Graphics.DrawingFactory);
            if (bmp == null)
                return;

            // Nach Norden zeigt die größere y-Koordinate: die obere Bildkante liegt bei Bottom.
            RectangleF rt = bounds.ToRectangle(imageSystem);
            BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners ic = new BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners();
            ic.NorthWest = new PointF(rt.Left, rt.Bottom);
            ic.NorthEast = new PointF(rt.Right, rt.Bottom);
            ic.SouthWest = new PointF(rt.Left, rt.Top);
            ic.SouthEast = new PointF(rt.Right, rt.Top);

            ImageAttributes attr = GetImageAttributes();
            try
            {
                DrawReferencedImageModes mode = this.GetDrawReferencedImageMode();
                DrawReferencedImageArgs args = new DrawReferencedImageArgs();
                args.Graphics = e.Graphics;
                args.Image = bmp;
                args.ImageCorners = new GeoImageCorners(ic, imageSystem);
                args.OutputSystem = area.ProjectionSettings;
                args.ImageAttributes = attr;
                args.Quality = e.DrawAction == DrawAction.DrawNormal ? Quality.Low : Quality.High;
                args.Use4PunktReferenzierung = mode == DrawReferencedImageModes.FourPointWarp;
                args.ImageHasTransparency = mode == DrawReferencedImageModes.DrawOver || attr != null || GetImageHasTransparency();
                args.AllowSplitting = true;
                new ReferencedImageRenderer { BlowUpOutput = BlowUpOutput }.DrawReferencedImage(args);
            }
            finally
            {
                if (attr != null)
                    attr.Dispose();
            }
        }

        /// <summary>
        /// Das Bild als Bitmap, höchstens <see cref="MaxOutputBitmapSize"/> Pixel an der längsten Seite;
        /// bleibt bis zum nächsten Bildwechsel erhalten.
        /// </summary>
        private IBitmap GetOutputBitmap(IDrawingFactory fact)
        {
            if (m_outputBitmap != null)
                return m_outputBitmap;
            Size size = m_image.Size;
            if (size.Width <= 0 || size.Height <= 0 || fact == null)
                return null;
            float scale = Math.Min(1f, (float)MaxOutputBitmapSize / Math.Max(size.Width, size.Height));
            Size dest = new Size(Math.Max(1, (int)(size.Width * scale)), Math.Max(1, (int)(size.Height * scale)));
            m_outputBitmap = m_image.GetBitmap(dest, new Rectangle(Point.Empty, size), fact);
            return m_outputBitmap;
        }

        private void ReleaseOutputBitmap()
        {
            if (m_outputBitmap != null)
            {
                m_outputBitmap.Dispose();
                m_outputBitmap = null;
            }
        }

        public override void Dispose()
        {
            ReleaseOutputBitmap();
            base.Dispose();
        }
    }
}
