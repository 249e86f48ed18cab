/*
 * Draws map-like line styles (highway, street, railway) by combining a pen's dash style with
 * compound arrays that split the line width into parallel bands. Apply writes a style onto a pen,
 * and RetrieveFromPen reads it back from the dash style and compound array. DrawLine applies the
 * style to a cloned pen and draws in up to two antialiased passes.
 */
using System;

namespace BriveVik.Common.Graphics
{
	public static class GeographicCombinedPenStyleAdapter
	{
		/// <summary>
		/// Compound arrays hold start/end pairs as fractions of the pen width. The highway array
		/// draws bands 0–0.4 and 0.6–1, leaving a gap in the middle; the street array draws two
		/// thin 10% edges.
		/// </summary>
		private static float[] s_arrHighway = new float[] { 0f, 0.4f, 0.6f, 1.0f };
		private static float[] s_arrStreet = new float[] { 0f, 0.1f, 0.9f, 1.0f };
		private static float[] s_arrLeftBorder = new float[] { 0f, 0.1f };
		private static float[] s_arrPatternChannel = new float[] { 0.1f, 0.9f };


		#region Public API
		public static void Apply(Drawing.Pen p, GeographicCombinedPenStyle cps)
		{
			// The pen is reset to solid first, so the custom styles start from solid, and an
			// unknown custom value returns with the pen left solid. Styles below CustomStyles are
			// cast directly to DashStyle, which relies on those enum values matching.
			p.DashStyle = (Drawing.Drawing2D.DashStyle)GeographicCombinedPenStyle.Solid;
			if (cps < GeographicCombinedPenStyle.CustomStyles)
			{
				p.DashStyle = (Drawing.Drawing2D.DashStyle)cps;
				// A leftover compound array is replaced by {0, 1}, a single full-width band, so a
				// plain dash style does not keep earlier bands.
				if (p.CompoundArray != null && p.CompoundArray.Length > 0)
					p.CompoundArray = new float[] { 0f, 1f };
			}
			else if (cps == GeographicCombinedPenStyle.Highway)
			{
				p.Alignment = Drawing.Drawing2D.PenAlignment.Center;
				p.CompoundArray = s_arrHighway;
				p.DashCap = Drawing.Drawing2D.DashCap.Flat;
			}
			else if (cps == GeographicCombinedPenStyle.Street)
			{
				p.Alignment = Drawing.Drawing2D.PenAlignment.Center;
				p.CompoundArray = s_arrStreet;
				p.DashCap = Drawing.Drawing2D.DashCap.Flat;
			}
			else if (cps == GeographicCombinedPenStyle.Railway)
			{
				p.Alignment = Drawing.Drawing2D.PenAlignment.Center;
				p.CompoundArray = s_arrStreet;
				// Railway shares the street bands but is dashed; RetrieveFromPen relies on this
				// difference.
				p.DashStyle = Drawing.Drawing2D.DashStyle.Dash;
				p.DashCap = Drawing.Drawing2D.DashCap.Flat;
			}
			else return;
		}

		static bool CmpFloatArray(float[] fa1, float[] fa2)
		{
			if (fa1.Length != fa2.Length) return false;
			for (int i = 0; i < fa1.Length; i++)
			{
				if (fa1[i] != fa2[i]) return false;
			}
			return true;
		}


		public static GeographicCombinedPenStyle RetrieveFromPen(Drawing.Pen p)
		{
			// A missing compound array, or the single full-width band {0, 1}, means a plain dash
			// style.
			if (p.CompoundArray == null || p.CompoundArray.Length == 0)
				return (GeographicCombinedPenStyle)p.DashStyle;
			if (p.CompoundArray.Length == 2 && p.CompoundArray[0] == 0 && p.CompoundArray[1] == 1) return (GeographicCombinedPenStyle)p.DashStyle;
			// Railway must be checked before Street, because both use the same compound array and
			// differ only in dash style.
			if ((int)p.DashStyle == (int)Drawing.Drawing2D.DashStyle.Dash &&
					CmpFloatArray(p.CompoundArray, s_arrStreet))
				return GeographicCombinedPenStyle.Railway;
			if (CmpFloatArray(p.CompoundArray, s_arrStreet))
				return GeographicCombinedPenStyle.Street;
			if (CmpFloatArray(p.CompoundArray, s_arrHighway))
				return GeographicCombinedPenStyle.Highway;
			throw new Exception("Unknown GeographicCombinedPenStyle");
		}

		public static void DrawLine(Drawing.IGraphics g, Drawing.Pen p, GeographicCombinedPenStyle cps, int x1, int y1, int x2, int y2)
		{
			DrawLine(g, p, cps, (float)x1, (float)y1, (float)x2, (float)y2);
		}

		public static void DrawLine(Drawing.IGraphics g, Drawing.Pen p, GeographicCombinedPenStyle cps, float x1, float y1, float x2, float y2)
		{
			// Apply works on a clone, so the caller's pen is not restyled. The clone is disposed
			// and the smoothing mode restored at the end.
			Drawing.Drawing2D.SmoothingMode smm_old = g.SmoothingMode;
			Drawing.Pen p_dup = (Drawing.Pen)p.Clone();
			Apply(p_dup, cps);
			g.SmoothingMode = Drawing.Drawing2D.SmoothingMode.AntiAlias;
			float[] ov_ca = p_dup.CompoundArray;
			// The first pass draws dashed or band-less styles at full width; for Railway this is
			// the dashed full-width line.
			if (p_dup.DashStyle != Drawing.Drawing2D.DashStyle.Solid || ov_ca.Length == 0)
			{
				if (p_dup.CompoundArray.Length != 0) p_dup.CompoundArray = new float[] { 0f, 1f };
				g.DrawLine(p_dup, x1, y1, x2, y2);
			}
			// The second pass draws the compound bands solid over the first pass, such as the two
			// street edges or the railway's edge bands.
			if (ov_ca.Length != 0)
			{
				p_dup.CompoundArray = ov_ca;
				p_dup.DashStyle = Drawing.Drawing2D.DashStyle.Solid;
				g.DrawLine(p_dup, x1, y1, x2, y2);
			}
			p_dup.Dispose();
			g.SmoothingMode = smm_old;
		}
		#endregion//Public API
	}
}
