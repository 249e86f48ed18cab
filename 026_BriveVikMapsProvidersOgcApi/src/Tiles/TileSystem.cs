using BriveVik.Drawing;
using BriveVik.Projection;
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Maps.Providers.OgcApi.Tiles
{
	/// <summary>
	/// Rasterkoordinatensystem, Berechnungen für die Umrechung von Kachelungskoordinaten auf ein eigenes Koordinatensystem.
	/// </summary>
	public class TileSystem : IXmlSerializable
	{
		SpatialReference m_projSettings;
		Projection.Projection m_proj;
		RectangleF m_bounds;
		ImageCorners? m_boundsLatLon;

		/// <summary>
		/// Enthält Projektionsparameter mit Projektionssystem ProjectionSettings.Projection, Skalierung usw.
		/// </summary>
		public SpatialReference ProjectionSettings
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_projSettings;
			}
			set
			{
				// Invalidates the cached lat/lon bounds because they depend on the projection.
				m_boundsLatLon = null;
				m_proj = ProjectionCache.Instance.Get(value, SpatialReference.LatLonWGS84);
				m_projSettings = value;
			}
		}

		/// <summary>
		/// Transformation vom Ask-Projektionssystem in LatLon-Projektionssystem unter Verwendung der
		/// Projektionsparameter ProjectionSettings.
		/// </summary>
		public Projection.Projection ProjectionToWgs86
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_proj;
			}
		}

		/// <summary>
		/// ask-Bounds (z.B. WebMercator von -20037508.3428 bis 20037508.3428)
		/// </summary>
		public RectangleF Bounds
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return m_bounds;
			}
			set
			{
				m_bounds = value;
				// Invalidates the cached lat/lon bounds, which are recomputed lazily on the next
				// read.
				m_boundsLatLon = null;
			}
		}
		/// <summary>
		/// lat/lon-Bounds (z.B. WebMercator von -180 bis 180)
		/// </summary>
		public ImageCorners BoundsLatLon
		{
			get
			{
				// Requires ProjectionSettings to be set first.
				if(m_proj == null)
					throw new InvalidOperationException();

				if(m_boundsLatLon.HasValue)
					return m_boundsLatLon.Value;

				ImageCorners ic = m_bounds; //impliziter Operator von RectangleF
				m_boundsLatLon = ic.Transform(m_proj);
				return m_boundsLatLon.Value;
			}
		}

		/// <summary>
		/// Bounds aus LatLon-Bounds berechnet und setzt.
		/// </summary>
		public void SetBoundsLatLon(RectangleF rtLatLon)
		{
			if(m_proj == null)
				throw new InvalidOperationException();
			TraceHelper.Assert("Funktion sollte nicht verwendet werden.", false);

			Bounds = m_proj.RetransformBounds(rtLatLon);
		}

		/// <summary>
		/// Gibt die Entfernung in Meter von links nach rechts auf Breitengrad in der Mitte an
		/// </summary>
		public float GetWidthRangeInMeter()
		{

			RectangleF rt = this.BoundsLatLon;

			// rt comes from the implicit conversion to the bounding rectangle of the transformed
			// corners.
			float fy = (rt.Top + rt.Bottom)/2;
			float fx = (rt.Left + rt.Right)/2;

			PointF ptLeftMidLatLon = new PointF(rt.Left, fy);
			PointF ptRightMidLatLon = new PointF(rt.Right, fy);
			PointF ptMidMidLatLon = new PointF(fx, fy);

			// Summing two halves keeps each distance below half the extent: across the full web
			// mercator width, one arc from -180 to 180 would otherwise give the distance between
			// two identical meridians.
			double dLeft = DistanceCalculation.CalcDistanceWGS84(ptLeftMidLatLon, ptMidMidLatLon);
			double dRight = DistanceCalculation.CalcDistanceWGS84(ptMidMidLatLon, ptRightMidLatLon);
			double d = dLeft + dRight;
			return (float)d;
		}

		/// <summary>
		/// Gibt die Anzahl der Meter für eine Kachel an
		/// </summary>
		/// <param name="zoomlevel"></param>
		/// <returns></returns>
		public float GetMeterPerTile(int zoomlevel)
		{
			double dWidthRange = GetWidthRangeInMeter();
			// At zoom z there are 2^z tiles per row: zoom 0 is the full width, zoom 1 half of it.
			double dFac = dWidthRange / Math.Pow(2,zoomlevel);
			return (float)dFac;
		}

		/// <summary>
		/// 1:1-Kartenkachelgröße
		/// </summary>
		public int TilePixelSize
		{
			get { return m_nTilePixelSize; }
			set { m_nTilePixelSize = value; }
		}
		int m_nTilePixelSize = 256;

		/// <summary>
		/// Google/WebMercator
		/// 900913 (or 3857 with latest change)
		/// </summary>
		public static TileSystem VirtualEarthTileSystem
		{
			get
			{
				// Lazy initialization without locking; concurrent first calls may each build an
				// instance.
				if(s_tsVe != null)
					return s_tsVe;
				s_tsVe = new TileSystem();
				s_tsVe.ProjectionSettings = SpatialReference.GoogleMercator;
				s_tsVe.TilePixelSize = 256;
				s_tsVe.Bounds = new RectangleF(-2.0037508e7f, -2.0037508e7f, 4.0075016e7f, 4.0075016e7f);
				return s_tsVe;
			}
		}
		static TileSystem s_tsVe = null;

		/// <summary>
		/// DE EPSG:25832
		/// </summary>
		public static TileSystem WebatlasDeTileSystem
		{
			get
			{
				if(s_tsWebatlasDe != null)
					return s_tsWebatlasDe;
				s_tsWebatlasDe = new TileSystem();
				SpatialReference sr = SpatialReference.FromEpsg(25832);
				s_tsWebatlasDe.ProjectionSettings = sr;
				s_tsWebatlasDe.TilePixelSize = 256;
				s_tsWebatlasDe.Bounds = RectangleF.FromLTRB(-46133.17f, 5048877.5f, 1206208.9f, 6301219.5f);
				return s_tsWebatlasDe;
			}
		}
		static TileSystem s_tsWebatlasDe = null;


		public static TileSystem MapboxVectorTileSystem
		{
			get
			{
				if(s_tsMapView != null)
					return s_tsMapView;
				s_tsMapView = new TileSystem();
				s_tsMapView.ProjectionSettings = SpatialReference.GoogleMercator;
				s_tsMapView.TilePixelSize = 512;
				s_tsMapView.Bounds = new RectangleF(-2.0037508e7f, -2.0037508e7f, 4.0075016e7f, 4.0075016e7f);
				return s_tsMapView;
			}
		}
		static TileSystem s_tsMapView = null;

		#region ITileSystem Members

		private int MirrorY(int zoomlevel, int value)
		{
			//nur wenn die Quelle top down gezählt wird, im Gegensatz zu bottom up beim webservice!
			return (TilesPerRow(zoomlevel) - value - 1);
		}

		/// <summary>
		/// return number of tiles per row and column in tile system
		/// </summary>
		/// <param name="zoomlevel"></param>
		/// <returns></returns>
		public int TilesPerRow(int zoomlevel)
		{
			// Shifting an int allows zoom up to 30; from 31 the result overflows.
			return 1 << zoomlevel;
		}


		/// <summary>
		/// Gibt die Projektionskoordinaten der Kachel als ImageCorners an
		/// </summary>
		/// <param name="zoomlevel"></param>
		/// <param name="col"></param>
		/// <param name="row"></param>
		/// <returns></returns>
		public ImageCorners GetProjectionTileCorners(int zoomlevel, int col, int row)
		{
			// Tile rows count from the top, projection Y grows to the north, so the row is
			// mirrored before the Y range is computed.
			row = MirrorY(zoomlevel, row);

			double dCellWidth = (double)this.Bounds.Width / TilesPerRow(zoomlevel);
			double dCellHeight = (double)this.Bounds.Height / TilesPerRow(zoomlevel);

			ImageCorners ic = new ImageCorners();
			float x1 = Bounds.Left + (float)(col * dCellWidth);
			float x2 = Bounds.Left + (float)((col + 1) * dCellWidth);
			float y2 = Bounds.Top + (float)(row * dCellHeight);
			// y1 is the larger Y and therefore the northern edge.
			float y1 = Bounds.Top + (float)((row + 1) * dCellHeight);
			ic.NorthWest = new PointF(x1, y1);
			ic.NorthEast = new PointF(x2, y1);
			ic.SouthWest = new PointF(x1, y2);
			ic.SouthEast = new PointF(x2, y2);
			return ic;
		}


		/// <summary>
		/// Kachelgrenzen in LatLon
		/// </summary>
		/// <param name="zoomlevel"></param>
		/// <param name="col"></param>
		/// <param name="row"></param>
		public ImageCorners GetLatLonTileCorners(int zoomlevel, int col, int row)
		{
			ImageCorners icProjection = GetProjectionTileCorners(zoomlevel, col, row);
			// Throws if ProjectionSettings was never set, because m_proj is then null.
			ImageCorners ret = icProjection.Transform(m_proj);
			return ret;
		}

		/// <summary>
		/// returns the tile (col,row) at bounds (x,y) at zoomlevel
		/// </summary>
		/// <param name="zoomlevel"></param>
		/// <param name="lon">LatLon-Angabe</param>
		/// <param name="lat">LatLon-Angabe</param>
		/// <returns></returns>
		public ColRow GetColRow(int zoomlevel, double lon, double lat)
		{
			PointF pt = new PointF((float)lon, (float)lat);

			// Converts lat/lon into projection coordinates so the position can be placed in
			// Bounds.
			pt = m_proj.Retransform(pt);

			double dTileCol = (double)(pt.X - this.Bounds.Left) / this.Bounds.Width;
			double dTileRow = (double)(pt.Y - this.Bounds.Top) / this.Bounds.Height;

			// Truncating toward zero maps points on the upper or right edge to TilesPerRow, one
			// tile outside the grid.
			int nCol = (int)(TilesPerRow(zoomlevel) * dTileCol);
			int nRow = (int)(TilesPerRow(zoomlevel) * dTileRow);
			nRow = MirrorY(zoomlevel, nRow);

			ColRow crRet = new ColRow(nCol, nRow);

			return crRet;
		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// Gets the schema.
		/// </summary>
		/// <returns></returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Reads the XML.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void ReadXml(XmlReader reader)
		{
			var lr = new LTXmlReaderHelper(reader);
			TilePixelSize = lr.GetAttribute("TilePixelSize", TilePixelSize);
			// ProjectionSettings must come before Bounds, because its setter clears the cached
			// lat/lon bounds.
			ProjectionSettings = lr.ReadSpatialReference("ProjectionSettings");
			// Bounds is applied after the element is read, so a read projection is already in
			// place.
			lr.ReadDelayed("Bounds", (RectangleF r) => { Bounds = r; });
			lr.ReadElements(null);
		}

		/// <summary>
		/// Writes the XML.
		/// </summary>
		/// <param name="writer">The writer.</param>
		public void WriteXml(XmlWriter writer)
		{
			var lw = new LTXmlWriterHelper(writer);
			lw.WriteAttributeString("TilePixelSize", TilePixelSize);
			lw.WriteSpatialReference("ProjectionSettings", ProjectionSettings);
			lw.WriteBaseClass(null);
			lw.Write("Bounds", Bounds);
		}

		#endregion

	}
}
