/*
 * Fetches one map image for a latitude/longitude area from a map web service and serves it as a
 * grid of overlapping tiles with geographic corners. CoveredArea is projected to sphere Mercator
 * bounds and sent by GetImage(RectangleF, ...). The returned bitmap, the section the server
 * actually rendered and its lat/lon corners are cached together in three fields. Setters for size,
 * URL, map name and area clear the cached image, so the next tile request fetches again.
 * GetImage(int, ...) crops tile n from the cached image and derives its corners from the cached
 * Mercator bounds.
 */
using System;
using System.Linq;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;
using BriveVik.Projection;
using BriveVik.PTVConnector.de.ptv.xml;

namespace BriveVik.PTVConnector
{
	public class PTVServerRasterProvider : IGeographicRasterImageProvider, IHasDrawingFactory
	{
		// http://gis.stackexchange.com/questions/36891/convert-from-web-mercator-epsg-3857-to-wgs-84-4326
		internal static Projection.Projection proj = new Projection.Projection(SpatialReference.LatLonWGS84, SpatialReference.EsriSphereMercator);

		private string _URL = Properties.Settings.Default.ServerURL;
		private string _MapName = Properties.Settings.Default.MapName;
		/// <summary>
		/// This is the pixel size of the single complete image; each tile is cut from it.
		/// </summary>
		private Size _bitmapSize = new Size(400, 400);
		/// <summary>
		/// The grid defaults to 10 by 10 tiles with a 0.1 overlap. Changing these does not clear
		/// the cache, because tiles are cut from the complete image on every request.
		/// </summary>
		int m_nCols = 10;
		int m_nRows = 10;
		float m_fOverlap = 0.1f;
		internal double angle;
		IDrawingFactory m_fact;

		public PTVServerRasterProvider(IDrawingFactory fact)
		{
			m_fact = fact;
		}

		public IDrawingFactory DrawingFactory { get { return m_fact; } }

		public Size BitmapSize
		{
			get { return _bitmapSize; }
			set { _bitmapSize = value; m_cachedCompleteImage = null; }
		}

		public string URL { get { return _URL; } set { _URL = value; m_cachedCompleteImage = null; } }
		public string MapName { get { return _MapName; } set { _MapName = value; m_cachedCompleteImage = null; } }
		public int Columns { get { return m_nCols; } set { m_nCols = value; } }
		public int Rows { get { return m_nRows; } set { m_nRows = value; } }
		/// <summary>
		/// This converts between percent and fraction, so setting 10 stores 0.1.
		/// </summary>
		public float OverlapPercent { get { return m_fOverlap * 100; } set { m_fOverlap = value / 100; } }
		RectangleF m_rtRequestedArea;
		public RectangleF CoveredArea
		{
			get
			{
				return m_rtRequestedArea;
			}
			set
			{
				// If the same area is assigned again, the cached image is kept and no new server
				// request is made.
				if (m_rtRequestedArea == value)
				{
					return;
				}
				m_rtRequestedArea = value;
				m_rtRequestedArea = m_rtRequestedArea.GetNormalized();
				// Clearing the image makes the next GetCompleteImage call request the new area.
				m_cachedCompleteImage = null;
			}
		}

		/// <summary>
		/// Tiles are produced on demand in GetImage(int, ...), so no tile is reported as ready in
		/// advance.
		/// </summary>
		public bool AreAllImagesAvailable { get { return false; } }
		public int ImageCount { get { return Rows * Columns; } }

		public bool IsImageAvailable(int n) { return false; }

		/// <summary>
		/// Each of the four lat/lon corners is projected to Mercator. The result is the smallest
		/// rectangle that Insert grows to contain all four projected points.
		/// </summary>
		private static RectangleF LatLonReqToMercBounds(RectangleF llReq)
		{
			PointF[] arPoints = new PointF[4];
			arPoints[0] = new PointF(llReq.Left, llReq.Top);
			arPoints[1] = new PointF(llReq.Right, llReq.Top);
			arPoints[2] = new PointF(llReq.Right, llReq.Bottom);
			arPoints[3] = new PointF(llReq.Left, llReq.Bottom);
			for (int n = 0; n < 4; n++)
			{
				arPoints[n] = proj.Transform(arPoints[n]);
			}
			RectangleF rtResult = RectangleF.EmptyGstv;
			for (int n = 0; n < 4; n++)
			{
				rtResult.Insert(arPoints[n]);
			}
			return rtResult;
		}

