/*
 * Feeds a level's borders to the region code as drawn lines. Only borders whose bounding rectangle
 * meets the filter and whose coordinates can be fetched are yielded.
 */
using System;
using System.Collections.Generic;
using BriveVik.Drawing;
using DrawnLine = BriveVik.Maps.Providers.Masks.RegionFuncs.DrawnLine;
using BriveVik.BrinoVik;
using BriveVik.BrinoVik.GeoStyles;
using RegionFuncs = BriveVik.Maps.Providers.Masks.RegionFuncs;

namespace BriveVik.Maps.Providers.MELRANIA.Masks {
	internal class EbeneDrawnLinesSource : RegionFuncs.IDrawnLinesSource {
		MGeoEbene m_ebene;
		MGeoTemplate m_template;
		MGeoDrawBorderStyle m_style;
		IGraphics m_graphics;
		float m_defInflate;
		public EbeneDrawnLinesSource(MGeoEbene ebene, IGraphics graphics, MGeoDrawBorderStyle style, float defInflate, MGeoTemplate template) {
			m_ebene = ebene;
			m_style = style;
			m_graphics = graphics;
			m_template = template;
			m_defInflate = defInflate;
		}

		/// <summary>
		/// As an iterator, Begin runs on the first MoveNext, and End runs when enumeration
		/// finishes, fails or the enumerator is disposed.
		/// </summary>
		public IEnumerable<DrawnLine> GetDrawnLines(RectangleF filter) {
			if (m_style != null)
				m_style.Begin(m_ebene, m_template);

			try {
				Pen pen = null;
				Brush brush = null;
				for (UInt32 i = 0; i < m_ebene.GetAnzahlGrenzen(); ++i) {
					RectangleF boundRect = m_ebene.GetGrenzGstv(i);
					if (boundRect.IntersectsWith(filter)) {
						PointF[] points;
						// With a style, PrepareFor decides whether border i is drawn and supplies
						// its pen. Without a style, the pen stays null.
						if (m_style == null || m_style.PrepareFor(i, out pen, out brush)) {
							if (m_ebene.GetBorderKoord(i, out points)) {
								// A null pen, as when no style is set, makes m_defInflate the line
								// width.
								float width = pen == null ? m_defInflate : pen.Width;
								yield return new DrawnLine(points, boundRect, width);
							}
						}
					}
				}
			} finally {
				if (m_style != null)
					m_style.End();
			}
		}
	}
}
