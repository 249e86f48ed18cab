using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Common.Graphics;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Layout.Styles;
using BriveVik.OGRWrapper;
using BriveVik.Maps.Layout.Styles.LegendEntries;
using BriveVik.Maps.Providers.SHP.Layer.SpecialLineStyle;
using BriveVik.Maps.Providers.InternalLayers;
using BriveVik.Maps.Layout.Styles.Scaling;

namespace BriveVik.Maps.Providers.SHP.LegendEntries
{
	public class ShpBorderLegendEntry : IGeographicLegendEntry, IComparable
	{
		ShpLogicalLayer m_logLayer;
		public ShpBorderLegendEntry(ShpLogicalLayer logLayer)
		{
			m_logLayer=logLayer;
		}

		public object ID
		{
			// A hash of the file name, so two layers on one file have the same ID.
			get { return m_logLayer.ShapeFile.Filename.GetHashCode(); }
		}

		public string Text
		{
			get { 
				return m_logLayer.GetEntityName(EntityNameArgs.LegendEntry); 
			}
		}

		public void Draw(IGraphics g, RectangleF frt, float fScale)
		{
			GraphicsState gs = g.Save();
			try {
				ILinearStyle ls = m_logLayer.DefaultStyle as ILinearStyle;
				// Layers without a linear default style draw nothing; Restore still runs below.
				if (ls == null)
					return;
				BasicLinearStyle bls = ls as BasicLinearStyle;

				IArealStyle aStyle = null;
				// A polygon file also has a polyline layer; the fill is taken from its polygon
				// layer, if there is one.
				if (m_logLayer is PolylineLayer
				  	&& m_logLayer.ShapeFile.FeatureType == FeatureType.PolygonFeature) { // Auch eine Fläche hat ein Polyline-Layer
					// Weil die LineStyle-Klasse für PolylinGeoLayer schon IArealStyle unterstützt, muss ich das hier erst wegfiltern
					// und z.B. bei DeadLayer spezielle Maßnahmen ergreifen:
					PolygonLayer pl = (m_logLayer as PolylineLayer).PolygonLayer;
					if (pl != null)
						aStyle = pl.DefaultStyle as IArealStyle;
				}

				// frt beachten und eine entsprechend Linie oder Ellipse zeichnen:
				float fY = (float)(frt.Top+frt.Height/2);
				float fXA = (float)(frt.Left+frt.Width/5);
				float fXE = (float)(frt.Left+frt.Width*4/5);
					
				PointF[] ptsf = null;

				// Lines, and areas with no fill or a fully transparent fill, are drawn as a
				// horizontal line across the middle three-fifths. Otherwise they are drawn as an
				// ellipse.
				if (m_logLayer.ShapeFile.FeatureType == FeatureType.PolylineFeature
				    || aStyle == null
				    || CommonBrush.GetRepresentativeColor(aStyle.Brush).A == 0) {
					ptsf = new PointF[2];
					ptsf[0]=new PointF(fXA, fY);
					ptsf[1]=new PointF(fXE, fY);
					aStyle = null;
				} else {
					float fOY = (float)(frt.Top+frt.Height/5);
					float fUY = (float)(frt.Top+frt.Height*4/5);
					ptsf = StyleBasedLegendEntry.GetElliptic(new RectangleF(fXA, fOY, fXE - fXA, fUY - fOY));
				}

				if (aStyle != null)
					g.FillPolygon(aStyle.Brush, ptsf);
				if (bls == null)
					g.DrawLines(ls.Pen, ptsf);
				else {
					// Each segment is drawn on its own so that the edit style is applied per
					// segment.
					Pen pen = MelraniaCompatiblePenScaling.ScalePenCp(g, bls.Pen);
					for (int n = 1; n < ptsf.Length; n++)
						GeographicCombinedPenStyleAdapter.DrawLine(
							g, pen,
							bls.EditStyle,
							ptsf[n - 1].X, ptsf[n - 1].Y,
							ptsf[n].X, ptsf[n].Y);
				}
			}
			catch {
			}
			finally {
				g.Restore(gs);
			}
		}

		/// <summary>
		/// Vergleiche das Object mit diesem Objekt. 
		/// Ergebnis: <0 wenn obj vor dieses oder >0 wenn nachher. 
		/// Wird für die System.Array.Sort Methode benötigt.
		/// Siehe <see cref="System.IComparable.CompareTo">CompareTo</see>.
		/// </summary>
		public int CompareTo(object obj)
		{
			ShpBorderLegendEntry a = obj as ShpBorderLegendEntry;
			if (a == null)
				throw new Exception("Fehler bei CompareTo: obj muss ShpBorderLegendEntry sein.");
			// Ordering is by file name, ordinal per the current culture; a non-entry throws.
			return m_logLayer.ShapeFile.Filename.CompareTo(a.m_logLayer.ShapeFile.Filename);
		}
	}
}
