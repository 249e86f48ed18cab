using System;
using System.IO;
using BriveVik.PTVConnector.Properties;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Drawing;
using BriveVik.Projection;

namespace BriveVik.PTVConnector
{
    /// <summary>
    /// Methoden für den Zugriff auf den PTV-Server
    /// </summary>
    public class PTVServerRasterProvider : IGeographicRasterImageProvider, IHasDrawingFactory
    {
        /// <summary>Projektion von Grad in sphärische Mercator</summary>
        internal static BriveVik.Projection.Projection proj = new BriveVik.Projection.Projection(SpatialReference.LatLonWGS84, SpatialReference.EsriSphereMercator);

        /// <summary>Server-URL (PTVMapCreator)</summary>
        private string _URL = Settings.Default.ServerURL;

        /// <summary>Kartenname, der an den Server gesendet wird</summary>
        private string _MapName = Settings.Default.MapName;

        /// <summary>Bild-Ausgabegröße</summary>
        private Size _bitmapSize = new Size(400, 400);

        /// <summary>
        /// Factory passed to the constructor; the tile cutting uses it to create tile bitmaps and
        /// their graphics.
        /// </summary>
        public IDrawingFactory DrawingFactory
        {
            get { return m_fact;  }
        }

        internal double angle;

        public PTVServerRasterProvider(IDrawingFactory fact)
        {
            m_fact = fact;
        }

        #region IRasterLayerProvider Members

        /// <summary>Bildgröße der ausgegebenen Rasterbilder</summary>
        public Size BitmapSize
        {
            get { return _bitmapSize; }
            // Every setter that changes what the server is asked for drops the cached complete
            // image, so the next call fetches a new one.
            set
            {
                _bitmapSize = value;
                m_cachedCompleteImage = null;
            }
        }

        public string URL
        {
            get { return _URL; }
            set
            {
                _URL = value;
                m_cachedCompleteImage = null;
            }
        }

        public string MapName
        {
            get { return _MapName; }
            set
            {
                _MapName = value;
                m_cachedCompleteImage = null;
            }
        }

        /// <summary>
        /// Anzahl der Spalten in die der darzustellende Bereich aufgeteilt wird
        /// </summary>
        private int m_nCols = 10;

        /// <summary>
        /// Anzahl der Zeilen in die der darzustellende Bereich aufgeteilt wird
        /// </summary>
        private int m_nRows = 10;

        /// <summary>
        /// Anteil, um den die Kacheln den jeweils benachbarten Bereich überlappen.
        /// So wird vermieden, Lücken zwischen den Kacheln zu sehen.
        /// </summary>
        private float m_fOverlap = 0.1f;

        /// <summary>Anzahl der Spalten</summary>
        public int Columns
        {
            get { return m_nCols; }
            // Columns and Rows only change how the cached image is cut into tiles, so they keep
            // the cache.
            set { m_nCols = value; }
        }

        /// <summary>Anzahl der Zeilen</summary>
        public int Rows
        {
            get { return m_nRows; }
            set { m_nRows = value; }
        }
        
        /// <summary>Überlappung in Prozent</summary>
        public float OverlapPercent
        {
            // Stored as a fraction: 10 percent is kept as 0.1.
            get { return m_fOverlap * 100; } 
            set { m_fOverlap = value / 100; }
        }

        /// <summary>
        /// Bereich, der von den angeforderten Bildern abgedeckt werden soll.
        /// </summary>
        public RectangleF CoveredArea
        {
            get
            {
                return m_rtRequestedArea;
            }
            set
            {
                // An unchanged area returns early and keeps the cached image.
                if (m_rtRequestedArea == value)
                {
                    return;
                }
                m_rtRequestedArea = value;
                m_rtRequestedArea = m_rtRequestedArea.GetNormalized();

                m_cachedCompleteImage = null;
            }
        }

        /// <summary>
        /// Gibt an, ob alle Bilder verfügbar sind.
        /// </summary>
        public bool AreAllImagesAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Gesamtzahl aller Rasterbilder
        /// </summary>
        public int ImageCount
        {
            // Tiles are numbered row by row from the top left, so n runs from 0 to Rows * Columns
            // - 1.
            get { return Rows * Columns; }
        }

