using System;
using System.Xml.Serialization;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Projection;

namespace BriveVik.Maps.Providers.OgcApi.Tiles
{
	/// <summary>
	/// Klasse für die Kachelung eines Bildes.
	/// </summary>
	public class Kachelung
	{
		/// <summary>	
		/// Konstruktor
		/// </summary>
		public Kachelung()
		{
		}


		/// <summary>
		/// Legt fest, ob die Kachelung der Karte automatisch (auf einen sinnvollen Wert) gesetzt werden soll oder ob ein benutzerdefinierter Wert verwendet wird.
		/// Je nach dem Wert ist die Properties 'CalculatedColums' (AutoCalc=true) oder 'Columns' (AutoCalc=false) gültig.
		/// </summary>
		public bool AutoCalc
		{
			get { return m_bAutoCalc; }
			set { m_bAutoCalc = value; }
		}

		private bool m_bAutoCalc = true;


		/// <summary>
		/// Anzahl der vertikalen Kacheln. Wird für die Verarbeitung nur verwendet, wenn 'AutoCalc'=false ist.	
		/// </summary>
		public int Columns
		{
			// With AutoCalc set, the value given to the setter is stored but ignored until
			// AutoCalc is turned off.
			get { if(!m_bAutoCalc) return m_nCols; else return m_nColsCalculated; }
			set { m_nCols = value; }
		}

		private int m_nCols = 10;
		private int m_nColsCalculated = 10;


		/// <summary>
		/// Anzahl der horizontalen Kacheln. 
		/// <para>Wird für die Verarbeitung nur verwendet, wenn 'AutoCalc'=false ist.</para>
		/// </summary>
		public int Rows
		{
			get { if(!m_bAutoCalc) return m_nRows; else return m_nRowsCalculated; }
			set { m_nRows = value; }
		}

		private int m_nRows = 10;
		private int m_nRowsCalculated = 10;

		/// <summary>
		/// Anzahl der gesetzten Kacheln.
		/// </summary>
		public int Count
		{
			get
			{
				return Rows * Columns;
			}
		}


		/// <summary>
		/// Die Anzahl der Pixel, um welche das Kachelformat die eigentliche Kachel überschreiten darf. 0-10%. 5% ist möglicherweise eine gute Einstellung.
		/// </summary>
		public float OverlapPercent
		{
			get
			{
				return m_fOverlap * 100;
			}
			set
			{
				// Stored as a fraction: 10 percent is held as 0.1, which is also the default.
				m_fOverlap = value / 100;
			}
		}
		private float m_fOverlap = 0.1f;


		/// <summary>
		/// Berechnet die Zeilen- und Spaltenaddresse eines Kachelbereichs gegebenem n
		/// </summary>
		/// <returns>Tuple aus Item1=Spalte+Item2=Zeile</returns>
		public Tuple<int, int> GetCellAddress(int n)
		{
			int nCol;
			// n counts row by row: with 10 columns, n = 23 gives column 3, row 2.
			int nRow = Math.DivRem(n, this.Columns, out nCol);
			return new Tuple<int, int>(nCol, nRow);
		}


		/// <summary>
		/// Liefert die Pixelgrenzen der Kachel n.
		/// </summary>
		/// <param name="imageComplete"></param>
		/// <param name="n"></param>
		/// <returns></returns>
		public Rectangle GetKachelBounds(Size imageComplete, int n)
		{
			int nCol;
			int nRow = Math.DivRem(n, this.Columns, out nCol);

			float fOverlapFactor = 1 + m_fOverlap;
			// The +1 rounds the integer division up so the tiles cover the full image: 1000 px
			// over 3 columns gives 334 px each.
			int nWidthWithoutOverlap = (imageComplete.Width / this.Columns) + 1;
			// Only columns get no overlap on the last tile; rows always apply the factor and are
			// cut by the Min below.
			int nWidth = (int)(nWidthWithoutOverlap * (nCol == this.Columns - 1 ? 1 : fOverlapFactor));
			int nX = nCol * nWidthWithoutOverlap;
			nWidth = Math.Min(nWidth, imageComplete.Width - nX);
			// Keeps at least 1 px even when nX is already past the image edge, so widths are never
			// zero or negative.
			nWidth = Math.Max(nWidth, 1);

			int nHeightWithoutOverlap = (imageComplete.Height / this.Rows) + 1;
			int nHeight = (int)(nHeightWithoutOverlap * fOverlapFactor);
			int nY = nRow * nHeightWithoutOverlap;
			nHeight = Math.Min(nHeight, imageComplete.Height - nY);
			nHeight = Math.Max(nHeight, 1);

			var rt = new Rectangle(nX, nY, nWidth, nHeight);
			return rt;
		}