		private static ImageCorners MercRectToLatLon(RectangleF rtMerc)
		{
			ImageCorners ic = new ImageCorners();
			// Each point is built with the X value first and the Y value second before being
			// retransformed.
			ic.SouthWest = new PointF(rtMerc.Left, rtMerc.Bottom);
			ic.SouthEast = new PointF(rtMerc.Right, rtMerc.Bottom);
			ic.NorthWest = new PointF(rtMerc.Left, rtMerc.Top);
			ic.NorthEast = new PointF(rtMerc.Right, rtMerc.Top);
			ic.SouthWest = proj.Retransform(ic.SouthWest);
			ic.SouthEast = proj.Retransform(ic.SouthEast);
			ic.NorthWest = proj.Retransform(ic.NorthWest);
			ic.NorthEast = proj.Retransform(ic.NorthEast);
			return ic;
		}

		IImage m_cachedCompleteImage;
		ImageCorners m_cachedImageCorners;
		RectangleF m_cachedImageBoundsMerc;



		/// <summary>
		/// On a cache hit, this returns the stored image and corners. Otherwise it projects the
		/// area, requests an image of BitmapSize, and caches the result. A null image is stored as
		/// null, so the next call tries the server again.
		/// </summary>
		protected IImage GetCompleteImage(out ImageCorners ic)
		{
			if (m_cachedCompleteImage != null)
			{
				ic = m_cachedImageCorners;
				return m_cachedCompleteImage;
			}

			RectangleF rtReq2 = LatLonReqToMercBounds(m_rtRequestedArea);
			// The server may render a section different from the one requested, so its returned
			// bounds are used for the corners and for tile placement.
			var img = GetImage(rtReq2, BitmapSize, out var rtResultMerc);
			ic = MercRectToLatLon(rtResultMerc);

			m_cachedCompleteImage = img;
			m_cachedImageCorners = ic;
			m_cachedImageBoundsMerc = rtResultMerc;
			return img;
		}

		public virtual void BeginGetImages()
		{
		}

		protected IImage GetImage(RectangleF frtRequestedMerc, Size szBmp, out RectangleF frtResultingMerc)
		{
			// Creates .NET XML Web Service stub object instance  
			MapRequest maprequest = new MapRequest();
			Request request = new Request();

			Coordinates coordinates = new Coordinates();
			Map _map = new Map();
			VisibleSection visibleSection = new VisibleSection();
			ImageFile imageFile = new ImageFile();

			IBitmap bmp = null;

			frtResultingMerc = RectangleF.Empty;
			visibleSection.left = (long)frtRequestedMerc.Left;
			// The vertical edges are crossed over: the rectangle's Top, its smaller Y, is sent as
			// the section's bottom, because Mercator Y grows northward.
			visibleSection.bottom = (long)frtRequestedMerc.Top;
			visibleSection.right = (long)frtRequestedMerc.Right;
			visibleSection.top = (long)frtRequestedMerc.Bottom;

			// XmlSerializer emits optional value-type fields only when their matching Specified
			// flag is true; without these flags the section would be omitted.
			visibleSection.leftSpecified = visibleSection.bottomSpecified = visibleSection.rightSpecified = visibleSection.topSpecified = true;

			_map.VisibleSection = visibleSection;
			_map.Name = MapName;

			_map.ShowScale = false;
			_map.ShowScaleSpecified = true;

			imageFile.Format = MapFileFormatEnum.PNG;
			imageFile.SizeX = (ulong)szBmp.Width;
			imageFile.SizeXSpecified = true;
			imageFile.SizeY = (ulong)szBmp.Height;
			imageFile.SizeYSpecified = true;
			_map.ImageFile = imageFile;

			coordinates.Format = CoordinateFormatEnum.Mercator;

			request.Coordinates = coordinates;
			request.Map = _map;
			request.Type = "eMap.Map";
			request.Version = "2";
			request.User = "";
			request.Pwd = "";

			// Sets up the URL to the web service  
			maprequest.Url = _URL;
			maprequest.UseDefaultCredentials = true;

			// Calls the XML Web service method
			Response response = null;
			// A WebException causes exactly one retry. If the retry also throws, that exception
			// propagates; the finally block still runs with a null response.
			try
			{
				response = maprequest.ExecuteRequest(request);
			}
			catch (System.Net.WebException)
			{
				response = maprequest.ExecuteRequest(request);
			}
			finally
			{
				// Without a response image, bmp stays null and frtResultingMerc stays empty.
				if (response != null && response.Image != null)
				{
					System.IO.MemoryStream imgStream = new System.IO.MemoryStream(response.Image);
					bmp = DrawingFactory.CreateBitmap(imgStream);
					frtResultingMerc = RectangleF.FromLTRB((float)response.VisibleMapSection.left, (float)response.VisibleMapSection.top, (float)response.VisibleMapSection.right, (float)response.VisibleMapSection.bottom);
				}
			}
			return bmp;
		}