        /// <summary>
        /// Stellt fest, ob das Bild mit der angegebenen Bildnummer abgerufen werden kann.
        /// <para/>
        /// Über die Bildnummer werden der Zugriff und die Verwaltung der Bilder organisiert.
        /// Die Bildnummerierung beginnt oben links.
        /// </summary>
        /// <param name="n">Bildnummer (0 = erstes Bild = erste Überlagerung)</param>
        /// <returns> <see langword="true"/> = Bilder sind verfügbar</returns>
        public bool IsImageAvailable(int n)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Wandelt einen geographischen Koordinatenbereich in Esri-Web-Mercator-Koordinaten um
        /// </summary>
        /// <param name="llReq">Geographischer Koordinatenbereich (Grad: <see cref="SpatialReference.LatLonWGS84">EPSG:4326</see>)</param>
        /// <returns>Mercator-Koordinatenbereich</returns>
        private static RectangleF LatLonReqToMercBounds(RectangleF llReq)
        {
            // All four corners are projected and their bounding box is taken, so the result covers
            // the whole area whatever corner order the projection yields.
            PointF[] corners = new PointF[4];
            corners[0] = new PointF(llReq.Left, llReq.Top);
            corners[1] = new PointF(llReq.Right, llReq.Top);
            corners[2] = new PointF(llReq.Right, llReq.Bottom);
            corners[3] = new PointF(llReq.Left, llReq.Bottom);

            for (var i = 0; i < 4; ++i)
            {
                corners[i] = proj.Transform(corners[i]);
            }

            RectangleF rtMerc = RectangleF.EmptyGstv;
            for (var i = 0; i < 4; ++i)
            {
                rtMerc.Insert(corners[i]);
            }
            return rtMerc;
        }

        /// <summary>Wandelt Esri-Web-Mercator-Koordinaten in geographische Koordinaten um</summary>
        /// <param name="rtMerc">Mercator-Koordinatenbereich</param>
        /// <returns>Ecken in geographischen Koordinaten (Grad: <see cref="SpatialReference.LatLonWGS84">EPSG:4326</see>)</returns>
        private static ImageCorners MercRectToLatLon(RectangleF rtMerc)
        {
            BriveVik.WindowlessComponents.Special.Predefined.Raster.ImageCorners ic = new BriveVik.WindowlessComponents.Special.Predefined.Raster.ImageCorners();
            ic.SouthWest = new PointF(rtMerc.Left, rtMerc.Bottom);
            ic.SouthEast = new PointF(rtMerc.Right, rtMerc.Bottom);
            ic.NorthWest = new PointF(rtMerc.Left, rtMerc.Top);
            ic.NorthEast = new PointF(rtMerc.Right, rtMerc.Top);

            // Each corner is converted back from Mercator to degrees with the same static
            // projection used for the request.
            ic.SouthWest = PTVServerRasterProvider.proj.Retransform(ic.SouthWest);
            ic.SouthEast = PTVServerRasterProvider.proj.Retransform(ic.SouthEast);
            ic.NorthWest = PTVServerRasterProvider.proj.Retransform(ic.NorthWest);
            ic.NorthEast = PTVServerRasterProvider.proj.Retransform(ic.NorthEast);
            return ic;
        }

        /// <summary>
        /// Liefert das gesamte, zusammengesetzte Bild
        /// </summary>
        /// <param name="ic">Die Ecken des Rasterbildes</param>
        /// <returns>Das gesamte, zusammengesetzte Bild</returns>
        protected IImage GetCompleteImage(out ImageCorners ic)
        {
            // Cached image and corners are reused until a setter clears the cache. This avoids a
            // server request for every tile.
            if (m_cachedCompleteImage != null)
            {
                ic = m_cachedImageCorners;
                return m_cachedCompleteImage;
            }

            // The request is sent in Mercator because the coordinate format below is set to
            // Mercator.
            RectangleF rtReq = LatLonReqToMercBounds(m_rtRequestedArea);

            RectangleF rtMerc;
            // The server reports the area it actually rendered, which can differ from the
            // requested one. That area, not the request, is what gets cached.
            IImage img = GetImage(rtReq, _bitmapSize, out rtMerc);

            ic = MercRectToLatLon(rtMerc);

            // If the request yields no image, the cache stays null and the next call asks the
            // server again.
            m_cachedCompleteImage = img;
            m_cachedImageCorners = ic;
            // The tile cutting reads these Mercator bounds, so they must be set together with the
            // image.
            m_cachedImageBoundsMerc = rtMerc;
            return img;
        }