		/// <summary>
		/// Gibt die geografischen Grenzen einer Kachel zurück
		/// </summary>
		/// <param name="imageComplete">Größe des Bildes, für die Kachelungsgröße berechnet wird</param>
		/// <param name="geoBoundsComplete">Geografische Grenzen des gesamten Bildes</param>
		/// <param name="n"></param>
		/// <returns>RectangleF</returns>
		public RectangleF GetKachelGeographicBounds(Size imageComplete, RectangleF geoBoundsComplete, int n)
		{
			Rectangle rt = GetKachelBounds(imageComplete, n);

			// Pixels are mapped linearly onto the geographic extent; pixel Y runs downward from
			// Bottom, so fSubTop counts down from the upper geographic edge.
			float fPixelRatioX = geoBoundsComplete.Width / imageComplete.Width;
			float fSubWidth = rt.Width * fPixelRatioX;
			float fSubLeft = geoBoundsComplete.Left + (rt.X * fPixelRatioX);
			float fPixelRatioY = geoBoundsComplete.Height / imageComplete.Height;
			float fSubHeight = rt.Height * fPixelRatioY;
			float fSubTop = geoBoundsComplete.Bottom - (rt.Y * fPixelRatioY);
			var rtn = new RectangleF(fSubLeft, fSubTop - fSubHeight, fSubWidth, fSubHeight);
			return rtn;
		}


		/// <summary>
		/// Aktualisiert die automatische Kachelung.
		/// </summary>
		/// <param name="frtGeoBounds"></param>
		///	<param name="frtOutputPixel"></param>
		/// <param name="srKachelung"></param>
		/// <param name="srAusgabe"></param>
		public void UpdateAutoKachelung(IGeoBounds frtGeoBounds, RectangleF frtOutputPixel, SpatialReference srKachelung, SpatialReference srAusgabe)
		{
			UpdateAutoKachelung(frtGeoBounds, frtOutputPixel, srKachelung, srAusgabe, SizeF.Empty, SizeF.Empty);
		}