		public void BeginDrawImages()
		{
		}

		public void EndDrawImages(Action<int> drawAction)
		{
		}

		public IImage GetImage(int n, out ImageCorners ic)
		{
			if (n < 0 || n >= ImageCount)
			{
				throw new ArgumentOutOfRangeException("n");
			}

			var bigImage = ((IBitmap)GetCompleteImage(out ic));
			// Tiles are numbered row by row. For example, with n = 23 and Columns = 10, the tile
			// is at y = 2 and x = 3.
			int y = Math.DivRem(n, Columns, out int x);


			float fExtendFactor = 1 + m_fOverlap;
			// Integer division happens before the overlap factor is applied. With a width of 400,
			// 10 columns and 0.1 overlap, ex = (int)(40 * 1.1) = 44 and x2 = 3 * 400 / 10 = 120.
			int ex = (int)(BitmapSize.Width / Columns * fExtendFactor);
			int x2 = x * BitmapSize.Width / Columns;
			int ey = (int)(BitmapSize.Height / Rows * fExtendFactor);
			int y2 = y * BitmapSize.Height / Rows;


			var bmp = DrawingFactory.CreateBitmap(bigImage, ex, ey);
			using (var g = DrawingFactory.CreateGraphics(bmp))
			{
				// Any part of the tile that the source image does not cover stays red. An example
				// is the last column, which reaches 360 + 44 = 404 pixels on a 400-pixel image.
				g.Clear(Color.Red);
				g.DrawImage(bigImage, new Rectangle(0, 0, ex, ey), new Rectangle(x2, y2, ex, ey), GraphicsUnit.Pixel);
			}

			// Pixel offsets map linearly onto the cached Mercator bounds. With a bounds width of
			// 40000 over 400 pixels, each pixel is 100 units, so fWTif = 4400 and xTif = Left +
			// 12000.
			float fWTif = ex * m_cachedImageBoundsMerc.Width / BitmapSize.Width;
			float xTif = m_cachedImageBoundsMerc.Left + x2 * m_cachedImageBoundsMerc.Width / BitmapSize.Width;
			// fHTif is negative, so subtracting it for the south corners adds the tile height to
			// yTif.
			float fHTif = -ey * m_cachedImageBoundsMerc.Height / BitmapSize.Height;
			float yTif = m_cachedImageBoundsMerc.Top + y2 * m_cachedImageBoundsMerc.Height / BitmapSize.Height;

			ic = new ImageCorners();

			ic.NorthWest.Y = ic.NorthEast.Y = yTif;
			ic.SouthWest.Y = ic.SouthEast.Y = yTif - fHTif;
			ic.NorthWest.X = ic.SouthWest.X = xTif;
			ic.NorthEast.X = ic.SouthEast.X = xTif + fWTif;

			// The Mercator corners are converted back to lat/lon, as the tile's ImageCorners
			// require.
			ic.NorthWest = proj.Retransform(ic.NorthWest);
			ic.NorthEast = proj.Retransform(ic.NorthEast);
			ic.SouthWest = proj.Retransform(ic.SouthWest);
			ic.SouthEast = proj.Retransform(ic.SouthEast);

			return bmp;
		}

		public event EventHandler<ImageAvailableEventArgs> NewImageAvailable;
	}
}