        public virtual void BeginGetImages()
        {
            return;
        }

        /// <summary>
        /// Fordert beim PTV-Server ein Bild für den angegebenen Bereich an.
        /// </summary>
        /// <param name="frtRequestedMerc">Esri-Web-Mercator-Koordinatenraum</param>
        /// <param name="szBmp">Bildgröße</param>
        /// <param name="frtResultingMerc">Esri-Web-Mercator-Koordinatenraum tatsächlich abgedeckt</param>
        /// <returns>Rasterbild</returns>
        protected IImage GetImage(RectangleF frtRequestedMerc, Size szBmp, out RectangleF frtResultingMerc)
        {
            var myRequest = new de.ptv.xml.MapRequest();
            var request = new de.ptv.xml.Request();
            var coords = new de.ptv.xml.Coordinates();
            var map = new de.ptv.xml.Map();
            var visibleSection = new de.ptv.xml.VisibleSection();
            var imageFile = new de.ptv.xml.ImageFile();
            de.ptv.xml.Response response;
            IBitmap result = null;
            frtResultingMerc = RectangleF.Empty;

            visibleSection.left = (long)frtRequestedMerc.Left;
            visibleSection.bottom = (long)frtRequestedMerc.Top;
            visibleSection.right = (long)frtRequestedMerc.Right;
            visibleSection.top = (long)frtRequestedMerc.Bottom;
            // The XML serializer writes a value-type member only when its matching Specified flag
            // is true. Without these flags the bounds would be left out of the request.
            visibleSection.rightSpecified = visibleSection.topSpecified = visibleSection.leftSpecified = visibleSection.bottomSpecified = true;


            map.VisibleSection = visibleSection;
            map.Name = MapName;

            map.ShowScale = false;
            map.ShowScaleSpecified = true;

            imageFile.Format = de.ptv.xml.MapFileFormatEnum.PNG;
            imageFile.SizeX = (ulong)szBmp.Width;
            imageFile.SizeXSpecified = true;
            imageFile.SizeY = (ulong)szBmp.Height;
            imageFile.SizeYSpecified = true;

            map.ImageFile = imageFile;

            coords.Format = de.ptv.xml.CoordinateFormatEnum.Mercator;

            request.Coordinates = coords;
            request.Map = map;

            request.Type = "eMap.Map";
            request.Version = "2";

            request.User = "";
            request.Pwd = "";

            myRequest.Url = _URL;
            // Sends the current Windows user's credentials with the request.
            myRequest.UseDefaultCredentials = true;


            response = null;
            try
            {
                // A WebException causes exactly one further attempt. If that attempt throws as
                // well, the exception leaves the method after the finally block.
                response = myRequest.ExecuteRequest(request);
            }
            catch (System.Net.WebException)
            {
                response = myRequest.ExecuteRequest(request);
            }
            finally
            {
                // With no response or no image, the result is null and the resulting area stays
                // empty.
                if ((response != null) && (response.Image != null))
                {
                    var ms = new MemoryStream(response.Image);
                    result = DrawingFactory.CreateBitmap(ms);
                    frtResultingMerc = RectangleF.FromLTRB((float)response.VisibleMapSection.left, (float)response.VisibleMapSection.top, (float)response.VisibleMapSection.right, (float)response.VisibleMapSection.bottom);
                }
            }
            return result;

        }

        /// <summary>
        /// Bereitet das Zeichnen von Bildern vor, z.B. Bitmaps erzeugen
        /// </summary>
        public void BeginDrawImages()
        {
        }

        /// <summary>
        /// Beendet das Zeichnen von Bildern
        /// </summary>
        /// <param name="drawAction">Für jede Überlagerung zu zeichnender Code (erste Überlagerung = Parameter 0)</param>
        public void EndDrawImages(System.Action<int> drawAction)
        {
        }