		/// <summary>
		/// Aktualisiert die automatische Kachelung.
		/// </summary>
		/// <param name="geoBounds"></param>
		///	<param name="frtOutputPixel"></param>
		/// <param name="srKachelung"></param>
		/// <param name="srAusgabe"></param>
		/// <param name="maxKachelSize">Optional, kann null oder leeres Feld sein. Gibt die maximale Größe einer Kachel an.</param>
		///	<param name="imageComplete">Optional, kann null oder leeres Feld sein. Gibt die Größe des gesamten Rasters an.</param>
		public void UpdateAutoKachelung(IGeoBounds geoBounds, RectangleF frtOutputPixel, SpatialReference srKachelung, SpatialReference srAusgabe, SizeF maxKachelSize, SizeF imageComplete)
		{
			var uc = GeoImageCorners.FromGeoBounds(geoBounds);
			ImageCorners icKachelung = uc.ToImageCorners(srKachelung);
			ImageCorners icAusgabe = uc.ToImageCorners(srAusgabe);

			//Transformationsmatrix für Kachelung zu Ausgabekoordinaten
			var pgKachelung = new ParallelogramF(icKachelung.NorthWest, new VectorF(icKachelung.NorthWest, icKachelung.NorthEast), new VectorF(icKachelung.NorthWest, icKachelung.SouthWest));
			var pgAusgabe = new ParallelogramF(icAusgabe.NorthWest, new VectorF(icAusgabe.NorthWest, icAusgabe.NorthEast), new VectorF(icAusgabe.NorthWest, icAusgabe.SouthWest));
			// Affine map fitted through NW, NE and SW, taking the tiling system into the output
			// system.
			Matrix m = pgKachelung.GetTransformation(pgAusgabe);

			PointF ptKachelungInAllenKoordsysteme = icKachelung.SouthWest.TransformPoint(m);

			//Umrechnung LatLon in Kachelungs- und Ausgabesystem
			Projection.Projection projKachelungLatLon = ProjectionCache.Instance.Get(SpatialReference.LatLonWGS84, srKachelung);
			Projection.Projection projAusgabeLatLon = ProjectionCache.Instance.Get(srAusgabe, SpatialReference.LatLonWGS84);

			RectangleF rectLatLon = geoBounds.ToRectangle(SpatialReference.LatLonWGS84);
			double dErrorXMetrisch = 0;
			double dErrorYMetrisch = 0;
			// A 5×5 grid over the lat/lon extent, including the edges, measures the largest
			// deviation between the affine map and the real projection.
			for(int c = 0; c <= 4; c++)
			{
				float fx = rectLatLon.Left + rectLatLon.Width * c / 4;
				for(int r = 0; r <= 4; r++)
				{
					float fy = rectLatLon.Top + rectLatLon.Height * r / 4;
					var ptLatLon = new PointF(fx, fy);
					PointF ptKachelung = projKachelungLatLon.Transform(ptLatLon);
					PointF ptAusgabe = projAusgabeLatLon.Retransform(ptLatLon);
					PointF ptKachelung2Ausgabe = m.TransformPoint(ptKachelung);

					double dDiffX = Math.Abs(ptKachelung2Ausgabe.X - ptAusgabe.X);
					dErrorXMetrisch = Math.Max(dDiffX, dErrorXMetrisch);
					double dDiffY = Math.Abs(ptKachelung2Ausgabe.Y - ptAusgabe.Y);
					dErrorYMetrisch = Math.Max(dDiffY, dErrorYMetrisch);
				}
			}

			// The error is expressed as a percentage of the output width and height, not in
			// pixels.
			double dPixelFehlerX = (dErrorXMetrisch * 100) / (icAusgabe.NorthEast.X - icAusgabe.NorthWest.X);
			double dPixelFehlerY = (dErrorYMetrisch * 100) / (icAusgabe.NorthWest.Y - icAusgabe.SouthWest.Y);

			double dPixelFehlerMax = Math.Max(dPixelFehlerX, dPixelFehlerY);

			int nKacheln = ErrorToKachelAnzahl(dPixelFehlerMax);

			m_nColsCalculated = nKacheln;
			m_nRowsCalculated = nKacheln;

			// The grid grows to at least ceil(image / max tile size): 5000 px with 2048 px tiles
			// needs 3 columns. imageComplete must be set whenever maxKachelSize is.
			if(!maxKachelSize.IsEmpty)
			{
				int neededColumns = (int)Math.Ceiling(imageComplete.Width / maxKachelSize.Width);
				m_nColsCalculated = Math.Max(m_nColsCalculated, neededColumns);

				int neededRows = (int)Math.Ceiling(imageComplete.Height / maxKachelSize.Height);
				m_nRowsCalculated = Math.Max(m_nRowsCalculated, neededRows);
			}
		}


		/// <summary>
		/// The error is a percentage. Below 0.07 one tile is enough; from 100 upwards 15×15 tiles
		/// are used.
		/// </summary>
		private int ErrorToKachelAnzahl(double d)
		{
			//gut
			if(d < 0.07f)
				return 1;
			//sehr knapp
			if(d < 0.2f)
				return 2;

			//genau
			if(d < 1f)
				return 3;
			//ganz knapp
			if(d < 2.5)
				return 4;

			//nicht ganz korrekt
			if(d < 5)
				return 5;
			//unkorrekt aber noch in Ordnung
			if(d < 100)
				return 10;
			//größerer Fehler
			return 15;
		}
	}
}

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider
{
	public class _Referenzpunkt
	{
		public PointF Src;
		public PointF Dst;
	}
}
