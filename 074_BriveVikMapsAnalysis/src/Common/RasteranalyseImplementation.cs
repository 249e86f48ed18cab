/*
 * Holds the settings of a raster analysis: one Klassifizierung, an AggregationMode, a grid line
 * color and a Rasterizer that fixes the grid's origin (Pivot) and cell size (RasterWidth). The
 * property-grid properties read and write the Rasterizer either in raw coordinate units or, when
 * m_lastGeographicArea has a ProjectionObject, as kilometres and longitude/latitude. UseLatLon and
 * UseCoords are the names those property attributes give as conditions. GetIcon draws a small 4×4
 * swatch from the Klassifizierung's colors. ReadXml and WriteXml keep the same order: grid color,
 * AggMode, base class data, then the Rasterizer. OnMapProjectionChanged moves the grid into the
 * new projection.
 */
namespace BriveVik.Maps.Analysis.Common
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Xml;

    using BriveVik.Classify;
    using BriveVik.Common;
    using BriveVik.Common.Graphics;
    using BriveVik.Common.Logging;
    using BriveVik.Common.PropertyGrid;
    using BriveVik.Common.TypeConverter;
    using BriveVik.Common.TypeEditors;
    using BriveVik.Common.Xml;
    using BriveVik.Data.Aggregation;
    using BriveVik.Drawing;
    using BriveVik.Drawing.Design;
    using BriveVik.Maps.Layout;
    using BriveVik.Maps.Providers;
    using BriveVik.Maps.Providers.SpecialSupports;
    using BriveVik.Projection;
    using BriveVik.WindowlessComponents.Special.Predefined;

    using IImage = BriveVik.Drawing.IImage;
    using Point = Drawing.Point;
    using TraceHelper = BriveVik.Common.Logging.TraceHelper;
    using SizeF = Drawing.SizeF;

    /// <summary>
    /// Exposes exactly one Klassifizierung, at index 0: the Klassifizierung property,
    /// GetKlassifizierungAttributeName and InternalGetGestaltungsmerkmale all assume that single
    /// slot.
    /// </summary>
    [DebuggerDisplay("Klassifizierung = {Klassifizierung}, Type = {GetType()}"), DefaultResourceClass(typeof(RasteranalyseImplementation_Resources))]
    public class RasteranalyseImplementation : GenericKlassifizierteAnalyseImplementation, IIconProvider
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created or any static
        /// member is used, so the type is registered with LtPropertySpecTypeDescriptionProvider
        /// before any property grid inspects it.
        /// </summary>
        static RasteranalyseImplementation()
        {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(RasteranalyseImplementation));
        }

        /// <summary>
        /// The whole Rasterizer instance is replaced in ReadXml, so callers should not keep a
        /// reference to it across a load.
        /// </summary>
        private Rasterizer m_rasterizer = new Rasterizer();
        /// <summary>
        /// Starts as gray. Persisted as an ARGB integer under "Rasterfarbe" and used as the pen
        /// color in GetIcon.
        /// </summary>
        private Drawing.Color m_colorGrid = Drawing.Color.Gray;
        private AggregationMode m_aggMode;
        /// <summary>
        /// Shared state for GridWidthKm, GridHeightKm, the cell counts, UseLatLon and the
        /// latitude/longitude origin properties. While it is null, the counts report 0 and
        /// UseLatLon is false.
        /// </summary>
        public GeographicArea m_lastGeographicArea;

        public RasteranalyseImplementation()
        {
        }

        /// <summary>
        /// Reports Klassifizierung as the only feature that can be edited, which matches the single
        /// classification slot.
        /// </summary>
        protected override EditedFeature[] InternalGetGestaltungsmerkmale()
        {
            return new[] { EditedFeature.Klassifizierung };
        }

        public Klassifizierung Klassifizierung => GetKlassifizierung(0);
        public Rasterizer Rasterizer => this.m_rasterizer;

        /// <summary>
        /// Plain wrapper over m_aggMode; unlike the other setters it raises no change
        /// notifications. It is persisted as the "AggMode" attribute.
        /// </summary>
        public AggregationMode AggregationMode
        {
            get
            {
                return this.m_aggMode;
            }

            set
            {
                this.m_aggMode = value;
            }
        }

        /// <summary>
        /// Returns null when the chosen classification has no classes; otherwise returns a new
        /// bitmap of args.Size that the caller owns.
        /// </summary>
        public IImage GetIcon(IconProviderArgs args)
        {
            Klassifizierung myKlf = null;
            // A Klassenlos classification is drawn as it is. Otherwise a 7-class GenAequidistant
            // classification over 0.0 to 1.0 is built, and RestoreColors copies the colors that
            // SaveColors recorded on the own Klassifizierung.
            if (this.Klassifizierung.Klassenlos)
            {
                myKlf = this.Klassifizierung;
            }
            else
            {
                this.Klassifizierung.SaveColors();
                myKlf = new Klassifizierung();
                myKlf.GenAequidistant(7, 0.0, 1.0);
                myKlf.RestoreColors(this.Klassifizierung);
            }

            if (myKlf.GetAnzahlKlassen() == 0)
            {
                return null;
            }

            // Example for a 20×16 icon: size = 16 - 2 = 14, X = (20 - 14) / 2 = 3 and Y = (16 -
            // 14) / 2 = 1, so the square is centered with a 1-pixel margin on its shorter side.
            float size = Math.Min(args.Size.Width, args.Size.Height) - 2f;
            var squareSize = new RectangleF(0, 0, size, size);
            squareSize.X = (args.Size.Width - size) / 2f;
            squareSize.Y = (args.Size.Height - size) / 2f;
            var bmp = args.DrawingFactory.CreateBitmap(args.Size.Width, args.Size.Height);
            var graphic = args.DrawingFactory.CreateGraphics(bmp);
            // A pen width of 0 is passed for the grid lines between cells.
            var panner = new Drawing.Pen(this.ColorGrid, 0);
            var iBrush = 0;
            // ix and iy run from 0 to 3 inclusive, so 16 cells of a quarter of the square each are
            // drawn. The last row and column end at the square's right and bottom edge.
            for (var ix = 0; ix <= 3; ++ix)
            {
                var x = squareSize.Left + ((squareSize.Width * ix) / 4);
                for (var iy = 0; iy <= 3; ++iy)
                {
                    var y = squareSize.Top + ((squareSize.Height * iy) / 4);
                    // iBrush keeps counting across both loops, and the outer loop runs over
                    // columns, so colors are used column by column. With 7 classes the 16 cells
                    // use indices 0–6, 0–6, 0, 1.
                    graphic.FillRectangle(myKlf[iBrush++ % myKlf.Count].farbe, x, y, squareSize.Width / 4, squareSize.Height / 4);
                    graphic.DrawRectangle(panner, x, y, squareSize.Width / 4, squareSize.Height / 4);
                }
            }

            // Only the graphics object is disposed here; the bitmap is returned to the caller.
            graphic.Dispose();
            return bmp;
        }

        /// <summary>
        /// Index 0 is stored under "Klassifizierung". Any other index fails the assert and falls
        /// back to the base name.
        /// </summary>
        protected override string GetKlassifizierungAttributeName(int n)
        {
            if (n == 0)
            {
                return "Klassifizierung";
            }

            TraceHelper.Assert(false);
            return base.GetKlassifizierungAttributeName(n);
        }

        /// <summary>
        /// Attributes are read before ReadElements walks the child elements, because they belong to
        /// the start tag. The Rasterizer element then replaces m_rasterizer. If "Rasterfarbe" is
        /// missing, the grid color becomes Color.FromArgb(0).
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper readerHelper = new LTXmlReaderHelper(reader);

            this.m_colorGrid = Drawing.Color.FromArgb(readerHelper.GetAttribute("Rasterfarbe", 0));
            this.m_aggMode = readerHelper.GetEnumValue("AggMode", this.AggregationMode);
            readerHelper.ReadElements(base.ReadXml);
            this.m_rasterizer = (Rasterizer)readerHelper.Read("Rasterizer", this.Rasterizer);
        }

        /// <summary>
        /// XmlWriter accepts attributes only before any child content is written, so both
        /// attributes come before the base class elements and the Rasterizer element, matching the
        /// order ReadXml expects.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper writerHelper = new LTXmlWriterHelper(writer);

            writerHelper.WriteAttributeString("Rasterfarbe", this.m_colorGrid.ToArgb());
            writerHelper.WriteEnumValue<AggregationMode>("AggMode", this.AggregationMode);
            writerHelper.WriteBaseClass(base.WriteXml);
            writerHelper.Write("Rasterizer", this.Rasterizer);
        }

        [CategoryRes("Rasterzellen", 2), LTPropertyRes("BreiteInKoordinateneinheiten", Order = 30, Condition = "UseCoords")]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public float GridWidth
        {
            get
            {
                return this.Rasterizer.RasterWidth.Width;
            }

            // Returning early on an unchanged value avoids empty change notifications.
            // Rasterizer.RasterWidth throws ArgumentOutOfRangeException for zero or negative
            // values, after PropertyChanging has already been raised.
            set
            {
                if (value == this.GridWidth)
                {
                    return;
                }

                this.RaisePropertyChanging("GridWidth");
                // Builds a new size that keeps the current height, so only the width changes.
                this.Rasterizer.RasterWidth = new SizeF(value, this.Rasterizer.RasterWidth.Height);
                this.RaisePropertyChanged("GridWidth");
            }
        }

        [CategoryRes("Rasterzellen", 2), LTPropertyRes("HoeheInKoordinateneinheiten", Order = 35, Condition = "UseCoords")]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public float GridHeight
        {
            get
            {
                return this.Rasterizer.RasterWidth.Height;
            }

            set
            {
                if (value == this.GridHeight)
                {
                    return;
                }

                this.RaisePropertyChanging("GridHeight");
                // Builds a new size that keeps the current width, so only the height changes.
                this.Rasterizer.RasterWidth = new SizeF(this.Rasterizer.RasterWidth.Width, value);
                this.RaisePropertyChanged("GridHeight");
            }
        }

        [CategoryRes("Rasterzellen", 2), LTPropertyRes("Breite", Order = 30, Condition = "UseLatLon"), System.ComponentModel.TypeConverter(typeof(SizeFloatConverterKm))]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public float GridWidthKm
        {
            get
            {
                // Converts coordinate units to kilometres by dividing by 1000 ×
                // CoordinatesPerMeter. Example: with CoordinatesPerMeter = 0.5 the factor is 500,
                // so a GridWidth of 1000 shows as 2. Requires m_lastGeographicArea to be set; the
                // property's condition is UseLatLon.
                return this.GridWidth / (float)(1000.0 * this.m_lastGeographicArea.CoordinatesPerMeter);
            }

            set
            {
                // Goes through GridWidth, so the equality check, the notifications and the
                // positive-size check all apply to kilometre input too.
                this.GridWidth = value * (float)(1000.0 * this.m_lastGeographicArea.CoordinatesPerMeter);
            }
        }

        [CategoryRes("Rasterzellen", 2), LTPropertyRes("Hoehe", Order = 35, Condition = "UseLatLon"), System.ComponentModel.TypeConverter(typeof(SizeFloatConverterKm))]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public float GridHeightKm
        {
            get
            {
                return this.GridHeight / (float)(1000.0 * this.m_lastGeographicArea.CoordinatesPerMeter);
            }

            set
            {
                // Inverse of the getter. Example: 3 km with factor 500 stores a GridHeight of 1500
                // coordinate units.
                this.GridHeight = value * (float)(1000.0 * this.m_lastGeographicArea.CoordinatesPerMeter);
            }
        }

        [CategoryRes("Rasterzellen", 2), LTPropertyRes("AnzahlHorizontal", Order = 31)]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public float GridCellCountX
        {
            get
            {
                // With no geographic area yet, the getter reports 0 and the setter does nothing.
                if (this.m_lastGeographicArea == null)
                {
                    return 0;
                }

                // Cell count is the viewport width over the cell width and may be fractional.
                // Example: viewport width 5000 and GridWidth 250 give 20.
                return this.m_lastGeographicArea.Viewport.Width / this.GridWidth;
            }

            set
            {
                if (this.m_lastGeographicArea == null)
                {
                    return;
                }

                // Setting a count derives the cell width from the current viewport. Example: a
                // count of 20 over width 5000 sets GridWidth to 250.
                this.GridWidth = this.m_lastGeographicArea.Viewport.Width / value;
            }
        }

        [CategoryRes("Rasterzellen", 2), LTPropertyRes("AnzahlVertikal", Order = 36)]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public float GridCellCountY
        {
            get
            {
                if (this.m_lastGeographicArea == null)
                {
                    return 0;
                }

                // Same as GridCellCountX, along the viewport's height and GridHeight.
                return this.m_lastGeographicArea.Viewport.Height / this.GridHeight;
            }

            set
            {
                if (this.m_lastGeographicArea == null)
                {
                    return;
                }

                this.GridHeight = this.m_lastGeographicArea.Viewport.Height / value;
            }
        }

        /// <summary>
        /// True only when a geographic area is known and it carries a ProjectionObject. UseCoords
        /// is its exact negation, so with no area the coordinate-unit properties apply.
        /// </summary>
        public bool UseLatLon => this.m_lastGeographicArea?.ProjectionObject != null;

        public bool UseCoords => !this.UseLatLon;

        [CategoryRes("UrsprungDesRasters", 1), LTPropertyRes("XKoordAbk", Order = 40, Condition = "UseCoords")]
        public float OriginX
        {
            get
            {
                return this.Rasterizer.Pivot.X;
            }

            set
            {
                if (this.OriginX == value)
                {
                    return;
                }

                this.RaisePropertyChanging("OriginX");
                // A new point that keeps the current Y replaces the pivot as a whole.
                this.Rasterizer.Pivot = new Drawing.PointF(value, this.Rasterizer.Pivot.Y);
                this.RaisePropertyChanged("OriginX");
            }
        }

        [CategoryRes("UrsprungDesRasters", 1), LTPropertyRes("GeogrLaenge", Order = 41, Condition = "UseLatLon")]
        public float OriginLon
        {
            get
            {
                return this.m_lastGeographicArea.ProjectionObject.Transform(this.Rasterizer.Pivot).X;
            }

            set
            {
                // Converts the pivot with Transform, replaces only X with the new longitude, and
                // converts back with Retransform. Both coordinates are then written through
                // OriginX and OriginY, each of which notifies only if its own value changed.
                var origin = this.m_lastGeographicArea.ProjectionObject.Transform(this.Rasterizer.Pivot);
                origin.X = value;
                var origin2 = this.m_lastGeographicArea.ProjectionObject.Retransform(origin);
                this.OriginX = origin2.X;
                this.OriginY = origin2.Y;
            }
        }

        [CategoryRes("UrsprungDesRasters", 1), LTPropertyRes("YKoordAbk", Order = 41, Condition = "UseCoords")]
        public float OriginY
        {
            get
            {
                return this.Rasterizer.Pivot.Y;
            }

            set
            {
                if (this.OriginY == value)
                {
                    return;
                }

                this.RaisePropertyChanging("OriginY");
                // A new point that keeps the current X replaces the pivot as a whole.
                this.Rasterizer.Pivot = new Drawing.PointF(this.Rasterizer.Pivot.X, value);
                this.RaisePropertyChanged("OriginY");
            }
        }

        [CategoryRes("UrsprungDesRasters", 1), LTPropertyRes("GeogrBreite", Order = 40, Condition = "UseLatLon")]
        public float OriginLat
        {
            get
            {
                return this.m_lastGeographicArea.ProjectionObject.Transform(this.Rasterizer.Pivot).Y;
            }

            set
            {
                // Mirror of OriginLon: only Y (latitude) is replaced before converting back.
                var origin = this.m_lastGeographicArea.ProjectionObject.Transform(this.Rasterizer.Pivot);
                origin.Y = value;
                var origin2 = this.m_lastGeographicArea.ProjectionObject.Retransform(origin);
                this.OriginX = origin2.X;
                this.OriginY = origin2.Y;
            }
        }

        [CategoryRes("Darstellung", 0), LTPropertyRes("Linienfarbe", Order = 50), Editor(typeof(ColorDropDownEditor), typeof(LTTypeEditor)), TypeConverter(typeof(ColorRGBTypeConverter))]
        public Drawing.Color ColorGrid
        {
            get
            {
                return this.m_colorGrid;
            }

            set
            {
                if (this.ColorGrid == value)
                {
                    return;
                }

                this.RaisePropertyChanging("ColorGrid");
                this.m_colorGrid = value;
                this.RaisePropertyChanged("ColorGrid");
            }
        }

        /// <summary>
        /// Moves the pivot with the projection of the previous map settings and scales the cell
        /// size by AverageRescale. The scaled size must stay positive, or the RasterWidth setter
        /// throws.
        /// </summary>
        internal void OnMapProjectionChanged(GeoProjectionArgs e, RectangleF currentBounds)
        {
            var fromProjection = e.GetProjection(e.PreviousMapSettings);
            this.Rasterizer.Pivot = fromProjection.Transform(this.Rasterizer.Pivot);
            this.Rasterizer.RasterWidth = this.Rasterizer.RasterWidth.Scale(e.AverageRescale);
        }
    }
}
