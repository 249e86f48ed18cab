/*
 * Draws georeferenced raster images from an image provider into the map. On each paint the layer
 * works out its covered area in WGS84 and hands it to the provider. It then draws every image the
 * provider yields, plus those passed back during EndDrawImages, through one shared
 * ReferencedImageRenderer. Image corners are reprojected from the provider's system into the map's
 * output system. The colour key, opacity, brightness, contrast and saturation become one set of
 * image attributes per paint, which is disposed when drawing ends. These settings round-trip
 * through XML attributes; their setters raise change events and invalidate the layer.
 */
using System;
using System.ComponentModel;
using System.Xml;

using BriveVik.Common.PropertyGrid;
using BriveVik.Common.TypeConverter;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.OgcApi.Tiles;
using BriveVik.Projection;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.Internal;
using ImageCorners = BriveVik.WindowlessComponents.Special.Predefined.Raster.ImageCorners;
using ImageAttributes = BriveVik.Drawing.Imaging.ImageAttributes;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster
{
    /// <summary>
    /// Ebene, die georeferenzierte Rasterbilder eines <see cref="IGeographicRasterImageProvider"/> in den
    /// Kartenausschnitt zeichnet. Die Bildecken liefert der Provider in Länge/Breite WGS84 (so wie es die
    /// PTV-Provider aus ihren Mercator-Bounds berechnen); sie werden in das Koordinatensystem der Karte
    /// umgerechnet und in deren Transformation gezeichnet.
    /// </summary>
    public class RasterLayer : GeographicAreaDependentObject, ICustomZOrderBlock
    {
        /// <summary>
        /// ZOrder-Block der Ebene; ohne eigene Angabe der Block von Komponenten, die keinen nennen.
        /// </summary>
        protected virtual int InternalGetZOrderBlock()
        {
            return ZOrderHelper.DefaultZOrderBlock;
        }

        /// <summary>
        /// Explicit interface implementation: callers reach the block through ICustomZOrderBlock,
        /// and derived classes change it by overriding InternalGetZOrderBlock.
        /// </summary>
        int ICustomZOrderBlock.GetZOrderBlock()
        {
            return this.InternalGetZOrderBlock();
        }

        /// <summary>
        /// Art, wie ein referenziertes Bild auf seine Eckpunkte abgebildet wird.
        /// </summary>
        public enum DrawReferencedImageModes
        {
            /// <summary>Affin über drei Punkte (bei großem Fehler in Teilbilder zerlegt).</summary>
            ThreePointAffine,
            /// <summary>Verzerrt über alle vier Eckpunkte.</summary>
            FourPointWarp,
            /// <summary>Affin, die Bilder werden übereinander gezeichnet (ohne Ausschluss bereits gezeichneter Flächen).</summary>
            DrawOver,
            /// <summary>Das Bild wird in seine Eckpunkte eingepasst (affin, wie <see cref="ThreePointAffine"/>).</summary>
            Fit
        }

        /// <summary>
        /// Display texts exist only for ThreePointAffine and FourPointWarp; DrawOver and Fit have
        /// no entry in this list.
        /// </summary>
        public class DrawReferencedImageModeConverter : KlartextTypeConverter
        {
            public DrawReferencedImageModeConverter()
                : base(new object[] { DrawReferencedImageModes.ThreePointAffine, DrawReferencedImageModes.FourPointWarp },
                    new string[] { Properties.Resources.DrawReferencedImageModes_ThreePointAffine, Properties.Resources.DrawReferencedImageModes_FourPointWarp })
            { }
        }

        /// <summary>
        /// Klartext der automatischen Zoomverschiebung der Kacheln: -1 größere, 0 normale, 1 kleinere Kacheln.
        /// </summary>
        public class ZoomShiftConverter : KlartextTypeConverter
        {
            public ZoomShiftConverter()
                : base(new object[] { -1, 0, 1 },
                    new string[] { Raster_Resources.ZoomShiftGroesser, Raster_Resources.ZoomShiftStandard, Raster_Resources.ZoomShiftKleiner })
            { }
        }

        /// <summary>
        /// Zeigt die Deckkraft (0..255) als Transparenz in Prozent an und liest sie so wieder ein.
        /// </summary>
        public class TransparenzConverter : System.ComponentModel.TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // Strings are handled here; every other source type is left to the base converter.
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                string s = value as string;
                if (s == null)
                    return base.ConvertFrom(context, culture, value);
                // Input is accepted with or without a percent sign, e.g. "40 %" or "40".
                s = s.Replace("%", string.Empty).Trim();
                // Parsed with the given culture, or the current one if none is given; text that is
                // not a number makes double.Parse throw.
                double percent = double.Parse(s, culture ?? System.Globalization.CultureInfo.CurrentCulture);
                // Out-of-range input is clamped, so "150" counts as 100 % and yields alpha 0.
                percent = Math.Max(0, Math.Min(100, percent));
                // Percent transparency becomes alpha: 40 % gives 255 - 102 = 153, and 0 % gives
                // 255 (opaque).
                return (int)Math.Round(255 - percent * 2.55);
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string) && value is int)
                {
                    int alpha = Math.Max(0, Math.Min(255, (int)value));
                    // Inverse of ConvertFrom: alpha 153 gives 102 / 2.55 = 40, shown as "40 %".
                    // Alpha 128 gives 49.8, rounded to 50, and "50 %" reads back as 128, so a text
                    // round trip can land on a neighbouring alpha value.
                    double percent = Math.Round((255 - alpha) / 2.55);
                    return percent.ToString(culture ?? System.Globalization.CultureInfo.CurrentCulture) + " %";
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        private IGeographicRasterImageProvider m_imageProvider;
        private bool m_bFillGeographicArea;
        private DrawReferencedImageModes m_drawReferencedImageMode = DrawReferencedImageModes.ThreePointAffine;
        private Color m_transparencyColor = Color.Transparent;
        /// <summary>
        /// These defaults (255, 0, 1 and 1) are the neutral values CreateImageAttributes checks to
        /// decide whether any attributes are needed at all.
        /// </summary>
        private int m_nTransparencyAlpha = 255;
        private float m_fHelligkeit;
        private float m_fKontrast = 1f;
        private float m_fSaettigung = 1f;

        public RasterLayer()
        {
        }

        /// <summary>
        /// Gibt an, ob die Ausgabe jedes Bildes automatisch um 0,25 Einheiten vergrößert wird
        /// (gegen Haarlinien zwischen benachbarten Bildern, z.B. beim Druck).
        /// </summary>
        public static bool BlowUpOutput { get; set; }

        /// <summary>
        /// Lieferant der Rasterbilder.
        /// </summary>
        [Browsable(false)]
        public IGeographicRasterImageProvider ImageProvider
        {
            get { return m_imageProvider; }
            set
            {
                // The same instance again means no resubscription and no repaint.
                if (ReferenceEquals(m_imageProvider, value))
                    return;
                // The handler moves from the old provider to the new one, so only the current
                // provider's NewImageAvailable repaints this layer.
                if (m_imageProvider != null)
                    m_imageProvider.NewImageAvailable -= this.OnNewImageAvailable;
                m_imageProvider = value;
                if (m_imageProvider != null)
                    m_imageProvider.NewImageAvailable += this.OnNewImageAvailable;
                Invalidate();
            }
        }

        private void OnNewImageAvailable(object sender, ImageAvailableEventArgs e)
        {
            // A new image only invalidates the layer; the image itself is fetched during the next
            // internalDrawContent.
            Invalidate();
        }

        /// <summary>
        /// Die Ebene füllt den gesamten Kartenausschnitt (ihre Lage folgt dem Viewport der Karte).
        /// </summary>
        [Browsable(false)]
        public bool FillGeographicArea
        {
            get { return m_bFillGeographicArea; }
            set
            {
                if (m_bFillGeographicArea == value)
                    return;
                // As in the other setters, the change is announced with the old and new value
                // before the field is assigned, and then the layer is invalidated.
                RaisePropertyChanged("FillGeographicArea", m_bFillGeographicArea, value);
                m_bFillGeographicArea = value;
                Invalidate();
            }
        }

        public virtual DrawReferencedImageModes DrawReferencedImageMode
        {
            get { return m_drawReferencedImageMode; }
            set
            {
                if (m_drawReferencedImageMode == value)
                    return;
                RaisePropertyChanged("DrawReferencedImageMode", m_drawReferencedImageMode, value);
                m_drawReferencedImageMode = value;
                Invalidate();
            }
        }

        /// <summary>Farbe, die beim Zeichnen transparent wird (Transparent: keine).</summary>
        public Color TransparencyColor
        {
            get { return m_transparencyColor; }
            set
            {
                if (m_transparencyColor == value)
                    return;
                RaisePropertyChanged("TransparencyColor", m_transparencyColor, value);
                m_transparencyColor = value;
                Invalidate();
            }
        }

        /// <summary>Deckkraft der Bilder, 0 (unsichtbar) bis 255 (deckend).</summary>
        public int TransparencyAlpha
        {
            get { return m_nTransparencyAlpha; }
            set
            {
                // Clamping comes before the equality check: setting 300 on a layer already at 255
                // changes nothing and raises no event, while -5 is stored as 0.
                value = Math.Max(0, Math.Min(255, value));
                if (m_nTransparencyAlpha == value)
                    return;
                RaisePropertyChanged("TransparencyAlpha", m_nTransparencyAlpha, value);
                m_nTransparencyAlpha = value;
                Invalidate();
            }
        }

        /// <summary>Helligkeitsverschiebung (0: unverändert, -1..1).</summary>
        public float Helligkeit
        {
            get { return m_fHelligkeit; }
            set
            {
                // Unlike TransparencyAlpha, brightness, contrast and saturation are stored
                // unclamped.
                if (m_fHelligkeit == value)
                    return;
                RaisePropertyChanged("Helligkeit", m_fHelligkeit, value);
                m_fHelligkeit = value;
                Invalidate();
            }
        }

        /// <summary>Kontrastfaktor (1: unverändert).</summary>
        public float Kontrast
        {
            get { return m_fKontrast; }
            set
            {
                if (m_fKontrast == value)
                    return;
                RaisePropertyChanged("Kontrast", m_fKontrast, value);
                m_fKontrast = value;
                Invalidate();
            }
        }

        /// <summary>Sättigungsfaktor (1: unverändert, 0: Graustufen).</summary>
        public float Saettigung
        {
            get { return m_fSaettigung; }
            set
            {
                if (m_fSaettigung == value)
                    return;
                RaisePropertyChanged("Saettigung", m_fSaettigung, value);
                m_fSaettigung = value;
                Invalidate();
            }
        }

        /// <summary>Ob die Eigenschaft TransparencyColor angeboten wird.</summary>
        protected virtual bool ShowTransparencyColorProperty
        {
            get { return true; }
        }

        /// <summary>Ob die Eigenschaft TransparencyAlpha angeboten wird.</summary>
        protected virtual bool ShowTransparencyAlphaProperty
        {
            get { return true; }
        }

        /// <summary>
        /// Berechnet den abgedeckten Bereich (WGS84) aus der Lage der Ebene.
        /// </summary>
        protected virtual IGeoBounds CalcCoveredArea(PaintArgs e)
        {
            // Derived layers can override this to report their own area; the result decides which
            // region the provider is given in internalDrawContent.
            return RasterLayerHelper.CalcCoveredArea(e, this.Location.Bounds, this.ProjectionObject);
        }

        /// <summary>
        /// Liefert die Bildattribute aus Transparenzfarbe, Deckkraft, Helligkeit, Kontrast und Sättigung;
        /// null, wenn nichts davon gesetzt ist.
        /// </summary>
        protected ImageAttributes CreateImageAttributes()
        {
            // A colour key is used only for a colour with nonzero alpha; Color.Transparent or any
            // colour with A = 0 means no key.
            bool bColorKey = m_transparencyColor != Color.Transparent && m_transparencyColor.A != 0;
            // The matrix is needed as soon as any of the four values differs from its neutral
            // default.
            bool bMatrix = m_nTransparencyAlpha != 255 || m_fHelligkeit != 0 || m_fKontrast != 1 || m_fSaettigung != 1;
            // Null means no attributes; callers then skip disposal and do not force transparency
            // on that account.
            if (!bColorKey && !bMatrix)
                return null;

            ImageAttributes attr = new ImageAttributes();
            if (bColorKey)
            {
                // The key colour is matched with alpha forced to 255, so a key stored with partial
                // alpha still removes opaque pixels of that RGB colour.
                attr.SetRemapTable(new[] { new ColorMap { OldColor = Color.FromArgb(255, m_transparencyColor), NewColor = Color.Transparent } });
            }
            if (bMatrix)
            {
                // Sättigung über die Luminanzgewichte, danach Kontrast um 0,5 und Helligkeit als Verschiebung.
                const float lr = 0.3086f, lg = 0.6094f, lb = 0.0820f;
                float s = m_fSaettigung, c = m_fKontrast;
                // The luminance weights are scaled by (1 - s). With s = 1 the off-diagonal terms
                // are zero and the colour is unchanged; with s = 0 every output channel becomes
                // 0.3086 r + 0.6094 g + 0.0820 b, which is grey.
                float sr = (1 - s) * lr, sg = (1 - s) * lg, sb = (1 - s) * lb;
                // The offset t keeps mid-grey fixed under contrast and adds brightness. Contrast 2
                // gives t = -0.5, so a channel value of 0.5 stays 0.5 and 0.75 becomes 1.0;
                // contrast 1 with brightness 0 gives t = 0.
                float t = (1 - c) / 2 + m_fHelligkeit;
                // The fourth row scales alpha by TransparencyAlpha / 255 (153 gives 0.6), and the
                // last row adds t to red, green and blue.
                ColorMatrix cm = new ColorMatrix(new[]
                {
                    new[] { (sr + s) * c, sr * c, sr * c, 0f, 0f },
                    new[] { sg * c, (sg + s) * c, sg * c, 0f, 0f },
                    new[] { sb * c, sb * c, (sb + s) * c, 0f, 0f },
                    new[] { 0f, 0f, 0f, m_nTransparencyAlpha / 255f, 0f },
                    new[] { t, t, t, 0f, 1f }
                });
                attr.SetColorMatrix(cm);
            }
            return attr;
        }

        protected override void internalDrawContent(PaintArgs e)
        {
            base.internalDrawContent(e);

            IGeographicRasterImageProvider provider = this.ImageProvider;
            GeographicArea area = this.GeographicArea;
            BriveVik.Projection.Projection proj = this.ProjectionObject;
            // Without a provider, map area or projection, only the base content is drawn.
            if (provider == null || area == null || proj == null)
                return;

            IGeoBounds covered = this.CalcCoveredArea(e);
            if (covered == null)
                return;
            // The covered area is handed over as a WGS84 rectangle; if it is empty, the provider
            // is not called at all.
            RectangleF rtCovered = covered.ToRectangle(SpatialReference.LatLonWGS84);
            if (rtCovered.IsEmpty)
                return;
            // Assigned before BeginGetImages, the call order this method keeps on every paint.
            provider.CoveredArea = rtCovered;

            OutputContext outputContext = new OutputContext(e);
            // One attribute set, one renderer and one output system are shared by every image of
            // this paint, including those drawn from EndDrawImages.
            ImageAttributes attr = this.CreateImageAttributes();
            ReferencedImageRenderer renderer = new ReferencedImageRenderer { BlowUpOutput = BlowUpOutput };
            SpatialReference outputSystem = area.ProjectionSettings;
            try
            {
                // Call order: BeginGetImages, BeginDrawImages, then indices 0 to ImageCount - 1,
                // then EndDrawImages with a callback that draws any further index the provider
                // passes in.
                provider.BeginGetImages();
                provider.BeginDrawImages();
                int nCount = provider.ImageCount;
                for (int n = 0; n < nCount; n++)
                {
                    this.DrawProviderImage(e, provider, n, outputContext, attr, renderer, outputSystem);
                }
                // Bilder, die erst jetzt fertig werden, zeichnet der Provider über den Handler nach.
                provider.EndDrawImages(n => this.DrawProviderImage(e, provider, n, outputContext, attr, renderer, outputSystem));
            }
            finally
            {
                // The attributes are disposed only after EndDrawImages has returned, so drawings
                // made through the callback still use them.
                if (attr != null)
                    attr.Dispose();
            }
        }

        private void DrawProviderImage(PaintArgs e, IGeographicRasterImageProvider provider, int n, OutputContext outputContext,
            ImageAttributes attr, ReferencedImageRenderer renderer, SpatialReference outputSystem)
        {
            ImageCorners ic;
            // Resolution-dependent providers also receive this paint's output context; other
            // providers are asked by index alone.
            IGeographicRasterResolutionDependentImageProvider resProvider = provider as IGeographicRasterResolutionDependentImageProvider;
            IImage img = resProvider != null
                ? resProvider.GetImage(n, out ic, outputContext)
                : provider.GetImage(n, out ic);
            // Missing images and empty or invalid corners are skipped, and drawing goes on with
            // the next index.
            if (img == null || ic.IsEmpty || !ic.IsValid)
                return;

            DrawReferencedImageModes mode = this.GetDrawReferencedImageMode();
            DrawReferencedImageArgs args = new DrawReferencedImageArgs();
            args.Graphics = e.Graphics;
            args.Image = img;
            // Die Provider liefern die Bildecken in Länge/Breite WGS84, sofern eine abgeleitete
            // Klasse kein anderes Quellsystem angibt.
            BriveVik.Projection.Projection cornersProj = this.GetImageCornersToOutputProjection();
            // Without a projection, or with one that has no source, the corners are taken as WGS84
            // longitude and latitude.
            SpatialReference cornersSystem = cornersProj?.Source ?? SpatialReference.LatLonWGS84;
            args.ImageCorners = new GeoImageCorners(ToTileCorners(ic), cornersSystem);
            args.OutputSystem = outputSystem;
            args.ImageAttributes = attr;
            // Normal drawing uses low quality; every other DrawAction uses high quality.
            args.Quality = e.DrawAction == DrawAction.DrawNormal ? Quality.Low : Quality.High;
            args.Use4PunktReferenzierung = mode == DrawReferencedImageModes.FourPointWarp;
            // Transparency handling is switched on for DrawOver, for any colour-key or matrix
            // attributes, or when the pixel format calls for it. The palette is passed as a
            // delegate, so it is read only if the helper asks for it.
            args.ImageHasTransparency = mode == DrawReferencedImageModes.DrawOver
                || attr != null
                || RasterLayerHelper.IsTransparentPixelFormat(img.PixelFormat, () => img.Palette);
            args.AllowSplitting = true;
            renderer.DrawReferencedImage(args);
            // With the base setting the provider keeps its images; a derived class returning true
            // has each image disposed right after it is drawn.
            if (this.DisposeImagesAfterPaint())
                img.Dispose();
        }

        /// <summary>
        /// Projektion von den Bildecken, wie der Provider sie liefert, in das Ausgabesystem der
        /// Karte. Die Provider liefern Länge/Breite WGS84; abgeleitete Klassen, deren Bilder schon
        /// im Ausgabesystem vorliegen, geben eine identische Projektion zurück.
        /// </summary>
        protected virtual BriveVik.Projection.Projection GetImageCornersToOutputProjection()
        {
            // Without a map area the target system is WGS84 itself; the projection is taken from
            // the shared ProjectionCache.
            SpatialReference output = this.GeographicArea?.ProjectionSettings ?? SpatialReference.LatLonWGS84;
            return ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, output);
        }

        /// <summary>
        /// Ob die Bilder nach dem Zeichnen freigegeben werden. Die Bilder gehören den Providern
        /// (die sie meist zwischenspeichern), darum behält sie die Grundklasse.
        /// </summary>
        protected virtual bool DisposeImagesAfterPaint()
        {
            return false;
        }

        /// <summary>Art der Abbildung; abgeleitete Klassen können sie anders bestimmen.</summary>
        protected virtual DrawReferencedImageModes GetDrawReferencedImageMode()
        {
            return this.DrawReferencedImageMode;
        }

        /// <summary>
        /// Copies the four corners into the tile namespace's ImageCorners type, which
        /// GeoImageCorners takes.
        /// </summary>
        internal static BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners ToTileCorners(ImageCorners ic)
        {
            BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners r = new BriveVik.Maps.Providers.OgcApi.Tiles.ImageCorners();
            r.NorthWest = ic.NorthWest;
            r.NorthEast = ic.NorthEast;
            r.SouthWest = ic.SouthWest;
            r.SouthEast = ic.SouthEast;
            return r;
        }

        /// <summary>
        /// Eine Ebene, die den Kartenausschnitt füllt, nimmt dessen Viewport als Lage.
        /// </summary>
        protected override void internalBeginDrawContent(PaintArgs e)
        {
            // Applies only when FillGeographicArea is set and the map has a viewport.
            if (m_bFillGeographicArea && this.GeographicArea != null && this.GeographicArea.Viewport != null)
            {
                var vp = this.GeographicArea.Viewport;
                // Location is replaced only when its bounds differ, so an unchanged viewport does
                // not reassign it on each paint. This runs before the base call, so the base
                // already sees the new location.
                if (this.Location == null || this.Location.Bounds != vp.Bounds)
                    this.Location = vp;
            }
            base.internalBeginDrawContent(e);
        }

        #region Xml-Reader/-Writer

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Attribute names equal the property names and must match ReadXml; the colour is
            // written as its ARGB integer.
            helper.WriteAttributeString("FillGeographicArea", FillGeographicArea);
            helper.WriteEnumValue<DrawReferencedImageModes>("DrawReferencedImageMode", DrawReferencedImageMode);
            helper.WriteAttributeString("TransparencyAlpha", TransparencyAlpha);
            helper.WriteAttributeString("TransparencyColor", TransparencyColor.ToArgb());
            helper.WriteAttributeString("Helligkeit", Helligkeit);
            helper.WriteAttributeString("Kontrast", Kontrast);
            helper.WriteAttributeString("Saettigung", Saettigung);
            // The layer's own attributes are written before the base class content.
            helper.WriteBaseClass(base.WriteXml);
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // Each value goes through its setter, so clamping, change events and invalidation
            // apply; a missing attribute keeps the current value as its default.
            FillGeographicArea = helper.GetAttribute("FillGeographicArea", FillGeographicArea);
            DrawReferencedImageMode = helper.GetEnumValue("DrawReferencedImageMode", DrawReferencedImageMode);
            TransparencyAlpha = helper.GetAttribute("TransparencyAlpha", TransparencyAlpha);
            // Rebuilt from the ARGB integer; any colour with alpha 0 leads to no colour key in
            // CreateImageAttributes.
            TransparencyColor = Color.FromArgb(helper.GetAttribute("TransparencyColor", TransparencyColor.ToArgb()));
            Helligkeit = helper.GetAttribute("Helligkeit", Helligkeit);
            Kontrast = helper.GetAttribute("Kontrast", Kontrast);
            Saettigung = helper.GetAttribute("Saettigung", Saettigung);
            // Own attributes are read first, then the element content is handed to the base class
            // reader.
            helper.ReadElements(base.ReadXml);
        }

        #endregion
    }
}