        /// <summary>
        /// Cuts tile n out of the cached complete image and gives its corners in degrees. Example
        /// with 10 columns: n = 23 is row 2, column 3.
        /// </summary>
        public IImage GetImage(int n, out ImageCorners ic)
        {
            if (n < 0 || n >= ImageCount)
            {
                throw new ArgumentOutOfRangeException("n");
            }

            IBitmap bmp = (IBitmap)GetCompleteImage(out ic);

            int iCol;
            int iRow = Math.DivRem(n, Columns, out iCol);

            // With 10 percent overlap, each tile is 1.1 times its regular size.
            float overlap = 1.0f + m_fOverlap;

            // Die finale Breite des kachelbaren Bildes, ohne das Überlappungsgebiet
            int regBmpTileWidth = (BitmapSize.Width / Columns);

            // Example: width 400 with 10 columns gives a regular width of 40 and a tile width of
            // 44. Column 3 then spans pixels 120 to 164, and its neighbour starts at 160.
            int bmpTileWidth = (int)(regBmpTileWidth * overlap);

            // Der Punkt linksoben in der Quelle
            int bmpTileX = iCol * BitmapSize.Width / Columns;

            // Die finale Höhe des kachelbaren Bildes, ohne das Überlappungsgebiet
            int regBmpTileHeight = BitmapSize.Height / Rows;
            int bmpTileHeight = (int)(regBmpTileHeight * overlap);

            // Der Punkt linksoben in der Quelle
            int bmpTileY = iRow * BitmapSize.Height / Rows;


            // bmpTile AUSSCHNEIDEN
            IBitmap bmpTile = DrawingFactory.CreateBitmap(bmp, bmpTileWidth, bmpTileHeight);
            IGraphics g = DrawingFactory.CreateGraphics(bmpTile);
            // Tile pixels that fall beyond the source bitmap keep this clear colour. With the
            // numbers above, that is the last 4 pixels of column 9.
            g.Clear(Color.Transparent);
            g.DrawImage(bmp, new Rectangle(0, 0, bmpTileWidth, bmpTileHeight),
                                        new Rectangle(bmpTileX, bmpTileY, bmpTileWidth, bmpTileHeight), GraphicsUnit.Pixel);
            // Only the graphics is released; the tile bitmap goes to the caller.
            g.Dispose();

            // Converts pixels to Mercator units with the rendered bounds. Example: a 44 px tile of
            // a 400 px image that is 40000 units wide is 4400 units wide.
            float tileTotalWidth = bmpTileWidth * m_cachedImageBoundsMerc.Width / BitmapSize.Width;
            float coordTileX = m_cachedImageBoundsMerc.Left + (bmpTileX * m_cachedImageBoundsMerc.Width) / BitmapSize.Width;

            float tileTotalHeight = -(bmpTileHeight * m_cachedImageBoundsMerc.Height) / BitmapSize.Height;
            float coordTileY = m_cachedImageBoundsMerc.Top + (bmpTileY * m_cachedImageBoundsMerc.Height) / BitmapSize.Height;

            ic = new ImageCorners();

            ic.NorthWest.Y = ic.NorthEast.Y = coordTileY;
            ic.SouthWest.Y = ic.SouthEast.Y = coordTileY - tileTotalHeight;
            ic.NorthWest.X = ic.SouthWest.X = coordTileX;
            ic.NorthEast.X = ic.SouthEast.X = coordTileX + tileTotalWidth;

            // Tile corners are returned in degrees, like the corners of the complete image.
            ic.NorthWest = PTVServerRasterProvider.proj.Retransform(ic.NorthWest);
            ic.NorthEast = PTVServerRasterProvider.proj.Retransform(ic.NorthEast);
            ic.SouthWest = PTVServerRasterProvider.proj.Retransform(ic.SouthWest);
            ic.SouthEast = PTVServerRasterProvider.proj.Retransform(ic.SouthEast);

            return bmpTile;
        }

        public event EventHandler<ImageAvailableEventArgs> NewImageAvailable;

        /// <summary>Die derzeitig abgedeckte Fläche</summary>
        private RectangleF m_rtRequestedArea;

        /// <summary>Das zwischengespeicherte Gesamtbild</summary>
        private IImage m_cachedCompleteImage;

        /// <summary>Die Ecken des zwischengespeicherten Rasterbildes</summary>
        private ImageCorners m_cachedImageCorners;

        private IDrawingFactory m_fact;

        /// <summary>Die Bounds im Esri-Web-Mercator</summary>
        private RectangleF m_cachedImageBoundsMerc;
    }

}
